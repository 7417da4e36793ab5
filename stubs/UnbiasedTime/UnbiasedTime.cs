// Stand-in for the UnbiasedTime plugin (a clock that a change of the device's time cannot fool):
// here it is the device clock (DateTime.UtcNow) plus Offset, which a test or run moves (Offset,
// Advance) to try time away. IsUsingSystemTime says whether the clock is the untrusted device
// clock; it is false unless a test sets UsingSystemTime. The clock is the device's, so
// PlayerLoop.Reset leaves Offset as it is.
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime s_Instance = new UnbiasedTime();

    public static UnbiasedTime Instance
    {
        get { return s_Instance; }
    }

    // Host-side settings.
    public TimeSpan Offset { get; set; }
    public bool UsingSystemTime { get; set; }

    public void Advance(TimeSpan time)
    {
        Offset += time;
    }

    public DateTime UtcNow()
    {
        return DateTime.UtcNow + Offset;
    }

    public bool IsUsingSystemTime()
    {
        return UsingSystemTime;
    }
}
