// Stand-in for UnityEngine.WWW: a file:// address is read from disk when the request is made
// (bytes, text, and a texture read back by Texture2D.LoadImage); there is no network, so any other
// address ends with an error. It is done at once; yielding it waits one frame.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = url.Substring("file://".Length);
                    if (path.StartsWith("//")) path = path.Substring(1);
                    data = File.ReadAllBytes(path);
                }
                else error = "Cannot connect to destination host";
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                error = "Couldn't open file " + url;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public override bool keepWaiting { get { return false; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (data != null) t.LoadImage(data);
                return t;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }

        public void Dispose() { }
    }
}
