using System;
using System.Drawing;
using Tidbit;

namespace TidbitTest.Shaders
{
    // A shader that fills with a fixed background color.
    class FillShader : Shader
    {
        private Color color;

        public FillShader(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// The incoming pixel is ignored, so every cell gets the same dithered color no matter what
        /// ran before.
        /// </summary>
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            return ColorMapping.GetDitheredPixel(color);
        }
    }
}
