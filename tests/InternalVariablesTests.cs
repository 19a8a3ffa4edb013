/*
 * Unit tests for the small animated value types and the wave-frequency switcher. Variable,
 * ColorVariable, Vector3Variable and TwoVariables move linearly toward a target as Process is
 * called with elapsed seconds. FrequencyAndAmplitude fades the amplitude out, swaps the frequency
 * at the midpoint and fades it back in. Each test builds fresh values, sets a target, advances
 * time by hand and checks the results to four decimal places through the Step, Run and Near
 * helpers at the end. The equality of DiscontinuousVariables and the new winds returned by Wind
 * are checked as well.
 */
using SeltaVel.Environments.InternalVariables;
using SeltaVel.Environments.Specifications;
using UnityEngine;
using Xunit;
using DV = SeltaVel.Environments.Oceans.DiscontinuousVariables;

namespace SeltaVel.Environments.Tests
{
    public class InternalVariablesTests : TestBase
    {
        [Fact]
        public void LerpsReachTheTargetOverTheGivenSeconds()
        {
            var v = new Variable(2f);
            var c = new ColorVariable(Color.black);
            var p = new Vector3Variable(Vector3.zero);
            var two = new TwoVariables(0f, 10f);
            v.LerpTo(6f, 4f);
            c.LerpTo(new Color(1f, 0.5f, 0f, 1f), 4f);
            p.LerpTo(new Vector3(4f, 0f, -8f), 4f);
            two.LerpTo(8f, 2f, 4f);
            Step(1f, v, c, p, two);
            // A quarter of the four seconds has passed, so 2 + (6 − 2) · 1/4 = 3. The colour's red
            // and green and the vector's components move a quarter of the way in the same manner.
            // TwoVariables gives 0 → 8 a quarter of the way = 2 and 10 → 2 a quarter of the way =
            // 8.
            Assert.Equal(3f, v.GetNow(), 4);
            Near(new Color(0.25f, 0.125f, 0f, 1f), c.GetNow());
            Near(new Vector3(1f, 0f, -2f), p.GetNow());
            Assert.Equal(2f, two.Current1, 4);
            Assert.Equal(8f, two.Current2, 4);
            // Ten seconds overshoots the remaining three, and the asserts below show each value
            // resting on its target rather than passing it.
            Step(10f, v, c, p, two);
            Assert.Equal(6f, v.GetNow(), 4);
            Near(new Color(1f, 0.5f, 0f, 1f), c.GetNow());
            Near(new Vector3(4f, 0f, -8f), p.GetNow());
            Assert.Equal(8f, two.Current1, 4);
            Assert.Equal(2f, two.Current2, 4);

            // a new target mid-way starts from where the value is
            v.LerpTo(10f, 2f);
            // From 6 toward 10 over two seconds, one second gives 8. The second LerpTo then starts
            // from 8, and half of the way to 0 is 4.
            v.Process(1f);
            v.LerpTo(0f, 2f);
            v.Process(1f);
            Assert.Equal(4f, v.GetNow(), 4);

            // TwoVariables goes on while either value is short of its target
            two.LerpTo(8f, 6f, 2f);
            // Current1 is already at its target of 8 and stays there, while Current2 keeps moving
            // from 2 toward 6 and reaches 4 after half of the two seconds.
            two.Process(1f);
            Assert.Equal(8f, two.Current1, 4);
            Assert.Equal(4f, two.Current2, 4);
        }

        [Fact]
        public void AZeroSecondLerpSnapsToTheTarget()
        {
            var v = new Variable(2f);
            var c = new ColorVariable(Color.black);
            var p = new Vector3Variable(Vector3.zero);
            var two = new TwoVariables(0f, 10f);
            v.LerpTo(6f, 0f);
            c.LerpTo(Color.white, 0f);
            p.LerpTo(Vector3.one, 0f);
            two.LerpTo(8f, 2f, 0f);
            // No Process call has been made, so a zero duration sets the value inside LerpTo
            // itself.
            Assert.Equal(6f, v.GetNow());
            Near(Color.white, c.GetNow());
            Near(Vector3.one, p.GetNow());
            Assert.Equal(8f, two.Current1);
            Assert.Equal(2f, two.Current2);
        }

        [Fact]
        public void LerpFromToStartsFromTheGivenValue()
        {
            var v = new Variable(5f);
            v.LerpFromTo(0f, 10f, 2f);
            // The starting value of 5 is ignored: half a second of 0 → 10 over two seconds gives
            // 2.5.
            v.Process(0.5f);
            Assert.Equal(2.5f, v.GetNow(), 4);
            v.Process(1.5f);
            Assert.Equal(10f, v.GetNow(), 4);
        }

        [Fact]
        public void PhaseMultipleScalesGetNowButNotTheLerp()
        {
            var v = new Variable(4f) { PhaseMultiple = 0.5f };
            Assert.Equal(2f, v.GetNow());
            v.LerpTo(8f, 2f);
            v.Process(1f);
            // The lerp runs on the unscaled value, 4 → 8 halfway = 6, and GetNow returns 6 · 0.5 =
            // 3.
            Assert.Equal(3f, v.GetNow(), 4);
            var c = new ColorVariable(new Color(1f, 0.5f, 0.25f, 1f)) { PhaseMultiple = new Color(0.5f, 0.5f, 1f, 0f) };
            // The multiple is applied per channel, including alpha: (1, 0.5, 0.25, 1) × (0.5, 0.5,
            // 1, 0) = (0.5, 0.25, 0.25, 0).
            Near(new Color(0.5f, 0.25f, 0.25f, 0f), c.GetNow());
        }

