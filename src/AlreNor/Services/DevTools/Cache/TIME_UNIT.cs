/*
 * Units for a DataCache duration, turned into seconds there.
 */
namespace AlreNor.Services.DevTools.Cache
{
    public enum TIME_UNIT
    {
        Milliseconds,
        Seconds,
        Hours
    }
}
