/// <summary>
/// Fixed set of request kinds, each exposing a string code, such as makeMove.code being "1010". The
/// constructor is private, so only these static instances exist. Because Equals is not overridden,
/// comparing two RequestType values compares references, which works only because each kind has
/// exactly one instance.
/// </summary>
public class RequestType {
	public static readonly RequestType init = new RequestType("1000"),
                                        pushToken = new RequestType("1001"),
                                        createOrJoinGame = new RequestType("1008"),
                                        deleteGame = new RequestType("1009"),
                                        makeMove = new RequestType("1010"),
                                        draw = new RequestType("1011"),
                                        resign = new RequestType("1012"),
                                        getLeaderboard = new RequestType("1013"),
                                        timeout = new RequestType("1014"),
                                        getUserState = new RequestType("1015"),
                                        completeActiveMatch = new RequestType("1017");

	public readonly string code;

	private RequestType(string code) {
		this.code = code;
	}
}
