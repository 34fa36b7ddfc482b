/*
 * Fetches lists of promoted apps for a given ad format from a remote endpoint and turns each JSON
 * entry into a CrossPromotionModel, with its links, creatives, format config and organization. The
 * controller can pick one app at random, weighted by each model's Weight, and records the last
 * pick for each format string in the shared promotions dictionary. GetCrossPromos creates that
 * dictionary, so it must run before the list-taking GetRandomCrossPromo is called directly.
 * GetInterstitial pauses game time, plays a full-screen interstitial scene and always restores
 * time. CrossPromotionBehaviour is a UI base component that loads a random promotion once, hands
 * it to a subclass to show, sizes it to the screen and opens the tracked link on click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreNor.Services.DevTools.Request;
using RSG;
using AlreNor.Tools.Extensions;

namespace AlreNor.Services.MetaGame.CrossPromotion
{
	public static class CrossPromotionController
    {
        /// <summary>
        /// Last promotion picked for each format string, written by the list overload of
        /// GetRandomCrossPromo; null until GetCrossPromos first runs.
        /// </summary>
        public static Dictionary<string, CrossPromotionModel> promotions;

        /// <summary>
        /// Maps each format enum to the format name sent to the server and its reference pixel
        /// size; the two video formats carry isVideo = true. An enum value missing from this table
        /// makes the indexers in GetCrossPromos and the model constructor throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<CROSSPROMOTION_FORMAT, CrossPromotionFormat> crossPromotionAdsFormat = new Dictionary<CROSSPROMOTION_FORMAT, CrossPromotionFormat>()
        {
            { CROSSPROMOTION_FORMAT.POPUP, new CrossPromotionFormat("popup", 900, 1500) },
            { CROSSPROMOTION_FORMAT.HUB_FEATURE , new CrossPromotionFormat("hub_feature", 720, 400)},
            { CROSSPROMOTION_FORMAT.VIDEO_SQUARE_404_434 , new CrossPromotionFormat("video_square_404_434", 404, 434, true)},
            { CROSSPROMOTION_FORMAT.VIDEO_INTERSTITIAL_320_570 , new CrossPromotionFormat("video_interstitial_320_570", 320, 570, true)},
            { CROSSPROMOTION_FORMAT.BANNER_728_90, new CrossPromotionFormat("banner_728_90", 728, 90)},
        };

        /// <summary>
        /// Builds the query, asks the data loader for the "applications" array and converts every
        /// element into a model of the requested format. The promise rejects only if the format
        /// name is null or the load fails.
        /// </summary>
        public static IPromise<List<CrossPromotionModel>> GetCrossPromos(CROSSPROMOTION_FORMAT formatEnum, string targetDevice = null,bool forceReset = false,bool adminUse = false)
        {
            // Indexing the table throws before any promise exists when formatEnum is not
            // registered, so that case surfaces as an exception and not as a rejection.
            var format = crossPromotionAdsFormat[formatEnum].adsType;

            if (promotions == null)
            {
                promotions = new Dictionary<string, CrossPromotionModel>();
            }

            if (format == null)
                return Promise<List<CrossPromotionModel>>.Rejected(new AlreNorError(DevTools.Request.ERROR_STATUS.UNKNOWN_ERROR, "Ads Type is not registered in SDK."));
            

            var dataQuery = new AlreNor.Libs.JSON.JSONObject();
            dataQuery.Add("format", format);
            // With no target device the request is made for "android", and that value also goes
            // into the cache key and file name.
            if (targetDevice != null)
            {
                dataQuery.Add("platform", targetDevice);
            } else {
                dataQuery.Add("platform", "android");
            }

            const string endPoint = "/public/cross_promotion/get/promotions";
            const string jsonKey = "applications";
            // Cache key and file name combine format and platform, so each pair is stored apart;
            // for example POPUP with no device gives "CROSS_PROMOTION_APPS_popup_android".
            var cacheKey = $"CROSS_PROMOTION_APPS_{format}_{(string)dataQuery["platform"]}";
            var procachePath = $"cross_promotion_apps_{format}_{(string)dataQuery["platform"]}.json";

            return DevTools.DataLoader.GetJSONArray(
                endPoint,
                jsonKey,
                dataQuery,
                cacheKey,
                isProCache: true,
                procachePath: procachePath,
                admin: adminUse,
                isEncoded: false,
                forceReset: forceReset,
                activateCache: true
            ).Then(promotedApps =>
            {
                var promotedAppsConvertedToModel = new List<CrossPromotionModel>();
                // Init discards InitWithCheck's result, so entries with missing fields are still
                // added here, only partly filled.
                for (int i = 0; i < promotedApps.Count; i++)
                {
                    promotedAppsConvertedToModel.Add(new CrossPromotionModel(promotedApps[i].AsObject, formatEnum));
                }
                
                return Promise<List<CrossPromotionModel>>.Resolved(promotedAppsConvertedToModel);
            });
        }

        

        /// <summary>
        /// Weighted pick: draws a number from 1 to the sum of weights and walks the list,
        /// subtracting weights until the number reaches zero or below. With weights 3, 1, 2 the sum
        /// is 6; draws 1 to 3 pick the first app, 4 picks the second and 5 or 6 pick the third.
        /// </summary>
        public static CrossPromotionModel GetRandomCrossPromo(List<CrossPromotionModel> promotedApps)
        {
            // Null or empty input yields a blank model, not null, so callers can always read the
            // result.
            if (promotedApps == null || promotedApps.Count == 0)
            {
                return new CrossPromotionModel();
            }
            // The format string of the first entry becomes the key in promotions for whichever app
            // is picked.
            var crossPromotionFormat = promotedApps.First().AdsFormat;
            var promotedAppsCorrected = new List<CrossPromotionModel>();
            int totalWeight = 0;
            for (int i = 0; i < promotedApps.Count; i++)
            {
                // Builds a fresh model for every entry, all tagged with the first entry's format
                // enum, and the weights are then read from these rebuilt models.
                promotedAppsCorrected.Add(new CrossPromotionModel(promotedApps[i].AsObject, promotedApps.First().AdsFormatEnum));
                totalWeight += promotedAppsCorrected[i].Weight;
            }
            Random rnd = new Random();
            // Random.Next(n) returns 0 to n-1, so adding one gives 1 to totalWeight. When all
            // weights are 0, Next(0) returns 0, the number stays at 1 through the loop and the
            // last app is picked.
            var rndNumber = rnd.Next(totalWeight) + 1;

            int selectedPromoIndex = -1;
            // A weight-0 app is skipped whenever an app after it still has weight, because
            // subtracting 0 leaves the number positive.
            while (rndNumber > 0 && selectedPromoIndex + 1 < promotedAppsCorrected.Count)
            {
                selectedPromoIndex++;
                rndNumber -= promotedAppsCorrected[selectedPromoIndex].Weight;
            }

            // Guards the index before it is used. Any non-empty list has at least one pass through
            // the loop, so this branch returns a blank model only if the index falls outside the
            // list.
            if (selectedPromoIndex < 0 || selectedPromoIndex >= promotedAppsCorrected.Count)
            {
                AlreNor.Services.UI.UltimateConsole.ShellLog.Log(AlreNor.Services.UI.UltimateConsole.ShellLog.LogSource.CrossPromotion, "No app to promote");
                return new CrossPromotionModel();
            }

            var randomCrossPromoModel = promotedAppsCorrected[selectedPromoIndex];

            // Overwrites the previous pick for this format, so promotions always holds the most
            // recent choice per format string.
            if (promotions.ContainsKey(crossPromotionFormat))
            {
                promotions[crossPromotionFormat] = randomCrossPromoModel;
            }
            else
            {
                promotions.Add(crossPromotionFormat, randomCrossPromoModel);
            }
            return randomCrossPromoModel;
        }

        /// <summary>
        /// Convenience overload: fetches the list with GetCrossPromos, which also creates
        /// promotions, then picks from it. An empty list resolves with a blank model instead of
        /// rejecting.
        /// </summary>
        public static IPromise<CrossPromotionModel> GetRandomCrossPromo(CROSSPROMOTION_FORMAT formatEnum, string targetDevice = null, bool forceReset = false,bool adminUse = false)
        {
            return GetCrossPromos(formatEnum, targetDevice, forceReset,adminUse).Then((promotedApp) => {
                return Promise<CrossPromotionModel>.Resolved(GetRandomCrossPromo(promotedApp));
            });
        }

        public static IPromise<bool> GetInterstitial(string location = null)
        {
	        // This rejection happens before the chain below is built, so the final Catch never
	        // sees it; the caller gets a rejected promise here, while later failures resolve
	        // false.
	        if (!CrossPromotionManager.Instance.IsCrossPromoReady(CROSSPROMOTION_FORMAT.VIDEO_INTERSTITIAL_320_570))
	        {
		        return Promise<bool>.Rejected(new Exception("CrossPromo is not ready"));	
	        }
	        
            // Loads the interstitial scene, and the promise continues with the scene's root
            // object.
            return AlreNor.Tools.Unity.ASceneController.LoadSceneAsync("CrossPromoInterstitial").Then(rootObject =>
            {
                // Game time stops while the interstitial is shown; both the success branch and the
                // Catch set it back to 1.
                UnityEngine.Time.timeScale = 0f;
                var sceneVideoResult = rootObject.gameObject.GetComponent<SceneCrossPromoInterstitial>();
                if (sceneVideoResult == null)
                {
                    return Promise.Rejected(new Exception("No Root SceneCrossPromoInterstitial Found"));
                }
                
                // Passes the caller's location, which may be null, to the interstitial view before
                // waiting.
                sceneVideoResult.InterstitialView.SetLocation(location);

                // The chain waits on this promise, so time resumes and true is returned only after
                // the ad closes.
                return sceneVideoResult.AdClosed;
            }).Then(() =>
            {
                UnityEngine.Time.timeScale = 1f;
                return Promise<bool>.Resolved(true);
            }).Catch((Exception err) =>
            {
                // Every failure after the not-ready check, such as a missing root component,
                // resolves to false instead of rejecting, with time running again.
                UnityEngine.Time.timeScale = 1f;
                return Promise<bool>.Resolved(false);
            });
        }
    }

    /// <summary>
    /// Fixed description of one ad format: the name sent to the server, a reference size in pixels
    /// and whether it is a video.
    /// </summary>
    public class CrossPromotionFormat
    {
        public string adsType {get; private set;}
        public bool isVideo {get; private set;}
        public UnityEngine.Vector2 size {get; private set;}
        
        public CrossPromotionFormat(string adsType, int width, int height, bool isVideo = false)
        {
            this.adsType = adsType;
            this.isVideo = isVideo;
            this.size = new UnityEngine.Vector2(width, height);
        }
    }

    /// <summary>
    /// Set of URLs keyed by platform name, built from a JSON object and written back as the same
    /// flat object.
    /// </summary>
    public class CrossPlaterformLinks : AlreNor.Libs.JSON.JSONBasedClass
    {
        Dictionary<string, string> links;
        public CrossPlaterformLinks()
        {
            links = new Dictionary<string, string>();
        }

        public CrossPlaterformLinks(AlreNor.Libs.JSON.JSONObject json):this()
        {
            Init(json);
        }

        /// <summary>
        /// Copies every key of the JSON object as a string URL. Dictionary.Add throws on a key that
        /// is already present, so a second Init on the same instance with overlapping keys fails.
        /// </summary>
        public override void Init(AlreNor.Libs.JSON.JSONObject json)
		{
			foreach (var key in json.Keys)
			{
                links.Add(key, json[key].AsString);
            }
		}

        public override AlreNor.Libs.JSON.JSONObject ToJSON()
        {
            var res = new AlreNor.Libs.JSON.JSONObject();
            foreach (var item in links)
            {
                res.Add(item.Key, item.Value);
            }
            return res;
        }

        public bool TryGetValue(string key, out string url)
        {
            return links.TryGetValue(key, out url);
        }

        /// <summary>
        /// Returns null when no platform link exists. Otherwise it returns the first link found in
        /// the order universal, android, web, ios, with tracking parameters added as a query
        /// string.
        /// </summary>
        public string GetURL(string adsFormat = null, string creativeId = null)
        {
            var preferedPlatformOrder = new List<string>() { "universal", "android", "web", "ios" };
            string url = null;

            foreach (var platform in preferedPlatformOrder)
            {
                if (links.ContainsKey(platform))
                {
                    url = links[platform];
                    break;
                }
            }
            if (url == null)
                return null;

            // Tracking identity comes from the device's unique identifier, and the site id comes
            // from the application slug when an application is loaded, or from the Unity bundle
            // identifier if not.
            string advertisingId = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            var siteId = AlreNor.Services.GamingCloud.ApplicationController.Application != null ? AlreNor.Services.GamingCloud.ApplicationController.Application.Slug : UnityEngine.Application.identifier;

            // Only when both values are given, the site id gets a $-separated suffix; for example
            // slug "game", format "popup" and creative "c1" give "game$popup$c1".
            if (adsFormat != null && creativeId != null)
            {
                siteId = $"{siteId}${adsFormat}${creativeId}";
            }

            var query = new AlreNor.Libs.JSON.JSONObject
            {
                { "advertising_id" , advertisingId},
                { "site_id" , siteId },
                { "remote_click_id" , Guid.NewGuid().ToString() }
            };

            return AlreNor.Tools.NET.WebRequest.BuildQueryString(url, query);
        }
    }

    /// <summary>
    /// One creative of a format, with its id and media URL, and a sprite that is loaded once and
    /// kept.
    /// </summary>
    public class CrossPromotionCreative : AlreNor.Libs.JSON.JSONBasedClass
    {
        public string Url { get; private set; }
        public string CreativeId { get; private set;}
        

        private UnityEngine.Sprite _sprite;
        private string AdsFormat;
        

        public CrossPromotionCreative()
        {
        }

        public CrossPromotionCreative(AlreNor.Libs.JSON.JSONObject json, string adsFormat)
        {
            this.AdsFormat = adsFormat;
            Init(json);
        }

        public override void Init(AlreNor.Libs.JSON.JSONObject json)
		{
            // Reads creative_id without AsString, unlike url below.
            this.CreativeId = json["creative_id"];
            this.Url = json["url"].AsString;
            // Rewrites two fixed host-and-path prefixes into host-style forms before the URL is
            // stored and used for loading.
            this.Url = this.Url.Replace("s3-eu-west-1.amazonaws.com/api.gamestudio.example", "s3.api.gamestudio.example");
            this.Url = this.Url.Replace("s3-eu-west-1.amazonaws.com/stage.api.gamestudio.example", "s3.stage.api.gamestudio.example");
		}

        public override AlreNor.Libs.JSON.JSONObject ToJSON()
        {
            AlreNor.Libs.JSON.JSONObject jsonCreative = new AlreNor.Libs.JSON.JSONObject();
            AlreNor.Libs.JSON.JSONObject jsonMedia = new AlreNor.Libs.JSON.JSONObject()
            {
                {"creative_id", this.CreativeId },
                {"url", this.Url }
            };

            jsonCreative.Add(this.AdsFormat, jsonMedia);

            return jsonMedia;
        }

        /// <summary>
        /// The first successful load stores the sprite, and later calls resolve at once. Calls made
        /// before that load finishes each start their own download.
        /// </summary>
        public IPromise<UnityEngine.Sprite> GetSprite()
        {
            if (this._sprite != null)
            {
                return Promise<UnityEngine.Sprite>.Resolved(this._sprite);
            }
            
            return DevTools.Media.GetSprite(Url).Then(sprite =>
            {
                this._sprite = sprite;
                return sprite;
            });
        }
    }

    /// <summary>
    /// Display settings for a format as sent by the server: size in pixels and video playback
    /// flags.
    /// </summary>
    public class CrossPromotionFormatConfig : AlreNor.Libs.JSON.JSONBasedClass
    {
        public int Width { get; private set;}
        public int Height { get; private set; }
        public bool IsVideo { get; private set; }
        public bool DisableSound { get; private set; }
        public bool DoesLoop { get; private set; }
        private string AdsFormat { get; set;}


        public CrossPromotionFormatConfig()
        {
        }

        public CrossPromotionFormatConfig(AlreNor.Libs.JSON.JSONObject json, string adsFormat)
        {
            AdsFormat = adsFormat;
            Init(json);
        }

        /// <summary>
        /// Keys are read as given in the JSON, in camelCase, unlike the snake_case keys used
        /// elsewhere in the payload.
        /// </summary>
        public override void Init(AlreNor.Libs.JSON.JSONObject json)
        {
            this.Width = json["width"].AsInt;
            this.Height = json["height"].AsInt;
            this.IsVideo = json["isVideo"].AsBool;
            this.DisableSound = json["disableSound"].AsBool;
            this.DoesLoop = json["doesLoop"].AsBool;
        }

        public override AlreNor.Libs.JSON.JSONObject ToJSON()
        {
            return new AlreNor.Libs.JSON.JSONObject()
            {
                {"width", this.Width },
                {"height", this.Height },
                {"isVideo", this.IsVideo},
                {"disableSound", this.DisableSound},
                {"doesLoop", this.DoesLoop}
            };
        }
    }

    /// <summary>
    /// One promoted app, parsed from a server entry: identity, store ids, weight for random
    /// selection, tracking links, and the creatives and config for its single ad format.
    /// </summary>
    public class CrossPromotionModel : AlreNor.Libs.JSON.JSONBasedClass
    {
        public string Name { get; private set; }
        public string Slug { get; private set; }
        /// <summary>
        /// Url Icone of the Project.
        /// </summary>
        public string IconUrl { get; private set; }
        public string iOSAppId { get; private set; }
        public string AndroidAppId { get; private set; }
        public CrossPromotionOrganization Organization { get; private set; }
        /// <summary>
        /// Stays 0 when the JSON has no weight, and a weight-0 app is then chosen only in the cases
        /// described in GetRandomCrossPromo.
        /// </summary>
        public int Weight { get; private set; }
        public string AdsFormat { get; private set; }
        public CROSSPROMOTION_FORMAT AdsFormatEnum { get; private set; }

        public CrossPromotionFormatConfig FormatConfig { get; private set; }
        public CrossPlaterformLinks ClickTrackingLinks { get; private set; }
        public CrossPlaterformLinks ImpressionTrackingLinks { get; private set; }
        
        public Dictionary<string, CrossPromotionCreative> Creatives { get; private set; }
        /// <summary>
        /// Public field that no method here reads or writes.
        /// </summary>
        public string LoadedCrossPromoId;

        public CrossPromotionModel() { }

        /// <summary>
        /// Passing null JSON makes InitWithCheck return at once, so only AdsFormat and
        /// AdsFormatEnum are set.
        /// </summary>
        public CrossPromotionModel(CROSSPROMOTION_FORMAT adsFormat):this(null, adsFormat)
        {
        }

        public CrossPromotionModel(AlreNor.Libs.JSON.JSONObject json, CROSSPROMOTION_FORMAT adsFormatEnum)
        {
            // Format name and enum are set before Init, because InitWithCheck needs AdsFormat to
            // find the matching media block.
            AdsFormat = CrossPromotionController.crossPromotionAdsFormat[adsFormatEnum].adsType;
            AdsFormatEnum = adsFormatEnum;
            Init(json);
        }

        /// <summary>
        /// Init the current instance based on the given JSON and return
        /// if the json is usable or not
        /// </summary>
        /// <param name="json">cross promotion JSON you want to get model from </param>
        /// <returns>true if there is none missing fields, false otherwise</returns>
        public bool InitWithCheck(AlreNor.Libs.JSON.JSONObject json)
		{
            if (json == null)
            {
                return false;
            }
            // Name and slug are assigned before any check, so a model that fails validation can
            // still hold them and any other fields set before the failing check.
            this.Name = json["name"].AsString;
            this.Slug = json["slug"].AsString;

            if (!json.Has("icon_url")) 
            {
                return false;
            }
            this.IconUrl = json["icon_url"].AsString;
            this.iOSAppId = json["iosAppId"].AsString;
            this.AndroidAppId = json["androidAppId"].AsString;

            var organization = json["organization"].AsObject;

            if (json.Has("weight"))
            {
                this.Weight = json["weight"].AsInt;
            }

            if (!json.Has("cross_promotion_config")) {
                return false;
            }

            var jsonCrossPromo = json["cross_promotion_config"].AsObject;

            // Impression links are not checked, unlike click links; their object is read below
            // without a presence test.
            if (!jsonCrossPromo.Has("links")) 
            {
                return false;
            }

            var jsonLinks = jsonCrossPromo["links"].AsObject;
            var jsonImpressionLinks = jsonCrossPromo["impression_tracking_links"].AsObject;
            

            this.Organization = new CrossPromotionOrganization(organization);
            this.ClickTrackingLinks = new CrossPlaterformLinks(jsonLinks);
            this.ImpressionTrackingLinks = new CrossPlaterformLinks(jsonImpressionLinks);

            // An entry counts as unusable when none of universal, android, web or ios has a click
            // link. This call also adds a fresh click id, which is then thrown away.
            if (ClickTrackingLinks.GetURL(null, null) == null)
            {
                return false; 
            }

            if(this.AdsFormat == null)
            {
		        return false;
	        }

            var mediasByFormat = json["cross_promotion_medias"].AsObject;
            // Picks the media block for this model's own format only; media for other formats in
            // the same entry are ignored.
            var jsonMedias = mediasByFormat[this.AdsFormat];
            
            // With no media for the format, Creatives and FormatConfig stay null and the method
            // still returns true.
            if (jsonMedias.Count > 0)
            {
                var creativesObjects = jsonMedias["creatives"].AsArray;
            
                this.Creatives = new Dictionary<string, CrossPromotionCreative>();

                for (int i = 0; i < creativesObjects.Count; i++)
                {
                    var creative = new CrossPromotionCreative(creativesObjects[i].AsObject, this.AdsFormat);
                    // Creatives are keyed by id, so two creatives with the same id make
                    // Dictionary.Add throw.
                    this.Creatives.Add(creative.CreativeId, creative);
                }
                this.FormatConfig = new CrossPromotionFormatConfig(jsonMedias["config"].AsObject, this.AdsFormat);
            }

            return true;
		}

        public override void Init(AlreNor.Libs.JSON.JSONObject json)
		{
            InitWithCheck(json);
        }

        /// <summary>
        /// Rebuilds the shape that InitWithCheck reads, with media nested under this model's format
        /// name. It reads Creatives, FormatConfig, Organization and both link sets without null
        /// checks, so it expects a model built from complete JSON.
        /// </summary>
        public override AlreNor.Libs.JSON.JSONObject ToJSON()
        {
            var result = new AlreNor.Libs.JSON.JSONObject();

            AlreNor.Libs.JSON.JSONObject jsonCrossPromo = new  AlreNor.Libs.JSON.JSONObject();
            jsonCrossPromo.Add("links", this.ClickTrackingLinks.ToJSON());
            jsonCrossPromo.Add("impression_tracking_links", this.ImpressionTrackingLinks.ToJSON());

            var medias = new Dictionary<string, AlreNor.Libs.JSON.JSONNode>();

            List<CrossPromotionCreative> convertedCreatives = new List<CrossPromotionCreative>();
            foreach (var creative in this.Creatives)
            {
                convertedCreatives.Add(creative.Value);
            }

            var jsonData = new AlreNor.Libs.JSON.JSONObject();
            jsonData.Add("creatives", AlreNor.Tools.Extensions.JSONExtensions.ConvertIntoJSONArray(convertedCreatives));
            jsonData.Add("config", this.FormatConfig.ToJSON());

            medias.Add(this.AdsFormat, jsonData);

            result.Add("name", this.Name);
            result.Add("slug", this.Slug);
            result.Add("icon_url", this.IconUrl);
            result.Add("iosAppId", this.iOSAppId);
            result.Add("androidAppId", this.AndroidAppId);
            result.Add("weight", this.Weight);

            result.Add("organization", this.Organization.ToJSON());
            result.Add("cross_promotion_config", jsonCrossPromo);
            result.Add("cross_promotion_medias", medias.ConvertToJSON());

            return result;
        }


        public UnityEngine.Sprite AppIconSprite { get; private set; }

        /// <summary>
        /// Same once-only caching as CrossPromotionCreative.GetSprite, applied to the app icon URL.
        /// </summary>
        public IPromise<UnityEngine.Sprite> GetAppIcon()
        {
            if (AppIconSprite != null)
            {
                return Promise<UnityEngine.Sprite>.Resolved(AppIconSprite);
            }
            
            return DevTools.Media.GetSprite(IconUrl).Then(sprite =>
            {
                AppIconSprite = sprite;
                return sprite;
            });
        }

        /// <summary>
        /// Picks a uniform index below Creatives.Count and walks the dictionary in enumeration
        /// order to it. An empty dictionary gives index 0, the loop body never runs, and the result
        /// is an empty string.
        /// </summary>
        public string GetRandomCreativeId()
        {
            Random rnd = new Random();
            int selectedIndex = rnd.Next(0, Creatives.Count);

            string selectedCreativeId = String.Empty;

            int i = 0;
            foreach (var creative in Creatives)
            {
                if (i == selectedIndex)
                {
                    selectedCreativeId = creative.Value.CreativeId;
                    break;
                }

                i++;
            }
            return selectedCreativeId;
        }
    }
    public class CrossPromotionOrganization : AlreNor.Libs.JSON.JSONBasedClass
    {
        public string Name { get; private set; }
        public string Slug { get; private set; }

        public CrossPromotionOrganization() { }

        public CrossPromotionOrganization(AlreNor.Libs.JSON.JSONObject json)
        {
            Init(json);
        }

        public override void Init(AlreNor.Libs.JSON.JSONObject json)
        {
            this.Name = json["name"].AsString;
            this.Slug = json["slug"].AsString;
        }
        
        public override AlreNor.Libs.JSON.JSONObject ToJSON()
        {
            return new AlreNor.Libs.JSON.JSONObject()
            {
                { "name", this.Name },
                { "slug", this.Slug }
            };
        }
    }

    /// <summary>
    /// Base for a clickable cross-promotion UI element: subclasses show the promotion in DisplayAds
    /// and may react through BeforeLoading and FailedPromotion.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(UnityEngine.UI.Image))]
    [UnityEngine.RequireComponent(typeof(UnityEngine.UI.Button))]
    public abstract class CrossPromotionBehaviour: UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] 
        protected CROSSPROMOTION_FORMAT adsFormat;
        /// <summary>
        /// Largest share of screen width and height the element may use when ResizeElement scales
        /// it.
        /// </summary>
        [UnityEngine.SerializeField] protected float widthScale = 0.8f;
        [UnityEngine.SerializeField] protected float heightScale = 0.8f;
        [UnityEngine.SerializeField] 
        protected UnityEngine.UI.Image Image;
        [UnityEngine.SerializeField] 
        protected UnityEngine.UI.Button Button;
        public bool IsLoading { get; protected set; }

        private CrossPromotionModel _promotion;
        /// <summary>
        /// Makes the load happen only on the first enable in this component's lifetime; later
        /// enables keep the promotion already shown.
        /// </summary>
        private bool alreadyEnabled = false;


        private void OnEnable()
        {
            if (alreadyEnabled)
            {
                return;
            }
            alreadyEnabled = true;

            // Image and button start hidden and inactive; turning them back on is left to the
            // subclass.
            Image.enabled = false;
            Button.enabled = false;

            BeforeLoading();
            IsLoading = true;

            // Always uses the default platform and cache settings for this format. A blank model
            // from an empty list still reaches DisplayAds, and only a rejection reaches the catch.
            CrossPromotionController.GetRandomCrossPromo(adsFormat).Then(promo =>
            {
                _promotion = promo;
                DisplayAds(promo);
                return promo;
            }).CatchInMainThread(err =>
            {
                AlreNor.Services.UI.UltimateConsole.ShellLog.LogWarning(AlreNor.Services.UI.UltimateConsole.ShellLog.LogSource.CrossPromotion, err);
                this.FailedPromotion();
                // IsLoading is cleared here only; on success the subclass is responsible for it.
                this.IsLoading = false;
            });
        }

        protected virtual void BeforeLoading() { }
        protected virtual void FailedPromotion() { }
        protected abstract void DisplayAds(CrossPromotionModel promotion);

        /// <summary>
        /// Needs a loaded promotion. It does nothing when no click link exists, and otherwise logs
        /// a click event with the app name and format before opening the tracked link.
        /// </summary>
        protected virtual void OnClickAds()
        {
            var adsLink = _promotion.ClickTrackingLinks.GetURL(null, null);
            if (adsLink == null)
            {
                return;
            }

            var customData = new Dictionary<string, object>()
                {
                    { "APP_NAME", _promotion.Name },
                    { "TYPE", _promotion.AdsFormat }
                };

            // The event goes to every provider listed in this combined flag set.
            var providers = Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.UNITY | 
                    Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.FACEBOOK | 
                    Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.WEB_GL | 
                    Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.ANSWERS | 
                    Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.GAME_ANALYTICS |
                    Services.ExternalServices.Analytics.AnalyticsCenter.PROVIDERS.FIREBASE;

            Services.ExternalServices.Analytics.AnalyticsCenter.SendEvent("CROSSPROMO_CLICKED", customData, providers);

            UnityEngine.Application.OpenURL(adsLink);
        }

        /// <summary>
        /// Scales the format's reference size by a single factor, keeping its aspect ratio, so it
        /// fits inside the scaled screen. On a 1080x1920 screen with scales 0.8 and a 900x1500
        /// format, the ratios are 0.96 and 1.024, and the smaller one gives a size of 864x1440.
        /// </summary>
        protected void ResizeElement(UnityEngine.RectTransform transform)
        {
            var ratioWidth = UnityEngine.Screen.width * widthScale / _promotion.FormatConfig.Width;
            var ratioHeight = UnityEngine.Screen.height * heightScale / _promotion.FormatConfig.Height;

            // Choosing the smaller ratio keeps both dimensions within their limits; FormatConfig
            // must be set, so the promotion needs media for its format.
            transform.sizeDelta = new UnityEngine.Vector2(_promotion.FormatConfig.Width, _promotion.FormatConfig.Height) * (ratioWidth < ratioHeight ? ratioWidth : ratioHeight);
        }
    }
}
