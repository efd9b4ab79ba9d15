/*
 * Declares an empty internal class with no members or behavior.
 */
namespace GpsSimulator
{
    internal class ConfResource
    {

    }
}
