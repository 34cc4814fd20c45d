/*
 * Shows a file list in the separately loaded "cfile" scene and lets the user open, rename, delete
 * or add entries for the FaceManager found on the object tagged "Player". Start builds one row per
 * entry returned by FileManager.getFileList, each cloned from a template row and kept in dic under
 * its guid. Clicking a row hides the list panel, shows the update panel and rebinds its three
 * shared buttons to that row's guid. Title, time and guid are written to PlayerPrefs just before
 * each fm.saveFile call, and guid just before fm.setModel. Leaving, whether by choosing an entry
 * or by touching outside any UI, restores fm's children and unloads the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CFileScene : MonoBehaviour
{
    /// <summary>
    /// Hidden in the inspector because Start looks it up by tag instead.
    /// </summary>
    [HideInInspector]
    public FaceManager fm;
    /// <summary>
    /// Only one of these three panels is shown at a time: the list, the rename/delete view for one
    /// row, or the add form.
    /// </summary>
    public GameObject listGameObj;
    public GameObject updateGameObj;
    public GameObject addGameObj;

    /// <summary>
    /// Maps guid to row; the "default" key holds the template row that every new row is cloned
    /// from. A repeated guid makes Add throw ArgumentException.
    /// </summary>
    private Dictionary<String, FileBean> dic;
    /// <summary>
    /// Lets the outside-touch exit run only once; it is cleared before unloading so later frames
    /// cannot start a second unload.
    /// </summary>
    private bool check = true;

    void Start()
    {
        // Takes the first active object tagged "Player" in any loaded scene, so the scene holding
        // FaceManager must already be loaded.
        fm = GameObject.FindGameObjectWithTag("Player").GetComponent<FaceManager>();
        fillList();
    }

    // Update is called once per frame
    void Update()
    {
        if (check)
        {
            // Only the first touch in its Began phase is checked, so mouse clicks never trigger
            // this exit.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                //UIの指定は()の中の数字で行う。fingerIdを指定しない場合、0になる
                if (!EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                {
                    check = false;

                    // Shows children 3, 4, 5, 6 and 8 of fm and hides child 9; the two "select"
                    // handlers repeat this same sequence.
                    fm.transform.GetChild(4).gameObject.SetActive(true);
                    fm.transform.GetChild(5).gameObject.SetActive(true);
                    fm.transform.GetChild(6).gameObject.SetActive(true);
                    fm.transform.GetChild(8).gameObject.SetActive(true);
                    fm.transform.GetChild(3).gameObject.SetActive(true);
                    fm.transform.GetChild(9).gameObject.SetActive(false);
                    SceneManager.UnloadSceneAsync("cfile");
                }
            }
        }
    }

    void fillList()
    {
        dic = new Dictionary<string, FileBean>();

        // The template is reached by a fixed path of child indices, so reordering the hierarchy
        // breaks it. Clones go under the template's parent, so they appear in the same list.
        dic.Add("default", transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<FileBean>());

        FileModel data = FileManager.getFileList();
        // With no data only the template stays in dic and no rows are added.
        if (data != null)
        {
            foreach (FileModelBean bean in data.list)
            {
                FileBean copy = GameObject.Instantiate(dic["default"].gameObject, dic["default"].transform.parent, false).GetComponent<FileBean>();
                copy.transform.GetChild(0).GetComponent<Text>().text = bean.title;
                copy.transform.GetChild(1).GetComponent<Text>().text = bean.time;
                copy.guid = bean.guid;
                copy.title = bean.title;
                copy.time = bean.time;
                dic.Add(bean.guid, copy);

                // Each pass of foreach gets its own bean and copy, so every row's handler refers
                // to its own entry.
                copy.transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    listGameObj.SetActive(false);
                    updateGameObj.SetActive(true);

                    // Reads the title from dic, not bean, so after a rename the field shows the
                    // new title.
                    transform.GetChild(1).GetChild(0).GetComponent<InputField>().text = dic[bean.guid].title;

                    // The panel buttons are shared by all rows, so old listeners are removed
                    // first. Otherwise, after clicking two rows, one press would act on both
                    // guids. Listeners set in the inspector are not removed by this call.
                    transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        //fileを選択したiv
                        PlayerPrefs.SetString("guid", bean.guid);
                        fm.setModel();

                        fm.transform.GetChild(4).gameObject.SetActive(true);
                        fm.transform.GetChild(5).gameObject.SetActive(true);
                        fm.transform.GetChild(6).gameObject.SetActive(true);
                        fm.transform.GetChild(8).gameObject.SetActive(true);
                        fm.transform.GetChild(3).gameObject.SetActive(true);
                        fm.transform.GetChild(9).gameObject.SetActive(false);
                        SceneManager.UnloadSceneAsync("cfile");
                    });

                    transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        //update処理
                        string title = transform.GetChild(1).GetChild(0).GetComponent<InputField>().text;
                        // Minute precision; entries saved within the same minute show the same
                        // time.
                        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                        PlayerPrefs.SetString("guid", bean.guid);
                        PlayerPrefs.SetString("title", title);
                        PlayerPrefs.SetString("time", time);
                        fm.saveFile();

                        // copy is the object already stored in dic, so the dic assignment below
                        // stores the same reference again.
                        copy.title = title;
                        copy.time = time;
                        dic[bean.guid] = copy;
                        copy.transform.GetChild(0).GetComponent<Text>().text = title;
                        copy.transform.GetChild(1).GetComponent<Text>().text = time;

                        updateGameObj.SetActive(false);
                        listGameObj.SetActive(true);
                    });

                    transform.GetChild(1).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetChild(1).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        //delete mode

                        FileManager.delete(bean.guid);
                        // The row is deactivated, not destroyed, and it keeps its click listener.
                        dic.Remove(bean.guid);

                        copy.gameObject.SetActive(false);

                        updateGameObj.SetActive(false);
                        listGameObj.SetActive(true);
                    });
                });
                copy.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Empties the rename field so the next row opened does not briefly show stale text.
    /// </summary>
    public void updateCancel()
    {
        transform.GetChild(1).GetChild(0).GetComponent<InputField>().text = String.Empty;
        updateGameObj.SetActive(false);
        listGameObj.SetActive(true);
    }

    /// <summary>
    /// Opens the add form in place of the list.
    /// </summary>
    public void fillAdd()
    {
        listGameObj.SetActive(false);
        addGameObj.SetActive(true);
    }

    /// <summary>
    /// Leaves the add field's text as it is.
    /// </summary>
    public void addCancel()
    {
        addGameObj.SetActive(false);
        listGameObj.SetActive(true);
    }

    public void addOk()
    {
        InputField buf = transform.GetChild(2).GetChild(1).GetComponent<InputField>();
        // Only an exactly empty field gets the "名称" default; whitespace is kept as typed.
        string title = buf.text == String.Empty ? "名称" : buf.text;
        buf.text = String.Empty;
        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        // A new random GUID string, which becomes both the dic key and the PlayerPrefs "guid"
        // value.
        string guid = System.Guid.NewGuid().ToString();

        PlayerPrefs.SetString("title", title);
        PlayerPrefs.SetString("time", time);
        PlayerPrefs.SetString("guid", guid);
        fm.saveFile();

        FileBean copy = GameObject.Instantiate(dic["default"].gameObject, dic["default"].transform.parent, false).GetComponent<FileBean>();
        copy.transform.GetChild(0).GetComponent<Text>().text = title;
        copy.transform.GetChild(1).GetComponent<Text>().text = time;
        copy.guid = guid;
        copy.title = title;
        copy.time = time;
        copy.gameObject.SetActive(true);
        dic.Add(guid, copy);

        // Same handlers as in fillList, except the rename field is also focused when the update
        // panel opens.
        copy.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            listGameObj.SetActive(false);
            updateGameObj.SetActive(true);

            transform.GetChild(1).GetChild(0).GetComponent<InputField>().text = dic[guid].title;
            transform.GetChild(1).GetChild(0).GetComponent<InputField>().ActivateInputField();

            transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                //id fileを選択したiv
                PlayerPrefs.SetString("guid", guid);
                fm.setModel();

                fm.transform.GetChild(4).gameObject.SetActive(true);
                fm.transform.GetChild(5).gameObject.SetActive(true);
                fm.transform.GetChild(6).gameObject.SetActive(true);
                fm.transform.GetChild(8).gameObject.SetActive(true);
                fm.transform.GetChild(3).gameObject.SetActive(true);
                fm.transform.GetChild(9).gameObject.SetActive(false);
                SceneManager.UnloadSceneAsync("cfile");
            });

            transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                //id update
                title = transform.GetChild(1).GetChild(0).GetComponent<InputField>().text;
                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                PlayerPrefs.SetString("guid", guid);
                PlayerPrefs.SetString("title", title);
                PlayerPrefs.SetString("time", time);
                fm.saveFile();
                
                copy.title = title;
                copy.time = time;
                dic[guid] = copy;
                copy.transform.GetChild(0).GetComponent<Text>().text = title;
                copy.transform.GetChild(1).GetComponent<Text>().text = time;

                updateGameObj.SetActive(false);
                listGameObj.SetActive(true);
            });

            transform.GetChild(1).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetChild(1).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
            {
                FileManager.delete(guid);
                dic.Remove(guid);
                copy.gameObject.SetActive(false);

                updateGameObj.SetActive(false);
                listGameObj.SetActive(true);
            });
        });
        // The clone was already activated above; this repeats it.
        copy.gameObject.SetActive(true);

        addGameObj.SetActive(false);
        listGameObj.SetActive(true);
    }
}
