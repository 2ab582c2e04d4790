using System;
using System.Drawing;
using Tidbit;

namespace TidbitTest.Shaders
{
    public class SnazzyTextShader : Shader
    {
        float stringWidth;
        float stringHeight;

        float xOffset;
        float yOffset;
        float speed; // the speed that all of this motion nonsense goes in.
        int cutOffset = 1;

        Bitmap bmp;
        Graphics gfx;

        string text;
        float fontSize;

        public SnazzyTextShader(string text, float fontSize, int width, int height, float speed = 1)
        {
            this.text = text;
            this.fontSize = fontSize;

            stringHeight = fontSize * 1.1f;
            stringWidth = fontSize * 0.6f * text.Length;
            this.speed = speed;

            bmp = new Bitmap(width, height);
            gfx = Graphics.FromImage(bmp);

            xOffset = (width / 2) - (stringWidth / 2);
            yOffset = (height / 2) - (stringHeight / 2);
        }

        public override Frame Progress(Frame frame, TimeSpan time)
        {
            // Y = tan(1.57x + 1.57)
            // When x is on [0, 1]
            // When y is on [-inf :: inf]

            float offset = (float)(Math.Tan(time.TotalSeconds * (Math.PI / 2) * speed + Math.PI / 2));

            // Make super close things just 0.  It's just too close to be noticable.
            if (Math.Abs(offset) < 0.2)
            {
                offset = 0;
            }

            // We'll make ourselves a nice bitmap using the frame as brush strokes!
            // The sides will have strips of the colors in the frame wrapping around them!
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {
                    Color pixelColor = ColorMapping.GetPixelColor(frame[x, y]);
                    // The last two arguments are width and height, so each rectangle is larger
                    // than one cell; later fills paint over the extra.
                    using (SolidBrush pixelBrush = new SolidBrush(pixelColor))
                        gfx.FillRectangle(pixelBrush, x, y, x + 1, y + 1);
                }
            }

            float charXOffset = 0;
            float charYOffset = 0;

            Brush brush1 = Brushes.White;
            Brush brush2 = Brushes.Black;
            Font font = new Font("Consolas", fontSize, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel);

            // Draw text at the top half but cut it off at the middle
            gfx.SetClip(new Rectangle(0, 0, frame.Width, (frame.Height / 2) + cutOffset));
            // The black copy drawn first at twice the offset acts as a shadow behind the white
            // text.
            gfx.DrawString(text, font, brush2, charXOffset + offset * 2 + xOffset, charYOffset + yOffset - 1);
            gfx.DrawString(text, font, brush1, charXOffset + offset + xOffset, charYOffset + yOffset);

            // Draw text at the bottom half but cut it off at the middle
            gfx.SetClip(new Rectangle(0, (frame.Height / 2) + cutOffset, frame.Width, frame.Height));
            gfx.DrawString(text, font, brush2, charXOffset - offset * 2 + xOffset, charYOffset + yOffset + 1 + 1);
            gfx.DrawString(text, font, brush1, charXOffset - offset + xOffset, charYOffset + yOffset + 1);

            // Reset the clip
            gfx.ResetClip();
            font.Dispose();

            gfx.Flush();

            return frame;
        }

        public override Frame Process(Frame frame, TimeSpan time)
        {
            return base.Process(frame, time);
        }

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
           // The bitmap has the constructor's size, so x and y must stay inside it.
           return ColorMapping.GetDitheredPixel(bmp.GetPixel(x, y));
        }
    }
}
