using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ObdeNix
{
    [AddComponentMenu("ObdeNix/FPS Display")]
    public class FpsDisplay : MonoBehaviour
    {
        /// <summary>
        /// Digits are overwritten in place at fixed offsets: current fps at 0, low at 10, high at
        /// 19, ms at 29.
        /// </summary>
        private static readonly string s_TextFormat = "00.00fps (00.00fps-00.00fps) 00ms";

        /// <summary>
        /// Index 10 holds the decimal point.
        /// </summary>
        private readonly char[] m_Digits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };

        private float m_FpsWindowStart;

        private int m_FramesInWindow;
        private float m_LastFPS;
        private float[] m_AveragingBuffer;
        private int m_AveragedTimeIndex;
        private float[] m_AveragingTimeBuffer;

        /// <summary>
        /// Shared by every instance and false by default, so nothing updates until it is set.
        /// </summary>
        public static bool isEnabled
        {
            get;
            set;
        }

        private void Start()
        {
            // The 64 fps samples, one per window of about 0.25 s, cover roughly 16 s. The 256
            // frame-time samples cover the last 256 frames.
            m_AveragingBuffer = new float[64];
            m_AveragingTimeBuffer = new float[256];

            m_LastTime = m_FpsWindowStart = Time.timeSinceLevelLoad;

            // allocate a char buffer to hold the FPS/frame time strings
            m_StringBuilder = new StringBuilder(s_TextFormat.Length, s_TextFormat.Length);

            m_UiText = GetComponent<Text>();
        }

        private void OnDestroy()
        {
            // m_UiText is where the debug text is displayed
            UnityHelper.SmartDestroy(ref m_UiText);
        }

        private float m_LastTime;
        private float m_AveragedTime;
        private StringBuilder m_StringBuilder;
        private float m_LowTime;
        private float m_HighTime;

        private void Update()
        {
            if(isEnabled)
            {
                float timeNow = Time.timeSinceLevelLoad;
                float frameTime = timeNow - m_LastTime;
                float lastLowFPS = m_LowFPS;
                float lastHighFPS = m_HighFPS;
                float lastFPS = m_LastFPS;

                // Previous rounded milliseconds, kept for change detection below.
                int lastAveragedTime = System.Convert.ToInt32(m_AveragedTime);

                // adjust averaged result by the old time value and new time value
                m_AveragedTime += ((frameTime - m_AveragingTimeBuffer[m_AveragedTimeIndex]) / m_AveragingTimeBuffer.Length) * 1000.0f;
                // The running sum keeps the mean of the last 256 frame times in ms. Slots start at
                // 0, so the mean ramps up over the first 256 frames.
                int averagedTime = System.Convert.ToInt32(m_AveragedTime);

                // check whether the value being replaced is one of the current bounds
                bool checkTimeBounds = m_LowTime == m_AveragingTimeBuffer[m_AveragedTimeIndex] ||
                                   m_HighTime == m_AveragingTimeBuffer[m_AveragedTimeIndex];

                m_AveragingTimeBuffer[m_AveragedTimeIndex] = frameTime;
                if (++m_AveragedTimeIndex >= m_AveragingTimeBuffer.Length)
                    m_AveragedTimeIndex = 0;

                // if a bound was replaced, search for new bounds
                if (checkTimeBounds)
                {
                    m_LowTime = m_HighTime = m_AveragingTimeBuffer[0];
                    for (int i = 1; i < m_AveragingTimeBuffer.Length; ++i)
                    {
                        m_LowTime = Mathf.Min(m_AveragingTimeBuffer[i], m_LowTime);
                        m_HighTime = Mathf.Max(m_AveragingTimeBuffer[i], m_HighTime);
                    }
                }

                // For example, 15 counted frames plus this one over 0.26 s gives about 61.5 fps.
                if (timeNow - m_FpsWindowStart > 0.25)
                {
                    m_LastFPS = (m_FramesInWindow + 1) / (timeNow - m_FpsWindowStart);

                    // adjust averaged result by the old fps value and new fps value
                    m_AveragedFPS += m_LastFPS - m_AveragingBuffer[m_AveragedIndex];
                    m_AveragingBuffer[m_AveragedIndex] = m_LastFPS;
                    if (++m_AveragedIndex >= m_AveragingBuffer.Length)
                        m_AveragedIndex = 0;

                    // Unfilled slots are 0, so the low reading stays 0 until all 64 samples exist.
                    m_LowFPS = m_HighFPS = m_AveragingBuffer[0];
                    for (int i = 1; i < m_AveragingBuffer.Length; ++i)
                    {
                        m_LowFPS = Mathf.Min(m_AveragingBuffer[i], m_LowFPS);
                        m_HighFPS = Mathf.Max(m_AveragingBuffer[i], m_HighFPS);
                    }

                    m_FpsWindowStart = Time.timeSinceLevelLoad;
                    m_FramesInWindow = 0;
                }
                else
                {
                    m_FramesInWindow++;
                }

                m_LastTime = timeNow;

                // if the values changed we need to update our text string
                // this way we don't need to rebuild the string every frame
                if (lastFPS != m_LastFPS ||
                    lastLowFPS != m_LowFPS ||
                    lastHighFPS != m_HighFPS ||
                    lastAveragedTime != averagedTime)
                {
                    // The builder's capacity is fixed at the template length, so it is refilled in
                    // place rather than reallocated.
                    m_StringBuilder.Remove(0, m_StringBuilder.Length);
                    m_StringBuilder.Append(s_TextFormat);

                    // modify the last measured FPS
                    ModifyText(m_LastFPS, m_LastFPS >= 10.0f ? 0 : 1, 2);

                    // modify the lowest recorded FPS
                    ModifyText(m_LowFPS, m_LowFPS >= 10.0f ? 10 : 11, 2);

                    // modify the highest recorded FPS
                    ModifyText(m_HighFPS, m_HighFPS >= 10.0f ? 19 : 20, 2);

                    // modify the averaged frame time in milliseconds
                    ModifyText(averagedTime, averagedTime >= 10.0f ? 29 : 30);

                    // Text is only written when a Text component sits on this object.
                    if (m_UiText != null)
                        m_UiText.text = m_StringBuilder.ToString();
                }
            }
        }

        /// <summary>
        /// Writes the decimal digits of a non-negative number ending right-aligned from
        /// startingIndex and returns the digit count. Zero writes a single "0".
        /// </summary>
        private int ModifyText(int number, int startingIndex)
        {
            int numCharacters = 0;
            int tempNumber = number;
            do
            {
                tempNumber /= 10;
                ++numCharacters;
            }
            while (tempNumber > 0); // to account for number < 10

            int argIndex = startingIndex + numCharacters;
            for (int i = numCharacters; i > 0; --i)
            {
                argIndex--;
                m_StringBuilder[argIndex] = m_Digits[number % 10];
                number /= 10;
            }

            return numCharacters;
        }

        private void ModifyText(float number, int startingIndex, int decimalPlaces)
        {
            // Negative values are skipped, leaving the previous template zeros in place.
            if (number < 0.0f)
                return;

            int argIndex = startingIndex;

            // the first is the non fractional part of the number
            int npart = Mathf.FloorToInt(number);
            argIndex += ModifyText(npart, argIndex);

            if (decimalPlaces > 0)
            {
                // add the decimal point
                m_StringBuilder[argIndex++] = m_Digits[10];

                // The fraction is truncated, not rounded, e.g. 59.876 gives 87.
                int fpart = Mathf.FloorToInt((number - npart) * Mathf.Pow(10.0f, decimalPlaces));
                // write the fractional digits with leading zeros
                for (int i = decimalPlaces - 1; i >= 0; --i)
                {
                    // Filled from the last digit backwards, so fpart 5 writes "05".
                    m_StringBuilder[argIndex + i] = m_Digits[fpart % 10];
                    fpart /= 10;
                }
            }
        }

        // averaging related
        private float m_LowFPS;
        private float m_HighFPS;
        private float m_AveragedFPS;
        private int m_AveragedIndex;
        private UnityEngine.UI.Text m_UiText;
    }
}
