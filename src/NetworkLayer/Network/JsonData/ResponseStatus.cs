/// <summary>
/// Closed set of response status codes, with one static instance per code and a private
/// constructor. Codes 0 to 2 form one group and 100 to 105 another. A Response's status string can
/// be matched against an instance's code; for example, ok.code is "0".
/// </summary>
public class ResponseStatus {
	public static readonly ResponseStatus ok = new ResponseStatus("0"),
			error = new ResponseStatus("1"),
			exception = new ResponseStatus("2"),

			duplicate = new ResponseStatus("100"),
			anotherDevice = new ResponseStatus("101"),
			unhandledRequestType = new ResponseStatus("102"),
			wrongVersion = new ResponseStatus("103"),
			invalidMessage = new ResponseStatus("104"),
			failed = new ResponseStatus("105")
		;

	public readonly string code;

	private ResponseStatus(string code) {
		this.code = code;
	}
}
