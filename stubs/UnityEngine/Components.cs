// Stand-in for Unity's built-in components and services (not the engine): rendering, animation,
// colliders and audio hold their state and draw or play nothing; audio and Debug print to the console.
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        // The last trigger set, as the stand-in plays no animation.
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    // A circle of the given radius around the object's position.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    // Says which clip it plays.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("sound: " + clip.name); }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        // The UNITY_PERSISTENT_DATA_PATH setting, else a folder in the system's temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
