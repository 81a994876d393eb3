// Part of the DradeVo server stand-in: the in-memory store (collections of JSON records) loaded from seed.json.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DradeVo.Api
{
    public class Store
    {
        readonly Dictionary<string, JArray> _data = new Dictionary<string, JArray>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, (JObject user, int idZona)> _sessions = new Dictionary<string, (JObject, int)>();
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        public static Store Load(string path)
        {
            var store = new Store();
            var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None };
            var root = JObject.Load(reader);
            foreach (var p in root.Properties())
            {
                var arr = (JArray)p.Value;
                foreach (var v in arr.DescendantsAndSelf().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
                    v.Value = ExpandToday((string)v.Value);
                store._data[p.Name] = arr;
            }
            return store;
        }

        /// <summary>Seed dates may be written relative to the start day: "today", "today+3", "today-2 18:30".</summary>
        static string ExpandToday(string s)
        {
            var m = Regex.Match(s, @"^today([+-]\d+)?(?: (\d{1,2}):(\d{2}))?$");
            if (!m.Success) return s;
            var d = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
            if (m.Groups[2].Success) d = d.AddHours(int.Parse(m.Groups[2].Value)).AddMinutes(int.Parse(m.Groups[3].Value));
            return Iso(d);
        }

        public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

        public JArray C(string name)
        {
            if (!_data.TryGetValue(name, out var arr)) _data[name] = arr = new JArray();
            return arr;
        }

        public IEnumerable<JObject> All(string name) => C(name).OfType<JObject>();

        public JObject Find(string name, string idField, long id) => All(name).FirstOrDefault(o => L(o[idField]) == id);

        public long NextId(string name, string idField) => All(name).Select(o => L(o[idField])).DefaultIfEmpty(0).Max() + 1;

        public JObject Add(string name, string idField, JObject o)
        {
            o[idField] = NextId(name, idField);
            C(name).Add(o);
            return o;
        }

        public bool Remove(string name, string idField, long id)
        {
            var o = Find(name, idField, id);
            if (o == null) return false;
            C(name).Remove(o);
            return true;
        }

        // ---- sessions ----
        public string NewSession(JObject user, int idZona)
        {
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = (user, idZona);
            return token;
        }

        public void EndSession(string token)
        {
            lock (this) _sessions.Remove(token);
        }

        public (JObject user, int idZona)? Session(string token)
        {
            lock (this)
                return token != null && _sessions.TryGetValue(token, out var s) ? s : null;
        }

        // ---- uploaded files (photos, documents sent as base64) ----
        /// <summary>Keeps the bytes and answers the URL they are served at, or null when there are none.</summary>
        public string SaveFile(JToken base64, string baseUrl, string ext = "jpg")
        {
            string s = base64?.Type == JTokenType.String ? (string)base64 : null;
            if (string.IsNullOrEmpty(s)) return null;
            byte[] bytes;
            try { bytes = Convert.FromBase64String(s); } catch (FormatException) { return null; }
            if (bytes.Length == 0) return null;
            string name = Guid.NewGuid().ToString("N") + "." + ext;
            _files[name] = bytes;
            return baseUrl + "/files/" + name;
        }

        public byte[] File_(string name) { lock (this) return _files.TryGetValue(name, out var b) ? b : null; }

        // ---- value helpers ----
        public static JToken Get(JObject o, string name) => o?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        public static long L(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (long)t;
            return long.TryParse((string)t, out long v) ? v : 0;
        }

        public static long? LN(JToken t) => t == null || t.Type == JTokenType.Null ? (long?)null : L(t);

        public static bool Bo(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return false;
            if (t.Type == JTokenType.Boolean) return (bool)t;
            if (t.Type == JTokenType.Integer) return (long)t != 0;
            return string.Equals((string)t, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static string S(JToken t) => t == null || t.Type == JTokenType.Null ? null : (string)t;

        static readonly string[] Formats =
        {
            "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss", "d/M/yyyy H:mm", "MM/dd/yyyy",
            "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-ddTHH:mm:ssK", "yyyy/MM/dd"
        };

        public static DateTime? ParseDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            s = s.Trim();
            if (DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return null;
        }

        public static DateTime? D(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return null;
            if (t.Type == JTokenType.Date) return ((DateTime)t);
            return ParseDate((string)t);
        }

        public static TimeSpan? T(JToken t)
        {
            string s = S(t);
            return s != null && TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out var ts) ? ts : (TimeSpan?)null;
        }
    }
}
