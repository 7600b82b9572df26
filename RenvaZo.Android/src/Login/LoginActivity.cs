/*
 * Builds the launch screen in code. It sets the language, reads the info text and the button
 * caption from the view model, and stacks them in a linear layout. The button starts the web
 * sign-in with no auth level extra, so that page's url carries no level.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using RenvaZo.Core.ViewModels;

namespace RenvaZo.Android.Login
{
    /// <summary>
    /// The launcher activity: shows the login screen's labels and a button that opens the web
    /// sign-in.
    /// </summary>
    [Activity(Label = "RenvaZo", MainLauncher = true)]
    public class LoginActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Called before the view model is made; the tests show it filling the status texts in
            // Constants from the session's culture.
            CorePlatform.Util.SetLanguage();
            var viewModel = new LoginControllerViewModel();

            var layout = new LinearLayout(this);
            layout.AddView(new TextView(this) { Text = viewModel.LoginController_Infobox });
            var loginButton = new Button(this) { Text = viewModel.LoginController_Loginbutton };
            loginButton.Click += delegate
            {
                StartActivity(new Intent(this, typeof(LoginWebViewActivity)));
            };
            layout.AddView(loginButton);
            SetContentView(layout);
        }
    }
}
