using System;

/// <summary>
/// The date the daily rewards count days by. No time server is set up, so it is the device clock.
/// </summary>
public static class GlobalDataTime
{
    public static DateTime GetOnlineDateTime()
    {
        return DateTime.Now;
    }
}
