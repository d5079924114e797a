using System;

/// <summary>
/// 系统文件对话框. There is no desktop dialog here: the host answers each dialog through Answer,
/// which gets the title, the filter ("description\0patterns") and the default name and returns the
/// chosen path. Without an answer the dialog counts as cancelled and gives an empty path.
/// </summary>
public static class FileBrowser
{
    public static Func<string, string, string, string> Answer;

    public static string OpenFileDialog(string filter, string title)
    {
        return Ask(title, filter, string.Empty);
    }

    public static string SaveFileDialog(string filter, string title, string defaultName)
    {
        return Ask(title, filter, defaultName);
    }

    public static string SaveFolderPanel(string title, string folder, string defaultName)
    {
        return Ask(title, string.Empty, defaultName);
    }

    private static string Ask(string title, string filter, string defaultName)
    {
        return Answer == null ? string.Empty : Answer(title, filter, defaultName);
    }
}
