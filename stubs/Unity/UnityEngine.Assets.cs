// Stand-in for Unity's assets and media (namespaces UnityEngine and UnityEngine.Audio): meshes,
// renderers, textures, audio and the legacy WWW download, written from the game's calls. They hold
// data only: nothing is drawn or played, and WWW reads only this machine's files and localhost.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>Only a property type in the scripts; nothing evaluates it.</summary>
    [Serializable]
    public class AnimationCurve
    {
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];

        /// <summary>Setting the vertices recomputes the bounds, as in Unity.</summary>
        public Vector3[] vertices
        {
            get { return m_vertices; }
            set
            {
                m_vertices = value ?? new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector2[] uv { get; set; }

        public Vector4[] tangents { get; set; }

        public Color[] colors { get; set; }

        public int[] triangles { get; set; }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in m_vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        /// <summary>There is no lighting in the stand-in, so there are no normals to compute.</summary>
        public void RecalculateNormals()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        [field: SerializeField]
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private bool m_hasLocalBounds;
        [SerializeField]
        private Bounds m_localBounds;

        /// <summary>The box in the object's own space: what the host set, else the MeshFilter's
        /// mesh bounds, else an empty box at the origin.</summary>
        public Bounds localBounds
        {
            get
            {
                if (m_hasLocalBounds)
                {
                    return m_localBounds;
                }
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.mesh != null ? filter.mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
            set
            {
                m_localBounds = value;
                m_hasLocalBounds = true;
            }
        }

        /// <summary>The local box moved and scaled into world space (rotation is not applied).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }

        [field: SerializeField]
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Texture : Object
    {
    }

    /// <summary>Keeps the encoded image bytes it was loaded from; nothing decodes them.</summary>
    public sealed class Texture2D : Texture
    {
        private byte[] m_data = new byte[0];

        public Texture2D(int width, int height)
        {
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            m_data = data;
            return true;
        }

        /// <summary>In the stand-in: the bytes given to LoadImage.</summary>
        public byte[] GetRawTextureData() => m_data;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds: lengthSamples / frequency of Create.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0;
            return clip;
        }
    }

    /// <summary>
    /// The legacy download, done at once when made (isDone is then true). A local path or file://
    /// URL is read from disk (a "?query" is dropped); http(s) is fetched only from a loopback host
    /// (localhost, 127.0.0.1); any other address is refused with an error and not contacted.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            try
            {
                Fetch();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public string url { get; private set; }

        public bool isDone { get; private set; }

        /// <summary>Null on success.</summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; }

        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');

        /// <summary>A new texture holding the downloaded bytes; null after an error or for no
        /// data.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                return error == null && t.LoadImage(bytes) ? t : null;
            }
        }

        public void Dispose()
        {
        }

        private void Fetch()
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                if (!uri.IsLoopback)
                {
                    throw new InvalidOperationException("Refused " + url + ": only local files and http://localhost or 127.0.0.1 may be read");
                }
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, uri)))
                using (MemoryStream body = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(body);
                    bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                return;
            }
            string path = url;
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(path).LocalPath;
            }
            else if (path.Contains("://"))
            {
                throw new InvalidOperationException("Refused " + url + ": only local files and http://localhost or 127.0.0.1 may be read");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Couldn't open file " + path);
            }
            bytes = File.ReadAllBytes(path);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
