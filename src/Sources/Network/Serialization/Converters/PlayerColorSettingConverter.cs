/*
 * Serializes PlayerColorSetting to JSON as a nullable integer: Black is 0, White is 1 and
 * Undefined is null.
 */
using System;
using Newtonsoft.Json;

public class PlayerColorSettingConverter : JsonConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(ValueForSetting((PlayerColorSetting)value));
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		return SettingForValue(reader.Value);
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(PlayerColorSetting);
	}

	private int? ValueForSetting(PlayerColorSetting setting)
	{
		switch (setting)
		{
			case PlayerColorSetting.Black:
				return 0;
			case PlayerColorSetting.White:
				return 1;
			case PlayerColorSetting.Undefined:
				return null;
		}

		// Any enum value outside the three cases throws instead of writing a value.
		throw new IndexOutOfRangeException();
	}

	private PlayerColorSetting SettingForValue(object value)
	{
		if (value == null)
		{
			return PlayerColorSetting.Undefined;
		}
		// Reading is looser than writing: null gives Undefined, 0 gives Black, and any other
		// number, such as 2, gives White.
		return Convert.ToInt32(value) == 0 ? PlayerColorSetting.Black : PlayerColorSetting.White;
	}
}
