// The Android host's part: starts the launcher activity, as the phone's launcher does.
using Android.App;
using Android.Content;
using RenvaZo.Android.Login;

Application.Context.StartActivity(new Intent(Application.Context, typeof(LoginActivity)));
