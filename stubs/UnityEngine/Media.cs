// Stand-in for the Unity engine, so that the game's scripts run outside it: reading files and the
// media made from them. No rendering, no sound output, no image decoding beyond a PNG's header.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Reads the whole file at once, so it is done as soon as it is made, and holds nothing to
    /// release.
    /// </summary>
    public class WWW : IDisposable
    {
        /// <summary>
        /// The file that each byte array came from, so that a texture made from it is named after it.
        /// </summary>
        internal static readonly ConditionalWeakTable<byte[], string> s_sources = new ConditionalWeakTable<byte[], string>();

        public WWW(string url)
        {
            if (File.Exists(url))
            {
                bytes = File.ReadAllBytes(url);
                s_sources.AddOrUpdate(bytes, Path.GetFileName(url));
            }
            else
            {
                bytes = new byte[0];
                error = "File not found: " + url;
            }
        }

        public byte[] bytes { get; }
        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return new AudioClip();
        }

        public void Dispose()
        {
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public static class ImageConversion
    {
        private static readonly byte[] PNG_SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// Takes the size from a PNG's header; anything else is refused.
        /// </summary>
        public static bool LoadImage(this Texture2D texture, byte[] data)
        {
            if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(PNG_SIGNATURE))
                return false;
            texture.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            texture.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            WWW.s_sources.TryGetValue(data, out string source);
            texture.name = source ?? "";
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>
        /// With no sound output, a clip counts as playing from Play on.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }
    }
}
