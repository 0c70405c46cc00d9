/*
 * Describes one path line by its current order vector, whether it is the main path, and its
 * length.
 */
using UnityEngine;

public class PathLine
{
    public bool isMainPath;
    public Vector3 currentOrder;
    public int pathLength;
    public PathLine(Vector3 order, bool isMainPath, int pathLength)
    {
        this.currentOrder = order;
        this.isMainPath = isMainPath;
        this.pathLength = pathLength;
    }
}
