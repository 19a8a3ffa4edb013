/*
 * Drives the ocean surface. The constructor builds the grid meshes and hooks render and focus
 * events. RunUpdate advances or interpolates the wave time and moves the height camera, and
 * RunLateUpdate applies graphics options, pushes shader globals when a parameter block reports a
 * change, updates the reflection camera and camera globals, then draws. The public parameter
 * blocks reach shaders only through UpdateWhenParametersChanged, so an edit shows up only once a
 * dirty flag is raised. The server writes wave time to the stream, and clients feed received
 * values into NI and sample it at the current network time.
 */
using SeltaVel.Core;
using static SeltaVel.Core.Constants;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Networking;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using SeltaVel.Environments.Oceans.Hydrofoam.Cams;
using SeltaVel.Environments.Oceans.Hydrofoam.Drawing;
using SeltaVel.Environments.Oceans.Hydrofoam.Maths;
using SeltaVel.Environments.Oceans.Hydrofoam.Meshes;
using SeltaVel.Environments.Oceans.Hydrofoam.Parameters;
using SeltaVel.Environments.Oceans.Hydrofoam.Texturing;
using SeltaVel.PlayerProfiles;
using UnityEngine;

/// <summary>
/// The heart and soul of the Hydroform reborn.
///
/// This component manages all of  our objects, cameras and calculations needed to make it work correctly.
/// It also can be used to serialise the wave time between the server and the clients for that multiplayer support
/// </summary>

namespace SeltaVel.Environments.Oceans.Hydrofoam
{
    [ExecuteInEditMode]
    public class HydroformComponent : ISerialisedOverNetwork
    {
        /// <summary>
        /// Returns the camera held by the reflection helper that the constructor creates.
        /// </summary>
        public Camera GetReflectCamera()
        {
            return this._reflectCam.GetCamera();
        }

        /// <summary>
        /// The internal parameter object that is used to set the water dimensions
        /// </summary>
        public WaveConstruct waveConstruction = new WaveConstruct
        {
            texSize = 1024,
            vertDensity = 1f,
            patchSize = 1200
        };

        /// <summary>
        /// The internal parameter object that is used to set the gerstner wave settings
        /// </summary>
        public WaveSettings waveSettings = new WaveSettings
        {
            amplitude = 1.6f,
            frequency = 0.7f,
            speed = 0.4f,
            chop = 3f,
            smooth = 1.5f,
            vertComplexity = 2,
            pixComplexity = 4,
            direction = 45f,
            opposingWaves = false
        };

        /// <summary>
        /// The internal parameter object that is used to set the surface fx (lighting/reflection) settings
        /// </summary>
        public SurfaceFX surfaceFX = new SurfaceFX
        {
            waterColor = new Color(0.05f, 0.1f, 0.15f, 1f),
            specularLight = null,
            enableSpecular = true,
            specularBrightness = 0.75f,
            specularPower = 50f,
            specularColor = new Color(0.9f, 0.9f, 0.9f, 0.9f),
            reflectPower = 3.5f,
            reflectBlend = 0.7f
        };

        /// <summary>
        /// The internal parameter object that is used to set the subsurface fx (sss) settings
        /// </summary>
        public SSSFX subsurfaceFX = new SSSFX
        {
            enableSSS = true,
            subsurfaceColor = new Color(0.05f, 0.1f, 0.15f, 1f),
            enableSSSViewLimit = false,
            SSSPower = 5.5f,
            SSSThreshold = 1.8f,
            SSSHeightCutoff = 100f
        };

        /// <summary>
        /// The internal parameter object that is used to set the shore/refraction and foam fx settings
        /// </summary>
        public ShoreFX shoreFX = new ShoreFX
        {
            enableShoreFX = true,
            enableRefraction = true,
            foamColor = new Color(0.71f, 0.914f, 0.95f, 1f),
            minWaveAmp = 0.4f,
            shoreFoam = new ShoreFoam
            {
                lowFreq = 0.01875f,
                highFreq = 0.2f,
                speed = 0.4f,
                depthLowFreq = 8f,
                depthHighFreq = 6f
            },
            deepFoam = new DeepFoam
            {
                enableDeepFoam = false,
                lowFreq = 0.03f,
                highFreq = 0.4f,
                speed = 1f,
                threshold = 2.5f,
                lowFreqPower = 4f,
                highFreqPower = 12f
            },
            waterClarity = 100f,
            waveDampDepth = 20f,
            shallowColor = new Color(0.5f, 1f, 0.85f, 1f),
            shallowColorMultiplier = 2f
        };

