// Stand-in for Unity's UnityEngine.LogType: the kind of a log message that Application.logMessageReceived reports.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
