// Stand-in for Unity's engine: UnityEngine.QualitySettings, the quality levels of a project (Unity's default list) and the one in use.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] levels = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int currentLevel = levels.Length - 1;

        public static string[] names { get { return (string[])levels.Clone(); } }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            currentLevel = Mathf.Clamp(index, 0, levels.Length - 1);
        }
    }
}