        /// <summary>
        /// The internal parameter object that is used to set the reflection fx settings
        /// </summary>
        public ReflectFX reflectFX = new ReflectFX
        {
            skybox = null,
            reflectionType = ReflectionType.SSR,
            reflectionDistortion = 0.5f
        };

        /// <summary>
        /// The internal parameter object that is used to set the underwater fx settings
        /// </summary>
        public Underwater underwater = new Underwater
        {
            enableUnderwater = true,
            fogTop = new Color(0.25f, 0.45f, 0.425f, 1f) * 1.2f,
            fogBottom = new Color(0.25f, 0.45f, 0.425f, 1f),
            overlayColor = new Color(0.659f, 1f, 1f, 1f),
            lipColor = new Color(0.375f, 0.675f, 0.639f, 1f),
            waveColor = new Color(0.25f, 0.5f, 0.5f, 1f),
            fogDensity = 0.2f,
            fogHeightDensity = 0.4f
        };

        /// <summary>
        /// Makes the first RunLateUpdate push every shader global even when no dirty flag is set.
        /// </summary>
        private bool _once = false;
        /// <summary>
        /// Scales WaterClarity before it is written to _ShoreData.x: a clarity of 100 with a factor
        /// of 0.5 sends 50.
        /// </summary>
        public float ClarityFactor { get; set; } = 1f;

        public HydroformComponent(float vertDensity)
        {
            // Registers this object with the network serialisation interface, which calls
            // WriteStream and ReadStream.
            NetworkViewSerialisationInterface.SetSerialisingObject(this, 2);
            this.waveSettings.direction = 45f;
            this._drawer = new Draw();
            this._octaveMaker = new WaveTexturer();
            this._heightCam = new HeightCam();
            this._reflectCam = new ReflectCam();
            this._meshes = new MeshCreator();
            // The caller's density is set before GenerateGeometry, so the first meshes use it.
            // RunLateUpdate rebuilds them if the graphics option holds a different value.
            this.waveConstruction.VertDensity = vertDensity;
            this._meshes.GenerateGeometry(this.waveConstruction.patchSize, this.waveConstruction.VertDensity);
            // Hooks OnRenderObject to render updates, so the wave texture is rebuilt whenever it
            // is missing.
            GameEvents.OnRenderUpdate.RegWithEvent(OnRenderObject, false);
            GameEvents.OnApplicationFocused.RegWithEvent(delegate(bool b)
            {
                if (b)
                {
                    // Marks the construction block dirty when focus returns, so the next
                    // RunLateUpdate re-sends all shader globals.
                    this.waveConstruction.IsDirty = true;
                }
            });
            // RunLateUpdate reads these graphics options every frame, so they must be set before
            // the first frame.
            this._options = ProfileManager.Instance.GetModule<MAdvGraphics>();
        }

        public void RunLateUpdate(Light sun, float meanSeaLevelForReflectionPlane)
        {
            // The player's graphics options override these two settings every frame, whatever was
            // assigned to them before.
            this.shoreFX.EnableShoreFX = this._options.RenderShoreFx;
            this.reflectFX.ReflectionType = this._options.WaterReflectionType;

            
            // Regenerates all meshes when the option's vertex density differs. For example, 1200 ×
            // 0.5 gives 600 vertices per side.
            if (this.waveConstruction.vertDensity != this._options.GpuWaterVertexDensity)
            {
                this.waveConstruction.vertDensity = this._options.GpuWaterVertexDensity;
                this._meshes.GenerateGeometry(this.waveConstruction.patchSize, this.waveConstruction.VertDensity);
            }

            // Runs on the first call, or when a dirty flag is raised. Because && short-circuits,
            // evaluation stops at the first block reporting dirty, and later blocks are read on
            // later frames. The deep foam flag is read only when every earlier check comes out
            // false.
            if (!(this._once && !this.reflectFX.UseDirty() && !this.shoreFX.UseDirty() && !this.subsurfaceFX.UseDirty() && !this.surfaceFX.UseDirty() && !this.waveConstruction.UseDirty() && !this.waveSettings.UseDirty() && !this.shoreFX.shoreFoam.UseDirty()) || this.shoreFX.deepFoam.UseDirty())
            {
                this._once = true;
                UpdateWhenParametersChanged(sun);
            }
            
            // Passes the sea-level plane, water height and amplitude to the reflection camera. The
            // last argument is true only for planar reflection.
            this._reflectCam.UpdateReflection(meanSeaLevelForReflectionPlane, this.waveConstruction.WaterHeight, this.waveSettings.amplitude, this.reflectFX.ReflectionType == ReflectionType.PLANAR);
            // Camera globals are set before drawing, so the meshes drawn this frame use this
            // frame's camera position and patch origin.
            UpdateCamData();
            this._drawer.DrawMeshes(this._meshes.mBrimMesh, this._meshes.mMeshList, this.waveSettings);
        }

