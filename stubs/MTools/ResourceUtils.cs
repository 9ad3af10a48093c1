// Stand-in for ResourceUtils (part of the maker's MTools helper library): finds the game's files.
// Read-only data ships under <AppContext.BaseDirectory>/Data; writable files live in the save
// folder (Application.persistentDataPath). A dir argument is relative to the data root; a leading
// "Data" segment ("/Data/Bundles/", "Data") names the root itself. "Versioned" lookups prefer a
// copy at the same relative path in the save folder over the shipped file.
using System;
using System.IO;
using MTools;
using UnityEngine;

public static class ResourceUtils
{
    static string DataRoot => Path.Combine(AppContext.BaseDirectory, "Data");

    // "/Data/Bundles/" -> "Bundles", "Data" -> "", "System" -> "System" (case kept)
    static string RelativeDir(string dir)
    {
        string[] parts = (dir ?? string.Empty).Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
        int first = parts.Length > 0 && parts[0] == "Data" ? 1 : 0;
        return string.Join(Path.DirectorySeparatorChar.ToString(), parts, first, parts.Length - first);
    }

    static string SavePath(string file, string dir) => Path.Combine(SaveRoot, RelativeDir(dir), file ?? string.Empty);

    // The save folder, or the current directory if the host has not set one.
    static string SaveRoot => string.IsNullOrEmpty(Application.persistentDataPath) ? "." : Application.persistentDataPath;

    static string ShippedPath(string file, string dir) => Path.Combine(DataRoot, RelativeDir(dir), file ?? string.Empty);

    public static string GetFilePath(string file) => GetFilePath(file, null);

    // The save-folder copy if present, else the shipped file, else null.
    public static string GetFilePath(string file, string dir)
    {
        if (string.IsNullOrEmpty(file))
        {
            return null;
        }
        string path = SavePath(file, dir);
        if (File.Exists(path))
        {
            return path;
        }
        path = ShippedPath(file, dir);
        return File.Exists(path) ? path : null;
    }

    // save folder/dir/file; the folder is created.
    public static string GetVersionedWritePath(string file, string dir)
    {
        string path = SavePath(file, dir);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        return path;
    }

    public static byte[] GetVersionedFileBytes(string file, string dir)
    {
        string path = GetFilePath(file, dir);
        return path == null ? null : File.ReadAllBytes(path);
    }

    // The third argument is only ever null at the call site and is not used.
    public static byte[] GetVersionedFileBytes(string file, string dir, object unused) => GetVersionedFileBytes(file, dir);

    public static MBinaryReader GetVersionedFileStream(string file) => GetVersionedFileStream(file, null);

    // An opened reader, or null when the file exists nowhere (the name is used as given).
    public static MBinaryReader GetVersionedFileStream(string file, string dir)
    {
        string path = GetFilePath(file, dir);
        MBinaryReader reader = new MBinaryReader();
        return path != null && reader.Open(path) ? reader : null;
    }

    // Files (full paths, sorted) in the save-folder copy of dir; empty when absent.
    public static string[] GetDynamicAssetDirectory(string dir) => ListFiles(Path.Combine(SaveRoot, RelativeDir(dir)));

    // Files (full paths, sorted) in the shipped dir; empty when absent.
    public static string[] GetStaticAssetDirectory(string dir) => ListFiles(Path.Combine(DataRoot, RelativeDir(dir)));

    static string[] ListFiles(string folder)
    {
        if (!Directory.Exists(folder))
        {
            return new string[0];
        }
        string[] files = Directory.GetFiles(folder);
        Array.Sort(files, StringComparer.Ordinal);
        return files;
    }

    public static string FileNameWithoutPath(string f) => Path.GetFileName(f);

    // Drops the extension only ("Bundles/Foo.unity3d" -> "Bundles/Foo").
    public static string FileNameWithoutExtension(string f) => f == null ? null : Path.ChangeExtension(f, null);
}
