/*
 * Contract for water transparency that is updated each late frame.
 */
namespace SeltaVel.Environments.Oceans.Transparency
{
    public interface IWaterTransparency
    {
        void LateUpdate(IEnvInputs inputs, bool cpuOcean);
    }
}
