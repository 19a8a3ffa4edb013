/*
 * Renders a planar reflection of the main camera's view into a 512×512 texture with a 16-bit depth
 * buffer, which shaders see as _HydroReflectTex. UpdateReflection runs at most once per game
 * frame. Each time it creates the camera if absent, copies the main camera's settings and mirrors
 * its view about a horizontal plane. It then clips with an oblique projection, drops layer 4 and
 * terrain, and renders with culling inverted. The camera is created inactive, so it draws only
 * when Render is called.
 */
using SeltaVel.Core.Cameras;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Timing;
using SeltaVel.Core.Unity;
using SeltaVel.Core.Widgets;
using UnityEngine;
using SeltaVel.Core;
using SeltaVel.Environments.Oceans.Hydrofoam.Maths;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Cams
{
	public class ReflectCam : IReflectCam
	{
		private Camera _reflectCam;
		private RenderTexture _renderTexture;

		public bool IsOneOfYours(Camera cam)
		{
			return _reflectCam == cam;
		}

		[Tooltip("Size of planar reflection texture")]
		private int reflectTexSize = 512;

		private ulong _lastFrame = 0;
		private RealTime _deleteTime = new RealTime();

		public ReflectCam()
		{
			if (!Constants.Get.IsUnitTesting)
			{
				CreateTextures();
			}
		}

        public Camera GetCamera()
        {
	        return _reflectCam;
        }
		

		public void UpdateReflection(  float meanSeaLevelForReflectionPlane, float waterHeight , float amp , bool enable )
		{
			// The plane height comes from meanSeaLevelForReflectionPlane; the incoming waterHeight
			// value is replaced here.
			waterHeight = meanSeaLevelForReflectionPlane;
			if (enable)
			{
				if (GameTimer.Instance.FrameCounterUpdate > _lastFrame)
				{
					_lastFrame = GameTimer.Instance.FrameCounterUpdate;
					Camera cam = Constants.Get.CamData.Main;
					// _lastFrame is already updated at this point, so a frame with no main camera
					// is skipped and not retried.
					if (cam == null) return;
					CreatePlanarCam();

                    CamCopy.CopyCamData(cam, _reflectCam);

					// Reflection plane location and normal vector (world-space)
					Vector3 pos = new Vector3(0, Mathf.Min(cam.transform.position.y - 3, waterHeight), 0);
					Vector3 norm = new Vector3(0, 1, 0);
					// The Min keeps the plane at least 3 units below the camera. With sea level 0,
					// a camera at y 10 gives pos.y 0 and d -2.07, and a camera at y 1 gives pos.y
					// -2 and d -0.07.
					float d = -Vector3.Dot(norm, pos) - 2.07f;
					Vector4 reflectPlane = new Vector4(norm.x, norm.y, norm.z, d);

					// Reflect matrix
					Matrix4x4 reflMat = Matrix4x4.zero;
					ShaderMaths.CalculateReflectionMatrix(ref reflMat, reflectPlane);

					// Reflected camera location
					Vector3 reflectedPos = reflMat.MultiplyPoint(cam.transform.position);

					// Reflect planar reflection camera
					_reflectCam.worldToCameraMatrix = cam.worldToCameraMatrix * reflMat;

					// Oblique projection
					Vector4 cp = ShaderMaths.CameraSpacePlane(_reflectCam, pos, norm, 1.0f, 2.07f);
					// CalculateObliqueMatrix turns the camera-space plane from CameraSpacePlane
					// into the near clip plane, so clipping follows the reflection plane instead
					// of a flat near distance.
					_reflectCam.projectionMatrix = cam.CalculateObliqueMatrix(cp);

					// Ensure reflection cam does not render ocean & terrain
					_reflectCam.cullingMask &= ~(1 << 4); // exclude ocean layer
					_reflectCam.cullingMask &= ~(int) LayerMasks.Terrain; // exclude terrain layer

					// A mirrored view matrix flips triangle winding, so culling is inverted for
					// this one render and reset straight after it.
					GL.invertCulling = true;

					// Reflection cam location, rotation
					_reflectCam.transform.position = reflectedPos;
					Vector3 euler = cam.transform.eulerAngles;
					// Negating the pitch mirrors the camera's orientation across the horizontal
					// plane.
					_reflectCam.transform.eulerAngles = new Vector3(-euler.x, euler.y, euler.z);
					new GameEvents().__RenderInSecondaryCamera(_reflectCam);
					_reflectCam.Render();

					GL.invertCulling = false;
				} 
			}
        }

		private void DeletePlanarCamIntermittently()
		{
			// Drops the camera at most once per 5 seconds of real time; CreatePlanarCam then
			// builds a new one on the next update.
			if (_deleteTime.Since > 5.0f)
			{
				_deleteTime.Now();


				Object.Destroy(_reflectCam);
				_reflectCam = null;
			}
		}

		private void CreateTextures()
		{
			_renderTexture = new RenderTexture(reflectTexSize, reflectTexSize, 16);
			_renderTexture.name = "Reflect Texture";
			_renderTexture.isPowerOfTwo = true;
			_renderTexture.hideFlags = HideFlags.DontSave;
			_renderTexture.filterMode = FilterMode.Bilinear;
            _renderTexture.wrapMode = TextureWrapMode.Clamp;
			_renderTexture.autoGenerateMips = false;
			Shader.SetGlobalTexture("_HydroReflectTex", _renderTexture);
		}
		
		private void CreatePlanarCam()
		{
			if (_reflectCam == null)
			{
				GameObject camObj = new GameObject("Reflect Cam");
				_reflectCam = camObj.EnsureComponent<Camera>();
				_reflectCam.gameObject.SetActive(false);
				_reflectCam.targetTexture = _renderTexture;
			}
		}
	}
}
