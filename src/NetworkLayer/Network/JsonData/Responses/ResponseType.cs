/*
 * Response kinds with string codes. These numbers overlap RequestType but do not line up with it:
 * draw is "1011" as a request but "1012" here. The eventProcessed code, "5000", stands apart from
 * the others.
 */
using UnityEngine;

public class ResponseType {
	public static readonly ResponseType makeMove = new ResponseType("1010"),
										gameJoined = new ResponseType("1011"),
										draw = new ResponseType("1012"),
										resign = new ResponseType("1013"),

										eventProcessed = new ResponseType("5000");

	public readonly string code;

	private ResponseType(string code) {
		this.code = code;
	}
}
