/*
 * These tests drive the file screen through Host.act with the host's scene layout, then check the
 * printed screens and what files.json holds. Paths starting with 0 are in the list, 1 in the
 * update panel and 2 in the add panel. Each test gets its own data folder, but Host.player, its
 * face values and PlayerPrefs are static and carry over between tests. For this reason parallel
 * runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each job of the file screen, through the example's scene layout and acts.
public class JobTests
{
    /// <summary>
    /// Scene child 0 (list), its child 2 (scroll), then viewport and content; index 1 is the first
    /// row after the hidden template at index 0.
    /// </summary>
    const string row = "0/2/0/0/1";

    public JobTests()
    {
        // A fresh folder, so only the files a test saves itself are listed when Host.open runs
        // Start.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    // Does the acts in turn and returns the last screen.
    static string acts(params string[] lines) => lines.Select(Host.act).ToList().Last();

    // Opens the file screen with one file titled "old" of face 1, listed at start or added in this
    // visit, as the code wires those rows apart; its row is 0/2/0/0/1.
    static void openWithRow(bool byAdd)
    {
        if (!byAdd)
        {
            // Saved before Host.open, so the row exists when Start runs.
            FileManager.save(new FileModelBean { guid = "g", title = "old", time = "t", model = new[] { 1f } });
        }
        Host.open();
        if (byAdd)
        {
            // Sets the face to 1, opens the add panel, types the title and taps ok.
            acts("face 1", "tap 0/1", "type 2/1 old", "tap 2/0");
        }
    }

    [Fact]
    public void startListsEverySavedFile()
    {
        FileManager.save(new FileModelBean { guid = "a", title = "one", time = "t1" });
        FileManager.save(new FileModelBean { guid = "b", title = "two", time = "t2" });
        Host.open();
        // Each row shows its title at child 0 and its time at child 1, and the second file sits at
        // content index 2.
        Assert.Contains("0/2/0/0/1/0 one\n0/2/0/0/1/1 t1\n0/2/0/0/2 <row>\n0/2/0/0/2/0 two\n0/2/0/0/2/1 t2\n", Host.screen());
    }

    [Fact]
    public void addSavesTheFaceUnderANewGuidAndCancelSavesNothing()
    {
        Host.open();
        // With the add panel open, nothing from the list or the update panel is shown.
        Assert.Equal("2/0 <ok>\n2/1 []\n2/2 <cancel>\n--\n", acts("face 1 2", "tap 0/1"));
        // The test saves "mine", then adds once with no title typed, then starts a third add typed
        // "no" and cancels it.
        string screen = acts("type 2/1 mine", "tap 2/0", "tap 0/1", "tap 2/0", "tap 0/1", "type 2/1 no", "tap 2/2");
        var list = FileManager.getFileList().list;
        // The second file is expected to carry the default title, and the cancelled one is
        // expected not to be saved.
        Assert.Equal(new[] { "mine", "名称" }, list.Select(b => b.title));
        Assert.Equal(new[] { 1f, 2f }, list[0].model);
        // The saved time must parse as a local time within two minutes of now.
        Assert.InRange(DateTime.Now - DateTime.Parse(list[0].time), TimeSpan.Zero, TimeSpan.FromMinutes(2));
        Assert.EndsWith("0/2/0/0/2/0 名称\n0/2/0/0/2/1 " + list[1].time + "\n--\n", screen);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void tappingARowShowsItsTitle(bool byAdd)
    {
        openWithRow(byAdd);
        Assert.StartsWith("1/0 [old]\n", Host.act("tap " + row));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void loadGivesTheFaceAndTheMainControlsBack(bool byAdd)
    {
        openWithRow(byAdd);
        // "face 2" changes the face before the load, and the load brings back 1. The scene is
        // unloaded, so the screen shows the face and the Player's children.
        Assert.Equal("face: 1\nshown: 0 1 2 3 4 5 6 7 8\n", acts("face 2", "tap " + row, "tap 1/1"));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void updateSavesTheFaceUnderTheRowsFile(bool byAdd)
    {
        openWithRow(byAdd);
        // The title ends in "False" or "True", so the two cases write different titles.
        string screen = acts("face 3", "tap " + row, "type 1/0 new" + byAdd, "tap 1/2");
        FileModelBean file = FileManager.getFileList().list.Single();
        Assert.Equal(("new" + byAdd, 3f), (file.title, file.model[0]));
        Assert.EndsWith(row + "/0 new" + byAdd + "\n" + row + "/1 " + file.time + "\n--\n", screen);
        Assert.StartsWith("1/0 [new" + byAdd + "]\n", Host.act("tap " + row));
    }

    // A second row, opened first, keeps its file: each row's handlers replace the panel's.
    [Theory, InlineData(false), InlineData(true)]
    public void deleteRemovesOnlyThatFileAndItsRow(bool byAdd)
    {
        openWithRow(byAdd);
        // The test adds a second file, opens its row and cancels, then opens the first row and
        // deletes it.
        string screen = acts("tap 0/1", "tap 2/0", "tap 0/2/0/0/2", "tap 1/4", "tap " + row, "tap 1/3");
        Assert.StartsWith("0/0 files\n0/1 <add>\n0/2/0/0/2 <row>\n", screen);
        Assert.DoesNotContain("\n1/0 ", screen);
        // Reopening rebuilds the list from disk, so the removed row must not come back.
        Host.open();
        Assert.Equal(new[] { "名称" }, FileManager.getFileList().list.Select(b => b.title));
        Assert.DoesNotContain("0/2/0/0/2", Host.screen());
    }

    [Fact]
    public void cancelEmptiesTheTitleAndShowsTheList()
    {
        openWithRow(false);
        Assert.EndsWith(row + "/1 t\n--\n", acts("tap " + row, "tap 1/4"));
        // Child 0 of the update panel is its title input.
        Assert.Equal("", Host.scene.transform.GetChild(1).GetChild(0).GetComponent<InputField>().text);
    }

    [Fact]
    public void aTouchOutsideTheUiCloses()
    {
        Host.open();
        // A touch over the UI leaves the list open, but a touch elsewhere unloads the scene and
        // shows the main controls.
        Assert.StartsWith("0/0 files\n", Host.act("touch ui"));
        Assert.EndsWith("shown: 0 1 2 3 4 5 6 7 8\n", Host.act("touch"));
    }
}
