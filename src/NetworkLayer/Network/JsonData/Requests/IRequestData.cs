/// <summary>
/// Marker interface for request data, with no members.
/// </summary>
public interface IRequestData {}
