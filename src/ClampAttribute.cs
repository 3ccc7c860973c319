/*
 * Inspector attribute that stores a lower bound and an optional upper bound for a float field.
 */
using UnityEngine;

namespace ObdeNix
{
    public class ClampAttribute : PropertyAttribute
    {
        public float minValue;
        public float maxValue;

        public ClampAttribute(float min)
        {
            minValue = min;
            // In the one-argument form, float.MaxValue leaves only the minimum binding.
            maxValue = float.MaxValue;
        }

        public ClampAttribute(float min, float max)
        {
            minValue = min;
            maxValue = max;
        }
    }
}
