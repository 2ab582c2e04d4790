/*
 * Checks the picture-based shaders against known images. One is a GIF in the test output folder,
 * and the other is a PNG written to the temp folder with a red left half and a blue right half.
 * Each test runs a shader at a fixed time and compares chosen cells with the pure red and blue
 * space pixels shared from ShaderTests.
 */
using System;
using System.Drawing;
using System.IO;
using TidbitTest.Shaders;
using Xunit;

namespace Tidbit.Tests
{
    public class PictureTests
    {
        static readonly Pixel Red = ShaderTests.Red, Blue = ShaderTests.Blue;

        // A picture whose left half is red and right half blue.
        static string HalvesPicture()
        {
            // Every call overwrites the same temp path with the same 160×50 picture.
            var path = Path.Combine(Path.GetTempPath(), "tidbit-halves.png");
            using (var bmp = new Bitmap(160, 50))
            {
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        bmp.SetPixel(x, y, x < bmp.Width / 2 ? Color.Red : Color.Blue);
                bmp.Save(path);
            }
            return path;
        }

        [Fact]
        public void GifShowsTheSecondFrameAtOneOverFps()
        {
            // The test treats 2 as the frame rate, so the second GIF frame is expected from 1/2 =
            // 0.5 s. At 0 s the first frame is expected.
            var gif = new GifShader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "two-frames.gif"), 2, 8, 4);

            Assert.Equal(Red, gif.Process(new Pixel(), 7, 3, TimeSpan.Zero));
            Assert.Equal(Blue, gif.Process(new Pixel(), 7, 3, TimeSpan.FromSeconds(0.5)));
        }

        [Fact]
        public void TolkienShowsThePictureScaledToTheFrame()
        {
            var frame = new TolkienShader(HalvesPicture(), 8, 2).Process(new Frame(8, 2), TimeSpan.Zero);

            // The 160-pixel width is scaled to 8 columns, so columns 0–3 come from the red half
            // and 4–7 from the blue half.
            Assert.Equal(Red, frame[0, 0]);
            Assert.Equal(Red, frame[2, 1]);
            Assert.Equal(Blue, frame[5, 0]);
            Assert.Equal(Blue, frame[7, 1]);
        }

        [Fact]
        public void LeekWritesItsLettersOverThePicture()
        {
            var frame = new LeekShader(HalvesPicture(), 80, 25).Process(new Frame(80, 25), TimeSpan.Zero);

            Assert.Equal(Red, frame[0, 0]);
            Assert.Equal("LEEK", new string(new[] { frame[20, 16].Character, frame[21, 16].Character, frame[22, 16].Character, frame[23, 16].Character }));
            Assert.Equal(new Pixel { Character = 'M', Background = ConsoleColor.White, Foreground = ConsoleColor.Black }, frame[32, 9]);
        }
    }
}
