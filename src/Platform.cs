/*
 * Serializable platform record holding a PathLine, an order vector, an id and a platform index,
 * all set by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class Platform
{
    public PathLine line;
    public Vector3 order;
    public int id;
    public int platformIndex;

    public Platform(PathLine line, Vector3 order, int id, int platformIndex)
    {
        this.line = line;
        this.order = order;
        this.id = id;
        this.platformIndex = platformIndex;
    }
}
