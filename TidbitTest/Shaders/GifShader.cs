using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    /// <summary>
    /// Uses a gif to display a moving picture.
    /// </summary>
    class GifShader : Shader
    {
        private Frame[] frames;
        private int fps;

        public GifShader(string path, int fps, int width, int height)
        {
            // Color mapping is set up before any frame is converted.
            ColorMapping.Initialize();

            this.fps = fps;

            var loadedFrames = new List<Frame>();

            var sourceImage = Image.FromFile(path);

            // Only the first frame dimension is used; for a gif this is the time dimension.
            FrameDimension frameDimension = new FrameDimension(sourceImage.FrameDimensionsList[0]);

            // Gets the number of pages (frames) in the current selected dimension.
            int frameNum = sourceImage.GetFrameCount(frameDimension);


            for (int i = 0; i < frameNum; i++)
            {
                // Specifies the active page (frame) of this Image.
                sourceImage.SelectActiveFrame(frameDimension, i);

                // Every frame is scaled to the display size so it can be read cell by cell.
                using (Bitmap image = new Bitmap(sourceImage, width, height))
                {
                    // Make space for the frame.
                    var f = new Frame(width, height);

                    // Convert the bitmap to a frame of cool colorful pixels, then store it.
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            Color p = image.GetPixel(x, y);
                            f[x, y] = ColorMapping.GetDitheredPixel(p);
                        }
                    }

                    loadedFrames.Add(f);
                }
            }

            sourceImage.Dispose();
            this.frames = loadedFrames.ToArray();
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            var frame = this.frames[(int)(time.TotalSeconds * fps) % frames.Length];
            return frame[x, y];
        }
    }
}
