/*
 * Generic request envelope. Json.NET writes it with the keys request_type, request_id, timestamp
 * and data, where data holds the typed payload T.
 */
using Newtonsoft.Json;

public class Request<T> : IRequest where T : IRequestData {
	[JsonProperty("request_type")]
	public string type { get; private set; }

	[JsonProperty("request_id")]
	public string id { get; private set; }

	[JsonProperty]
	public double timestamp { get; private set; }

	[JsonProperty]
	public T data;

	public Request(string type, string id, double timestamp, T data) {
		this.type = type;
		this.id = id;
		this.timestamp = timestamp;
		this.data = data;
	}
}
