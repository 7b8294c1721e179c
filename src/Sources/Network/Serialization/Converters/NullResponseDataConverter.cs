/*
 * Handles NullResponseData only: writing always emits JSON null, and reading returns a fresh
 * NullResponseData whatever the input.
 */
using System;
using Newtonsoft.Json;

public class NullResponseDataConverter : JsonConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteNull();
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		return new NullResponseData();
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(NullResponseData);
	}
}
