// Stand-in for MJLitJson.JsonMapper (the LitJson copy that the project's plugins carried): hands the work on to the LitJson package.
namespace MJLitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            return LitJson.JsonMapper.ToJson(obj);
        }

        public static T ToObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }
    }
}
