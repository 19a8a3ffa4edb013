/*
 * Builds the water grid as a set of strip meshes and builds a 50×50 brim mesh. Both sit in a unit
 * square: the strips span x from 0 to 1, and the brim spans -1 to 1. Each strip stays within 65535
 * vertices. Under unit tests no Unity meshes are made, but the strip split still runs and logs a
 * count of zero.
 */
using System;
using System.Collections.Generic;
using SeltaVel.Core.Collections;
using static SeltaVel.Core.Constants;
using SeltaVel.Core.Logger;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Meshes
{
    public class MeshCreator
	{

		public MeshCreator()
		{
			this.mMeshList = new List<Mesh>(30);
			if (!Get.IsUnitTesting)
			{
				this.mBrimMesh = new Mesh();
				this.CreateBrimMesh(this.mBrimMesh);
			}
		}

		public void GenerateGeometry(int patchSize, float vertDensity)
		{
			if (!Get.IsUnitTesting)
			{
				for (int i = 0; i < this.mMeshList.Count; i++)
				{
					UnityEngine.Object.DestroyImmediate(this.mMeshList[i]);
				}
				this.mMeshList.Clear();
			}
			// The grid is square. With patchSize 1200 and density 1, it is 1200 × 1200, or
			// 1,440,000 vertices.
			int columns = (int)(patchSize * vertDensity);
			int rows = (int)(patchSize * vertDensity);
			int remainingVerts = columns * rows;
			int startRow = 0;
			// Full strips get 65535 / 1200 = 54 rows, and neighbouring strips share one row. The
			// count drops by 1200 × 53 each time, so 22 full strips leave 40,800. The last strip
			// takes 40,800 / 1200 = 34 rows, for 23 meshes in all.
			while (remainingVerts > columns)
			{
				int stripVerts;
				if (remainingVerts < MAX_VERTS)
				{
					stripVerts = remainingVerts;
				}
				else
				{
					stripVerts = MAX_VERTS - 1;
				}
				int stripRows = stripVerts / columns;
				// The strip's start as a fraction of all rows. The second strip starts at 53 /
				// 1199.
				float startOffset = (float)startRow / (rows - 1);
				if (!Get.IsUnitTesting)
				{
					this.mMeshList.Add(this.CreateMesh(columns, stripRows, startOffset, rows));
				}
				remainingVerts -= columns * (stripRows - 1);
				startRow += stripRows - 1;
			}
			AdvLogger.LogInfo(string.Format("Created {0} water meshes", this.mMeshList.Count), LogOptions.None);
		}

		private Mesh CreateMesh(int numVertsX, int numVertsY, float startOffset, int totalRows)
		{
			Mesh mesh = new Mesh();
			mesh.Clear();
			mesh.name = "Water Grid";
			// The shared scratch lists are resized and refilled for each mesh.
			this.verts.Resize(numVertsX * numVertsY, false, default(Vector3));
			float stepX = 1f / (numVertsX - 1);
			float stepZ = 1f / (totalRows - 1);
			for (int i = 0; i < numVertsY; i++)
			{
				for (int j = 0; j < numVertsX; j++)
				{
					this.verts[i * numVertsX + j] = new Vector3(stepX * j, 0f, startOffset + stepZ * i);
				}
			}
			mesh.SetVertices(this.verts);
			this.triangles.Resize((numVertsX - 1) * (numVertsY - 1) * 6, false, 0);
			int index = 0;
			int vertex = 0;
			for (int k = 0; k < numVertsY - 1; k++)
			{
				for (int l = 0; l < numVertsX - 1; l++)
				{
					// Each cell makes two triangles from its corner v: (v, v+X, v+1) and (v+1,
					// v+X, v+X+1).
					this.triangles[index++] = vertex;
					this.triangles[index++] = vertex + numVertsX;
					this.triangles[index++] = vertex + 1;
					this.triangles[index++] = vertex + 1;
					this.triangles[index++] = vertex + numVertsX;
					this.triangles[index++] = vertex + numVertsX + 1;
					vertex++;
				}
				// Skips the last vertex of each row so that cells do not wrap onto the next row.
				vertex++;
			}
			mesh.SetTriangles(this.triangles, 0);
			// The bounds are fixed rather than computed from the vertices.
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(100f, 100f, 100f));
			return mesh;
		}

		public void CreateBrimMesh(Mesh mesh)
		{
			mesh.Clear();
			mesh.name = "Brim Mesh";
			// A 50 × 50 grid from -1 to 1 in x and y gives 49 × 49 × 6 = 14,406 indices.
			int columns = 50;
			int rows = 50;
			this.verts.Resize(columns * rows, false, default(Vector3));
			float stepX = 2f / (columns - 1);
			float stepY = 2f / (rows - 1);
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					this.verts[i * columns + j] = new Vector3(-1f + stepX * j, -1f + stepY * i, 0f);
				}
			}
			mesh.SetVertices(this.verts);
			this.triangles.Resize((columns - 1) * (rows - 1) * 6, false, 0);
			int index = 0;
			int vertex = 0;
			for (int k = 0; k < rows - 1; k++)
			{
				for (int l = 0; l < columns - 1; l++)
				{
					this.triangles[index++] = vertex;
					this.triangles[index++] = vertex + columns;
					this.triangles[index++] = vertex + 1;
					this.triangles[index++] = vertex + 1;
					this.triangles[index++] = vertex + columns;
					this.triangles[index++] = vertex + columns + 1;
					vertex++;
				}
				vertex++;
			}
			mesh.SetTriangles(this.triangles, 0);
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(300f, 300f, 300f));
		}

		public Mesh mBrimMesh { get; private set; }

		public List<Mesh> mMeshList { get; private set; }


		private const int MAX_VERTS = 65536;

		private List<Vector3> verts = new List<Vector3>();

		private List<int> triangles = new List<int>();
	}
}
