/*
 * Keeps the app's shared configuration in static fields: a key-value list, a server config, a
 * category tree, a city list, two Resources assets and the chosen display unit. The static
 * constructor fills them from local storage and Resources before any member is used. SyncWebConfig
 * then asks the server for a fresh config and compares stored flags with the server's flags to
 * decide whether to refetch categories and cities, saving each result together with its flag. The
 * category lookups walk the same three-level tree and return the first match in list order.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class ConfigHelper
{
    private static List<KeyValuesNode> localConfig;
    private static Config webConfig;
    private static List<City> citys;
    /// <summary>
    /// Set to true once the server's config reply arrives, whether or not it carried a config, and
    /// before the category and city requests finish.
    /// </summary>
    private static bool syncDone;
    private static CategoryConfig categoryConfig;
    private static EnvironmentProfile environmentProfile;

    static ConfigHelper()
    {
        // The key-value list must be read first, because the unit lookup at the end of this
        // constructor goes through GetConfigValue, which searches this list.
        localConfig = StorageHelper.Read<List<KeyValuesNode>>("localconfig", false);
        webConfig = StorageHelper.Read<Config>("webconfig", false);
        categoryConfig = StorageHelper.Read<CategoryConfig>("categoryconfig", false);
        citys = StorageHelper.Read<List<City>>("citys", false);
        environmentProfile = Resources.Load<EnvironmentProfile>("Configs/EnvironmentProfile");
        productSetting = Resources.Load<ProductSetting>("Configs/HouseBoxSetting");
        // Factors are 1000, 100 and 1 relative to the metre entry, and the formats are .NET
        // fixed-point strings with 0, 1 and 3 decimals, so 2.5 prints as "2500", "2.5" and
        // "2.500".
        unitOptions = new List<UnitSetting>()
        {
            new UnitSetting()
            {
                Name = "毫米",
                Unit = "mm",
                Factor = 1000,
                Format = "F0",
            },
            new UnitSetting()
            {
                Name = "厘米",
                Unit = "cm",
                Factor = 100,
                Format = "F1",
            },
            new UnitSetting()
            {
                Name = "米",
                Unit = "m",
                Factor = 1,
                Format = "F3",
            },
        };
        // A stored unit string that matches no option, such as "km", falls back to the first
        // entry, which is mm.
        unitSetting = unitOptions.Find(m => m.Unit == GetConfigValue("Unit", "mm"));
        if (unitSetting == null)
        {
            unitSetting = unitOptions.First();
        }
    }

    public static Config WebConfig { get { return webConfig; } }

    public static List<City> Citys { get { return citys; } }

    public static bool SyncDone { get { return syncDone; } }

    public static CategoryConfig Category { get { return categoryConfig; } }

    public static EnvironmentProfile EnvironmentProfile { get { return environmentProfile; } }

    public static List<UnitSetting> UnitOptions { get { return unitOptions; } }
    private static List<UnitSetting> unitOptions;
    private static UnitSetting unitSetting;

    public static UnitSetting Unit
    {
        get { return unitSetting; }
        set
        {
            unitSetting = value;
            // Persisting the unit's code lets the static constructor pick the same option on the
            // next start.
            SetConfigValue("Unit", unitSetting.Unit);
        }
    }

    public static ProductSetting ProductSetting { get { return productSetting; } }
    private static ProductSetting productSetting;

    /// <summary>
    /// Searches first, second and third levels in list order and returns the first third level
    /// whose Id matches, or null if none does. Seletx joins the second-level and third-level names,
    /// so "Doors" and "Sliding" give "Doors-Sliding".
    /// </summary>
    public static ThirdLevelDto GetCategoryById(int categoryId)
    {
        for (int j = 0; j < categoryConfig.Categorys.Count; j++)
        {
            var firstLevel = categoryConfig.Categorys[j];

            for (int i = 0; i < firstLevel.SecondLevels.Count; i++)
            {
                var secondLevel = firstLevel.SecondLevels[i];

                for (int y = 0; y < secondLevel.ThirdLevels.Count; y++)
                {
                    var thirdLevel = secondLevel.ThirdLevels[y];

                    if (thirdLevel.Id == categoryId)
                    {
                        return new ThirdLevelDto
                        {
                            Id = thirdLevel.Id,
                            Name = thirdLevel.Name,
                            Layer = thirdLevel.Layer,
                            SecondId = firstLevel.SecondLevels[i].Id,
                            Seletx = firstLevel.SecondLevels[i].Name + "-" + thirdLevel.Name,
                            ResType = thirdLevel.ResType
                        };
                    }
                }
            }
        }
        return null;
    }

    public static string GetAliasBySortId(int sortId)
    {
        // Flattens the tree into (first, second, third) tuples so that a single Where can test
        // every third level.
        var category = categoryConfig.Categorys
            .SelectMany(firstLevel => firstLevel.SecondLevels, (firstLevel, secondLevel) => new { firstLevel, secondLevel })
            .SelectMany(a => a.secondLevel.ThirdLevels, (a, thirdLevel) => new { a, thirdLevel })
            .Where(a => a.thirdLevel.Id == sortId)
            .Select(a => a.thirdLevel)
            .FirstOrDefault();
        if (category != null)
        {
            return category.Alias;
        }
        // An unknown id yields an empty string rather than null.
        return string.Empty;
    }

    public static void GetSortIdByAlias(string alias, out int firstSort, out int secondSort, out int thirdSort)
    {
        // If several third levels share an alias, the first one in tree order wins.
        var category = categoryConfig.Categorys
            .SelectMany(firstLevel => firstLevel.SecondLevels, (firstLevel, secondLevel) => new { firstLevel, secondLevel })
            .SelectMany(a => a.secondLevel.ThirdLevels, (a, thirdLevel) => new { a, thirdLevel })
            .Where(a => a.thirdLevel.Alias == alias)
            .Select(a => new { a.a.firstLevel, a.a.secondLevel, a.thirdLevel })
            .FirstOrDefault();
        if (category != null)
        {
            firstSort = category.firstLevel.Id;
            secondSort = category.secondLevel.Id;
            thirdSort = category.thirdLevel.Id;
        }
        else
        {
            // -1 in all three outputs marks "alias not found".
            firstSort = -1;
            secondSort = -1;
            thirdSort = -1;
        }
    }

    public static void GetSortsBySecondAlias(string alias, out int firstSort, out int secondSort, out List<ThirdLevel> thirdLevels)
    {
        // Matches on the second level's alias and hands back that level's own ThirdLevels list.
        var category = categoryConfig.Categorys
            .SelectMany(firstLevel => firstLevel.SecondLevels, (firstLevel, secondLevel) => new { firstLevel, secondLevel })
            .Where(a => a.secondLevel.Alias == alias)
            .Select(a => new { a.firstLevel, a.secondLevel, a.secondLevel.ThirdLevels })
            .FirstOrDefault();
        if (category != null)
        {
            firstSort = category.firstLevel.Id;
            secondSort = category.secondLevel.Id;
            thirdLevels = category.ThirdLevels;
        }
        else
        {
            firstSort = -1;
            secondSort = -1;
            thirdLevels = null;
        }
    }

    public static void SyncWebConfig()
    {
        if (string.IsNullOrEmpty(webConfig.Flag))
        {
            APIHelper.DoWaiting();
        }

        // UsageTime is stored as text and parsed as a float, then truncated, so "12.7" is sent as
        // 12.
        APIHelper.GetConfig(webConfig.Flag, Platform, Version, DeviceModel, DeviceId, (int)float.Parse(UsageTime), Application.unityVersion, ProductSetting.Channel, SystemInfo.operatingSystem, (result, status) =>
        {
            if (result != null)
            {
                // A null result keeps the cached config, so the flag comparisons below use the
                // cached flags.
                webConfig = result;
                StorageHelper.Save(webConfig, "webconfig");
            }

            syncDone = true;

            // 获取分类信息
            var localCategoryConfigFlag = GetConfigValue("CategoryConfigFlag", string.Empty);
            if (string.IsNullOrEmpty(localCategoryConfigFlag))
            {
                APIHelper.DoWaiting();
            }

            // The category tree is fetched only when the stored flag differs from the server's
            // flag. An empty stored flag differs from any non-empty server flag, which triggers
            // the first download.
            if (localCategoryConfigFlag != webConfig.CategoryFlag)
            {
                APIHelper.GetCategoryConfig((_result, _status) =>
                {
                    if (_result != null)
                    {
                        categoryConfig = _result;
                        StorageHelper.Save(categoryConfig, "categoryconfig");
                        // The flag is saved only after the category tree has been stored, so a
                        // failed fetch leaves the old flag in place and is retried on the next
                        // sync.
                        SetConfigValue("CategoryConfigFlag", webConfig.CategoryFlag);
                    }
                });
            }

            // 获取城市信息
            var localCityFlag = GetConfigValue("CityFlag", string.Empty);
            if (string.IsNullOrEmpty(localCityFlag))
            {
                APIHelper.DoWaiting();
            }

            // Cities follow the same flag rule as categories, each with its own stored flag key.
            if (localCityFlag != webConfig.CityFlag)
            {
                APIHelper.GetCitys((_result, _status) =>
                {
                    if (_result != null)
                    {
                        citys = _result;
                        StorageHelper.Save(citys, "citys");
                        SetConfigValue("CityFlag", webConfig.CityFlag);
                    }
                });
            }
        });
    }

    public static GoodsItem FindGoods(string name)
    {
        // Returns the first default goods item with exactly this name, or null.
        return Category.DefaultGoods.Find(m => m.Name == name);
    }

    #region 配置信息
    internal static string Version
    {
        get { return Application.version; }
    }

    internal static string DeviceModel
    {
        get
        {
            // On desktop the processor and graphics device names are joined with "|". Other device
            // types report SystemInfo.deviceModel.
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                return SystemInfo.processorType + "|" + SystemInfo.graphicsDeviceName;
            }
            else
            {
                return SystemInfo.deviceModel;
            }
        }
    }

    internal static string DeviceId
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    internal static string Platform
    {
        get { return Application.platform.ToString(); }
    }

    internal static string UsageTime
    {
        get
        {
            return GetConfigValue("UsageTime", "0");
        }
        set
        {
            SetConfigValue("UsageTime", value);
        }
    }

    internal static string Address
    {
        get
        {
            return GetConfigValue("Address", "http://127.0.0.1/");
        }
        set
        {
            SetConfigValue("Address", value);
        }
    }

    internal static string Identifier { get; set; }

    internal static string Channel { get; set; }

    internal static bool X64 { get; set; }

    #endregion

    public static string GetConfigValue(string key, string defaultValue)
    {
        // Linear search; the first node with a matching key wins, and a missing key returns
        // defaultValue.
        var item = localConfig.Find(m => m.Key == key);
        if (item != null)
        {
            return item.Value;
        }
        return defaultValue;
    }

    public static void SetConfigValue(string key, string value)
    {
        // Updates the existing node in place or appends a new one, so each key appears at most
        // once through this path.
        var item = localConfig.Find(m => m.Key == key);
        if (item != null)
        {
            item.Value = value;
        }
        else
        {
            localConfig.Add(new KeyValuesNode { Key = key, Value = value });
        }

        // The whole list is written to storage on every call.
        StorageHelper.Save(localConfig, "localconfig");
    }
}
