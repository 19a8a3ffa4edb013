/*
 * Cuts a rotated box out of the water by passing its position, halved size and rotation to the
 * shaders. On the legacy material it sets yaw in radians; as global shader values it sets a
 * rotation matrix. With no region, or with the effect disabled, HideZone writes a zero-size box at
 * (1000,1000,1000).
 */
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Transparency
{

    public class WaterTransparency : IWaterTransparency
    {


        /// <summary>
        /// A zero size placed far away removes no water; the GPU path also resets the matrix to
        /// identity.
        /// </summary>
        public void HideZone(bool cpuOcean)
        {
            if (cpuOcean)
            {
                var material = R_Ocean.LegacyOceanMaterial.Get();
                material.SetVector("_Size", new Vector3(0f, 0f, 0f));
                material.SetVector("_Pos", new Vector3(1000f, 1000f, 1000f));
                material.SetFloat("_Angle", 0f);
            }
            else
            {
                Shader.SetGlobalVector("_Size", new Vector3( 0f, 0f, 0f));
                Shader.SetGlobalVector("_Pos", new Vector3( 1000f, 1000f, 1000f));
                Shader.SetGlobalMatrix("_Matrix", Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one));
            }
        }


        public void LateUpdate(IEnvInputs inputs, bool cpuOcean)
        {
            if (inputs.TransparentRegion == null || inputs.TransparentRegion.DisableWaterRemoval || inputs.Preferences.DisableWaterRemovalEffect)
            {
                HideZone(cpuOcean);
            }
            else
            {
                var pos = inputs.TransparentRegion.GlobalPosOfTransparentRegion;
                var size = inputs.TransparentRegion.SizeOfTransparentRegion;
                // A region wider than 100 on x is handled as if there were none.
                if (Mathf.Abs(size.x) > 100f)
                {
                    HideZone(cpuOcean);
                    return;
                }
                // The shaders receive half the size: (4,2,6) becomes (2,1,3).
                size /= 2;
                if (cpuOcean)
                {
                    var material = R_Ocean.LegacyOceanMaterial.Get();
                    material.SetVector("_Pos", pos);
                    material.SetVector("_Size", size);
                    // Only the yaw is passed, in radians: 90 degrees gives about 1.571.
                    material.SetFloat("_Angle", inputs.TransparentRegion.GlobalRotationOfTransparentRegion.eulerAngles.y * Mathf.Deg2Rad);
                }
                else
                {
                    // The matrix holds only the rotation; position goes separately in _Pos.
                    var matrix = Matrix4x4.TRS(Vector3.zero, inputs.TransparentRegion.GlobalRotationOfTransparentRegion, Vector3.one);
                    Shader.SetGlobalVector("_Size", size);
                    Shader.SetGlobalVector("_Pos", pos);
                    Shader.SetGlobalMatrix("_Matrix", matrix);
                }
            }
        }
    }
}
