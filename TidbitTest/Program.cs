/*
 * Plays a fixed-length demo in the console. It sizes the console to an 80 by 25 character grid and
 * builds a list of timed events, each pairing a start and end second with a shader. It hands the
 * list to a Timeline, which returns one Frame buffer. The main loop asks the timeline to run the
 * events active at the current time, draws that frame, and then sleeps for the rest of a tick
 * sized to the display's highest refresh rate. Time is read from a stopwatch started together with
 * the optional audio, so sound and picture share one clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using Tidbit;
using TidbitTest.Shaders;
using System.Drawing;
using System.Drawing.Imaging;

namespace TidbitTest
{
    internal class Program
    {
        /// <summary>
        /// Grid size in character cells; it is also passed to the image, text and swipe shaders so
        /// that they span the whole screen.
        /// </summary>
        const int width = 80;
        const int height = 25;

        /// <summary>
        /// Added to every stopwatch reading in the loop, so a nonzero value makes the timeline
        /// start partway in; at zero it starts at its beginning.
        /// </summary>
        private static readonly TimeSpan startAt = TimeSpan.FromSeconds(0);

        private static void Main(string[] args)
        {
            Console.CursorVisible = false;
            // The window is set before the buffer because a buffer cannot be smaller than its
            // window. Making both the same size leaves no scrollback, and a frame of width by
            // height cells fills it exactly.
            Console.SetWindowSize(width, height);
            Console.SetBufferSize(width, height);
            if (!Console32.SetFullscreen(true))
                Console.WriteLine("Fullscreen not supported. Running in windowed mode.");
            int refreshRate = DisplayInfo.GetHighestRefreshRate();
            // One tick per display refresh: at 60 Hz, 1000 / 60 gives a tick of about 16.67 ms.
            TimeSpan tickDuration = TimeSpan.FromMilliseconds(1000d / refreshRate);

            Console.Write("Generating color spectrum...");
            // The color mapping is built before any frame is rendered, because the shaders and
            // Save convert between Pixels and Colors through ColorMapping.
            ColorMapping.Initialize();

            // Each Event takes a start second, an end second and a shader. The fade and swipe
            // wrappers take their own transition start and end, such as 0 and 0.5 for a
            // half-second transition. Events overlap freely; for example, from 22 to 24 a crimson
            // swipe and a black fade both run. Some times mix a double with a float literal, as in
            // 80d + 7.7f. The float is widened first, so the sum is close to 87.7 but not exactly
            // equal to it.
            IEnumerable<Event> events = new List<Event>()
            {
                new 
                    Event(0, 11, 
                    new FadeInShader(
                        new TolkienShader("bitler.png", width, height),
                        0, 0.5
                    )
                ),
                new Event(
                    3, 11,
                    new CreditsShader("A RENSATIX CLI  DEMO PRODUCTION", -30, 4)
                ),
                new Event(
                    3, 5,
                    new CreditsShader("A RENSATIX CLIT DEMO PRODUCTION", -30, 4)
                ),
                new 
                    Event(10.5, 11.5, 
                    new FadeInShader(
                        new FillShader(System.Drawing.Color.Black),
                        0, 0.5
                    )
                ),
                new Event(11, 16, 
                    new FadeInShader(
                        new LeekShader("leek.png", width, height),
                        0, 0.5
                        )
                ),
                new 
                    Event(15, 17, 
                   new FadeInShader(
                        new FillShader(System.Drawing.Color.Gray),
                        0, 1)),
                new Event(16, 17,
                    new SwipeInShader(
                        new FillShader(System.Drawing.Color.Black),
                        0, 0.5, width
                        )
                ),
                new Event(16, 23,
                    new CreditsShader("QUIB", 0, 12)
                ),
                new Event(21.5, 22,
                   new FadeInShader(
                       new FillShader(System.Drawing.Color.White),
                       0, 0.2)),
                new Event(22, 24,
                    new SwipeInShader(
                        new FillShader(System.Drawing.Color.Crimson),
                        0, 0.5, width
                        )
                ),
                new 
                    Event(22, 24, 
                   new FadeInShader(
                        new FillShader(System.Drawing.Color.Black),
                        0, 0.5)),
                new Event(24, 60.7, 
                    new FadeInShader(
                        new BarrelBallShader(),
                        0,0.5
                        )
                ),
                new Event(32, 34, 
                    new SnazzyTextShader("ZOQ²", 15, width, height, 1)
                ),
                new Event(34.5, 36.5, 
                    new SnazzyTextShader("QX7 WORX", 14f, width, height, 1f)
                ),
                 new Event(37, 39, 
                    new SnazzyTextShader("VORTANIA", 12, width, height, 1)
                ),
                new Event(38.9, 40.9, 
                    new SnazzyTextShader("BLUNKO", 12, width, height, 1)
                ),
                new Event(40.8, 42.8, 
                    new SnazzyTextShader("ZEPPS", 12, width, height, 1)
                ),
                new Event(43.3, 45.3, 
                    new SnazzyTextShader("gRAVELOX", 15, width, height, 1)
                ),
                new Event(45.8, 47.8, 
                    new SnazzyTextShader("TRAMBOLIXERS", 11, width, height, 1)
                ),
                new Event(48.3, 50.3, 
                    new SnazzyTextShader("ORVA", 16, width, height, 1)
                ),
                new Event(50.8, 52.8, 
                    new SnazzyTextShader("KLAMPUR ", 11, width, height, 1)
                ),
                new Event(52.7, 54.7, 
                    new SnazzyTextShader("  VOXIND", 15, width, height, 1)
                ),
                new Event(57.1, 59.1, 
                    new SnazzyTextShader("ZUG", 15, width, height, 1)
                ),
                new Event(59.6, 61.6, 
                    new SnazzyTextShader("PORTEX", 15, width, height, 1)
                ),
                new Event(28, 51, 
                    new CreditsShader("GREETZ TO", -30, 4)
                ),
                new Event(36, 51, 
                    new CreditsShader("GREETZ TO", -30, 20)
                ),
                new Event(44, 60, 
                    new CreditsShader("GREETZ TO", -30, 10)
                ),
                new Event(52, 60, 
                    new CreditsShader("GREETZ TO", -30, 17)
                ),
                 new Event(64.5, 75, 
                    new FillShader(System.Drawing.Color.Black)
                ),
                new Event(64.7, 72.7, 
                    new SnazzyTextShader("MIRO", 15, width, height, 1)
                ),
                new Event(64.6, 75, 
                    new SwipeInShader(
                        new DandyShader(1),
                        0, 0.5, width
                        )
                ),
                new Event(64.5, 72.5, 
                    new SnazzyTextShader("MIRO", 15, width, height, 1)
                ),
                new Event(74, 80, 
                    new SwipeInShader(
                        new SlugFallShader(),
                        0, 1, width
                        )
                ),
                 new Event(79, 80, 
                    new FadeInShader(
                        new FillShader(System.Drawing.Color.Black),
                        0, 1
                        )
                ),
                new Event(80, 140, 
                    new FillShader(System.Drawing.Color.Black)),
                new Event(80, 88.2f, 
                    new FadeInShader(
                        new GifShader("onkel.png", 0, width, height),
                        0,1)),
                    new Event(80d + 7.7f, 80d + 8.7f, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.Black),
                            0,0.7)
                            ),
                    new Event(80d + 8.7f, 90.2f, 
                    new SnazzyTextShader("!", 25, width, height, 1.33f)
                ),
                    new Event(80d + 8.45f, 80d + 8.7f, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.White),
                            0,0.25)
                            ),
                    new Event(80d + 8.7f, 106.2f, 
                        new DandyShader(1.5f)
                    ),
                    new Event(101.2f, 90d + 11.95f, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.Black),
                            0,1)
                        ),
                    new Event(90d + 11.95f, 106.2f, 
                        new OpacityShader(
                            new EmptyShader(),
                            new FillShader(System.Drawing.Color.Black),
                            0.75f
                            )
                        ),
                    new Event(104.2f, 114.2f, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.Bisque),
                            0,2)
                      ),
                new Event(106.2f, 114.2f, 
                    new FadeInShader(
                        new FillShader(System.Drawing.Color.Black),
                        0,2)
                    ),
                new Event(106, 108, 
                    new SnazzyTextShader("thank YOU", 15, width, height, 0.7f)
                ),
                    new Event(107.5, 108, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.Black),
                            0,0.2)
                        ),
                new Event(108, 110, 
                    new SnazzyTextShader("and . .", 15, width, height, 0.7f)
                ),
                    new Event(109, 110.5, 
                        new FadeInShader(
                            new FillShader(System.Drawing.Color.Black),
                            0,0.2)
                        ),
                new Event(110, 116, 
                    new FadeInShader(
                        new GifShader("des.png", 0, width, height),
                        0,1)),
                new Event(114, 116, new StableShader()),

            };

            Frame frame;
            // The returned frame is the single buffer drawn on every tick.
            Timeline timeline = new Timeline(width, height, events, out frame);
            
            // Audio is optional: without audio.wav in the working directory the player stays null,
            // the null-conditional calls below do nothing, and the demo runs silent.
            SoundPlayer player = File.Exists("audio.wav") ? new SoundPlayer("audio.wav") : null;
            // Load reads the file synchronously, which keeps loading time out of the timed span so
            // that playback begins close to time zero.
            player?.Load();
            Console.Title = "8bitler sniffar bytes";

            // The loop runs until the clock passes this length, so the program exits when the
            // timeline ends.
            TimeSpan duration = timeline.GetLength();
            // The stopwatch and Play start back to back so that sound and frame time begin
            // together. Play returns at once and plays in the background, so it does not block the
            // loop.
            Stopwatch stopwatch = Stopwatch.StartNew();
            player?.Play();

            // The first pass renders at time zero. Each later time is read from the stopwatch
            // rather than added up tick by tick, so a slow frame skips ahead instead of drifting
            // behind the audio.
            TimeSpan time = TimeSpan.Zero;
            while (time < duration)
            {
                // This stopwatch times only this tick's render and draw, to decide how long to
                // sleep.
                Stopwatch sw = Stopwatch.StartNew();
                timeline.RunActiveEvents(time);
                Console32.Draw(frame);
                TimeSpan elapsed = sw.Elapsed;
                // The loop sleeps only for the unused part of the tick: with a 16.67 ms tick and 5
                // ms of work it sleeps about 11.67 ms. If the work overruns the tick, the loop
                // goes straight on to the next frame.
                if (elapsed < tickDuration)
                    Thread.Sleep(tickDuration - elapsed);
                time = stopwatch.Elapsed + startAt;
            }
        }

        /// <summary>
        /// Writes each cell of the frame as one bitmap pixel, colored through ColorMapping, so an
        /// 80 by 25 frame gives an 80 by 25 image. The using block disposes the bitmap once it has
        /// been saved.
        /// </summary>
        private static void Save(Frame frame, string path)
        {
            using (Bitmap bmp = new Bitmap(frame.Width, frame.Height))
            {
                for (int x = 0; x < frame.Width; x++)
                {
                    for (int y = 0; y < frame.Height; y++)
                    {
                        var c = ColorMapping.GetPixelColor(frame[x, y]);
                        bmp.SetPixel(x, y, c);
                    }
                }

                bmp.Save(path);
            }
        }
    }
}
