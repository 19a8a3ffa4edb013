/*
 * Underwater rendering settings that can be edited in the inspector: an on/off switch, five
 * colours and two fog densities. Because this is a serializable struct, it is copied by value, so
 * changing a copy does not change the stored settings.
 */
using System;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Parameters
{
    /// <summary>
    /// Settings for rendering below the water surface
    /// </summary>
    [Serializable]
    public struct Underwater
    {
        [Tooltip("Turn underwater rendering on/off - underwater rendering only visible in game mode")]
        public bool enableUnderwater;

        [Tooltip("Top color for underwater fog gradient")]
        public Color fogTop;

        [Tooltip("Bottom color for underwater fog gradient")]
        public Color fogBottom;

        [Tooltip("Color that is overlaid on the underwater pixels")]
        public Color overlayColor;

        [Tooltip("Color for the water 'thickness' when the water intersects the camera near plane")]
        public Color lipColor;

        [Tooltip("Color on the waves for light reflecting downwards")]
        public Color waveColor;

        [Tooltip("Distance fog density")]
        public float fogDensity;

        [Tooltip("Height fog density")]
        public float fogHeightDensity;
    }
}
