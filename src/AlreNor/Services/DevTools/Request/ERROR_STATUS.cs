/*
 * Kinds of request failure carried by AlreNorError's Status.
 */
namespace AlreNor.Services.DevTools.Request
{
    public enum ERROR_STATUS
    {
        UNKNOWN_ERROR,
        NETWORK_ERROR,
        SERVER_ERROR
    }
}
