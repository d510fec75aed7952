/*
 * Holds one joint's 3D and 2D position and serializes them as five floats: 3D x, y, z, then 2D x,
 * y. Load must read them in that same order, which takes 20 bytes per joint.
 */
using System.IO;
using UnityEngine;

public class JointFrameInfo : IEditorSerialize
{
    public Vector3 Position3D { get; set; }
    public Vector2 Position2D { get; set; }
    public void Save(BinaryWriter writer)
    {
        writer.Write(Position3D.x);
        writer.Write(Position3D.y);
        writer.Write(Position3D.z);
        writer.Write(Position2D.x);
        writer.Write(Position2D.y);
    }
    public void Load(BinaryReader reader)
    {
        Position3D = new Vector3(reader.ReadSingle(),
            reader.ReadSingle(),
            reader.ReadSingle());
        Position2D = new Vector2(reader.ReadSingle(), reader.ReadSingle());
    }
}
