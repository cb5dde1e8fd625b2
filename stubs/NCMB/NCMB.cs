// Stand-in for the NCMB mobile backend and its client, which can't be reached here: a small working
// replacement with only the members that the scripts call. Accounts and objects are kept in one
// JSON file, at the path in NCMB_DATA (default: ncmb-data.json in the working folder), so that they
// outlast a run as they would on the server. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string message) : base(message)
        {
        }

        public string ErrorMessage => Message;
    }

    internal class Store
    {
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, List<Dictionary<string, JsonElement>>> Classes { get; set; } = new Dictionary<string, List<Dictionary<string, JsonElement>>>();

        private static string Path => Environment.GetEnvironmentVariable("NCMB_DATA") ?? "ncmb-data.json";

        public static Store Load() => File.Exists(Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Path)) : new Store();

        public void Save() => File.WriteAllText(Path, JsonSerializer.Serialize(this));

        public List<Dictionary<string, JsonElement>> Records(string className)
        {
            if (!Classes.TryGetValue(className, out List<Dictionary<string, JsonElement>> records))
            {
                Classes[className] = records = new List<Dictionary<string, JsonElement>>();
            }
            return records;
        }
    }

    public class NCMBUser
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public void SignUpAsync(Action<NCMBException> callback)
        {
            Store store = Store.Load();
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                callback(new NCMBException("A user name and a password are required."));
            }
            else if (store.Users.ContainsKey(UserName))
            {
                callback(new NCMBException("This user name is already taken."));
            }
            else
            {
                store.Users[UserName] = Hash(Password);
                store.Save();
                callback(null);
            }
        }

        public static void LogInAsync(string userName, string password, Action<NCMBException> callback)
        {
            bool known = Store.Load().Users.TryGetValue(userName ?? "", out string hash) && hash == Hash(password ?? "");
            callback(known ? null : new NCMBException("The user name or the password is wrong."));
        }

        private static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
    }

    public class NCMBObject
    {
        private readonly string className;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public NCMBObject(string className)
        {
            this.className = className;
        }

        public object this[string key]
        {
            get => fields.GetValueOrDefault(key);
            set => fields[key] = value;
        }

        /// <summary>Adds the object, or updates the record that it was read from.</summary>
        public void SaveAsync()
        {
            Store store = Store.Load();
            List<Dictionary<string, JsonElement>> records = store.Records(className);
            this["objectId"] ??= Guid.NewGuid().ToString("N");
            records.RemoveAll(r => r["objectId"].GetString() == (string)fields["objectId"]);
            records.Add(fields.ToDictionary(f => f.Key, f => JsonSerializer.SerializeToElement(f.Value)));
            store.Save();
        }

        internal static NCMBObject Read(string className, Dictionary<string, JsonElement> record)
        {
            NCMBObject read = new NCMBObject(className);
            foreach (KeyValuePair<string, JsonElement> field in record)
            {
                JsonElement value = field.Value;
                read[field.Key] = value.ValueKind == JsonValueKind.Number ? (value.TryGetInt64(out long whole) ? (object)whole : value.GetDouble())
                    : value.ValueKind == JsonValueKind.String ? value.GetString() : null;
            }
            return read;
        }
    }

    public class NCMBQuery<T> where T : NCMBObject
    {
        private readonly string className;
        private readonly List<Func<NCMBObject, bool>> conditions = new List<Func<NCMBObject, bool>>();
        private string orderKey;

        public NCMBQuery(string className)
        {
            this.className = className;
        }

        public int Limit { get; set; } = 100;

        public void WhereEqualTo(string key, object value) => conditions.Add(o => o[key] != null && Compare(o[key], value) == 0);

        public void WhereLessThan(string key, object value) => conditions.Add(o => o[key] != null && Compare(o[key], value) < 0);

        public void OrderByAscending(string key) => orderKey = key;

        public void FindAsync(Action<List<T>, NCMBException> callback)
        {
            IEnumerable<NCMBObject> found = Store.Load().Records(className).Select(r => NCMBObject.Read(className, r)).Where(o => conditions.All(c => c(o)));
            if (orderKey != null)
            {
                found = found.OrderBy(o => o[orderKey], Comparer<object>.Create(Compare));
            }
            callback(found.Take(Limit).Cast<T>().ToList(), null);
        }

        private static int Compare(object a, object b) => a is string || b is string || a == null || b == null
            ? string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b))
            : Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
    }
}
