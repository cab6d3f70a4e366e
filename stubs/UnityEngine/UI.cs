// Stand-in for the Unity engine's UI, events, TextMeshPro and web requests, with only the members
// that the game's scripts call. It leaves out rendering and layout: a text or a button's colour is
// only kept for the host to show. A web request is a real HTTP GET, made at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public Image image => GetComponent<Image>();
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public enum ContentType { Standard, Alphanumeric }
        public ContentType contentType;
        string value = "";

        // With Alphanumeric, a text that is set keeps only its letters and digits.
        public string text
        {
            get => value;
            set => this.value = contentType == ContentType.Alphanumeric ? string.Concat((value ?? "").Where(char.IsAsciiLetterOrDigit)) : value ?? "";
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        // The response is read and released in SendWebRequest, so nothing is left to release here.
        public void Dispose() { }

        // The setting WEB_ORIGIN (e.g. http://127.0.0.1:5055) sends the request there, keeping the URL's path and query.
        public AsyncOperation SendWebRequest()
        {
            var uri = new Uri(url);
            var origin = Environment.GetEnvironmentVariable("WEB_ORIGIN");
            if (!string.IsNullOrEmpty(origin)) uri = new Uri(new Uri(origin), uri.PathAndQuery);
            try
            {
                using var response = client.GetAsync(uri).GetAwaiter().GetResult();
                isHttpError = (int)response.StatusCode >= 400;
                downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                isNetworkError = true;
            }
            return new AsyncOperation();
        }
    }
}
