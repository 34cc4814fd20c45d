using UnityEngine;

/// <summary>
/// The face being edited, on the main screen's object tagged Player.
/// </summary>
public class FaceManager : MonoBehaviour
{
    // The face's shape values, edited by the main screen's controls.
    public float[] model = new float[0];

    // Loads the values of the file whose guid PlayerPrefs "guid" holds.
    public void setModel()
    {
        string guid = PlayerPrefs.GetString("guid");
        model = FileManager.getFileList().list.Find(b => b.guid == guid).model;
    }

    // Saves the face under PlayerPrefs "guid", "title" and "time".
    public void saveFile()
    {
        FileManager.save(new FileModelBean
        {
            guid = PlayerPrefs.GetString("guid"),
            title = PlayerPrefs.GetString("title"),
            time = PlayerPrefs.GetString("time"),
            model = model
        });
    }
}
