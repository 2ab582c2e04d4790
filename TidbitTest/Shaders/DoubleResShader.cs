/*
 * Doubles vertical resolution by splitting each cell into two half-cells drawn with an upper-half
 * block glyph. The frame pass walks twice as many rows and asks the per-pixel pass for each
 * half-cell's background color. It then writes that color into the shared cell. The per-pixel pass
 * grays columns that close in from both sides as time passes.
 */
using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    class DoubleResShader : Shader
    {
        public override Frame Process(Frame frame, TimeSpan time)
        {
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height * 2; y += 1)
                {
                    Pixel target = frame[x, y / 2];
                    ConsoleColor color = Process(target, x, y, time).Background;
                    // Even rows set the foreground (top half of the glyph), odd rows the
                    // background (bottom).
                    bool onTop = y % 2 == 0;

                    target.Character = '▀';
                    if (onTop)
                    {
                        target.Foreground = color;
                    }
                    else
                    {
                        target.Background = color;
                    }
                    frame[x, y / 2] = target;

                }
            }

            return frame;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            var edgeDist = time.TotalSeconds * 70;

            // At 0.1 s edgeDist is 7, so columns 0–6 and 73–79 turn gray; the right edge assumes
            // an 80-column screen.
            if (x < edgeDist || x > 80 - edgeDist - 1)
            {
                pixel.Background = ConsoleColor.DarkGray;
            }

            return pixel;
        }
    }
}
