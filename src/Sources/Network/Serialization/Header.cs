/*
 * Request header fields for JSON serialization; private setters with JsonProperty let the
 * serializer fill them, and sessionId travels as "session_id".
 */
using Newtonsoft.Json;

public struct Header
{
	[JsonProperty]
	public string version { get; private set; }
	
	[JsonProperty]
	public string udid { get; private set; }
	
	[JsonProperty("session_id")]
	public string sessionId { get; private set; }
	
	[JsonProperty]
	public string platform { get; private set; }

	[JsonProperty]
	public string debug { get; private set; }

	public Header(string version, string udid, string sessionId, string platform, string debug)
	{
		this.version = version;
		this.udid = udid;
		this.sessionId = sessionId;
		this.platform = platform;
		this.debug = debug;
	}
}
