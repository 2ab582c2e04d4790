/*
 * Passes every pixel through unchanged, leaving the frame as it came.
 */
using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    public class StableShader : Shader
    {
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            return pixel;
        }
    }
}
