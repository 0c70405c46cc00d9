/*
 * Tags an object with its pool's name and a pooled flag.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public string poolName;
    public bool isPooled;
}