        [Fact]
        public void ProcessWithAParticleSystemSetsItsEmission()
        {
            var ps = new GameObject("p").AddComponent<ParticleSystem>();
            var v = new Variable(0f);
            v.LerpTo(4f, 2f);
            // After one of two seconds the value is 2, and the emission rate is that value times
            // the extra factor: 2 · 3 = 6.
            v.Process(1f, ps, 3f);
            Assert.Equal(6f, ps.emission.rateOverTime.constant, 4);
            // Without a factor the rate equals the value, which has now reached its target of 4.
            v.Process(1f, ps);
            Assert.Equal(4f, ps.emission.rateOverTime.constant, 4);
        }

        [Fact]
        public void FrequencyChangeFadesOutSwapsAtMidAndFadesIn()
        {
            var a = new DV(0.1f);
            var b = new DV(0.3f, 2f);
            var f = new FrequencyAndAmplitude<DV>(a);
            // The first call reports Initialise at full amplitude; later calls without a pending
            // change report None.
            Run(f, 0f, ChangeType.Initialise, 1f, a);
            Run(f, 1f, ChangeType.None, 1f, a);
            f.BeginChange(10f, b); // mid at 12, end at 15
            // One second into the two-second fade-out from 10 to 12, the amplitude is 1 − 1/2 =
            // 0.5, and the old frequency is still returned.
            Run(f, 11f, ChangeType.None, 0.5f, a);
            // Change is reported on the first call past the midpoint, with the new frequency and a
            // fade-in of (13 − 12) / 3 = 1/3.
            Run(f, 13f, ChangeType.Change, 1f / 3f, b);
            Run(f, 14f, ChangeType.None, 2f / 3f, b);
            Run(f, 16f, ChangeType.None, 1f, b);
            // This frequency equals b by value, so no change starts; the amplitude stays at 1 and
            // the same b instance is returned.
            f.BeginChange(20f, new DV(0.3f, 2f));
            Run(f, 21f, ChangeType.None, 1f, b);
        }

        [Fact]
        public void ANewFrequencyDuringAChangeRetimesIt()
        {
            var a = new DV(0.1f);
            var b = new DV(0.2f);
            var c = new DV(0.3f);
            var d = new DV(0.4f);
            var f = new FrequencyAndAmplitude<DV>(a);
            f.BeginChange(10f, b);
            f.BeginChange(11f, c); // before mid: only the new frequency changes
            // The fade-out keeps its start at 10 and its midpoint at 12, so at 11.5 the amplitude
            // is 1 − 1.5/2 = 0.25.
            Run(f, 11.5f, ChangeType.None, 0.25f, a);
            Run(f, 13f, ChangeType.Change, 1f / 3f, c);
            // between mid and end: fades out again from the same amplitude, mid now at 14.5
            f.BeginChange(13.5f, d);
            Run(f, 13.5f, ChangeType.None, 0.5f, c);
            // The fade-in restarts from the new midpoint of 14.5, so at 16 it is (16 − 14.5) / 3 =
            // 0.5.
            Run(f, 16f, ChangeType.Change, 0.5f, d);
            Run(f, 18f, ChangeType.None, 1f, d);
        }

        [Fact]
        public void DiscontinuousVariablesAreEqualByBothValues()
        {
            var x = new DV(0.2f, 3f);
            // Equality and the hash code depend on both constructor values, and comparing with
            // null gives false.
            Assert.True(x.Equals(new DV(0.2f, 3f)));
            Assert.Equal(x.GetHashCode(), new DV(0.2f, 3f).GetHashCode());
            Assert.False(x.Equals(new DV(0.2f, 1.5f)));
            Assert.False(x.Equals(new DV(0.3f, 3f)));
            Assert.False(x.Equals(null));
        }

        [Fact]
        public void WindMultipliesAndTakesAMagnitudeAsNewWinds()
        {
            var w = new Wind(new Vector3(3f, 0f, 4f));
            Near(new Vector3(6f, 0f, 8f), w.Multiply(2f).DirectionAndMagnitude);
            // The wind's magnitude is 5, so a magnitude of 2 scales each component by 2/5.
            Near(new Vector3(1.2f, 0f, 1.6f), w.SetMagnitude(2f).DirectionAndMagnitude);
            // Both calls above return new winds and leave w unchanged.
            Near(new Vector3(3f, 0f, 4f), w.DirectionAndMagnitude);
            var still = new Wind(Vector3.zero);
            Near(Vector3.zero, still.SetMagnitude(5f).DirectionAndMagnitude);
        }

        private static void Run(FrequencyAndAmplitude<DV> f, float time, ChangeType type, float amp, DV freq)
        {
            // Checks the change type, the amplitude to four places, and that the returned
            // frequency is the very instance expected.
            Assert.Equal(type, f.GetAmpFactorAndRun(time, out float a, out DV got));
            Assert.Equal(amp, a, 4);
            Assert.Same(freq, got);
        }

        private static void Step(float t, Variable v, ColorVariable c, Vector3Variable p, TwoVariables two)
        {
            // Advances all four values by the same elapsed time.
            v.Process(t);
            c.Process(t);
            p.Process(t);
            two.Process(t);
        }

        private static void Near(Vector3 e, Vector3 a)
        {
            Assert.Equal(e.x, a.x, 4);
            Assert.Equal(e.y, a.y, 4);
            Assert.Equal(e.z, a.z, 4);
        }

        private static void Near(Color e, Color a)
        {
            // Red, green and blue go through the Vector3 comparison, and alpha is checked on its
            // own.
            Near(new Vector3(e.r, e.g, e.b), new Vector3(a.r, a.g, a.b));
            Assert.Equal(e.a, a.a, 4);
        }
    }
}
