/*
 * Returns each pixel unchanged, acting as a pass-through layer such as FadeInShader's default
 * first shader.
 */
using System;
using Tidbit;

namespace TidbitTest.Shaders
{
    class EmptyShader : Shader
    {
        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            return pixel;
        }
    }
}
