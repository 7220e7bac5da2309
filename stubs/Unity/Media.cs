// Stand-in for the Unity engine's media, UI, web and platform parts (UnityEngine, UnityEngine.UI): clips
// that print "sound: NAME" where Unity's speakers would play them, textures read from PNG bytes, sprites,
// WWW over files and HTTP, and Android calls that print themselves, there being no Java VM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Nothing here reads volume, whereas Unity scales a source's output by it.
        /// </summary>
        public float volume = 1;
        public bool loop;
        private bool playing;
        private double startedAt;
        private float playingLength;

        public bool isPlaying { get { return playing && (loop || Time.unscaled - startedAt < playingLength); } }

        public void Play()
        {
            if (clip != null) Begin(clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Begin(oneShot); }

        public void Pause() { playing = false; }

        public void Stop() { playing = false; }

        private void Begin(AudioClip c)
        {
            playing = true;
            startedAt = Time.unscaled;
            playingLength = c.length;
            Host.Print("sound: " + c.name);
        }

        /// <summary>Plays on a temporary object that goes after the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class Texture2D : Object
    {
        private readonly byte[] png;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG's header; its pixels stay as they came.</summary>
        internal Texture2D(byte[] data)
        {
            png = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
        }

        /// <summary>
        /// Gives back the bytes the texture was read from, and null for a texture made from a width
        /// and height. Unity encodes the texture's pixels instead.
        /// </summary>
        public byte[] EncodeToPNG() { return png; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size) };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Straight lines between its keys, held flat past the ends.</summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>
        /// Keys made with Keyframe(time, value) have flat tangents, so Unity eases in and out
        /// between them. This stub interpolates linearly, so values between keys differ from
        /// Unity's.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>A renderer's editor drawing: there is nothing to draw on here, so it does nothing.</summary>
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>file:// reads the file; http(s):// makes a GET request. UNITY_URL_MAP=FROM=TO replaces the prefix FROM.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        /// <summary>
        /// The request finishes inside the constructor, which blocks the caller for up to the
        /// client's 10-second timeout, so isDone is already true on return. Unity's WWW loads in
        /// the background.
        /// </summary>
        public WWW(string url)
        {
            string[] map = (Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? "").Split(new[] { '=' }, 2);
            if (map.Length == 2 && map[0].Length > 0 && url.StartsWith(map[0])) url = map[1] + url.Substring(map[0].Length);
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring("file://".Length));
                else
                {
                    HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException || e is System.Threading.Tasks.TaskCanceledException)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return bytes == null ? null : new Texture2D(bytes); } }

        /// <summary>Releases the response; the texture made from it stays.</summary>
        public void Dispose() { bytes = null; }
    }

    /// <summary>There is no Java VM: each call prints itself (class, member, arguments) and answers a description.</summary>
    public class AndroidJavaObject
    {
        protected readonly string description;

        internal AndroidJavaObject(string description, bool quiet) { this.description = description; }

        public AndroidJavaObject(string className, params object[] args)
        {
            description = "new " + className + "(" + Arguments(args) + ")";
            Host.Print("android: " + description);
        }

        public void Call(string methodName, params object[] args)
        {
            Host.Print("android: " + description + "." + methodName + "(" + Arguments(args) + ")");
        }

        public T GetStatic<T>(string fieldName) { return Answer<T>(description + "." + fieldName); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            string call = description + "." + methodName + "(" + Arguments(args) + ")";
            Host.Print("android: " + call);
            return Answer<T>(call);
        }

        /// <summary>
        /// Only AndroidJavaObject gets an answer: a new quiet object whose description is the call
        /// text. Any other T gives its default (0, false, null), where Unity would return the Java
        /// value.
        /// </summary>
        private static T Answer<T>(string call)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(call, true);
            return default(T);
        }

        private static string Arguments(object[] args)
        {
            return string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a?.ToString() ?? "null"));
        }

        public override string ToString() { return description; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
