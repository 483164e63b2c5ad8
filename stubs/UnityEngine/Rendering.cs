// Stand-in for Unity's rendering types (Texture2D with real PNG encoding, Sprite, Material, renderers, ParticleSystem, Camera, Font, ColorUtility): no renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        int _w, _h;
        byte[] _rgba; // rows bottom-up, RGBA 8-bit
        TextureFormat _format;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _w = width; _h = height; _format = textureFormat; _rgba = new byte[width * height * 4];
        }
        public override int width => _w;
        public override int height => _h;

        // Reads the screen, which is blank: opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= _w || ty >= _h || sx + x < 0 || sy + y < 0 || sx + x >= Screen.width || sy + y >= Screen.height) continue;
                    int i = (ty * _w + tx) * 4;
                    _rgba[i] = _rgba[i + 1] = _rgba[i + 2] = 0; _rgba[i + 3] = 255;
                }
        }

        /// <summary>
        /// Apply does nothing in this stub, whereas in Unity it uploads the pixel data to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            int ch = _format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new MemoryStream();
            for (int y = _h - 1; y >= 0; y--) // PNG rows run top-down
            {
                raw.WriteByte(0);
                for (int x = 0; x < _w; x++) raw.Write(_rgba, (y * _w + x) * 4, ch);
            }
            var zip = new MemoryStream();
            using (var z = new ZLibStream(zip, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, _w); BE(ihdr, 4, _h); ihdr[8] = 8; ihdr[9] = (byte)(ch == 4 ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", zip.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads an 8-bit, non-interlaced PNG (grey, grey+alpha, RGB or RGBA); false for anything else.
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Unity's LoadImage also decodes JPG and paletted PNG, but this stub returns false
                // for them.
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
                int w = 0, h = 0, ch = 0, pos = 8;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = RBE(data, pos); string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (type == "IHDR")
                    {
                        w = RBE(data, pos + 8); h = RBE(data, pos + 12);
                        if (data[pos + 16] != 8 || data[pos + 20] != 0) return false;
                        ch = data[pos + 17] switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                        if (ch == 0) return false;
                    }
                    else if (type == "IDAT") idat.Write(data, pos + 8, len);
                    else if (type == "IEND") break;
                    pos += 12 + len;
                }
                if (w <= 0 || h <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                byte[] r = raw.ToArray();
                int stride = w * ch;
                if (r.Length < (stride + 1) * h) return false;
                var cur = new byte[stride]; var prev = new byte[stride];
                var px = new byte[w * h * 4];
                for (int y = 0; y < h; y++)
                {
                    int f = r[y * (stride + 1)], o = y * (stride + 1) + 1;
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
                        int p = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                        cur[i] = (byte)(r[o + i] + p);
                    }
                    int row = (h - 1 - y) * w * 4;
                    for (int x = 0; x < w; x++)
                    {
                        int s = x * ch, d = row + x * 4;
                        if (ch <= 2) { px[d] = px[d + 1] = px[d + 2] = cur[s]; px[d + 3] = ch == 2 ? cur[s + 1] : (byte)255; }
                        else { px[d] = cur[s]; px[d + 1] = cur[s + 1]; px[d + 2] = cur[s + 2]; px[d + 3] = ch == 4 ? cur[s + 3] : (byte)255; }
                    }
                    (cur, prev) = (prev, cur);
                }
                _w = w; _h = h; _rgba = px; _format = TextureFormat.RGBA32;
                return true;
            }
            catch (InvalidDataException) { return false; }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static int RBE(byte[] b, int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];

        static uint[] _crcTable;
        static void Chunk(Stream s, string type, byte[] body)
        {
            if (_crcTable == null)
            {
                _crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    _crcTable[n] = c;
                }
            }
            var head = new byte[8];
            BE(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = _crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte x in body) crc = _crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            BE(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(head); s.Write(body); s.Write(tail);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are all ignored, so the returned sprite keeps no link to its
        /// texture, unlike a Unity sprite built from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "" };
    }

    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        internal Renderer _instanceOf; // the renderer this instance was made for

        internal Material() { }
        internal Material(Material source)
        {
            name = source.name;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
            mainTexture = source.mainTexture;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> _floats = new Dictionary<string, float>();
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] _materials;
        [SerializeField] bool _enabled = true;
        [SerializeField] int _sortingLayerID, _sortingOrder;
        MaterialPropertyBlock _block;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public int sortingLayerID { get => _sortingLayerID; set => _sortingLayerID = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }

        // Reading material(s) gives this renderer its own copies, as Unity does.
        public Material material => Instanced()[0];
        public Material[] materials => (Material[])Instanced().Clone();

        Material[] Instanced()
        {
            if (_materials == null || _materials.Length == 0) _materials = new[] { new Material { name = "Default-Material" } };
            for (int i = 0; i < _materials.Length; i++)
            {
                var m = _materials[i];
                if (m == null || m._instanceOf == this) continue;
                _materials[i] = new Material(m) { name = m.name + " (Instance)", _instanceOf = this };
            }
            return _materials;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest._colors = _block == null ? new Dictionary<string, Color>() : new Dictionary<string, Color>(_block._colors);
            dest._floats = _block == null ? new Dictionary<string, float>() : new Dictionary<string, float>(_block._floats);
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block = new MaterialPropertyBlock();
            if (properties == null) return;
            _block._colors = new Dictionary<string, Color>(properties._colors);
            _block._floats = new Dictionary<string, float>(properties._floats);
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color _color = Color.white;
        public Color color { get => _color; set => _color = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Transform[] _bones;
        [SerializeField] Transform _rootBone;
        [SerializeField] bool _updateWhenOffscreen;
        public Transform[] bones { get => _bones; set => _bones = value; }
        public Transform rootBone { get => _rootBone; set => _rootBone = value; }
        public bool updateWhenOffscreen { get => _updateWhenOffscreen; set => _updateWhenOffscreen = value; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [SerializeField] float _startRotationMultiplier = 1f;
        /// <summary>
        /// Play and Stop do nothing in this stub, whereas in Unity they start and stop emitting
        /// particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public MainModule main => new MainModule(this);

        // Like Unity's module: a struct whose properties write through to the system.
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float startRotationMultiplier { get => _ps._startRotationMultiplier; set => _ps._startRotationMultiplier = value; }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float _orthographicSize = 5f;
        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // Unity's Camera.main returns null when no enabled camera is tagged MainCamera,
                // but this stub falls back to the first enabled camera.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> _named = new Dictionary<string, string>
        {
            ["red"] = "FF0000", ["cyan"] = "00FFFF", ["blue"] = "0000FF", ["darkblue"] = "0000A0", ["lightblue"] = "ADD8E6",
            ["purple"] = "800080", ["yellow"] = "FFFF00", ["lime"] = "00FF00", ["fuchsia"] = "FF00FF", ["white"] = "FFFFFF",
            ["silver"] = "C0C0C0", ["grey"] = "808080", ["gray"] = "808080", ["black"] = "000000", ["orange"] = "FFA500",
            ["brown"] = "A52A2A", ["maroon"] = "800000", ["green"] = "008000", ["olive"] = "808000", ["navy"] = "000080",
            ["teal"] = "008080", ["aqua"] = "00FFFF", ["magenta"] = "FF00FF",
        };

        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a named colour.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 0);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] == '#') hex = htmlString.Substring(1);
            else if (!_named.TryGetValue(htmlString.ToLowerInvariant(), out hex)) return false;
            if (hex.Length == 3 || hex.Length == 4)
            {
                var e = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++) e[2 * i] = e[2 * i + 1] = hex[i];
                hex = new string(e);
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 6) v = v << 8 | 0xFF;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }
}
