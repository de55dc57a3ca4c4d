/*
 * Holds the process-wide flag that the settings code reads to choose between standalone and hosted
 * storage.
 */
namespace ElveLia
{
    public static class SessionInfo
    {
        public static bool StandAlone { get; set; }
    }
}
