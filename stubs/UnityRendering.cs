// Stand-in for the engine's cameras, plain renderer, textures, meshes and physics (UnityEngine).
// Camera.Render paints each visible mesh as the screen rectangle of its bounds, farthest first.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox, SolidColor }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        public static Camera main => SceneManager.loaded.SelectMany(s => s.objects)
            .Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.isActiveAndEnabled);

        public Rect pixelRect => targetTexture != null ? new Rect(0, 0, targetTexture.width, targetTexture.height) : new Rect(0, 0, Screen.width, Screen.height);

        /// <summary>Pixels per unit of view-space slope: half the height over tan(fov / 2).</summary>
        float Focal => pixelRect.height / 2 / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        Vector3 ToLocal(Vector3 point) => Quaternion.Inverse(transform.rotation) * (point - transform.position);

        Vector3 Project(Vector3 local)
        {
            Rect r = pixelRect;
            return new Vector3(r.width / 2 + Focal * local.x / local.z, r.height / 2 + Focal * local.y / local.z, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point) => Project(ToLocal(point));

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Rect r = pixelRect;
            var local = new Vector3((screen.x - r.width / 2) / Focal, (screen.y - r.height / 2) / Focal, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public void Render()
        {
            RenderTexture target = targetTexture;
            Array.Fill(target.pixels, backgroundColor);
            var drawn = SceneManager.loaded.SelectMany(s => s.objects).Where(g => g.activeInHierarchy && (cullingMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<MeshRenderer>()).Where(m => m.enabled && m.GetComponent<MeshFilter>()?.sharedMesh != null)
                .OrderByDescending(m => Vector3.Distance(m.bounds.center, transform.position));
            foreach (MeshRenderer m in drawn)
            {
                Bounds b = m.bounds;
                float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                bool inFront = false;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? b.min.x : b.max.x, (i & 2) != 0 ? b.min.y : b.max.y, (i & 4) != 0 ? b.min.z : b.max.z);
                    Vector3 local = ToLocal(corner);
                    inFront |= local.z > nearClipPlane;
                    local.z = MathF.Max(local.z, nearClipPlane);
                    Vector3 p = Project(local);
                    x0 = MathF.Min(x0, p.x); y0 = MathF.Min(y0, p.y); x1 = MathF.Max(x1, p.x); y1 = MathF.Max(y1, p.y);
                }
                if (!inFront) continue;
                Color color = m.propertyBlock?.colors.Values.First() ?? m.sharedMaterial?.color ?? Color.white;
                int ix0 = (int)Mathf.Clamp(x0, 0, target.width), ix1 = (int)Mathf.Clamp(x1, 0, target.width);
                for (int y = (int)Mathf.Clamp(y0, 0, target.height); y < (int)Mathf.Clamp(y1, 0, target.height); y++)
                    Array.Fill(target.pixels, color, y * target.width + ix0, ix1 - ix0);
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Linear }
    public enum TextureFormat { RGB24 }

    public class RenderTexture : Texture
    {
        internal readonly Color[] pixels;
        public static RenderTexture active { get; set; }

        RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// This stub allocates a new texture on every call and ignores the depth, format and
        /// read-write arguments, unlike Unity, which may hand back a pooled temporary texture.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0,
            RenderTextureFormat format = RenderTextureFormat.ARGB32, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Linear) => new RenderTexture(width, height);

        /// <summary>
        /// Releasing does nothing in this stub, unlike Unity, where the texture goes back to the
        /// temporary pool.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture texture) { }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>
        /// The format, mipChain and linear arguments are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Copies a rectangle of RenderTexture.active to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                Array.Copy(from.pixels, ((int)source.y + y) * from.width + (int)source.x, pixels, (destY + y) * width + destX, (int)source.width);
        }

        /// <summary>Uploading to the graphics card belongs to the renderer: nothing to do.</summary>
        public void Apply(bool updateMipmaps = true) { }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        /// <summary>An 8-bit RGB PNG, bottom row last as the engine's textures are stored bottom-up.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b }) raw.WriteByte((byte)Mathf.Round(Mathf.Clamp01(v) * 255));
                }
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
            }
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(body);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    public class Shader
    {
        static readonly List<string> properties = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public void SetColor(int id, Color value) => colors[id] = value;
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        internal MaterialPropertyBlock propertyBlock;
        public bool enabled = true;
        public Material sharedMaterial;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        /// <summary>The mesh's bounds moved to this transform's position.</summary>
        public Bounds bounds
        {
            get
            {
                // This stub does not apply the transform's rotation or scale, unlike Unity, whose
                // world-space renderer bounds include them.
                Bounds local = GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? default;
                return new Bounds(transform.position + local.center, local.size);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock block) => propertyBlock = block;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>An axis-aligned box of the given size around its transform.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object whose layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            // The query argument is ignored, so trigger settings make no difference to hits in
            // this stub.
            hit = default;
            hit.distance = maxDistance;
            var colliders = SceneManager.loaded.SelectMany(s => s.objects).Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);
            foreach (Collider c in colliders)
            {
                Vector3 min = c.transform.position - c.size / 2, max = c.transform.position + c.size / 2;
                // Because near starts at 0, a ray whose origin lies inside a box hits it at
                // distance 0, unlike Unity, where raycasts do not detect colliders they start
                // inside.
                float near = 0, far = hit.distance;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (MathF.Abs(d[a]) < 1e-7f)
                    {
                        if (o[a] < lo[a] || o[a] > hi[a]) far = -1;
                        continue;
                    }
                    float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (near > far || near >= hit.distance) continue;
                hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * near, distance = near };
            }
            return hit.collider != null;
        }
    }

    public class Canvas : Behaviour { }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax;
    }
}
