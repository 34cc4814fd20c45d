using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the saved files in one JSON file, files.json, in Application.persistentDataPath.
/// </summary>
public static class FileManager
{
    static string path => Path.Combine(Application.persistentDataPath, "files.json");

    // null while no file has been saved
    public static FileModel getFileList()
    {
        return File.Exists(path) ? JsonUtility.FromJson<FileModel>(File.ReadAllText(path)) : null;
    }

    // Replaces the file with the same guid in its place, or adds it at the end.
    public static void save(FileModelBean bean)
    {
        FileModel data = getFileList() ?? new FileModel { list = new List<FileModelBean>() };
        int index = data.list.FindIndex(b => b.guid == bean.guid);
        if (index < 0)
        {
            data.list.Add(bean);
        }
        else
        {
            data.list[index] = bean;
        }
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static void delete(string guid)
    {
        FileModel data = getFileList();
        data.list.RemoveAll(b => b.guid == guid);
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
}
