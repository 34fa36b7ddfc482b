namespace AlreNor.Services.MetaGame
{
    public static class Account
    {
        /// <summary>
        /// Built from DataCache on every call, so a cleared cache gives empty wallets at once.
        /// </summary>
        public static SelfUser GetMyLocalProfile()
        {
            return new SelfUser();
        }
    }
}
