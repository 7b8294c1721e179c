/*
 * Typed response envelope that Json.NET fills from the keys status, response_type, request_id and
 * data. The empty IResponse interface lets responses with different payload types T be held under
 * one type.
 */
using Newtonsoft.Json;

public interface IResponse {}

public struct Response<T> : IResponse where T : IResponseData {
	[JsonProperty("status")]
	public string status { get; private set; }

	[JsonProperty("response_type")]
	public string type { get; private set; }

	[JsonProperty("request_id")]
	public string requestId { get; private set; }

	[JsonProperty]
	public T data { get; private set; }

	public Response(string status, string type, string requestId, T data) {
		this.status = status;
		this.type = type;
		this.requestId = requestId;
		this.data = data;
	}
}
