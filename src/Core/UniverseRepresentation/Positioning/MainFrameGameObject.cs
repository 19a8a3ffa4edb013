// Part of the game's own code that the module calls: a scene object that lives in the main frame.
using UnityEngine;

namespace SeltaVel.Core.UniverseRepresentation.Positioning
{
    public class MainFrameGameObject : MonoBehaviour
    {
        public FramePosition GlobalPosition { get; private set; }

        public virtual void Awake()
        {
            this.GlobalPosition = new FramePosition(this.transform);
        }
    }
}
