// Stands in for Unity's rendering and particle types (CanvasGroup, Renderer, SpriteRenderer, Sprite, Material, Shader, textures, GUI, ParticleSystem).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            // IDs count up from 1 in order of first request, so they differ from Unity's; like
            // Unity's, they hold only for this run.
            if (!_ids.TryGetValue(name, out int id))
                _ids[name] = id = _ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private Dictionary<int, float> _floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 = 3 }

    public class RenderTexture : Texture { }

    public class Texture2D : Texture
    {
        private readonly int _width, _height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mip chain are ignored; EncodeToPNG always writes 8-bit RGB.
            _width = Math.Max(1, width);
            _height = Math.Max(1, height);
        }

        /// <summary>
        /// Copies nothing, so encoded pixels stay black; Unity reads from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        // A real PNG of the texture's size; the pixels are black (nothing is drawn here).
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)_width);
            WriteBigEndian(header, 4, (uint)_height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + _width * 3];
                for (int y = 0; y < _height; y++)
                    zlib.Write(row);
            }
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteBigEndian(chunk, 8 + data.Length, ~crc);
            png.Write(chunk);
        }
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        private Material _material;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material material => _material ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
        public Vector2 size = new Vector2(1, 1);
    }

    // Plays nothing: it holds whether it is playing; a system plays until stopped.
    public class ParticleSystem : Component
    {
        private bool _isPlaying;

        public bool isPlaying => _isPlaying;

        public void Play()
        {
            foreach (ParticleSystem system in _go.GetComponentsInChildren<ParticleSystem>())
                system._isPlaying = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem system in _go.GetComponentsInChildren<ParticleSystem>())
                system._isPlaying = false;
        }

        public void Clear() { }

        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}
