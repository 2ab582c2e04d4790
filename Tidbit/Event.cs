/*
 * A shader scheduled over a time window. IsActive treats the window as half-open, so Event(2, 5,
 * s) runs at 2 s but not at 5 s. Only StartTime can change after construction.
 */
using System;

namespace Tidbit
{
    public class Event
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; private set; }
        public IShader Shader { get; private set; }

        public bool IsActive(TimeSpan time)
        {
            return time >= StartTime && time < EndTime;
        }

        public Event(TimeSpan startTime, TimeSpan endTime, IShader shader)
        {
            StartTime = startTime;
            EndTime = endTime;
            Shader = shader;
        }
        public Event(double startTimeInSeconds, double endTimeInSeconds, IShader shader)
        {
            StartTime = TimeSpan.FromSeconds(startTimeInSeconds);
            EndTime = TimeSpan.FromSeconds(endTimeInSeconds);
            Shader = shader;
        }
    }
}
