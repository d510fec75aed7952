// Stand-in for the community ObjectPool script: keeps inactive copies of the prefabs of its list,
// named as the prefab, and hands them out by that name.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	public static ObjectPool instance;

	public GameObject[] objectPrefabs = new GameObject[0];
	public int defaultBufferAmount = 3;

	private List<GameObject>[] pooledObjects;
	private GameObject containerObject;

	/// <summary>
	/// Fills the pool with defaultBufferAmount copies of each prefab.
	/// </summary>
	void Awake()
	{
		instance = this;
		containerObject = new GameObject("ObjectPool");
		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			pooledObjects[i] = new List<GameObject>();
			for (int n = 0; n < defaultBufferAmount; n++)
			{
				PoolObject(NewCopy(i));
			}
		}
	}

	/// <summary>
	/// A pooled copy of the named prefab, active and out of the pool's container. With none left it
	/// makes a new one, or gives null when onlyPooled; an unknown name gives null.
	/// </summary>
	public GameObject GetObjectForType(string objectType, bool onlyPooled)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name != objectType)
			{
				continue;
			}
			if (pooledObjects[i].Count > 0)
			{
				GameObject pooledObject = pooledObjects[i][0];
				pooledObjects[i].RemoveAt(0);
				pooledObject.transform.parent = null;
				pooledObject.SetActive(true);
				return pooledObject;
			}
			return onlyPooled ? null : NewCopy(i);
		}
		return null;
	}

	/// <summary>
	/// Takes a copy back: inactive, under the pool's container. Objects not named as a prefab of the
	/// list are left as they are.
	/// </summary>
	public void PoolObject(GameObject obj)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name == obj.name)
			{
				obj.SetActive(false);
				obj.transform.parent = containerObject.transform;
				pooledObjects[i].Add(obj);
				return;
			}
		}
	}

	private GameObject NewCopy(int index)
	{
		GameObject copy = (GameObject)Instantiate(objectPrefabs[index]);
		copy.name = objectPrefabs[index].name;
		return copy;
	}
}
