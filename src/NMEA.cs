using System;
using System.Globalization;

namespace GpsSimulator
{
    /// <summary>
    /// NMEA 0183 lists shown in the combo boxes, whose items the writer prints by stored index,
    /// and the UTC time fields and checksum of the sentences it sends.
    /// </summary>
    public static class NMEA
    {
        public static string[] LatitudeDirection = new string[] { "N", "S" };
        public static string[] LongitudeDirection = new string[] { "E", "W" };
        /// <summary>GGA fix quality: the index is the digit sent.</summary>
        public static string[] SatelliteType = new string[] { "Invalid", "GPS fix", "DGPS fix", "PPS fix", "RTK", "Float RTK", "Estimated", "Manual", "Simulation" };
        /// <summary>Altitude unit.</summary>
        public static string[] CodeLength = new string[] { "M" };

        /// <summary>
        /// Current UTC year, month, day, hour, minute and second.
        /// </summary>
        public static string[] GetUtcArray()
        {
            return DateTime.UtcNow.ToString("yyyy,MM,dd,HH,mm,ss", CultureInfo.InvariantCulture).Split(',');
        }

        /// <summary>
        /// Current UTC time as hhmmss.
        /// </summary>
        public static string GetUtcTime()
        {
            return DateTime.UtcNow.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Current UTC date as ddmmyy.
        /// </summary>
        public static string GetUtcDate()
        {
            return DateTime.UtcNow.ToString("ddMMyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Appends "*" and the XOR of every character after the leading "$" as two hex digits.
        /// </summary>
        public static string AppendCheckSum(string sentence)
        {
            int sum = 0;
            for (int i = 1; i < sentence.Length; i++) sum ^= sentence[i];
            return sentence + "*" + sum.ToString("X2");
        }
    }
}
