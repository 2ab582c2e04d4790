using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    /// <summary>
    /// This shader makes a lil' open circle that grows and shrinks.
    /// </summary>
    class TestBallinShader : Shader
    {
        double xPos = 40;
        double yPos = 12.5;

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // A 2.5 s head start sets the ring's phase at time zero.
            time += TimeSpan.FromSeconds(2.5);

            // distance squared
            double distSqr = (x - xPos) * (x - xPos) * 0.5 + (y - yPos) * (y - yPos);

            // angle around the screen.
            double angle = Math.Atan2(x - xPos, y - yPos);
            // radius sine.
            double radius = -Math.Sin(time.TotalSeconds * 1.2) * 500;

            // If outside the pulse, carve out the background.
            if (distSqr > radius + Math.Sin(Math.Cos(time.TotalSeconds / 2) * 3 * angle) * 100)
            {
                pixel.Background = ConsoleColor.Black;
            }
            return pixel;
        }
    }
}
