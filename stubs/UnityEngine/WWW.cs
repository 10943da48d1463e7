// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. Only what the game's code calls.
// A file:// URL reads that file; http:// and https:// make a real request on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        /// <summary>The fields url-encoded, as a form posts them.</summary>
        internal byte[] Encode()
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in fields)
            {
                if (builder.Length > 0)
                    builder.Append('&');
                builder.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
            }
            return Encoding.UTF8.GetBytes(builder.ToString());
        }
    }

    /// <summary>Fetches a URL in the background; isDone turns true when the bytes or the error are in.
    /// A coroutine that yields it resumes once it is done.</summary>
    public class WWW : IDisposable
    {
        private readonly object sync = new object();
        private byte[] result;
        private string failure;
        private bool done;
        private Texture2D decodedTexture;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            threadPriority = ThreadPriority.Normal;
            byte[] postData = form == null ? null : form.Encode();
            Thread worker = new Thread(() => Fetch(url, postData));
            worker.IsBackground = true;
            worker.Start();
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }

        public bool isDone { get { lock (sync) return done; } }

        /// <summary>Null while loading and on success, otherwise what went wrong.</summary>
        public string error { get { lock (sync) return failure; } }

        public byte[] bytes { get { lock (sync) return result ?? new byte[0]; } }

        public string text
        {
            get
            {
                byte[] data = bytes;
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        /// <summary>The PNG that was fetched, with its size and pixels; null if the bytes are not a PNG.</summary>
        public Texture2D texture
        {
            get
            {
                if (decodedTexture == null)
                    decodedTexture = Texture2D.FromPng(bytes);
                return decodedTexture;
            }
        }

        /// <summary>The fetched sound. The stand-in decodes no audio, so the clip is silent and has no length.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip(); }

        public void Dispose() { }

        private void Fetch(string address, byte[] postData)
        {
            byte[] data = null;
            string problem = null;
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                    data = File.ReadAllBytes(uri.LocalPath);
                else
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    if (postData != null)
                    {
                        request.Method = "POST";
                        request.ContentType = "application/x-www-form-urlencoded";
                        request.ContentLength = postData.Length;
                        using (Stream body = request.GetRequestStream())
                            body.Write(postData, 0, postData.Length);
                    }
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (MemoryStream copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        data = copy.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                problem = ex.Message;
                if (string.IsNullOrEmpty(problem))
                    problem = ex.GetType().Name;
            }
            lock (sync)
            {
                result = data;
                failure = problem;
                done = true;
            }
        }
    }
}
