/*
 * Keeps a working vertex array and a rest copy for this object's mesh, and infers the grid's width
 * and height from them. Once Enable sets onUpdate, it uploads the working array and recalculates
 * bounds and normals every physics step. OnDisable uploads the rest copy instead.
 */
using UnityEngine;
using System;

public class VertHandler : MonoBehaviour
{
    Mesh mesh;

    protected Vector3[] verts;

    protected Vector3[] vertsOriginalPos;

    protected int matrixX, matrixY;
    Action onUpdate;

    protected virtual void Awake()
    {

        mesh = GetComponent<MeshFilter>().mesh;
        verts = mesh.vertices;
        vertsOriginalPos = (Vector3[])verts.Clone();

        GenerateMatrixIndex();
    }

    protected virtual void Enable()
    {
        onUpdate = NormalUpdate;
    }

    protected virtual void NormalUpdate()
    {
        mesh.vertices = verts;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    protected virtual void RelaxUpdate()
    {

    }

    private void GenerateMatrixIndex()
    {

        float currentDist = 0;

        float nextDist = 0;

        int size = 0;

        // Walks from vertex 0 until the distance to it shrinks, which marks the start of the next
        // row. In an 11-wide grid, vertex 11 is closer than vertex 10, so matrixX is 11.
        while (nextDist >= currentDist)
        {
            size++;
            currentDist = nextDist;

            nextDist = (verts[0] - verts[size]).sqrMagnitude;
        }

        matrixX = size;

        matrixY = verts.Length / size;
    }

    protected void OnDisable()
    {

        mesh.vertices = vertsOriginalPos;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    protected virtual void FixedUpdate()
    {
        onUpdate();
    }
}
