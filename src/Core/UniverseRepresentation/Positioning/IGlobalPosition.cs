// Part of the game's own code that the module calls: a position together with its frame of reference.
using UnityEngine;

namespace SeltaVel.Core.UniverseRepresentation.Positioning
{
    public interface IGlobalPosition
    {
        Frame GetFrame();

        /// <summary>
        /// Where it is in its frame.
        /// </summary>
        Vector3 Position { get; }
    }

    /// <summary>
    /// The position of a transform in the main frame; setting it moves the transform.
    /// </summary>
    public class FramePosition : IGlobalPosition
    {
        private readonly Transform _transform;

        public FramePosition(Transform transform)
        {
            this._transform = transform;
        }

        public Frame GetFrame()
        {
            return PlanetList.MainFrame;
        }

        public Vector3 Position
        {
            get { return this._transform.position; }
            set { this._transform.position = value; }
        }
    }
}
