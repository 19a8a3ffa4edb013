using System.Collections;
using System.Reflection;
using SeltaVel.Core;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.PlayerProfiles;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeltaVel.Environments.Tests
{
    /// <summary>
    /// Engine and game state is static, as in Unity, so every test starts from a clean scene, with
    /// no handler left on the game's events and the game's settings at their defaults.
    /// </summary>
    public abstract class TestBase
    {
        protected TestBase()
        {
            UnityEngine.StandInHost.Reset();
            foreach (FieldInfo field in typeof(GameEvents).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var handlers = field.FieldType.BaseType.GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Instance);
                ((IList)handlers.GetValue(field.GetValue(null))).Clear();
            }
            var modules = typeof(ProfileManager).GetField("_modules", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IDictionary)modules.GetValue(ProfileManager.Instance)).Clear();
            Net.IsClient = false;
            Constants.Get.IsUnitTesting = false;
            Constants.Get.SecondCamData.Main = null;
            WaveQuery.CpuOceanOverride = null;
            WaveSettings.Shift = UnityEngine.Vector3.zero;
            PlanetList.MainFrame = null;
        }

        protected static MAdvGraphics Options => ProfileManager.Instance.GetModule<MAdvGraphics>();
    }
}
