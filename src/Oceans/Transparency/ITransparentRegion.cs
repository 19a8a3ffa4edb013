using UnityEngine;

namespace SeltaVel.Environments.Oceans.Transparency
{
    /// <summary>
    /// Represents a volume whose interior contains no water
    /// </summary>
    public interface ITransparentRegion
    {
        /// <summary>
        /// Disables the water removal effect
        /// </summary>
        bool DisableWaterRemoval { get; }

        /// <summary>
        /// The size of the region
        /// </summary>
        Vector3 SizeOfTransparentRegion { get;}

        /// <summary>
        /// Pos of the rgion
        /// </summary>
        Vector3 GlobalPosOfTransparentRegion { get; }

        /// <summary>
        /// Rotation of the reigon
        /// </summary>
        Quaternion GlobalRotationOfTransparentRegion { get; }

    }

}
