// Stand-in for the Unity engine's renderers, materials, sprites, particle systems, animator,
// audio source and camera, which can't be had here: they keep their state and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, Vector3 size)
        {
            this.name = name;
            bounds.size = size;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private Material instance;

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material
        {
            get => instance ?? (instance = new Material(sharedMaterial));
            set => instance = sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>
    /// No particles are simulated: the system only keeps whether it plays, its emission rate and
    /// its colour gradient.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] private bool playing;
        [SerializeField] private float rate;
        [SerializeField] private Gradient gradient;

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime
            {
                get => system.rate;
                set => system.rate = value;
            }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;

            public Gradient color
            {
                get => system.gradient;
                set => system.gradient = value;
            }
        }

        public bool isPlaying => playing;
        public EmissionModule emission => new EmissionModule { system = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
        }
    }

    public class Animator : Component
    {
        private class AnimationEvent
        {
            public string trigger;
            public float time;
            public string method;
        }

        [SerializeField] private List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>
        /// The host's side: an animation that the trigger starts calls the named method on this
        /// object's behaviours after the delay.
        /// </summary>
        public void AddEvent(string trigger, float time, string method)
        {
            events.Add(new AnimationEvent { trigger = trigger, time = time, method = method });
        }

        public void SetTrigger(string name)
        {
            foreach (AnimationEvent e in events.Where(e => e.trigger == name))
            {
                Engine.Schedule(this, e.time, e.method, () => Engine.SendToAll(gameObject, e.method));
            }
        }
    }

    public class AudioSource : Component
    {
        public bool mute;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// The first camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Find<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }
}
