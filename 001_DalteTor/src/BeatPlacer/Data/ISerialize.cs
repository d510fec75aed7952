using System.Xml;

namespace BeatPlacer.Data
{
	/// <summary>
	/// Interface for serializing or deserializing data.  Useful for loading and saving
	/// data from XML files and for puting on disk.
	/// </summary>
	public interface ISerialize
	{
		/// <summary>
		/// Serializes this object to XML.
		/// </summary>
		/// <param name="writer">the XMLWriter that will serialize the object</param>
		/// <returns>true if the object has written itself successfully.</returns>
		bool Save(XmlWriter writer);

		/// <summary>
		/// Loads the object from XML data.
		/// </summary>
		/// <param name="node">the XmlNode from which the data from this object will be read.</param>
		/// <returns>true if the object has read data from the XML file to itself successfully.</returns>
		bool Load(XmlNode node);

		/// <summary>
		/// Serializes this object to a game format
		/// </summary>
		bool SaveGameFormat( System.IO.BinaryWriter writer );

		/// <summary>
		/// Loads the object from the game format
		/// </summary>
		bool LoadGameFormat( System.IO.BinaryReader reader );
	}
}
