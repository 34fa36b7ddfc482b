namespace AlreNor.Services.Security
{
    /// <summary>
    /// Actions an ActionToken is made for; the name is the token's action_id.
    /// </summary>
    public enum ACTION_ID
    {
        DISPLAY_REWARDED
    }
}