        private void OnRenderObject()
        {
            // Bakes the wave texture when it has not been made yet or is no longer created on the
            // GPU.
            if (this._octaveMaker.NotOkay())
            {
                this._octaveMaker.CreateWaveTex(this.waveConstruction.texSize);
            }
        }

        public void RunUpdate(ITimeStep dt)
        {
            // On clients, NI blends the server samples queued by ReadStream with the local time at
            // Network.time. The first float of the state is the wave time.
            if (Net.IsClient)
            {
                State state = this.NI.CalculateStateNow(new State(new float[]
                {
                    this.waveSettings.Time
                }, Network.time));
                this.waveSettings.Time = state.f[0];
            }
            else
            {
                // The server advances time by delta times speed: 0.5 s at speed 0.4 adds 0.2.
                this.waveSettings.Time += dt.DeltaTime * this.waveSettings.speed;
                // Wraps the time into [0, 5000), so 4999.9 + 0.2 becomes 0.1.
                this.waveSettings.Time = Mathf.Repeat(this.waveSettings.Time, 5000f);
            }
            this._heightCam.UpdateHeightCam(this.waveConstruction.WaterHeight, this.shoreFX.EnableShoreFX);
        }

        /// <summary>
        /// Sends every parameter-driven value to shaders. Each keyword is set in both branches, so
        /// turning a feature off also disables it again.
        /// </summary>
        private void UpdateWhenParametersChanged(Light sun)
        {
            this._drawer.SetSkybox(this.reflectFX.SkyBox);
            Shader.SetGlobalFloat("_HydroWaterHeight", this.waveConstruction.WaterHeight);
            Shader.SetGlobalColor("_WaterColor", this.surfaceFX.WaterColor);
            Shader.SetGlobalColor("_SSSColor", this.subsurfaceFX.SubsurfaceColor);
            // Packs amplitude, frequency, speed and chop into x, y, z and w.
            Shader.SetGlobalVector("_WaveData", new Vector4(this.waveSettings.Amplitude, this.waveSettings.Frequency, this.waveSettings.Speed, this.waveSettings.Chop));
            Shader.SetGlobalFloat("_WaveSmoothness", this.waveSettings.Smooth);
            Shader.SetGlobalFloat("_MinWaveAmp", this.shoreFX.MinWaveAmp);
            // The direction is converted from degrees to radians.
            float cos = Mathf.Cos(this.waveSettings.direction * Mathf.Deg2Rad);
            float sin = Mathf.Sin(this.waveSettings.direction * Mathf.Deg2Rad);
            // Packs a 2×2 rotation matrix as (cos, -sin, sin, cos). At 45° this is about (0.707,
            // -0.707, 0.707, 0.707).
            Shader.SetGlobalVector("_WaveDirRotMat", new Vector4(cos, -sin, sin, cos));
            Shader.SetGlobalColor("_FoamColor", this.shoreFX.FoamColor);
            Shader.SetGlobalVector("_FoamData", new Vector3(this.shoreFX.shoreFoam.lowFreq, this.shoreFX.shoreFoam.highFreq, this.shoreFX.shoreFoam.speed));
            Shader.SetGlobalVector("_FoamDepth", new Vector2(this.shoreFX.shoreFoam.depthLowFreq, this.shoreFX.shoreFoam.depthHighFreq));
            Shader.SetGlobalVector("_DeepFoamData", new Vector3(this.shoreFX.deepFoam.lowFreq, this.shoreFX.deepFoam.highFreq, this.shoreFX.deepFoam.speed));
            Shader.SetGlobalVector("_DeepFoamData2", new Vector3(this.shoreFX.deepFoam.threshold, this.shoreFX.deepFoam.lowFreqPower, this.shoreFX.deepFoam.highFreqPower));
            Shader.SetGlobalVector("_ShoreData", new Vector3(this.shoreFX.WaterClarity * ClarityFactor, this.shoreFX.waveDampDepth, 0f));
            Shader.SetGlobalVector("_FresnelData", new Vector2(this.surfaceFX.reflectPower, this.surfaceFX.reflectBlend));
            Shader.SetGlobalFloat("_OctavesPix", this.waveSettings.PixComplexity);
            Shader.SetGlobalFloat("_OctavesVert", this.waveSettings.VertComplexity);
            // When there is no main frame or planet, the horizon and planet radius globals keep
            // their previous values.
            IPlanetConstants planetConstants = PlanetList.MainFrame?.PlanetInfo?.Planet;
            if (planetConstants != null)
            {
                Shader.SetGlobalFloat("_HorizonRadius", planetConstants.HorizonDiameter / 2f);
                // A flat world sends a planet radius of 0.
                Shader.SetGlobalFloat("_PlanetRadius", planetConstants.FlatWorld ? 0f : planetConstants.PlanetRadius);
            }
            
            if (this.shoreFX.EnableRefraction)
            {
                Shader.EnableKeyword("HYDRO_REFRACTION");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_REFRACTION");
            }
            if (this.shoreFX.EnableShoreFX)
            {
                Shader.EnableKeyword("HYDRO_SHOREFX");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_SHOREFX");
            }
            // The sun passed in each call replaces the specular light, so specular is on only
            // while a sun exists and enableSpecular is set.
            this.surfaceFX.specularLight = sun;
            if (this.surfaceFX.specularLight != null && this.surfaceFX.enableSpecular)
            {
                Shader.EnableKeyword("HYDRO_SPECULAR");
                // A light's forward vector points the way the light travels.
                Shader.SetGlobalVector("_LightDir", this.surfaceFX.specularLight.transform.forward);
                Shader.SetGlobalColor("_SpecularColor", this.surfaceFX.SpecularColor * this.surfaceFX.SpecularBrightness);
                Shader.SetGlobalFloat("_SpecularPower", this.surfaceFX.SpecularPower);
            }
            else
            {
                Shader.DisableKeyword("HYDRO_SPECULAR");
            }
            if (this.subsurfaceFX.enableSSS)
            {
                Shader.EnableKeyword("HYDRO_SSS");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_SSS");
            }
            if (this.subsurfaceFX.enableSSSViewLimit)
            {
                Shader.EnableKeyword("HYDRO_SSS_VIEW_LIMIT");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_SSS_VIEW_LIMIT");
            }
            if (this.shoreFX.deepFoam.enableDeepFoam)
            {
                Shader.EnableKeyword("HYDRO_DEEP_FOAM");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_DEEP_FOAM");
            }
            if (this.waveSettings.opposingWaves)
            {
                Shader.EnableKeyword("HYDRO_OPPOSING_WAVESETS");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_OPPOSING_WAVESETS");
            }
            // At most one of the SSR and planar keywords is on, and both are off for any other
            // reflection type.
            if (this.reflectFX.ReflectionType == ReflectionType.SSR)
            {
                Shader.EnableKeyword("HYDRO_SSR");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_SSR");
            }
            if (this.reflectFX.ReflectionType == ReflectionType.PLANAR)
            {
                Shader.EnableKeyword("HYDRO_PLANAR_REFELCT");
            }
            else
            {
                Shader.DisableKeyword("HYDRO_PLANAR_REFELCT");
            }
            Shader.SetGlobalVector("_SSSData", new Vector3(this.subsurfaceFX.SSSPower, this.subsurfaceFX.SSSThreshold, this.subsurfaceFX.SSSHeightCutoff));
            Shader.SetGlobalFloat("_ReflectDistortion", this.reflectFX.ReflectionDistortion);
            // The multiplier scales every channel: (0.5, 1, 0.85, 1) × 2 gives (1, 2, 1.7, 2).
            Shader.SetGlobalColor("_ShallowWaterColor", this.shoreFX.shallowColor * this.shoreFX.shallowColorMultiplier);
            this._drawer.UpdateUnderwaterParameters(this.underwater);
        }
        
