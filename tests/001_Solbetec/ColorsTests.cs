/*
 * Exercises the colour code of the p001 assembly through its public surface: a rotating palette,
 * settings classes that must survive cloning and XML, range and ramp colourizers, a colour code
 * lookup, bitmap rendering of value grids, and a band list that both colours values and draws a
 * legend. Helpers build a grey colourizer with blue below and red above its range, round-trip any
 * settings object through XmlSerializer, and make bands from a local struct whose address the
 * ColorBand constructor takes.
 */
extern alias p001;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using p001::Solbetec.Colors;
using Xunit;
using BitmapRenderer = p001::BitmapRenderer;
using ColorBand = p001::ColorBand;
using ColorBandList = p001::ColorBandList;
using ColorPalette = p001::ColorPalette;
using ColorRampMap = p001::ColorRampMap;
using NamedColorMapper = p001::NamedColorMapper;
using NativeBand = p001::cun.a;
using NativeRenderOptions = p001::NativeRenderOptions;
using RangeColorizer = p001::RangeColorizer;

namespace Tests.Colors
{
    public unsafe class ColorsTests
    {
        /// <summary>
        /// Blue and red mark values below and above the range, so tests can tell those cases apart
        /// from the grey ramp's own black and white ends.
        /// </summary>
        private static RangeColorizer Grey(double minimum, double maximum)
        {
            var grey = new RangeColorizer();
            grey.SetRange(minimum, maximum);
            grey.SetUnderflowColor(Color.Blue);
            grey.SetOverflowColor(Color.Red);
            return grey;
        }

        /// <summary>
        /// Serializes to a string and reads it back, so the copy holds only what XmlSerializer
        /// writes and reads, not the original object.
        /// </summary>
        private static T RoundTrip<T>(T settings)
        {
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, settings);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        /// <summary>
        /// The struct is a local, so its address is valid only during this call, while the bands
        /// made here are used after it returns.
        /// </summary>
        private static ColorBand Band(double lower, double upper, Color from, Color to)
        {
            var band = new NativeBand { Lower = lower, Upper = upper, LowerRed = from.R, LowerGreen = from.G, LowerBlue = from.B,
                UpperRed = to.R, UpperGreen = to.G, UpperBlue = to.B };
            return new ColorBand(&band);
        }

        [Fact]
        public void PaletteRotatesThroughDistinctColours()
        {
            // Taking Count colours from wherever the shared rotation stands must give 32 different
            // ones and then come back to the first, so the cycle has exactly Count entries and
            // index 32 is past the end.
            var colors = Enumerable.Range(0, ColorPalette.Count).Select(i => ColorPalette.GetNextColor()).ToList();
            Assert.Equal(32, colors.Distinct().Count());
            Assert.Equal(colors[0], ColorPalette.GetNextColor());
            Assert.Throws<ArgumentOutOfRangeException>(() => ColorPalette.GetColor(32));
        }

