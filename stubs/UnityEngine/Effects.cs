// Stand-ins for the engine's effects with no picture (UnityEngine API): Animator keeps its parameters and
// layer weights, Light its intensity, and ParticleSystem sends each particle straight to its own position
// where it arrives as OnParticleCollision. Camera, renderers, clips and textures hold what they are given.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        /// <summary>
        /// Any parameter name is accepted and kept here, while Unity's Animator only knows the
        /// parameters its controller defines and warns on any other name.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetInteger(string name, int value) => integers[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A trigger here is a plain bool that stays true until ResetTrigger is called; in Unity, a
        /// transition that consumes the trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var v) ? v : 0f;

        /// <summary>For the host's look: each parameter and layer weight set so far, "name=value, ...".</summary>
        public string ParametersAndLayerWeights => string.Join(", ", floats.Select(p => p.Key + "=" + p.Value.ToString("0.##", CultureInfo.InvariantCulture))
            .Concat(integers.Select(p => p.Key + "=" + p.Value)).Concat(bools.Select(p => p.Key + "=" + p.Value))
            .Concat(layerWeights.Select(p => "layer " + p.Key + "=" + p.Value.ToString("0.##", CultureInfo.InvariantCulture))));
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour { }

    public class Renderer : Component { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones;
        public Transform rootBone;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Texture2D : Object { }

    public class ParticleSystem : Component
    {
        const float ParticleSpeed = 10f;
        [SerializeField] Vector3 shapePosition;
        [SerializeField] int burstCount;
        readonly List<Vector3> particles = new List<Vector3>();

        // As in the engine, a destroyed system can't be used.
        public ShapeModule shape => destroyed ? throw new MissingReferenceException("The ParticleSystem has been destroyed") : new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) => this.system = system;
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) => this.system = system;
            /// <summary>
            /// Only the burst's count is kept. The index and the burst's time are ignored, unlike
            /// the engine, where each index holds its own burst that fires at its own time.
            /// </summary>
            public void SetBurst(int index, Burst burst) => system.burstCount = burst.count;
        }

        public struct Burst
        {
            public float time;
            public int count;
            public Burst(float time, int count)
            {
                this.time = time;
                this.count = count;
            }
        }

        /// <summary>Emits the burst's count at shape.position, relative to the system.</summary>
        public void Play()
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            for (int i = 0; i < burstCount; i++) particles.Add(transform.TransformPoint(shapePosition));
        }

        internal void Advance()
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Vector3 toGo = transform.position - particles[i];
                if (toGo.magnitude > ParticleSpeed * Time.deltaTime)
                {
                    particles[i] += toGo.normalized * ParticleSpeed * Time.deltaTime;
                    continue;
                }
                particles.RemoveAt(i);
                foreach (var script in GetComponents<MonoBehaviour>()) Host.Call(script, "OnParticleCollision", gameObject);
            }
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        // Kept as serialized lists, so values set on a prefab reach the copies Instantiate makes.
        [SerializeField] List<string> floatNames = new List<string>();
        [SerializeField] List<float> floatValues = new List<float>();

        public void SetFloat(string name, float value)
        {
            int i = floatNames.IndexOf(name);
            if (i < 0) { floatNames.Add(name); floatValues.Add(value); }
            else floatValues[i] = value;
        }

        public float GetFloat(string name)
        {
            int i = floatNames.IndexOf(name);
            return i < 0 ? 0f : floatValues[i];
        }

        /// <summary>
        /// Does nothing in this stub; the engine's VisualEffect starts playing its effect here.
        /// </summary>
        public void Play() { }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class RigBuilder : Behaviour { }

    public class Rig : Behaviour
    {
        public float weight = 1f;
    }

    public class MultiAimConstraint : Behaviour { }

    public class TwoBoneIKConstraint : Behaviour { }
}
