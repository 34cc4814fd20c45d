// Plays Unity's part: lays out the scenes and starts CFileScene, then for each act read from
// standard input runs a frame and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static state, so every call to open, act and screen, and every test in a run, works on the same
/// player and the latest scene.
/// </summary>
public static class Host
{
    public static GameObject player;
    public static GameObject scene;
    /// <summary>
    /// The check is true from open until something calls SceneManager.UnloadSceneAsync("cfile").
    /// </summary>
    static bool loaded => SceneManager.loadedScenes.Contains("cfile");

    public static void Main()
    {
        open();
        Console.Write(screen());
        // The loop checks loaded before reading, so no line is read after the scene unloads.
        for (string line; loaded && (line = Console.ReadLine()) != null;)
        {
            Console.Write(act(line));
        }
    }

    static GameObject add(GameObject parent, string name)
    {
        var o = new GameObject(name);
        // Transform.parent appends to the parent's child list, so child indices, and with them the
        // screen paths, follow the order of add calls in open.
        o.transform.parent = parent.transform;
        return o;
    }

    static void button(GameObject parent, string name, Action click)
    {
        add(parent, name).AddComponent<Button>().onClick.AddListener(click);
    }

    // Lays out the main scene once, as the main screen leaves it while the file screen is open,
    // then the "cfile" scene, and starts it.
    public static void open()
    {
        // The Player is built once; later opens keep its FaceManager and face values.
        if (player == null)
        {
            player = new GameObject("main") { tag = "Player" };
            player.AddComponent<FaceManager>();
            for (int i = 0; i < 10; i++)
            {
                add(player, i.ToString());
            }
        }
        for (int i = 0; i < 10; i++)
        {
            // Each open hides children 3, 4, 5, 6 and 8, so the shown list starts as 0 1 2 7 9.
            player.transform.GetChild(i).gameObject.SetActive(!new[] { 3, 4, 5, 6, 8 }.Contains(i));
        }

        // Root children are list (0), update (1) and add (2); tests tap "0/1" for add and "2/0"
        // for ok.
        scene = new GameObject("cfile");
        CFileScene cs = scene.AddComponent<CFileScene>();
        cs.listGameObj = add(scene, "list");
        add(cs.listGameObj, "heading").AddComponent<Text>().text = "files";
        button(cs.listGameObj, "add", cs.fillAdd);
        // The template row is at 0/2/0/0/0. It is hidden, so shown() skips it and all its
        // children.
        GameObject row = add(add(add(add(cs.listGameObj, "scroll"), "viewport"), "content"), "row");
        row.AddComponent<FileBean>();
        row.AddComponent<Button>();
        add(row, "title").AddComponent<Text>();
        add(row, "time").AddComponent<Text>();
        row.SetActive(false);

        cs.updateGameObj = add(scene, "update");
        add(cs.updateGameObj, "title").AddComponent<InputField>();
        foreach (string name in new[] { "load", "update", "delete" })
        {
            // The load, update and delete buttons get no listener here, so tapping them does
            // nothing until a listener is added to their onClick.
            add(cs.updateGameObj, name).AddComponent<Button>();
        }
        button(cs.updateGameObj, "cancel", cs.updateCancel);
        cs.updateGameObj.SetActive(false);

        cs.addGameObj = add(scene, "add");
        button(cs.addGameObj, "ok", cs.addOk);
        add(cs.addGameObj, "title").AddComponent<InputField>();
        button(cs.addGameObj, "cancel", cs.addCancel);
        cs.addGameObj.SetActive(false);

        // The scene is marked loaded before Start runs, so act will run Update on the next frame.
        SceneManager.loadedScenes.Add("cfile");
        // SendMessage calls Start on each component of the root that has one, public or not.
        scene.SendMessage("Start");
    }

    // Every shown object under t, by its path of child indices.
    static Dictionary<string, GameObject> shown(Transform t, string path, Dictionary<string, GameObject> into)
    {
        // The walk is depth first and skips a hidden object with its whole subtree. Indices still
        // count hidden siblings, so paths stay the same when a sibling hides.
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject o = t.GetChild(i).gameObject;
            if (o.activeSelf)
            {
                into[path + i] = o;
                shown(o.transform, path + i + "/", into);
            }
        }
        return into;
    }

    // Does one act, runs a frame and returns the screen.
    public static string act(string line)
    {
        // At most three parts, so "type 2/1 a b" types "a b".
        string[] words = line.Split(' ', 3);
        // The path is looked up among the objects shown now, so a hidden or unknown path gives
        // null.
        GameObject at = words.Length > 1 ? shown(scene.transform, "", new Dictionary<string, GameObject>()).GetValueOrDefault(words[1]) : null;
        // Touches and fingers are cleared each act, so a touch lasts one frame.
        Input.touches = new Touch[0];
        EventSystem.current.fingersOverUI.Clear();
        switch (words[0])
        {
            case "tap":
                // Tapping something that is not a button, or an unknown path, does nothing, but
                // the frame still runs.
                at?.GetComponent<Button>()?.onClick.Invoke();
                break;
            case "type":
                if (at?.GetComponent<InputField>() is InputField field) field.text = words.Length > 2 ? words[2] : "";
                break;
            case "touch":
                Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Began } };
                // Only "touch ui" puts finger 0 over the UI; a plain "touch" lands outside it.
                if (line == "touch ui") EventSystem.current.fingersOverUI.Add(0);
                break;
            case "face":
                // "face 1 2" sets the values to [1, 2], and "face" alone sets none. float.Parse
                // throws on a word that is not a number.
                player.GetComponent<FaceManager>().model = line.Split(' ').Skip(1).Select(float.Parse).ToArray();
                break;
        }
        // After the scene unloads, Update no longer runs, and screen switches to the face report.
        if (loaded)
        {
            scene.SendMessage("Update");
        }
        return screen();
    }

    // A line for each shown Text, InputField and Button, with its path; once the scene is
    // unloaded, the face's values and the Player's shown children.
    public static string screen()
    {
        if (!loaded)
        {
            // The report lists the face values and which of the Player's ten children are active.
            return "face: " + string.Join(" ", player.GetComponent<FaceManager>().model)
                + "\nshown: " + string.Join(" ", Enumerable.Range(0, 10).Where(i => player.transform.GetChild(i).gameObject.activeSelf)) + "\n";
        }
        string text = "";
        foreach (var (path, o) in shown(scene.transform, "", new Dictionary<string, GameObject>()))
        {
            // One object can give several lines. For example, a row prints "<row>", and an empty
            // input prints "2/1 []".
            text += o.GetComponent<Text>() is Text t ? path + " " + t.text + "\n" : "";
            text += o.GetComponent<InputField>() is InputField f ? path + " [" + f.text + "]\n" : "";
            text += o.GetComponent<Button>() != null ? path + " <" + o.name + ">\n" : "";
        }
        // "--" ends each screen, so Main's output can be split by frame.
        return text + "--\n";
    }
}
