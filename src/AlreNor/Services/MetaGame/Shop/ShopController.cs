using System;
using AlreNor.Libs.JSON;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools;
using AlreNor.Services.MetaGame.Money;
using RSG;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// Categories come from the game server; what the player owns and has active is kept on the
    /// device, one ShopSaveModule per category cached under "SHOP_" + the category name.
    /// </summary>
    public static class ShopController
    {
        static readonly ShopCatalogue catalogue = new ShopCatalogue();

        /// <summary>
        /// Loaded from the server once per run; later calls resolve with the same category.
        /// </summary>
        public static IPromise<ShopCategory> GetCategory(string name)
        {
            ShopCategory category;
            if (catalogue.Categories.TryGetValue(name, out category))
                return Promise<ShopCategory>.Resolved(category);

            var body = new JSONObject
            {
                { "category", name }
            };
            return DataLoader.GetOne<ShopCategory>("/public/shop/category/get", "category", body).Then(loaded =>
            {
                // Two loads may overlap; the first one kept is the one every caller gets.
                if (!catalogue.Categories.ContainsKey(name))
                    catalogue.Categories.Add(name, loaded);
                return catalogue.Categories[name];
            });
        }

        /// <summary>
        /// Pays amount of currency through MoneyController, nothing for CURRENCY.NONE, then marks
        /// the product owned. Rejects when the payment is refused.
        /// </summary>
        public static IPromise<ShopProduct> UnlockShopProduct(string category, string productId, int amount, CURRENCY currency)
        {
            return GetCategory(category).Then(shopCategory =>
            {
                ShopProduct product = shopCategory.Products[productId];
                IPromise<WalletView> payment = currency == CURRENCY.NONE
                    ? Promise<WalletView>.Resolved(null)
                    : MoneyController.Pay(currency, amount, TransactionSource.SHOP);
                return payment.Then(wallet =>
                {
                    ShopSaveModule module = GetSaveModule(category);
                    module.Unlock(productId);
                    module.Save();
                    return product;
                });
            });
        }

        /// <summary>
        /// Makes the product the active one of its category; rejects a product the player does not
        /// own.
        /// </summary>
        public static IPromise<ShopProduct> ActivateProduct(ShopProduct product)
        {
            ShopSaveModule module = GetSaveModule(product.Category);
            if (!module.IsUnlocked(product.ProductId))
                return Promise<ShopProduct>.Rejected(new Exception(product.ProductId + " is not owned"));

            module.Activate(product.ProductId);
            module.Save();
            return Promise<ShopProduct>.Resolved(product);
        }

        /// <summary>
        /// Resolves with the category's active product, or null when none is.
        /// </summary>
        public static IPromise<ShopProduct> GetCategoryActivated(string category)
        {
            return GetCategory(category).Then(shopCategory =>
            {
                string activated = GetSaveModule(category).Activated;
                ShopProduct product = null;
                if (activated != null)
                    shopCategory.Products.TryGetValue(activated, out product);
                return product;
            });
        }

        /// <summary>
        /// Restored from DataCache on every use, so clearing the cache takes effect at once.
        /// </summary>
        internal static ShopSaveModule GetSaveModule(string category)
        {
            var module = new ShopSaveModule();
            module.Restore("SHOP_" + category, false);
            return module;
        }
    }
}
