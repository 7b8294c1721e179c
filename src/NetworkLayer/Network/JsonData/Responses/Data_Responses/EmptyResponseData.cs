/*
 * Response payload with no members, for responses that carry no data.
 */
using Newtonsoft.Json;

public class EmptyResponseData : IResponseData {}
