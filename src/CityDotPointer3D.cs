/*
 * Holds references to a city dot's transform, renderer and mesh filter.
 */
using UnityEngine;

public class CityDotPointer3D : MonoBehaviour {
    public Transform tr;
    public Renderer _renderer;
    public MeshFilter mesh_filter;
}
