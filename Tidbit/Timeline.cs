/*
 * Holds a set of events and one shared Frame, which the constructor hands to the caller through
 * its out parameter. RunActiveEvents applies every event active at a given time to that frame in
 * sequence order, passing each shader the time since its event started. GetLength gives the latest
 * end time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tidbit
{
    public class Timeline
    {
        private readonly IEnumerable<Event> events;
        private readonly int width, height;
        private readonly Frame frame;

        public Timeline(int width, int height, IEnumerable<Event> events, out Frame frame)
        {
            this.width = width;
            this.height = height;
            this.events = events;
            frame = new Frame(width, height);
            this.frame = frame;
        }
        private IEnumerable<Event> GetActiveEvents(TimeSpan time)
        {
            return events.Where(e => e.IsActive(time));
        }
        public void RunActiveEvents(TimeSpan time)
        {
            // Each shader receives the frame returned by the previous one, but the final result is
            // discarded, so the caller sees only changes made to the shared frame.
            GetActiveEvents(time).Aggregate(frame, (f, e) => e.Shader.Process(f, time - e.StartTime));
        }

        public TimeSpan GetLength()
        {
            // An empty event list has length zero; Max would throw on an empty sequence.
            if (!events.Any())
                return TimeSpan.Zero;
            return events.Max(e => e.EndTime);
        }
    }
}
