// Stand-in for the studio's game server (its API host): a small HTTP server on 127.0.0.1 answering the
// routes the SDK calls in the {"data":{...}} shape, from the JSON files of its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public class GameServerStub : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataDir;
        private Dictionary<string, int> balances = new Dictionary<string, int>();

        public string BaseUrl { get; }

        /// <summary>Setting: the JSON file the balances are kept in across runs; unset keeps them in memory.</summary>
        public string BalancesPath { get; set; }

        public GameServerStub(int port = 0, string dataDir = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.dataDir = dataDir ?? Path.Combine(Path.GetDirectoryName(typeof(GameServerStub).Assembly.Location), "GameServer", "data");
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>Answers one request at a time, so the balances need no lock.</summary>
        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // the listener was closed
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string route = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod == "GET" && route.StartsWith("/icons/") && route.EndsWith(".png"))
            {
                Send(context, 200, "image/png", BlankPng.Bytes);
                return;
            }
            try
            {
                string text = new StreamReader(context.Request.InputStream).ReadToEnd();
                var body = text.Length > 0 ? JsonNode.Parse(text).AsObject() : new JsonObject();
                var data = Answer(route, body);
                Send(context, 200, "application/json", Encoding.UTF8.GetBytes(new JsonObject { ["data"] = data }.ToJsonString()));
            }
            catch (Exception error)
            {
                int code = error is ServerError serverError ? serverError.Code : 500;
                var reply = new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = error.Message } };
                Send(context, code, "application/json", Encoding.UTF8.GetBytes(reply.ToJsonString()));
            }
        }

        private JsonObject Answer(string route, JsonObject body)
        {
            switch (route)
            {
                case "/public/shop/category/get":
                    return new JsonObject { ["category"] = ReadData("shop_" + (string)body["category"] + ".json") ?? throw new ServerError(404, "Unknown category " + (string)body["category"]) };
                case "/public/achievements/get":
                    return new JsonObject { ["achievements"] = ReadData("achievements.json") };
                case "/public/cross_promotion/get/promotions":
                    return new JsonObject { ["applications"] = ReadData("cross_promotion_" + (string)body["format"] + ".json") ?? new JsonArray() };
                case "/public/application/get":
                    return new JsonObject { ["application"] = ReadData("application.json") };
                case "/money_transaction/earn":
                    return new JsonObject { ["transaction"] = Transact(body, 1) };
                case "/money_transaction/pay":
                    return new JsonObject { ["transaction"] = Transact(body, -1) };
                case "/signed/ads/reward/video/create":
                    return new JsonObject { ["action_token"] = body };
                default:
                    throw new ServerError(404, "Unknown route " + route);
            }
        }

        /// <summary>Earns (sign 1) or pays (sign -1) the amount; the reply gives the new balance under the currency's key.</summary>
        private JsonObject Transact(JsonObject body, int sign)
        {
            string currency = (string)body["currency"];
            int amount = (int)body["amount"];
            if (File.Exists(BalancesPath))
                balances = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(BalancesPath));
            balances.TryGetValue(currency, out int balance);
            if (sign < 0 && amount > balance)
                throw new ServerError(400, "Not enough " + currency + ": " + balance + " owned, " + amount + " asked");
            balances[currency] = balance + sign * amount;
            if (BalancesPath != null)
                File.WriteAllText(BalancesPath, JsonSerializer.Serialize(balances));
            return new JsonObject
            {
                [currency] = balances[currency],
                ["coins_transaction"] = new JsonObject { ["amount"] = amount, ["source"] = body["source"]?.DeepClone(), ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }
            };
        }

        /// <summary>The data file parsed, with "{base}" replaced by BaseUrl; null when absent.</summary>
        private JsonNode ReadData(string name)
        {
            string path = Path.Combine(dataDir, name);
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path).Replace("{base}", BaseUrl)) : null;
        }

        private static void Send(HttpListenerContext context, int status, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private class ServerError : Exception
        {
            public int Code { get; }
            public ServerError(int code, string message) : base(message) { Code = code; }
        }
    }
}
