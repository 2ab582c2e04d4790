/*
 * Checks Timeline with events whose shaders append their name and the time they were given to a
 * shared log. One test runs the events at 3 s and checks which ran, in what order and with what
 * time. The other expects an empty timeline to have length zero.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Tidbit.Tests
{
    public class TimelineTests
    {
        // Notes which events ran, in what order, and the time each was given.
        class LogShader : Shader
        {
            readonly string name;
            readonly List<string> log;
            public LogShader(string name, List<string> log) { this.name = name; this.log = log; }
            public override Frame Process(Frame frame, TimeSpan time)
            {
                log.Add(name + "@" + time.TotalSeconds);
                return frame;
            }
            /// <summary>
            /// The per-pixel step leaves pixels unchanged, so only the frame-level calls are
            /// logged.
            /// </summary>
            public override Pixel Process(Pixel pixel, int x, int y, TimeSpan time) => pixel;
        }

        [Fact]
        public void RunsActiveEventsInListOrderWithTimeSinceTheirStart()
        {
            var log = new List<string>();
            // At 3 s, 'ended' (1–3) and 'late' (0.5–2.5) are inactive. 'second' (2–4) gets 3 − 2 =
            // 1 s, and 'starting' (3–5) gets 0 s. So an event counts as active at its start time
            // but not at its end time.
            var events = new List<Event>
            {
                new Event(1, 3, new LogShader("ended", log)),
                new Event(2, 4, new LogShader("second", log)),
                new Event(3, 5, new LogShader("starting", log)),
                new Event(0.5, 2.5, new LogShader("late", log)),
            };
            Frame frame;
            var timeline = new Timeline(4, 2, events, out frame);

            timeline.RunActiveEvents(TimeSpan.FromSeconds(3));

            Assert.Equal(new[] { "second@1", "starting@0" }, log);
            // The length is expected to be the latest end, 5 s, even though the last event in the
            // list ends at 2.5 s.
            Assert.Equal(TimeSpan.FromSeconds(5), timeline.GetLength());
        }

        [Fact]
        public void EmptyTimelineHasLengthZero()
        {
            Frame frame;
            Assert.Equal(TimeSpan.Zero, new Timeline(4, 2, new List<Event>(), out frame).GetLength());
        }
    }
}
