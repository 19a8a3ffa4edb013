namespace SeltaVel.Environments.Skies.Fogging
{
    /// <summary>
    /// Different combination states of heightfog
    /// </summary>
    public enum CamState
    {
        // No fog
        None,

        // Herein lies height fog
        Above,

        // Fog bounded at top and bottom
        Below,

        // Sealed room
        Sealed
    }
}
