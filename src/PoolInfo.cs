using UnityEngine;

/// <summary>
/// One pool as set in the ObjectPoolManager inspector.
/// </summary>
[System.Serializable]
public class PoolInfo
{
    public string poolName;
    public GameObject prefab;
    public int poolSize;
    public bool fixedSize;
}
