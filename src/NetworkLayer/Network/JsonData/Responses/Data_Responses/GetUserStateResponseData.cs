/*
 * Response payload carrying one UserState, read from the key user_state.
 */
using Newtonsoft.Json;

public class GetUserStateResponseData : IResponseData {
	[JsonProperty("user_state")]
	public UserState userState { get; private set; }

	public GetUserStateResponseData(UserState userState) {
		this.userState = userState;
	}
}
