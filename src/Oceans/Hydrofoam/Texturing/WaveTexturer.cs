/*
 * Bakes a square RFloat wave texture once and publishes it as the global _OctaveTex. It does this
 * by rendering a quad with a temporary camera and a replacement shader. The texture is kept
 * between bakes and recreated only when the requested size changes, and the temporary objects are
 * destroyed after each bake.
 */
using System;
using System.Collections.Generic;
using SeltaVel.Core.CSharp;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Texturing
{
    public class WaveTexturer
    {
        /// <summary>
        /// True when there is no texture or it is no longer created on the GPU, which tells the
        /// caller to bake again.
        /// </summary>
        public bool NotOkay()
        {
            return this._octaveTex == null || !this._octaveTex.IsCreated();
        }

        private RenderTexture GetTexture(int texSize)
        {
            // Reuses the texture when the size is unchanged. The starting size of -1 forces
            // creation on the first call.
            if (this._currentTexturesSize != texSize)
            {
                if (this._octaveTex != null)
                {
                    UnityEngine.Object.DestroyImmediate(this._octaveTex);
                }
                this._octaveTex = new RenderTexture(texSize, texSize, 0, RenderTextureFormat.RFloat);
                this._currentTexturesSize = texSize;
            }
            return this._octaveTex;
        }

        public void CreateWaveTex(int texSize)
        {
            Camera camera = new GameObject("_TempCam").EnsureComponent<Camera>();
            camera.clearFlags = CameraClearFlags.SolidColor;
            // Pixels that the quad does not cover stay white, because the clear colour is white.
            camera.backgroundColor = Color.white;
            camera.renderingPath = RenderingPath.Forward;
            RenderTexture texture = this.GetTexture(texSize);
            texture.filterMode = FilterMode.Bilinear;
            // Repeat wrapping and mipmaps let shaders tile and filter the texture.
            texture.useMipMap = true;
            texture.wrapMode = TextureWrapMode.Repeat;
            texture.hideFlags = HideFlags.HideAndDontSave;
            GameObject quad = new GameObject("RTQuad");
            quad.AddComponent<MeshRenderer>();
            quad.AddComponent<MeshFilter>();
            Mesh mesh = new Mesh
            {
                name = "QuadMesh"
            };
            this.verts.Clear();
            this.verts.Add(new Vector3(-1f, -1f, 0f));
            this.verts.Add(new Vector3(1f, -1f, 0f));
            this.verts.Add(new Vector3(-1f, 1f, 0f));
            this.verts.Add(new Vector3(1f, 1f, 0f));
            this.triangles.Clear();
            // Both triangles wind clockwise as seen from the camera at the origin looking along
            // +z, so Unity treats them as front-facing.
            this.triangles.Add(0);
            this.triangles.Add(2);
            this.triangles.Add(1);
            this.triangles.Add(1);
            this.triangles.Add(2);
            this.triangles.Add(3);
            mesh.SetVertices(this.verts);
            mesh.SetTriangles(this.triangles, 0);
            quad.GetComponent<MeshFilter>().mesh = mesh;
            // Places the quad 10 units in front of the camera, which keeps identity rotation.
            quad.transform.position = new Vector3(0f, 0f, 10f);
            camera.transform.position = Vector3.zero;
            camera.transform.rotation = Quaternion.identity;
            quad.GetComponent<Renderer>().material = R_Ocean.OctaveMat.Get();
            Shader.SetGlobalFloat("_TexSize", texSize);
            // Only objects with a HydroTag in their shader are drawn, and they use the octave
            // shader.
            camera.SetReplacementShader(R_Ocean.OctaveShader.Get(), "HydroTag");
            camera.targetTexture = texture;
            camera.Render();
            // The target is cleared after rendering so the temporary camera no longer holds the
            // texture.
            camera.targetTexture = null;
            Shader.SetGlobalTexture("_OctaveTex", texture);
            // Destroy is deferred and allowed only in play mode, so edit mode uses
            // DestroyImmediate.
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(quad);
                UnityEngine.Object.Destroy(camera.gameObject);
                UnityEngine.Object.Destroy(mesh);
                return;
            }
            UnityEngine.Object.DestroyImmediate(quad);
            UnityEngine.Object.DestroyImmediate(camera.gameObject);
            UnityEngine.Object.DestroyImmediate(mesh);
        }

        private RenderTexture _octaveTex;

        private int _currentTexturesSize = -1;

        private List<Vector3> verts = new List<Vector3>();

        private List<int> triangles = new List<int>();
    }
}
