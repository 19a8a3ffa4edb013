using UnityEngine;

namespace SeltaVel.Environments.Oceans.Transparency
{

    public class WaterTransparency : IWaterTransparency
    {


        public void HideZone(bool cpuOcean)
        {
            if (cpuOcean)
            {
                var orGet = R_Ocean.LegacyOceanMaterial.Get();
                orGet.SetVector("_Size", new Vector3(0f, 0f, 0f));
                orGet.SetVector("_Pos", new Vector3(1000f, 1000f, 1000f));
                orGet.SetFloat("_Angle", 0f);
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
                var glob = inputs.TransparentRegion.GlobalPosOfTransparentRegion;
                var siz = inputs.TransparentRegion.SizeOfTransparentRegion;
                if (Mathf.Abs(siz.x) > 100f)
                {
                    HideZone(cpuOcean);
                    return;
                }
                siz /= 2;
                if (cpuOcean)
                {
                    var orGet = R_Ocean.LegacyOceanMaterial.Get();
                    orGet.SetVector("_Pos", glob);
                    orGet.SetVector("_Size", siz);
                    orGet.SetFloat("_Angle", inputs.TransparentRegion.GlobalRotationOfTransparentRegion.eulerAngles.y * 0.017453292f);
                }
                else
                {
                    var matrix = Matrix4x4.TRS(Vector3.zero, inputs.TransparentRegion.GlobalRotationOfTransparentRegion, Vector3.one);
                    Shader.SetGlobalVector("_Size", siz);
                    Shader.SetGlobalVector("_Pos", glob);
                    Shader.SetGlobalMatrix("_Matrix", matrix);
                }
            }
        }
    }
}
