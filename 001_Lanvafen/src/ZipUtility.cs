/*
 * Extracts zip archives from a file or a byte array into a directory, and builds zip archives from
 * a directory tree, using SharpZipLib streams. Both Unzip overloads walk the entries with
 * GetNextEntry and hand each one to UnzipFile. UnzipFile writes an entry only if IsInsideDirectory
 * confirms the target lies under the extraction directory. CreateZip opens the output stream,
 * recurses through CreateZipFiles, then finishes and closes the stream. The static constructor
 * sets SharpZipLib's default code page once, before any of these run.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class ZipUtility//压缩文件解压缩类
{
    static ZipUtility()
    {
        // Entry names are decoded and encoded with the system's default code page, a process-wide
        // SharpZipLib setting.
        ZipConstants.DefaultCodePage = Encoding.Default.CodePage;
    }

    /// <summary>
    /// 将Zip压缩包解压到指定目录
    /// </summary>
    /// <param name="zipPath">待解压Zip路径</param>
    /// <param name="targetDir">解压到的目录</param>
    public static List<string> Unzip(string zipPath, string targetDir = null)
    {
        // Collects the names of entries that contain "png" anywhere. The match is case-sensitive,
        // so "a.png" is listed but "A.PNG" is not.
        List<string> keys = new List<string>();

        #region 检测目标目录
        if (string.IsNullOrEmpty(targetDir))
        {
            // Without a target, files go beside the zip: "data/pack.zip" gives "data". A path with
            // no '/' makes LastIndexOf return -1, and Substring then throws.
            targetDir = zipPath.Substring(0, zipPath.LastIndexOf('/'));//此路径是不带 / 的
        }
        if (!Directory.Exists(targetDir))
            Directory.CreateDirectory(targetDir);
        #endregion

        ZipEntry zip = null;
        ZipInputStream zipInStream = null;
        zipInStream = new ZipInputStream(File.OpenRead(zipPath));
        while ((zip = zipInStream.GetNextEntry()) != null)
        {
            UnzipFile(zip, zipInStream, targetDir);
            // Names are added after UnzipFile returns, including entries it skipped for lying
            // outside the target.
            if (zip.Name.Contains("png")) keys.Add(zip.Name);
        }
        try
        {
            zipInStream.Close();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return keys;
    }
    public static void Unzip(byte[] bytes, string targetDir)
    {
        #region 检测目标目录
        if (!Directory.Exists(targetDir))
            Directory.CreateDirectory(targetDir);
        #endregion

        System.IO.Stream stream = new MemoryStream(bytes);
        ZipEntry zip = null;
        ZipInputStream zipInStream = null;
        // Unlike the path overload, this one returns no entry names.
        zipInStream = new ZipInputStream(stream);
        while ((zip = zipInStream.GetNextEntry()) != null)
        {
            UnzipFile(zip, zipInStream, targetDir);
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
            //创建文件夹
            if (!string.IsNullOrEmpty(zip.Name))
            {
                // Entry names are joined to the directory with '/'. For example, dir "out" and
                // entry "img/a.png" give "out/img/a.png".
                string filePath = dirPath;
                filePath += "/" + zip.Name;

                //只解压到目标目录之内
                if (!IsInsideDirectory(dirPath, filePath))
                {
                    // Entries that resolve outside dirPath, such as "../a.txt", are skipped
                    // without writing anything.
                    return;
                }

                //如果已是文件夹
                if (zip.IsDirectory)
                {
                    if (!Directory.Exists(filePath))
                    {
                        //在指定的路径创建文件夹
                        Directory.CreateDirectory(filePath);
                    }
                }
                else
                {
                    //检查文件是否存在
                    FileInfo info = new FileInfo(filePath);
                    if (info.Exists)
                    {
                        // An existing file is deleted first, so Create starts from an empty file.
                        info.Delete();
                    }
                    Stream writer;
                    // Creates any parent folders the entry name implies, since a file entry can
                    // arrive without a preceding directory entry.
                    info.Directory.Create();
                    //创建文件
                    writer = info.Create();
                    //创建2k的缓冲区对解压的文件进行存储
                    int size = 2048;
                    byte[] date = new byte[2048];
                    while (true)
                    {
                        //从压缩文件中读取大小为2k的内容
                        size = zipInStream.Read(date, 0, date.Length);

                        //判断是否读到文件末尾
                        if (size > 0)
                        {
                            //写入文件
                            writer.Write(date, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    //关闭写入流
                    writer.Close();
                    writer.Dispose();
                }
            }
        }
        catch
        {
            // Callers see any failure here as a plain Exception.
            throw new Exception();
        }
    }

    private static bool IsInsideDirectory(string dirPath, string filePath)
    {
        string basePath = Path.GetFullPath(dirPath);
        string fullPath = Path.GetFullPath(filePath);
        string baseWithSeparator = basePath;
        // A trailing separator is added so that a sibling such as "/out2/x" does not pass as
        // inside "/out". The comparison is ordinal, and so case-sensitive.
        if (!baseWithSeparator.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseWithSeparator.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            baseWithSeparator += Path.DirectorySeparatorChar;
        return fullPath == basePath || fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal);
    }
    /// <summary>
    /// 创建Zip文档
    /// </summary>
    /// <param name="sourceFilePath">被压缩文件路径</param>
    /// <param name="destinationZipFilePath">压缩后文档路径</param>
    public static void CreateZip(string sourceFilePath, string destinationZipFilePath)
    {
        // Ensures a trailing separator, so entry names cut from file paths start after the root
        // folder.
        if (sourceFilePath[sourceFilePath.Length - 1] != Path.DirectorySeparatorChar)
            sourceFilePath += Path.DirectorySeparatorChar;
        ZipOutputStream zipStream = new ZipOutputStream(File.Create(destinationZipFilePath));
        zipStream.SetLevel(9);
        CreateZipFiles(sourceFilePath, zipStream);
        zipStream.Finish();
        zipStream.Close();
    }
    /// <summary>
    /// 递归压缩文件夹下的所有文件
    /// </summary>
    /// <param name="sourceFilePath">待压缩的文件路径</param>
    private static void CreateZipFiles(string sourceFilePath, ZipOutputStream zipStream)
    {
        Crc32 crc32 = new Crc32();

        string[] filesArray = Directory.GetFileSystemEntries(sourceFilePath);
        foreach (string file in filesArray)
        {
            if (Directory.Exists(file))
            {
                CreateZipFiles(file, zipStream);
            }
            else
            {
                FileStream fileStream = File.OpenRead(file);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);
                // The entry name is the path after the last separator in sourceFilePath. With '/'
                // as the separator, root "src/" and file "src/a.png" give "a.png". In the
                // recursive call for "src/sub", file "src/sub/b.png" gives "sub/b.png".
                string fileName = file.Substring(sourceFilePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                ZipEntry zipEntry = new ZipEntry(fileName);
                // Files are stored without compression, so the level set in CreateZip does not
                // shrink these entries. Size and Crc are set before PutNextEntry, so the entry
                // header carries them.
                zipEntry.CompressionMethod = CompressionMethod.Stored;
                zipEntry.DateTime = DateTime.Now;
                zipEntry.Size = fileStream.Length;
                fileStream.Close();
                crc32.Reset();
                crc32.Update(buffer);
                zipEntry.Crc = crc32.Value;
                zipStream.PutNextEntry(zipEntry);

                zipStream.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
