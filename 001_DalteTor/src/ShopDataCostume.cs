/*
 * One shop costume entry, written and read as three length-prefixed strings, a bool and an int in
 * fixed order. Save throws if any string field is null.
 */
using System.IO;


public class ShopDataCostume
{
	public string ID;
	public string Name;
	public string Description;
	public bool IsEquipped;
	public int Price;
	
	public ShopDataCostume ()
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
