// Stands in for the Android host: Android.Webkit over System.Net's cookie jar and HTTP client.
using System;
using System.Net;
using System.Net.Http;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public class CookieManager
    {
        public static CookieManager Instance { get; } = new CookieManager();

        internal CookieContainer Jar { get; private set; } = new CookieContainer();

        public void SetCookie(string url, string value)
        {
            Jar.SetCookies(new Uri(url), value);
        }

        /// <summary>The cookies for the url's host as "name=value; ...", or null when none.</summary>
        public string GetCookie(string url)
        {
            var cookies = Jar.GetCookieHeader(new Uri(url));
            return cookies == "" ? null : cookies;
        }

        public void RemoveAllCookie()
        {
            Jar = new CookieContainer();
        }
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : View
    {
        private WebViewClient _client;

        public WebView(Context context) : base(context)
        {
        }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Fetches the page, following redirects and keeping the cookies they set, then tells the
        /// client it finished, as a WebView does even when the load fails.
        /// </summary>
        public void LoadUrl(string url)
        {
            Host.Show("web: " + url);
            try
            {
                using var http = new HttpClient(new HttpClientHandler { CookieContainer = CookieManager.Instance.Jar });
                using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
                url = response.RequestMessage.RequestUri.ToString();
            }
            catch (Exception e)
            {
                Host.Show("web: failed: " + e.Message);
            }
            _client?.OnPageFinished(this, url);
        }
    }
}
