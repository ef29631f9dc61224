// Stand-in for Unity engine: WWW reads local file:// URLs at once (no network); GUI draws labels to the log and GUISkin is a blank asset.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file://")) error = "Network is not available";
                else bytes = File.ReadAllBytes(url.Substring("file://".Length));
            }
            catch (Exception e) { error = e.Message; }
        }
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; }
        public bool isDone => true;
        public override bool keepWaiting => !isDone;
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public void Dispose() { }
    }

    public class GUISkin : Object { }

    public static class GUI
    {
        static string _last;
        // Nothing is drawn; a label that changes is written to the log once.
        public static void Label(Rect position, string text)
        {
            if (text == _last) return;
            _last = text;
            Engine.Log("[GUI] " + text);
        }
    }
}
