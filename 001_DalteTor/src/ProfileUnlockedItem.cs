/*
 * Stores an unlocked item's ID and equipped flag as a length-prefixed string followed by a
 * one-byte bool. Load reads them back in the same order, and Save needs a non-null ID.
 */
using UnityEngine;
using System.IO;

public class ProfileUnlockedItem : IGameSerialize
{
	public static readonly int SAVE_VERSION = 1;
	
	private string _id;
	private bool _isEquipped;
	public string ID {
		get { return _id; }
		set { _id = value; }
	}
	public bool IsEquipped {
		get { return _isEquipped; }
		set { _isEquipped = value; }
	}
	
	
	public ProfileUnlockedItem ()
	{
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write( _id );
		writer.Write( _isEquipped );
	}
	
	public void Load(BinaryReader reader, SaveHelper saveHelper)
	{
		_id = reader.ReadString();
		_isEquipped = reader.ReadBoolean();
	}
}
