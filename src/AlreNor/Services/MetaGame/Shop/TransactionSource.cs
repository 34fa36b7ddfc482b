namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// Why money moved; sent to the server as an int.
    /// </summary>
    public enum TransactionSource
    {
        NONE = 0,
        SHOP = 1
    }
}
