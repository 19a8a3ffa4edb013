// Part of the game's own code that the module calls: the frame's time step.
namespace SeltaVel.Core.Timing
{
    public interface ITimer
    {
        float DeltaTime { get; }
    }

    public interface ITimeStep : ITimer
    {
    }

    /// <summary>
    /// The game's frame: the host ticks it once a frame, before raising UpdateEvent with it.
    /// </summary>
    public class GameTimer : ITimeStep
    {
        public static GameTimer Instance { get; } = new GameTimer();

        public float DeltaTime { get; private set; }

        public ulong FrameCounterUpdate { get; private set; }

        public void Tick(float deltaTime)
        {
            this.DeltaTime = deltaTime;
            this.FrameCounterUpdate++;
        }
    }
}
