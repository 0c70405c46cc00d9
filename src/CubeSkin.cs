/*
 * Serializable pairing of a name with a mesh and material.
 */
using UnityEngine;

[System.Serializable]
public class CubeSkin
{
    public string name;
    public Mesh mesh;
    public Material material;
}
