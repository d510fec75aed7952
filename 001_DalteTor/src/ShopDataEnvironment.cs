/*
 * One shop venue entry, written and read as ID, name and description strings, then a bool and an
 * int. This matches the venue records ShopDataFileCreator writes.
 */
using System.IO;

public class ShopDataEnvironment
{
	public string ID;
	public string Name;
	public string Description;
	public bool IsEquipped;
	public int Price;

	
	public ShopDataEnvironment ()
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
