/*
 * Checks NMEA's checksum against a known GGA sentence, and its UTC fields against clock readings
 * taken just before and after.
 */
using System;
using GpsSimulator;
using Xunit;

public class NmeaTests
{
    [Fact]
    public void CheckSumIsTheXorAfterTheDollar()
    {
        // The XOR covers everything after the $, trailing commas included, and must print as the
        // two hex digits 47.
        Assert.Equal("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47",
            NMEA.AppendCheckSum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"));
    }

    [Fact]
    public void UtcFieldsFollowTheClock()
    {
        DateTime before = DateTime.UtcNow;
        string time = NMEA.GetUtcTime(), date = NMEA.GetUtcDate(), array = string.Join(",", NMEA.GetUtcArray());
        DateTime after = DateTime.UtcNow;

        // Either reading may match, since a second or day can roll over between them.
        Assert.Contains(time, new[] { before.ToString("HHmmss"), after.ToString("HHmmss") });
        Assert.Contains(date, new[] { before.ToString("ddMMyy"), after.ToString("ddMMyy") });
        Assert.Contains(array, new[] { before.ToString("yyyy,MM,dd,HH,mm,ss"), after.ToString("yyyy,MM,dd,HH,mm,ss") });
    }
}
