/*
 * Runs one simulated day: clear weather in the morning, a storm in the afternoon, clear again at
 * night, and prints what the module computed every three game hours.
 */
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace SeltaVel.Environments.Example
{
    public static class Program
    {
        public static void Main()
        {
            // The invariant culture makes every number in Print use a dot as the decimal mark,
            // whatever the machine's locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var cam = Game.MakeScene();
            var env = new GameEnvironment();
            // The particles need the camera that MakeScene returned and must be set before the
            // first frame.
            env.GameInputs.CamParticles = new CamParticles(cam.transform);
            env.Cycle.SpeedOfTime = 0.5f;
            Game.Start();

            int lastBucket = -1;
            for (int frame = 0; frame < 480; frame++)
            {
                // The hour is read before the frame runs, so each frame's weather follows the time
                // at that frame's start.
                float hour = env.TimeOfDay;
                // Storm applies from 14h up to but not including 20h, and Clear applies at every
                // other hour.
                env.Area.Weather = env.Weathers[hour >= 14f && hour < 20f ? 1 : 0];
                Game.Frame(0.1f);
                // The cast truncates, so 13.5h is bucket 4 and 15.2h is bucket 5. Because
                // lastBucket starts at -1, the first frame always prints.
                int bucket = (int)(env.TimeOfDay / 3f);
                if (bucket != lastBucket)
                {
                    Print(env);
                    lastBucket = bucket;
                }
            }
        }

        private static void Print(GameEnvironment env)
        {
            var sun = env.Sky.Sun.GetLight();
            // CurrentWeather is null until the module first chooses a weather, hence the fallback
            // text.
            Console.WriteLine($"{env.TimeOfDay,5:F1}h  weather {env.CurrentWeather?.Name ?? "none yet"}");
            Console.WriteLine($"  sun colour {env.Sky.GetSunColor()} light {(sun.enabled ? "on" : "off")} intensity {sun.intensity:F2}");
            Console.WriteLine($"  fog density {RenderSettings.fogDensity:F5} colour {RenderSettings.fogColor}  ambient {RenderSettings.ambientLight}");
            Console.WriteLine($"  waves _WaveData {Shader.GetGlobalVector("_WaveData")} time {Shader.GetGlobalFloat("_InTime"):F2}  ocean draws {Graphics.Draws.Count}");
            Console.WriteLine($"  rain particles {env.GameInputs.CamParticles.RainEmitter.emission.rateOverTime.constant:F0}  sounds rain {Volume("Rain SoundFX"):F2} storm {Volume("Storm SFX"):F2} wind {Volume("Ambient SFX"):F2}");
        }

        private static float Volume(string name)
        {
            // Finds the scene object by name and returns its AudioSource's volume.
            return GameObject.Find(name).GetComponent<AudioSource>().volume;
        }
    }
}
