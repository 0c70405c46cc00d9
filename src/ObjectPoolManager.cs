/*
 * Keeps named object pools built from the inspector array. Start first logs any empty or repeated
 * pool name, then creates one Pool per entry, keyed by its name. Callers fetch objects by name,
 * optionally setting their scale or picking one of several names at random. They hand objects back
 * through ReturnObjectToPool, which finds the pool from the object's PoolObject component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class ObjectPoolManager : MonoSingleton<ObjectPoolManager> {
    
    [Header("Editing Pool Info value at runtime has no effect")]
    public PoolInfo[] poolInfo;

    /// <summary>
    /// This is filled once in Start, so any lookup made before Start has run finds no pool and
    /// returns null.
    /// </summary>
    private Dictionary<string, Pool> poolDictionary = new Dictionary<string, Pool>();

    private void Start () 
    {
        CheckForDuplicatePoolNames ();
        CreatePools ();
    }

    /// <summary>
    /// Only logs problems, and the pools are still created afterwards.
    /// </summary>
    private void CheckForDuplicatePoolNames () 
    {
        for (int i = 0; i < poolInfo.Length; i++) 
        {
            string poolName = poolInfo[i].poolName;

            if (poolName.Length == 0) 
            {
                Debug.LogError(string.Format("Pool {0} does not have a name!", i));
            }

            for (int j = i + 1; j < poolInfo.Length; j++) 
            {
                if (poolName.Equals(poolInfo[j].poolName)) 
                {
                    Debug.LogError(string.Format("Pool {0} & {1} have the same name. Assign different names.", i, j));
                }
            }
        }

    }

    private void CreatePools () 
    {
        foreach (PoolInfo pool in poolInfo) 
        {
            Pool availablePool = new Pool (pool.poolName, pool.prefab, pool.poolSize, pool.fixedSize);
            // The indexer assignment means a repeated name replaces the earlier pool, so the last
            // entry with that name wins.
            poolDictionary [pool.poolName] = availablePool;
		}
    }

    public GameObject GetObjectFromPool(string poolName, Vector3 position, Quaternion rotation) 
    {
        GameObject go = null;

        if (poolDictionary.ContainsKey (poolName)) 
        {
            Pool pool = poolDictionary [poolName];
            
            // A null result is logged and passed back to the caller, who must check for it.
            go = pool.NextAvailableObject (position, rotation);

            if(go == null) 
            {
                Debug.LogWarning ("No object available in pool. Consider setting fixedSize to false.: " + poolName);
            }
        } 
        else 
        {
            Debug.Log ("Invalid pool name specified: " + poolName);
        }

        return go;
    }

    public GameObject GetObjectFromPool (string poolName, Vector3 position, Quaternion rotation, Vector3 scale) 
    {
        var go = GetObjectFromPool (poolName, position, rotation);

        if (go != null) 
        {
            go.transform.localScale = scale;
        }

        return go;
    }

    public GameObject GetObjectFromPool(Vector3 position, Quaternion rotation, params string[] pools) 
    {
        // Random.Range with integers leaves out the upper bound, so each listed name is equally
        // likely, and at least one name must be given.
        return GetObjectFromPool (pools [UnityEngine.Random.Range (0, pools.Length)], position, rotation);
    }

    public void ReturnObjectToPool(GameObject go) 
    {
        PoolObject po = go.GetComponent<PoolObject> ();
        // An object without a PoolObject component, or one naming an unknown pool, is only logged
        // and left untouched.
        if (po == null) 
        {
            Debug.LogWarning ("Specified object is not a pooled instance: " + go.name);
        } else 
        {
            if (poolDictionary.ContainsKey (po.poolName)) 
            {
                Pool pool = poolDictionary [po.poolName];
                pool.ReturnObjectToPool (po);
            } 
            else 
            {
                Debug.LogWarning ("No pool available with name: " + po.poolName);
            }
        }
    }

    private static string GetRightPartOfPath (string path, string after)
    {
        string[] dirs = path.Split (Path.DirectorySeparatorChar);
        int dirIndex = Array.IndexOf<string> (dirs, after);
        if (dirIndex == -1)
        {
            return null;
        } 
        else
        {
            return String.Join (Path.DirectorySeparatorChar.ToString (), dirs, dirIndex, dirs.Length - dirIndex);
        }
    }

}
