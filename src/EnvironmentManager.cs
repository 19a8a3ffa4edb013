/*
 * Drives the world environment each frame, advancing the time of day, choosing weather on the
 * server and pushing time, weather and wind into the owned Sky and Ocean. The constructor hooks
 * ReStart, GatherDataAndUpdateUs, GatherDataAndChangeFrame and LateUpdate into GameEvents, and
 * TearDown removes the same four handlers. Subclasses supply per-frame data through the abstract
 * hooks, then call the protected Update and FrameMoved helpers. TimeOfDay is shared between the
 * network serialiser and Update. The server writes it to the stream, and clients buffer received
 * values in the interpolator and read the interpolated value at the end of each Update.
 */
using SeltaVel.Core.Networking;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Environments.Oceans;
using SeltaVel.Environments.Skies;
using SeltaVel.Environments.Specifications;
using UnityEngine;

namespace SeltaVel.Environments
{
    public abstract class EnvironmentManager : IEnvironmentManager, ISerialisedOverNetwork
    {
        protected EnvironmentManager()
        {
            NetworkViewSerialisationInterface.SetSerialisingObject(this, 1);
            CurrentWeather = null;
            // Starts at 8, the same value ReStart restores.
            TimeOfDay = 8f;
            GameEvents.StartEvent.RegWithEvent(ReStart);
            GameEvents.UpdateEvent.RegWithEvent(GatherDataAndUpdateUs);
            GameEvents.OriginMoved.RegWithEvent(GatherDataAndChangeFrame);
            GameEvents.PrePreLateUpdate.RegWithEvent(LateUpdate);
            Sky = new Sky();
            Ocean = new Ocean();
        }

        // Responsible for maintaining the frame of reference
        protected abstract void GatherDataAndChangeFrame();
        protected abstract void GatherDataAndUpdateUs(ITimeStep dt);

        public abstract bool EnableAndManageShift { get; }

        public ISky Sky { get; private set; }

        public IOcean Ocean { get; private set; }

        public IEnvironmentWeather CurrentWeather { get; private set; }

        public float TimeOfDay { get; set; }

        public IEnvironmentArea CurrentArea { get; private set; }

        public bool Pause { get; set; }

        public virtual IEnvInputs Inputs
        {
            get { return null; }
        }

        /// <summary>
        /// Unregisters exactly the handlers the constructor registered; until this runs, GameEvents
        /// keeps calling into this instance.
        /// </summary>
        protected virtual void TearDown()
        {
            GameEvents.StartEvent.UnregWithEvent(ReStart);
            GameEvents.UpdateEvent.UnregWithEvent(GatherDataAndUpdateUs);
            GameEvents.OriginMoved.UnregWithEvent(GatherDataAndChangeFrame);
            GameEvents.PrePreLateUpdate.UnregWithEvent(LateUpdate);
        }

        public WaveSettings GetCurrentWaveSettings()
        {
            return Ocean.Hydrofoam.waveSettings;
        }

        /// <summary>
        /// The current area and any visible request share the live ocean settings, another area
        /// supplies its own settings, and a null area yields a default-constructed WaveSettings.
        /// </summary>
        public WaveSettings GetWaveSettings(bool visible, IEnvironmentArea area)
        {
            if (visible || area == CurrentArea)
            {
                return Ocean.Hydrofoam.waveSettings;
            }

            return area != null ? area.GetWaveSettings() : new WaveSettings();
        }

        /// <summary>
        /// Helper for subclasses when the origin shifts: the water height becomes the given sea
        /// level and the sky is re-placed around the planet centre and camera.
        /// </summary>
        protected void FrameMoved(float seaLevelYPosition, Vector3 framePositionOfPlanetCentre, Vector3 cameraPosition, PlanetRadiusData planetRadius)
        {
            if (EnableAndManageShift)
            {
                WaveSettings.FrameShifted();
            }

            // Shift Water Level
            Ocean.Hydrofoam.waveConstruction.WaterHeight = seaLevelYPosition;

            // Shift Sky
            Sky.ShiftPlanet(
                framePositionOfPlanetCentre,
                cameraPosition,
                planetRadius);
        }

        // Graphical Reset
        public void ReStart()
        {
            TimeOfDay = 8f;
            CurrentWeather = null;
            CurrentArea = null;
            
            Ocean.Restart();
        }

        /// <summary>
        /// The order matters because weather must be chosen before Sky and Ocean are phased and
        /// updated, so a change this frame is rendered this frame.
        /// </summary>
        protected void Update(ITimeStep dt, ICycleManager cycleManagerOfThePlanet, IEnvironmentArea areaWeAreIn, IEnvInputs inputs)
        {
            if (EnableAndManageShift)
            {
                WaveSettings.ReduceShift(dt);
            }

            MoveTimeForwards(dt, inputs, cycleManagerOfThePlanet);

            // Only the server or a standalone game chooses weather; clients never run the
            // selection logic.
            if (!SeltaVel.Core.Net.IsClient)
            {
                DealWithWeatherSelection(dt, inputs, areaWeAreIn);
            }

            Sky.UpdateToPhase(cycleManagerOfThePlanet, TimeOfDay);
            Ocean.UpdateToPhase(cycleManagerOfThePlanet, TimeOfDay);

            // With no area the wind defaults to Vector3.forward, magnitude 1.
            IWind wind = new Wind(Vector3.forward);
            if (areaWeAreIn != null)
            {
                wind = areaWeAreIn.GetWind(true);
            }

            Ocean.RunUpdate(dt, TimeOfDay, wind, inputs);
            Sky.RunUpdate(dt, TimeOfDay, wind, GetCurrentWaveSettings(), inputs);

            // Sky and Ocean have already used the locally advanced time this frame; the
            // interpolated server value replaces it afterwards and takes effect next frame.
            if (SeltaVel.Core.Net.IsClient)
            {
                var interpolatedState = _networkInterpolator.CalculateStateNow(new State(new [] {TimeOfDay }, Network.time));

                TimeOfDay = interpolatedState.f[0];
            }
        }

