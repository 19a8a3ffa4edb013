/*
 * Builds the water grid as a set of strip meshes and builds a 50×50 brim mesh. Both sit in a unit
 * square: the strips span x from 0 to 1, and the brim spans -1 to 1. Each strip stays within 65535
 * vertices. Under unit tests no Unity meshes are made, but the strip split still runs and logs a
 * count of zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
			int num = (int)((float)patchSize * vertDensity);
			int num2 = (int)((float)patchSize * vertDensity);
			int num3 = num * num2;
			int num4 = num3;
			int num5 = 0;
			// Full strips get 65535 / 1200 = 54 rows, and neighbouring strips share one row. The
			// count drops by 1200 × 53 each time, so 22 full strips leave 40,800. The last strip
			// takes 40,800 / 1200 = 34 rows, for 23 meshes in all.
			while (num4 > num)
			{
				int num6;
				if (num4 < 65536)
				{
					num6 = num4;
				}
				else
				{
					num6 = 65535;
				}
				int num7 = num6 = num6 / num;
				// The strip's start as a fraction of all rows. The second strip starts at 53 /
				// 1199.
				float startOffset = (float)num5 / (float)(num2 - 1);
				if (!Get.IsUnitTesting)
				{
					Mesh item = this.CreateMesh(num, num7, startOffset, num2);
					this.mMeshList.Add(item);
				}
				num4 -= num * (num7 - 1);
				num5 += num7 - 1;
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
			float num = 1f / (float)(numVertsX - 1);
			float num2 = 1f / (float)(totalRows - 1);
			for (int i = 0; i < numVertsY; i++)
			{
				for (int j = 0; j < numVertsX; j++)
				{
					Vector3 value = new Vector3(num * (float)j, 0f, startOffset + num2 * (float)i);
					this.verts[i * numVertsX + j] = value;
				}
			}
			mesh.SetVertices(this.verts);
			int num3 = (numVertsX - 1) * (numVertsY - 1) * 6;
			this.triangles.Resize(num3, false, 0);
			int num4 = 0;
			int num5 = 0;
			for (int k = 0; k < numVertsY - 1; k++)
			{
				for (int l = 0; l < numVertsX - 1; l++)
				{
					// Each cell makes two triangles from its corner v: (v, v+X, v+1) and (v+1,
					// v+X, v+X+1).
					this.triangles[num4++] = num5;
					this.triangles[num4++] = num5 + numVertsX;
					this.triangles[num4++] = num5 + 1;
					this.triangles[num4++] = num5 + 1;
					this.triangles[num4++] = num5 + numVertsX;
					this.triangles[num4++] = num5 + numVertsX + 1;
					num5++;
				}
				// Skips the last vertex of each row so that cells do not wrap onto the next row.
				num5++;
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
			int num = 50;
			int num2 = 50;
			this.verts.Resize(num * num2, false, default(Vector3));
			float num3 = 2f / (float)(num - 1);
			float num4 = 2f / (float)(num2 - 1);
			for (int i = 0; i < num2; i++)
			{
				for (int j = 0; j < num; j++)
				{
					Vector3 value = new Vector3(-1f + num3 * (float)j, -1f + num4 * (float)i, 0f);
					this.verts[i * num + j] = value;
				}
			}
			mesh.SetVertices(this.verts);
			int num5 = (num - 1) * (num2 - 1) * 6;
			this.triangles.Resize(num5, false, 0);
			int num6 = 0;
			int num7 = 0;
			for (int k = 0; k < num2 - 1; k++)
			{
				for (int l = 0; l < num - 1; l++)
				{
					this.triangles[num6++] = num7;
					this.triangles[num6++] = num7 + num;
					this.triangles[num6++] = num7 + 1;
					this.triangles[num6++] = num7 + 1;
					this.triangles[num6++] = num7 + num;
					this.triangles[num6++] = num7 + num + 1;
					num7++;
				}
				num7++;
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
