/*
 * Holds a fixed frequency and smoothness pair with value equality. The defaults are 0.1 and 1.5,
 * and the one-argument constructor keeps smoothness at 1.5. Equals compares both floats exactly.
 */
namespace SeltaVel.Environments.Oceans
{
	public class DiscontinuousVariables
	{
		public readonly float Frequency = 0.1f;
		public readonly float Smoothness = 1.5f;
		public DiscontinuousVariables() {}
		public DiscontinuousVariables( float f )
		{
			Frequency = f;
			Smoothness = 1.5f;
		}
		public DiscontinuousVariables( float f, float smoothness )
		{
			Frequency = f;
			Smoothness = smoothness;
		}
		public override bool Equals( object obj )
		{
			var other = obj as DiscontinuousVariables;
			return other != null && (Frequency == other.Frequency &&
			                                   Smoothness == other.Smoothness);
		}
		public override int GetHashCode()
		{
			unchecked
			{
				// Multiplying by 397 and applying xor mixes both hashes, so equal pairs hash
				// alike. unchecked lets the multiply wrap instead of throwing.
				return (Frequency.GetHashCode()*397) ^ Smoothness.GetHashCode();
			}
		}
	}
}
