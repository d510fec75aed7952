using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Pool of copies of one prefab. All copies are created up front and start inactive. Any inactive
/// copy counts as free, and the pool grows when none is free.
/// </summary>
public class ObjectRecycler
{
	#region Attributes

	// This is the GameObject list we must recycle.
    private List<GameObject> objectList;

    private GameObject objectToRecycle;

	#endregion

	#region Constructor

    public ObjectRecycler(GameObject obj, int numberOfRecycledObjects)
    {
        if(obj == null)
        {
            Debug.LogError("Cannot instantiate null object!");
            return;
        }

        //Init first attributes
		objectToRecycle = obj;
        objectList = new List<GameObject>(numberOfRecycledObjects);

		// Instantiate all game objects and disable them
        for(int i = 0;i < numberOfRecycledObjects;i++)
        {
            GameObject o = UnityEngine.Object.Instantiate(obj) as GameObject;
			o.active = false;
            objectList.Add(o);
        }
    }

	/// <summary>
	/// The finalizer only drops the references. The copies stay in the scene until
	/// destroyAllObjects destroys them.
	/// </summary>
	~ObjectRecycler()
	{
		objectList = null;
		objectToRecycle = null;
	}
	
	#endregion

    // Normal public interface
    #region Public methods

    public GameObject nextObject()
    {
        // Takes the first inactive copy in list order. Anything that deactivates a pooled object
        // hands it back to the pool.
        GameObject firstInactiveObject = objectList.Where(item => item.active == false).FirstOrDefault(); 

        // Allocate a new object on the fly if we cannot find an object to recycle
        if(firstInactiveObject == null)
        {
            // Growth is permanent: the new copy stays in the list and is reused once freed.
            firstInactiveObject = UnityEngine.Object.Instantiate(objectToRecycle) as GameObject;
            objectList.Add(firstInactiveObject);

            // Send this debug print for good measure alert user that there's been an allocation.
            Debug.LogWarning("WARNING: Allocating object in object recycler! Object Name: " + firstInactiveObject.name);
        }

        firstInactiveObject.active = true;
        return firstInactiveObject;
    }

    /// <summary>
    /// Freeing only deactivates the object, so it works on any GameObject. The pool finds the
    /// object again by its inactive state.
    /// </summary>
    public static void freeObject(GameObject obj)
    {
        obj.gameObject.active = false;
    }

    /// <summary>
    /// Destroys every copy and drops the list. Call nothing else on this pool afterwards.
    /// </summary>
    public void destroyAllObjects()
    {
        foreach(GameObject go in getObjectList())
        {
            GameObject.Destroy(go);
        }
        objectList = null;
    }
    public void freeAllObjects()
    {
        foreach(GameObject go in getObjectList())
        {
            freeObject(go);
        }
    }

	#endregion

    #region Accessors

    public List<GameObject> getObjectList()
    {
        return objectList;
    }

    #endregion

}
