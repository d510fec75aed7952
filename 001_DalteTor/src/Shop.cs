using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds the shop catalog in three lists, serialized as themes, venues, then costumes, each
/// prefixed by its count.
/// </summary>
public class Shop
{
	private List<ShopDataTheme> shopThemes = new List<ShopDataTheme>();
	private List<ShopDataEnvironment> shopEnvironments = new List<ShopDataEnvironment>();
	private List<ShopDataCostume> shopCostumes = new List<ShopDataCostume>();
	
	public Shop ()
	{
	}
	
	public List<ShopDataTheme> Themes
	{
		get
		{
			return shopThemes;
		}
	}
	
	public List<ShopDataEnvironment> Venues
	{
		get
		{
			return shopEnvironments;
		}
	}
	
	public List<ShopDataCostume> Costumes
	{
		get
		{
			return shopCostumes;
		}
	}
	
	/// <summary>
	/// The section order and count prefixes must match Load and the catalog file written by
	/// ShopDataFileCreator.
	/// </summary>
	public void Save(BinaryWriter writer)
	{
		//write number of themes
		writer.Write( shopThemes.Count );
		
		//save themes
		foreach (ShopDataTheme shopTheme in shopThemes)
		{
			shopTheme.Save( writer );
		}
		
		//write number of environments
		writer.Write( shopEnvironments.Count );
		
		//save environments
		foreach (ShopDataEnvironment shopEnvironment in shopEnvironments)
		{
			shopEnvironment.Save( writer );
		}
		
		//write number of costumes
		writer.Write( shopCostumes.Count );
		
		//save costumes
		foreach (ShopDataCostume shopCostume in shopCostumes)
		{
			shopCostume.Save( writer );
		}
	}
	
	/// <summary>
	/// Reset first so loading twice does not duplicate entries; a zero count leaves that list
	/// empty.
	/// </summary>
	public void Load(BinaryReader reader)
	{
		//clear current data
		Reset();
		
		//get number of themes to load
		int size = reader.ReadInt32();
		
		for (int i = 0; i < size; i++)
		{
			ShopDataTheme shopDataTheme = new ShopDataTheme();
			
			shopDataTheme.Load( reader );
			
			shopThemes.Add( shopDataTheme );
		}
		
		//get number of environments to load
		size = reader.ReadInt32();
		
		for (int i = 0; i < size; i++)
		{
			ShopDataEnvironment shopDataEnvironment = new ShopDataEnvironment();
			
			shopDataEnvironment.Load( reader );
			
			shopEnvironments.Add( shopDataEnvironment );
		}
		
		//get number of costumes to load
		size = reader.ReadInt32();
		
		for (int i = 0; i < size; i++)
		{
			ShopDataCostume shopDataCostume = new ShopDataCostume();
			
			shopDataCostume.Load( reader );
			
			shopCostumes.Add( shopDataCostume );
		}
	}
	
	private void Reset()
	{
		shopThemes.Clear();
		shopEnvironments.Clear();
		shopCostumes.Clear();
	}
}
