using System;
using UnityEngine;

namespace ObdeNix
{
	public class RandomFloat : System.Random
	{
		/// <summary>
		/// Next excludes this bound, so NextFloat tops out at 8388606/8388607, just under 1.
		/// </summary>
		private const int k_significandMask = 8388607;

		/// <summary>
		/// Basic constructor
		/// </summary>
		public RandomFloat() : base() { }

		public RandomFloat(int seed) : base(seed) { }

		/// <summary>
		/// Returns a random floating-point number that is greater than or equal to 0.0 and less than 1.0.
		/// </summary>
		public float NextFloat()
		{
			return SignificandToFloat(Next(k_significandMask));
		}

		/// <summary>
		/// Returns a random floating-point number that is greater than or equal to inclusiveMinValue and less than exclusiveMaxValue.
		/// </summary>
		public float NextFloatInRange(float inclusiveMinValue, float exclusiveMaxValue)
		{
			if (inclusiveMinValue > exclusiveMaxValue)
				throw new ArgumentOutOfRangeException("inclusiveMinValue", "inclusiveMinValue is greater than inclusiveMaxvalue");
			// Equal bounds always return inclusiveMinValue.
			return NextFloat() * (exclusiveMaxValue - inclusiveMinValue) + inclusiveMinValue;
		}

		/// <summary>
		/// Return a random float between min & max, inclusively
		/// </summary>
		public float NextFloatInRangeInclusive(float minValue, float maxValue)
		{
			// Drawing one past the mask lets the top value map exactly to maxValue.
			int significand = Next(k_significandMask + 1);
			if (significand == k_significandMask)
				return maxValue;
			return (SignificandToFloat(significand) * (maxValue - minValue)) + minValue;
		}

		/// <summary>
		/// Returns a random floating point number from a normal distribution along the range [-3, 3]
		/// about the provided mean with the provided standard deviation
		/// </summary>
		public float GaussianFloat(float mean, float stddev)
		{
			// The result stays within mean plus or minus 3 stddev.
			return Gaussian3() * stddev + mean;
		}

		/// <summary>
		/// Returns a random point inside a circle of radius 1, using the "two random numbers" method.
		/// </summary>
		public Vector2 InsideUnitCircle()
		{
			// Rejection sampling: about 78.5% (pi/4) of pairs land inside, so the loop usually
			// ends in one or two tries.
			float x, y;
			do
			{
				x = NextFloatInRange(-1.0f, 1.0f);
				y = NextFloatInRange(-1.0f, 1.0f);
			} while ((x * x + y * y) >= 1.0f);
			return new Vector2(x, y);
		}

		/// <summary>
		/// Returns a random point on the surface of the sphere of radius 1.
		/// </summary>
		public Vector3 OnUnitSphere()
		{
			// Thanks to http://mathworld.wolfram.com/SpherePointPicking.html for this useful explanation
			return new Vector3(Gaussian3(), Gaussian3(), Gaussian3()).normalized;
		}

		public Vector3 InsideUnitSphere()
		{
			// The radius is NextFloat itself, in [0, 1).
			return OnUnitSphere() * NextFloat();
		}

		/// <summary>
		/// Convert a random int (in the range 0 to 2^23 - 2) to a float in the range [0.0f, 1.0f)
		/// </summary>
		private static float SignificandToFloat(int significand)
		{
			return (float)significand / k_significandMask;
		}

		/// <summary>
		/// Returns a floating point value along a Gaussian distribution with mean 0, and a range ~= [-3, +3]
		/// </summary>
		private float Gaussian3()
		{
			// A uniform on [0,1) has variance 1/12, so three sum to variance 3/12. Doubling gives
			// variance 1 and stddev 1, with a range of [-3, 3).
			return 2.0f * (NextFloat() + NextFloat() + NextFloat()) - 3.0f;
		}

		/// <summary>
		/// Logs each check through Debug.Log; the last entry fails if any earlier one did.
		/// </summary>
		public void Debug_TestInternal()
		{
			int numTests = 0;
			int numPassed = 0;

			// Run a series of internal validation tests
			float maxSignificand = SignificandToFloat(8388606);
			ReportTest(ref numTests, ref numPassed, maxSignificand > 0.9999f, "Max significand sanity: {0}", maxSignificand);
			ReportTest(ref numTests, ref numPassed, maxSignificand < 1.0f, "Max significand < 1.0f");

			// generate a gaussian distribution and test that it has an approximate 
			// mean of 0 and std dev of 1
			float[] arr = new float[128 * 1024];
			float total = 0;
			for (int i = arr.Length - 1; i >= 0; --i)
			{
				arr[i] = Gaussian3();
				total += arr[i];
			}
			float mean = total / arr.Length;
			total = 0;
			float min = 0;
			float max = 0;
			int[] histo = new int[6];
			for (int i = arr.Length - 1; i >= 0; --i)
			{
				min = Math.Min(min, arr[i]);
				max = Math.Max(max, arr[i]);
				total += (arr[i] - mean) * (arr[i] - mean);
				// Values lie in [-3, 3), so the floor plus 3 indexes 0 to 5.
				int histoIndex = Mathf.FloorToInt(arr[i]) + 3;
				histo[histoIndex]++;
			}
			float stdDev = total / arr.Length;

			ReportTest(ref numTests, ref numPassed, mean > -0.1f && mean < 0.1f, "Gaussian3 mean: {0}", mean);
			ReportTest(ref numTests, ref numPassed, stdDev > 0.9f && stdDev < 1.1f, "Gaussian3 std dev: {0}", stdDev);
			ReportTest(ref numTests, ref numPassed, min >= -3.0f && min < -2.9f, "Gaussian3 min value: {0}", min);
			ReportTest(ref numTests, ref numPassed, max <= 3.0f && max > 2.9f, "Gaussian3 max value: {0}", max);

			ReportTest(ref numTests, ref numPassed, numTests == numPassed, "Meta-test: all tests passed");
		}

		private void ReportTest(ref int numTests, ref int numPassed, bool passed, String format, params object[] args)
		{
			numTests++;
			if (passed)
				numPassed++;
			Debug.Log((passed ? "Passed: " : "FAILED: ") + String.Format(format, args));
		}
	}
}
