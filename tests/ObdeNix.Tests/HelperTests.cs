/*
 * Unit tests that pin down pure helpers: HSV conversion, vector and matrix utilities, the seeded
 * float generator, list queries, name hashes, Base64 serialization, palettes, quad-tree nodes and
 * inspector attributes. Each test builds its inputs inline and checks exact values. Where square
 * roots or trigonometry leave rounding, it uses FloatTolerance instead. The assembly attribute
 * turns off parallel test runs, so tests that swap the process-wide console and engine log
 * handlers through LogCapture do not run at the same time.
 */
using System;
using System.Collections.Generic;
using ObdeNix.Colorization;
using ObdeNix.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObdeNix.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Full-saturation, full-value hues in each 60-degree sector are checked both ways, and the
        /// last argument is the hue ColorToHsv gives back. 330 and -30 both return -30, so
        /// last-sector hues come back negative, and 420 wraps to 60, which is yellow (1, 1, 0).
        /// </summary>
        [Theory]
        [InlineData(30f, 1f, 0.5f, 0f, 30f)]
        [InlineData(90f, 0.5f, 1f, 0f, 90f)]
        [InlineData(150f, 0f, 1f, 0.5f, 150f)]
        [InlineData(210f, 0f, 0.5f, 1f, 210f)]
        [InlineData(270f, 0.5f, 0f, 1f, 270f)]
        [InlineData(330f, 1f, 0f, 0.5f, -30f)]
        [InlineData(-30f, 1f, 0f, 0.5f, -30f)]
        [InlineData(420f, 1f, 1f, 0f, 60f)]
        public void ColorUtil_ConvertsEachSectorBothWays(float hue, float r, float g, float b, float hueBack)
        {
            Color color = ColorUtil.HsvToColor(hue, 1f, 1f);
            // The channels are compared as one array so a single assertion covers the whole color;
            // for example, 30 degrees lies between red and yellow and gives (1, 0.5, 0).
            Assert.Equal(new[] { r, g, b }, new[] { color.r, color.g, color.b });

            float h, s, v;
            ColorUtil.ColorToHsv(color, out h, out s, out v);
            Assert.Equal(new[] { hueBack, 1f, 1f }, new[] { h, s, v });
        }

        /// <summary>
        /// With r = g = b there is no dominant channel, so saturation and hue are both expected to
        /// be 0, while value keeps the shared level of 0.5.
        /// </summary>
        [Fact]
        public void ColorUtil_GreyHasHueZero()
        {
            float h, s, v;
            ColorUtil.ColorToHsv(new Color(0.5f, 0.5f, 0.5f), out h, out s, out v);
            Assert.Equal(new[] { 0f, 0f, 0.5f }, new[] { h, s, v });
        }

        [Fact]
        public void VectorUtil_TakesComponentWiseMaxMinAbs()
        {
            // Each result takes, per axis, the larger, smaller or absolute value; for example,
            // Max((1, 5), (3, 2)) takes 3 from the second vector and 5 from the first.
            Assert.Equal(new Vector2(3, 5), VectorUtil.Max(new Vector2(1, 5), new Vector2(3, 2)));
            Assert.Equal(new Vector3(1, 2, -4), VectorUtil.Min(new Vector3(1, 5, 0), new Vector3(3, 2, -4)));
            Assert.Equal(new Vector4(1, 2, 0, 4), VectorUtil.Abs(new Vector4(-1, 2, 0, -4)));
        }

        [Fact]
        public void VectorUtil_IntersectsRayWithSegment()
        {
            Vector2 hit;
            // The ray from the origin along +x meets the vertical segment at x = 2 (y from -1 to
            // 1) at its midpoint, (2, 0).
            Assert.True(VectorUtil.VectorLineIntersection(Vector2.zero, new Vector2(1, 0), new Vector2(2, -1), new Vector2(2, 1), out hit));
            Assert.Equal(new Vector2(2, 0), hit);

            // Past the segment's end, parallel to it, and behind the ray.
            Assert.False(VectorUtil.VectorLineIntersection(Vector2.zero, new Vector2(1, 0), new Vector2(2, 1), new Vector2(2, 3), out hit));
            Assert.False(VectorUtil.VectorLineIntersection(Vector2.zero, new Vector2(0, 1), new Vector2(2, -1), new Vector2(2, 1), out hit));
            Assert.False(VectorUtil.VectorLineIntersection(Vector2.zero, new Vector2(-1, 0), new Vector2(2, -1), new Vector2(2, 1), out hit));
            // After the failed calls the out value is expected to be zero, not left at the earlier
            // hit.
            Assert.Equal(Vector2.zero, hit);
        }

        [Fact]
        public void VectorUtil_UnpackReversesPack()
        {
            // The expected value stores x's step count times 4096 plus y's step count, so 0.5
            // becomes 2047 in the high part and 0.25 becomes 1023 in the low part.
            float packed = VectorUtil.Pack(new Vector2(0.5f, 0.25f));
            Assert.Equal(2047f * 4096f + 1023f, packed);

            Vector2 unpacked = VectorUtil.Unpack(packed);
            // Each part comes back as its step count over 4095, so 0.5 returns as 2047/4095, about
            // 0.49988; that is why the comparison is to five decimal places rather than exact.
            Assert.Equal(2047f / 4095f, unpacked.x, 5);
            Assert.Equal(1023f / 4095f, unpacked.y, 5);
        }

        [Fact]
        public void MatrixUtil_TakesRotationPositionAndScaleFromColumns()
        {
            // Rotated 90 degrees about z, scaled (2, 1, 1), moved to (1, 2, 3).
            Matrix4x4 trs = new Matrix4x4 { m01 = -1, m10 = 2, m22 = 1, m03 = 1, m13 = 2, m23 = 3, m33 = 1 };
            // Scale is expected to be each axis column's length: column 0 is (0, 2, 0) with length
            // 2, and column 1 is (-1, 0, 0) with length 1. Position is read from the fourth column
            // (m03, m13, m23).
            Assert.Equal(new Vector3(2, 1, 1), trs.GetScale());
            Assert.Equal(new Vector3(1, 2, 3), trs.GetPosition());

            Matrix4x4 rotation = new Matrix4x4 { m01 = -1, m10 = 1, m22 = 1, m33 = 1 };
            Quaternion q = rotation.GetRotation();
            // A 90-degree turn about z is (0, 0, sin 45°, cos 45°), about 0.70711 in each of the
            // last two parts, so the comparison needs a tolerance.
            Assert.Equal(new[] { 0f, 0f, 0.70711f, 0.70711f }, new[] { q.x, q.y, q.z, q.w }, new FloatTolerance(1e-5f));

            // A half turn about z has a trace of -1.
            Quaternion half = new Matrix4x4 { m00 = -1, m11 = -1, m22 = 1, m33 = 1 }.GetRotation();
            Assert.Equal(new[] { 0f, 0f, 1f, 0f }, new[] { half.x, half.y, half.z, half.w }, new FloatTolerance(1e-5f));
        }

        [Fact]
        public void RandomFloat_StaysInItsRanges()
        {
            // Seed 7 makes the thousand draws repeatable, so the loose bounds below are checked
            // against one fixed sequence. The Gaussian bound of 4 to 16 is the mean of 10 plus or
            // minus three deviations of 2.
            RandomFloat random = new RandomFloat(7);
            for (int i = 0; i < 1000; ++i)
            {
                // The exclusive range must stay below 3, which is checked against 2.99999.
                Assert.InRange(random.NextFloatInRange(2f, 3f), 2f, 2.99999f);
                Assert.InRange(random.NextFloatInRangeInclusive(-1f, 1f), -1f, 1f);
                Assert.InRange(random.GaussianFloat(10f, 2f), 4f, 16f);
                Vector2 circle = random.InsideUnitCircle();
                Assert.True(circle.x * circle.x + circle.y * circle.y < 1f);
                Vector3 on = random.OnUnitSphere();
                Assert.Equal(1f, on.x * on.x + on.y * on.y + on.z * on.z, 4);
                Vector3 inside = random.InsideUnitSphere();
                // The small margin above 1 allows for float rounding in the squared length.
                Assert.True(inside.x * inside.x + inside.y * inside.y + inside.z * inside.z <= 1.0001f);
            }
            // A minimum above the maximum is expected to raise ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => random.NextFloatInRange(3f, 2f));
        }

        /// <summary>
        /// Forces every integer draw to its largest allowed value, maxValue - 1, so the float
        /// methods built on Next can be checked at their top end.
        /// </summary>
        private sealed class TopRandom : RandomFloat
        {
            public override int Next(int maxValue)
            {
                return maxValue - 1;
            }
        }

        [Fact]
        public void RandomFloat_InclusiveRangeReachesItsMax()
        {
            // With the top draw forced, the inclusive range reaches exactly 5 while the exclusive
            // range still stays below it.
            Assert.Equal(5f, new TopRandom().NextFloatInRangeInclusive(2f, 5f));
            Assert.True(new TopRandom().NextFloatInRange(2f, 5f) < 5f);
        }

        [Fact]
        public void RandomFloat_SelfCheckLogsEachResult()
        {
            using (LogCapture log = new LogCapture())
            {
                // The built-in self check reports each result as an engine log line, which
                // LogCapture collects; seven lines are expected.
                new RandomFloat(1).Debug_TestInternal();

                Assert.Equal(7, log.messages.Count);
                Assert.StartsWith("Passed: Max significand sanity: 0.99999", log.messages[0]);
                Assert.Equal("Passed: Meta-test: all tests passed", log.messages[6]);
            }
        }

        [Fact]
        public void ListExtensions_QueryLikeLinq()
        {
            List<int> numbers = new List<int> { 1, 2, 3, 4 };
            // Sum returns a double even for int elements, hence 10.0.
            Assert.Equal(10.0, numbers.Sum(n => n));
            Assert.Equal(new List<int> { 2, 4 }, numbers.Where(n => n % 2 == 0).ToList());
            Assert.Equal(new List<string> { "1", "2", "3", "4" }, numbers.Select(n => n.ToString()).ToList());
            Assert.Equal(3, numbers.FirstOrDefault(n => n > 2));
            Assert.Equal(4, numbers.LastOrDefault(n => n > 2));
            // A search with no match, like the empty list two lines down, yields the element
            // type's default, which is 0 for int.
            Assert.Equal(0, numbers.FirstOrDefault(n => n > 9));
            Assert.Equal(1, numbers.FirstOrDefault());
            Assert.Equal(0, new List<int>().FirstOrDefault());
            Assert.True(numbers.Any(n => n == 3));
            Assert.False(numbers.All(n => n < 4));
            Assert.True(numbers.IsUnique(n => n));
            // IsUnique compares the keys returned by the selector; n % 2 maps both 1 and 3 to 1,
            // so the list is not unique by that key.
            Assert.False(numbers.IsUnique(n => n % 2));
        }

        [Fact]
        public void NameHash_ComparesByHashId()
        {
            // Equality and the hash depend only on m_HashID: a and b share 5 and compare equal, c
            // has 6, and comparing with a string gives false rather than an error.
            NameHash a = new NameHash { m_HashID = 5 };
            NameHash b = new NameHash { m_HashID = 5 };
            NameHash c = new NameHash { m_HashID = 6 };
            Assert.True(a == b && a != c);
            Assert.True(a.Equals(b) && a.Equals((object)c) == false && a.Equals("5") == false);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }

        [Fact]
        public void SerializationUtil_RoundTripsThroughBase64()
        {
            string encoded = SerializationUtil.ToEncodedString(new NameHash { m_HashID = 77 });
            // FromBase64String throws FormatException on malformed input, so this call alone
            // checks that the encoding is valid Base64.
            Convert.FromBase64String(encoded);
            Assert.Equal(77, SerializationUtil.FromEncodedString<NameHash>(encoded).m_HashID);
        }

        /// <summary>
        /// Subclass that fills m_Pallets directly with two known palettes, so the set's indexer can
        /// be checked.
        /// </summary>
        private sealed class TwoPalettes : PaletteSet
        {
            public TwoPalettes(Palette first, Palette second)
            {
                m_Pallets = new[] { first, second };
            }
        }

        [Fact]
        public void Palette_IndexesColorsAndSets()
        {
            Palette day = ScriptableObject.CreateInstance<Palette>();
            day.m_Colors = new[] { new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255) };
            Palette night = ScriptableObject.CreateInstance<Palette>();

            Assert.Equal(new Color32(0, 0, 255, 255), day[1]);
            // Index 2 is past the two colors, and the indexer is expected to throw the array's
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => day[2]);
            // The set's indexer is expected to return the very same palette instance, hence
            // Assert.Same.
            Assert.Same(night, new TwoPalettes(day, night)[1]);
        }

        [Fact]
        public void QuadNode_PutsABorderPointInExactlyOneChild()
        {
            // A 10 by 10 node is split into four 5 by 5 children, and child 3 is the quadrant that
            // starts at (5, 5).
            QuadNode node = new QuadNode { m_Rect = new Rect(0, 0, 10, 10) };
            node.Divide();

            Assert.Equal(new Rect(5, 5, 5, 5), node.m_Children[3].m_Rect);
            // The shared corner (5, 5) lies on the edge of all four children but counts only for
            // child 3, and (0, 0) counts only for child 0. So edges are inclusive at the minimum
            // and exclusive at the maximum, which is why (10, 5) on the parent's right edge falls
            // outside.
            Assert.Equal(new[] { false, false, false, true }, Array.ConvertAll(node.m_Children, c => c.Contains(new Vector2(5, 5))));
            Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(node.m_Children, c => c.Contains(new Vector2(0, 0))));
            Assert.False(node.Contains(new Vector2(10, 5)));
        }

        [Fact]
        public void Attributes_KeepTheirBoundsAndStyles()
        {
            // With one bound given, the maximum stays unbounded at float.MaxValue.
            Assert.Equal(float.MaxValue, new ClampAttribute(1f).maxValue);
            ClampAttribute clamp = new ClampAttribute(1f, 2f);
            Assert.Equal(new[] { 1f, 2f }, new[] { clamp.minValue, clamp.maxValue });

            // Each message attribute carries a fixed editor style chosen by its kind, and the
            // GUIContent overload keeps its content as given.
            Assert.Equal("CN Message", new InfoAttribute("i").m_Style.name);
            Assert.Equal("CN StatusWarn", new WarningAttribute("w").m_Style.name);
            ErrorAttribute error = new ErrorAttribute(new GUIContent("e"));
            Assert.Equal("CN StatusError", error.m_Style.name);
            Assert.Equal("e", error.m_Content.text);
        }
    }

    /// <summary>
    /// Compares floats within an absolute tolerance, for Assert.Equal on arrays where rounding
    /// rules out exact matches.
    /// </summary>
    internal sealed class FloatTolerance : IEqualityComparer<float>
    {
        private readonly float m_Tolerance;

        public FloatTolerance(float tolerance)
        {
            m_Tolerance = tolerance;
        }

        public bool Equals(float a, float b)
        {
            return Math.Abs(a - b) <= m_Tolerance;
        }

        public int GetHashCode(float value)
        {
            // A constant hash puts every value in one bucket, so only Equals decides; differing
            // hashes could otherwise split values that lie within tolerance.
            return 0;
        }
    }
}
