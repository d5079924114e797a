// Stand-in for the application's server: what the clients send, kept in memory by collection.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace PlanServer
{
    /// <summary>
    /// Records are JSON objects named as the client's models name them; a record's key is its "Id".
    /// Uploaded files are kept by their relative path. Nothing outlives the process.
    /// </summary>
    public class Store
    {
        readonly object gate = new object();
        readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        int lastId;

        public int NextId()
        {
            lock (gate)
            {
                return ++lastId;
            }
        }

        public static string IdOf(JsonNode record)
        {
            return record["Id"]?.ToString() ?? string.Empty;
        }

        public List<JsonObject> All(string collection)
        {
            lock (gate)
            {
                return Records(collection).Select(r => (JsonObject)r.DeepClone()).ToList();
            }
        }

        public JsonObject Find(string collection, string id)
        {
            lock (gate)
            {
                return (JsonObject)Records(collection).Find(r => IdOf(r) == id)?.DeepClone();
            }
        }

        /// <summary>
        /// Replaces the record with the same Id, or adds it at the end.
        /// </summary>
        public void Save(string collection, JsonObject record)
        {
            lock (gate)
            {
                List<JsonObject> records = Records(collection);
                int index = records.FindIndex(r => IdOf(r) == IdOf(record));
                JsonObject copy = (JsonObject)record.DeepClone();
                if (index >= 0)
                {
                    records[index] = copy;
                }
                else
                {
                    records.Add(copy);
                }
            }
        }

        public bool Remove(string collection, string id)
        {
            lock (gate)
            {
                return Records(collection).RemoveAll(r => IdOf(r) == id) > 0;
            }
        }

        /// <summary>
        /// Puts the records whose ids are given first, in that order; the others follow as they were.
        /// </summary>
        public void Reorder(string collection, IList<string> ids)
        {
            lock (gate)
            {
                List<JsonObject> records = Records(collection);
                List<JsonObject> ordered = records.Where(r => ids.Contains(IdOf(r))).OrderBy(r => ids.IndexOf(IdOf(r))).ToList();
                ordered.AddRange(records.Where(r => !ids.Contains(IdOf(r))));
                records.Clear();
                records.AddRange(ordered);
            }
        }

        public void SaveFile(string path, byte[] data)
        {
            lock (gate)
            {
                files[path] = data;
            }
        }

        public byte[] ReadFile(string path)
        {
            lock (gate)
            {
                // The server's own address (an empty picture path, such as a catalogue brand's logo) names no file.
                return path != null && files.TryGetValue(path, out byte[] data) ? data : null;
            }
        }

        List<JsonObject> Records(string collection)
        {
            if (!collections.TryGetValue(collection, out List<JsonObject> records))
            {
                records = new List<JsonObject>();
                collections[collection] = records;
            }
            return records;
        }
    }
}
