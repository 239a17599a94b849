// Stand-in for UnityEngine's WWW (engine, not rebuilt): reads a file:// URL at once; a PNG gives a blank texture of its size.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_bytes = new byte[0];
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public Texture2D texture => MakeTexture();
        public Texture2D textureNonReadable => MakeTexture();
        Texture2D MakeTexture()
        {
            var tex = new Texture2D(8, 8);
            tex.Load(m_bytes);
            tex.name = Path.GetFileNameWithoutExtension(url);
            return tex;
        }
        public void Dispose() { }
    }
}
