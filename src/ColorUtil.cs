/*
 * Converts between RGB colours and hue, saturation and value, with hue in degrees and the other
 * parts in 0..1. HsvToColor accepts any hue, including the negative values that ColorToHsv can
 * return.
 */
using UnityEngine;

namespace ObdeNix
{
    public static class ColorUtil
    {
        /// <summary>
        /// Channels are in 0..1. Hue comes out in degrees and may be negative, e.g. (1, 0, 0.5)
        /// gives -30. For grey input dif is 0, and hue is 0.
        /// </summary>
        public static void ColorToHsv(Color input, out float hue, out float sat, out float val)
        {
            float max = Mathf.Max(new float[] { input.r, input.g, input.b });
            float min = Mathf.Min(new float[] { input.r, input.g, input.b });
            float dif = max - min;
            // Red is tested first, so ties go to it: (1, 1, 0) takes the red branch and gives 60 *
            // (1 % 6) = 60.
            if (dif == 0)
                hue = 0;
            else if (max == input.r)
                hue = 60f * (((input.g - input.b) /dif) % 6);
            else if (max == input.g)
                hue = 60f * (((input.b - input.r) / dif) + 2);
            else
                hue = 60f * (((input.r - input.g) / dif) + 4);

            if (dif == 0)
                sat = 0;
            else
                sat = dif / max;

            val = max;
        }

        public static Color HsvToColor(float hue, float sat, float val)
        {
            // Wraps hue into 0..360; for example, -30 becomes 330.
            while (hue < 0)
                hue += 360;
            while (hue >= 360)
                hue -= 360;

            float chroma = val * sat;
            float hprime = hue / 60;
            // x is the middle channel before the offset is added: hue 330 gives hprime 5.5, so x =
            // chroma * 0.5.
            float x = chroma * (1 - Mathf.Abs((hprime % 2) - 1));

            Color output;

            switch (Mathf.FloorToInt(hprime))
            {
                case 0: output = new Color(chroma, x, 0f); break;
                case 1: output = new Color(x, chroma, 0f); break;
                case 2: output = new Color(0f, chroma, x); break;
                case 3: output = new Color(0f, x, chroma); break;
                case 4: output = new Color(x, 0f, chroma); break;
                case 5: output = new Color(chroma, 0f, x); break;
                // Reached only for sector indices outside 0..5.
                default: output = new Color(chroma, chroma, chroma); break;
            }

            // m lifts all channels so the largest equals val; hue 330 with sat 1 and val 1 returns
            // (1, 0, 0.5).
            float m = val - chroma;

            return new Color(output.r + m, output.g + m, output.b + m);
        }
    }
}
