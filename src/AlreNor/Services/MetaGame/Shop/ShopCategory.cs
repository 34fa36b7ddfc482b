/*
 * Builds a shop category from server JSON: each entry of products becomes a ShopProduct tagged
 * with the category name and stored by its product id, while ToJSON hands back the JSON Init
 * received.
 */
using System.Collections.Generic;
using AlreNor.Libs.JSON;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// JSON: { "name": category name, "products": [ ShopProduct, ... ] }.
    /// </summary>
    public class ShopCategory : JSONBasedClass
    {
        public string Name { get; private set; }

        public Dictionary<string, ShopProduct> Products { get; private set; }

        JSONObject json;

        public override void Init(JSONObject json)
        {
            this.json = json;
            Name = json["name"].AsString;
            Products = new Dictionary<string, ShopProduct>();
            foreach (JSONNode node in json["products"].AsArray.Children)
            {
                var product = new ShopProduct(Name, node.AsObject);
                // Dictionary.Add throws on a repeated id, so ids must be unique within the
                // category.
                Products.Add(product.ProductId, product);
            }
        }

        public override JSONObject ToJSON()
        {
            return json;
        }
    }
}
