/*
 * Checks colour mapping in both directions: a colour becomes a dithered console Pixel and a Pixel
 * becomes a colour again, and a whole Frame goes out to a bitmap and back. The tests share no
 * state and can run in any order.
 */
using System;
using System.Drawing;
using Xunit;

namespace Tidbit.Tests
{
    public class ColorMappingTests
    {
        [Fact]
        public void ExactConsoleColourIsASpaceOnThatBackgroundAndComesBack()
        {
            var pixel = ColorMapping.GetDitheredPixel(ConsoleColor.Red.GetColor());

            Assert.Equal(' ', pixel.Character);
            Assert.Equal(ConsoleColor.Red, pixel.Background);
            Assert.Equal(Color.FromArgb(255, 0, 0), ColorMapping.GetPixelColor(pixel));
        }

        [Fact]
        public void ColourBetweenTwoConsoleColoursBecomesAShade()
        {
            // A third of the way from black to green.
            var pixel = ColorMapping.GetDitheredPixel(Color.FromArgb(0, 85, 0));

            // 85 is a third of 255, so the lightest shade is expected: a black background with
            // green showing through as the foreground.
            Assert.Equal('░', pixel.Character);
            Assert.Equal(ConsoleColor.Black, pixel.Background);
            Assert.Equal(ConsoleColor.Green, pixel.Foreground);
        }

        [Fact]
        public void SafeFromRgbClampsAndTurnsNaNIntoZero()
        {
            // Each channel is expected clamped to 0..255, with NaN read as 0: 300.5 gives 255, -4
            // gives 0 and NaN gives 0.
            Assert.Equal(Color.FromArgb(255, 0, 0), ColorMapping.SafeFromRgb(300.5, -4, double.NaN));
        }

        [Fact]
        public void FrameSurvivesToBitmapAndApplyBitmap()
        {
            var frame = new Frame(3, 2);
            frame[0, 0] = new Pixel { Character = ' ', Background = ConsoleColor.Red };
            frame[1, 0] = new Pixel { Character = '░', Background = ConsoleColor.Black, Foreground = ConsoleColor.Green };
            frame[2, 1] = new Pixel { Character = ' ', Background = ConsoleColor.White };
            frame[0, 1] = new Pixel { Character = ' ', Background = ConsoleColor.Black };
            // Three cells share one black pixel, so the round trip is tested with repeated values
            // as well as distinct ones.
            frame[1, 1] = frame[0, 1];
            frame[2, 0] = frame[0, 1];

            var copy = new Frame(3, 2);
            copy.ApplyBitmap(frame.ToBitmap());

            // All six cells are compared, including the repeated black ones, so any shift or swap
            // of cells in the round trip fails here.
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 2; y++)
                    Assert.Equal(frame[x, y], copy[x, y]);
        }
    }
}
