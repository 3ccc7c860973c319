/*
 * Provides component-wise maximum, minimum and absolute value for 2-, 3- and 4-component vectors,
 * a 2D ray-versus-segment intersection test, and a pair of functions that pack two fractions into
 * one float and recover them. Each Max and Min overload folds over its params array, starting from
 * the first element. The other functions are independent and keep no state. Pack and Unpack
 * reverse each other only when both are called with the same precision.
 */
using UnityEngine;

namespace ObdeNix
{
    public static class VectorUtil
    {
        public static Vector2 Max(params Vector2[] values)
        {
            // Element 0 is read without a length check, so an empty array throws
            // IndexOutOfRangeException, and a single element is returned unchanged.
            Vector2 maxValue = values[0];        
            for (int i = 1; i < values.Length; i++)
            {
                Vector2 currentV = values[i];
                // Each component is chosen on its own, so the result need not equal any input:
                // (1,5) and (3,2) give (3,5).
                maxValue = new Vector2(
                    (currentV.x > maxValue.x) ? currentV.x : maxValue.x,
                    (currentV.y > maxValue.y) ? currentV.y : maxValue.y);
            }
            return maxValue;
        }

        public static Vector3 Max(params Vector3[] values)
        {
            Vector3 maxValue = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                Vector3 currentV = values[i];
                maxValue = new Vector3(
                    (currentV.x > maxValue.x) ? currentV.x : maxValue.x,
                    (currentV.y > maxValue.y) ? currentV.y : maxValue.y,
                    (currentV.z > maxValue.z) ? currentV.z : maxValue.z);
            }
            return maxValue;
        }

        public static Vector4 Max(params Vector4[] values)
        {
            Vector4 maxValue = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                Vector4 currentV = values[i];
                maxValue = new Vector4(
                    (currentV.x > maxValue.x) ? currentV.x : maxValue.x,
                    (currentV.y > maxValue.y) ? currentV.y : maxValue.y,
                    (currentV.z > maxValue.z) ? currentV.z : maxValue.z,
                    (currentV.w > maxValue.w) ? currentV.w : maxValue.w);
            }
            return maxValue;
        }

        public static Vector2 Min(params Vector2[] values)
        {
            Vector2 minValue = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                Vector2 currentV = values[i];
                // Components are chosen independently here too: (1,5) and (3,2) give (1,2).
                minValue = new Vector2(
                    (currentV.x < minValue.x) ? currentV.x : minValue.x,
                    (currentV.y < minValue.y) ? currentV.y : minValue.y);
            }
            return minValue;
        }

        public static Vector3 Min(params Vector3[] values)
        {
            Vector3 minValue = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                Vector3 currentV = values[i];
                minValue = new Vector3(
                    (currentV.x < minValue.x) ? currentV.x : minValue.x,
                    (currentV.y < minValue.y) ? currentV.y : minValue.y,
                    (currentV.z < minValue.z) ? currentV.z : minValue.z);
            }
            return minValue;
        }

        public static Vector4 Min(params Vector4[] values)
        {
            Vector4 minValue = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                Vector4 currentV = values[i];
                minValue = new Vector4(
                    (currentV.x < minValue.x) ? currentV.x : minValue.x,
                    (currentV.y < minValue.y) ? currentV.y : minValue.y,
                    (currentV.z < minValue.z) ? currentV.z : minValue.z,
                    (currentV.w < minValue.w) ? currentV.w : minValue.w);
            }
            return minValue;
        }

        public static Vector2 Abs(Vector2 value)
        {
			return new Vector2((value.x < 0.0f) ? -value.x : value.x, (value.y < 0.0f) ? -value.y : value.y);
        }

        public static Vector3 Abs(Vector3 value)
        {
			return new Vector3((value.x < 0.0f) ? -value.x : value.x, (value.y < 0.0f) ? -value.y : value.y, (value.z < 0.0f) ? -value.z : value.z);
        }

        public static Vector4 Abs(Vector4 value)
        {
			return new Vector4((value.x < 0.0f) ? -value.x : value.x, (value.y < 0.0f) ? -value.y : value.y, (value.z < 0.0f) ? -value.z : value.z, (value.w < 0.0f) ? -value.w : value.w);
        }

        public static bool VectorLineIntersection(Vector2 center, Vector2 direction, Vector2 lineStart, Vector2 lineEnd, out Vector2 intersection)
        {
            Vector2 lineVector = lineEnd - lineStart;

            // This is the 2D cross product of the segment vector and the direction. Zero covers
            // parallel lines, a zero direction and a zero-length segment, and none of these report
            // a hit, even when the segment lies on the ray.
            float rayCross = (direction.y * lineVector.x) - (direction.x * lineVector.y);
            if (rayCross == 0.0f)
            {
                // ray and line are parallel, no intersection
                intersection = Vector2.zero;
                return false;
            }

			// t and u hold lineStart minus center as (−u, t). With them, the division below gives
			// the distance along the ray in units of direction, and the next one gives the
			// fraction along the segment.
			float t = (lineStart.y - center.y);
			float u = (center.x - lineStart.x);
			// if u == 0, we are looking right at the line, which is fine
			if (((lineVector.x * t) + (lineVector.y * u)) / rayCross < 0.0f)
			{
				//the intersection is backwards
				intersection = Vector2.zero;
				return false;
			}

			// u is reused for the segment fraction. For example, center (0,0), direction (1,0) and
			// segment (2,−1)→(2,1) give rayCross −2, t −1 and u −2. The ray distance is 2 and the
			// fraction is 0.5, so the hit is (2,0).
			u = ((direction.x * t) + (direction.y * u)) / rayCross;

            // Both endpoints count as hits.
            if ((u >= 0.0f) && (u <= 1.0f))
            {
                intersection = lineStart + (u * lineVector);
                return true;
            }
            else
            {
                intersection = Vector2.zero;
                return false;
            }
        }

        /// <summary>
        /// Packing
        /// </summary>
        /// <param name="input">Assumes value is in the format between 0 and .9999f.</param>
        /// <param name="precision">Resolution of the packed value</param>
        /// <returns>packed value</returns>
        public static float Pack(Vector2 input, int precision = 4096)
        {
            Vector2 halfResult = input;
            // Each component is scaled by precision−1 and floored, giving an integer
            // 0..precision−1 for inputs in [0,1). x becomes the high part and y the low part.
            // (0.5,0.25) gives 2047*4096+1023 = 8385535. With the default precision, the largest
            // result is 16777215, which still fits exactly in a float's 24-bit significand.
            halfResult.x = (Mathf.Floor(halfResult.x * (precision - 1)));
            halfResult.y = (Mathf.Floor(halfResult.y * (precision - 1)));
            return (halfResult.x * precision) + halfResult.y;
        }


        public static Vector2 Unpack(float input, int precision = 4096)
        {
            var result = Vector2.zero;
            // The remainder recovers y and the quotient recovers x. For 8385535 these are 1023 and
            // 2047, and dividing by 4095 gives about (0.49988, 0.24982), so each component loses
            // up to 1/4095 to the earlier flooring.
            result.y = input % precision;
            result.x = (Mathf.Floor(input / precision));
            return result / (precision - 1);
        }
    }
}
