/*
 * Holds static loaders for the sky's resources, including star and moon textures, the horizon and
 * moon materials, the lightning and sky prefabs, and rain, wind, storm and thunder audio clips. It
 * also holds a morning cubemap and a Seagull component loader. Each field is bound to a path under
 * R_Sky when the class is first used, and the sky code reads them through these shared fields.
 */
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Environments.Skies.Effects;
using UnityEngine;

namespace SeltaVel.Environments
{
    public class R_Sky
    {
        #region Textures

        public static TexLoader StarTexture = new TexLoader("R_Sky/starstexture.png");


        #region Moon

        public static TexLoader MoonTexture = new TexLoader("R_Sky/moontrans");

        #endregion

        public static MaterialLoader HorizonMaterial = new MaterialLoader("R_Sky/HorizonSystemMaterial", true);

        #endregion

        #region Lightning

        public static GameObjectLoader Lightning = new GameObjectLoader("R_Sky/Lightning");

        #endregion

        #region Moon

        public static MaterialLoader MoonShader = new MaterialLoader("R_Sky/MoonShader", true);

        #endregion

        #region Sky

        public static GameObjectLoader UniSky = new GameObjectLoader("R_Sky/UniSky");

        #endregion

        public static AudioClipLoader Rain = new AudioClipLoader("R_Sky/rain");
        public static AudioClipLoader Wind = new AudioClipLoader("R_Sky/wind");
        public static AudioClipLoader Storm = new AudioClipLoader("R_Sky/storm");
        public static AudioClipLoader Thunder = new AudioClipLoader("R_Sky/thunder");

        #region CubeMaps

        public static LoaderSimple<Cubemap> CubeMapMorning = new LoaderSimple<Cubemap>("R_Sky/Morning_CM");

        #endregion

        #region Seagull

        /// <summary>
        /// Typed to the Seagull component rather than a GameObject, unlike the prefab loaders
        /// above.
        /// </summary>
        public static ComponentLoader<Seagull> Seagull = new ComponentLoader<Seagull>("R_Sky/Seagull");

        #endregion
    }
}
