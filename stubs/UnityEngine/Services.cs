// Stand-in for the Unity engine (not the engine): time, input, logging, the application, PlayerPrefs,
// Resources, WWW, JsonUtility, yields, and components whose physics, audio, animation and drawing are not
// simulated (they keep the values they are given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Supplies the engine services the game calls. Time and input follow Engine's simulated
    /// frames, and PlayerPrefs are kept as JSON in persistentDataPath. Assets, downloads and device
    /// queries are answered at once or with fixed values, and physics, audio, animation and camera
    /// components only store what they are given.
    /// </summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Sums the frame times passed to Engine.Frame instead of reading a wall clock as Unity
        /// does.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.realTime; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323,
    }

    /// <summary>Answers what the host pressed: down in the next frame, up in the frame after.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down.Contains(KeyCode.Mouse0);
        }

        internal static void BeginFrame()
        {
            down.UnionWith(next);
            next.Clear();
        }

        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
        }
    }

    /// <summary>The game's debug log is not shown; errors the stand-in catches go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
        }

        public static void LogWarning(object message)
        {
        }

        internal static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        internal static string dataPath = ".";
        internal static bool quitting;

        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always Android here, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { return dataPath; } }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(dataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Sends OnApplicationQuit once and ends the run.</summary>
        public static void Quit()
        {
            // Only sets a flag and sends OnApplicationQuit. Unlike Unity's Quit, the call itself
            // stops nothing.
            if (quitting)
            {
                return;
            }
            quitting = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }

        internal static readonly List<string> openedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    /// <summary>Kept in a file in persistentDataPath, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reset()
        {
            values = null;
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class AsyncOperation
    {
        internal bool done;

        public bool isDone { get { return done; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>Art is missing here: a blank placeholder named after its path.</summary>
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return SceneLoader.LoadTemplate(path) as T;
            }
            // For any type other than GameObject, every path gives a new blank object and never
            // null, where Unity returns null for an asset that is not in Resources.
            var art = (T)Activator.CreateInstance(typeof(T), true);
            art.objName = path;
            return art;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path), done = true, progress = 1 };
        }

        public static void UnloadAsset(Object asset)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true, progress = 1 };
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Fetches http(s) through HttpClient and reads a plain path from disk; error is set on failure.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public WWW(string url)
        {
            // The whole download or file read finishes inside the constructor, so isDone is always
            // true, whereas Unity's WWW loads in the background.
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                }
                else
                {
                    bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                text = System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is System.Threading.Tasks.TaskCanceledException || ex is UnauthorizedAccessException)
            {
                error = ex.Message;
                text = string.Empty;
            }
        }

        public bool isDone { get { return true; } }
        public string error { get; }
        public string text { get; }
        public byte[] bytes { get; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum ForceMode2D
    {
        Impulse = 1,
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1;
        internal readonly List<Vector2> forces = new List<Vector2>();

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            forces.Add(force);
        }
    }

    /// <summary>The host delivers a collision with the object that was hit.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class AudioSource : Component
    {
        public float volume { get; set; } = 1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        internal bool playing;

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void UnPause()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class Animator : Component
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool isInitialized { get { return true; } }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Camera : Component
    {
        static Camera main_;

        public static Camera main
        {
            get
            {
                // Created on first use, untagged and left out of Engine's object list, whereas
                // Unity returns the first enabled camera tagged MainCamera, or null.
                if (main_ == null)
                {
                    var go = new GameObject("Main Camera", false);
                    main_ = new Camera();
                    go.Attach(main_);
                }
                return main_;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
