using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    public class StableShader : Shader
    {
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // Always throws, so this shader cannot be used per pixel.
            throw new InvalidOperationException();
        }
    }
}
