// Stand-in for the MonkeyCache.FileStore package: a key-value cache with expiry, one JSON file per key
// in a folder named after the application, so entries outlive a restart.
using Newtonsoft.Json;

namespace MonkeyCache.FileStore
{
    public class Barrel
    {
        static readonly object currentSync = new();
        static Barrel current;

        readonly object sync = new();
        readonly string folder;

        Barrel(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Names the folder of the store; set before the first use of Current.
        /// </summary>
        public static string ApplicationId { get; set; }

        /// <summary>
        /// The folder that holds the application's folder; the host may point it at its data folder.
        /// </summary>
        public static string BaseCacheDir { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public static Barrel Current
        {
            get
            {
                lock (currentSync)
                {
                    if (string.IsNullOrEmpty(ApplicationId))
                    {
                        throw new InvalidOperationException("Barrel.ApplicationId must be set before Barrel.Current is used.");
                    }
                    // The store follows its folder: a host that moves BaseCacheDir gets that folder's store.
                    string folder = Path.Combine(BaseCacheDir, ApplicationId);
                    if (current == null || current.folder != folder)
                    {
                        current = new Barrel(folder);
                    }
                    return current;
                }
            }
        }

        /// <summary>
        /// When true, Get treats an expired entry as missing.
        /// </summary>
        public bool AutoExpire { get; set; }

        public T Get<T>(string key)
        {
            string path = PathOf(key);
            Entry<T> entry;
            lock (sync)
            {
                if (!File.Exists(path)) { return default; }
                entry = JsonConvert.DeserializeObject<Entry<T>>(File.ReadAllText(path));
            }
            if (AutoExpire && entry.ExpiresUtc <= DateTime.UtcNow) { return default; }
            return entry.Data;
        }

        /// <summary>
        /// Stores the data under the key, replacing what was there; a span that ends past the end of
        /// the calendar throws ArgumentOutOfRangeException.
        /// </summary>
        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var entry = new Entry<T> { Data = data, ExpiresUtc = DateTime.UtcNow.Add(expireIn) };
            string json = JsonConvert.SerializeObject(entry);
            lock (sync)
            {
                File.WriteAllText(PathOf(key), json);
            }
        }

        string PathOf(string key) => Path.Combine(folder, Uri.EscapeDataString(key) + ".json");

        class Entry<T>
        {
            public T Data { get; set; }

            public DateTime ExpiresUtc { get; set; }
        }
    }
}
