/// <summary>
/// Minimal contract: a request exposes a string id.
/// </summary>
public interface IRequest
{
	string id { get; }
}
