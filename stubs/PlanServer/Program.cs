// Stand-in for the application's server: the account, design, goods and picture service that APIHelper posts to.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace PlanServer
{
    /// <summary>
    /// Listens on --urls (or ASPNETCORE_URLS), by default http://127.0.0.1:5080. Every POST is
    /// answered by the route named by the last segment of its path (the client posts to its base
    /// URL + "Api/Login" and so on), as a form post, in the reply shape MJAPIHelper reads:
    /// { status, error, msg, encrypted: false, text: null }. A GET returns an uploaded file.
    /// The catalogue is read from --data, by default catalogue.json beside the program; the files of
    /// the Bundles folder beside it are served as Bundles/NAME, as the catalogue's bundles name them; each folder of the
    /// Updates folder beside it as the update archive Updates/FOLDER.zip.
    /// </summary>
    public static class Program
    {
        static readonly JsonSerializerOptions ReplyOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            string dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            JsonObject catalogue = JsonNode.Parse(File.ReadAllText(dataFile), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
            Store store = new Store();
            Accounts accounts = new Accounts(store);
            string bundles = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "Bundles");
            if (Directory.Exists(bundles))
            {
                foreach (string file in Directory.GetFiles(bundles))
                {
                    store.SaveFile("Bundles/" + Path.GetFileName(file), File.ReadAllBytes(file));
                }
            }

            // Each folder under Updates is served as the update archive Updates/FOLDER.zip, packed as ZipFile packs a folder.
            string updates = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "Updates");
            if (Directory.Exists(updates))
            {
                foreach (string folder in Directory.GetDirectories(updates))
                {
                    using MemoryStream archive = new MemoryStream();
                    System.IO.Compression.ZipFile.CreateFromDirectory(folder, archive);
                    store.SaveFile("Updates/" + Path.GetFileName(folder) + ".zip", archive.ToArray());
                }
            }
            new System.Threading.Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    accounts.GivePeriod(line);
                }
            }) { IsBackground = true }.Start();

            WebApplication app = builder.Build();
            app.MapPost("/{**path}", (HttpContext context, string path) => Answer(context, path, store, accounts, catalogue));
            app.MapGet("/{**path}", (string path) =>
            {
                byte[] data = store.ReadFile(path ?? string.Empty);
                return data == null ? Results.NotFound() : Results.Bytes(data, "application/octet-stream");
            });
            app.Run();
        }

        static async Task<IResult> Answer(HttpContext context, string path, Store store, Accounts accounts, JsonObject catalogue)
        {
            HttpRequest request = context.Request;
            IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
            string deviceId = request.Headers["deviceid"].ToString();
            string routeName = path.Substring(path.LastIndexOf('/') + 1);
            JsonObject reply = new JsonObject { ["status"] = "0", ["error"] = null, ["msg"] = null, ["encrypted"] = false, ["text"] = null };
            try
            {
                if (!Routes.Table.TryGetValue(routeName, out Route route))
                {
                    throw new Refusal(Refusal.NotFound, "No route " + routeName + ".");
                }
                JsonObject account = null;
                if (route.Signed)
                {
                    account = accounts.Signer(deviceId, request.Headers["timestamp"], request.Headers["noncestr"], request.Headers["sign"])
                        ?? throw new Refusal(Refusal.NotSignedIn, "Please sign in.");
                }
                string baseUrl = request.Scheme + "://" + request.Host + "/";
                reply["msg"] = route.Answer(new Call(form, store, accounts, catalogue, account, deviceId, baseUrl));
            }
            catch (Refusal refusal)
            {
                reply["status"] = refusal.Status.ToString();
                reply["error"] = refusal.Message;
            }
            catch (Exception exception)
            {
                // A field of the wrong shape: text where JSON or a list was expected, a value missing.
                reply["status"] = Refusal.BadField.ToString();
                reply["error"] = exception.Message;
            }
            return Results.Text(reply.ToJsonString(ReplyOptions), "application/json; charset=utf-8");
        }
    }
}
