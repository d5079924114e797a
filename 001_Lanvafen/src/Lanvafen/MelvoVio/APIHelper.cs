/*
 * Provides the program's server calls as static methods over one shared APIHelper instance, which
 * Init creates and binds to a base URL, key and device ID. Each call method builds an endpoint
 * address from an "Api/..." path with GetUrl and packs its parameters into a dictionary with
 * ConvertToDic. It then hands both to the inherited generic Post, along with a result type, a true
 * or false flag and a small lambda. That lambda passes the data and HTTPStatus delivered by Post
 * on to the caller's callback, if one was given. Init must run before any other member, because
 * every other member dereferences the shared instance. DoWaiting, AbortPrevious, ProgressAction
 * and AccessToken change state on that same instance instead of being passed with a single
 * request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

namespace Lanvafen.MelvoVio {
    /// <summary>
    /// API助手类
    /// </summary>
    public class APIHelper : MJAPIHelper {

        /// <summary>
        /// 助手类对象
        /// </summary>
        static APIHelper helper;

        /// <summary>
        /// 构造函数
        /// </summary>
        public APIHelper () : base () {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="url">URL地址</param>
        /// <param name="key">KEY</param>
        /// <param name="deviceId">Device ID</param>
        public static void Init (string url = "", string key = "", string deviceId = "") {
            // Creates and binds the shared instance only on the first call. Later calls to Init
            // leave the existing binding unchanged, even when they pass a different url, key or
            // deviceId, so a caller cannot rebind by calling Init again. When the defaults are
            // used, Bind receives the three default strings as given.
            if (helper == null) {
                // The instance is assigned to helper before Bind runs. If Bind throws, helper is
                // already non-null, so a later Init skips both the creation and the binding.
                helper = new APIHelper ();
                helper.Bind (url, key, deviceId);
            }
        }

        /// <summary>
        /// 发起请求时等待
        /// </summary>
        public static void DoWaiting () {
            // Sets doWaiting on the shared instance instead of passing it as an argument to a
            // request. It therefore has to be set before the request it is meant for. Like every
            // other member here, it throws NullReferenceException if Init has not run, because
            // helper is still null.
            helper.doWaiting = true;
        }

        /// <summary>
        /// 丢弃本次请求前最近的一次请求
        /// </summary>
        public static void AbortPrevious () {
            // Sets abortPrevious on the shared instance. The flag is not an argument of Post, and
            // nothing in this class clears it, so its value is whatever was last assigned here.
            helper.abortPrevious = true;
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        /// <param name="onProgress">onProgress</param>
        public static void ProgressAction (Action<float, float> onProgress) {
            // Plain assignment replaces any handler set earlier instead of combining with it. Only
            // one Action<float, float> is held at a time, and passing null removes it.
            helper.onProgress = onProgress;
        }

        /// <summary>
        /// Access Token
        /// </summary>
        public static string AccessToken {
            get {
                // Reads the token field of the single shared instance, so it reflects whatever was
                // last stored in that field.
                return helper.accessToken;
            }
            set {
                // Writing stores the value on the one shared instance, so a single token field
                // serves all calls made through this class rather than one per request.
                helper.accessToken = value;
            }
        }

        /// <summary>
        /// 配置号登陆器
        /// </summary>
        /// <param name="flag">标识</param>
        /// <param name="platform">平台类型。iPhone、Android</param>
        /// <param name="version">客户端的版本号</param>
        /// <param name="model">设备型号</param>
        /// <param name="deviceid">设备ID</param>
        /// <param name="usetime">联网时长。取值 0：联网次数 1：头一次联网</param>
        /// <param name="uversion">最近使用的标识号</param>
        /// <param name="channel">销售渠道</param>
        /// <param name="os">操作系统</param>
        /// <param name="callback">callback返回值类型为Config</param>
        public static void GetConfig (string flag, string platform, string version, string model, string deviceid, int usetime, string uversion, string channel, string os,
            Action<Config, HTTPStatus> callback) {

            // Posts to Api/GetConfig with false as the flag and nine fields. ConvertToDic receives
            // the key names as one comma-separated string, followed by the values in the same
            // order. Here flag pairs with flag, and usetime, the only int, sits in sixth place. To
            // add or reorder a parameter, change the key string and the value list at the same
            // position.
            helper.Post<Config> (helper.GetUrl ("Api/GetConfig"),
                (data, status) => {
                    // The callback is optional. If it is null, the request is still sent and this
                    // wrapper drops the result.
                    if (callback != null) callback (data, status);
                },
                false,
                helper.ConvertToDic("flag,platform,version,model,deviceid,usetime,uversion,channel,os", flag,platform,version,model,deviceid,usetime,uversion,channel,os)
            );
        }

         /// <summary>
        /// 获取所支持的户型类型
        /// </summary>
        /// <param name="callback">callback返回值类型为CategoryConfig</param>
        public static void GetCategoryConfig ( Action<CategoryConfig, HTTPStatus> callback)
        {
            // ConvertToDic is called with no arguments, so no caller-supplied values go with this
            // request. Like the calls around it at the top of this class, it passes false as
            // Post's third argument.
            helper.Post<CategoryConfig>( helper.GetUrl("Api/GetCategoryConfig"),
                (data, status) => {
                    // `as` yields null instead of throwing when data is null or not a
                    // CategoryConfig. The callback should therefore be ready for a null first
                    // argument next to the status.
                    if (callback != null) callback(data as CategoryConfig, status);
                },
                false,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 获取所支持的装修类型
        /// </summary>
        /// <param name="type">配置类型。取值 101：室内设计 102：建筑设计 103：景观设计</param>
        /// <param name="callback">callback返回值类型为ContentConfig</param>
        public static void GetContentConfig ( int type, Action<ContentConfig, HTTPStatus> callback)
        {
            // Sends the single int field type. The documented values are not checked in this
            // method, so any int the caller passes reaches ConvertToDic unchanged.
            helper.Post<ContentConfig>( helper.GetUrl("Api/GetContentConfig"),
                (data, status) => {
                    if (callback != null) callback(data as ContentConfig, status);
                },
                false,
                helper.ConvertToDic("type", type)
            );
        }

        /// <summary>
        /// 获取全国范围内的省份列表
        /// </summary>
        /// <param name="callback">callback返回值类型为array of Province</param>
        public static void GetProvinces ( Action<List<Province>, HTTPStatus> callback)
        {
            // The List<Province> result is forwarded without a cast. Every list-returning call in
            // this class uses this same shape, with list and status passed straight through.
            helper.Post<List<Province>>( helper.GetUrl("Api/GetProvinces"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 根据省份获取城市
        /// </summary>
        /// <param name="callback">callback返回值类型为array of City</param>
        public static void GetCitys ( Action<List<City>, HTTPStatus> callback)
        {
            // Nothing is passed to ConvertToDic, so this request carries no caller-supplied field,
            // as with GetProvinces above. The two calls differ only in path and result type.
            helper.Post<List<City>>( helper.GetUrl("Api/GetCitys"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 上报错误日志
        /// </summary>
        /// <param name="condition">日志的简要说明</param>
        /// <param name="stacktrace">详细的错误信息</param>
        /// <param name="version">设备版本</param>
        /// <param name="platform">平台类型。iPhone、Android</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ReportLog (string condition, string stacktrace, string version, string platform,
            Action<Empty, HTTPStatus> callback) {

            // Sends condition, stacktrace, version and platform in that order under false. Its
            // result is typed as Empty, which the wrapper forwards without an as-cast, as do all
            // the Empty-typed calls here.
            helper.Post<Empty> (helper.GetUrl ("Api/ReportLog"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                false,
                helper.ConvertToDic("condition,stacktrace,version,platform", condition,stacktrace,version,platform)
            );
        }
        
        /// <summary>
        /// 演示上传条目
        /// </summary>
        /// <param name="file">文件</param>
        /// <param name="suffix">后缀名</param>
        /// <param name="callback">callback返回值类型为WebFileAddress</param>
        public static void UploadFile ( byte[] file, string suffix, Action<WebFileAddress, HTTPStatus> callback)
        {
            // Puts the raw byte array into the dictionary next to the string suffix. How the array
            // is encoded in the request is left to Post. Unlike UploadGoodsFile, which takes an
            // explicit server URL and passes true, this call posts to the address built from the
            // bound base URL and passes false.
            helper.Post<WebFileAddress>( helper.GetUrl("Api/UploadFile"),
                (data, status) => {
                    if (callback != null) callback(data as WebFileAddress, status);
                },
                false,
                helper.ConvertToDic("file,suffix", file,suffix)
            );
        }

        /// <summary>
        /// 根据坐标定位城市
        /// </summary>
        /// <param name="latitude">维度</param>
        /// <param name="longitude">经度</param>
        /// <param name="callback">callback返回值类型为City</param>
        public static void GetLocation ( string latitude, string longitude, Action<City, HTTPStatus> callback)
        {
            // Latitude and longitude are strings, not numbers, so the caller's own formatting is
            // sent. For example, "31.23" and "31.230" reach the server as two different texts.
            helper.Post<City>( helper.GetUrl("Api/GetLocation"),
                (data, status) => {
                    if (callback != null) callback(data as City, status);
                },
                false,
                helper.ConvertToDic("latitude,longitude", latitude,longitude)
            );
        }

        /// <summary>
        /// 根据城市和小区名搜索小区
        /// </summary>
        /// <param name="cityid">城市ID</param>
        /// <param name="estatename">小区名</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为Estates</param>
        public static void GetEstates ( int cityid, string estatename, int curpage, int pagesize, Action<Estates, HTTPStatus> callback)
        {
            // A paged search. cityid, curpage and pagesize travel as plain ints with no range
            // check. For the second page of 20 results, a caller passes 2 and 20, and whether
            // pages count from 0 or 1 is not decided in this method.
            helper.Post<Estates>( helper.GetUrl("Api/GetEstates"),
                (data, status) => {
                    if (callback != null) callback(data as Estates, status);
                },
                false,
                helper.ConvertToDic("cityid,estatename,curpage,pagesize", cityid,estatename,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 根据小区获取户型列表
        /// </summary>
        /// <param name="estateid">小区ID</param>
        /// <param name="callback">callback返回值类型为array of HouseLayout</param>
        public static void GetHouseLayouts ( int estateid, Action<List<HouseLayout>, HTTPStatus> callback)
        {
            // Takes an int estateid, the same key that GetSimpleHouseLayouts and
            // GetPersonalHouseLayouts send. The result is a list with no paging fields.
            helper.Post<List<HouseLayout>>( helper.GetUrl("Api/GetHouseLayouts"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic("estateid", estateid)
            );
        }
        
        /// <summary>
        /// 在小区范围内搜索户型
        /// </summary>
        /// <param name="estateid">小区ID</param>
        /// <param name="keyword">关键字</param>
        /// <param name="callback">callback返回值类型为array of SimpleHouseLayout</param>
        public static void GetSimpleHouseLayouts ( int estateid, string keyword, Action<List<SimpleHouseLayout>, HTTPStatus> callback)
        {
            // Sends estateid and keyword together. This method does not drop a null or empty
            // keyword before ConvertToDic, so both values are always handed over.
            helper.Post<List<SimpleHouseLayout>>( helper.GetUrl("Api/GetSimpleHouseLayouts"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic("estateid,keyword", estateid,keyword)
            );
        }
        
        /// <summary>
        /// 根据户型ID，获取方案信息
        /// </summary>
        /// <param name="id">户型ID</param>
        /// <param name="callback">callback返回值类型为HousePlanInfo</param>
        public static void GetHouseLayoutPlanInfo ( int id, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // Takes the layout id as an int, while GetHouseLayoutPlan below takes its id as a
            // string. Code that calls both needs to convert between the two forms of the id.
            helper.Post<HousePlanInfo>( helper.GetUrl("Api/GetHouseLayoutPlanInfo"),
                (data, status) => {
                    if (callback != null) callback(data as HousePlanInfo, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 根据户型获取平面图
        /// </summary>
        /// <param name="id">户型ID</param>
        /// <param name="callback">callback返回值类型为HousePlan</param>
        public static void GetHouseLayoutPlan ( string id, Action<HousePlan, HTTPStatus> callback)
        {
            // Sends one string id and casts the result to HousePlan. GetDesignWorkPlan further
            // down has the same shape with a different path.
            helper.Post<HousePlan>( helper.GetUrl("Api/GetHouseLayoutPlan"),
                (data, status) => {
                    if (callback != null) callback(data as HousePlan, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 检索设计作品
        /// </summary>
        /// <param name="estateid">小区ID</param>
        /// <param name="styleid">风格ID</param>
        /// <param name="minarea">面积区间（小）</param>
        /// <param name="maxarea">面积区间（大）</param>
        /// <param name="layout">户型</param>
        /// <param name="withroom">相关空间</param>
        /// <param name="keyword">关键字</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="layoutid">户型ID</param>
        /// <param name="callback">callback返回值类型为DesignWorks</param>
        public static void GetDesignWorks ( int estateid, int styleid, int minarea, int maxarea, int layout, string withroom, string keyword, int curpage, int pagesize, int layoutid, Action<DesignWorks, HTTPStatus> callback)
        {
            // Sends ten fields. minarea and maxarea are the third and fourth entries in both the
            // key string and the value list. Many of these parameters are ints, so swapping two of
            // them at the call site still compiles and sends each value under the other's key.
            helper.Post<DesignWorks>( helper.GetUrl("Api/GetDesignWorks"),
                (data, status) => {
                    if (callback != null) callback(data as DesignWorks, status);
                },
                false,
                helper.ConvertToDic("estateid,styleid,minarea,maxarea,layout,withroom,keyword,curpage,pagesize,layoutid", estateid,styleid,minarea,maxarea,layout,withroom,keyword,curpage,pagesize,layoutid)
            );
        }
        
        /// <summary>
        /// 设计作品详情查询
        /// </summary>
        /// <param name="id">作品ID</param>
        /// <param name="callback">callback返回值类型为DesignWorkInfo</param>
        public static void GetDesignWork ( int id, Action<DesignWorkInfo, HTTPStatus> callback)
        {
            // Fetches one design work by int id. GetDesignWorkPlanInfo, GetDesignWorkComments and
            // FavoriteDesignWork send an int under the same id key.
            helper.Post<DesignWorkInfo>( helper.GetUrl("Api/GetDesignWork"),
                (data, status) => {
                    if (callback != null) callback(data as DesignWorkInfo, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 根据方案ID，获取方案信息
        /// </summary>
        /// <param name="id">方案ID</param>
        /// <param name="callback">callback返回值类型为HousePlanInfo</param>
        public static void GetDesignWorkPlanInfo ( int id, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // Its result type is HousePlanInfo, the same type GetHouseLayoutPlanInfo delivers, so
            // one Action<HousePlanInfo, HTTPStatus> can serve as the callback for both calls.
            helper.Post<HousePlanInfo>( helper.GetUrl("Api/GetDesignWorkPlanInfo"),
                (data, status) => {
                    if (callback != null) callback(data as HousePlanInfo, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 获取作品评论列表
        /// </summary>
        /// <param name="id">作品ID</param>
        /// <param name="callback">callback返回值类型为array of Comment</param>
        public static void GetDesignWorkComments ( int id, Action<List<Comment>, HTTPStatus> callback)
        {
            // Returns the comments as a list and passes false. CommentDesignWork and
            // DeleteDesignWorkComment, which change comments, pass true instead.
            helper.Post<List<Comment>>( helper.GetUrl("Api/GetDesignWorkComments"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 获取设计方案的平面图
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="callback">callback返回值类型为HousePlan</param>
        public static void GetDesignWorkPlan ( string id, Action<HousePlan, HTTPStatus> callback)
        {
            // Sends one string id under false and casts to HousePlan. It pairs with
            // GetDesignWorkPlanInfo, which takes an int id and yields HousePlanInfo.
            helper.Post<HousePlan>( helper.GetUrl("Api/GetDesignWorkPlan"),
                (data, status) => {
                    if (callback != null) callback(data as HousePlan, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 获取样板间模型列表
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为ModelRooms</param>
        public static void GetModelRooms ( string keyword, int curpage, int pagesize, Action<ModelRooms, HTTPStatus> callback)
        {
            // Key order is keyword, curpage, pagesize, matching the parameter order. GetCompanys
            // and GetDesigners below use the same three-field layout with a different path and
            // result type.
            helper.Post<ModelRooms>( helper.GetUrl("Api/GetModelRooms"),
                (data, status) => {
                    if (callback != null) callback(data as ModelRooms, status);
                },
                false,
                helper.ConvertToDic("keyword,curpage,pagesize", keyword,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 企业列表查询
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为Companys</param>
        public static void GetCompanys ( string keyword, int curpage, int pagesize, Action<Companys, HTTPStatus> callback)
        {
            // Same three fields as GetModelRooms, with results cast to Companys. A mismatched
            // result type makes `as` hand the callback null.
            helper.Post<Companys>( helper.GetUrl("Api/GetCompanys"),
                (data, status) => {
                    if (callback != null) callback(data as Companys, status);
                },
                false,
                helper.ConvertToDic("keyword,curpage,pagesize", keyword,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 设计师列表查询
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为Designers</param>
        public static void GetDesigners ( string keyword, int curpage, int pagesize, Action<Designers, HTTPStatus> callback)
        {
            // Same key layout as GetCompanys, with results cast to Designers. The only differences
            // are the path and the result type.
            helper.Post<Designers>( helper.GetUrl("Api/GetDesigners"),
                (data, status) => {
                    if (callback != null) callback(data as Designers, status);
                },
                false,
                helper.ConvertToDic("keyword,curpage,pagesize", keyword,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 获取已经授权的品牌列表
        /// </summary>
        /// <param name="category">类型</param>
        /// <param name="callback">callback返回值类型为array of Brand</param>
        public static void GetBrands ( int category, Action<List<Brand>, HTTPStatus> callback)
        {
            // Filters by an int category under false. GetPersonalBrands takes the same category
            // plus a keyword and passes true, and both deliver List<Brand>.
            helper.Post<List<Brand>>( helper.GetUrl("Api/GetBrands"),
                (list, status) => {
                    if (callback != null) callback(list, status);
                },
                false,
                helper.ConvertToDic("category", category)
            );
        }
        
        /// <summary>
        /// 查询材质贴图列表
        /// </summary>
        /// <param name="categoryid">二级分类ID</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="keyword">关键字</param>
        /// <param name="colorid">颜色</param>
        /// <param name="callback">callback返回值类型为MaterialItems</param>
        public static void GetMaterialItems ( int categoryid, int curpage, int pagesize, string keyword, int colorid, Action<MaterialItems, HTTPStatus> callback)
        {
            // This parameter list puts curpage and pagesize before keyword, unlike GetModelRooms,
            // and the key string follows the same order. Positional call sites must therefore
            // follow this signature and not the other paged calls.
            helper.Post<MaterialItems>( helper.GetUrl("Api/GetMaterialItems"),
                (data, status) => {
                    if (callback != null) callback(data as MaterialItems, status);
                },
                false,
                helper.ConvertToDic("categoryid,curpage,pagesize,keyword,colorid", categoryid,curpage,pagesize,keyword,colorid)
            );
        }
        
        /// <summary>
        /// 查询商品模型列表
        /// </summary>
        /// <param name="firstlevel">一级分类</param>
        /// <param name="secondevel">二级分类</param>
        /// <param name="thirdlevel">三级分类</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="keyword">关键字</param>
        /// <param name="styleid">风格</param>
        /// <param name="colorid">颜色</param>
        /// <param name="brandid">品牌</param>
        /// <param name="accessrange">开放范围</param>
        /// <param name="tag">标签ID</param>
        public static void GetGoodsItems (int firstlevel, int secondevel, int thirdlevel, int curpage, int pagesize, string keyword, int styleid, int colorid, int brandid, int accessrange, int tag,
            Action<GoodsItems, HTTPStatus> callback) {

            // The first call in this class to pass true as Post's third argument. It sends eleven
            // fields. The key spelled secondevel is the one sent for the second-level category, so
            // renaming the parameter alone does not change the key; only the key string does.
            helper.Post<GoodsItems> (helper.GetUrl ("Api/GetGoodsItems"),
                (data, status) => {
                    if (callback != null) callback (data as GoodsItems, status);
                },
                true,
                helper.ConvertToDic("firstlevel,secondevel,thirdlevel,curpage,pagesize,keyword,styleid,colorid,brandid,accessrange,tag", firstlevel,secondevel,thirdlevel,curpage,pagesize,keyword,styleid,colorid,brandid,accessrange,tag)
            );
        }
        
        /// <summary>
        /// 获取商品的详细信息
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <param name="callback">callback返回值类型为GoodsDetail</param>
        public static void GetGoodsDetail (int id,
            Action<GoodsDetail, HTTPStatus> callback) {

            // Also passes true. GetGoodsModelConfig, GetSimilarGoodsItems and the calls after them
            // up to Register go back to false.
            helper.Post<GoodsDetail> (helper.GetUrl ("Api/GetGoodsDetail"),
                (data, status) => {
                    if (callback != null) callback (data as GoodsDetail, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }

        /// <summary>
        /// 获取模型的配置文件
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为ModelConfig</param>
        public static void GetGoodsModelConfig ( string id, Action<ModelConfig, HTTPStatus> callback)
        {
            // Takes a string id, unlike GetGoodsDetail's int id, so a goods id held as an int must
            // be turned into text before this call.
            helper.Post<ModelConfig>( helper.GetUrl("Api/GetGoodsModelConfig"),
                (data, status) => {
                    if (callback != null) callback(data as ModelConfig, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询与某个商品相似的商品
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="callback">callback返回值类型为GoodsItems</param>
        public static void GetSimilarGoodsItems ( int id, int curpage, int pagesize, Action<GoodsItems, HTTPStatus> callback)
        {
            // Paged like GetGoodsItems and returns the same GoodsItems type, but passes false.
            // Both calls accept the same callback type.
            helper.Post<GoodsItems>( helper.GetUrl("Api/GetSimilarGoodsItems"),
                (data, status) => {
                    if (callback != null) callback(data as GoodsItems, status);
                },
                false,
                helper.ConvertToDic("id,curpage,pagesize", id,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 获取铺贴单元详细信息
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为PavingCell</param>
        public static void GetPavingCell ( int id, Action<PavingCell, HTTPStatus> callback)
        {
            // Sends one int id under false and casts the result to PavingCell.
            helper.Post<PavingCell>( helper.GetUrl("Api/GetPavingCell"),
                (data, status) => {
                    if (callback != null) callback(data as PavingCell, status);
                },
                false,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询铺贴单元列表
        /// </summary>
        /// <param name="pavingway">铺贴方式</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为PavingItems</param>
        public static void GetPavingItems ( string pavingway, int curpage, int pagesize, Action<PavingItems, HTTPStatus> callback)
        {
            // pavingway is a string, so the caller chooses its text form. curpage and pagesize
            // follow it in the same order as in the key string.
            helper.Post<PavingItems>( helper.GetUrl("Api/GetPavingItems"),
                (data, status) => {
                    if (callback != null) callback(data as PavingItems, status);
                },
                false,
                helper.ConvertToDic("pavingway,curpage,pagesize", pavingway,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 检查应用升级
        /// </summary>
        /// <param name="platform">平台类型</param>
        /// <param name="version">版本</param>
        /// <param name="sandbox">是否是测试包</param>
        /// <param name="operatingsystem">操作系统</param>
        /// <param name="callback">callback返回值类型为UpgradeNote</param>
        public static void CheckForUpdates (string platform, string version, int sandbox, string operatingsystem,
            Action<UpgradeNote, HTTPStatus> callback) {

            // sandbox is an int, not a bool, so the caller picks the numeric form, such as 0 or 1.
            // The operating system goes under the key operatingsystem here, while GetConfig sends
            // it under os.
            helper.Post<UpgradeNote> (helper.GetUrl ("Api/CheckForUpdates"),
                (data, status) => {
                    if (callback != null) callback (data as UpgradeNote, status);
                },
                false,
                helper.ConvertToDic("platform,version,sandbox,operatingsystem", platform,version,sandbox,operatingsystem)
            );
        }
        
        /// <summary>
        /// 意见反馈
        /// </summary>
        /// <param name="detail">反馈类容</param>
        /// <param name="picture">照片文件</param>
        /// <param name="contact">联系方式（可选）</param>
        /// <param name="deviceid">设备ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void Feedback ( string detail, byte[] picture, string contact, string deviceid,
            Action<Empty, HTTPStatus> callback) {

            // Sends a picture byte array next to three text fields under false. This method does
            // not check for null, so an omitted contact or picture is handed to ConvertToDic as
            // null like any other value.
            helper.Post<Empty> (helper.GetUrl ("Api/Feedback"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                false,
                helper.ConvertToDic("detail,picture,contact,deviceid", detail,picture,contact,deviceid)
            );
        }
        
        /// <summary>
        /// 申请验证码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="type">类型</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ApplyAuthCode (string phone, int type,
            Action<Empty, HTTPStatus> callback) {

            // Sends phone and an int type. Login, ModifyPassword and Register each take an
            // authcode, and ModifyPhone takes a code. Each of these is a separate call, and
            // nothing in this class links them to this request.
            helper.Post<Empty> (helper.GetUrl ("Api/ApplyAuthCode"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                false,
                helper.ConvertToDic("phone,type", phone,type)
            );
        }
        
        /// <summary>
        /// 使用手机号登陆
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="password">密码</param>
        /// <param name="authcode">验证码</param>
        /// <param name="callback">callback返回值类型为AuthInfo</param>
        public static void Login ( string phone, string password, string authcode,
            Action<AuthInfo, HTTPStatus> callback) {

            // Sends phone, password and authcode together, and no check here requires any one of
            // them. The AuthInfo result only goes to the callback. Nothing here copies it into
            // AccessToken, so storing a token is up to the caller.
            helper.Post<AuthInfo> (helper.GetUrl ("Api/Login"),
                (data, status) => {
                    if (callback != null) callback (data as AuthInfo, status);
                },
                false,
                helper.ConvertToDic("phone,password,authcode", phone,password,authcode)
            );
        }
        
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="authcode">Auth Code</param>
        /// <param name="newpassword">新密码</param>
        /// <param name="phone">手机号</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyPassword ( string authcode, string newpassword, string phone,
            Action<Empty, HTTPStatus> callback) {

            // Field order is authcode, newpassword, phone, unlike the phone-first order of Login.
            // Because all three are strings, a positional mix-up at the call site compiles and
            // sends values under the wrong keys.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyPassword"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                false,
                helper.ConvertToDic("authcode,newpassword,phone", authcode,newpassword,phone)
            );
        }
        
        /// <summary>
        /// 注册会员
        /// </summary>
        /// <param name="name">昵称</param>
        /// <param name="phone">手机号</param>
        /// <param name="password">密码</param>
        /// <param name="authcode">验证码</param>
        /// <param name="callback">callback返回值类型为AuthInfo</param>
        public static void Register ( string name, string phone, string password, string authcode,
            Action<AuthInfo, HTTPStatus> callback) {

            // Like Login, it yields AuthInfo under false. The wrapper forwards it without touching
            // the shared token.
            helper.Post<AuthInfo> (helper.GetUrl ("Api/Register"),
                (data, status) => {
                    if (callback != null) callback (data as AuthInfo, status);
                },
                false,
                helper.ConvertToDic("name,phone,password,authcode", name,phone,password,authcode)
            );
        }
        
        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="callback">callback返回值类型为User</param>
        public static void GetUserInfo (
            Action<User, HTTPStatus> callback) {

            // From this call to the end of the class, every call passes true as Post's third
            // argument. This one sends no caller-supplied field.
            helper.Post<User> (helper.GetUrl ("Api/GetUserInfo"),
                (data, status) => {
                    if (callback != null) callback (data as User, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 修改头像
        /// </summary>
        /// <param name="newavatar">头像</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyAvatar ( byte[] newavatar,
            Action<Empty, HTTPStatus> callback) {

            // The avatar goes as a byte array under the key newavatar. Nothing here checks its
            // size or format.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyAvatar"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("newavatar", newavatar)
            );
        }
        
        /// <summary>
        /// 修改昵称
        /// </summary>
        /// <param name="newname">昵称</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyNickname ( string newname,
            Action<Empty, HTTPStatus> callback) {

            // Sends a single string under newname. An empty or null name is handed on unchecked.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyNickname"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("newname", newname)
            );
        }
        
        /// <summary>
        /// 修改手机号
        /// </summary>
        /// <param name="newphone">手机号</param>
        /// <param name="code">验证码 </param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyPhone ( string newphone, string code,
            Action<Empty, HTTPStatus> callback) {

            // The verification value goes under the key code here, not authcode as in Login,
            // ModifyPassword and Register.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyPhone"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("newphone,code", newphone,code)
            );
        }
        
        /// <summary>
        /// 获取我的草稿简略列表
        /// </summary>
        /// <param name="includeremoved">回收站</param>
        /// <param name="callback">callback返回值类型为array of HousePlanInfo</param>
        public static void GetHousePlans ( int includeremoved,
            Action<List<HousePlanInfo>, HTTPStatus> callback) {

            // includeremoved is an int, not a bool, so whatever number the caller passes is sent
            // as is.
            helper.Post<List<HousePlanInfo>> (helper.GetUrl ("Api/GetHousePlans"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("includeremoved", includeremoved)
            );
        }
        
        /// <summary>
        /// 设置草稿的属性
        /// </summary>
        /// <param name="ids">草稿ID</param>
        /// <param name="action">设置的属性名</param>
        /// <param name="value">属性值</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ActionsHousePlan ( string ids, string action, string value,
            Action<Empty, HTTPStatus> callback) {

            // ids, action and value are all strings. The caller must encode several ids, or a
            // non-text value, into text before this call.
            helper.Post<Empty> (helper.GetUrl ("Api/ActionsHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("ids,action,value", ids,action,value)
            );
        }
        
        /// <summary>
        /// 修改草稿
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="cityid">城市ID</param>
        /// <param name="name">方案名称</param>
        /// <param name="estateId">小区ID</param>
        /// <param name="estatename">小区名称</param>
        /// <param name="houselayoutid">户型ID</param>
        /// <param name="houselayoutname">户型名称</param>
        /// <param name="innerarea">套内面积</param>
        /// <param name="styleid">风格ID</param>
        /// <param name="picture">效果图</param>
        /// <param name="scale">比例尺</param>
        /// <param name="description">方案介绍</param>
        /// <param name="roomnum">卧室数</param>
        /// <param name="hallnum">厅数</param>
        /// <param name="washroom">卫生间数</param>
        /// <param name="kitchennum">厨房数</param>
        /// <param name="accesslevel">公开级别</param>
        /// <param name="cost">装修预算</param>
        /// <param name="unitplan">平面图文件</param>
        /// <param name="tag">标签</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyHousePlan ( string id, int cityid, string name, int estateId, string estatename, int houselayoutid, string houselayoutname, string innerarea, int styleid, string picture, string scale, string description, int roomnum, int hallnum, int washroom, int kitchennum, int accesslevel, int cost, byte[] unitplan, string tag,
            Action<Empty, HTTPStatus> callback) {

            // Twenty fields go into one dictionary. The key estateId keeps its capital I, while
            // the other calls send estateid. innerarea, scale and picture are strings, but
            // unitplan is raw bytes, and each sits at the same position in the key string and the
            // value list.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,cityid,name,estateId,estatename,houselayoutid,houselayoutname,innerarea,styleid,picture,scale,description,roomnum,hallnum,washroom,kitchennum,accesslevel,cost,unitplan,tag", id,cityid,name,estateId,estatename,houselayoutid,houselayoutname,innerarea,styleid,picture,scale,description,roomnum,hallnum,washroom,kitchennum,accesslevel,cost,unitplan,tag)
            );
        }

        /// <summary>
        /// 获取方案详情
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="flag">标识</param>
        /// <param name="syncgoods">同步商品</param>
        /// <param name="callback">callback返回值类型为HousePlan</param>
        public static void GetHousePlan ( string id, string flag, int syncgoods,
            Action<HousePlan, HTTPStatus> callback) {

            // syncgoods is an int, not a bool. id and flag are the same pair that SubmitHousePlan
            // sends.
            helper.Post<HousePlan> (helper.GetUrl ("Api/GetHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data as HousePlan, status);
                },
                true,
                helper.ConvertToDic("id,flag,syncgoods", id,flag,syncgoods)
            );
        }
        
        /// <summary>
        /// 获取设定好位置的效果图列表
        /// </summary>
        /// <param name="id">方案ID</param>
        /// <param name="callback">callback返回值类型为array of EffectPicture</param>
        public static void GetHousePlanGallery ( string id,
            Action<List<EffectPicture>, HTTPStatus> callback) {

            // The result is a List<EffectPicture>, the same element type that UploadEffectPicture
            // and UploadPanoramaPicture deliver singly.
            helper.Post<List<EffectPicture>> (helper.GetUrl ("Api/GetHousePlanGallery"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 提交修改草稿
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="flag">标识</param>
        /// <param name="houseplan">方案文件</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void SubmitHousePlan ( string id, string flag, byte[] houseplan,
            Action<Empty, HTTPStatus> callback) {

            // Sends the plan file as bytes, under the same id and flag keys that GetHousePlan
            // uses.
            helper.Post<Empty> (helper.GetUrl ("Api/SubmitHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,flag,houseplan", id,flag,houseplan)
            );
        }
        
        /// <summary>
        /// 复制草稿
        /// </summary>
        /// <param name="sourceid">平面图ID</param>
        /// <param name="newid">新的平面图ID</param>
        /// <param name="callback">callback返回值类型为HousePlanInfo</param>
        public static void CopyHousePlan ( string sourceid, string newid,
            Action<HousePlanInfo, HTTPStatus> callback) {

            // The caller supplies both sourceid and newid; this method does not generate the new
            // id. The result is cast to HousePlanInfo.
            helper.Post<HousePlanInfo> (helper.GetUrl ("Api/CopyHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data as HousePlanInfo, status);
                },
                true,
                helper.ConvertToDic("sourceid,newid", sourceid,newid)
            );
        }
        
        /// <summary>
        /// 下载软装定制单地址
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="callback">callback返回值类型为WebFile</param>
        public static void DownloadDecoList ( string id,
            Action<WebFile, HTTPStatus> callback) {

            // Sends one string id and casts the result to WebFile. DownloadWorkingDrawing has the
            // same shape with a different path.
            helper.Post<WebFile> (helper.GetUrl ("Api/DownloadDecoList"),
                (data, status) => {
                    if (callback != null) callback (data as WebFile, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 更新软装定制单
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="decosdata">定制单文件</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void SubmitDecoList ( string id, byte[] decosdata,
            Action<Empty, HTTPStatus> callback) {

            // Sends the id as a string next to the decosdata byte array. The result is Empty.
            helper.Post<Empty> (helper.GetUrl ("Api/SubmitDecoList"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,decosdata", id,decosdata)
            );
        }
        
        /// <summary>
        /// 获取软装定制单
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="rebuild">是否需要重新构建</param>
        /// <param name="callback">callback返回值类型为DecoList</param>
        public static void GetDecoList ( string id, int rebuild,
            Action<DecoList, HTTPStatus> callback) {

            // rebuild is an int, not a bool, so the caller picks the number sent.
            helper.Post<DecoList> (helper.GetUrl ("Api/GetDecoList"),
                (data, status) => {
                    if (callback != null) callback (data as DecoList, status);
                },
                true,
                helper.ConvertToDic("id,rebuild", id,rebuild)
            );
        }
        
        /// <summary>
        /// 下一键下单
        /// </summary>
        /// <param name="planid">平面图ID</param>
        /// <param name="phone">手机号</param>
        /// <param name="callback">callback返回值类型为ShoppingCart</param>
        public static void CreateShoppingCart ( string planid, string phone,
            Action<ShoppingCart, HTTPStatus> callback) {

            // The id goes under the key planid here, not id, next to a phone string. The result is
            // cast to ShoppingCart.
            helper.Post<ShoppingCart> (helper.GetUrl ("Api/CreateShoppingCart"),
                (data, status) => {
                    if (callback != null) callback (data as ShoppingCart, status);
                },
                true,
                helper.ConvertToDic("planid,phone", planid,phone)
            );
        }
        
        /// <summary>
        /// 提交订单
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="ordernum">定制编号</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void OrderDecoList ( string id, string ordernum,
            Action<Empty, HTTPStatus> callback) {

            // Sends id and ordernum as strings under those two keys.
            helper.Post<Empty> (helper.GetUrl ("Api/OrderDecoList"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,ordernum", id,ordernum)
            );
        }
        
        /// <summary>
        /// 下载施工图
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="callback">callback返回值类型为WebFile</param>
        public static void DownloadWorkingDrawing ( string id,
            Action<WebFile, HTTPStatus> callback) {

            // Same shape as DownloadDecoList, with a different path. Both cast to WebFile.
            helper.Post<WebFile> (helper.GetUrl ("Api/DownloadWorkingDrawing"),
                (data, status) => {
                    if (callback != null) callback (data as WebFile, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 删除设定的效果图
        /// </summary>
        /// <param name="id">效果图ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteEffectPicture ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Takes an int id, while the plan-related calls here take string ids.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteEffectPicture"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 上传普通效果图
        /// </summary>
        /// <param name="roomid">空间ID</param>
        /// <param name="name">名称</param>
        /// <param name="picture">效果图</param>
        /// <param name="description">描述</param>
        /// <param name="planid">方案ID</param>
        /// <param name="position">坐标</param>
        /// <param name="angle">欧拉角</param>
        /// <param name="local">本地差异</param>
        /// <param name="pictureid">效果图ID</param>
        /// <param name="size">图片尺寸</param>
        /// <param name="callback">callback返回值类型为EffectPicture</param>
        public static void UploadEffectPicture ( string roomid, string name, byte[] picture, string description, string planid, string position, string angle, int local, int pictureid, string size,
            Action<EffectPicture, HTTPStatus> callback) {

            // Ten fields. picture is a byte array, while position, angle and size are strings the
            // caller must format. local and pictureid are ints, and all of them sit at matching
            // positions in both lists.
            helper.Post<EffectPicture> (helper.GetUrl ("Api/UploadEffectPicture"),
                (data, status) => {
                    if (callback != null) callback (data as EffectPicture, status);
                },
                true,
                helper.ConvertToDic("roomid,name,picture,description,planid,position,angle,local,pictureid,size", roomid,name,picture,description,planid,position,angle,local,pictureid,size)
            );
        }
        
        /// <summary>
        /// 创建作品分享链接
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="expiredtime">过期时间</param>
        /// <param name="contentid">作品ID</param>
        /// <param name="type">类型</param>
        /// <param name="title">引用标题</param>
        /// <param name="remark">分享留言</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void CreateShareContent ( string phone, int expiredtime, int contentid, int type, string title, string remark,
            Action<Empty, HTTPStatus> callback) {

            // expiredtime, contentid and type are ints, and phone, title and remark are strings.
            // Swapping two ints or two strings at the call site compiles and sends values under
            // the wrong keys.
            helper.Post<Empty> (helper.GetUrl ("Api/CreateShareContent"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("phone,expiredtime,contentid,type,title,remark", phone,expiredtime,contentid,type,title,remark)
            );
        }
        
        /// <summary>
        /// 上传全景效果图
        /// </summary>
        /// <param name="right">图像数据</param>
        /// <param name="left">图像数据</param>
        /// <param name="up">图像数据</param>
        /// <param name="down">图像数据</param>
        /// <param name="front">图像数据</param>
        /// <param name="back">图像数据</param>
        /// <param name="planid">方案ID</param>
        /// <param name="roomid">空间ID</param>
        /// <param name="name">名称</param>
        /// <param name="description">描述</param>
        /// <param name="position">坐标</param>
        /// <param name="angle">欧拉角</param>
        /// <param name="picture">效果图</param>
        /// <param name="local">本地差异</param>
        /// <param name="type">全景图类型</param>
        /// <param name="pictureid">效果图ID</param>
        /// <param name="size">图片尺寸</param>
        /// <param name="callback">callback返回值类型为EffectPicture</param>
        public static void UploadPanoramaPicture ( byte[] right, byte[] left, byte[] up, byte[] down, byte[] front, byte[] back, string planid, string roomid, string name, string description, string position, string angle, byte[] picture, int local, int type, int pictureid, string size,
            Action<EffectPicture, HTTPStatus> callback) {

            // Seventeen fields, including six face arrays and one picture array, all of type
            // byte[]. Passing two faces in the wrong order compiles and sends each image under the
            // other face's key.
            helper.Post<EffectPicture> (helper.GetUrl ("Api/UploadPanoramaPicture"),
                (data, status) => {
                    if (callback != null) callback (data as EffectPicture, status);
                },
                true,
                helper.ConvertToDic("right,left,up,down,front,back,planid,roomid,name,description,position,angle,picture,local,type,pictureid,size", right,left,up,down,front,back,planid,roomid,name,description,position,angle,picture,local,type,pictureid,size)
            );
        }
        
        /// <summary>
        /// 修改作品
        /// </summary>
        /// <param name="id">效果图ID</param>
        /// <param name="name">名称</param>
        /// <param name="description">描述</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyEffectPicture ( int id, string name, string description,
            Action<Empty, HTTPStatus> callback) {

            // Sends an int id with a new name and description. Either text may be null; this
            // method does not check.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyEffectPicture"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,name,description", id,name,description)
            );
        }
        
        /// <summary>
        /// 排序绘图成果
        /// </summary>
        /// <param name="ids">内容</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void OrderEffectPicture ( string ids,
            Action<Empty, HTTPStatus> callback) {

            // The whole ordering goes as one string in ids, so the caller decides how the ids are
            // joined.
            helper.Post<Empty> (helper.GetUrl ("Api/OrderEffectPicture"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("ids", ids)
            );
        }
        
        /// <summary>
        /// 主效果图设置
        /// </summary>
        /// <param name="planid">方案ID</param>
        /// <param name="pictureid">效果图ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ApplyHousePlanCover ( string planid, int pictureid,
            Action<Empty, HTTPStatus> callback) {

            // Pairs a string planid with an int pictureid, the same mixed id types used by
            // UploadEffectPicture.
            helper.Post<Empty> (helper.GetUrl ("Api/ApplyHousePlanCover"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("planid,pictureid", planid,pictureid)
            );
        }
        
        /// <summary>
        /// 删除草稿
        /// </summary>
        /// <param name="id">平面图ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteHousePlan ( string id,
            Action<Empty, HTTPStatus> callback) {

            // Sends one string id. The result is Empty and is forwarded without a cast.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteHousePlan"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询内容画廊
        /// </summary>
        /// <param name="callback">callback返回值类型为array of Gallery</param>
        public static void GetGallerys (
            Action<List<Gallery>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<Gallery>.
            helper.Post<List<Gallery>> (helper.GetUrl ("Api/GetGallerys"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 收藏/取消收藏作品
        /// </summary>
        /// <param name="id">作品ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void FavoriteDesignWork ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Sends only an id, so nothing passed from this method chooses between adding and
            // removing the favorite. FavoriteGoods and UnfavoriteGoods, by contrast, use separate
            // endpoints.
            helper.Post<Empty> (helper.GetUrl ("Api/FavoriteDesignWork"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询已收藏的方案列表
        /// </summary>
        /// <param name="callback">callback返回值类型为array of HousePlanInfo</param>
        public static void GetFavoriteHousePlans (
            Action<List<HousePlanInfo>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<HousePlanInfo>, the same type
            // GetHousePlans returns.
            helper.Post<List<HousePlanInfo>> (helper.GetUrl ("Api/GetFavoriteHousePlans"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 修改个人户型
        /// </summary>
        /// <param name="id">户型ID</param>
        /// <param name="estateid">小区ID</param>
        /// <param name="name">名字</param>
        /// <param name="referpicture">参考图片</param>
        /// <param name="picture">户型图片</param>
        /// <param name="picturefile">户型图片文件</param>
        /// <param name="picturesuffix">户型图片后缀</param>
        /// <param name="area">套内面积</param>
        /// <param name="roomnum">卧室数</param>
        /// <param name="hallnum">厅数</param>
        /// <param name="washroom">卫生间数</param>
        /// <param name="kitchennum">厨房数</param>
        /// <param name="scale">比例尺</param>
        /// <param name="houseplan">平面图文件</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyPersonalHouseLayout ( int id, int estateid, string name, string referpicture, string picture, byte[] picturefile, string picturesuffix, string area, int roomnum, int hallnum, int washroom, int kitchennum, string scale, byte[] houseplan,
            Action<Empty, HTTPStatus> callback) {

            // Fourteen fields. picture is a string and picturefile the matching bytes. area and
            // scale are strings, and houseplan is bytes, so two byte[] parameters can be swapped
            // without a compile error.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyPersonalHouseLayout"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,estateid,name,referpicture,picture,picturefile,picturesuffix,area,roomnum,hallnum,washroom,kitchennum,scale,houseplan", id,estateid,name,referpicture,picture,picturefile,picturesuffix,area,roomnum,hallnum,washroom,kitchennum,scale,houseplan)
            );
        }
        
        /// <summary>
        /// 获取个人户型列表
        /// </summary>
        /// <param name="estateid">小区ID</param>
        /// <param name="callback">callback返回值类型为array of HouseLayout</param>
        public static void GetPersonalHouseLayouts ( int estateid,
            Action<List<HouseLayout>, HTTPStatus> callback) {

            // Takes the same estateid key as GetHouseLayouts and delivers the same
            // List<HouseLayout>, but passes true instead of false.
            helper.Post<List<HouseLayout>> (helper.GetUrl ("Api/GetPersonalHouseLayouts"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("estateid", estateid)
            );
        }
        
        /// <summary>
        /// 添加评论
        /// </summary>
        /// <param name="id">作品ID</param>
        /// <param name="content">内容</param>
        /// <param name="replyid">目标评论ID</param>
        /// <param name="callback">callback返回值类型为Comment</param>
        public static void CommentDesignWork ( int id, string content, int replyid,
            Action<Comment, HTTPStatus> callback) {

            // replyid is an int next to the work id and the text. The result is cast to Comment.
            helper.Post<Comment> (helper.GetUrl ("Api/CommentDesignWork"),
                (data, status) => {
                    if (callback != null) callback (data as Comment, status);
                },
                true,
                helper.ConvertToDic("id,content,replyid", id,content,replyid)
            );
        }
        
        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="id">评论ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteDesignWorkComment ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Takes the comment's int id, not the work's id.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteDesignWorkComment"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 申请成为设计师
        /// </summary>
        /// <param name="realname">真实姓名</param>
        /// <param name="servedareas">服务区域</param>
        /// <param name="workingyears">从业年限</param>
        /// <param name="styleids">风格ID</param>
        /// <param name="idnumber">身份证号</param>
        /// <param name="idfrontal">身份证正面</param>
        /// <param name="idnegative">身份证背面</param>
        /// <param name="type">设计师类型</param>
        /// <param name="location">大本营</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ApplyDesignerCert ( string realname, string servedareas, int workingyears, string styleids, string idnumber, byte[] idfrontal, byte[] idnegative, int type, string location,
            Action<Empty, HTTPStatus> callback) {

            // Nine fields, including two byte[] images, idfrontal and idnegative. Swapping them at
            // the call site compiles.
            helper.Post<Empty> (helper.GetUrl ("Api/ApplyDesignerCert"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("realname,servedareas,workingyears,styleids,idnumber,idfrontal,idnegative,type,location", realname,servedareas,workingyears,styleids,idnumber,idfrontal,idnegative,type,location)
            );
        }
        
        /// <summary>
        /// 申请成为企业
        /// </summary>
        /// <param name="companyname">公司名称</param>
        /// <param name="contact">联系人</param>
        /// <param name="contactphone">联系电话</param>
        /// <param name="established">成立时间</param>
        /// <param name="companysize">公司规模</param>
        /// <param name="servedareas">服务区域</param>
        /// <param name="introduction">介绍</param>
        /// <param name="businesslicense">营业执照</param>
        /// <param name="type">设计师类型</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ApplyEnterpriseCert ( string companyname, string contact, string contactphone, int established, int companysize, string servedareas, string introduction, byte[] businesslicense, int type,
            Action<Empty, HTTPStatus> callback) {

            // established and companysize are ints, and businesslicense is raw bytes. The key
            // order matches the parameter order.
            helper.Post<Empty> (helper.GetUrl ("Api/ApplyEnterpriseCert"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("companyname,contact,contactphone,established,companysize,servedareas,introduction,businesslicense,type", companyname,contact,contactphone,established,companysize,servedareas,introduction,businesslicense,type)
            );
        }
        
        /// <summary>
        /// 获取我的设计师认证
        /// </summary>
        /// <param name="callback">callback返回值类型为DesignerCert</param>
        public static void GetDesignerCert (
            Action<DesignerCert, HTTPStatus> callback) {

            // Sends no caller-supplied field and casts to DesignerCert.
            helper.Post<DesignerCert> (helper.GetUrl ("Api/GetDesignerCert"),
                (data, status) => {
                    if (callback != null) callback (data as DesignerCert, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 获取我的企业认证
        /// </summary>
        /// <param name="callback">callback返回值类型为EnterpriseCert</param>
        public static void GetEnterpriseCert (
            Action<EnterpriseCert, HTTPStatus> callback) {

            // Same shape as GetDesignerCert, with the result cast to EnterpriseCert.
            helper.Post<EnterpriseCert> (helper.GetUrl ("Api/GetEnterpriseCert"),
                (data, status) => {
                    if (callback != null) callback (data as EnterpriseCert, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 根据分类和品牌查询个人商品
        /// </summary>
        /// <param name="category">类型</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="keyword">关键字</param>
        /// <param name="brandid">品牌</param>
        /// <param name="tag">标签ID</param>
        /// <param name="accessrange">开放范围</param>
        /// <param name="callback">callback返回值类型为PersonalGoodsItems</param>
        public static void GetPersonalGoodsItems ( int category, int curpage, int pagesize, string keyword, int brandid, int tag, int accessrange,
            Action<PersonalGoodsItems, HTTPStatus> callback) {

            // Seven fields, in the order category, curpage, pagesize, keyword, brandid, tag,
            // accessrange. This order differs from GetGoodsItems, where keyword comes before
            // styleid and tag comes last.
            helper.Post<PersonalGoodsItems> (helper.GetUrl ("Api/GetPersonalGoodsItems"),
                (data, status) => {
                    if (callback != null) callback (data as PersonalGoodsItems, status);
                },
                true,
                helper.ConvertToDic("category,curpage,pagesize,keyword,brandid,tag,accessrange", category,curpage,pagesize,keyword,brandid,tag,accessrange)
            );
        }
        
        /// <summary>
        /// 提交商品模型
        /// </summary>
        /// <param name="id">模型ID</param>
        /// <param name="name">名称</param>
        /// <param name="category">分类ID</param>
        /// <param name="length">尺寸-长度</param>
        /// <param name="width">尺寸-宽度</param>
        /// <param name="height">尺寸-高度</param>
        /// <param name="brandid">品牌</param>
        /// <param name="tags">标签</param>
        /// <param name="accesslevel">开放级别</param>
        /// <param name="autobuild">自动构建</param>
        /// <param name="styles">风格</param>
        /// <param name="config">配置文件</param>
        /// <param name="assetsdir">文件目录</param>
        /// <param name="sourceid">源ID</param>
        /// <param name="allowcopying">允许转载</param>
        /// <param name="callback">callback返回值类型为RecordId</param>
        public static void AddPersonalGoods ( int id, string name, int category, int length, int width, int height, int brandid, string tags, int accesslevel, int autobuild, string styles, byte[] config, string assetsdir, int sourceid, int allowcopying,
            Action<RecordId, HTTPStatus> callback) {

            // Fifteen fields, with config as bytes and the other values as ints and strings. The
            // result is cast to RecordId.
            helper.Post<RecordId> (helper.GetUrl ("Api/AddPersonalGoods"),
                (data, status) => {
                    if (callback != null) callback (data as RecordId, status);
                },
                true,
                helper.ConvertToDic("id,name,category,length,width,height,brandid,tags,accesslevel,autobuild,styles,config,assetsdir,sourceid,allowcopying", id,name,category,length,width,height,brandid,tags,accesslevel,autobuild,styles,config,assetsdir,sourceid,allowcopying)
            );
        }
        
        /// <summary>
        /// 获取个人商品的详细信息
        /// </summary>
        /// <param name="Id">物品ID</param>
        /// <param name="callback">callback返回值类型为PersonalGoodsDetail</param>
        public static void GetPersonalGoodsDetail ( int Id,
            Action<PersonalGoodsDetail, HTTPStatus> callback) {

            // The key is spelled Id with a capital I, unlike the lowercase id the other calls
            // send. The parameter carries the same spelling.
            helper.Post<PersonalGoodsDetail> (helper.GetUrl ("Api/GetPersonalGoodsDetail"),
                (data, status) => {
                    if (callback != null) callback (data as PersonalGoodsDetail, status);
                },
                true,
                helper.ConvertToDic("Id", Id)
            );
        }
        
        /// <summary>
        /// 获取模型处理进度
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为ModelProcessingStatus</param>
        public static void GetModelProcessingStatus ( int id,
            Action<ModelProcessingStatus, HTTPStatus> callback) {

            // Sends one int id and casts to ModelProcessingStatus.
            helper.Post<ModelProcessingStatus> (helper.GetUrl ("Api/GetModelProcessingStatus"),
                (data, status) => {
                    if (callback != null) callback (data as ModelProcessingStatus, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询个人商品
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <param name="styleid">风格ID</param>
        /// <param name="callback">callback返回值类型为GoodsItem</param>
        public static void GetPersonalGoodsItem ( int id, string styleid, Action<GoodsItem, HTTPStatus> callback)
        {
            // styleid is a string here, while other calls send it as an int.
            helper.Post<GoodsItem>( helper.GetUrl("Api/GetPersonalGoodsItem"),
                (data, status) => {
                    if (callback != null) callback(data as GoodsItem, status);
                },
                true,
                helper.ConvertToDic("id,styleid", id,styleid)
            );
        }
        
        /// <summary>
        /// 上传资源文件
        /// </summary>
        /// <param name="url">服务器URL</param>
        /// <param name="file">资产文件</param>
        /// <param name="filenames">资产文件名</param>
        /// <param name="assetsdir">资产目录</param>
        /// <param name="srcassetdir">原始资产目录</param>
        /// <param name="callback">callback返回值类型为WebFileAddress</param>
        public static void UploadGoodsAssets ( string url, byte[] file, string filenames, string assetsdir, string srcassetdir,
            Action<WebFileAddress, HTTPStatus> callback) {

            // The explicit url is given to GetUrl together with the path, so this request goes to
            // a caller-chosen server. The same url is also added to the body as the first field.
            helper.Post<WebFileAddress> (helper.GetUrl (url, "Api/UploadGoodsAssets"),
                (data, status) => {
                    if (callback != null) callback (data as WebFileAddress, status);
                },
                true,
                helper.ConvertToDic("url,file,filenames,assetsdir,srcassetdir", url,file,filenames,assetsdir,srcassetdir)
            );
        }
        
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="url">服务器URL</param>
        /// <param name="file">图片文件</param>
        /// <param name="suffix">图片后缀</param>
        /// <param name="callback">callback返回值类型为WebFileAddress</param>
        public static void UploadGoodsFile ( string url, byte[] file, string suffix,
            Action<WebFileAddress, HTTPStatus> callback) {

            // Uses the same GetUrl(url, path) form as UploadGoodsAssets, and url again heads the
            // body fields.
            helper.Post<WebFileAddress> (helper.GetUrl (url, "Api/UploadGoodsFile"),
                (data, status) => {
                    if (callback != null) callback (data as WebFileAddress, status);
                },
                true,
                helper.ConvertToDic("url,file,suffix", url,file,suffix)
            );
        }
        
        /// <summary>
        /// 添加贴图
        /// </summary>
        /// <param name="id">贴图ID</param>
        /// <param name="name">名称</param>
        /// <param name="category">分类</param>
        /// <param name="colortype">颜色</param>
        /// <param name="material">材质文件</param>
        /// <param name="materialfile">材质文件</param>
        /// <param name="materialsuffix">材质后缀</param>
        /// <param name="picture">图片文件</param>
        /// <param name="picturefile">图片文件</param>
        /// <param name="picturesuffix">图片后缀</param>
        /// <param name="autobuild">自动构建</param>
        /// <param name="callback">callback返回值类型为OwnMaterialDetail</param>
        public static void AddMaterial ( int id, string name, int category, int colortype, string material, byte[] materialfile, string materialsuffix, string picture, byte[] picturefile, string picturesuffix, int autobuild,
            Action<OwnMaterialDetail, HTTPStatus> callback) {

            // Eleven fields. material and picture are strings, with materialfile and picturefile
            // as their byte[] counterparts. Swapping the two byte arrays compiles.
            helper.Post<OwnMaterialDetail> (helper.GetUrl ("Api/AddMaterial"),
                (data, status) => {
                    if (callback != null) callback (data as OwnMaterialDetail, status);
                },
                true,
                helper.ConvertToDic("id,name,category,colortype,material,materialfile,materialsuffix,picture,picturefile,picturesuffix,autobuild", id,name,category,colortype,material,materialfile,materialsuffix,picture,picturefile,picturesuffix,autobuild)
            );
        }
        
        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="name">名称</param>
        /// <param name="categorys">分类</param>
        /// <param name="styleid">风格</param>
        /// <param name="colortype">颜色</param>
        /// <param name="length">尺寸-长度</param>
        /// <param name="width">尺寸-宽度</param>
        /// <param name="height">尺寸-高度</param>
        /// <param name="model">模型文件</param>
        /// <param name="modelfile">模型文件</param>
        /// <param name="modelsuffix">模型文件后缀</param>
        /// <param name="picture">图片文件</param>
        /// <param name="picturefile">图片文件</param>
        /// <param name="picturesuffix">图片后缀</param>
        /// <param name="autobuild">自动构建</param>
        /// <param name="brandid">品牌</param>
        /// <param name="tags">标签</param>
        /// <param name="accesslevel">公开级别</param>
        /// <param name="callback">callback返回值类型为OwnGoodsDetail</param>
        public static void AddGoods ( int id, string name, string categorys, int styleid, int colortype, int length, int width, int height, string model, byte[] modelfile, string modelsuffix, string picture, byte[] picturefile, string picturesuffix, int autobuild, int brandid, string tags, int accesslevel,
            Action<OwnGoodsDetail, HTTPStatus> callback) {

            // Eighteen fields. length, width and height are adjacent ints, so a swapped dimension
            // at the call site is sent under the wrong key without any error.
            helper.Post<OwnGoodsDetail> (helper.GetUrl ("Api/AddGoods"),
                (data, status) => {
                    if (callback != null) callback (data as OwnGoodsDetail, status);
                },
                true,
                helper.ConvertToDic("id,name,categorys,styleid,colortype,length,width,height,model,modelfile,modelsuffix,picture,picturefile,picturesuffix,autobuild,brandid,tags,accesslevel", id,name,categorys,styleid,colortype,length,width,height,model,modelfile,modelsuffix,picture,picturefile,picturesuffix,autobuild,brandid,tags,accesslevel)
            );
        }

        /// <summary>
        /// 删除作品
        /// </summary>
        /// <param name="ids">商品ID集合</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteGoods ( string ids,
            Action<Empty, HTTPStatus> callback) {

            // ids is one string, so the caller joins several ids into text beforehand.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteGoods"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("ids", ids)
            );
        }
        
        /// <summary>
        /// 获取物品详情
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为OwnGoodsDetail</param>
        public static void GetOwnGoodsDetail ( int id,
            Action<OwnGoodsDetail, HTTPStatus> callback) {

            // Sends one int id and casts to OwnGoodsDetail, the same type AddGoods delivers.
            helper.Post<OwnGoodsDetail> (helper.GetUrl ("Api/GetOwnGoodsDetail"),
                (data, status) => {
                    if (callback != null) callback (data as OwnGoodsDetail, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 获取贴图详情
        /// </summary>
        /// <param name="id">贴图ID</param>
        /// <param name="callback">callback返回值类型为OwnMaterialDetail</param>
        public static void GetOwnMaterialDetail ( int id,
            Action<OwnMaterialDetail, HTTPStatus> callback) {

            // Sends one int id and casts to OwnMaterialDetail, the same type AddMaterial delivers.
            helper.Post<OwnMaterialDetail> (helper.GetUrl ("Api/GetOwnMaterialDetail"),
                (data, status) => {
                    if (callback != null) callback (data as OwnMaterialDetail, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 查询已开放使用的品牌
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="callback">callback返回值类型为array of BrandDetail</param>
        public static void GetPublicBrands ( string keyword,
            Action<List<BrandDetail>, HTTPStatus> callback) {

            // Sends only a keyword and delivers a List<BrandDetail>.
            helper.Post<List<BrandDetail>> (helper.GetUrl ("Api/GetPublicBrands"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("keyword", keyword)
            );
        }
        
        /// <summary>
        /// 查询全部可用品牌
        /// </summary>
        /// <param name="category">类型</param>
        /// <param name="keyword">关键字</param>
        /// <param name="callback">callback返回值类型为array of Brand</param>
        public static void GetPersonalBrands ( int category, string keyword,
            Action<List<Brand>, HTTPStatus> callback) {

            // Sends category and keyword in that order and delivers the same List<Brand> type as
            // GetBrands.
            helper.Post<List<Brand>> (helper.GetUrl ("Api/GetPersonalBrands"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("category,keyword", category,keyword)
            );
        }
        
        /// <summary>
        /// 查询全部可用品牌
        /// </summary>
        /// <param name="callback">callback返回值类型为array of PersonalBrandDetail</param>
        public static void GetPersonalBrandDetails (
            Action<List<PersonalBrandDetail>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<PersonalBrandDetail>.
            helper.Post<List<PersonalBrandDetail>> (helper.GetUrl ("Api/GetPersonalBrandDetails"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 申请品牌授权
        /// </summary>
        /// <param name="brandid">品牌ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ApplyForBrand ( int brandid,
            Action<Empty, HTTPStatus> callback) {

            // Sends a single int brandid.
            helper.Post<Empty> (helper.GetUrl ("Api/ApplyForBrand"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("brandid", brandid)
            );
        }
        
        /// <summary>
        /// 创建品牌
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="logo">Logo图片</param>
        /// <param name="description">描述</param>
        /// <param name="categorys">分类</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void CreateBrand ( string name, byte[] logo, string description, string categorys,
            Action<Empty, HTTPStatus> callback) {

            // logo is a byte array between the name and description strings. categorys is one
            // string.
            helper.Post<Empty> (helper.GetUrl ("Api/CreateBrand"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("name,logo,description,categorys", name,logo,description,categorys)
            );
        }
        
        /// <summary>
        /// 移除授权
        /// </summary>
        /// <param name="id">品牌ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void RemoveBrand ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Takes an int id under the key id, not brandid.
            helper.Post<Empty> (helper.GetUrl ("Api/RemoveBrand"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 添加标签
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">类型</param>
        /// <param name="callback">callback返回值类型为TagItem</param>
        public static void AddTag ( string name, int type,
            Action<TagItem, HTTPStatus> callback) {

            // Sends name and an int type, and casts the result to TagItem, the element type
            // GetTags returns.
            helper.Post<TagItem> (helper.GetUrl ("Api/AddTag"),
                (data, status) => {
                    if (callback != null) callback (data as TagItem, status);
                },
                true,
                helper.ConvertToDic("name,type", name,type)
            );
        }
        
        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="id">标签ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteTag ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Sends one int id.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteTag"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 修改标签
        /// </summary>
        /// <param name="id">标签ID</param>
        /// <param name="name">名称</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyTag ( int id, string name,
            Action<Empty, HTTPStatus> callback) {

            // Sends the int id and a new name in that order.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyTag"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,name", id,name)
            );
        }
        
        /// <summary>
        /// 查询所有标签
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="callback">callback返回值类型为array of TagItem</param>
        public static void GetTags ( int type,
            Action<List<TagItem>, HTTPStatus> callback) {

            // The same int type key AddTag sends, so tags can be listed by the type used to create
            // them.
            helper.Post<List<TagItem>> (helper.GetUrl ("Api/GetTags"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("type", type)
            );
        }
        
        /// <summary>
        /// 收藏商品
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void FavoriteGoods ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Sends one int id. UnfavoriteGoods below uses a separate path with the same field.
            helper.Post<Empty> (helper.GetUrl ("Api/FavoriteGoods"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 取消收藏商品
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void UnfavoriteGoods ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Same single id field as FavoriteGoods, with a different path.
            helper.Post<Empty> (helper.GetUrl ("Api/UnfavoriteGoods"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
        
        /// <summary>
        /// 模糊搜索收藏的商品列表
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="curpage">当前页</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="callback">callback返回值类型为GoodsItems</param>
        public static void GetFavoriteGoodsItems ( string keyword, int curpage, int pagesize,
            Action<GoodsItems, HTTPStatus> callback) {

            // Paged with keyword first and delivers GoodsItems, the same type as GetGoodsItems and
            // GetSimilarGoodsItems.
            helper.Post<GoodsItems> (helper.GetUrl ("Api/GetFavoriteGoodsItems"),
                (data, status) => {
                    if (callback != null) callback (data as GoodsItems, status);
                },
                true,
                helper.ConvertToDic("keyword,curpage,pagesize", keyword,curpage,pagesize)
            );
        }
        
        /// <summary>
        /// 评论物品
        /// </summary>
        /// <param name="id">模型ID</param>
        /// <param name="content">内容</param>
        /// <param name="rating">评分</param>
        /// <param name="anonymous">匿名评论</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void CommentGoods ( int id, string content, int rating, int anonymous,
            Action<Empty, HTTPStatus> callback) {

            // rating and anonymous are ints, so the caller picks the numeric scale and the
            // encoding of anonymous.
            helper.Post<Empty> (helper.GetUrl ("Api/CommentGoods"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,content,rating,anonymous", id,content,rating,anonymous)
            );
        }
        
        /// <summary>
        /// 搜索用户
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="callback">callback返回值类型为array of Friend</param>
        public static void SearchUser ( string keyword,
            Action<List<Friend>, HTTPStatus> callback) {

            // Sends only a keyword and delivers a List<Friend>.
            helper.Post<List<Friend>> (helper.GetUrl ("Api/SearchUser"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic("keyword", keyword)
            );
        }
        
        /// <summary>
        /// 添加好友
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void AddFriend ( string userid,
            Action<Empty, HTTPStatus> callback) {

            // userid is a string here, while ids elsewhere are often ints.
            helper.Post<Empty> (helper.GetUrl ("Api/AddFriend"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("userid", userid)
            );
        }
        
        /// <summary>
        /// 获取申请添加好友的用户列表
        /// </summary>
        /// <param name="callback">callback返回值类型为array of Friend</param>
        public static void GetPendingFriends (
            Action<List<Friend>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers the same List<Friend> type as GetFriends
            // and SearchUser.
            helper.Post<List<Friend>> (helper.GetUrl ("Api/GetPendingFriends"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 处理别人加自己好友的请求
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="isaccess">通过</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ProcessFriend ( string userid, int isaccess,
            Action<Empty, HTTPStatus> callback) {

            // isaccess is an int, not a bool, so the caller chooses the number that means accept
            // or refuse.
            helper.Post<Empty> (helper.GetUrl ("Api/ProcessFriend"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("userid,isaccess", userid,isaccess)
            );
        }
        
        /// <summary>
        /// 删除好友
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteFriend ( string userid,
            Action<Empty, HTTPStatus> callback) {

            // Sends one string userid.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteFriend"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("userid", userid)
            );
        }
        
        /// <summary>
        /// 获取好友列表
        /// </summary>
        /// <param name="callback">callback返回值类型为array of Friend</param>
        public static void GetFriends (
            Action<List<Friend>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<Friend>.
            helper.Post<List<Friend>> (helper.GetUrl ("Api/GetFriends"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }

        /// <summary>
        /// 获取团队列表
        /// </summary>
        /// <param name="callback">callback返回值类型为array of Group</param>
        public static void GetGroups (
            Action<List<Group>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<Group>.
            helper.Post<List<Group>> (helper.GetUrl ("Api/GetGroups"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 创建小组
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="users">用户</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void CreateGroup ( string name, string users,
            Action<Empty, HTTPStatus> callback) {

            // users is one string, so several users are joined into text by the caller.
            helper.Post<Empty> (helper.GetUrl ("Api/CreateGroup"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("name,users", name,users)
            );
        }
        
        /// <summary>
        /// 邀请加入小组
        /// </summary>
        /// <param name="id">小组ID</param>
        /// <param name="users">用户</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void JoinGroup ( string id, string users,
            Action<Empty, HTTPStatus> callback) {

            // Sends a string id with the same users string format as CreateGroup.
            helper.Post<Empty> (helper.GetUrl ("Api/JoinGroup"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,users", id,users)
            );
        }
        
        /// <summary>
        /// 离开小组
        /// </summary>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void QuitGroup (
            Action<Empty, HTTPStatus> callback) {

            // Sends no group id, unlike JoinGroup and RemovedoutGroup.
            helper.Post<Empty> (helper.GetUrl ("Api/QuitGroup"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 去除小组成员
        /// </summary>
        /// <param name="id">小组ID</param>
        /// <param name="users">用户ID列表</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void RemovedoutGroup ( string id, string users,
            Action<Empty, HTTPStatus> callback) {

            // Same id and users fields as JoinGroup, with a different path.
            helper.Post<Empty> (helper.GetUrl ("Api/RemovedoutGroup"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,users", id,users)
            );
        }
        
        /// <summary>
        /// 用户退出登录
        /// </summary>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void Logout (
            Action<Empty, HTTPStatus> callback) {

            // Sends no caller-supplied field. Neither this method nor its wrapper clears
            // AccessToken, so the shared token keeps its value afterwards.
            helper.Post<Empty> (helper.GetUrl ("Api/Logout"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 获取设计师大本营
        /// </summary>
        /// <param name="callback">callback返回值类型为DesignerHome</param>
        public static void GetDesignerHome (
            Action<DesignerHome, HTTPStatus> callback) {

            // Sends no caller-supplied field and casts to DesignerHome.
            helper.Post<DesignerHome> (helper.GetUrl ("Api/GetDesignerHome"),
                (data, status) => {
                    if (callback != null) callback (data as DesignerHome, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 修改设计师大本营
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="profile">头像</param>
        /// <param name="concept">设计理念</param>
        /// <param name="workingyears">从业年限</param>
        /// <param name="styleids">风格ID</param>
        /// <param name="location">大本营</param>
        /// <param name="designsorder">展示作品</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyDesignerHome ( string name, string profile, string concept, int workingyears, string styleids, string location, string designsorder,
            Action<Empty, HTTPStatus> callback) {

            // Seven fields. workingyears is the only int, and styleids, location and designsorder
            // are strings the caller formats.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyDesignerHome"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("name,profile,concept,workingyears,styleids,location,designsorder", name,profile,concept,workingyears,styleids,location,designsorder)
            );
        }
        
        /// <summary>
        /// 获取预约记录
        /// </summary>
        /// <param name="callback">callback返回值类型为array of BookingRecord</param>
        public static void GetBookingRecords (
            Action<List<BookingRecord>, HTTPStatus> callback) {

            // Sends no caller-supplied field and delivers a List<BookingRecord>.
            helper.Post<List<BookingRecord>> (helper.GetUrl ("Api/GetBookingRecords"),
                (list, status) => {
                    if (callback != null) callback (list, status);
                },
                true,
                helper.ConvertToDic()
            );
        }
        
        /// <summary>
        /// 修改预约消息
        /// </summary>
        /// <param name="id">预约ID</param>
        /// <param name="remark">备注</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void ModifyBookingRecord ( int id, string remark,
            Action<Empty, HTTPStatus> callback) {

            // Sends the int id and a remark string in that order.
            helper.Post<Empty> (helper.GetUrl ("Api/ModifyBookingRecord"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id,remark", id,remark)
            );
        }
        
        /// <summary>
        /// 删除预约消息
        /// </summary>
        /// <param name="id">预约ID</param>
        /// <param name="callback">callback返回值类型为Empty</param>
        public static void DeleteBookingRecord ( int id,
            Action<Empty, HTTPStatus> callback) {

            // Sends one int id under the key id.
            helper.Post<Empty> (helper.GetUrl ("Api/DeleteBookingRecord"),
                (data, status) => {
                    if (callback != null) callback (data, status);
                },
                true,
                helper.ConvertToDic("id", id)
            );
        }
    }
}
