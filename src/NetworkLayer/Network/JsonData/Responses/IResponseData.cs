/// <summary>
/// Marker interface for response data, with no members.
/// </summary>
public interface IResponseData {}
