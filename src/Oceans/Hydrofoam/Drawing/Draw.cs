/*
 * Submits the ocean surface meshes and the brim mesh to Graphics.DrawMesh for the main camera on
 * each call. Every mesh is centred on the camera position, placed on layer 4, and drawn without
 * shadows or light probes. The two materials are loaded in the constructor unless unit testing,
 * and SetSkybox and UpdateUnderwaterParameters write their settings into them.
 */
using System.Collections.Generic;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;
using SeltaVel.Core;
using SeltaVel.Core.Enumerations;
using SeltaVel.Environments.Oceans.Hydrofoam.Parameters;
using UnityEngine.Rendering;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Drawing
{
	public class Draw
	{
		private readonly Material mBrimMat = null;
		private readonly Material mHydroMat = null;
		private Cubemap _currentCubemap = null;

		public Draw()
		{
			if (!Constants.Get.IsUnitTesting)
			{
				mBrimMat = R_Ocean.BrimMat.Get();
				mHydroMat = R_Ocean.HydroformMat.Get();
			}
		}
        
		public void SetSkybox(Cubemap cubemap)
		{
			// Remembers the last cubemap so that repeated calls with the same one skip both
			// SetTexture calls.
			if (cubemap != _currentCubemap)
			{
				mHydroMat.SetTexture("_Cube", cubemap);
				mBrimMat.SetTexture("_Cube", cubemap);
				_currentCubemap = cubemap;
			}
		}

		public void DrawMeshes(Mesh mBrimMesh, List<Mesh> meshList, WaveSettings settings)
		{
			Vector3 camPosition = Constants.Get.CamData.Position;
			var height = UniMath.MainFrame.GetWaterHeightAtFramePoint(settings, camPosition, QueryType.Slow);

			// The brim draws only while the camera is above the slow-query water height at its own
			// position.
			if (mBrimMesh && camPosition.y > height)
			{
				Graphics.DrawMesh(mBrimMesh, camPosition, Quaternion.identity, mBrimMat, 4, Constants.Get.CamData.Main, 0, null, false, false, false);
			}

			if (mHydroMat)
			{
				// Vector3 inequality is approximate, so any forward within about 1e-5 of straight
				// down skips the surface meshes.
				if (Constants.Get.CamData.CameraTransformer.Forward != Vector3.down)
				{
					for (int q = 0; q < meshList.Count; q++)
					{
						// Null or destroyed meshes in the list are skipped.
						if (meshList[q])
						{
							Graphics.DrawMesh(meshList[q], camPosition, Quaternion.identity, mHydroMat, 4, Constants.Get.CamData.Main, 0, null, false, false, false);
						}
					}
				}
			}
		}

		public void UpdateUnderwaterParameters(Underwater underwater)
		{
			mHydroMat.SetVector("_UnderwaterFogTopColor", underwater.fogTop);
			mHydroMat.SetVector("_UnderwaterOverlayColor", underwater.overlayColor);
			mHydroMat.SetVector("_UnderwaterWaveColor", underwater.waveColor);

			if (underwater.enableUnderwater)
			{
				// A global keyword, so it switches the underwater variant for every shader that
				// declares it, not just this material.
				Shader.EnableKeyword("HYDRO_UNDERWATER");
			}
			else
			{
				Shader.DisableKeyword("HYDRO_UNDERWATER");
			}
		}
	}
}
