using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share PlayerPrefs, the Player and the files folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FileTests
{
    public FileTests()
    {
        // A fresh folder per test, so each starts with no file list and getFileList gives null.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    static void save(string guid, string title, float value)
    {
        FileManager.save(new FileModelBean { guid = guid, title = title, model = new[] { value } });
    }

    [Fact]
    public void saveReplacesInPlaceOrAddsAtTheEndAndDeleteRemovesOnlyThatFile()
    {
        Assert.Null(FileManager.getFileList());
        save("a", "1", 1);
        save("b", "1", 2);
        save("c", "1", 3);
        // Saving an existing guid replaces that entry where it stands: b stays before c, now with
        // title 2.
        save("b", "2", 4);
        FileManager.delete("a");
        Assert.Equal(new[] { "b2", "c1" }, FileManager.getFileList().list.Select(b => b.guid + b.title));
    }

    [Fact]
    public void setModelLoadsTheFileThatGuidNames()
    {
        save("a", "1", 1);
        save("b", "1", 2);
        save("c", "1", 3);
        FaceManager fm = new GameObject("face").AddComponent<FaceManager>();
        // The guid picks the middle one of three files, so the model must be its 2, not the
        // first's or the last's.
        PlayerPrefs.SetString("guid", "b");
        fm.setModel();
        Assert.Equal(new[] { 2f }, fm.model);
    }
}
