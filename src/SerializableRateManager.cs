using System;

/// <summary>
/// The rate record as the save file keeps it; the date is kept as UTC ticks.
/// </summary>
[Serializable]
public class SerializableRateManager
{
    public long dateTicks;
    public bool rated;
    public bool neverAsk;

    public SerializableRateManager()
    {
    }

    public SerializableRateManager(RateManager rate)
    {
        dateTicks = rate.date.Ticks;
        rated = rate.rated;
        neverAsk = rate.neverAsk;
    }

    public RateManager ToRateManager()
    {
        return new RateManager(new DateTime(dateTicks, DateTimeKind.Utc), rated, neverAsk);
    }
}
