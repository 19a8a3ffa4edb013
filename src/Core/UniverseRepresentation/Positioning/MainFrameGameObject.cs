// Stands in for the rest of the game's code: a scene object that lives in the main frame.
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
