using Android.App;
using Android.OS;
using Android.Webkit;
using RenvaZo.Core.Util;

namespace RenvaZo.Android.Login
{
    /// <summary>
    /// Loads the portal's sign-in page, at the level that the intent's "RequiredAuthLevel" asks
    /// for, and hands the cookies of each page it loads to CookieHelper.
    /// </summary>
    [Activity(Label = "RenvaZo")]
    public class LoginWebViewActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            string level = Intent.GetStringExtra("RequiredAuthLevel");
            string url = Constants.PortalAddress + "/login" + (level != null ? "?level=" + level : "");

            var webView = new WebView(this);
            webView.SetWebViewClient(new CookieWebViewClient());
            SetContentView(webView);
            webView.LoadUrl(url);
        }

        private class CookieWebViewClient : WebViewClient
        {
            public override void OnPageFinished(WebView view, string url)
            {
                CookieHelper.Instance.UpdateCookie(CookieManager.Instance.GetCookie(url));
            }
        }
    }
}