        /// <summary>
        /// Sets the globals that depend on the camera. With no main camera it returns at once, and
        /// shaders keep last frame's values.
        /// </summary>
        private void UpdateCamData()
        {
            Camera main = Get.CamData.Main;
            if (main == null)
            {
                return;
            }

            if (this.shoreFX.enableRefraction)
            {
                // Refraction needs the camera depth texture. The depth flag is only ever added here,
                // never removed.
                main.depthTextureMode |= DepthTextureMode.Depth;
            }
            Vector3 position = main.transform.position;
            // Uses the GPU-adjusted projection so that its inverse, sent as _InvCamProj, matches
            // what the shader sees.
            Matrix4x4 gpuprojectionMatrix = GL.GetGPUProjectionMatrix(main.projectionMatrix, false);
            Matrix4x4 worldToLocalMatrix = main.transform.worldToLocalMatrix;
            Vector3 patchStart = new GridCalculator().SimpleCalc(main.transform, this.waveConstruction.patchSize);
            Shader.SetGlobalFloat("_HydroFogDensity", RenderSettings.fogDensity);
            // Each coordinate of the patch origin goes through RIncrement with a step of
            // 1/VertDensity. A density of 0.5 gives a step of 2.
            patchStart.x = Rounding.RIncrement(patchStart.x, 1f / this.waveConstruction.VertDensity);
            patchStart.y = Rounding.RIncrement(patchStart.y, 1f / this.waveConstruction.VertDensity);
            patchStart.z = Rounding.RIncrement(patchStart.z, 1f / this.waveConstruction.VertDensity);

            Shader.SetGlobalVector("_PatchStartPos", patchStart);
            Shader.SetGlobalFloat("_PatchSize", this.waveConstruction.patchSize);
            Shader.SetGlobalVector("_FrameShift", WaveSettings.Shift);
            Shader.SetGlobalFloat("_ScreenAspect", main.aspect);
            Shader.SetGlobalVector("_CamPosition", position);
            Shader.SetGlobalMatrix("_InvCamProj", gpuprojectionMatrix.inverse);
            Shader.SetGlobalMatrix("_CamView", worldToLocalMatrix);
            Shader.SetGlobalFloat("_InTime", this.waveSettings.Time);
            float roll = main.transform.eulerAngles.z;

            Shader.SetGlobalFloat("_CamRollAngle", -roll * Mathf.Deg2Rad);
            // Folds the roll into [0, 90). The scale then rises from 1 at 0° to 1.5 at 45° and
            // falls back to 1 at 90°. A roll of 30° gives 1.333 and a mesh scale of 2.433, and
            // 100° folds to 10° and gives 2.211.
            roll -= 90f * Mathf.Floor(roll / 90f);
            float rollScale;
            if (roll <= 45f)
            {
                rollScale = Mathf.Lerp(1f, 1.5f, roll / 45f);
            }
            else
            {
                rollScale = Mathf.Lerp(1.5f, 1f, (roll - 45f) / 45f);
            }
            Shader.SetGlobalFloat("_MeshScale", 1.1f + rollScale);
            IGlobalPosition globalPosition = Get.CamData.GlobalPosition;
            if (globalPosition?.GetFrame()?.PlanetInfo?.Planet != null)
            {
                Vector3 gravityDirection = UniMath.GlobalPosition.GravityDirection(globalPosition);
                float altitude = UniMath.GlobalPosition.GetAltitude(globalPosition);
                // Builds a rotation whose up axis is the reverse of gravity, with forward taken
                // from the cross product of up and world right.
                var grav = -gravityDirection;
                var right = Vector3.Cross(grav, Vector3.right);
                var rot = Quaternion.LookRotation(right, grav);
                var mat = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
                
                Shader.SetGlobalMatrix("_GravRot", mat);


                float planetRadius = globalPosition.GetFrame().PlanetInfo.Planet.PlanetRadius;
                // Only runs above sea level; otherwise _phi and _d keep their old values. With
                // radius 6000 and altitude 100, _d = √(6100² − 6000²) = 1100 is the distance to
                // the horizon, and the angle acos(6000/6100) ≈ 10.39° is sent as _phi ≈ 0.181 rad.
                if (altitude > 0f)
                {
                    float horizonDistance = Mathf.Sqrt(Mathf.Pow(planetRadius + altitude, 2f) - Mathf.Pow(planetRadius, 2f));
                    float horizonAngle = Mathf.Rad2Deg * Mathf.Acos(planetRadius / (planetRadius + altitude));
                    Shader.SetGlobalFloat("_phi", Mathf.Deg2Rad * horizonAngle);
                    Shader.SetGlobalFloat("_d", horizonDistance);
                }
            }
        }

        /// <summary>
        /// Writes the current wave time, which clients receive through ReadStream.
        /// </summary>
        public void WriteStream(BitStream stream)
        {
            float time = this.waveSettings.Time;
            stream.Serialize(ref time);
        }

        public void ReadStream(BitStream stream, double serialisationTime)
        {
            float time = 0f;
            stream.Serialize(ref time);
            // Queues the received time in NI, stamped with the serialisation time, for RunUpdate
            // to sample.
            this.NI.NewState(new State(new float[]
            {
                time
            }, (float) serialisationTime));
        }

        private IReflectCam _reflectCam;
        private MeshCreator _meshes;
        private Draw _drawer;
        /// <summary>
        /// Interpolation settings that RunUpdate and ReadStream use for the client-side wave time.
        /// </summary>
        private NetworkInterp NI = new NetworkInterp
        {
            Delay = 0.2f,
            ServerCopySlerpValue = 0.8f,
            ServerCopySlerpValueExtrapolation = 0.8f
        };
        private WaveTexturer _octaveMaker;
        private IHeightCam _heightCam;
        private MAdvGraphics _options;

    }
}
