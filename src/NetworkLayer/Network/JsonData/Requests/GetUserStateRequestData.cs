/*
 * Request payload naming one user by identifier, under the key user_id.
 */
using Newtonsoft.Json;

public class GetUserStateRequestData : IRequestData {
	[JsonProperty("user_id")]
	public string userId { get; private set; }

	public GetUserStateRequestData(string userId) {
		this.userId = userId;
	}
}
