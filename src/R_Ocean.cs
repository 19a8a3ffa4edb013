/*
 * Holds static loaders for the ocean's resources, namely the prefab, materials, shaders and a
 * texture, each bound to a path under R_Ocean. They are created once when the class is first used,
 * and the ocean code reads them from these shared fields.
 */
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Environments
{
    public class R_Ocean
    {
        public static GameObjectLoader OceanPrefab = new GameObjectLoader("R_Ocean/Ocean");
        public static MaterialLoader BrimMat = new MaterialLoader("R_Ocean/BrimMat", false);
        public static MaterialLoader HydroformMat = new MaterialLoader("R_Ocean/HydroformMat", false);
        /// <summary>
        /// Unlike the other ocean materials, this one and the shader loaders below are constructed
        /// with true.
        /// </summary>
        public static MaterialLoader OctaveMat = new MaterialLoader("R_Ocean/OctaveMat", true);
        public static LoaderSimple<Shader> DepthWriteShader = new LoaderSimple<Shader>("R_Ocean/DepthWrite");
        public static LoaderSimple<Shader> OctaveShader = new LoaderSimple<Shader>("R_Ocean/Octave");
        public static MaterialLoader LegacyOceanMaterial = new MaterialLoader("R_Ocean/LegacyOceanMaterial", false);
        public static TexLoader FakeOctaveTexture = new TexLoader("R_Ocean/FakeOctaveTexture");

        public static LoaderSimple<Shader> UnderwaterShader = new LoaderSimple<Shader>("R_Ocean/Underwater");
    }
}
