/*
 * Holds a Unity Mesh with its vertex, UV, normal and tangent lists. Create keeps the caller's
 * vertex and UV lists, sizes normals and tangents to numberOfVerts with zero fill, and uploads
 * everything.
 */
using System.Collections.Generic;
using SeltaVel.Core.Collections;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Legacy
{
    public class MeshLodData
    {
        public Mesh TheMesh = new Mesh();
        public List<Vector3> Verts = null;
        public List<Vector2> Uv = null;
        public List<Vector3> Normals = new List<Vector3>();
        public List<Vector4> Tangents = new List<Vector4>();


        public void Create(List<Vector3> lodVerts, List<Vector2> lodUv, int numberOfVerts)
        {
            Verts = lodVerts;
            Uv = lodUv;
            Normals.Resize(numberOfVerts, true, Vector3.zero);
            Tangents.Resize(numberOfVerts, true, Vector4.zero);
            SetToMesh();
            TheMesh.SetUVs(0, Uv);
        }
        /// <summary>
        /// Re-uploads vertices, normals and tangents but not UVs, so it can be called again after
        /// the lists are edited in place.
        /// </summary>
        public void SetToMesh()
        {
            TheMesh.SetVertices(Verts);
            TheMesh.SetNormals(Normals);
            TheMesh.SetTangents(Tangents);
        }
    }
}
