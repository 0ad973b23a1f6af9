/*
 * Stand-in for the game engine's built-in components and assets (Camera, renderers, text, audio,
 * animator, collider, UI, navigation agent): not the engine itself. Nothing is drawn or played; each
 * keeps the values the scripts set and read. A Collider's radius decides trigger overlaps; a
 * NavMeshAgent walks straight to its destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material(string name) { this.name = name; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main => EngineHost.ActiveObjects().Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play sets isPlaying and nothing in this stub ever clears it, while Unity turns isPlaying
        /// false once the clip has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip oneShot) => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public string state;

        public void Play(string stateName) => state = stateName;
        public void SetFloat(string key, float value) => parameters[key] = value;
        public float GetFloat(string key) => parameters.TryGetValue(key, out var v) && v is float f ? f : 0;
        public void SetBool(string key, bool value) => parameters[key] = value;
        public void SetInteger(string key, int value) => parameters[key] = value;
    }

    public class Collider : Behaviour
    {
        public float radius = 0.5f;
        public Vector3 center;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public class SliderEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();
            public void AddListener(Action<float> call) => listeners.Add(call);
            internal void Invoke(float v) { foreach (var l in listeners.ToList()) l(v); }
        }

        float _value;
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public bool interactable = true;
        [NonSerialized] public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        bool walking;

        /// <summary>
        /// This stub always returns true, and Update then moves the object in a straight line at
        /// speed, with no path, obstacles or acceleration; Unity plans a path over the NavMesh and
        /// can return false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            walking = true;
            return true;
        }

        void Update()
        {
            if (walking) transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
