/*
 * A fixed-size grid of Pixels addressed as [x, y], with x across and y down. New cells hold the
 * default Pixel. Because Pixel is a struct, Copy yields an independent grid whose edits do not
 * affect the original.
 */
namespace Tidbit
{
    public class Frame
    {
        private Pixel[,] pixels;
        public readonly int Width;
        public readonly int Height;

        public Frame(int width, int height)
        {
            pixels = new Pixel[width, height];
            Width = width;
            Height = height;
        }

        public Pixel this[int x, int y]
        {
            get
            {
                return pixels[x, y];
            }
            set
            {
                pixels[x, y] = value;
            }
        }

        public Frame Copy()
        {
            var newFrame = new Frame(Width, Height);
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    newFrame[x, y] = this[x, y];
                }
            }
            return newFrame;
        }
    }
}
