/*
 * Shaders transform a Frame for a given time offset. The base Shader calls Progress once, then
 * replaces every cell in place with the per-pixel Process result and returns the same frame.
 */
using System;
using System.Drawing.Drawing2D;

namespace Tidbit
{
    public interface IShader
    {
        Frame Process(Frame frame, TimeSpan time);
        Frame Progress(Frame frame, TimeSpan time);
        Pixel Process(Pixel pixel, int x, int y, TimeSpan time);
    }

    public abstract class Shader : IShader
    {
        public abstract Pixel Process(Pixel pixel, int x, int y, TimeSpan time);
        public virtual Frame Process(Frame frame, TimeSpan time)
        {
            // The returned frame is ignored, so an override can only act by changing the frame
            // passed in, or its own state, before the per-pixel pass.
            Progress(frame, time);
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {
                    frame[x, y] = Process(frame[x, y], x, y, time);
                }
            }
            return frame;
        }
        public virtual Frame Progress(Frame frame, TimeSpan time)
        {
            return frame;
        }
    }
}