        [Fact]
        public void ColorizeSettingsSurviveXmlAndClone()
        {
            // Only the minimum, overflow colour and swap flag are set; the expected maximum of 100
            // and blue underflow are defaults, which must also come through Clone and XML.
            var settings = new ColorizeSettings { MinimumValue = 10, OverflowColor = Color.FromArgb(1, 2, 3), SwapColors = true };
            ColorizeSettings copy = RoundTrip(settings.Clone());
            Assert.Equal(10, copy.MinimumValue);
            Assert.Equal(100, copy.MaximumValue);
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), copy.OverflowColor.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), copy.UnderflowColor.ToArgb());
            Assert.True(copy.SwapColors);
        }

        [Fact]
        public void ReflectionSettingsSurviveXmlAndClone()
        {
            // Elevation 45 and colour intensity 100 are never set here, so the expected array
            // checks the defaults next to the two values given.
            ReflectionSettings copy = RoundTrip(new ReflectionSettings { LightAzimuth = 315, Exageration = 2 }.Clone());
            Assert.Equal(new[] { 315.0, 45, 2, 100 }, new[] { copy.LightAzimuth, copy.LightElevation, copy.Exageration, copy.ColorItensity });
        }

        [Fact]
        public void GreyScaleSpansTheRange()
        {
            RangeColorizer grey = Grey(0, 100);
            // On 0..100, 50 is halfway and the expected grey is 127, half of 255 rounded down;
            // just outside either end gives the helper's blue or red, and NaN gives transparent.
            Assert.Equal(Color.FromArgb(0, 0, 0), grey.GetColor(0));
            Assert.Equal(Color.FromArgb(127, 127, 127), grey.GetColor(50));
            Assert.Equal(Color.FromArgb(255, 255, 255), grey.GetColor(100));
            Assert.Equal(Color.Blue, grey.GetColor(-0.1));
            Assert.Equal(Color.Red, grey.GetColor(100.1));
            Assert.Equal(Color.Transparent, grey.GetColor(double.NaN));
            // A range of zero width must not fail: its single value gets the low end, black.
            Assert.Equal(Color.FromArgb(0, 0, 0), Grey(5, 5).GetColor(5));
        }

        [Fact]
        public void RampBlendsBetweenItsColours()
        {
            var ramp = new ColorRampMap(new[] { Color.Blue, Color.Red }, new[] { 0f, 1f });
            ramp.SetRange(0, 10);
            // Thresholds rather than exact values: blue must dominate at 0, red at 10, and the red
            // channel at 5 must sit near the middle.
            Assert.True(ramp.GetColor(0).B > 250 && ramp.GetColor(0).R < 5);
            Assert.True(ramp.GetColor(10).R > 250 && ramp.GetColor(10).B < 5);
            Assert.InRange(ramp.GetColor(5).R, 100, 155);
            // 11 lies above 0..10, and the colour expected there has alpha 0.
            Assert.Equal(0, ramp.GetColor(11).A);
            // Zero width again: the single value gets the first ramp colour, blue.
            ramp.SetRange(3, 3);
            Assert.True(ramp.GetColor(3).B > 250 && ramp.GetColor(3).R < 5);
            // One colour against two positions must be rejected.
            Assert.Throws<ArgumentException>(() => new ColorRampMap(new[] { Color.Blue }, new[] { 0f, 1f }));
        }

        [Fact]
        public void ColourCodesHaveNames()
        {
            Assert.Equal(Color.Black, NamedColorMapper.ToNamedColor(p001::ColorCode.a));
            Assert.Equal(Color.Red, NamedColorMapper.ToNamedColor(p001::ColorCode.m));
            Assert.Equal(Color.White, NamedColorMapper.ToNamedColor(p001::ColorCode.p));
            // The integer 16 cast to the code type is expected to give Color.Empty rather than an
            // exception.
            Assert.Equal(Color.Empty, NamedColorMapper.ToNamedColor((p001::ColorCode)16));
        }

        [Fact]
        public void GridRendersBottomUpWithTransparentGaps()
        {
            // Row 0 holds 0 and 100, row 1 holds NaN and 50; the image is drawn bottom-up, so row
            // 0 lands on pixel row 1 and the NaN cell at pixel (0,0) must be transparent.
            var values = new p001::ValueGrid<double>(new double[,] { { 0, 100 }, { double.NaN, 50 } });
            Bitmap colored = BitmapRenderer.RenderColored(values, Grey(0, 100), 1.0);
            Assert.Equal(new Size(2, 2), colored.Size);
            Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), colored.GetPixel(0, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), colored.GetPixel(1, 1).ToArgb());
            Assert.Equal(0, colored.GetPixel(0, 0).A);

            var shades = new p001::ValueGrid<double>(new double[,] { { 1, 1 }, { 1, 0.5 } });
            // Same values with shades: the 100 cell at shade 1 stays near white, while the 50
            // cell, grey 127, at shade 0.5 comes out near 63, hence the range 60..68.
            Bitmap shaded = BitmapRenderer.RenderShaded(values, shades, Grey(0, 100), 1.0, 100.0);
            Assert.InRange(shaded.GetPixel(1, 1).R, 250, 255);
            Assert.InRange(shaded.GetPixel(1, 0).R, 60, 68);
            // A factor of 2.0 and a null grid both make the renderer return null instead of a
            // bitmap.
            Assert.Null(BitmapRenderer.RenderColored(values, Grey(0, 100), 2.0));
            Assert.Null(BitmapRenderer.RenderColored(null, Grey(0, 100), 1.0));
        }

        [Fact]
        public void BandListStoresBandsAndColoursByThem()
        {
            // ColorBandList is IDisposable; the using block ends its life even when an assertion
            // fails.
            using (var bands = new ColorBandList())
            {
                bands.Add(Band(10, 20, Color.Lime, Color.Yellow));
                // Insert at 0 puts the 0..10 band first, giving the lower bounds 0, 10, 30 checked
                // below.
                bands.Insert(0, Band(0, 10, Color.Blue, Color.Cyan));
                bands.Add(Band(30, 40, Color.Red, Color.Red));
                bands.SetRange(0, 40);
                bands.SetBelowColor(Color.Black);
                bands.SetAboveColor(Color.White);
                Assert.Equal(new[] { 0.0, 10, 30 }, bands.Select(b => b.Lower));
                // 5 is halfway through 0..10 from blue (0,0,255) to cyan (0,255,255), so green is
                // 127; 20 is the top of 10..20 and gives its upper colour, yellow; 25 falls in the
                // gap between 20 and 30 and gives transparent.
                Assert.Equal(Color.FromArgb(0, 127, 255), bands.GetColor(5));
                Assert.Equal(Color.FromArgb(255, 255, 0), bands.GetColor(20));
                Assert.Equal(Color.Transparent, bands.GetColor(25));
                Assert.Equal(Color.Black, bands.GetColor(-1));
                Assert.Equal(Color.White, bands.GetColor(41));

                // The probing bands are fresh objects, so IndexOf and Remove must match by bounds
                // and colours, not by reference; a different upper colour does not match.
                Assert.Equal(1, bands.IndexOf(Band(10, 20, Color.Lime, Color.Yellow)));
                Assert.False(bands.Remove(Band(10, 20, Color.Lime, Color.Red)));
                Assert.True(bands.Remove(Band(10, 20, Color.Lime, Color.Yellow)));
                // After the removal the list holds 0..10 and 30..40; this replaces the second, and
                // removing the first leaves only 20..40.
                bands[1] = Band(20, 40, Color.Green, Color.Green);
                bands.RemoveAt(0);
                Assert.Equal(20, Assert.Single(bands).Lower);
                // With one band left, inserting at 2 is beyond the end and reading index 1 is out
                // of range.
                Assert.Throws<ArgumentOutOfRangeException>(() => bands.Insert(2, Band(0, 1, Color.Red, Color.Red)));
                Assert.Throws<ArgumentOutOfRangeException>(() => bands[1]);
                bands.Clear();
                Assert.Empty(bands);
            }
        }

        [Fact]
        public void LegendDrawsBandsOverTheRenderOptionsBackground()
        {
            var options = new NativeRenderOptions();
            // A fresh options object starts at 40 by 300 with a black background.
            Assert.Equal(new Size(40, 300), options.ImageSize);
            Assert.Equal(Color.Black.ToArgb(), options.BackgroundColor.ToArgb());
            options.ImageSize = new Size(10, 40);
            options.BackgroundColor = Color.White;
            using (var bands = new ColorBandList { RenderOptions = options })
            using (var bitmap = new Bitmap(10, 40))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // An empty list draws nothing and reports false.
                Assert.False(bands.Draw(graphics, new Rectangle(0, 0, 10, 40)));
                bands.Add(Band(0, 1, Color.Blue, Color.Blue));
                bands.Add(Band(1, 2, Color.Red, Color.Red));
                // Two bands in a 10 by 20 rectangle: red, the higher band, is expected near the
                // top at y 2 and blue near the bottom at y 17, while y 30 lies below the rectangle
                // and stays transparent as a new bitmap starts.
                Assert.True(bands.Draw(graphics, new Rectangle(0, 0, 10, 20)));
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(5, 2).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(5, 17).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(5, 30).A);
            }
            // After Dispose the options report the default size again, not the 10 by 40 set
            // earlier.
            options.Dispose();
            Assert.Equal(new Size(40, 300), options.ImageSize);
        }
    }
}
