/*
 * Moves the attached particle system's renderer to the named sorting layer at Start.
 */
using UnityEngine;

public partial class ParticleFix : MonoBehaviour
{
    public string SortingLayer;
    public ParticleFix()
    {
        SortingLayer = "Platforms";
    }
    void Start()
    {
        particleSystem.renderer.sortingLayerName = SortingLayer;
    }

}
