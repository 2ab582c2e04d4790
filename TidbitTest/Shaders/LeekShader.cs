/*
 * Shows a still picture with a few lettered cells on top. The constructor loads the image once,
 * scales it to width by height and dithers every cell into a cached frame. It then overwrites
 * fixed cells with characters. Process returns the cached cell at the requested coordinates,
 * ignoring the incoming pixel and the time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    // The logo from Leek.
    class LeekShader : Shader
    {
        /// <summary>
        /// Built once in the constructor and only read afterwards.
        /// </summary>
        private Frame logoFrame;

        public LeekShader(string path, int width, int height)
        {
            this.logoFrame = new Frame(width, height);

            // The Bitmap constructor rescales the source to the target size, so each bitmap pixel
            // maps to one cell.
            using (Image source = Image.FromFile(path))
            using (Bitmap logo = new Bitmap(source, width, height))
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        Color p = logo.GetPixel(x, y);
                        this.logoFrame[x, y] = ColorMapping.GetDitheredPixel(p);
                    }
                }
            }

            // Fixed coordinates need width above 37 and height above 16. Each letter pair sits two
            // columns right and one row down from the previous pair, black on white.
            this.logoFrame[32, 9] = new Pixel()
            {
                Character = 'M',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };
            this.logoFrame[33, 9] = new Pixel()
            {
                Character = 'E',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };

            this.logoFrame[34, 10] = new Pixel()
            {
                Character = 'M',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };
            this.logoFrame[35, 10] = new Pixel()
            {
                Character = 'O',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };

            this.logoFrame[36, 11] = new Pixel()
            {
                Character = 'R',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };
            this.logoFrame[37, 11] = new Pixel()
            {
                Character = 'Y',
                Background = ConsoleColor.White,
                Foreground = ConsoleColor.Black
            };

            // This four-letter row uses the inverse colors, white on black.
            this.logoFrame[20, 16] = new Pixel()
            {
                Character = 'L',
                Background = ConsoleColor.Black,
                Foreground = ConsoleColor.White
            };
            this.logoFrame[21, 16] = new Pixel()
            {
                Character = 'E',
                Background = ConsoleColor.Black,
                Foreground = ConsoleColor.White
            };
            this.logoFrame[22, 16] = new Pixel()
            {
                Character = 'E',
                Background = ConsoleColor.Black,
                Foreground = ConsoleColor.White
            };
            this.logoFrame[23, 16] = new Pixel()
            {
                Character = 'K',
                Background = ConsoleColor.Black,
                Foreground = ConsoleColor.White
            };

        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // x and y must lie inside the width and height given to the constructor.
            return this.logoFrame[x, y];
        }
    }
}
