// Stand-in for UnityEngine's Renderer family (no Unity here): plain components keeping the values set; materials instanced on demand.
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Which renderer owns each instanced material; kept outside the renderer so a cloned renderer makes its own copies.
        static readonly ConditionalWeakTable<Material, Renderer> owners = new ConditionalWeakTable<Material, Renderer>();
        Material[] mats;

        bool Owns()
        {
            if (mats == null || mats.Length == 0) return false;
            foreach (var m in mats)
                if (m == null || !owners.TryGetValue(m, out Renderer r) || !ReferenceEquals(r, this)) return false;
            return true;
        }

        void Own(Material[] value)
        {
            mats = value != null ? (Material[])value.Clone() : null;
            if (mats != null) foreach (var m in mats) if (!ReferenceEquals(m, null)) owners.AddOrUpdate(m, this);
        }

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

        public Material sharedMaterial
        {
            get => mats != null && mats.Length > 0 ? mats[0] : null;
            set => mats = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => mats != null ? (Material[])mats.Clone() : new Material[0];
            set => mats = value != null ? (Material[])value.Clone() : null;
        }

        public Material material
        {
            get => materials[0];
            set => Own(new[] { value });
        }

        public Material[] materials
        {
            get
            {
                if (!Owns())
                {
                    var src = mats != null && mats.Length > 0 ? mats : new Material[1];
                    var inst = new Material[src.Length];
                    for (int i = 0; i < src.Length; i++)
                    {
                        inst[i] = src[i] != null ? new Material(src[i]) : new Material();
                        inst[i].name = (src[i] != null ? src[i].name : "Default-Material") + " (Instance)";
                    }
                    Own(inst);
                }
                return mats;
            }
            set => Own(value);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get => positions.Length;
            set { var p = positions; System.Array.Resize(ref p, System.Math.Max(0, value)); positions = p; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the array here. Unity does not resize and reports the
            // index as out of bounds.
            if (index >= positions.Length) positionCount = index + 1;
            positions[index] = position;
        }
    }
}
