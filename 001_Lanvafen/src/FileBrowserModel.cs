/*
 * Holds the browser state for one picker: the current directory, its folder and file names, their
 * UIContent entries for display, and a selected index per list, where -1 means none. Navigation
 * goes through SetNewDirectory, which switches to and rereads the directory. The read filters the
 * names, wraps them in UIContent, and then calls the NewDirFlash delegate so the owner can redraw.
 * Click callbacks only record indices; the double-click and OK handlers use those indices to
 * navigate or to pass a full path to the FinishedCallback. Root mode lists logical drives plus the
 * Desktop and My Pictures folders instead of a directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine;
using System;

public class FileBrowserModel
{
    public enum FileBrowserType
    {
        File,
        Directory
    };

    /// <summary>
    /// True while the drive list is shown; BuildRootContent sets it and a drive double click clears
    /// it.
    /// </summary>
    public bool isRootPath = false;

    protected string m_filePattern;

    protected string m_currentDirectory;

    protected Sprite m_driveInfoImage;

    protected Sprite m_directoryImage;

    protected Sprite m_fileImage;

    protected FileBrowserType m_browserType;

    /// <summary>
    /// Pending target for SwitchDirectoryNow; cleared once it has been read or its read has failed.
    /// </summary>
    protected string m_newDirectory;

    //当前路径
    public string[] m_currentDirectoryParts;




    //主窗体节点数据
    protected string[] m_files;
    /// <summary>
    /// Index-aligned with m_files, so an item index from the view selects the matching file name.
    /// </summary>
    public UIContent[] m_filesWithImages;
    protected int m_selectedFile;

    protected string[] m_nonMatchingFiles;
    public UIContent[] m_nonMatchingFilesWithImages;
    protected int m_selectedNonMatchingDirectory;



    protected string[] m_directories;
    /// <summary>
    /// Index-aligned with m_directories, and the view's item index is used on both.
    /// </summary>
    public UIContent[] m_directoriesWithImages;
    protected int m_selectedDirectory;

    protected string[] m_nonMatchingDirectories;
    public UIContent[] m_nonMatchingDirectoriesWithImages;




    protected string[] m_drives;
    /// <summary>
    /// Index-aligned with m_drives, which holds the path each entry opens.
    /// </summary>
    public UIContent[] m_driveWithImages;
    protected int m_selectDrives;

    protected bool m_currentDirectoryMatches;

    protected FinishedCallback m_callback;

    public delegate void NewDirFlash();

    protected NewDirFlash m_newDirFlash;

    #region 属性
    public string SelectionPattern
    {
        get { return m_filePattern; }
        set { m_filePattern = value; }
    }

    public FinishedCallback Callback
    {
        get
        {
            return m_callback;
        }
        set
        {
            m_callback = value;
        }
    }
    #endregion

    public FileBrowserModel(Sprite driveInfo, Sprite directory, Sprite file, NewDirFlash flash, FinishedCallback callback, FileBrowserType type = FileBrowserType.File)
    {
        m_driveInfoImage = driveInfo;
        m_directoryImage = directory;
        m_fileImage = file;
        m_browserType = type;
        m_newDirFlash = flash;
        m_callback = callback;
        // A value of -1 in a selection index means nothing is selected; the OK handlers test for
        // it before indexing.
        m_selectedFile = m_selectedNonMatchingDirectory = m_selectedDirectory = m_selectDrives = -1;
    }


    /// <summary>
    /// 选择驱动器回调
    /// </summary>
    public void DriveClick(int i)
    {
        m_selectDrives = i;
    }
    /// <summary>
    /// 选择文件回调
    /// </summary>
    public void FileClickCallback(int i)
    {
        m_selectedFile = i;
    }
    /// <summary>
    /// 选择文件夹回调
    /// </summary>
    public void DirectoryClickCallback(int i)
    {
        m_selectedDirectory = i;
    }

    /// <summary>
    /// 1.驱动器双击回调
    /// </summary>
    public void DriveDoubleClick()
    {
        // Leaves root mode and opens the path at the index stored by a preceding DriveClick.
        isRootPath = false;
        SetNewDirectory(m_drives[m_selectDrives]);
    }


    /// <summary>
    /// 2.确定按钮，选中文件夹回调
    /// </summary>
    public void SelectDirectory()
    {
        #region 逻辑
        // With no folder chosen, OK returns the selected drive or shortcut path, if there is one,
        // or else the folder being shown.
        if (m_selectedDirectory == -1)
        {
            // In root mode this is the drive or shortcut path. Outside root mode, m_selectDrives
            // is -1 after any directory switch, so the shown folder is returned.
            if (m_selectDrives != -1)
            {
                m_callback.Invoke(m_drives[m_selectDrives]);
            }
            else if (!isRootPath && m_currentDirectory != null)
            {
                m_callback.Invoke(m_currentDirectory);
            }
            return;
        }
        #endregion
        string selectedDir;
        // A chosen folder is reported as the current directory joined with its name, e.g. C:\Users
        // and Pics give C:\Users\Pics; in File mode nothing is reported here.
        if (m_browserType == FileBrowserType.Directory && m_callback != null)
        {
            selectedDir = Path.Combine(m_currentDirectory, m_directories[m_selectedDirectory]);
            m_callback.Invoke(selectedDir);
        }
        // Clears the folder selection, so the next OK without a new click falls back to the rules
        // above.
        if (m_selectedDirectory > -1)
        {
            m_selectedDirectory = m_selectedNonMatchingDirectory = -1;
        }
    }

    /// <summary>
    /// 3.确定按钮，选中文件回调
    /// </summary>
    public void FileDoubleClickCallback()
    {
        #region 逻辑
        // OK with no file selected returns without calling the callback.
        if (m_selectedFile == -1)
        {
            return;
        }
        #endregion
        string selectedFile;

        if (m_browserType == FileBrowserType.File && m_callback != null)
        {
            // Joins the current directory with the stored file name to give the full path passed
            // to the callback.
            selectedFile = Path.Combine(m_currentDirectory, m_files[m_selectedFile]);
            m_callback.Invoke(selectedFile);
        }
        if (m_selectedFile > -1)
        {
            m_selectedDirectory = m_selectedNonMatchingDirectory = -1;
        }
    }


    /// <summary>
    /// 子目录双击回调
    /// </summary>
    public void DirectoryDoubleClickCallback()
    {
        // Uses the index stored by the preceding DirectoryClickCallback; SwitchDirectoryNow resets
        // all selections when the folder changes.
        SetNewDirectory(Path.Combine(m_currentDirectory, m_directories[m_selectedDirectory]));

        if (m_selectedDirectory > -1)
        {
            m_selectedFile = m_selectedNonMatchingDirectory = -1;
        }
    }

    /// <summary>
    /// 不匹配子目录双击回调
    /// </summary>
    public void NonMatchingDirectoryDoubleClickCallback(int i)
    {
        // Opens one of the folders that did not match the pattern, by its index in
        // m_nonMatchingDirectories.
        SetNewDirectory(Path.Combine(m_currentDirectory, m_nonMatchingDirectories[i]));

        m_selectedNonMatchingDirectory = i;
        if (m_selectedNonMatchingDirectory > -1)
        {
            m_selectedDirectory = m_selectedFile = -1;
        }
    }

    public void PathClick(int parentIndex)
    {
        string newPath = m_currentDirectory;
        // Climbs one level per part after the clicked one. Example: C:\Users\Pics has 3 parts, so
        // clicking part 0 calls GetDirectoryName twice, giving C:\Users and then C:\.
        for (int i = m_currentDirectoryParts.Length - 1; i > parentIndex; i--)
        {
            newPath = Path.GetDirectoryName(newPath);
        }
        SetNewDirectory(newPath);
    }

    protected void SetNewDirectory(string directory)
    {
        m_newDirectory = directory;

        SwitchDirectoryNow();
    }

    protected void SwitchDirectoryNow()
    {
        // If there is indeed a new, different directory, then set the
        // current directory to the it and clear all the GUI selections.
        if (m_newDirectory != null && m_currentDirectory != m_newDirectory)
        {
            string previousDirectory = m_currentDirectory;
            m_currentDirectory = m_newDirectory;
            m_selectedDirectory = m_selectedNonMatchingDirectory = m_selectedFile = m_selectDrives = -1;
            // If the new directory can't be read, the previous one is restored and reread so the
            // lists match it again, and the exception is passed on to the caller.
            try
            {
                ReadDirectoryContents();
            }
            catch (Exception)
            {
                m_currentDirectory = previousDirectory;
                m_newDirectory = null;
                // With no previous directory there is nothing to reread.
                if (previousDirectory != null)
                {
                    ReadDirectoryContents();
                }
                throw;
            }
        }
    }

    public void ReadDirectoryContents()
    {
        // Get directory parts
        if (m_currentDirectory == "/")
        {
            // Splitting "/" would give two empty parts, so the root is given a single empty part.
            m_currentDirectoryParts = new string[] { string.Empty };
            m_currentDirectoryMatches = false;
        }
        else
        {
            // Splitting on the platform separator gives the breadcrumb parts, e.g. C:\Users\Pics
            // gives C:, Users and Pics.
            m_currentDirectoryParts = m_currentDirectory.Split(new char[] { Path.DirectorySeparatorChar });

            if (!string.IsNullOrEmpty(SelectionPattern))
            {
                string parentDirectory = Path.GetDirectoryName(m_currentDirectory);
                string[] subDirectories = new string[0];
                if (parentDirectory != null)
                {
                    subDirectories = Directory.GetDirectories(parentDirectory);
                }
                // With a pattern set, records whether the current directory appears among its
                // parent's subdirectories; a root with no parent gives false.
                m_currentDirectoryMatches = (Array.IndexOf(subDirectories, m_currentDirectory) >= 0);
            }
            else
            {
                m_currentDirectoryMatches = false;
            }
        }

        // Get list of directories
        if (m_browserType == FileBrowserType.File || string.IsNullOrEmpty(SelectionPattern))
        {
            // File mode, or an empty pattern, lists every subfolder and drops those flagged
            // Hidden.
            m_directories = Directory.GetDirectories(m_currentDirectory);
            List<string> dirs = new List<string>(m_directories);

            for (int i = dirs.Count - 1; i >= 0; i--)
            {
                // GetDirectories returns full paths, so Path.Combine returns the second argument
                // unchanged and the DirectoryInfo is built on that path.
                string directory = Path.Combine(m_currentDirectory, m_directories[i]);
                DirectoryInfo info = new DirectoryInfo(directory);

                // The attribute flags are tested by their text form, so any value whose name
                // includes Hidden is removed.
                if (info.Attributes.ToString().Contains("Hidden"))
                {
                    dirs.RemoveAt(i);
                }
            }

            m_directories = dirs.ToArray();

            m_nonMatchingDirectories = new string[0];
        }
        else
        {
            // Folder mode with a pattern: folders left out of the "*.*" listing are kept
            // separately as a sorted list of non-matching names.
            m_directories = Directory.GetDirectories(m_currentDirectory, "*.*");
            List<string> nonMatchingFiles = new List<string>();
            string[] files = Directory.GetDirectories(m_currentDirectory);
            foreach (string file in files)
            {
                int i = Array.IndexOf(m_directories, file);
                if (i < 0)
                {
                    nonMatchingFiles.Add(file);
                }
            }
            m_nonMatchingDirectories = nonMatchingFiles.ToArray();

            // Sanitize filenames for UI presentation
            for (int i = 0; i < m_nonMatchingDirectories.Length; i++)
            {
                int filenameIndex = m_nonMatchingDirectories[i].LastIndexOf(Path.DirectorySeparatorChar);
                m_nonMatchingDirectories[i] = m_nonMatchingDirectories[i].Substring(filenameIndex + 1);
            }
            Array.Sort(m_nonMatchingDirectories);
        }

        for (int i = 0; i < m_directories.Length; i++)
        {
            // Reduces each entry to the text after its last separator, so the array holds names
            // rather than paths.
            m_directories[i] = m_directories[i].Substring(m_directories[i].LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
        }

        // Get list of files
        if (m_browserType == FileBrowserType.Directory || string.IsNullOrEmpty(SelectionPattern))
        {
            m_files = System.IO.Directory.GetFiles(m_currentDirectory);
            m_nonMatchingFiles = new string[0];
        }
        else
        {
            m_files = System.IO.Directory.GetFiles(m_currentDirectory, "*.*");
            // The pattern is spliced into the regex as the extension group, matched
            // case-insensitively at the end of the path; e.g. the pattern png|jpg keeps a.PNG and
            // drops a.txt.
            Regex extensionFinder = new Regex("^.*?\\.(" + SelectionPattern + ")$", RegexOptions.IgnoreCase);
            List<string> fileNamesFiltered = new List<string>(m_files);
            for (int i = fileNamesFiltered.Count - 1; i >= 0; i--)
            {
                if (!extensionFinder.IsMatch(fileNamesFiltered[i]))
                {
                    fileNamesFiltered.RemoveAt(i);
                }
            }
            m_files = fileNamesFiltered.ToArray();

            // Every file the regex dropped is kept as a sorted list of non-matching file names.
            List<string> nonMatchingFiles = new List<string>();
            string[] files = System.IO.Directory.GetFiles(m_currentDirectory);
            foreach (string file in files)
            {
                int i = Array.IndexOf(m_files, file);
                if (i < 0)
                {
                    nonMatchingFiles.Add(file);
                }
            }
            m_nonMatchingFiles = nonMatchingFiles.ToArray();

            // Sanitize filenames for UI presentation
            for (int i = 0; i < m_nonMatchingFiles.Length; i++)
            {
                m_nonMatchingFiles[i] = Path.GetFileName(m_nonMatchingFiles[i]);
            }
            Array.Sort(m_nonMatchingFiles);
        }
        // Sanitize filenames for UI presentation
        for (int i = 0; i < m_files.Length; i++)
        {
            // Only names are kept and then sorted, so file indices follow the sorted order the
            // view shows.
            m_files[i] = Path.GetFileName(m_files[i]);
        }
        Array.Sort(m_files);

        // BuildContent ends by notifying the owner, so the redraw sees the new arrays.
        BuildContent();

        // Cleared last; if the read throws before this point, SwitchDirectoryNow's handler clears
        // it instead.
        m_newDirectory = null;
    }

    public void BuildRootContent()
    {
        isRootPath = true;
        // Entries end up ordered Desktop, My Pictures, then logical drives, because each shortcut
        // is inserted at the front; an empty folder path skips its entry.
        string[] drives = Directory.GetLogicalDrives();
        List<string> drivesList = new List<string>(drives);
        List<UIContent> driveInfoImageContents = new List<UIContent>();
        for (int i = 0, imax = drivesList.Count; i < imax; i++)
        {
            driveInfoImageContents.Add(new UIContent(drivesList[i], m_driveInfoImage));
        }

        string picPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
        if (!string.IsNullOrEmpty(picPath))
        {
            drivesList.Insert(0, picPath);
            // Inserted at the same position as its path so the two lists stay index-aligned; the
            // showText label is what the view displays.
            driveInfoImageContents.Insert(0, new UIContent(drivesList[drivesList.Count - 1], m_directoryImage, "我的图片"));
        }
        string deskPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        if (!string.IsNullOrEmpty(deskPath))
        {
            drivesList.Insert(0, deskPath);
            driveInfoImageContents.Insert(0, new UIContent(drivesList[drivesList.Count - 1], m_directoryImage, "桌面"));
        }

        m_drives = drivesList.ToArray();
        m_driveWithImages = driveInfoImageContents.ToArray();
    }


    /// <summary>
    /// 创建数据
    /// </summary>
    protected void BuildContent()
    {
        // Build images for directories
        m_directoriesWithImages = new UIContent[m_directories.Length];
        // Folders get the directory sprite and files the file sprite.
        for (int i = 0; i < m_directoriesWithImages.Length; i++)
        {
            m_directoriesWithImages[i] = new UIContent(m_directories[i], m_directoryImage);
        }

        // Build images for non matching directories
        m_nonMatchingDirectoriesWithImages = new UIContent[m_nonMatchingDirectories.Length];
        for (int i = 0; i < m_nonMatchingDirectoriesWithImages.Length; i++)
        {
            m_nonMatchingDirectoriesWithImages[i] = new UIContent(m_nonMatchingDirectories[i], m_directoryImage);
        }


        // Build images for files
        if (m_browserType == FileBrowserType.File)
        {
            // In File mode the file entries are built; in Directory mode both file lists are
            // empty, so only folders are shown.
            m_filesWithImages = new UIContent[m_files.Length];
            for (int i = 0; i < m_filesWithImages.Length; i++)
            {
                m_filesWithImages[i] = new UIContent(m_files[i], m_fileImage);
            }
            m_nonMatchingFilesWithImages = new UIContent[m_nonMatchingFiles.Length];
            for (int i = 0; i < m_nonMatchingFilesWithImages.Length; i++)
            {
                m_nonMatchingFilesWithImages[i] = new UIContent(m_nonMatchingFiles[i], m_fileImage);
            }
        }
        else
        {
            m_filesWithImages = new UIContent[0];
            m_nonMatchingFilesWithImages = new UIContent[0];
        }

        // The owner is notified only after every list has been built.
        if (m_newDirFlash != null)
        {
            m_newDirFlash();
        }
    }
}

/// <summary>
/// 面板资源存储
/// </summary>
public class UIContent
{
    public Sprite sprite;
    public string text;
    public string showText; //显示字段（部分地方显示文字不同）

    /// <summary>
    /// showText defaults to empty, which the view treats as no label and falls back to text.
    /// </summary>
    public UIContent(string text, Sprite sprite, string showText = "")
    {
        this.text = text;
        this.sprite = sprite;
        this.showText = showText;
    }
}
