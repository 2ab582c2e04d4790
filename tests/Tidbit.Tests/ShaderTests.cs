/*
 * Checks shader behaviour one shader at a time, using small frames at fixed times. Shader.Process
 * on a frame is expected to call Progress first and then the per-pixel Process for each cell,
 * which StepShader exposes through a field it changes. Helpers build filled frames and read a
 * row's characters as a string. Red and Blue are the reference pixels, and PictureTests reuses
 * them.
 */
using System;
using System.Drawing;
using System.Linq;
using TidbitTest.Shaders;
using Xunit;

namespace Tidbit.Tests
{
    public class ShaderTests
    {
        internal static readonly Pixel Red = new Pixel { Character = ' ', Background = ConsoleColor.Red };
        internal static readonly Pixel Blue = new Pixel { Character = ' ', Background = ConsoleColor.Blue };

        static Frame Filled(int width, int height, Pixel pixel)
        {
            var frame = new Frame(width, height);
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    frame[x, y] = pixel;
            return frame;
        }

        /// <summary>
        /// Joins the characters of row y, left to right, so text drawn by a shader can be searched
        /// with Contains.
        /// </summary>
        static string Row(Frame frame, int y) =>
            new string(Enumerable.Range(0, frame.Width).Select(x => frame[x, y].Character).ToArray());

        // Draws the letter its Progress last chose.
        class StepShader : Shader
        {
            /// <summary>
            /// Starts as 'a' and becomes 'b' only in Progress, so a row of 'b' proves that Progress
            /// ran before the pixels were drawn.
            /// </summary>
            char letter = 'a';
            public override Frame Progress(Frame frame, TimeSpan time)
            {
                letter = 'b';
                return frame;
            }
            public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
            {
                pixel.Character = letter;
                return pixel;
            }
        }

        [Fact]
        public void ProcessRunsProgressBeforeThePixels()
        {
            var frame = new StepShader().Process(new Frame(2, 2), TimeSpan.Zero);

            Assert.Equal("bb", Row(frame, 1));
        }

        [Fact]
        public void FadeInGoesFromTheFirstShaderToTheSecondAndKeepsItsText()
        {
            var credits = new CreditsShader("QUIB", 0, 3);
            var fade = new FadeInShader(new FillShader(Color.Red), credits, 1, 2);

            // The times 0.5 s and 2.5 s fall either side of the 1 and 2 given to the fade. Before,
            // the red fill is expected. After, the input frame's blue shows where the credits draw
            // no text. QUIB must appear in some row both times.
            var before = fade.Process(Filled(40, 8, Blue), TimeSpan.FromSeconds(0.5));
            Assert.Equal(Red, before[39, 0]);
            Assert.Contains(Enumerable.Range(0, 8), y => Row(before, y).Contains("QUIB"));

            var after = fade.Process(Filled(40, 8, Blue), TimeSpan.FromSeconds(2.5));
            Assert.Equal(Blue, after[0, 0]);
            Assert.Contains(Enumerable.Range(0, 8), y => Row(after, y).Contains("QUIB"));
        }

        [Fact]
        public void SwipeInPutsItsSeamAtPercentageTimesDisplayWidth()
        {
            var swipe = new SwipeInShader(new FillShader(Color.Red), new FillShader(Color.Blue), 0, 1, 40);

            // At 0.5 s the seam is at 0.5 × 40 = column 20. Column 19 is expected to show the
            // second shader's blue, column 21 the first shader's red, and column 20 neither.
            var frame = swipe.Process(new Frame(40, 1), TimeSpan.FromSeconds(0.5));

            Assert.Equal(Blue, frame[19, 0]);
            Assert.NotEqual(Blue, frame[20, 0]);
            Assert.NotEqual(Red, frame[20, 0]);
            Assert.Equal(Red, frame[21, 0]);
        }

        [Fact]
        public void OpacityMixesBySecondShadersWeight()
        {
            var opacity = new OpacityShader(new FillShader(Color.Black), new FillShader(Color.White), 0.25);

            var color = ColorMapping.GetPixelColor(opacity.Process(new Frame(1, 1), TimeSpan.Zero)[0, 0]);

            // A 0.25 weight of white over black gives about 0.25 × 255 ≈ 64 red. The 50–80 range
            // allows for the dithering on the way back to a colour.
            Assert.InRange(color.R, 50, 80);
        }

        [Fact]
        public void DoubleResDrawsHalfBlocksInTheBarsColour()
        {
            // After 0.1 s the bars reach 7 columns in from each side.
            var frame = new DoubleResShader().Process(new Frame(80, 2), TimeSpan.FromSeconds(0.1));

            // The outer columns of the top and bottom rows lie inside the bars, so both colours
            // are expected to be the bar grey.
            foreach (var cell in new[] { frame[0, 0], frame[79, 1] })
            {
                Assert.Equal('▀', cell.Character);
                Assert.Equal(ConsoleColor.DarkGray, cell.Foreground);
                Assert.Equal(ConsoleColor.DarkGray, cell.Background);
            }
            // Column 40 is outside the bars, so the half block stays but the background is
            // expected to be black.
            Assert.Equal('▀', frame[40, 0].Character);
            Assert.Equal(ConsoleColor.Black, frame[40, 0].Background);
        }

        [Fact]
        public void TextSpamStopsAddingTextsAt300()
        {
            var spam = new TextSpamShader("SPAM");

            // At 1 s the growth target is 10^5 texts.
            spam.Process(new Frame(1, 1), TimeSpan.FromSeconds(1));

            // The field is private, so it is read through reflection. The test fails if the field
            // is renamed or stops being a collection.
            var texts = (System.Collections.ICollection)typeof(TextSpamShader)
                .GetField("texts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(spam);
            Assert.Equal(300, texts.Count);
        }
    }
}
