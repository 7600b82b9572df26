/*
 * Maps server and client failures to localized user messages and recovery steps, clears the
 * external cache, downloads and opens PDF files, and ends the login session. HandleAppException
 * picks a branch from the exception's HTTP status text and description. Its dialogs and timeout
 * branch call Logout before starting a login activity or browser view. DownloadAndOpenPdf reports
 * its own failures through that handler or through toasts. Shared state is the static Translate
 * instance, the global Session and the web view's cookie store, which Logout clears only when the
 * session is not marked to be preserved.
 */
using System;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Java.IO;
using JavaException = Java.Lang.Exception;
using Android.Webkit;
using Android.Content;
using Android.Net;
using RenvaZo.Core.Util;
using Constants = RenvaZo.Core.Util.Constants;
using RenvaZo.Android.Login;
using Android.Support.V7.App;
using AlertDialog = Android.App.AlertDialog;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace RenvaZo.Android.CorePlatform
{
    class Util : AppCompatActivity
    {
        /// <summary>
        /// One Translate instance shared by all static methods; every user-facing text below is
        /// looked up through it by key.
        /// </summary>
        readonly static Translate Trans = new Translate();

        /// <summary>
        /// Copies the localized message status labels into the shared Constants fields, so code
        /// that reads those fields shows them in the current language.
        /// </summary>
        public static void SetLanguage()
        {
            Constants.Sent = Trans.GetString("Message_Status_Sent");
            Constants.SentCorres = Trans.GetString("Message_Status_SentCorres");
            Constants.Unread = Trans.GetString("Message_Status_Unread");
            Constants.Read = Trans.GetString("Message_Status_Read");
        }

        /// <summary>
        /// Branches are checked in this order: Unauthorized, InternalServerError, Forbidden, then
        /// everything else, each compared as an exact status string. The activity serves only as
        /// the dialog owner and is finished when the user cancels a dialog; toasts and new
        /// activities use the application context.
        /// </summary>
        public static void HandleAppException(AppException appException, Activity activity)
        {
            string msg = string.Empty;
            if (appException.HttpStatusCode == "Unauthorized")
            {
                if (appException.Description != null)
                {
                    // When GetAutLevel returns entries, a level dialog is shown; otherwise the
                    // description is matched against known phrases, and an Unauthorized
                    // description matching none of them shows no message.
                    var levels = Core.Util.Util.GetAutLevel(appException.Description);
                    if (levels.Count > 0)
                    {
                        string reqLevelReadable = "";
                        // Level '2' gets the same label as '3' and is raised to '3', so a required
                        // level of 2 asks the login screen for level 3. Levels '3' and '4' pass
                        // through unchanged; any other character leaves the label empty in the
                        // formatted message.
                        switch (levels["required"])
                        {
                            case '2':
                                reqLevelReadable = "MinID";
                                levels["required"] = '3';
                                break;
                            case '3':
                                reqLevelReadable = "MinID";
                                break;
                            case '4':
                                reqLevelReadable = "BankID";
                                break;
                        }
                        msg = string.Format(Trans.GetString("Error_InsufficientAuthorization"), reqLevelReadable);
                        var builder = new AlertDialog.Builder(activity);
                        builder.SetMessage(msg);
                        // The delegate captures levels, so the possibly raised value is what
                        // reaches the login activity as the RequiredAuthLevel extra. Logout runs
                        // first, so unless the session is preserved the new login starts without
                        // the old cookies.
                        builder.SetPositiveButton("OK", delegate
                        {
                            Logout();
                            Intent reAuth = new Intent().SetClass(Application.Context, typeof(LoginWebViewActivity));
                            // NewTask is needed because the activity is started from the
                            // application context rather than from an activity; ClearTop drops
                            // activities above an existing login screen.
                            reAuth.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            reAuth.PutExtra("RequiredAuthLevel", levels["required"].ToString());
                            Application.Context.StartActivity(reAuth);
                        });
                        builder.SetNegativeButton(Trans.GetString("Misc_Cancel"), delegate
                        {
                            activity.Finish();
                        });
                        builder.Show();
                    }
                    else if (appException.Description.ToLower().Contains("submission via telnezo api is not enabled for this service"))
                    {
                        msg = appException.Description;
                        Toast.MakeText(Application.Context, msg, ToastLength.Long).Show();
                    }
                    else if (appException.Description.ToLower().Contains("unable to retrieve pdf for this message"))
                    {
                        msg = Trans.GetString("Error_PrintError");
                        Toast.MakeText(Application.Context, msg, ToastLength.Long).Show();
                    }
                }
                else
                {
                    Toast.MakeText(Application.Context, Trans.GetString("Error_GeneralError"), ToastLength.Long).Show();
                }
            }
            else if (appException.HttpStatusCode == "InternalServerError")
            {
                // A null description skips the PDF check and a null response skips the login
                // check, so either case can fall through to the generic server error.
                if (appException.Description != null && appException.Description.ToLower().Contains("unable to retrieve pdf"))
                {
                    msg = Trans.GetString("Error_PrintError");
                }
                else if (appException.Response != null && appException.Response.Contains("login"))
                {
                    msg = Trans.GetString("Error_TimedOut");
                    Logout();
                    Intent login = new Intent(Application.Context, typeof(LoginActivity));
                    login.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    Application.Context.StartActivity(login);
                }
                else
                {
                    msg = Trans.GetString("Error_MessageInternalServerError");
                }
                Toast.MakeText(Application.Context, msg, ToastLength.Long).Show();
            }
            else if (appException.HttpStatusCode == "Forbidden")
            {
                // Confirming logs out and opens the consent settings page in a browser through
                // ActionView; cancelling finishes the activity.
                msg = Trans.GetString("Error_MissingConsent");
                var builder = new AlertDialog.Builder(activity);
                builder.SetMessage(msg);
                builder.SetPositiveButton("OK", delegate
                {
                    Logout();
                    Intent login = new Intent(Intent.ActionView, Uri.Parse("https://www.portal.example/Pages/Profile/MySettingsPerConsent.aspx?Mode=Professional"));
                    login.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    Application.Context.StartActivity(login);
                });
                builder.SetNegativeButton(Trans.GetString("Misc_Cancel"), delegate
                {
                    activity.Finish();
                });
                builder.Show();
            }
            else
            {
                // Client-side failures are told apart by exact description text; each branch logs
                // the exception message before the toast is shown.
                if (appException.Description == "PrintError")
                {
                    msg = Trans.GetString("Error_PrintError");
                    Logger.Logg("Failed to process the attachment on the client: " + appException.Message);
                }
                else if (appException.Description == "En nettverksfeil oppstod, prøv igjen")
                {
                    Logger.Logg("The connection failed on the client side: " + appException.Message);
                    msg = Trans.GetString("Error_NoConnection");
                }
                else
                {
                    Logger.Logg("Something went wrong on the cient side: " + appException.Message);
                    msg = Trans.GetString("Error_GeneralError");
                }

                Toast.MakeText(Application.Context, msg, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Java exceptions from the file operations are printed and swallowed, so cache trimming
        /// does not pass them to the caller.
        /// </summary>
        public static void TrimCache(Context context)
        {
            try
            {
                File dir = Application.Context.ExternalCacheDir;
                if (dir != null && dir.IsDirectory)
                {
                    DeleteDirectory(dir);
                }
            }
            catch (JavaException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Recursive depth-first delete: children in listing order first, stopping at the first
        /// failure, then the entry itself; plain files skip the loop and go straight to the final
        /// Delete. Returns false on null or when any delete fails, and entries removed before a
        /// failure stay deleted. Example: dir holding a.pdf and sub/b.pdf deletes b.pdf before sub,
        /// a.pdf in listing order relative to sub, then dir.
        /// </summary>
        public static bool DeleteDirectory(File directory)
        {
            if (directory != null && directory.IsDirectory)
            {
                String[] children = directory.List();
                for (int i = 0; i < children.Length; i++)
                {
                    bool success = DeleteDirectory(new File(directory, children[i]));
                    if (!success)
                    {
                        return false;
                    }
                }
            }

            return directory != null && directory.Delete(); // The directory is now empty so delete it
        }

        public async static void DownloadAndOpenPdf(Activity activity, string url, string name = "")
        {
            ProgressDialog progress = null;
            string path = Application.Context.ExternalCacheDir.Path;
            // The file is named from the current message's id plus the optional suffix and ".pdf"
            // inside the external cache directory. Example: id 123 with name "_r" gives 123_r.pdf.
            string filePath = System.IO.Path.Combine(path, Session.sess.Mmb.CurrentMessage.MessageId + name + ".pdf");

            try
            {
                progress = new ProgressDialog(activity);
                progress.SetMessage(Trans.GetString("Misc_Downloading"));
                progress.Show();
                using WebClient webClient = new WebClient();
                // The cookie for the URL is copied from the web view's cookie store so the
                // download runs in the same logged-in session as the web pages.
                webClient.Headers.Add("Cookie", CookieManager.Instance.GetCookie(url));
                webClient.Headers.Add("Api-Key", "YOUR_API_KEY");
                // The blocking DownloadFile runs on a pool thread; after the await the method
                // continues on the captured context, where the dialog and StartActivity are used.
                await Task.Run(() =>
                {
                    webClient.DownloadFile(url, filePath);
                });

                // The viewer gets a file URI to the downloaded file with the PDF MIME type; a
                // JavaException thrown from here, such as when no app handles the intent, ends in
                // the print error toast.
                var file = new Java.IO.File(filePath);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(Uri.FromFile(file), "application/pdf");
                activity.StartActivity(intent);
            }
            catch (AppException e)
            {
                HandleAppException(e, activity);
            }
            catch (WebException e)
            {
                // WebException status names are matched as substrings; other statuses end without
                // any message to the user. .NET reports a refused connection as UnknownError, with
                // HttpRequestError.ConnectionError inside.
                if (e.Status.ToString().Contains("Protocol"))
                {
                    Toast.MakeText(Application.Context, Trans.GetString("Error_PrintError"), ToastLength.Long).Show();
                }
                if (e.Status.ToString().Contains("ConnectFailure") || (e.InnerException as HttpRequestException)?.HttpRequestError == HttpRequestError.ConnectionError)
                {
                    Toast.MakeText(Application.Context, Trans.GetString("Error_NoConnection"), ToastLength.Long).Show();
                }
            }
            catch (JavaException)
            {
                Toast.MakeText(Application.Context, Trans.GetString("Error_PrintError"), ToastLength.Long).Show();
            }
            finally
            {
                // Runs on every exit path, including errors; progress stays null only if creating
                // the dialog threw.
                if (progress != null)
                {
                    progress.Dismiss();
                }
            }
        }

        /// <summary>
        /// Does nothing when PreserveSession is set; otherwise both cookie stores are cleared
        /// before the session object logs out.
        /// </summary>
        internal static void Logout()
        {
            if (!Session.sess.PreserveSession) 
            {
                CookieManager.Instance.RemoveAllCookie();
                CookieHelper.Instance.ClearCookies();
                Session.sess.Logout(); 
            }
        }

    }
}
