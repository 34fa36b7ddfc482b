/*
 * Loads images over HTTP with UnityWebRequestTexture and keeps the sprites in a static dictionary
 * keyed by url. Callers get an RSG promise, resolved at once from the dictionary or settled when
 * the request completes.
 */
using System;
using System.Collections.Generic;

using RSG;
using UnityEngine;
using UnityEngine.Networking;

namespace AlreNor.Services.DevTools
{
    public static class Media
    {
        private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// Downloads the image once per url and gives it as a centred sprite.
        /// </summary>
        public static IPromise<Sprite> GetSprite(string url)
        {
            Sprite sprite;
            // A cached Sprite that was destroyed compares equal to null, so its url is downloaded
            // again and the entry overwritten.
            if (sprites.TryGetValue(url, out sprite) && sprite != null)
                return Promise<Sprite>.Resolved(sprite);

            var result = new Promise<Sprite>();
            UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
            request.SendWebRequest().completed += operation =>
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    result.Reject(new Exception(url + ": " + request.error));
                    return;
                }

                Texture2D texture = DownloadHandlerTexture.GetContent(request);
                // The rect spans the whole texture, e.g. Rect(0, 0, 256, 128) for a 256x128 image,
                // and pivot (0.5, 0.5) is its centre.
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprites[url] = sprite;
                result.Resolve(sprite);
            };
            return result;
        }
    }
}
