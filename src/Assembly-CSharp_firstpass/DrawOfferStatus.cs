/// <summary>
/// Whether a draw offer is pending, and which side made it.
/// </summary>
public enum DrawOfferStatus
{
	NoOffer,
	OpponentsOffer,
	PlayersOffer
}
