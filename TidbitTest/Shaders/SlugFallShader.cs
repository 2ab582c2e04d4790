/*
 * Fills the screen with a red and blue tangent pattern driven by time and cell position. A
 * darkened region follows a cosine wave in time and row. The incoming pixel is ignored.
 */
using System;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class SlugFallShader : Shader
    {
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {

            int i = x - 40;
            int j = y - 28;
            double w = j;
            double h = i;
            w /= 1;
            h /= 1;
            double t = time.TotalSeconds * 5;
            // dd darkens a cell only where the cosine term exceeds 10 × (x − 30). At the cosine's
            // peak of 100, that covers columns left of 40.
            double dd = Math.Max(0, -Math.Cos((t + w) / 10) * 100 - 10 * (h + 10)) * 2;
            double r = Math.Tan(t + h * w * 0.01) * 100 + 100 - dd;
            double g = 0;
            double b = 50;
            return ColorMapping.GetDitheredPixel(ColorMapping.SafeFromRgb(r, g, b));
        }
    }
}
