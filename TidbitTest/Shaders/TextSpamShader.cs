/*
 * Stamps copies of the text at random places in red. The number of copies follows (10t)^5 and is
 * capped at 300. New copies may be added during any pixel call. Each pixel that falls inside a
 * copy's span on its row takes that copy's character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tidbit;

namespace TidbitTest.Shaders
{
    class TextSpamShader : Shader
    {
        private string text;
        public TextSpamShader(string text)
        {
            this.text = text;
        }

        class Text
        {
            public string text;
            public int x;
            public int y;
        }

        private List<Text> texts = new List<Text>();

        public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time)
        {
            // Add a bunch of new texts to start the cartoonish movement n stuff.
            int target = (int)Math.Pow((time.TotalSeconds * 10), 5);

            // The target rises steeply: 1 at 0.1 s, 32 at 0.2 s, and about 300 by 0.31 s, where
            // the cap takes over.
            if (texts.Count < target && texts.Count < 300)
            {
                var count = Math.Min(target, 300) - texts.Count;

                // The seed comes from the clock's current millisecond, so positions differ between
                // runs.
                Random rand = new Random(DateTime.Now.Millisecond);

                for (int i = 0; i < count; i++)
                {
                    // Positions cover an 80 by 25 grid, since Next excludes its upper bound; text
                    // starting near column 79 runs past it.
                    int xPos = rand.Next(0, 80);
                    int yPos = rand.Next(0, 25);

                    this.texts.Add(new Text()
                    {
                        text = this.text,
                        x = xPos,
                        y = yPos
                    });
                }
            }

            // A later copy covering the same cell overwrites an earlier one's character.
            foreach (var t in texts)
            {
                if (y == t.y)
                {
                    int index = x - t.x;

                    if (index >= 0 && index < this.text.Length)
                    {
                        pixel.Character = this.text[index];
                        pixel.Background = ConsoleColor.Red;
                        pixel.Foreground = ConsoleColor.Black;
                    }
                }
                
            }            

            return pixel;
        }
    }
}
