/// <summary>
/// Holds a store product's id, description and price text already localised.
/// </summary>
public class InAppProduct
{
	public string id;
	public string description;
	public string localisedPrice;

	public InAppProduct(string productId, string productDescription, string localisedPrice)
	{
		this.id = productId;
		this.description = productDescription;
		this.localisedPrice = localisedPrice;
	}
}
