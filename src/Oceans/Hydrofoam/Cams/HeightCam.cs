/*
 * Renders the terrain from a straight-down orthographic camera into a 2048×2048 single-channel
 * float texture, which all shaders see as _HydroHeightTex, and publishes the field's world-space
 * corner as _HeightFieldStartPos. The constructor makes the texture unless unit testing.
 * UpdateHeightCam builds the camera on its first enabled call. After that it re-renders only when
 * its call counter has passed 250 and the game frame has moved on since the last render. Building
 * the camera resets the counter high, so the first enabled call renders at once.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Timing;
using SeltaVel.Core.Unity;
using UnityEngine;
using SeltaVel.Core;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Cams
{
	public class HeightCam : IHeightCam
	{
		private Camera _heightCam;
		private RenderTexture _renderTexture;
		private ulong _lastFrameUpdatedOn;

		public bool IsOneOfYours(Camera cam)
		{
			return _heightCam == cam;
		}

		/// <summary>
		/// Counts calls between renders. Starting near a billion means the first enabled update
		/// renders straight away.
		/// </summary>
		private int mUpCount = 999999999;

		private int HeightFieldSize = 2048;

		public HeightCam()
		{
			if (!Constants.Get.IsUnitTesting)
			{
				CreateTextures();
			}
		}

		public void UpdateHeightCam(  float waterHeight , bool enable  )
		{
			if (enable)
			{
				CreateHeightCam();



				// After a render the counter is 0, so the next render comes on the 251st enabled
				// call, or later if the frame counter has not advanced by then.
				mUpCount++;
				if (mUpCount > 250)
				{
					if (GameTimer.Instance.FrameCounterUpdate > _lastFrameUpdatedOn)
					{
						_lastFrameUpdatedOn = GameTimer.Instance.FrameCounterUpdate;
						mUpCount = 0;


						Vector3 heightCamPos = PositionHeightCam(waterHeight);
						// The field corner is the camera x/z minus half the field size; a camera
						// at (100, y, 300) gives (-924, y, -724).
						Vector3 heightFieldPos = new Vector3(heightCamPos.x - HeightFieldSize * 0.5f, heightCamPos.y, heightCamPos.z - HeightFieldSize * 0.5f);
						Shader.SetGlobalVector("_HeightFieldStartPos", heightFieldPos);
						_heightCam.cullingMask = (int) LayerMasks.Terrain;
						_heightCam.Render();
					}
				}
			}
		}

		private Vector3 PositionHeightCam(float waterHeight)
		{
			Vector3 dir = new Vector3(0f, -1f, 0f);
			Vector3 rot = new Vector3(0f, 0f, 1f);
			_heightCam.transform.rotation = Quaternion.LookRotation(dir, rot);

			var pos = Constants.Get.CamData.Position;
			

			// Flooring keeps the camera on whole units. At 100 above the water, the near plane of
			// 1 and far plane of 500 capture terrain from 99 above to 400 below the water.
			Vector3 heightCamPos = new Vector3(Mathf.Floor(pos.x), 100 + waterHeight, Mathf.Floor(pos.z));
			_heightCam.transform.position = heightCamPos;

			return heightCamPos;
		}

		private void CreateTextures()
		{
			_renderTexture = new RenderTexture(HeightFieldSize, HeightFieldSize, 0, RenderTextureFormat.RFloat);
			_renderTexture.name = "Heightfield Texture";
			_renderTexture.isPowerOfTwo = true;
			_renderTexture.hideFlags = HideFlags.DontSave;
			_renderTexture.filterMode = FilterMode.Bilinear;
            _renderTexture.wrapMode = TextureWrapMode.Clamp;
			Shader.SetGlobalTexture("_HydroHeightTex", _renderTexture);
		}

		private void CreateHeightCam()
		{
			if (_heightCam == null)
			{
				GameObject camObj  = new GameObject("Height Cam");
				_heightCam = camObj.EnsureComponent<Camera>();
				_heightCam.gameObject.SetActive(false);
				_heightCam.orthographic = true;
				_heightCam.orthographicSize = HeightFieldSize * 0.5f;
				_heightCam.renderingPath = RenderingPath.Forward;
				_heightCam.nearClipPlane = 1f;
				_heightCam.farClipPlane = 500f;
				_heightCam.clearFlags = CameraClearFlags.SolidColor;
				// Texels where no terrain is drawn keep this clear value of 1000.
				_heightCam.backgroundColor = new Color(1000, 1000, 1000, 1000);
				_heightCam.cullingMask = -1;
				_heightCam.targetTexture = _renderTexture;

				Shader depthShader = R_Ocean.DepthWriteShader.Get();
				_heightCam.SetReplacementShader(depthShader, "");

				mUpCount = 999999999;
			}
		}
	}
}
