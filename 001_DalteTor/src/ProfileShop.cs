/*
 * Holds in-memory lists of shop theme, venue and costume data for a profile. Save and Load read
 * and write nothing, so these lists are not persisted and add no bytes to the profile stream.
 */
using System.Collections.Generic;
using System.IO;

public class ProfileShop : IGameSerialize
{
    public static readonly int SAVE_VERSION = 1;
	
	private List<ShopDataTheme> shopThemes = new List<ShopDataTheme>();
	private List<ShopDataEnvironment> shopEnvironments = new List<ShopDataEnvironment>();
	private List<ShopDataCostume> shopCostumes = new List<ShopDataCostume>();
	
	#region Properties
	
    public List<ShopDataTheme> Themes
    {
        get { return shopThemes; }
    }
	
	public List<ShopDataEnvironment> Venues
    {
        get { return shopEnvironments; }
    }
	
	public List<ShopDataCostume> Costumes
    {
        get { return shopCostumes; }
    }

    #endregion

    #region IGameSerialize implementation

    public void Save(BinaryWriter writer)
    {
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
    }

    #endregion
    
}
