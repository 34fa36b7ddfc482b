namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Ends the "ads initialization" event key.
    /// </summary>
    public enum INIT_STATE
    {
        DONE
    }
}
