using System.Collections.Generic;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// The shop categories loaded from the server so far, by name.
    /// </summary>
    public class ShopCatalogue
    {
        public readonly Dictionary<string, ShopCategory> Categories = new Dictionary<string, ShopCategory>();
    }
}
