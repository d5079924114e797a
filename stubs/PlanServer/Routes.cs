// Stand-in for the application's server: the table of every route that APIHelper posts to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace PlanServer
{
    /// <summary>
    /// Each route answers with the JSON of the model type that APIHelper's callback names, with the
    /// model's property names. What a caller sends is kept in collections of its own (Call.Mine);
    /// catalogue routes read the data file. Work that the real service does beyond keeping data
    /// (working drawings, deco list files, a shop) is not done here.
    /// </summary>
    public static class Routes
    {
        /// <summary>
        /// Maps each route name, the last path segment of a POST, to a Route whose function turns
        /// the Call's form fields into the reply's msg; Open routes run with no account, Signed
        /// ones only after Program has found one. Catalogue routes answer clones of data file
        /// entries, filtered by Where, Named and Page. Writes go through Keep, which sets Id and
        /// any name/value pairs and saves into a Store collection, per account where Mine names it.
        /// A good's bundle is built from files that UploadGoodsAssets has already unpacked under
        /// the assets folder, so AddPersonalGoods must come after that upload.
        /// </summary>
        public static readonly Dictionary<string, Route> Table = new Dictionary<string, Route>
        {
            // Configuration and catalogue
            ["GetConfig"] = Open(c => JsonNode.Parse(c.CatalogueEntry("Config").ToJsonString().Replace("{base}", c.BaseUrl))),
            ["GetCategoryConfig"] = Open(c => c.CatalogueEntry("CategoryConfig")),
            ["GetContentConfig"] = Open(c => c.CatalogueEntry("ContentConfig")),
            ["GetProvinces"] = Open(c => c.CatalogueEntry("Provinces")),
            ["GetCitys"] = Open(c => c.CatalogueEntry("Citys")),
            ["GetLocation"] = Open(NearestCity),
            ["GetEstates"] = Open(c => c.Page(c.Named(c.Where(c.CatalogueItems("Estates"), "CityId", "cityid"), "estatename"))),
            ["GetHouseLayouts"] = Open(c => Call.Array(c.Where(c.CatalogueItems("HouseLayouts"), "EstateId", "estateid"))),
            ["GetSimpleHouseLayouts"] = Open(c => Call.Array(c.Named(c.Where(c.CatalogueItems("HouseLayouts"), "EstateId", "estateid"), "keyword"))),
            ["GetHouseLayoutPlanInfo"] = Open(c => c.CatalogueItem("HousePlanInfos", "HouseLayoutId", c.Text("id"))),
            ["GetHouseLayoutPlan"] = Open(c => c.CatalogueItem("HousePlans", "Id", c.Text("id"))),
            ["GetDesignWorks"] = Open(DesignWorks),
            ["GetDesignWork"] = Open(c => c.CatalogueItem("DesignWorks", "Id", c.Text("id"))),
            ["GetDesignWorkPlanInfo"] = Open(c => c.CatalogueItem("HousePlanInfos", "Id", c.CatalogueItem("DesignWorks", "Id", c.Text("id"))["PlanId"].ToString())),
            ["GetDesignWorkPlan"] = Open(c => c.CatalogueItem("HousePlans", "Id", c.Text("id"))),
            ["GetDesignWorkComments"] = Open(c => Call.Array(c.Store.All("Comments").Where(m => m["WorkId"].ToString() == c.Text("id")))),
            ["GetModelRooms"] = Open(c => JsonNode.Parse(c.Page(c.Named(c.CatalogueItems("ModelRooms"), "keyword")).ToJsonString().Replace("{base}", c.BaseUrl))),
            ["GetCompanys"] = Open(c => c.Page(c.Named(c.CatalogueItems("Companys"), "keyword"))),
            ["GetDesigners"] = Open(c => c.Page(c.Named(c.CatalogueItems("Designers"), "keyword"))),
            ["GetBrands"] = Open(c => Call.Array(c.CatalogueItems("Brands").Where(b => c.Int("category") <= 0 || b["Categorys"].AsArray().Any(i => (int)i == c.Int("category"))))),
            ["GetMaterialItems"] = Open(c => c.Page(c.Named(c.Where(c.CatalogueItems("MaterialItems"), "CategoryId", "categoryid"), "keyword"))),
            ["GetGoodsItems"] = Signed(c => c.Int("accessrange") == 1 ? OwnGoods(c) : CatalogueGoods(c)),
            ["GetGoodsDetail"] = Signed(c => c.CatalogueItem("GoodsDetails", "Id", c.Text("id"))),
            ["GetGoodsModelConfig"] = Open(c => c.Store.Find("ModelConfigs", c.Text("id")) ?? c.CatalogueItem("ModelConfigs", "Id", c.Text("id"))),
            ["GetSimilarGoodsItems"] = Open(SimilarGoods),
            ["GetPavingCell"] = Open(c => c.CatalogueItem("PavingCells", "Id", c.Text("id"))),
            ["GetPavingItems"] = Open(c => c.Page(c.Where(c.CatalogueItems("PavingItems"), "PavingWay", "pavingway"))),
            ["GetGallerys"] = Signed(c => c.CatalogueEntry("Gallerys")),
            ["GetPublicBrands"] = Signed(c => Call.Array(c.Named(c.CatalogueItems("Brands"), "keyword"))),
            ["CheckForUpdates"] = Open(CheckForUpdates),

            // Reports kept as sent
            ["ReportLog"] = Open(c => Keep(c, "Logs", new JsonObject { ["Condition"] = c.Text("condition"), ["StackTrace"] = c.Text("stacktrace"), ["Version"] = c.Text("version"), ["Platform"] = c.Text("platform") })),
            ["Feedback"] = Open(c => Keep(c, "Feedbacks", new JsonObject { ["Detail"] = c.Text("detail"), ["Picture"] = c.SaveFile("picture", string.Empty), ["Contact"] = c.Text("contact"), ["DeviceId"] = c.Text("deviceid") })),
            ["CreateShareContent"] = Signed(c => string.IsNullOrEmpty(c.Text("phone")) ? throw new Refusal(Refusal.BadField, "The phone number is empty.") : Keep(c, c.Mine("Shares"), new JsonObject { ["Phone"] = c.Text("phone"), ["ExpiredTime"] = c.Int("expiredtime"), ["ContentId"] = c.Int("contentid"), ["Type"] = c.Int("type"), ["Title"] = c.Text("title"), ["Remark"] = c.Text("remark") })),
            ["CommentGoods"] = Signed(c => Keep(c, "GoodsComments", new JsonObject { ["GoodsId"] = c.Int("id"), ["Content"] = c.Text("content"), ["Rating"] = c.Int("rating"), ["Anonymous"] = c.Int("anonymous"), ["UserId"] = Store.IdOf(c.Account), ["Time"] = Call.Now() })),

            // Files
            ["UploadFile"] = Open(c => FileAddress(c, c.SaveFile("file", c.Text("suffix")))),
            ["UploadGoodsFile"] = Signed(c => FileAddress(c, c.SaveFile("file", c.Text("suffix")))),
            ["UploadGoodsAssets"] = Signed(UnpackAssets),

            // Accounts
            ["ApplyAuthCode"] = Open(c => { c.Accounts.SendAuthCode(c.Text("phone")); return null; }),
            ["Register"] = Open(c => c.Accounts.SignIn(c.Accounts.Register(c.Text("name"), c.Text("phone"), c.Text("password"), c.Text("authcode")), c.DeviceId)),
            ["Login"] = Open(Login),
            ["ModifyPassword"] = Open(ModifyPassword),
            ["Logout"] = Signed(c => { c.Accounts.SignOut(c.DeviceId); return null; }),
            ["GetUserInfo"] = Signed(c => Pick(c.Accounts.WithPeriodLeft(c.Account), "Name", "Phone", "Avatar", "RoleName", "CertStatus", "CertType", "ValidPeriod", "AccountType")),
            ["ModifyAvatar"] = Signed(c => ChangeAccount(c, "Avatar", c.SaveFile("newavatar", ".jpg"))),
            ["ModifyNickname"] = Signed(c => ChangeAccount(c, "Name", c.Text("newname"))),
            ["ModifyPhone"] = Signed(ModifyPhone),

            // House plans and their pictures
            ["GetHousePlans"] = Signed(c => Call.Array(c.Store.All(c.Mine("HousePlanInfos")).Where(i => c.Int("includeremoved") == 1 || (bool)i["Removed"] == (c.Int("includeremoved") == -1)))),
            ["ModifyHousePlan"] = Signed(ModifyHousePlan),
            ["ActionsHousePlan"] = Signed(ActOnHousePlans),
            ["DeleteHousePlan"] = Signed(c => { DeleteHousePlan(c, c.Text("id")); return null; }),
            ["CopyHousePlan"] = Signed(CopyHousePlan),
            ["SubmitHousePlan"] = Signed(c => Keep(c, c.Mine("HousePlans"), c.Text("id"), JsonObjectOf(c, "houseplan"), "Flag", c.Text("flag"))),
            ["GetHousePlan"] = Signed(c => c.Found(c.Mine("HousePlans"), c.Text("id"))),
            ["SubmitDecoList"] = Signed(c => Keep(c, c.Mine("DecoLists"), c.Text("id"), JsonObjectOf(c, "decosdata"))),
            ["GetDecoList"] = Signed(c => (c.Int("rebuild") == 0 ? c.Store.Find(c.Mine("DecoLists"), c.Text("id")) : null) ?? BuildDecoList(c)),
            ["OrderDecoList"] = Signed(c => Keep(c, c.Mine("DecoLists"), c.Text("id"), c.Store.Find(c.Mine("DecoLists"), c.Text("id")) ?? EmptyDecoList(), "BindOrderNum", c.Text("ordernum"))),
            ["DownloadDecoList"] = Signed(c => throw new Refusal(Refusal.NotAvailable, "This server makes no deco list files.")),
            ["DownloadWorkingDrawing"] = Signed(c => throw new Refusal(Refusal.NotAvailable, "This server makes no working drawings.")),
            ["CreateShoppingCart"] = Signed(c => throw new Refusal(Refusal.NotAvailable, "This server has no shop: nothing is paid for.")),
            ["GetHousePlanGallery"] = Signed(c => Call.Array(c.Store.All(c.Mine("EffectPictures")).Where(p => p["PlanId"].ToString() == c.Text("id")))),
            ["UploadEffectPicture"] = Signed(c => SavePicture(c, 0, new JsonArray())),
            ["UploadPanoramaPicture"] = Signed(c => SavePicture(c, c.Int("type"),
                new JsonArray(new[] { "right", "left", "up", "down", "front", "back" }.Select(side => (JsonNode)c.SaveFile(side, string.Empty)).ToArray()))),
            ["ModifyEffectPicture"] = Signed(c => Keep(c, c.Mine("EffectPictures"), c.Int("id"), c.Found(c.Mine("EffectPictures"), c.Text("id")), "Name", c.Text("name"), "Description", c.Text("description"))),
            ["DeleteEffectPicture"] = Signed(c => Remove(c, c.Mine("EffectPictures"), c.Text("id"))),
            ["OrderEffectPicture"] = Signed(c => { c.Store.Reorder(c.Mine("EffectPictures"), c.Text("ids").Split('_')); return null; }),
            ["ApplyHousePlanCover"] = Signed(ApplyCover),

            // Design works
            ["FavoriteDesignWork"] = Signed(c => Keep(c, c.Mine("FavoriteWorks"), c.CatalogueItem("DesignWorks", "Id", c.Text("id"))["Id"].ToString(), new JsonObject())),
            ["GetFavoriteHousePlans"] = Signed(c => Call.Array(c.Store.All(c.Mine("FavoriteWorks")).Select(f => c.CatalogueItem("HousePlanInfos", "Id", c.CatalogueItem("DesignWorks", "Id", Store.IdOf(f))["PlanId"].ToString())))),
            ["CommentDesignWork"] = Signed(CommentDesignWork),
            ["DeleteDesignWorkComment"] = Signed(DeleteComment),

            // Personal house layouts
            ["ModifyPersonalHouseLayout"] = Signed(ModifyPersonalHouseLayout),
            ["GetPersonalHouseLayouts"] = Signed(c => Call.Array(c.Where(c.Store.All(c.Mine("HouseLayouts")), "EstateId", "estateid"))),

            // Certificates
            ["ApplyDesignerCert"] = Signed(c => ApplyCert(c, "DesignerCert", new JsonObject
            {
                ["RealName"] = c.Text("realname"), ["ServedAreas"] = c.Text("servedareas"), ["WorkingYears"] = c.Int("workingyears"), ["StyleIds"] = c.Text("styleids"),
                ["IDNumber"] = c.Text("idnumber"), ["IDFrontal"] = c.SaveFile("idfrontal", string.Empty), ["IdNegative"] = c.SaveFile("idnegative", string.Empty),
                ["Location"] = c.Text("location"), ["Remark"] = string.Empty
            })),
            ["ApplyEnterpriseCert"] = Signed(c => ApplyCert(c, "EnterpriseCert", new JsonObject
            {
                ["CompanyName"] = c.Text("companyname"), ["Contact"] = c.Text("contact"), ["ContactPhone"] = c.Text("contactphone"), ["Established"] = c.Int("established"),
                ["CompanySize"] = c.Int("companysize"), ["ServedAreas"] = c.Text("servedareas"), ["Introduction"] = c.Text("introduction"),
                ["BusinessLicense"] = c.SaveFile("businesslicense", string.Empty)
            })),
            ["GetDesignerCert"] = Signed(c => c.Found(c.Mine("DesignerCert"), "cert")),
            ["GetEnterpriseCert"] = Signed(c => c.Found(c.Mine("EnterpriseCert"), "cert")),

            // Own goods and materials
            ["AddPersonalGoods"] = Signed(AddPersonalGoods),
            ["GetPersonalGoodsItems"] = Signed(c => c.Page(c.Named(c.Where(c.Where(c.Store.All(c.Mine("PersonalGoods")), "BrandId", "brandid"), "AccessLevel", "accessrange"), "keyword").Where(g => InCategory(c, g) && Tagged(c, g)).ToList())),
            ["GetPersonalGoodsDetail"] = Signed(PersonalGoodsDetail),
            ["GetModelProcessingStatus"] = Signed(ProcessingStatus),
            ["GetPersonalGoodsItem"] = Signed(PersonalGoodsItem),
            ["AddMaterial"] = Signed(c => Keep(c, c.Mine("Materials"), NewId(c), new JsonObject
            {
                ["Name"] = c.Text("name"), ["Category"] = c.Int("category"), ["ColorType"] = c.Int("colortype"),
                ["Material"] = c.SaveFile("materialfile", c.Text("materialsuffix")) ?? c.Text("material"),
                ["Picture"] = c.SaveFile("picturefile", c.Text("picturesuffix")) ?? c.Text("picture"), ["AutoBuild"] = c.Int("autobuild")
            }, returnRecord: true)),
            ["AddGoods"] = Signed(c => Keep(c, c.Mine("Goods"), NewId(c), new JsonObject
            {
                ["Name"] = c.Text("name"), ["Categorys"] = c.Text("categorys"), ["StyleId"] = c.Int("styleid"), ["ColorType"] = c.Int("colortype"),
                ["Length"] = c.Int("length"), ["Width"] = c.Int("width"), ["Height"] = c.Int("height"),
                ["Model"] = c.SaveFile("modelfile", c.Text("modelsuffix")) ?? c.Text("model"),
                ["Picture"] = c.SaveFile("picturefile", c.Text("picturesuffix")) ?? c.Text("picture"),
                ["AutoBuild"] = c.Int("autobuild"), ["BrandId"] = c.Int("brandid"), ["Tags"] = c.Text("tags"), ["AccessLevel"] = c.Int("accesslevel")
            }, returnRecord: true)),
            ["DeleteGoods"] = Signed(c => { c.List("ids").ForEach(id => { c.Store.Remove(c.Mine("Goods"), id); c.Store.Remove(c.Mine("PersonalGoods"), id); }); return null; }),
            ["GetOwnGoodsDetail"] = Signed(c => c.Found(c.Mine("Goods"), c.Text("id"))),
            ["GetOwnMaterialDetail"] = Signed(c => c.Found(c.Mine("Materials"), c.Text("id"))),

            // Own brands
            ["GetPersonalBrands"] = Signed(c => Call.Array(c.Named(c.Store.All(c.Mine("Brands")), "keyword"))),
            ["GetPersonalBrandDetails"] = Signed(c => Call.Array(c.Store.All(c.Mine("Brands")))),
            ["ApplyForBrand"] = Signed(ApplyForBrand),
            ["CreateBrand"] = Signed(c => Keep(c, c.Mine("Brands"), NewId(c), new JsonObject
            {
                ["BrandId"] = 0, ["Name"] = c.Text("name"), ["Logo"] = c.SaveFile("logo", string.Empty), ["Description"] = c.Text("description"),
                ["Status"] = 1, ["ReviewFeedback"] = string.Empty, ["Categorys"] = new JsonArray(c.List("categorys").Select(i => (JsonNode)(int.TryParse(i, out int category) ? category : 0)).ToArray())
            })),
            ["RemoveBrand"] = Signed(c => Remove(c, c.Mine("Brands"), c.Text("id"))),

            // Tags
            ["AddTag"] = Signed(c => Keep(c, c.Mine("Tags"), NewId(c), new JsonObject { ["Name"] = c.Text("name"), ["Type"] = c.Int("type") }, returnRecord: true)),
            ["ModifyTag"] = Signed(c => Keep(c, c.Mine("Tags"), c.Int("id"), c.Found(c.Mine("Tags"), c.Text("id")), "Name", c.Text("name"))),
            ["DeleteTag"] = Signed(c => Remove(c, c.Mine("Tags"), c.Text("id"))),
            ["GetTags"] = Signed(c => Call.Array(c.Store.All(c.Mine("Tags")).Where(t => (int)t["Type"] == c.Int("type")))),

            // Favourite goods
            ["FavoriteGoods"] = Signed(c => Keep(c, c.Mine("FavoriteGoods"), c.Text("id"), new JsonObject())),
            ["UnfavoriteGoods"] = Signed(c => Remove(c, c.Mine("FavoriteGoods"), c.Text("id"))),
            ["GetFavoriteGoodsItems"] = Signed(c => c.Page(c.Named(c.CatalogueItems("GoodsItems").Where(g => c.Store.Find(c.Mine("FavoriteGoods"), Store.IdOf(g)) != null).ToList(), "keyword"))),

            // Friends and groups
            ["SearchUser"] = Signed(c => Call.Array(c.Accounts.All().Where(a => c.Text("keyword").Length > 0 && Store.IdOf(a) != Store.IdOf(c.Account)
                && (a["Phone"].ToString().Contains(c.Text("keyword")) || a["Name"].ToString().Contains(c.Text("keyword")))).Select(FriendOf))),
            ["AddFriend"] = Signed(c => Keep(c, "PendingFriends/" + Store.IdOf(c.Accounts.Find(c.Text("userid")) ?? throw new Refusal(Refusal.NotFound, "No such user.")), Store.IdOf(c.Account), FriendOf(c.Account))),
            ["GetPendingFriends"] = Signed(c => Call.Array(c.Store.All(c.Mine("PendingFriends")))),
            ["ProcessFriend"] = Signed(ProcessFriend),
            ["DeleteFriend"] = Signed(c => { c.Store.Remove(c.Mine("Friends"), c.Text("userid")); c.Store.Remove("Friends/" + c.Text("userid"), Store.IdOf(c.Account)); return null; }),
            ["GetFriends"] = Signed(c => Call.Array(c.Store.All(c.Mine("Friends")))),
            ["GetGroups"] = Signed(c => Call.Array(c.Store.All("Groups").Where(g => Members(g).Contains(Store.IdOf(c.Account))))),
            ["CreateGroup"] = Signed(c => Keep(c, "Groups", NewId(c), new JsonObject { ["Name"] = c.Text("name"), ["Owner"] = Store.IdOf(c.Account), ["Users"] = MemberArray(c.List("users").Prepend(Store.IdOf(c.Account))) })),
            ["JoinGroup"] = Signed(c => ChangeMembers(c, c.Text("id"), members => members.Union(c.List("users")))),
            ["RemovedoutGroup"] = Signed(c => ChangeMembers(c, c.Text("id"), members => members.Except(c.List("users")))),
            ["QuitGroup"] = Signed(c =>
            {
                c.Store.All("Groups").Where(g => Members(g).Contains(Store.IdOf(c.Account))).ToList()
                    .ForEach(g => ChangeMembers(c, Store.IdOf(g), members => members.Where(m => m != Store.IdOf(c.Account))));
                return null;
            }),

            // Designer's home page and bookings
            ["GetDesignerHome"] = Signed(c => c.Store.Find(c.Mine("DesignerHome"), "home") ?? new JsonObject()),
            ["ModifyDesignerHome"] = Signed(c => Keep(c, c.Mine("DesignerHome"), "home", new JsonObject
            {
                ["Name"] = c.Text("name"), ["Profile"] = c.Text("profile"), ["Concept"] = c.Text("concept"), ["WorkingYears"] = c.Int("workingyears"),
                ["StyleIds"] = c.Text("styleids"), ["Location"] = c.Text("location"), ["DesignsOrder"] = c.Text("designsorder")
            })),
            ["GetBookingRecords"] = Signed(c => Call.Array(c.Store.All(c.Mine("BookingRecords")))),
            ["ModifyBookingRecord"] = Signed(c => Keep(c, c.Mine("BookingRecords"), c.Int("id"), c.Found(c.Mine("BookingRecords"), c.Text("id")), "Remark", c.Text("remark"))),
            ["DeleteBookingRecord"] = Signed(c => Remove(c, c.Mine("BookingRecords"), c.Text("id")))
        };

        static Route Open(Func<Call, JsonNode> answer)
        {
            return new Route(false, answer);
        }

        static Route Signed(Func<Call, JsonNode> answer)
        {
            return new Route(true, answer);
        }

        /// <summary>
        /// Stores a new record under a new id; answers nothing (the client's Empty).
        /// </summary>
        static JsonNode Keep(Call c, string collection, JsonObject record)
        {
            return Keep(c, collection, c.Store.NextId(), record);
        }

        /// <summary>
        /// Stores the record under the id given (a number or a text, as the client's model types
        /// its Id), with the property/value pairs set on it; answers the record when asked, else nothing.
        /// </summary>
        static JsonNode Keep(Call c, string collection, JsonNode id, JsonObject record, params string[] changes)
        {
            return Keep(c, collection, id, record, false, changes);
        }

        static JsonNode Keep(Call c, string collection, JsonNode id, JsonObject record, bool returnRecord, params string[] changes)
        {
            if (string.IsNullOrEmpty(id?.ToString()))
            {
                throw new Refusal(Refusal.BadField, "The id is empty.");
            }
            record["Id"] = id;
            for (int i = 0; i + 1 < changes.Length; i += 2)
            {
                record[changes[i]] = changes[i + 1];
            }
            c.Store.Save(collection, record);
            return returnRecord ? record : null;
        }

        static JsonNode Remove(Call c, string collection, string id)
        {
            if (!c.Store.Remove(collection, id))
            {
                throw new Refusal(Refusal.NotFound, "No record " + id + ".");
            }
            return null;
        }

        /// <summary>
        /// The id field when it names a record (above 0), else a new one.
        /// </summary>
        static int NewId(Call c)
        {
            return c.Int("id") > 0 ? c.Int("id") : c.Store.NextId();
        }

        static JsonObject Pick(JsonObject source, params string[] names)
        {
            JsonObject picked = new JsonObject();
            foreach (string name in names)
            {
                picked[name] = source[name]?.DeepClone();
            }
            return picked;
        }

        static JsonObject JsonObjectOf(Call c, string field)
        {
            return c.Json(field) as JsonObject ?? throw new Refusal(Refusal.BadField, "The field " + field + " holds no JSON object.");
        }

        static JsonObject FileAddress(Call c, string link)
        {
            if (link == null)
            {
                throw new Refusal(Refusal.BadField, "The file is empty.");
            }
            return new JsonObject { ["Id"] = c.Store.NextId(), ["Link"] = link };
        }

        /// <summary>
        /// The archive's entries are kept under the assets folder named, or a new one, so that
        /// AssetPath + folder + "/" + name finds them.
        /// </summary>
        static JsonNode UnpackAssets(Call c)
        {
            byte[] data = c.Bytes("file") ?? throw new Refusal(Refusal.BadField, "The file is empty.");
            string folder = c.Text("assetsdir").Length > 0 ? c.Text("assetsdir") : "Assets/" + c.Store.NextId();
            try
            {
                using ZipArchive archive = new ZipArchive(new MemoryStream(data));
                foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                {
                    using MemoryStream content = new MemoryStream();
                    using (Stream stream = entry.Open())
                    {
                        stream.CopyTo(content);
                    }
                    c.Store.SaveFile(folder + "/" + entry.FullName, content.ToArray());
                }
            }
            catch (InvalidDataException)
            {
                throw new Refusal(Refusal.BadField, "The assets are not a zip archive.");
            }
            return new JsonObject { ["Id"] = c.Store.NextId(), ["Link"] = folder };
        }

        /// <summary>
        /// The catalogue city nearest to the coordinates; the data file gives each city a Latitude and Longitude.
        /// </summary>
        static JsonNode NearestCity(Call c)
        {
            double latitude = c.Number("latitude");
            double longitude = c.Number("longitude");
            return c.CatalogueItems("Citys")
                .OrderBy(city => Math.Pow((double)city["Latitude"] - latitude, 2) + Math.Pow((double)city["Longitude"] - longitude, 2))
                .First();
        }

        /// <summary>
        /// The catalogue's goods by category and keyword, and by what 筛选 chooses: the style type and the colour of the good's
        /// style (its StyleId among its detail's Styles) and its brand (which the detail names).
        /// </summary>
        static JsonNode CatalogueGoods(Call c)
        {
            List<JsonObject> details = c.CatalogueItems("GoodsDetails");
            List<JsonObject> brands = c.CatalogueItems("Brands");
            return c.Page(c.Named(c.Where(c.Where(c.Where(c.CatalogueItems("GoodsItems"), "FirstLevelId", "firstlevel"), "SecondLevelId", "secondevel"), "ThirdLevelId", "thirdlevel"), "keyword").Where(g =>
            {
                JsonObject detail = details.Find(d => d["Id"].ToString() == g["Id"].ToString());
                JsonNode style = detail?["Styles"].AsArray().FirstOrDefault(t => t["Id"].ToString() == g["StyleId"].ToString());
                return c.Passes("styleid", style?["StyleTypeId"]) && c.Passes("colorid", style?["ColorTypeId"])
                    && c.Passes("brandid", brands.Find(b => b["Name"].ToString() == detail?["Brand"]?.ToString())?["Id"]);
            }).ToList());
        }

        /// <summary>
        /// The catalogue's design works by estate, style, keyword and house type (layoutid: the work's HouseLayoutId), and by what
        /// the find-design views choose of that house type: its bedrooms (layout, from their drop-down: 2 for 二居室; 0 or -1 for
        /// any), its area from minarea to maxarea (0 or -1 for no bound), and a room of the work's plan of
        /// the room type withroom names (a name that is no room type, as an unnamed room's 未命名, narrows nothing).
        /// </summary>
        static JsonNode DesignWorks(Call c)
        {
            List<JsonObject> layouts = c.CatalogueItems("HouseLayouts");
            List<JsonObject> plans = c.CatalogueItems("HousePlans");
            bool roomType = c.CatalogueEntry("CategoryConfig")["RoomTypes"].AsArray().Any(t => t["Name"].ToString() == c.Text("withroom"));
            return c.Page(c.Named(c.Where(c.Where(c.Where(c.CatalogueItems("DesignWorks"), "StyleId", "styleid"), "EstateId", "estateid"), "HouseLayoutId", "layoutid"), "keyword").Where(w =>
            {
                JsonObject layout = layouts.Find(l => l["Id"].ToString() == w["HouseLayoutId"]?.ToString());
                double area = (double?)layout?["Area"] ?? 0;
                JsonObject plan = plans.Find(p => p["Id"].ToString() == w["PlanId"].ToString());
                return (c.Int("layout") <= 0 || layout?["Layout"].ToString().Split('-')[0] == c.Int("layout").ToString())
                    && (c.Int("minarea") <= 0 || area >= c.Int("minarea")) && (c.Int("maxarea") <= 0 || area <= c.Int("maxarea"))
                    && (!roomType || plan?["Rooms"].AsArray().Any(r => r["Name"]?.ToString() == c.Text("withroom")) == true);
            }).ToList());
        }

        static JsonNode SimilarGoods(Call c)
        {
            List<JsonObject> goods = c.CatalogueItems("GoodsItems");
            JsonObject source = goods.Find(g => Store.IdOf(g) == c.Text("id")) ?? throw new Refusal(Refusal.NotFound, "No goods " + c.Text("id") + ".");
            return c.Page(goods.Where(g => g != source && g["ThirdLevelId"]?.ToString() == source["ThirdLevelId"]?.ToString()).ToList());
        }

        /// <summary>
        /// With a password the password is checked, without one the SMS auth code.
        /// </summary>
        static JsonNode Login(Call c)
        {
            JsonObject account = c.Accounts.FindByPhone(c.Text("phone")) ?? throw new Refusal(Refusal.WrongPassword, "The account or password is wrong.");
            if (c.Text("password").Length > 0)
            {
                if (account["Password"].ToString() != c.Text("password"))
                {
                    throw new Refusal(Refusal.WrongPassword, "The account or password is wrong.");
                }
            }
            else
            {
                c.Accounts.UseAuthCode(c.Text("phone"), c.Text("authcode"));
            }
            return c.Accounts.SignIn(account, c.DeviceId);
        }

        static JsonNode ModifyPassword(Call c)
        {
            JsonObject account = c.Accounts.FindByPhone(c.Text("phone")) ?? throw new Refusal(Refusal.NotFound, "No account has this phone number.");
            c.Accounts.UseAuthCode(c.Text("phone"), c.Text("authcode"));
            if (c.Text("newpassword").Length == 0)
            {
                throw new Refusal(Refusal.BadField, "The password is empty.");
            }
            account["Password"] = c.Text("newpassword");
            c.Accounts.Save(account);
            return null;
        }

        static JsonNode ModifyPhone(Call c)
        {
            if (c.Accounts.FindByPhone(c.Text("newphone")) != null)
            {
                throw new Refusal(Refusal.AccountExists, "This phone number is already registered.");
            }
            c.Accounts.UseAuthCode(c.Text("newphone"), c.Text("code"));
            return ChangeAccount(c, "Phone", c.Text("newphone"));
        }

        static JsonNode ChangeAccount(Call c, string property, string value)
        {
            c.Account[property] = value;
            c.Accounts.Save(c.Account);
            return null;
        }

        static JsonNode ModifyHousePlan(Call c)
        {
            string collection = c.Mine("HousePlanInfos");
            JsonObject info = c.Store.Find(collection, c.Text("id")) ?? new JsonObject
            {
                ["Topped"] = 0, ["Removed"] = false, ["Thumb"] = string.Empty, ["UnitPlan"] = string.Empty,
                ["Link"] = string.Empty, ["CreateTime"] = Call.Now()
            };
            info["CityId"] = c.Int("cityid");
            info["Name"] = c.Text("name");
            info["EstateId"] = c.Int("estateId");
            info["EstateName"] = c.Text("estatename");
            info["HouseLayoutId"] = c.Int("houselayoutid");
            info["HouseLayoutName"] = c.Text("houselayoutname");
            info["HouseLayout"] = Layout(c);
            info["InnerArea"] = c.Number("innerarea");
            info["StyleId"] = c.Int("styleid");
            info["Picture"] = c.Text("picture");
            info["Scale"] = c.Number("scale");
            info["Description"] = c.Text("description");
            info["AccessLevel"] = c.Int("accesslevel");
            info["Cost"] = c.Int("cost");
            info["Tag"] = c.Text("tag");
            info["UnitPlan"] = c.SaveFile("unitplan", string.Empty) ?? info["UnitPlan"]?.ToString();
            info["ModifyTime"] = Call.Now();
            return Keep(c, collection, c.Text("id"), info);
        }

        /// <summary>
        /// Rooms, halls, washrooms and kitchens as "3-2-1-1", the form the client reads back digit by digit.
        /// </summary>
        static string Layout(Call c)
        {
            return c.Int("roomnum") + "-" + c.Int("hallnum") + "-" + c.Int("washroom") + "-" + c.Int("kitchennum");
        }

        static JsonNode ActOnHousePlans(Call c)
        {
            foreach (string id in c.List("ids"))
            {
                JsonObject info = c.Found(c.Mine("HousePlanInfos"), id);
                switch (c.Text("action"))
                {
                    case "top": info["Topped"] = 1; break;
                    case "canceltop": info["Topped"] = 0; break;
                    case "movetotrash": info["Removed"] = true; break;
                    case "recover": info["Removed"] = false; break;
                    case "delete": DeleteHousePlan(c, id); continue;
                    default: throw new Refusal(Refusal.BadField, "No action " + c.Text("action") + ".");
                }
                c.Store.Save(c.Mine("HousePlanInfos"), info);
            }
            return null;
        }

        static void DeleteHousePlan(Call c, string id)
        {
            Remove(c, c.Mine("HousePlanInfos"), id);
            c.Store.Remove(c.Mine("HousePlans"), id);
            c.Store.Remove(c.Mine("DecoLists"), id);
            c.Store.All(c.Mine("EffectPictures")).Where(p => p["PlanId"].ToString() == id).ToList()
                .ForEach(p => c.Store.Remove(c.Mine("EffectPictures"), Store.IdOf(p)));
        }

        /// <summary>
        /// Copies the plan's information and drawing under the new id and answers the new information.
        /// </summary>
        static JsonNode CopyHousePlan(Call c)
        {
            string newId = c.Text("newid");
            JsonObject info = c.Found(c.Mine("HousePlanInfos"), c.Text("sourceid"));
            info["Topped"] = 0;
            info["CreateTime"] = Call.Now();
            info["ModifyTime"] = Call.Now();
            JsonObject plan = c.Store.Find(c.Mine("HousePlans"), c.Text("sourceid"));
            if (plan != null)
            {
                Keep(c, c.Mine("HousePlans"), newId, plan);
            }
            return Keep(c, c.Mine("HousePlanInfos"), newId, info, true);
        }

        /// <summary>
        /// The list made from the submitted plan: a RoomDeco for each room (its floor area by its corners) with the goods
        /// placed in it at their catalogue style's price; without a submitted plan, an empty list.
        /// </summary>
        static JsonObject BuildDecoList(Call c)
        {
            JsonObject list = EmptyDecoList();
            JsonObject plan = c.Store.Find(c.Mine("HousePlans"), c.Text("id"));
            if (plan == null)
            {
                return list;
            }
            list["EnableSoftDeco"] = true;
            Dictionary<string, JsonNode> corners = plan["Vertexs"].AsArray().ToDictionary(v => v["Id"].ToString(), v => v["Data"]);
            List<JsonObject> details = c.CatalogueItems("GoodsDetails");
            foreach (JsonNode room in plan["Rooms"].AsArray())
            {
                JsonNode[] points = room["VertexIds"].AsArray().Select(id => corners[id.ToString()]).ToArray();
                double area = Math.Abs(points.Select((p, i) => (double)p["X"] * (double)points[(i + 1) % points.Length]["Y"] - (double)points[(i + 1) % points.Length]["X"] * (double)p["Y"]).Sum()) / 2;
                var items = new JsonArray();
                foreach (JsonNode goods in plan["DecorateList"]?.AsArray().Where(g => g["RoomId"]?.ToString() == room["Id"].ToString()) ?? Enumerable.Empty<JsonNode>())
                {
                    JsonObject detail = details.Find(d => d["Id"].ToString() == goods["GoodsId"]?.ToString());
                    JsonNode style = detail?["Styles"].AsArray().FirstOrDefault(t => t["Id"].ToString() == goods["StyleId"]?.ToString()) ?? detail?["Styles"].AsArray().FirstOrDefault();
                    items.Add(new JsonObject
                    {
                        ["GoodsId"] = goods["GoodsId"]?.ToString(), ["Name"] = detail?["Name"]?.ToString() ?? string.Empty, ["SKU"] = style?["SKU"]?.ToString() ?? string.Empty,
                        ["Amount"] = 1, ["Unit"] = "件", ["Price"] = (double?)style?["Price"] ?? 0, ["Brand"] = detail?["Brand"]?.ToString() ?? string.Empty,
                        ["Size"] = string.Empty, ["Category"] = "家居用品", ["Thumb"] = style?["Thumb"]?.ToString() ?? string.Empty, ["Hide"] = false, ["Remark"] = string.Empty
                    });
                }
                list["RoomDecos"].AsArray().Add(new JsonObject
                {
                    ["Id"] = room["Id"].ToString(), ["Name"] = room["Name"]?.ToString() ?? string.Empty, ["DiffPrice"] = 0, ["Area"] = Math.Round(area, 2), ["WallArea"] = 0,
                    ["PublicDecoItems"] = new JsonArray(), ["DecoItems"] = items
                });
            }
            return list;
        }

        static JsonObject EmptyDecoList()
        {
            return new JsonObject
            {
                ["BindOrderNum"] = string.Empty, ["AveragePrice"] = 0, ["EnablePublicDeco"] = false, ["EnableHardDeco"] = false, ["EnableSoftDeco"] = false,
                ["RoomDecos"] = new JsonArray(), ["PublicDecos"] = new JsonArray()
            };
        }

        /// <summary>
        /// A new picture, or the one pictureid names (above 0) with its image replaced; answers the EffectPicture, its Picture
        /// and Thumb relative to this server's address (the client prefixes them with PicturePath), its Link the full address
        /// (the panorama's QR code and its link open it as it is), and a panorama's PanoLink the same.
        /// </summary>
        static JsonNode SavePicture(Call c, int panoType, JsonArray panoImgs)
        {
            string collection = c.Mine("EffectPictures");
            JsonObject picture = c.Int("pictureid") > 0 ? c.Found(collection, c.Text("pictureid")) : new JsonObject { ["IsCover"] = false };
            string link = c.SaveFile("picture", string.Empty) ?? picture["Picture"]?.ToString();
            picture["PlanId"] = c.Text("planid");
            picture["RoomId"] = c.Text("roomid");
            picture["Name"] = c.Text("name");
            picture["Description"] = c.Text("description");
            picture["Picture"] = link;
            picture["Thumb"] = link;
            picture["Link"] = link == null ? null : c.BaseUrl + link;
            picture["Position"] = c.Vector("position");
            picture["Angle"] = c.Vector("angle");
            picture["Local"] = c.Int("local") != 0;
            picture["Size"] = c.Text("size");
            picture["PanoType"] = panoType;
            picture["PanoImgs"] = panoImgs;
            int id = c.Int("pictureid") > 0 ? c.Int("pictureid") : c.Store.NextId();
            picture["PanoId"] = panoImgs.Count > 0 ? id : 0;
            picture["PanoLink"] = panoImgs.Count > 0 ? picture["Link"]?.DeepClone() : string.Empty;
            return Keep(c, collection, id, picture, true);
        }

        static JsonNode ApplyCover(Call c)
        {
            string collection = c.Mine("EffectPictures");
            JsonObject cover = c.Found(collection, c.Text("pictureid"));
            foreach (JsonObject picture in c.Store.All(collection).Where(p => p["PlanId"].ToString() == c.Text("planid")))
            {
                picture["IsCover"] = Store.IdOf(picture) == Store.IdOf(cover);
                c.Store.Save(collection, picture);
            }
            JsonObject info = c.Found(c.Mine("HousePlanInfos"), c.Text("planid"));
            return Keep(c, c.Mine("HousePlanInfos"), c.Text("planid"), info, "Thumb", cover["Thumb"]?.ToString());
        }

        /// <summary>
        /// A reply raises the Replys count of the comment it answers.
        /// </summary>
        static JsonNode CommentDesignWork(Call c)
        {
            c.CatalogueItem("DesignWorks", "Id", c.Text("id"));
            JsonObject parent = c.Int("replyid") > 0 ? c.Found("Comments", c.Text("replyid")) : null;
            if (parent != null)
            {
                parent["Replys"] = (int)parent["Replys"] + 1;
                c.Store.Save("Comments", parent);
            }
            return Keep(c, "Comments", c.Store.NextId(), new JsonObject
            {
                ["WorkId"] = c.Text("id"), ["Content"] = c.Text("content"), ["User"] = c.Account["Name"]?.ToString(), ["UserId"] = Store.IdOf(c.Account),
                ["UserAvatar"] = c.Account["Avatar"]?.ToString(), ["Time"] = Call.Now(), ["Replys"] = 0, ["ParentId"] = c.Int("replyid")
            }, true);
        }

        /// <summary>
        /// Only the writer's own comment is found to delete.
        /// </summary>
        static JsonNode DeleteComment(Call c)
        {
            JsonObject comment = c.Found("Comments", c.Text("id"));
            if (comment["UserId"].ToString() != Store.IdOf(c.Account))
            {
                throw new Refusal(Refusal.NotFound, "No comment " + c.Text("id") + " of yours.");
            }
            return Remove(c, "Comments", c.Text("id"));
        }

        static JsonNode ModifyPersonalHouseLayout(Call c)
        {
            return Keep(c, c.Mine("HouseLayouts"), NewId(c), new JsonObject
            {
                ["EstateId"] = c.Int("estateid"), ["Name"] = c.Text("name"), ["ReferPicture"] = c.Text("referpicture"),
                ["Thumb"] = c.SaveFile("picturefile", c.Text("picturesuffix")) ?? c.Text("picture"), ["Area"] = c.Number("area"),
                ["Layout"] = Layout(c),
                ["Scale"] = c.Number("scale"), ["Plan"] = c.Json("houseplan")
            });
        }

        /// <summary>
        /// The application is kept; the account's certificate status becomes 2 (applied), as the
        /// client sets it itself after applying.
        /// </summary>
        static JsonNode ApplyCert(Call c, string collection, JsonObject cert)
        {
            Keep(c, c.Mine(collection), "cert", cert);
            c.Account["CertStatus"] = 2;
            c.Account["CertType"] = c.Int("type");
            c.Accounts.Save(c.Account);
            return null;
        }

        const string NoModel = "This server builds OBJ models only.";

        /// <summary>
        /// Kept as the client's PersonalGoodsDetail, with GoodsDetail's Size and Status besides (the processing status that
        /// GetModelProcessingStatus answers: a model sent to be built is built at once (BuildBundle) and done, or fails
        /// when it holds no OBJ model; one sent ready is done; a change sent without a new package keeps the status it
        /// had); the config is kept besides under the assets folder as its Id, for GetGoodsModelConfig; answers a RecordId.
        /// </summary>
        static JsonNode AddPersonalGoods(Call c)
        {
            int id = NewId(c);
            bool build = c.Int("autobuild") != 0;
            JsonNode config = c.Json("config");
            bool built = build && BuildBundle(c, c.Text("assetsdir"), config);
            JsonObject kept = c.Store.Find(c.Mine("PersonalGoods"), id.ToString());
            JsonNode styles = c.Text("styles").Length > 0 ? c.Json("styles") : new JsonArray();
            Keep(c, c.Mine("PersonalGoods"), id, new JsonObject
            {
                ["Name"] = c.Text("name"), ["Category"] = c.Int("category"), ["Length"] = c.Int("length"), ["Width"] = c.Int("width"), ["Height"] = c.Int("height"),
                ["Size"] = new JsonObject { ["X"] = c.Int("length"), ["Y"] = c.Int("width"), ["Z"] = c.Int("height") },
                ["BrandId"] = c.Int("brandid"), ["Tags"] = c.Text("tags"), ["AccessLevel"] = c.Int("accesslevel"), ["AutoBuild"] = c.Int("autobuild"),
                ["Styles"] = styles, ["Config"] = config, ["AssetsDir"] = c.Text("assetsdir"), ["SourceId"] = c.Int("sourceid"),
                ["AllowCopying"] = c.Int("allowcopying") != 0, ["Status"] = build ? (built ? -1 : 2) : kept?["Status"]?.GetValue<int>() ?? -1, ["Tips"] = build ? (built ? string.Empty : NoModel) : kept?["Tips"]?.GetValue<string>() ?? string.Empty, ["UserID"] = Store.IdOf(c.Account)
            });
            if (config is JsonObject)
            {
                JsonObject modelConfig = (JsonObject)config.DeepClone();
                modelConfig["Id"] = c.Text("assetsdir");
                c.Store.Save("ModelConfigs", modelConfig);
            }
            return new JsonObject { ["Id"] = id };
        }

        /// <summary>
        /// Builds the good's bundle in the engine stand-in's form (stubs/UnityEngine/Core/AssetBundle.cs): the OBJ among the
        /// config's Files, unpacked under the assets folder, becomes one prefab, its mesh ten times the OBJ's units (the
        /// client takes a tenth of it into the model editor and places it scaled by the config's IntSize / 10), centred and
        /// standing on its base, with the name and colour (Kd) of its first material from the MTL and no collider (the
        /// client gives the placed good its own). The bundle is kept at the folder's own address, the Bundle that the
        /// good's items give. False when no OBJ was sent.
        /// </summary>
        static bool BuildBundle(Call c, string folder, JsonNode config)
        {
            string model = config?["Files"]?.AsArray().Select(f => f?.ToString()).FirstOrDefault(f => f != null && f.EndsWith(".obj", StringComparison.OrdinalIgnoreCase));
            byte[] data = model == null ? null : c.Store.ReadFile(folder + "/" + model);
            if (data == null)
            {
                return false;
            }
            List<double[]> vertices = new List<double[]>();
            List<int> triangles = new List<int>();
            string library = null, material = null;
            // Unity's axes are left-handed: x is mirrored and each face turned round.
            foreach (string[] words in Words(data))
            {
                switch (words[0])
                {
                    case "v": vertices.Add(new[] { -Parse(words[1]) * 10, Parse(words[2]) * 10, Parse(words[3]) * 10 }); break;
                    case "f":
                        int[] corners = words.Skip(1).Select(w => int.Parse(w.Split('/')[0], CultureInfo.InvariantCulture)).Select(i => i < 0 ? vertices.Count + i : i - 1).ToArray();
                        for (int i = 2; i < corners.Length; i++) triangles.AddRange(new[] { corners[0], corners[i], corners[i - 1] });
                        break;
                    case "mtllib": library ??= words[1]; break;
                    case "usemtl": material ??= words[1]; break;
                }
            }
            if (vertices.Count == 0)
            {
                return false;
            }
            double[] min = Enumerable.Range(0, 3).Select(a => vertices.Min(v => v[a])).ToArray();
            double[] size = Enumerable.Range(0, 3).Select(a => vertices.Max(v => v[a]) - min[a]).ToArray();
            double[] colour = { 1, 1, 1 };
            byte[] materials = library == null ? null : c.Store.ReadFile(folder + "/" + library);
            bool current = false;
            foreach (string[] words in materials == null ? new List<string[]>() : Words(materials))
            {
                current = words[0] == "newmtl" ? words[1] == material : current;
                colour = current && words[0] == "Kd" ? words.Skip(1).Take(3).Select(Parse).ToArray() : colour;
            }
            JsonObject prefab = new JsonObject
            {
                ["components"] = new JsonArray(
                    new JsonObject { ["type"] = "MeshFilter", ["fields"] = new JsonObject { ["sharedMesh"] = new JsonObject
                    {
                        ["vertices"] = new JsonArray(vertices.Select(v => (JsonNode)new JsonArray(v[0] - min[0] - size[0] / 2, v[1] - min[1], v[2] - min[2] - size[2] / 2)).ToArray()),
                        ["triangles"] = new JsonArray(triangles.Select(t => (JsonNode)t).ToArray())
                    } } },
                    new JsonObject { ["type"] = "MeshRenderer", ["fields"] = new JsonObject { ["sharedMaterial"] = new JsonObject
                    {
                        ["name"] = material ?? "Default", ["shader"] = new JsonObject { ["name"] = "Standard" }, ["color"] = new JsonArray(colour[0], colour[1], colour[2], 1)
                    } } })
            };
            JsonObject bundle = new JsonObject { ["assets"] = new JsonObject { ["Assets/Goods/" + Path.GetFileNameWithoutExtension(model) + ".prefab"] = prefab } };
            c.Store.SaveFile(folder, Encoding.UTF8.GetBytes(bundle.ToJsonString()));
            return true;
        }

        /// <summary>The words of each line of an OBJ or MTL file that has a word after its keyword.</summary>
        static IEnumerable<string[]> Words(byte[] data)
        {
            return Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 1);
        }

        static double Parse(string number)
        {
            return double.Parse(number, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The status kept with the item (see AddPersonalGoods): -1 when built, 2, which ends the client's polling, when it
        /// could not be.
        /// </summary>
        static JsonNode ProcessingStatus(Call c)
        {
            JsonObject goods = c.Found(c.Mine("PersonalGoods"), c.Text("id"));
            return new JsonObject { ["Status"] = goods["Status"].DeepClone(), ["Tips"] = goods["Tips"].DeepClone() };
        }

        /// <summary>
        /// The kept record as PersonalGoodsDetail types it: AllowCopying a number (the items list's GoodsDetail reads a boolean).
        /// </summary>
        static JsonNode PersonalGoodsDetail(Call c)
        {
            JsonObject goods = (JsonObject)c.Found(c.Mine("PersonalGoods"), c.Text("Id")).DeepClone();
            goods["AllowCopying"] = (bool)goods["AllowCopying"] ? 1 : 0;
            goods["Bundle"] = goods["AssetsDir"].DeepClone();
            return goods;
        }

        static JsonNode PersonalGoodsItem(Call c)
        {
            return GoodsItemOf(c, c.Found(c.Mine("PersonalGoods"), c.Text("id")), c.Text("styleid"));
        }

        /// <summary>
        /// The caller's own built goods (accessrange 1, as the decorate catalogue's 个人 asks), as GoodsItems of their first
        /// style, by third level, keyword and tag.
        /// </summary>
        static JsonNode OwnGoods(Call c)
        {
            List<JsonObject> goods = c.Store.All(c.Mine("PersonalGoods")).Where(g => (int)g["Status"] == -1 && Tagged(c, g)).ToList();
            return c.Page(c.Named(c.Where(goods, "Category", "thirdlevel"), "keyword").Select(g => GoodsItemOf(c, g, g["Styles"].AsArray().FirstOrDefault()?["Id"]?.ToString())).ToList());
        }

        /// <summary>
        /// Whether the good has the tag field's tag (its Tags are tag ids joined by '_'); any good passes when the field is -1.
        /// </summary>
        static bool Tagged(Call c, JsonObject goods)
        {
            return c.Passes("tag", null) || goods["Tags"].ToString().Split('_').Contains(c.Text("tag"));
        }

        /// <summary>
        /// Whether the good's third-level category is the category sent, or lies under it when a second level is sent.
        /// </summary>
        static bool InCategory(Call c, JsonObject goods)
        {
            JsonNode second = c.CatalogueEntry("CategoryConfig")["Categorys"].AsArray().SelectMany(f => f["SecondLevels"].AsArray())
                .FirstOrDefault(s => s["Id"].ToString() == c.Text("category"));
            return c.Passes("category", goods["Category"]) || second?["ThirdLevels"].AsArray().Any(t => t["Id"].ToString() == goods["Category"].ToString()) == true;
        }

        /// <summary>
        /// A good as the catalogue's items give it: its category's ResType and Layer, its bundle and, as its model config,
        /// its assets folder, under which AddPersonalGoods keeps the config that GetGoodsModelConfig answers.
        /// </summary>
        static JsonObject GoodsItemOf(Call c, JsonObject goods, string styleId)
        {
            JsonNode style = goods["Styles"].AsArray().FirstOrDefault(s => s["Id"]?.ToString() == styleId);
            JsonNode level = c.CatalogueEntry("CategoryConfig")["Categorys"].AsArray().SelectMany(f => f["SecondLevels"].AsArray()).SelectMany(s => s["ThirdLevels"].AsArray())
                .FirstOrDefault(t => t["Id"].ToString() == goods["Category"].ToString());
            return new JsonObject
            {
                ["Id"] = goods["Id"].DeepClone(), ["Name"] = goods["Name"].DeepClone(), ["ResType"] = level?["ResType"]?.DeepClone() ?? 0, ["StyleId"] = styleId, ["SortId"] = 0,
                ["Thumb"] = style?["Thumb"]?.DeepClone(), ["Bundle"] = goods["AssetsDir"].DeepClone(), ["Layer"] = level?["Layer"]?.DeepClone() ?? string.Empty,
                ["Size"] = goods["Size"].DeepClone(), ["ModelConfig"] = goods["AssetsDir"].DeepClone(), ["Parts"] = new JsonArray()
            };
        }

        /// <summary>
        /// An application waits for review, as a new brand does: Status 1 (审核中); nobody reviews here.
        /// </summary>
        static JsonNode ApplyForBrand(Call c)
        {
            JsonObject brand = c.CatalogueItem("Brands", "Id", c.Text("brandid"));
            return Keep(c, c.Mine("Brands"), c.Store.NextId(), new JsonObject
            {
                ["BrandId"] = brand["Id"].DeepClone(), ["Name"] = brand["Name"].DeepClone(), ["Logo"] = brand["Logo"]?.DeepClone(),
                ["Description"] = brand["Description"]?.DeepClone(), ["Status"] = 1, ["ReviewFeedback"] = string.Empty, ["Categorys"] = brand["Categorys"]?.DeepClone()
            });
        }

        static JsonObject FriendOf(JsonObject account)
        {
            JsonObject friend = Pick(account, "Id", "Name", "Phone", "Avatar");
            friend["UserId"] = Store.IdOf(account);
            return friend;
        }

        /// <summary>
        /// Accepting (isaccess 1) makes each the other's friend; either way the request is gone.
        /// </summary>
        static JsonNode ProcessFriend(Call c)
        {
            string userId = c.Text("userid");
            JsonObject request = c.Found(c.Mine("PendingFriends"), userId);
            c.Store.Remove(c.Mine("PendingFriends"), userId);
            if (c.Int("isaccess") == 1)
            {
                c.Store.Save(c.Mine("Friends"), request);
                c.Store.Save("Friends/" + userId, FriendOf(c.Account));
            }
            return null;
        }

        static List<string> Members(JsonObject group)
        {
            return group["Users"].AsArray().Select(u => u.ToString()).ToList();
        }

        static JsonArray MemberArray(IEnumerable<string> members)
        {
            return new JsonArray(members.Distinct().Select(m => (JsonNode)m).ToArray());
        }

        static JsonNode ChangeMembers(Call c, string id, Func<IEnumerable<string>, IEnumerable<string>> change)
        {
            JsonObject group = c.Found("Groups", id);
            group["Users"] = MemberArray(change(Members(group)));
            c.Store.Save("Groups", group);
            return null;
        }

        /// <summary>
        /// The catalogue's update note, whose archive (Updates/NAME.zip) is offered only to a version older than the
        /// note's; an up-to-date version gets the note with no address.
        /// </summary>
        static JsonNode CheckForUpdates(Call c)
        {
            JsonNode note = JsonNode.Parse(c.CatalogueEntry("UpgradeNote").ToJsonString().Replace("{base}", c.BaseUrl));
            if (!Version.TryParse(c.Text("version"), out Version asked) || Version.Parse(note["Version"].ToString()) <= asked)
            {
                note["Address"] = string.Empty;
            }
            return note;
        }
    }
}
