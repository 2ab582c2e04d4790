/*
 * Animates particles that spawn near the middle, speed up outward and glow over the incoming
 * picture. Progress advances the shared corns list once per frame, using the time since its
 * previous call, and adds one corn for every 50 ms elapsed. Process reads that list for every
 * cell, so Progress must run first for cells to see current positions. A corn that hits any bound
 * stops, turns red, darkens the picture and is dropped after two seconds stuck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class KaosShader : Shader
    {
        class Corn
        {
            public double x = 40;
            public double y = 13;

            public double z = 0;

            public double xVel = 0;
            public double yVel = 0;
            public double zVel = 0;

            public double uptime = 0;
            public double stuckTime = 0;

            public bool stuck = false;

            public Corn(Random rand)
            {
                // Next excludes its upper bound, so x starts in 20–59 and y in 5–20.
                x += rand.Next(-20, 20);
                y += rand.Next(-8, 8);

                // Each velocity falls in [-0.5, 0.5).
                xVel = rand.NextDouble() - 0.5;
                yVel = rand.NextDouble() - 0.5;
                zVel = rand.NextDouble() - 0.5;
            }
        }


        // the total of corns added
        private int totalAddedCorns = 0;
        private readonly int width;
        private readonly int height;
        private readonly int depth;

        List<Corn> corns = new List<Corn>();
        Random rand = new Random(0);
        TimeSpan lastUpdate = TimeSpan.Zero;

        public KaosShader(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.depth = 20;
        }

        public override Frame Progress(Frame frame, TimeSpan time)
        {
            // lastUpdate starts at zero, so the first step spans all time so far.
            var difference = time - lastUpdate;
            lastUpdate = time;

            // Move all corns
            foreach (var corn in corns.ToList()) // ToList makes a copy of the corn list when iterating so that we can remove while iterating.
            {
                corn.uptime += difference.TotalSeconds;

                if (corn.stuck)
                {
                    corn.stuckTime += difference.TotalSeconds;
                }

                // Remove corn if they've been disappearing for long.
                if (corn.stuckTime >= 2)
                {
                    // Removal does not end this iteration; the corn is still clamped below but is
                    // no longer drawn.
                    corns.Remove(corn);
                }
 
                // Stuck corn don't move!
                if (!corn.stuck)
                {
                    double factor = difference.TotalSeconds * 10;

                    // Velocity compounds every step: a 0.05 s step gives factor 0.5, so a velocity
                    // of 0.4 becomes 0.6 and the position moves 0.3.
                    corn.xVel *= 1 + factor;
                    corn.yVel *= 1 + factor;
                    corn.zVel *= 1 + factor;

                    corn.x += factor * corn.xVel;
                    corn.y += factor * corn.yVel;
                    corn.z += factor * corn.zVel;
                }

                // If the corns go off the screen...
                if (corn.x < 0)
                {
                    corn.x = 0;
                    corn.stuck = true;
                }
                else if (corn.x > width)
                {
                    corn.x = width;
                    corn.stuck = true;
                }

                if (corn.y < 0)
                {
                    corn.y = 0;
                    corn.stuck = true;
                }
                else if (corn.y > height)
                {
                    corn.y = height;
                    corn.stuck = true;
                }

                // With depth 20 the allowed z range is -10 to 40.
                if (corn.z < -depth / 2)
                {
                    corn.z = -depth / 2;
                    corn.stuck = true;
                }
                else if (corn.z > depth * 2)
                {
                    corn.z = depth * 2;
                    corn.stuck = true;
                }
            }

            // Add corns.
            int maxAddedCorns = (int)time.TotalMilliseconds / 50;

            // Counting against totalAddedCorns ties spawning to elapsed time, not frame rate: by 1
            // s, 20 corns have been added however many frames ran.
            for (int i = totalAddedCorns; i < maxAddedCorns; i++)
            {
                corns.Add(new Corn(rand));
                totalAddedCorns++;
            }
           

            return frame;
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            var orig = ColorMapping.GetPixelColor(pixel);

            double r = orig.R;
            double g = orig.G;
            double b = orig.B;

            // Add corn.
            foreach (var c in corns)
            {
                double distSqr = (x - c.x) * (x - c.x) + (y - c.y) * (y - c.y) * 2;

                // Glow is how far distSqr falls inside z + 25 and is never negative: z 0 and
                // distSqr 5 give 20.
                double test = c.z + 25 - Math.Min(distSqr, c.z + 25);
                // New corns fade in: at 0.01 s of uptime this factor is 0.5, nearing 1 later.
                test *= 1 - 1 / (c.uptime * 100 + 1);
                test *= 1 + c.stuckTime * 10;

                r += test * c.stuckTime * 50;
                g += test * 2;
 
                // This acts on the running totals, so a stuck corn also dims the original color
                // and earlier corns' glow; at 0.5 s stuck it halves them.
                r *= 1 - Math.Min(2, c.stuckTime);
                g *= 1 - Math.Min(2, c.stuckTime);
                b *= 1 - Math.Min(2, c.stuckTime);
             }

            return ColorMapping.GetDitheredPixel(ColorMapping.SafeFromRgb(r, g, b));
        }
    }
}
