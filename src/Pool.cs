using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inactive copies of one prefab, handed out and taken back; a pool that is not fixed grows when it
/// runs empty.
/// </summary>
public class Pool
{
    private string poolName;
    private GameObject prefab;
    private bool fixedSize;
    private Stack<PoolObject> availableObjects = new Stack<PoolObject>();

    public Pool(string poolName, GameObject prefab, int initialCount, bool fixedSize)
    {
        this.poolName = poolName;
        this.prefab = prefab;
        this.fixedSize = fixedSize;

        for (int i = 0; i < initialCount; i++)
        {
            PoolObject po = CreateObject();
            po.isPooled = true;
            availableObjects.Push(po);
        }
    }

    private PoolObject CreateObject()
    {
        GameObject go = Object.Instantiate(prefab);
        go.SetActive(false);
        PoolObject po = go.GetComponent<PoolObject>();
        if (po == null)
        {
            po = go.AddComponent<PoolObject>();
        }
        po.poolName = poolName;
        return po;
    }

    /// <summary>
    /// Null when the pool is empty and fixed in size.
    /// </summary>
    public GameObject NextAvailableObject(Vector3 position, Quaternion rotation)
    {
        PoolObject po = null;
        if (availableObjects.Count > 0)
        {
            po = availableObjects.Pop();
        }
        else if (!fixedSize)
        {
            po = CreateObject();
        }
        else
        {
            return null;
        }

        po.isPooled = false;
        GameObject go = po.gameObject;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// An object already in the pool is not taken back twice.
    /// </summary>
    public void ReturnObjectToPool(PoolObject po)
    {
        if (po.isPooled)
            return;

        po.isPooled = true;
        po.gameObject.SetActive(false);
        availableObjects.Push(po);
    }
}
