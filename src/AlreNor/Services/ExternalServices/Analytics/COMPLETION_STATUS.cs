namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Sent lowercased as the "status" of an EndGame event.
    /// </summary>
    public enum COMPLETION_STATUS
    {
        COMPLETE,
        FAIL
    }
}
