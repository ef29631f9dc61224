// Stand-in for Firebase Remote Config: defaults set by the game, a fetch that completes at once from a local source, activation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    /// <summary>A value kept as text, as the SDK does; a missing key reads "" and 0.</summary>
    public struct ConfigValue
    {
        readonly string _Text;

        internal ConfigValue(string text) { _Text = text; }

        public string StringValue => _Text ?? "";

        public long LongValue =>
            long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l
            : double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : 0;
    }

    /// <summary>
    /// The "server" has no values unless the environment variable FIREBASE_REMOTE_CONFIG names a JSON
    /// file of key/value pairs; so by default every value read is the game's default.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        static readonly object _Lock = new object();
        static readonly Dictionary<string, string> _Defaults = new Dictionary<string, string>();
        static Dictionary<string, string> _Active = new Dictionary<string, string>();
        static Dictionary<string, string> _Fetched;
        static ConfigInfo _Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static ConfigInfo Info { get { lock (_Lock) return _Info; } }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (_Lock)
            {
                _Defaults.Clear();
                foreach (var kv in defaults) _Defaults[kv.Key] = ToText(kv.Value);
            }
        }

        /// <summary>Fetches unless the last fetch is younger than cacheExpiration; completes at once.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (_Lock)
            {
                if (_Info.LastFetchStatus == LastFetchStatus.Success && DateTime.UtcNow - _Info.FetchTime < cacheExpiration)
                    return Task.CompletedTask;
                try
                {
                    _Fetched = ReadServerValues();
                    _Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Success, FetchTime = DateTime.UtcNow };
                }
                catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
                {
                    _Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error, FetchTime = DateTime.UtcNow };
                    return Task.FromException(e);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>Makes the last fetched values current; false if nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            lock (_Lock)
            {
                if (_Fetched == null) return false;
                _Active = _Fetched;
                _Fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (_Lock)
            {
                if (_Active.TryGetValue(key, out string v) || _Defaults.TryGetValue(key, out v)) return new ConfigValue(v);
                return new ConfigValue(null);
            }
        }

        static Dictionary<string, string> ReadServerValues()
        {
            var values = new Dictionary<string, string>();
            string file = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG");
            if (string.IsNullOrEmpty(file)) return values;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            }
            return values;
        }

        static string ToText(object v) =>
            v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
