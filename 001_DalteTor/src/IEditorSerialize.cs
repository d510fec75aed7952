/*
 * Contract for writing and reading an object through binary streams.
 */
using System.IO;

public interface IEditorSerialize 
{

	void Save(BinaryWriter writer);
	
	void Load(BinaryReader reader);
}
