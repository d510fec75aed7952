using System.IO;
using UnityEngine;

/// <summary>
/// The shop catalog (themes, venues, costumes), read once from the ShopData resource that
/// ShopDataFileCreator writes.
/// </summary>
public class ShopManager : Singleton<ShopManager>
{
	private Shop shopData = new Shop();

	public Shop ShopData
	{
		get
		{
			return shopData;
		}
	}

	protected override void Init()
	{
		TextAsset data = (TextAsset)Resources.Load("ShopData");
		using (BinaryReader reader = new BinaryReader(new MemoryStream(data.bytes)))
		{
			shopData.Load(reader);
		}
	}
}
