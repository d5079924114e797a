/*
 * Extracts zip archives from a file path or a byte array into a folder, using SharpZipLib's
 * streaming reader. Both Unzip overloads create the target folder, walk the entries in order and
 * hand each to UnzipFile. UnzipFile rebuilds directories and files and skips any entry whose
 * resolved path falls outside the target. The static constructor sets UTF-8 as the entry-name code
 * page before any extraction.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text;

public static class ZipUtility
{

    /// <summary>
    /// Runs once before the class is first used, so entry names are decoded as UTF-8 in every
    /// archive read here.
    /// </summary>
    static ZipUtility()
    {
        ZipConstants.DefaultCodePage = Encoding.UTF8.CodePage;
    }
    

    public static void Unzip(string zipPath, string targetDir = null)
    {
        if (string.IsNullOrEmpty(targetDir))
        {
            // Both separators are checked because the path may use either. A path with no
            // separator names a file in the current folder, which is then used.
            int separatorIndex = Math.Max(zipPath.LastIndexOf('/'), zipPath.LastIndexOf('\\'));
            targetDir = separatorIndex >= 0 ? zipPath.Substring(0, separatorIndex) : ".";
        }
        if (!Directory.Exists(targetDir))
        {
            Directory.CreateDirectory(targetDir);
        }
        ZipEntry theEntry = null;
        ZipInputStream zipInStream = null;
        zipInStream = new ZipInputStream(File.OpenRead(zipPath));
        // GetNextEntry also positions the stream at that entry's data, so UnzipFile must read it
        // before the next call; null marks the end of the archive.
        while ((theEntry = zipInStream.GetNextEntry()) != null)
        {
            UnzipFile(theEntry, zipInStream, targetDir);
        }
        try
        {
            zipInStream.Close();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public static void Unzip(byte[] bytes, string targetDir)
    {
        if (!Directory.Exists(targetDir))
        {
            Directory.CreateDirectory(targetDir);
        }
        MemoryStream ms = new MemoryStream(bytes);
        ZipEntry theEntry = null;
        ZipInputStream zipInStream = null;
        zipInStream = new ZipInputStream(ms);
        while ((theEntry = zipInStream.GetNextEntry()) != null)
        {
            UnzipFile(theEntry, zipInStream, targetDir);
        }
        try
        {
            zipInStream.Close();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    
    private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
    {
        try
        {
            if (!string.IsNullOrEmpty(zip.Name))
            {
                string filePath = dirPath;
                filePath += ("/" + zip.Name);
                // An entry named like "../x" resolves to a path outside dirPath; such entries are
                // skipped without writing anything.
                if (!IsInsideDirectory(Path.GetFullPath(filePath), dirPath))
                {
                    return;
                }
                if (zip.IsDirectory)
                {
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                }
                else
                {
                    FileStream fileOut = null;
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    // Parent folders are created here because an archive may list a file before
                    // its directory entry, or without one.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    fileOut = File.Create(filePath);

                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // Read returns only the current entry's bytes, and 0 ends the entry; for
                        // example, a 5000-byte entry can come in reads of 2048, 2048 and 904, then
                        // 0.
                        size = zipInStream.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            fileOut.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    fileOut.Close();
                }
            }
        }
        catch
        {
            throw new Exception();
        }
    }

    private static bool IsInsideDirectory(string fullPath, string dirPath)
    {
        // Trailing separators are trimmed and exactly one added, so "C:\out" becomes "C:\out\" and
        // a sibling such as "C:\outside\a" fails the prefix test; case is ignored.
        string baseDir = Path.GetFullPath(dirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }
}
