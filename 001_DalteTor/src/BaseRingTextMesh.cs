/*
 * Builds a half-cylinder strip mesh and rewrites its UVs every frame, so that a region of a
 * texture chosen by messageType shows along part of the strip. Start calls CreateMesh, which fills
 * vertices, normals and triangles and gives the mesh to the MeshFilter. Update then rebuilds the
 * shared uvs array from the UVDefinition that matches messageType and from textXPosition, and
 * assigns it back to that same mesh.
 */
using UnityEngine;

/// <summary>
/// This is a 3D mesh that carries the annulus that we see on the bases as the text.
/// </summary>
[System.Serializable]
public class UVDefinition
{
	/// <summary>
	/// A texture rectangle for one message; UpdateUVs reads uMin as the left edge and vMin and vMax
	/// as the bottom and top rows.
	/// </summary>
	public float uMin;
	public float uMax;
	public float vMin;
	public float vMax;
}

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BaseRingTextMesh : MonoBehaviour 
{
	public float textXPosition = 0.5f; //0 to 1, left to right.
	public float height = 0.5f;
	public float radius = 1.0f;
	/// <summary>
	/// Number of vertex columns around the half ring; each column has a bottom and a top vertex, so
	/// the mesh has 2*subDivisions vertices and subDivisions-1 quads.
	/// </summary>
	public int subDivisions = 20;
	
	public BaseRingMessageType messageType;
	
	public UVDefinition perfectUV = new UVDefinition();
	public UVDefinition missedUV = new UVDefinition();
	public UVDefinition niceUV = new UVDefinition();
	public UVDefinition okUV = new UVDefinition();
	
	private Vector3[] vertices;
	private Vector2[] uvs;
	private Vector3[] normals;
	
	private Rect textUVBounds;
	
	private Mesh mesh;
	
	private UVDefinition activeUVDefinition;
	
	void Start () 
	{
		CreateMesh ();
		// Update replaces this every frame from messageType, so it only matters until the first
		// Update.
		activeUVDefinition = perfectUV;
	}
	
	void Update () 
	{
		// UVs are recomputed every frame, so changes to messageType or textXPosition take effect
		// on the next frame without rebuilding the mesh.
		UpdateUVs();
	}
	
	
	private void CreateMesh()
	{
		// The negative step sweeps from 0 toward -180 degrees; the last column sits one step
		// short, for example at -171 degrees with 20 subdivisions.
		float deltaAngle = -180.0f / subDivisions;
		
		vertices = new Vector3[subDivisions*2];
		uvs = new Vector2[subDivisions*2];
		normals = new Vector3[subDivisions*2];
		
		float halfHeigh = height * 0.5f;
		
		int index = 0;
		for( int i = 0; i < subDivisions; i++)
		{
			float angInRad = deltaAngle * i * Mathf.Deg2Rad;
			
			Vector3 pos = new Vector3(Mathf.Cos(angInRad), 0.0f, Mathf.Sin(angInRad) );
			
			vertices[index] = pos * radius;
			vertices[index+1] = pos * radius;
			// Even indices are bottom vertices and odd indices are top vertices; the triangle and
			// UV loops depend on this pairing.
			vertices[index].y = -halfHeigh;
			vertices[index+1].y = halfHeigh;
			
			
			Vector3 normal = pos.normalized;
			normals[index] = normal;
			normals[index+1] = normal;
			
			index += 2;
		}
		
		// Generate the indices for the triangle list
		int[] tris = new int[(subDivisions-1) * 2 * 3];
		
		int index2 = 0;
		// Quad i joins columns i and i+1 through vertices 2i, 2i+1, 2i+2 and 2i+3; with 20
		// subdivisions that gives 19 quads and 114 indices.
		for (int i=0; i < (subDivisions-1); i++)
		{
			tris[index2++] = (i*2);
			tris[index2++] = (i*2)+2;
			tris[index2++] = (i*2)+1;
			
			tris[index2++] = (i*2)+2;
			tris[index2++] = (i*2)+3;
			tris[index2++] = (i*2)+1;
			
		}
		
	    mesh = new Mesh();
	    mesh.vertices  = vertices;
	    mesh.normals  = normals;
	    // The uvs entries are still all zero at this point; the first Update fills them.
	    mesh.uv  = uvs;
	    mesh.triangles  = tris;
		mesh.colors32 = new Color32[0];
		mesh.tangents = new Vector4[0];
		mesh.RecalculateBounds();

		MeshFilter mf = GetComponent<MeshFilter>();
		if( null != mf )
		{
			mf.mesh = mesh;
		}
	}
	
	// Fill all segments with the uv coordinates from the active message type
	private void UpdateUVs()
	{
		UpdateActiveUVType();
		
		// With 20 subdivisions and textXPosition 0.5, startSegment is 20 - 10 = 10.
		int startSegment = subDivisions - (int)( Mathf.Ceil(textXPosition * subDivisions));
		
		
		int uvIndex = 0;
		for( int i = 0; i < subDivisions; i ++ )
		{
			// segmentId runs from subDivisions down to 1 as i rises.
			int segmentId = subDivisions - i;
			
			float u = 0.0f;
			// In the example, columns i = 0..10 get text UVs, from uMin + 0.5 at i = 0 down to
			// uMin at i = 10, and later columns get u = 0.
			if( segmentId >= startSegment )
			{
				u = activeUVDefinition.uMin + (((float)(segmentId - startSegment)) / subDivisions);
			}
			
			uvs[uvIndex] = new Vector2(u, activeUVDefinition.vMin);
			uvs[uvIndex+1] = new Vector2(u, activeUVDefinition.vMax);
			
			uvIndex += 2;
		}
		
		if( null != mesh )
		{
			mesh.uv = uvs;
		}
	}
	
	private void UpdateActiveUVType()
	{
		// There is no default case, so any other value keeps the previous definition.
		switch(messageType)
		{
		case BaseRingMessageType.Perfect:
			activeUVDefinition = perfectUV;
			break;
		case BaseRingMessageType.Nice:
			activeUVDefinition = niceUV;
			break;
		case BaseRingMessageType.Ok:
			activeUVDefinition = okUV;
			break;
		case BaseRingMessageType.Missed:
			activeUVDefinition= missedUV;
			break;
		}
	}
}
