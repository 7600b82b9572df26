/*
 * Drives the app through the Android stubs and checks what they record in Host: started intents,
 * created and finished activities, and the last toast and dialog. The constructor resets all the
 * static state the tests touch: the session in English, the Host lists, a fresh cache folder and
 * both cookie stores. It also points the portal at a closed local port, so a stray portal call
 * fails at once instead of reaching a real server. Tests that need a portal start a small
 * HttpListener through Serve and read back the requests it logged. Because the stub's
 * StartActivity runs OnCreate before returning, asserts can follow it directly; only the PDF
 * download has to be waited on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Webkit;
using Android.Widget;
using RenvaZo.Android.Login;
using RenvaZo.Core.Models;
using RenvaZo.Core.Util;
using Xunit;
using AppUtil = RenvaZo.Android.CorePlatform.Util;
using File = Java.IO.File;

namespace RenvaZo.Tests
{
    public class AppTests
    {
        /// <summary>
        /// A bare stub Activity that is never started through Host; it appears in Host only when
        /// the code under test calls Finish on it.
        /// </summary>
        private readonly Activity _activity = new Activity();

        public AppTests()
        {
            // English culture makes the expected toast and dialog texts the English resource
            // strings, since Translate reads the culture from this session.
            Session.sess = new Session { CurrentCulture = "en" };
            Host.Started.Clear();
            Host.Activities.Clear();
            Host.Finished.Clear();
            Host.LastToast = null;
            // A unique folder per test keeps the cache tests from seeing files left by other
            // tests.
            Host.CacheDir = Path.Combine(Path.GetTempPath(), "renvazo-test-" + Guid.NewGuid());
            CookieManager.Instance.RemoveAllCookie();
            CookieHelper.Instance.ClearCookies();
            Constants.PortalAddress = ClosedPort();
        }

        private static string ClosedPort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped right away, so
            // connecting to the address is refused until something listens there.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Serves on 127.0.0.1 and records each request's path and cookies.</summary>
        private static string Serve(List<string> requests, Action<HttpListenerContext> handle)
        {
            // A port from ClosedPort is free, so the HttpListener can take it.
            var address = ClosedPort();
            var listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            // Requests are handled one at a time on a background thread, so the list fills in
            // arrival order.
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    // Path with query, a space, then the Cookie header. With no cookie the entry
                    // ends in a bare space, as in "/login?level=3 ".
                    requests.Add(context.Request.RawUrl + " " + context.Request.Headers["Cookie"]);
                    handle(context);
                    // Closing sends the response with whatever status, header or redirect the
                    // handler set.
                    context.Response.Close();
                }
            });
            return address;
        }

        [Fact]
        public void StartShowsLoginScreenAndButtonOpensSignIn()
        {
            // The stub creates LoginActivity and runs its OnCreate at once, so Host.Activities[0]
            // already holds its layout on the next line.
            Application.Context.StartActivity(new Intent(Application.Context, typeof(LoginActivity)));

            var layout = (LinearLayout)Host.Activities[0].ContentView;
            // Children are in the order LoginActivity adds them: the info text at 0, the button at
            // 1.
            Assert.StartsWith("Sign in to read", ((TextView)layout.GetChildAt(0)).Text);
            var button = (Button)layout.GetChildAt(1);
            Assert.Equal("Log in", button.Text);
            // The click starts LoginWebViewActivity; its load of the closed-port portal fails, but
            // the activity is still created as the second one.
            button.PerformClick();
            Assert.IsType<LoginWebViewActivity>(Host.Activities[1]);
        }

        [Fact]
        public void SignInLoadsLevelAndKeepsCookies()
        {
            var requests = new List<string>();
            Constants.PortalAddress = Serve(requests, context =>
            {
                // Every response sets sid=abc, so a request made after the first one carries it.
                context.Response.Headers.Add("Set-Cookie", "sid=abc; Path=/");
                if (context.Request.Url.AbsolutePath == "/login")
                {
                    // The WebView stub follows this redirect and keeps the first response's
                    // cookie. OnPageFinished then reads the cookies for the final /home url.
                    context.Response.Redirect("/home");
                }
            });

            Application.Context.StartActivity(new Intent(Application.Context, typeof(LoginWebViewActivity)).PutExtra("RequiredAuthLevel", "3"));

            // The first request has no cookie yet, hence its trailing space; the redirected one
            // carries sid=abc.
            Assert.Equal(new[] { "/login?level=3 ", "/home sid=abc" }, requests);
            Assert.Equal("sid=abc;", CookieHelper.Instance.GetAllCookies());
        }

        [Fact]
        public void CookieHelperRules()
        {
            var cookies = CookieHelper.Instance;
            // Null is accepted and adds nothing.
            cookies.UpdateCookie(null);
            // The entry "=z" has an empty name and is dropped, and "HttpOnly" has no "=" and is
            // dropped. "t=x=y" splits at its first "=", keeping the value "x=y".
            cookies.UpdateCookie("=z;a=1; HttpOnly; t=x=y");
            // Names match without case, so "A=2" updates the existing entry, which keeps its name
            // "a" and takes the value 2.
            cookies.UpdateCookie("A=2");

            Assert.Equal("a=2;t=x=y;", cookies.GetAllCookies());
            Assert.Equal("2", cookies.GetCookie("A"));
            Assert.True(cookies.ContainsCookie("T"));
            Assert.False(cookies.ContainsCookie("HttpOnly"));
            // Unlike GetCookie and ContainsCookie, the prefix search is case-sensitive: "T" finds
            // nothing, while "t" finds t with value "x=y".
            Assert.False(cookies.ContainsCookieNameStartingWith("T", out _));
            Assert.True(cookies.ContainsCookieNameStartingWith("t", out var cookie));
            Assert.Equal("x=y", cookie.Value);

            // After clearing, GetAllCookies gives an empty string, not null, and GetCookie gives
            // null.
            cookies.ClearCookies();
            Assert.Equal("", cookies.GetAllCookies());
            Assert.Null(cookies.GetCookie("a"));
        }

        [Fact]
        public void SetLanguageFillsStatusTexts()
        {
            // nn-NO selects the nn-NO resource file beside Strings.
            Session.sess.CurrentCulture = "nn-NO";
            AppUtil.SetLanguage();
            Assert.Equal(new[] { "Sendt", "Sendt korrespondanse", "Ulesen", "Lesen" }, new[] { Constants.Sent, Constants.SentCorres, Constants.Unread, Constants.Read });
        }

        /// <summary>
        /// Builds an AppException the way a REST call fills it in.
        /// </summary>
        private static AppException Error(string status, string description, string response = null)
        {
            return new AppException("failed") { HttpStatusCode = status, Description = description, Response = response };
        }

        /// <summary>
        /// Each row gives a status and a description in and the expected toast out. A description
        /// naming the PDF, or PrintError, gives the PDF toast. The network-error text under
        /// NotFound gives the no-connection toast. An unmatched Unauthorized description is shown
        /// as it is, while null or an unmatched NotFound falls back to the generic text.
        /// </summary>
        [Theory]
        [InlineData("Unauthorized", "Submission via TelneZo API is not enabled for this service", "Submission via TelneZo API is not enabled for this service")]
        [InlineData("Unauthorized", "Unable to retrieve PDF for this message", "The PDF could not be shown.")]
        [InlineData("Unauthorized", null, "Something went wrong.")]
        [InlineData("InternalServerError", "Unable to retrieve PDF", "The PDF could not be shown.")]
        [InlineData("InternalServerError", null, "The message could not be fetched.")]
        [InlineData("NotFound", "PrintError", "The PDF could not be shown.")]
        [InlineData("NotFound", "En nettverksfeil oppstod, prøv igjen", "No connection. Try again.")]
        [InlineData("NotFound", "Other", "Something went wrong.")]
        public void AppExceptionToasts(string status, string description, string toast)
        {
            AppUtil.HandleAppException(Error(status, description), _activity);
            Assert.Equal(toast, Host.LastToast);
        }

        [Fact]
        public void UnauthorizedDialogSignsInAgainOrFinishes()
        {
            CookieHelper.Instance.UpdateCookie("sid=1");
            // Required level 2 gives the MinID message, yet the sign-in that the positive button
            // starts carries level 3, as the asserts below check.
            AppUtil.HandleAppException(Error("Unauthorized", "Required authentication level: 2, current level: 1"), _activity);
            var dialog = Host.LastDialog;
            Assert.Equal("You must log in with MinID to do this.", dialog.Message);

            // The positive button clears CookieHelper and then starts LoginWebViewActivity with
            // the level extra.
            dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            Assert.Equal("", CookieHelper.Instance.GetAllCookies());
            Assert.Equal("3", Host.Started[0].GetStringExtra("RequiredAuthLevel"));
            Assert.IsType<LoginWebViewActivity>(Host.Activities[0]);

            // The negative button finishes the activity passed to HandleAppException.
            dialog.GetButton((int)DialogButtonType.Negative).PerformClick();
            Assert.Equal(new[] { _activity }, Host.Finished);

            // GetAutLevel reads only required '4' here, with no current level; the message then
            // names BankID.
            AppUtil.HandleAppException(Error("Unauthorized", "required level 4"), _activity);
            Assert.Equal("You must log in with BankID to do this.", Host.LastDialog.Message);
        }

        [Fact]
        public void ServerErrorNamingLoginLogsOutToLoginScreen()
        {
            Session.sess.Mmb.CurrentMessage = new Message();
            // A server error whose response links to /login counts as a timed-out session. It
            // gives a toast, the message is dropped from the session, and the login screen is
            // started.
            AppUtil.HandleAppException(Error("InternalServerError", null, "<a href='/login'>"), _activity);
            Assert.Equal("Your session has timed out.", Host.LastToast);
            Assert.Null(Session.sess.Mmb.CurrentMessage);
            Assert.IsType<LoginActivity>(Host.Activities[0]);
        }

        [Fact]
        public void ForbiddenDialogOpensConsentPage()
        {
            // Forbidden with no description gives the consent dialog; its positive button opens a
            // VIEW intent on the consent page.
            AppUtil.HandleAppException(Error("Forbidden", null), _activity);
            Assert.Equal("You must give your consent first.", Host.LastDialog.Message);
            Host.LastDialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            Assert.Equal(Intent.ActionView, Host.Started[0].Action);
            Assert.Contains("MySettingsPerConsent", Host.Started[0].Data.ToString());
        }

        [Fact]
        public void TrimCacheAndDeleteDirectory()
        {
            // A nested folder holding a file checks that TrimCache removes a tree that is not
            // empty, which File.Delete alone refuses.
            Directory.CreateDirectory(Path.Combine(Host.CacheDir, "a", "b"));
            System.IO.File.WriteAllText(Path.Combine(Host.CacheDir, "a", "b", "c.pdf"), "x");
            AppUtil.TrimCache(Application.Context);
            Assert.False(Directory.Exists(Host.CacheDir));

            var plain = Path.GetTempFileName();
            // DeleteDirectory also takes a plain file and deletes it.
            Assert.True(AppUtil.DeleteDirectory(new File(plain)));
            Assert.False(System.IO.File.Exists(plain));
        }

        private void Download(string url)
        {
            // The message id "m1" and the suffix "_a" give the file name m1_a.pdf.
            Session.sess.Mmb.CurrentMessage = new Message { MessageId = "m1" };
            AppUtil.DownloadAndOpenPdf(_activity, url, "_a");
            Assert.Equal("Downloading...", Host.LastDialog.Message);
            // The progress dialog stays up while the download runs elsewhere. SpinUntil waits up
            // to 10 seconds for it to close and gives false on timeout, which fails the assert.
            Assert.True(SpinWait.SpinUntil(() => !Host.LastDialog.IsShowing, 10000));
        }

        [Fact]
        public void DownloadSavesAndOpensPdf()
        {
            var requests = new List<string>();
            var address = Serve(requests, context => context.Response.OutputStream.Write(new byte[] { 37, 80, 68, 70 }));
            // The cookie set in the WebView's store reaches the download request, as the logged
            // "/pdf sid=abc" shows.
            CookieManager.Instance.SetCookie(address, "sid=abc");

            Download(address + "/pdf");

            var path = Path.Combine(Host.CacheDir, "m1_a.pdf");
            Assert.Equal("%PDF", System.IO.File.ReadAllText(path));
            Assert.Equal(new[] { "/pdf sid=abc" }, requests);
            // Compares action, MIME type and file url in one tuple, so a failure shows all three.
            Assert.Equal((Intent.ActionView, "application/pdf", "file://" + path), (Host.Started[0].Action, Host.Started[0].Type, Host.Started[0].Data.ToString()));
        }

        [Fact]
        public void DownloadErrorsGiveToasts()
        {
            // A 404 from the server gives the PDF toast; a refused connection gives the
            // no-connection toast.
            var address = Serve(new List<string>(), context => context.Response.StatusCode = 404);
            Download(address + "/pdf");
            Assert.Equal("The PDF could not be shown.", Host.LastToast);

            Download(ClosedPort() + "/pdf");
            Assert.Equal("No connection. Try again.", Host.LastToast);
        }

        [Fact]
        public void LogoutClearsUnlessPreserved()
        {
            CookieManager.Instance.SetCookie("http://127.0.0.1/", "sid=1");
            CookieHelper.Instance.UpdateCookie("sid=1");
            Session.sess.Mmb.CurrentMessage = new Message();
            // With PreserveSession set, Logout leaves the open message and the WebView cookies as
            // they are.
            Session.sess.PreserveSession = true;
            AppUtil.Logout();
            Assert.NotNull(Session.sess.Mmb.CurrentMessage);
            Assert.Equal("sid=1", CookieManager.Instance.GetCookie("http://127.0.0.1/"));

            // Cleared, Logout drops the message and empties both the WebView cookies and
            // CookieHelper.
            Session.sess.PreserveSession = false;
            AppUtil.Logout();
            Assert.Null(Session.sess.Mmb.CurrentMessage);
            Assert.Null(CookieManager.Instance.GetCookie("http://127.0.0.1/"));
            Assert.Equal("", CookieHelper.Instance.GetAllCookies());
        }
    }
}
