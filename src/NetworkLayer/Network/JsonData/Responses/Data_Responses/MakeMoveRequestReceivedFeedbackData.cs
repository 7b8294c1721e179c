/// <summary>
/// Response payload holding only a timestamp, serialized under its own name.
/// </summary>
public class MakeMoveRequestReceivedFeedbackData : IResponseData {
	public double timestamp { get; private set; }

	public MakeMoveRequestReceivedFeedbackData(double timestamp) {
		this.timestamp = timestamp;
	}
}
