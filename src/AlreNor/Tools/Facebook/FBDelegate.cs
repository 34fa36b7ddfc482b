/*
 * Wraps one Facebook Graph API GET request in a promise. The constructor builds a callback that
 * rejects on cancellation, error text or a missing result dictionary, and otherwise resolves with
 * the raw result parsed as a JSON object. StartCall queues the request through MainThreadExecutor,
 * and callers wait on ResultPromise.
 */
using System;
using System.Collections.Generic;
using AlreNor.Tools.Unity;
using Facebook.Unity;
using AlreNor.Libs.JSON;
using RSG;


namespace AlreNor.Tools.Facebook
{

    public class FBDelegate
    {
        FacebookDelegate<IGraphResult> Deleg;
        Promise<JSONObject> resultPromise;
        readonly string route;
        readonly Dictionary<string, string> parameters;

        public FBDelegate(string route, Dictionary<string, string> parameters = null)
        {
            this.route = route;
            resultPromise = new Promise<JSONObject>();
            // A null argument becomes an empty dictionary, so FB.API always receives one.
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            this.parameters = parameters;

            Deleg = (IGraphResult result) =>
            {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
                {
                    // The rejection message carries the route, the error and the raw result.
                    resultPromise.Reject(new Exception("Route : " + route + " Error: " + result.Error + " result : " + result.RawResult));
                    return;
                }
                var data = JSONNode.Parse(result.RawResult).AsObject;
                resultPromise.Resolve(data);
            };
        }

        public IPromise<JSONObject> ResultPromise { get { return resultPromise; } }

        public void StartCall()
        {
            // The request is issued later, inside an update, not during StartCall itself.
            MainThreadExecutor.ExecuteInUpdate(() => { FB.API(route, global::Facebook.Unity.HttpMethod.GET, Deleg, parameters); });
        }
    }
}
