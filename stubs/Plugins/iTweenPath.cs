// Stand-in for the visual path editor that comes with the iTween plug-in: a named row of nodes
// placed in the scene, found by name for a MoveTo along "path".
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public Vector3[] nodes = new Vector3[0];

    /// <summary>
    /// The nodes of the path of that name among the scene's active objects; null (and an error
    /// logged) if there is none.
    /// </summary>
    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath path in FindObjectsOfType(typeof(iTweenPath)))
        {
            if (path.pathName == requestedName)
            {
                return (Vector3[])path.nodes.Clone();
            }
        }
        Debug.LogError("No iTweenPath named " + requestedName);
        return null;
    }
}
