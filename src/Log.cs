/*
 * Holds a log record as three nullable, settable string properties.
 */
namespace GpsSimulator;

public class Log
{
    public string? datetime { get; set; }
    public string? type { get; set; }
    public string? data { get; set; }
}
