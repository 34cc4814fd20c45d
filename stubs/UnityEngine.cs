// Stand-in for the part of Unity that this project calls; Unity itself does not run here. It keeps
// objects, components and scenes in memory; it draws nothing and reads no device: the host
// (example/, tests/) lays out the scenes, calls Start and Update and says which touches there are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies the object with its components and children under parent; listeners added at run
        // time are not copied.
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is UI.Button button) button.onClick = new Events.UnityEvent();
                copy.components.Add(clone);
            }
            for (int i = 0; i < original.transform.childCount; i++)
                Instantiate(original.transform.GetChild(i).gameObject, copy.transform, worldPositionStays);
            copy.transform.parent = parent;
            copy.SetActive(original.activeSelf);
            return copy;
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => all.Find(o => o.tag == tag && o.activeSelf);

        // Calls the method of that name on each component, as the engine calls Start and Update.
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList())
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class HideInInspector : Attribute { }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    // Set by the host for each frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => values.GetValueOrDefault(key, "");
    }

    public static class Application
    {
        public static string persistentDataPath = Directory.GetCurrentDirectory();
    }

    // Public fields to JSON and back.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused { get; private set; }
        public void ActivateInputField() => isFocused = true;
    }
}

namespace UnityEngine.EventSystems
{
    // Stands in for the UI raycast: the host says which fingers are over the UI.
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public readonly HashSet<int> fingersOverUI = new HashSet<int>();
        public bool IsPointerOverGameObject(int pointerId) => fingersOverUI.Contains(pointerId);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host adds a scene's name when it loads it, and stops running it once it is gone.
        public static readonly HashSet<string> loadedScenes = new HashSet<string>();
        public static void UnloadSceneAsync(string sceneName) => loadedScenes.Remove(sceneName);
    }
}
