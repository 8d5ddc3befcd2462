using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// File reading and writing. Paths given as "Table/Card.txt" are relative to StreamingAssets; the
/// other methods take a directory and a file name.
/// </summary>
public static class Utils_File
{
    /// <summary>
    /// Lines of a StreamingAssets table; the tables here are plain UTF-8 text.
    /// </summary>
    public static string[] ReadAllLinesAndDecode(string path)
    {
        return ReadStreamingAssetAllLines(path);
    }

    /// <summary>
    /// Lines of a StreamingAssets text file (UTF-8).
    /// </summary>
    public static string[] ReadStreamingAssetAllLines(string path)
    {
        return File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, path), Encoding.UTF8);
    }

    /// <summary>
    /// Writes (or overwrites) directory/fileName with the lines, creating the directory if needed.
    /// </summary>
    public static void CreateFile(string directory, string fileName, string[] lines)
    {
        Directory.CreateDirectory(directory);
        File.WriteAllLines(Path.Combine(directory, fileName), lines, new UTF8Encoding(false));
    }

    public static string[] ReadFileAllLines(string directory, string fileName)
    {
        return File.ReadAllLines(Path.Combine(directory, fileName), Encoding.UTF8);
    }

    /// <summary>
    /// Deletes every file in the directory whose extension is the given one (".sav").
    /// </summary>
    public static void DeleteAllFile(string directory, string extension)
    {
        if (!Directory.Exists(directory))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(directory))
        {
            if (Path.GetExtension(file) == extension)
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// Files of the directory matching any of the patterns ("*.txt"), each listed once.
    /// </summary>
    public static List<FileInfo> GetDirectoryAllFileInfo(string directory, string[] searchPatterns)
    {
        List<FileInfo> fileInfos = new List<FileInfo>();
        DirectoryInfo directoryInfo = new DirectoryInfo(directory);
        foreach (string pattern in searchPatterns)
        {
            foreach (FileInfo fileInfo in directoryInfo.GetFiles(pattern))
            {
                if (!fileInfos.Exists(x => x.FullName == fileInfo.FullName))
                {
                    fileInfos.Add(fileInfo);
                }
            }
        }
        return fileInfos;
    }
}
