// Plain stand-in for the Unity engine's Events, SceneManagement, Audio and UI parts (see UnityEngine.cs).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;

        /// <summary>Unloads the scene (every object deactivated, then destroyed), then builds the named one.</summary>
        public static void LoadScene(string sceneName)
        {
            // Unity finishes LoadScene in the next frame. Here the old objects are destroyed and
            // the new scene is built during the call.
            var old = Engine.objects.ToList();
            old.ForEach(o => o.SetActive(false));
            old.ForEach(Object.Destroy);
            active.name = sceneName;
            Engine.scenes[sceneName]();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class ScrollRect : Component { }
}
