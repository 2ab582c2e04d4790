/*
 * Draws a red, time-warped band pattern with a ball that bounces and travels leftward across it.
 * Progress moves the ball once per call, using simple gravity and the time elapsed since the
 * previous call. Process then colors each cell from that shared ball state, so the ball moves only
 * when Progress is called.
 */
using System;
using System.Drawing;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class BarrelBallShader : Shader
    {

        /// <summary>
        /// Time of the previous Progress call; the first call measures from zero.
        /// </summary>
        TimeSpan lastUpdate = TimeSpan.Zero;
        Ball ball = new Ball();
        private class Ball
        {
            public double yVel = 0;
            public double x = 80;
            public double y = 110;
            public double xVel = -0.15;
        }

        public override Frame Progress(Frame frame, TimeSpan time)
        {
            TimeSpan dt = time - lastUpdate;
            lastUpdate = time;
            // Gravity adds 3.23 per second to the vertical speed. Positions then move by speed
            // times seconds times 80.
            ball.yVel += dt.TotalSeconds * 3.23;
            // If the next step would carry the ball below row 18, its speed is set to -1 instead
            // of being reflected. Starting at y = 110, this resets on every call, so the ball
            // first rises at a steady 80 rows per second.
            if (ball.y + ball.yVel * dt.TotalSeconds * 80 > 18)
            {
                ball.yVel = -1;
            }
            ball.x += ball.xVel * dt.TotalSeconds * 80;
            ball.y += ball.yVel * dt.TotalSeconds * 80;
            // Once the ball passes column -10 it wraps to column 90, just beyond the right edge of
            // an 80-column screen.
            if (ball.x < -10)
                ball.x = 90;
            return frame;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {


            int i = x - 40;
            int j = y - 28;
            double w = j;
            double h = i;
            double t = time.TotalSeconds * 5;
            double r = Math.Tan(t + h * w * 0.01) * 10 + 100;
            double g = 0;
            double b = 50;

            // The vertical offset carries double weight in this squared distance. As a result, the
            // ball (under 50) reaches about 7 columns but only 5 rows from its centre, and a red
            // rim fills the band from 50 to 60.
            double dist = (x - ball.x) * (x - ball.x) + (y - ball.y) * (y - ball.y) * 2;
            if (dist < 50)
            {
                r += Math.Sin(y) * (x - 10) * dist * 0.1;
                g += Math.Cos(y) * (x - 10) * dist * 0.07;
                b += Math.Sin(y) * (x - 10) * dist * 0.05;
                r += 20;
                g += 20;
                b += 20;
            }
            else if (dist < 60)
            {
                r = 255;
                g += 50;
                b += 50;
            }
            Color c = ColorMapping.SafeFromRgb(r, g, b);
            c = ColorMapping.GetClosestColor(c);
            r = c.R;
            // After snapping to a palette color, red drops by 30 for each row above row 10,
            // darkening the top: row 0 loses 300 and row 9 loses 30.
            r -= Math.Max(0, 10 - y) * 30;
            c = ColorMapping.SafeFromRgb(r, c.G, c.B);
            return ColorMapping.GetDitheredPixel(c);
        }
    }
}
