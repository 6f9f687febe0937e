// Stand-in for UnityEngine's rendering parts (the engine is absent): assets and renderers that store values, and a camera with a plain projection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static int globalMaximumLOD = int.MaxValue;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;

        // For a placeholder that a prefab leaves unset.
        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
    }

    public class Sprite : Object
    {
    }

    // Keyed property storage shared by Material and MaterialPropertyBlock.
    public class MaterialPropertyBlock
    {
        [NonSerialized] internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { object v; return values.TryGetValue(name, out v) && v is Color ? (Color)v : default(Color); }
        public void SetTexture(string name, Texture value) { values[name] = value; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values.Clear();
            if (other != null)
            {
                foreach (var pair in other.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        [NonSerialized] private MaterialPropertyBlock values = new MaterialPropertyBlock();
        [NonSerialized] private HashSet<string> disabledPasses = new HashSet<string>();
        [NonSerialized] internal Renderer instanceOwner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            Values.CopyFrom(source.Values);
            disabledPasses = new HashSet<string>(source.Passes);
        }

        private MaterialPropertyBlock Values { get { return values ?? (values = new MaterialPropertyBlock()); } }
        private HashSet<string> Passes { get { return disabledPasses ?? (disabledPasses = new HashSet<string>()); } }

        // The project's shaders are the Universal pipeline's, whose main colour and texture are these.
        public Color color { get { return GetColor("_BaseColor"); } set { SetColor("_BaseColor", value); } }
        public void SetColor(string name, Color value) { Values.SetColor(name, value); }
        public Color GetColor(string name) { return Values.GetColor(name); }
        public void SetTexture(string name, Texture value) { Values.SetTexture(name, value); }

        public void SetShaderPassEnabled(string passName, bool enabled)
        {
            if (enabled)
            {
                Passes.Remove(passName);
            }
            else
            {
                Passes.Add(passName);
            }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
        [NonSerialized] internal MeshFilter instanceOwner;

        // Only the bounds are combined: the union of each part's bounds moved by its matrix.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // When combine is empty or every mesh in it is null, bounds keeps its old value in
            // this stub, whereas Unity's CombineMeshes replaces the mesh's contents with the
            // combined parts.
            bool first = true;
            foreach (var instance in combine)
            {
                if (instance.mesh == null)
                {
                    continue;
                }
                Bounds b = instance.mesh.bounds;
                foreach (var corner in Corners(b))
                {
                    Vector3 p = useMatrices ? instance.transform.MultiplyPoint3x4(corner) : corner;
                    if (first)
                    {
                        bounds = new Bounds(p, Vector3.zero);
                        first = false;
                    }
                    else
                    {
                        bounds.Encapsulate(p);
                    }
                }
            }
        }

        internal static IEnumerable<Vector3> Corners(Bounds b)
        {
            Vector3 min = b.min;
            Vector3 max = b.max;
            for (int i = 0; i < 8; i++)
            {
                yield return new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            }
        }

        // World axis-aligned box of local bounds seen through a transform.
        internal static Bounds ToWorld(Transform transform, Bounds local)
        {
            Bounds result = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
            foreach (var corner in Corners(local))
            {
                result.Encapsulate(transform.TransformPoint(corner));
            }
            return result;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As Unity: reading mesh gives this filter its own copy of the shared mesh (or a new one).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.instanceOwner != this)
                {
                    Mesh copy = new Mesh();
                    if (sharedMesh != null)
                    {
                        copy.name = sharedMesh.name + " Instance";
                        copy.bounds = sharedMesh.bounds;
                    }
                    copy.instanceOwner = this;
                    sharedMesh = copy;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] private MaterialPropertyBlock block;

        // As Unity: reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.instanceOwner != this)
                {
                    Material copy = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    copy.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Material") + " (Instance)";
                    copy.instanceOwner = this;
                    sharedMaterial = copy;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
            }
        }

        // The mesh bounds moved by the transform; a renderer without a sized mesh counts as a unit cube.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetMesh();
                Bounds local = mesh != null && mesh.bounds.size != Vector3.zero ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Mesh.ToWorld(transform, local);
            }
        }

        internal virtual Mesh GetMesh()
        {
            return null;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = null;
            if (properties != null)
            {
                block = new MaterialPropertyBlock();
                block.CopyFrom(properties);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh GetMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;

        internal override Mesh GetMesh()
        {
            return sharedMesh;
        }
    }

    /// <summary>
    /// With no mesh, its bounds fall back to Renderer's unit cube in this stub; Unity sizes a
    /// SpriteRenderer's bounds from its sprite.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [NonSerialized] public RenderTexture targetTexture;

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        /// <summary>
        /// Read-only in this stub; Unity's Camera.aspect can also be set to override the ratio of
        /// the pixel size.
        /// </summary>
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // Drawing is not rebuilt.
        public void Render()
        {
        }

        // Height of the view at a distance along the camera's forward axis.
        private float ViewHeight(float distance)
        {
            return orthographic ? 2f * orthographicSize : 2f * distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = ViewHeight(local.z);
            if (height == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (height * aspect) + 0.5f, local.y / height + 0.5f, local.z);
        }
    }

    public class Canvas : Behaviour
    {
        [NonSerialized] public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject
    {
    }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset;
    }
}
