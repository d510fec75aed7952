/*
 * Finds objects in a Unity transform hierarchy by a slash-separated name path, and tests whether
 * one object is an ancestor of another. The string overloads split the path on '/' and pass the
 * segments to recursive depth-first searches over the children. The first hit in child order wins,
 * and null means nothing matched. The starting transform itself is never compared, only its
 * descendants.
 */
using System.Collections.Generic;
using UnityEngine;


public class GUIHelper
{
    
    public static GameObject FindGameObjectByName(Transform transform, string name)
    {
        string[] list = name.Split(new char[] { '/' });
        List<string> names = new List<string>(list);
        return FindGameObjectByName(transform, names);
    }
    
    /// <summary>
    /// Each segment may sit at any depth below the previous match, because a child that does not
    /// match is searched again with the same list. A child that matches is searched only for the
    /// remaining segments, not again for the same one; if that fails, the loop moves on to the next
    /// sibling. Names compare case-sensitively, and an empty list throws once any child exists.
    /// </summary>
    public static GameObject FindGameObjectByName(Transform transform, List<string> names)
    {
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            Transform child = transform.GetChild(i);
            GameObject foundObject = null;
            
            int compareResult = string.Compare(child.name, names[0], false);
            if (compareResult == 0)
            {
                if (names.Count == 1)
                {
                    foundObject = child.gameObject;
                }
                else
                {
                    foundObject = FindGameObjectByName(child, names.GetRange(1, names.Count - 1));
                }
            }
            else
            {
                foundObject = FindGameObjectByName(child, names);
            }
            
            if (foundObject != null)
            {
                return foundObject;
            }
        }
        return null;
    }
    
    public static T FindWidgetByName<T>(Transform transform, string name) where T : MonoBehaviour
    {
        string[] list = name.Split(new char[] { '/' });
        List<string> names = new List<string>(list);
        return FindWidgetByName<T>(transform, names);
    }
    
    /// <summary>
    /// Walks the hierarchy exactly as FindGameObjectByName does, but the match for the last segment
    /// must carry a T component; a matching object without one yields null and the search continues
    /// with later siblings.
    /// </summary>
    public static T FindWidgetByName<T>(Transform transform, List<string> names) where T : MonoBehaviour
    {
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            Transform child = transform.GetChild(i);
            T foundObject = null;
            
            int compareResult = string.Compare(child.name, names[0], false);
            if (compareResult == 0)
            {
                if (names.Count == 1)
                {
                    foundObject = child.GetComponent<T>();
                }
                else
                {
                    foundObject = FindWidgetByName<T>(child, names.GetRange(1, names.Count - 1));
                }
            }
            else
            {
                foundObject = FindWidgetByName<T>(child, names);
            }
            if (foundObject != null)
            {
                return foundObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when target is source itself or any ancestor of it, climbing one parent per
    /// recursive call up to the root. Because equality is checked first, two nulls give true, while
    /// a null source with a non-null target gives false.
    /// </summary>
    public static bool IsGameObjectAParent(GameObject source, GameObject target)
    {
        if ( source == target)
        {
            return true;
        }

        if (source == null)
        {
            return false;
        }
        
        if (source.transform.parent == null)
        {
            return false;
        }
        
        if (source.transform.parent.gameObject == target)
        {   
            return true;
        }
        
        return IsGameObjectAParent(source.transform.parent.gameObject, target);
    }
}
