/*
 * Maps between console cells and RGB colors. Initialize runs once from the static constructor. It
 * blends every pair of the 16 console colors through the shading characters into a palette of
 * mixed colors. It then precomputes the nearest palette cell for every point of a 26×26×26 grid
 * stepped by 10. GetDitheredPixel and GetClosestColor look a color up in that grid by dividing
 * each channel by 10, while GetPixelColor goes the other way by re-blending a cell's two colors.
 * ToBitmap and ApplyBitmap use these to convert whole frames to and from bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Tidbit
{
    public static class ColorMapping
    {
        static ColorMapping()
        {
            //For each background x foreground color pair (as well as each solid color)
            //Create a list of possible foreground colors and characters and average the colors,
            //then insert it into a dictionary that maps console colors to closest representations
            Initialize();
        }

        /// <summary>
        /// Set only at the end of Initialize, so later calls return at once and the tables are
        /// built a single time.
        /// </summary>
        private static bool initialized = false;

        public static void Initialize()
        {
            if (initialized) return;
            // Keyed by blended color; when two cells blend to the same color, the checks below
            // decide which one stays.
            var mixedColors = new Dictionary<Color, Pixel>();
            foreach (var bgColor in baseColors)
            {
                // A solid background cell replaces any entry already at its color, and neither
                // shade branch ever removes it, so pure console colors are always drawn as a
                // space. Its Foreground stays at the enum default, Black, which a space does not
                // show.
                if (mixedColors.ContainsKey(bgColor.Value))
                    mixedColors.Remove(bgColor.Value);
                mixedColors.Add(bgColor.Value, new Pixel() { Background = bgColor.Key, Character = ' ' });
                foreach (var fgColor in baseColors.Where(x => x.Key != bgColor.Key))
                {
                    // A light shade weights the foreground by one third, e.g. Black under Blue
                    // gives (0, 0, 85). It may displace a half-shade cell of the same color, but
                    // never a solid cell or another light cell.
                    var lightColor = GetAverage(bgColor.Value, fgColor.Value, 1f/3f);
                    var lightPixel = new Pixel() { Background = bgColor.Key, Foreground = fgColor.Key, Character = '░' };
                    if (mixedColors.ContainsKey(lightColor) && mixedColors[lightColor].Character == '▒')
                        mixedColors.Remove(lightColor);
                    if (!mixedColors.ContainsKey(lightColor))
                        mixedColors.Add(lightColor, lightPixel);
                    // A half shade weights both colors equally; e.g. Black and Blue give (0, 0,
                    // 127) because the cast truncates 127.5. It is added only when no cell has
                    // that color yet.
                    var darkColor = GetAverage(bgColor.Value, fgColor.Value, 1d/2d);
                    var darkPixel = new Pixel() { Background = bgColor.Key, Foreground = fgColor.Key, Character = '▒' };
                    if (!mixedColors.ContainsKey(darkColor))
                        mixedColors.Add(darkColor, darkPixel);
                }
            }
            // The array feeds the linear scan in FindClosestPixel, which the grid loop below
            // depends on, so it must be built first.
            mixedColorArray = mixedColors.Select(x => Tuple.Create(x.Key, x.Value)).ToArray();
            
            // Each index encodes one grid point in base 26; e.g. i = 677 gives r = 1, g = 0, b =
            // 1, the color (10, 0, 10). Channels top out at 250, so the clamp in SafeFromRgb never
            // triggers here.
            for (int i = 0; i < 26 * 26 * 26; i++)
            {
                int r = i / 26 / 26;
                int g = i / 26 % 26;
                int b = i % 26;
                var color = SafeFromRgb(r * 10, g * 10, b * 10);
                // Each grid cell stores both the chosen pixel and the grid color it was computed
                // for.
                mixedColorMap[r, g, b] = Tuple.Create(FindClosestPixel(color), color);
            }
            
            initialized = true;
        }

        /// <summary>
        /// RGB values used for the 16 console colors; every blend and distance in this class is
        /// computed from these.
        /// </summary>
        private static readonly Dictionary<ConsoleColor, Color> baseColors = new Dictionary<ConsoleColor, Color>()
        {
            {ConsoleColor.Black, Color.FromArgb(0x00, 0x00, 0x00) },
            {ConsoleColor.DarkBlue, Color.FromArgb(0x00, 0x00, 0x80) },
            {ConsoleColor.DarkGreen, Color.FromArgb(0x00, 0x80, 0x00) },
            {ConsoleColor.DarkCyan, Color.FromArgb(0x00, 0x80, 0x80) },
            {ConsoleColor.DarkRed, Color.FromArgb(0x80, 0x00, 0x00) },
            {ConsoleColor.DarkMagenta, Color.FromArgb(0x80, 0x00, 0x80) },
            {ConsoleColor.DarkYellow, Color.FromArgb(0x80, 0x80, 0x00) },
            {ConsoleColor.Gray, Color.FromArgb(0xC0, 0xC0, 0xC0) },
            {ConsoleColor.DarkGray, Color.FromArgb(0x80, 0x80, 0x80) },
            {ConsoleColor.Blue, Color.FromArgb(0x00, 0x00, 0xFF) },
            {ConsoleColor.Green, Color.FromArgb(0x00, 0xFF, 0x00) },
            {ConsoleColor.Cyan, Color.FromArgb(0x00, 0xFF, 0xFF) },
            {ConsoleColor.Red, Color.FromArgb(0xFF, 0x00, 0x00) },
            {ConsoleColor.Magenta, Color.FromArgb(0xFF, 0x00, 0xFF) },
            {ConsoleColor.Yellow, Color.FromArgb(0xFF, 0xFF, 0x00) },
            {ConsoleColor.White, Color.FromArgb(0xFF, 0xFF, 0xFF) }
        };
        private static Tuple<Color, Pixel>[] mixedColorArray;
        /// <summary>
        /// Indexed by channel / 10, so 0..255 maps to 0..25; e.g. 255 lands in index 25 and 9 in
        /// index 0.
        /// </summary>
        private static Tuple<Pixel, Color>[,,] mixedColorMap = new Tuple<Pixel, Color>[26,26,26];

        public static Color GetColor(this ConsoleColor cc)
        {
            return baseColors[cc];
        }

        public static Color GetPixelColor(Pixel p)
        {
            // Picks the foreground weight from the cell's character. A space shows only the
            // background, and any other character, text included, is blended like a light shade.
            var c = p.Character == '░' ? 1d/3d :
                    p.Character == '▒' ? 1d/2d :
                    p.Character == ' ' ? 0d : 1d/3d;
            return GetAverage(baseColors[p.Background], baseColors[p.Foreground], c);
        }
        public static Color GetClosestColor(Color c)
        {
            // Returns the grid point at or below c, not a palette color: (137, 64, 255) becomes
            // (130, 60, 250).
            return mixedColorMap[c.R / 10, c.G / 10, c.B / 10].Item2;
        }
        public static Pixel GetDitheredPixel(Color c)
        {
            // Same lookup as GetClosestColor but returns the precomputed cell, so all colors
            // within one 10-wide step per channel share a cell.
            return mixedColorMap[c.R / 10, c.G / 10, c.B / 10].Item1;
        }

        private static Pixel FindClosestPixel(Color c)
        {
            // Linear search over the whole palette; the strict < keeps the earliest entry on ties.
            Tuple<Color, Pixel> closest = null;
            double closestDistance = double.MaxValue;
            for (int i = 0; i < mixedColorArray.Length; i++)
            {
                var entry = mixedColorArray[i];
                var distance = GetDistance(c, entry.Item1);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = entry;
                }
            }
            return closest.Item2;
        }
        public static Color GetAverage(Color c1, Color c2, double c2Weight=0.5)
        {
            // c2Weight is the share of c2, so 0 gives c1 and 1 gives c2. Channels are truncated by
            // the int cast, and this FromArgb overload gives an opaque color.
            return Color.FromArgb(
                (int)(c1.R * (1 - c2Weight) + c2.R * c2Weight),
                (int)(c1.G * (1 - c2Weight) + c2.G * c2Weight),
                (int)(c1.B * (1 - c2Weight) + c2.B * c2Weight)
            );
        }

        private static double GetDistance(Color c1, Color c2)
        {
            var rd = c1.R - c2.R;
            var gd = c1.G - c2.G;
            var bd = c1.B - c2.B;
            // Plain Euclidean distance in RGB space, with no perceptual weighting.
            return Math.Sqrt(rd * rd + gd * gd + bd * bd);
        }
        public static Color SafeFromRgb(int r, int g, int b)
        {
            // Clamps each channel to 0..255 so Color.FromArgb does not throw on out-of-range
            // input.
            r = Math.Max(0, Math.Min(255, r));
            g = Math.Max(0, Math.Min(255, g));
            b = Math.Max(0, Math.Min(255, b));
            return Color.FromArgb(r, g, b);
        }
        public static Color SafeFromRgb(double r, double g, double b)
        {
            // NaN would pass through Math.Min and Math.Max, so it is mapped to 0 first; fractions
            // are then truncated by the cast.
            r = double.IsNaN(r) ? 0 : Math.Max(0, Math.Min(255, r));
            g = double.IsNaN(g) ? 0 : Math.Max(0, Math.Min(255, g));
            b = double.IsNaN(b) ? 0 : Math.Max(0, Math.Min(255, b));
            return Color.FromArgb((int)r, (int)g, (int)b);
        }

        public static Bitmap ToBitmap(this Frame frame)
        {
            // One bitmap pixel per frame cell, colored by re-blending the cell's two colors.
            var bmp = new Bitmap(frame.Width, frame.Height);
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {
                    var avgColor = GetPixelColor(frame[x, y]);
                    bmp.SetPixel(x, y, avgColor);
                }
            }
            return bmp;
        }
        public static void ApplyBitmap(this Frame frame, Bitmap bmp)
        {
            // Walks the bitmap's size, not the frame's, so the bitmap must be no larger than the
            // frame or the indexer goes out of range; cells beyond the bitmap keep their old
            // contents.
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    var p = GetDitheredPixel(bmp.GetPixel(x, y));
                    frame[x,y] = p;
                }
            }
        }
    }
}
