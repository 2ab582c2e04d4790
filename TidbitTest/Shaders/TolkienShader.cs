/*
 * Shows a still picture. The constructor loads the image once, scales it to width by height and
 * dithers every cell into a cached frame. Process returns the cached cell at the requested
 * coordinates, ignoring the incoming pixel and the time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Tidbit;

namespace TidbitTest.Shaders
{
    class TolkienShader : Shader
    {
        private Frame logoFrame;

        public TolkienShader(string path, int width, int height)
        {
            this.logoFrame = new Frame(width, height);

            // The nested using blocks dispose both the source and the scaled bitmap once copied.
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
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            return this.logoFrame[x, y];
        }
    }
}
