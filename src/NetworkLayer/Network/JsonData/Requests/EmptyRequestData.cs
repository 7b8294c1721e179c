/// <summary>
/// Payload with no members; Json.NET writes it as an empty object.
/// </summary>
public class EmptyRequestData : IRequestData {}
