// Stand-in for Unity's UnityEngine.SystemLanguage: the languages the application names, with Unity's numbers.
namespace UnityEngine
{
    /// <summary>
    /// Unity's enum names more languages than these, so numbers that fall between them, such as 0,
    /// 2 or 3, have no name in this stub.
    /// </summary>
    public enum SystemLanguage
    {
        Arabic = 1,
        Bulgarian = 4,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hungarian = 18,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        Slovenian = 32,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
