// Stand-in for the engine's camera, drawing, audio, UI, post-processing and ad service. Nothing is
// drawn; each sound started and each ad shown is written to standard output. Not the engine:
// written from the callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;
        const float pixelHeight = 1080;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Screen (0, 0) is the bottom-left corner of the view; the screen is 1080 pixels high.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float unit = orthographicSize * 2 / pixelHeight;
            return new Vector3(c.x - orthographicSize * aspect + position.x * unit, c.y - orthographicSize + position.y * unit, c.z + position.z);
        }
    }

    /// <summary>
    /// A blank placeholder of a given size.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds { get; }

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            bounds = new Bounds(new Vector3(width, height));
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer { }

    /// <summary>
    /// Plays no animation: the parameters and triggers set are only recorded.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    /// <summary>
    /// Emits nothing; it counts as playing from Play until its duration ends, or until Stop when it loops.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        public Color startColor = Color.white;
        Color lifetimeColor = Color.white;
        bool playing;
        float playedAt;

        public bool isPlaying { get { return playing && (loop || Time.time - playedAt < duration); } }

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() { playing = false; }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public Color color { get { return system.lifetimeColor; } set { system.lifetimeColor = value; } }
        }
    }

    public class AudioClip : Object { }

    /// <summary>
    /// Plays nothing: each sound started is written as one line with the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound " + (clip == null ? "(none)" : clip.name));
        }

        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound " + (clip == null ? "(none)" : clip.name)); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        internal UnityEvent Copy()
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object
    {
        public BloomModel bloom = new BloomModel();
    }

    public class BloomModel
    {
        public Settings settings { get; set; }

        public struct Settings
        {
            public BloomSettings bloom;
        }

        public struct BloomSettings
        {
            public float intensity;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// The ad service is not rebuilt: an ad is ready, and every ad shown reports its result at once.
    /// A test may set it not ready or make it report Skipped.
    /// </summary>
    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() { return ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult shown = ready ? result : ShowResult.Failed;
            Console.WriteLine("ad " + placementId + ": " + shown);
            showOptions.resultCallback?.Invoke(shown);
        }

        internal static void Reset()
        {
            ready = true;
            result = ShowResult.Finished;
        }
    }
}
