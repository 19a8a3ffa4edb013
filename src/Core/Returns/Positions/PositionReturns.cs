// Part of the game's own code that the module calls: positions that are never valid, or follow a transform.
using UnityEngine;

namespace SeltaVel.Core.Returns.Positions
{
    public class PositionReturnInvalid : IPositionReturn
    {
        public bool Valid => false;

        public Vector3 Position => Vector3.zero;
    }

    /// <summary>
    /// Valid while the transform lives.
    /// </summary>
    public class PositionReturnTransform : IPositionReturn
    {
        private readonly Transform _transform;

        public PositionReturnTransform(Transform transform)
        {
            this._transform = transform;
        }

        public bool Valid => this._transform != null;

        public Vector3 Position => this._transform.position;
    }
}
