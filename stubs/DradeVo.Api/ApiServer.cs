using System.Threading;
// Stands in for the DradeVo REST server: every controller the app calls under /api/{Controller}
// and the OAuth-style token endpoint at /token, over an in-memory store loaded from seed.json.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DradeVo.Api
{
    public static class ApiServer
    {
        /// <summary>Starts the server and returns the running app (read app.Urls for the bound address; StopAsync to end it).</summary>
        static int inFlight;

        /// <summary>Requests being answered now (the host waits for them before it calls the app idle).</summary>
        public static int InFlight => Volatile.Read(ref inFlight);

        public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var store = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var api = new Handlers(store);
            ((IApplicationBuilder)app).Properties[nameof(Store)] = store;   // the tests read what was stored
            app.Use(async (http, next) =>
            {
                Interlocked.Increment(ref inFlight);
                try { await next(http); }
                finally { Interlocked.Decrement(ref inFlight); }
            });

            app.MapPost("/token", async (HttpContext http) =>
            {
                var form = await http.Request.ReadFormAsync();
                var (ok, body) = api.Token(form["grant_type"], form["username"], form["password"], form["idZona"]);
                http.Response.StatusCode = ok ? 200 : 400;
                http.Response.ContentType = "application/json; charset=utf-8";
                await http.Response.WriteAsync(body.ToString(Formatting.None));
            });

            app.MapGet("/files/{name}", (string name) =>
            {
                var bytes = store.File_(name);
                if (bytes == null) return Results.NotFound();
                return Results.File(bytes, name.EndsWith(".pdf") ? "application/pdf" : "image/jpeg");
            });

            app.Map("/api/{controller}", async (HttpContext http, string controller) =>
            {
                var ctx = new Ctx(http, store);
                using (var reader = new StreamReader(http.Request.Body, Encoding.UTF8))
                {
                    string text = await reader.ReadToEndAsync();
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        try { ctx.Body = JToken.ReadFrom(new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }); }
                        catch (JsonException) { ctx.Body = null; }
                        if (ctx.Body != null && ctx.Body.Type == JTokenType.Null) ctx.Body = null;
                    }
                }
                R r;
                try
                {
                    r = api.Dispatch(controller, http.Request.Method.ToUpperInvariant(), ctx);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("API " + controller + ": " + ex);
                    r = R.Err("Error del servidor: " + ex.Message);
                }
                var env = new JObject
                {
                    ["error"] = r.Error,
                    ["errorDescription"] = r.Message,
                    ["totalPages"] = r.TotalPages,
                    ["totalCount"] = r.TotalCount
                };
                // A missing result leaves the app's RootObject<T>.Result at default(T), as a null cannot fill a bool or int.
                if (r.Result != null && r.Result.Type != JTokenType.Null) env.AddFirst(new JProperty("result", r.Result));
                http.Response.StatusCode = 200;
                http.Response.ContentType = "application/json; charset=utf-8";
                await http.Response.WriteAsync(env.ToString(Formatting.None));
            });

            await app.StartAsync();
            return app;
        }
    }

    /// <summary>One answer: the envelope's fields.</summary>
    public class R
    {
        public JToken Result;
        public bool Error;
        public string Message;
        public int TotalPages;
        public int TotalCount;

        public static R Ok(JToken result, string message = null) => new R { Result = result, Message = message };
        public static R Ok(object value) => new R { Result = value == null ? JValue.CreateNull() : JToken.FromObject(value) };
        public static R Err(string message) => new R { Error = true, Message = message };

        /// <summary>Zero-based page of a list, with TotalCount and TotalPages.</summary>
        public static R List(IEnumerable<JToken> items, Ctx ctx, int defaultPageSize = 0)
        {
            var all = items.ToList();
            int count = all.Count;
            int size = ctx.Int("pageSize") ?? defaultPageSize;
            int page = ctx.Int("page") ?? 0;
            if (ctx.Has("page") && size <= 0) size = 10;
            int pages = size > 0 ? (count + size - 1) / size : (count > 0 ? 1 : 0);
            IEnumerable<JToken> slice = size > 0 ? all.Skip(Math.Max(page, 0) * size).Take(size) : all;
            return new R { Result = new JArray(slice.Select(x => x.DeepClone())), TotalCount = count, TotalPages = pages };
        }
    }

    /// <summary>One request: query keys (case-insensitive), the body if any, the signed-in user.</summary>
    public class Ctx
    {
        public HttpContext Http;
        public JToken Body;
        public JObject User;
        public int IdZona;
        public string Lang;

        public Ctx(HttpContext http, Store store)
        {
            Http = http;
            string lang = http.Request.Headers["Accept-Language"].ToString();
            Lang = lang.StartsWith("en", StringComparison.OrdinalIgnoreCase) ? "en" : "es";
            string auth = http.Request.Headers["Authorization"].ToString();
            if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                var s = store.Session(auth.Substring(7).Trim());
                if (s != null)
                {
                    User = s.Value.user;
                    IdZona = s.Value.idZona;
                }
            }
        }

        public bool Has(string key) => Http.Request.Query.ContainsKey(key);
        public string Str(string key)
        {
            if (!Has(key)) return null;
            string v = Http.Request.Query[key].ToString();
            return v;
        }
        public int? Int(string key) => int.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : (int?)null;
        public long? Long(string key) => long.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : (long?)null;
        public bool? Bool(string key) => bool.TryParse(Str(key), out bool v) ? v : (Str(key) == "1" ? true : Str(key) == "0" ? false : (bool?)null);
        public DateTime? Date(string key) => Store.ParseDate(Str(key));
        public long UserId => User == null ? 0 : (long)User["IdUser"];
        /// <summary>The body as an object (PascalCase or camelCase keys both work through B()).</summary>
        public JObject Obj => Body as JObject;
        public JToken B(string name) => Store.Get(Obj, name);
    }
}
