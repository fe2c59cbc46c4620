// Stand-ins for the engine's Application, Resources, SceneManager, UI Button and UnityEvent (UnityEngine
// API), answered by the host (Host.cs): scenes are the host's builders, resources are its prefab assets.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.FindAsset(path);
        public static T Load<T>(string path) where T : Object => Host.FindAsset(path) as T;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
