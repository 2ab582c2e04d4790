/*
 * Blends the output of one shader into another over a time window, using a linear opacity clamped
 * between 0 and 1. The frame-level Process first lets both child shaders process copies of the
 * frame. Then, for each cell, it runs both per-cell Process methods on the original pixel,
 * averages their colors by opacity, and dithers the result. Text from the second shader is kept on
 * top. The per-cell Process throws, so this shader works only through its frame overload.
 */
using System;
using System.Drawing;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class FadeInShader : Shader
    {
        IShader s1;
        IShader s2;
        TimeSpan fadeStart;
        TimeSpan fadeEnd;
        public FadeInShader(IShader s1, IShader s2, double fadeStart, double fadeEnd)
        {
            this.s1 = s1;
            this.s2 = s2;
            this.fadeStart = TimeSpan.FromSeconds(fadeStart);
            this.fadeEnd = TimeSpan.FromSeconds(fadeEnd);
        }

        /// <summary>
        /// Without a first shader, the blend starts from the frame's existing pixels, which
        /// EmptyShader passes through unchanged.
        /// </summary>
        public FadeInShader(IShader s2, double fadeStart, double fadeEnd)
        {
            this.s1 = new EmptyShader();
            this.s2 = s2;
            this.fadeStart = TimeSpan.FromSeconds(fadeStart);
            this.fadeEnd = TimeSpan.FromSeconds(fadeEnd);
        }

        public override Frame Process(Frame frame, TimeSpan time)
        {
            // For example, fadeStart 0, fadeEnd 0.5 and time 0.2 give 0.4. Times before the start
            // clamp to 0, and times after the end clamp to 1.
            double opacity = (time.TotalSeconds - fadeStart.TotalSeconds) / (fadeEnd.TotalSeconds - fadeStart.TotalSeconds);
            opacity = Math.Min(1, opacity);
            opacity = Math.Max(0, opacity);
            // The children process copies, so any per-frame state they keep is advanced while this
            // frame's cells, which are read below, stay untouched.
            s1.Process(frame.Copy(), time);
            s2.Process(frame.Copy(), time);
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {
                    // Both children read the same original pixel, so s2 never sees the output of
                    // s1.
                    var orig = frame[x, y];
                    var p1 = s1.Process(orig, x, y, time);
                    var p2 = s2.Process(orig, x, y, time);
                    Color c1 = ColorMapping.GetPixelColor(p1);
                    Color c2 = ColorMapping.GetPixelColor(p2);
                    Pixel final = ColorMapping.GetDitheredPixel(ColorMapping.GetAverage(c1, c2, opacity));
                    // When s2 yields text, its character and foreground replace the blended cell,
                    // so the text shows at full strength at any opacity.
                    if (p2.IsText())
                    {
                        final.Character = p2.Character;
                        final.Foreground = p2.Foreground;
                    }
                    frame[x, y] = final;
                }
            }
            return frame;
        }
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // Per-cell use throws; only the frame overload is supported.
            throw new NotSupportedException();
        }
    }
}
