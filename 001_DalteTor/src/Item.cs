/// <summary>
/// A shop item as the catalog writer fills it in: the same fields that the catalog's theme, venue
/// and costume entries read back.
/// </summary>
public class Item
{
	public string ID;
	public string Name;
	public string Description;
	public bool IsEquipped;
	public int Price;
}
