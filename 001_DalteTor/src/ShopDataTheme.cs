/*
 * One shop theme entry, written and read as ID, name and description strings, then a bool and an
 * int. Save throws if a string field is null.
 */
using System.IO;

public class ShopDataTheme
{
	public string ID;
	public string Name;
	public string Description;
	public bool IsEquipped;
	public int Price;

	
	public ShopDataTheme ()
	{
		
	}
	
	public void Save(BinaryWriter writer)
	{
		writer.Write(ID);
		writer.Write(Name);
		writer.Write(Description);
		writer.Write(IsEquipped);
		writer.Write(Price);
	}
	
	public void Load(BinaryReader reader)
	{
		ID = reader.ReadString();
		Name = reader.ReadString();
		Description = reader.ReadString();
		IsEquipped = reader.ReadBoolean();
		Price = reader.ReadInt32();
	}
}
