using System;
using System.Collections.Generic;

/// <summary>
/// Every saved file, in the order they were first saved.
/// </summary>
[Serializable]
public class FileModel
{
    public List<FileModelBean> list;
}

/// <summary>
/// One saved file: the face's values under a title and the time it was saved.
/// </summary>
[Serializable]
public class FileModelBean
{
    public string guid;
    public string title;
    public string time;
    public float[] model;
}
