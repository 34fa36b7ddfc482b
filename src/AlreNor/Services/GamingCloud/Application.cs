/*
 * Holds the slug, Android app id and name of the application record, read from and written to JSON
 * under the keys slug, androidAppId and name.
 */
using AlreNor.Libs.JSON;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// The studio's record of this game.
    /// </summary>
    public class Application : JSONBasedClass
    {
        public string Slug { get; private set; }
        public string AndroidAppId { get; private set; }
        public string Name { get; private set; }

        public Application()
        {
        }

        public override void Init(JSONObject json)
        {
            // These are the same three keys ToJSON writes, so passing a ToJSON result back to Init
            // restores every field.
            Slug = json["slug"].AsString;
            AndroidAppId = json["androidAppId"].AsString;
            Name = json["name"].AsString;
        }

        public override JSONObject ToJSON()
        {
            return new JSONObject()
            {
                { "slug", Slug },
                { "androidAppId", AndroidAppId },
                { "name", Name }
            };
        }
    }
}
