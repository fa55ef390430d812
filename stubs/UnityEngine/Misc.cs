// Stand-in for the rest of Unity that the game touches: rendering placeholders, animator, sound, logging and platform settings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new shader carrying the given name, whereas Unity returns null for
        /// a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        internal Color color = Color.white;

        public void SetColor(string propertyName, Color value)
        {
            // Only "_Color" is kept and any other property name is ignored, whereas Unity stores
            // any property the shader declares.
            if (propertyName == "_Color") color = value;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool instanced;

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = new Material { name = sharedMaterial?.name ?? "Default", shader = sharedMaterial?.shader, color = sharedMaterial?.color ?? Color.white };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = false;
            }
        }

        internal override void OnCopied()
        {
            instanced = false;
        }
    }

    public class Sprite : Object { }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Hard;
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public bool IsName(string name) => this.name == name;
    }

    // States and trigger transitions are data that the scene hands in; a transition with no source state leaves any state.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal string state = "Start";
        internal List<(string from, string trigger, string to)> transitions = new List<(string, string, string)>();
        internal HashSet<string> triggers = new HashSet<string>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => triggers.Add(name);

        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>
        /// The layer and normalizedTime arguments are ignored, so the state is only renamed,
        /// whereas Unity starts the state at that point of its clip on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };

        internal void AddTransition(string from, string trigger, string to) => transitions.Add((from, trigger, to));

        void Update()
        {
            foreach ((string from, string trigger, string to) t in transitions)
            {
                if ((t.from == null || t.from == state) && triggers.Remove(t.trigger))
                {
                    state = t.to;
                    return;
                }
            }
        }

        internal override void OnCopied()
        {
            triggers = new HashSet<string>();
            floats = new Dictionary<string, float>();
            bools = new Dictionary<string, bool>();
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // The speaker: one line per sound started, nothing while the listener is muted.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public void Play()
        {
            if (clip != null) Speak(clip);
        }

        /// <summary>
        /// The body is empty, whereas Unity halts the playing clip.
        /// </summary>
        public void Stop() { }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Speak(oneShot);
        }

        static void Speak(AudioClip sound)
        {
            if (AudioListener.volume > 0f) Console.WriteLine("Sound " + sound.name);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum SystemLanguage { Arabic, Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        internal static bool quitRequested;

        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tile-puzzle-save");

        /// <summary>
        /// The URL is printed instead of being opened as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL " + url);

        /// <summary>
        /// This only sets quitRequested, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class SystemInfo
    {
        public static bool supportsShadows = true;
    }

    public static class QualitySettings
    {
        internal static int level = 2;

        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded here, and the operation comes back already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(-1) { progress = 1f, isDone = true };
    }
}
