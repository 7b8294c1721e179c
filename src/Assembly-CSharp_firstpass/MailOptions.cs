/// <summary>
/// Mail option states; None is the zero value and so the default.
/// </summary>
public enum MailOptions
{
	None,
	SetStart,
	SetEnd,
	Send
}
