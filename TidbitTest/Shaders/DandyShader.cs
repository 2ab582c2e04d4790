/*
 * Overlays a moving tangent and cosine pattern on whatever the frame already holds, brightening
 * each cell and adjusting its red and blue. The frame-level Process calls the per-cell Process
 * with coordinates multiplied by a scale factor. It then calls Progress, which enlarges that
 * factor once enough time has passed, so the pattern's coordinates stretch further over time.
 */
using System;
using System.Drawing;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class DandyShader : Shader
    {
        private double speed;
        /// <summary>
        /// Scale factor applied to cell coordinates; it starts at 100 and Progress multiplies it on
        /// each frame call.
        /// </summary>
        private double scale = 100;
        public DandyShader(double speed = 1)
        {
            this.speed = speed;
        }

        public override Frame Process(Frame frame, TimeSpan time)
        {
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {
                    Pixel pixel = frame[x, y];
                    // Coordinates are scaled before the per-cell call, so at scale 100 the cell
                    // (1, 2) is evaluated as (100, 200).
                    pixel = Process(pixel, (int)(x * scale), (int)(y * scale), time);
                    frame[x, y] = pixel;
                }
            }
            frame = Progress(frame, time);
            return frame;
        }

        public override Frame Progress(Frame frame, TimeSpan time)
        {
            // Growth begins once t passes 50, which at speed 1 is after 25 seconds. At 35 seconds
            // t is 70, so each call multiplies scale by 1.000002. Because growth happens per call,
            // its rate depends on the frame rate.
            double t = Math.Pow(time.TotalSeconds, speed) * 2;
            scale *= 1 + (Math.Max(50, t) - 50) * 0.0000001;
            return frame;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            double t = Math.Pow(time.TotalSeconds, speed) * 2;
            double nx = x;
            double ny = y;
            Color color = ColorMapping.GetPixelColor(pixel);
            double r = color.R;
            double g = color.G;
            double b = color.B;
            r += 50;
            g += 50;
            b += 50;
            // Moves the origin to about column 40 and 17 rows above the top, in scaled units.
            nx -= (int)(40 * scale);
            ny += 17 * scale;
            // The red term fades out: it is multiplied by 1 / (max(70, t) - 69), which is 1 up to
            // t = 70 and 0.5 at t = 71, and it is skipped entirely from t = 90.
            if (t < 90)
                r += Math.Tan(nx / (ny + 0.1) + t) * Math.Cos(ny) * 100 * (1d / (Math.Max(70, t) - 69));
            b -= Math.Tan(nx / (ny - 13 * scale + 0.1) + t) * Math.Cos(ny) * 30;

            return ColorMapping.GetDitheredPixel(ColorMapping.SafeFromRgb(r, g, b));
        }
    }
}
