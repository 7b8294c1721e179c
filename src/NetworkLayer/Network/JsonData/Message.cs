/*
 * Batches requests with mixed payload types under one Header for serialization.
 */
using Newtonsoft.Json;

public struct Message {
	[JsonProperty]
	public Header header { get; private set; }

	[JsonProperty]
	public IRequest[] requests { get; private set; }

	public Message(Header header, IRequest[] requests) {
		this.header = header;
		this.requests = requests;
	}
}
