/*
 * Binary save contract whose Load also receives a SaveHelper argument.
 */
using System.IO;

public interface IGameSerialize
{
	void Save(BinaryWriter writer);
	
	void Load(BinaryReader reader, SaveHelper saveHelper);
}
