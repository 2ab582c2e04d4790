/*
 * Blends two shaders by a fixed weight. The frame pass advances both children, then runs the base
 * per-pixel pass. That pass clamps the weight, converts each child's result to a color, averages
 * them and dithers the result back into a cell.
 */
using System;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class OpacityShader : Shader
    {
        private IShader s1;
        private IShader s2;
        private double s2Opacity;

        public OpacityShader(IShader s1, IShader s2, double s2Opacity)
        {
            this.s1 = s1;
            this.s2 = s2;
            this.s2Opacity = s2Opacity;
        }

        public override Frame Process(Frame frame, TimeSpan time)
        {
            // Both children advance before any pixel is blended, so their per-pixel output
            // reflects this frame.
            this.s1.Progress(frame, time);
            this.s2.Progress(frame, time);

            return base.Process(frame, time);
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // Out-of-range weights are clamped, so 1.5 acts as 1.
            var op = s2Opacity;
            op = Math.Min(1, op);
            op = Math.Max(0, op);

            var pixel1 = s1.Process(pixel, x, y, time);

            var pixel2 = s2.Process(pixel, x, y, time);

            var firstColor = ColorMapping.GetPixelColor(pixel1);

            var secondColor = ColorMapping.GetPixelColor(pixel2);

            var blend = ColorMapping.GetAverage(firstColor, secondColor, op);

            return ColorMapping.GetDitheredPixel(blend);
        }
    }
}
