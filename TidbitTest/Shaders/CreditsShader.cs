/*
 * Scrolls a line of white text rightward along a given row with a wavy vertical offset. It writes
 * characters only into the cells the text covers and passes every other pixel through unchanged.
 */
using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    class CreditsShader : Shader
    {
        string text;
        int textX;
        int textY;
        public CreditsShader(string text, int textX,int textY)
        {
            this.text = text;
            this.textX = textX;
            this.textY = textY;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // speed counts tenths of a second, so the text's first character sits at column textX
            // + speed. That moves it one column right every 100 ms, and with textX = -30 it enters
            // from off-screen.
            double speed = time.TotalMilliseconds / 100;
            x -= (int)speed;
            int nx = x - textX;
            // nx / 4 is integer division, so the wave moves in steps of four characters.
            // Truncating the scaled cosine gives a row shift between -2 and 2.
            y -= (int)(Math.Cos(nx / 4 + speed / 2 - textX) * 2);
            if (y == textY && nx >= 0 && nx < text.Length)
            {
                pixel.Character = text[nx];
                pixel.Foreground  = ConsoleColor.White;
            }

            return pixel;
        }


    }
}
