/*
 * Holds a DateTime, an int and a nullable string as settable properties.
 */
using System;

namespace GpsSimulator
{
    public class RxData
    {
        public DateTime DT { get; set; }
        public int Type { get; set; }
        public string? Text { get; set; }
    }

}
