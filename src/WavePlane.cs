/*
 * Makes listed mesh vertices sway around their rest positions. Each frame one sine value, with a
 * per-object random phase, offsets every listed vertex by waveAmplitudeX in x and waveAmplitudeY
 * in y. The edited array is then written back to the mesh.
 */
using UnityEngine;

public partial class WavePlane : MonoBehaviour
{
    public float waveSpeed, waveAmplitudeX, waveAmplitudeY;
    public int[] moveVertices;
    Mesh mesh;
    Vector3[] meshVertices, origVerticesPos;
    float randomize, xMove;
    public WavePlane()
    {
        waveSpeed = 1f;
        waveAmplitudeX = .001f;
    }
    void Start()
    {
        MeshFilter meshFilter = GetComponent("MeshFilter") as MeshFilter;
        mesh = meshFilter.mesh;
        meshVertices = mesh.vertices;
        // A copy, so the vertices wave around their rest positions.
        origVerticesPos = (Vector3[])meshVertices.Clone();
        // Both bounds are ints, so the phase is a whole number from 0 to 99.
        randomize = Random.Range(0, 100);
    }
    void Update()
    {
        xMove = Mathf.Sin(Time.time * waveSpeed + randomize);
        foreach (int vertex in moveVertices)
        {
            // For example, xMove 0.5 with waveAmplitudeX 0.001 shifts x by 0.0005.
            meshVertices[vertex] = origVerticesPos[vertex] + new Vector3(xMove * waveAmplitudeX, xMove * waveAmplitudeY , 0);

        }

        mesh.vertices = meshVertices;
        // Normals are rebuilt because the vertex positions changed.
        mesh.RecalculateNormals();
    }

}
