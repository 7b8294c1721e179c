/*
 * Empty payload whose JSON handling is delegated to NullResponseDataConverter.
 */
using Newtonsoft.Json;

[JsonConverter(typeof(NullResponseDataConverter))]
public class NullResponseData : IResponseData {}
