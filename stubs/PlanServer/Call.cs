// Stand-in for the application's server: one posted request, its form fields and what a route needs to answer it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace PlanServer
{
    /// <summary>
    /// Form values arrive as text; the helpers turn them into the JSON types of the client's models,
    /// because the client's LitJson maps names case-sensitively and refuses a string for a number.
    /// </summary>
    public class Call
    {
        readonly IFormCollection form;

        public Call(IFormCollection form, Store store, Accounts accounts, JsonObject catalogue, JsonObject account, string deviceId, string baseUrl)
        {
            this.form = form;
            BaseUrl = baseUrl;
            Store = store;
            Accounts = accounts;
            Catalogue = catalogue;
            Account = account;
            DeviceId = deviceId;
        }

        public Store Store { get; }

        public Accounts Accounts { get; }

        /// <summary>
        /// The data file: what only an administrator would enter.
        /// </summary>
        public JsonObject Catalogue { get; }

        /// <summary>
        /// The signed-in account, for routes that verify permissions.
        /// </summary>
        public JsonObject Account { get; }

        public string DeviceId { get; }

        /// <summary>
        /// This server's address as the client reached it, e.g. http://127.0.0.1:5080/.
        /// </summary>
        public string BaseUrl { get; }

        public string Text(string name)
        {
            return form.TryGetValue(name, out var value) ? value.ToString() : string.Empty;
        }

        public int Int(string name)
        {
            return int.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        public double Number(string name)
        {
            return double.TryParse(Text(name), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
        }

        /// <summary>
        /// A binary field comes as a file part of the form; an empty field gives null.
        /// </summary>
        public byte[] Bytes(string name)
        {
            IFormFile file = form.Files.GetFile(name);
            if (file == null)
            {
                string text = Text(name);
                return text.Length == 0 ? null : Encoding.UTF8.GetBytes(text);
            }
            using MemoryStream data = new MemoryStream();
            file.CopyTo(data);
            return data.Length == 0 ? null : data.ToArray();
        }

        /// <summary>
        /// A comma-separated field as a list, empty entries dropped.
        /// </summary>
        public List<string> List(string name)
        {
            return Text(name).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        }

        /// <summary>
        /// A binary or text field that holds JSON (a plan, a deco list, a model config), parsed; null when empty. A file
        /// written as UTF-8 with its byte order mark (as File.WriteAllText with Encoding.UTF8 writes it) is read past the mark.
        /// </summary>
        public JsonNode Json(string name)
        {
            byte[] data = Bytes(name);
            if (data == null)
            {
                return null;
            }
            try
            {
                return JsonNode.Parse(data.AsSpan(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0));
            }
            catch (JsonException)
            {
                throw new Refusal(Refusal.BadField, "The field " + name + " is not JSON.");
            }
        }

        /// <summary>
        /// A vector as Unity prints it, "(1.0, 2.0, 3.0)", as the client's IVector3.
        /// </summary>
        public JsonObject Vector(string name)
        {
            double[] parts = Text(name).Trim('(', ')').Split(',')
                .Select(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0).ToArray();
            double Part(int i) => i < parts.Length ? parts[i] : 0;
            return new JsonObject { ["X"] = Part(0), ["Y"] = Part(1), ["Z"] = Part(2) };
        }

        /// <summary>
        /// The collection of the signed-in account's own records.
        /// </summary>
        public string Mine(string collection)
        {
            return collection + "/" + Store.IdOf(Account);
        }

        /// <summary>
        /// A stored record, or a NotFound refusal.
        /// </summary>
        public JsonObject Found(string collection, string id)
        {
            return Store.Find(collection, id) ?? throw new Refusal(Refusal.NotFound, "No record " + id + ".");
        }

        /// <summary>
        /// Keeps an uploaded file and answers its path relative to the server's address, as the
        /// client prefixes it with Config.PicturePath or AssetPath. Null for an empty field.
        /// </summary>
        public string SaveFile(string name, string suffix)
        {
            byte[] data = Bytes(name);
            if (data == null)
            {
                return null;
            }
            string path = "Files/" + Store.NextId() + (suffix.Length == 0 || suffix.StartsWith('.') ? suffix : "." + suffix);
            Store.SaveFile(path, data);
            return path;
        }

        public JsonNode CatalogueEntry(string key)
        {
            return Catalogue[key]?.DeepClone() ?? throw new Refusal(Refusal.NotFound, "The data file has no " + key + ".");
        }

        /// <summary>
        /// The items of a catalogue list, or of the Items of a paged one.
        /// </summary>
        public List<JsonObject> CatalogueItems(string key)
        {
            JsonNode entry = CatalogueEntry(key);
            JsonArray items = entry as JsonArray ?? entry["Items"].AsArray();
            return items.Select(i => (JsonObject)i.DeepClone()).ToList();
        }

        /// <summary>
        /// The catalogue item whose property has the value given, or a NotFound refusal.
        /// </summary>
        public JsonObject CatalogueItem(string key, string property, string value)
        {
            return CatalogueItems(key).Find(i => i[property]?.ToString() == value)
                ?? throw new Refusal(Refusal.NotFound, "No " + key + " item with " + property + " " + value + ".");
        }

        /// <summary>
        /// Items whose property equals the field's value; all of them when the field is empty, 0 or -1.
        /// </summary>
        public List<JsonObject> Where(List<JsonObject> items, string property, string field)
        {
            return items.Where(i => Passes(field, i[property])).ToList();
        }

        /// <summary>
        /// Whether the value is the field's; any value is when the field is empty, 0 or -1.
        /// </summary>
        public bool Passes(string field, JsonNode value)
        {
            string wanted = Text(field);
            return wanted.Length == 0 || wanted == "0" || wanted == "-1" || value?.ToString() == wanted;
        }

        /// <summary>
        /// Items whose Name holds the keyword field; all of them when it is empty.
        /// </summary>
        public List<JsonObject> Named(List<JsonObject> items, string field)
        {
            string keyword = Text(field);
            return items.Where(i => (i["Name"]?.ToString() ?? string.Empty).Contains(keyword, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// The page that the curpage (from 1) and pagesize fields ask for, as { Count, Items }.
        /// </summary>
        public JsonObject Page(List<JsonObject> items)
        {
            int size = Int("pagesize");
            int page = Math.Max(Int("curpage"), 1);
            IEnumerable<JsonObject> shown = size > 0 ? items.Skip((page - 1) * size).Take(size) : items;
            return new JsonObject { ["Count"] = items.Count, ["Items"] = new JsonArray(shown.ToArray<JsonNode>()) };
        }

        public static JsonArray Array(IEnumerable<JsonObject> items)
        {
            return new JsonArray(items.ToArray<JsonNode>());
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
