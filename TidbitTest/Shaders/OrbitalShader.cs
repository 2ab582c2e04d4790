/*
 * Simulates a heavy central orb and a light orb given an initial velocity, attracting each other
 * by a distance-based force, and paints discs where they sit. The frame-level Process steps the
 * physics by the time since its previous call and then returns the base frame Process. The
 * per-cell Process blends each cell's existing color with a color built from how deeply the cell
 * lies inside each orb. Orbs update in list order, so a later orb feels the already-moved position
 * of an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class OrbitalShader : Shader
    {
        private class Orb
        {
            public double x;
            public double y;
            public double z;

            public double xVel;
            public double yVel;
            public double zVel;
            public double mass;
            /// <summary>
            /// size is compared against a squared distance, so a size of 30 covers cells within
            /// about 5.5 columns.
            /// </summary>
            public double size = 5;
        }
        List<Orb> orbs = new List<Orb>();
        public OrbitalShader()
        {
            Orb o1 = new Orb() { x = 40, y = 12, mass = 100000, size = 30, z = -10 };
            orbs.Add(o1);
            Orb o2 = new Orb() { x = 20, y = 12, mass = 1, size = 7, xVel = 0.1, yVel = 0.3, z = -100 };
            orbs.Add(o2);
        }

        TimeSpan lastUpdate = TimeSpan.Zero;

        public override Frame Process(Frame frame, TimeSpan time)
        {
            TimeSpan ssn = time - lastUpdate; // seconds since last
            lastUpdate = time;
            // The physics advances 20 units per real second; at 60 frames per second speedMul is
            // about 0.33.
            double speedMul = ssn.TotalSeconds * 20;

            foreach (Orb a in orbs)
            {
                foreach (Orb b in from orb in orbs
                                  where orb != a
                                  select orb)
                {
                    // d is a squared distance with the vertical part weighted by 2, while the unit
                    // direction below uses the unweighted hypotenuse.
                    double d = (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) * 2;
                    double v = b.x - a.x;
                    double ha = b.y - a.y;
                    double hypotenuse = Math.Sqrt(v * v  + ha* ha);
                    double va = v / hypotenuse;
                    double ho = ha / hypotenuse;
                    // d is already squared, so the force falls off as the fourth power of
                    // distance. Dividing by a.mass cancels a.mass, leaving 0.0099403 × (b.mass −
                    // 1) / d². A mass of 1 or less counts as zero, so the orb of mass 1 pulls on
                    // nothing.
                    double r = 0.0099403 * a.mass * Math.Max(0, b.mass - 1) / (d * d);
                    a.xVel += va * r / a.mass * speedMul;
                    a.yVel += ho * r / a.mass * speedMul;
                }
                // Each orb moves right after its own velocity update, before the next orb is
                // processed.
                a.x += a.xVel * speedMul;
                a.y += a.yVel * speedMul;
                a.z += a.zVel * speedMul;
            }

            return base.Process(frame, time);
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            double r = 0;
            double g = 0;
            double b = 0;

            double maxMass = 0;
            double mass = 0;
            double m = 0;
            foreach (Orb o in orbs)
            {
                double d = (x - o.x) * (x - o.x) + (y - o.y) * (y - o.y) * 2;
                // m2 is 1 at an orb's centre and falls linearly with squared distance, reaching 0
                // from d = size outward. For example, size 30 and d = 15 give 0.5.
                double m2 = (o.size - Math.Min(o.size, d)) / o.size;
                double n = o.z * m2;
                // Outside an orb n is 0 and 1 / n is infinite, so any cell that lies outside even
                // one orb ends with m = 1 after the clamp. Only cells inside every orb get a
                // finite sum, such as 0.1 from the centre orb's z = -10.
                m += Math.Abs(1 / n);
                mass += o.mass * m2;
                r += m2 * 255;
                // g adds a third of the running red total after each orb, not just this orb's
                // share.
                g += r / 3;
            }
            // m2 is never negative, so mass + 1 is at least 1.
            b = r / (mass + 1);
            m = Math.Min(1, Math.Max(0, m));
            Color p = ColorMapping.GetPixelColor(pixel);
            Color c = ColorMapping.SafeFromRgb(r, g, b);
            pixel = ColorMapping.GetDitheredPixel(ColorMapping.GetAverage(p, c, m));
            return pixel;
        }
    }
}
