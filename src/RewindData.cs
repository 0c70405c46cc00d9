/*
 * Serializable snapshot of a position and rotation plus a current id and order vector, stored
 * exactly as passed to the constructor.
 */
using UnityEngine;

[System.Serializable]
public class RewindData
{
    public Vector3 position;
    public Quaternion rotation;
    public int CurrentID;
    public Vector3 CurrentOrder;

    public RewindData(Vector3 pos, Quaternion rot, int id, Vector3 order)
    {
        this.position = pos;
        this.rotation = rot;
        this.CurrentID = id;
        this.CurrentOrder = order;
    }
}
