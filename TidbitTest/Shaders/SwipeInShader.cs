/*
 * Swipes from s1 to s2 with a vertical edge moving rightward between swipeStart and swipeEnd.
 * Columns left of the edge show s2 and columns right of it show s1. The edge column shows an equal
 * blend of both.
 */
using System;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class SwipeInShader : Shader
    {
        private IShader s1;
        private IShader s2;

        private TimeSpan swipeStart;
        private TimeSpan swipeEnd;

        private int displayWidth;

        public SwipeInShader(IShader s1, IShader s2, double swipeStart, double swipeEnd, int displayWidth)
        {
            this.s1 = s1;
            this.s2 = s2;

            this.swipeStart = TimeSpan.FromSeconds(swipeStart);
            this.swipeEnd = TimeSpan.FromSeconds(swipeEnd);

            this.displayWidth = displayWidth;
        }

        /// <summary>
        /// Basically useful when your first shader is just some cool intro.
        /// </summary>
        public SwipeInShader(IShader s2, double swipeStart, double swipeEnd, int displayWidth)
        {
            // s1 is set to a new EmptyShader.
            this.s1 = new EmptyShader();
            this.s2 = s2;

            this.swipeStart = TimeSpan.FromSeconds(swipeStart);
            this.swipeEnd = TimeSpan.FromSeconds(swipeEnd);

            this.displayWidth = displayWidth;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // Maps time onto the swipe: start 2 s, end 4 s and time 3 s give 0.5. With a width of
            // 80 the edge then sits at column 40.
            var percentage = (time.TotalSeconds - swipeStart.TotalSeconds) / (swipeEnd.TotalSeconds - swipeStart.TotalSeconds);

            // Fix percentage range
            percentage = Math.Min(1, percentage);
            percentage = Math.Max(0, percentage);

            // Check for if we're not actually swiping
            if (percentage == 0)
            {
                // Clamping makes every time before the start 0 and every time after the end 1, so
                // only one shader is shown.
                return s1.Process(pixel, x, y, time);
            }
            else if (percentage == 1)
            {
                return s2.Process(pixel, x, y, time);
            }

            // Truncation places the edge on a whole column.
            int swipe = (int)(percentage * displayWidth);

            // Columns the edge has not yet reached keep showing s1.
            if (x > swipe)
            {
                return this.s1.Process(pixel, x, y, time);
            }
            else if (x == swipe)
            {
                var pixel1 = s1.Process(pixel, x, y, time);

                var pixel2 = s2.Process(pixel, x, y, time);

                var firstColor = ColorMapping.GetPixelColor(pixel1);

                var secondColor = ColorMapping.GetPixelColor(pixel2);

                // The edge column weighs both shaders equally.
                var blend = ColorMapping.GetAverage(firstColor, secondColor, 1.0 / 2.0);

                return ColorMapping.GetDitheredPixel(blend);
                
            }

            return s2.Process(pixel, x, y, time);
        }
    }
}
