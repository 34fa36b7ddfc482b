using System.Text;

using AlreNor.Libs.JSON;
using RSG;
using UnityEngine.Networking;

namespace AlreNor.Services.DevTools.Request
{
    /// <summary>
    /// Posts JSON bodies to the studio API, whose replies read {"data": {...}}.
    /// </summary>
    public static class RequestHandler
    {
        /// <summary>
        /// Host every route is appended to.
        /// </summary>
        public static string BaseUrl = "https://api.alrenor.com";

        /// <summary>
        /// Resolves with the reply's data on a 2xx status; otherwise rejects with an AlreNorError.
        /// </summary>
        public static IPromise<APIResponse> Post(string route, JSONObject body)
        {
            var result = new Promise<APIResponse>();
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
            var request = new UnityWebRequest(BaseUrl + route, "POST", new DownloadHandlerBuffer(), upload);
            request.SetRequestHeader("Content-Type", "application/json");
            request.SendWebRequest().completed += operation =>
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    var status = request.result == UnityWebRequest.Result.ConnectionError ? ERROR_STATUS.NETWORK_ERROR : ERROR_STATUS.SERVER_ERROR;
                    result.Reject(new AlreNorError(status, route + ": " + request.error));
                    return;
                }

                var response = new APIResponse();
                response.Init(JSONNode.Parse(request.downloadHandler.text)["data"].AsObject);
                result.Resolve(response);
            };
            return result;
        }
    }
}
