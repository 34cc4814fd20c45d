using UnityEngine;

/// <summary>
/// The saved file that one row of the file list stands for.
/// </summary>
public class FileBean : MonoBehaviour
{
    public string guid;
    public string title;
    public string time;
}
