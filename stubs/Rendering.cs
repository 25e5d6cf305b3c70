// Stand-in for UnityEngine's animation, drawing, particles and sound. Nothing is drawn: sprites are
// named blank placeholders. In place of animation clips, an Animator holds a table: for a trigger,
// bool or state, the animation event's method and after how many seconds the clip calls it; the
// "Entry" clip plays whenever the Animator is enabled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> values = new();

        public void SetTextureOffset(string name, Vector2 value) => values["offset" + name] = value;
        public Vector2 GetTextureOffset(string name) => values.GetValueOrDefault("offset" + name);
        public void SetTextureScale(string name, Vector2 value) => values["scale" + name] = value;
        public Vector2 GetTextureScale(string name) => values.GetValueOrDefault("scale" + name, new Vector2(1, 1));
    }

    public class Renderer : Component
    {
        Material own;

        public Material material => own ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    // Child systems are not modelled: no scene nests one.
    public class ParticleSystem : Behaviour
    {
        public float duration = 5;
        public bool loop = true;
        float startTime;
        bool stopped;

        void OnEnable()
        {
            startTime = Time.time;
            stopped = false;
        }

        public bool IsAlive(bool withChildren) => !stopped && (loop || Time.time - startTime < duration);
        public void Stop(bool withChildren) => stopped = true;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, (string method, float seconds)> clips = new();
        public float speed = 1;
        Dictionary<string, bool> bools = new();
        List<(string clip, float end)> playing = new();

        void OnEnable()
        {
            bools = new();
            playing = new();
            Play("Entry", 0, 0);
        }

        void Update()
        {
            foreach (var p in playing.ToList())
                if (Time.time >= p.end)
                {
                    playing.Remove(p);
                    SendMessage(clips[p.clip].method);
                    if (GetBool(p.clip))
                        Play(p.clip, 0, 0);
                }
        }

        public void SetBool(string name, bool value)
        {
            if (!value)
                playing.RemoveAll(p => p.clip == name);
            else if (!GetBool(name))
                Play(name, 0, 0);
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetTrigger(string name) => Play(name, 0, 0);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (clips.TryGetValue(stateName, out var clip))
                playing.Add((stateName, Time.time + clip.seconds / speed));
        }
    }
}