        protected void LateUpdate()
        {
            Ocean.LateUpdate(Sky.Sun.GetLight());
        }

        protected abstract IEnvironmentWeather SelectWeatherBasedOnBadnessMetric(float badness);

        private void DealWithWeatherSelection(ITimeStep dt, IEnvInputs inputs, IEnvironmentArea area)
        {
            // When weather is fixed, area tracking is skipped entirely, so CurrentArea keeps
            // whatever it last held.
            var weatherFixed = inputs.Preferences.WeatherFixed;

            if (!weatherFixed)
            {
                // Entering a new area only records it; the weather for that area is applied on a
                // later update, when this branch no longer matches.
                if (area != CurrentArea && area != null)
                {
                    CurrentArea = area;
                }
                else if (CurrentArea != null) //No need for a null check on the new area because this is checking if we are changing to the a new one or not.
                {
                    // Weather Change
                    var weather = CurrentArea.GetWeather();
                    
                    if (weather != CurrentWeather)
                    {
                        // A forced weather blocks every swap until IsForcedOn is false, and
                        // meanwhile its ForceTime counts down by the frame's DeltaTime.
                        if (CurrentWeather == null || !CurrentWeather.IsForcedOn)
                        {
                            // The very first weather blends over 0.5; after that the blend uses
                            // the outgoing weather's LerpTime.
                            var time = (CurrentWeather == null ? 0.5f : CurrentWeather.LerpTime);
                            ApplyNewWeather(weather, time);
                        }
                        else //Forcing on, keep reducing force on time and never swap away until it is finally off.
                        {
                            CurrentWeather.ForceTime -= dt.DeltaTime;
                        }
                    }
                }
            }

            else
            {
                // The player's fixed weather value is passed as the badness metric to the
                // subclass's selector, and weather is reapplied only when the result differs.
                var weather = SelectWeatherBasedOnBadnessMetric(inputs.Preferences.TheFixedWeather);
                if (weather != CurrentWeather)
                {
                    var time = 10; //Always take 10 seconds when user selected
                    ApplyNewWeather(weather, time);
                }
            }
        }

        /// <summary>
        /// Moves time forwards based on the planet's rate of change of time.
        /// </summary>
        private void MoveTimeForwards(ITimer dt, IEnvInputs inputs, ICycleManager phases)
        {
            // A fixed time overrides both Pause and the planet's speed of time.
            var timeFixed = inputs.Preferences.TimeFixed;

            if (!timeFixed)
            {
                if (!Pause)
                {
                    // The step is the speed at the current hour times the frame delta, for example
                    // speed 2 with DeltaTime 0.1 adds 0.2.
                    TimeOfDay += phases.GetSpeedOfTime(TimeOfDay) * dt.DeltaTime;

                    // Wraps once past 24, so 23.9 plus 0.3 gives 0.2; a value of exactly 24 is
                    // kept.
                    if (TimeOfDay > 24f)
                    {
                        TimeOfDay -= 24;
                    }
                }
            }

            else
            {
                TimeOfDay = inputs.Preferences.TheFixedTime;
            }
        }

        /// <summary>
        /// A null weather is ignored and leaves the state unchanged, and firstTime tells Sky and
        /// Ocean whether any weather existed before.
        /// </summary>
        public void ApplyNewWeather(IEnvironmentWeather newWeather, float lerpTime = 40f)
        {
            if (newWeather != null)
            {
                var firstTime = CurrentWeather == null;
                
                // The frequency event fires only when replacing an existing weather, never on the
                // first one.
                if (CurrentWeather != null && CurrentWeather.WaveFrequency != newWeather.WaveFrequency)
                {
                    new GameEvents().__WaterFrequencyChanged();
                }

                CurrentWeather = newWeather;
                
                
                Sky.NewWeather(newWeather, TimeOfDay, lerpTime, firstTime);
                Ocean.NewWeather(newWeather, TimeOfDay, lerpTime, firstTime);

                
                OnWeatherChange();
            }
        }


        protected abstract void OnWeatherChange();

        /// <summary>
        /// The server sends only TimeOfDay; weather is not part of this stream.
        /// </summary>
        void ISerialisedOverNetwork.WriteStream(BitStream stream)
        {
            var timeOfDay = TimeOfDay;
            stream.Serialize(ref timeOfDay);
        }

        void ISerialisedOverNetwork.ReadStream(BitStream stream, double time)
        {
            var tod = 0f;

            stream.Serialize(ref tod);

            // Received times are buffered with their network timestamp, narrowed to float, so
            // Update on clients can interpolate between them.
            _networkInterpolator.NewState(new State(new [] { tod }, (float)time));
        }

        /// <summary>
        /// Used by both ReadStream, which feeds states in, and the client branch of Update, which
        /// reads them out.
        /// </summary>
        private readonly NetworkInterp _networkInterpolator =
            new NetworkInterp {Delay = 0.0f, ServerCopySlerpValue = 1f, ServerCopySlerpValueExtrapolation = 1f};

        public virtual void Client_ChangeWeather(string id)
        {
            //No implementation by default
        }
    }
}
