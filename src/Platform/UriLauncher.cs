/*
 * Opens a web address in whichever Android app handles view intents, using the activity that
 * Activity1 recorded with the plugin.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Plugin.CurrentActivity;

namespace InfinityWarclicker.Platform
{
  public class UriLauncher
  {
    public UriLauncher()
    {
    }

    public void LaunchAppPage()
    {
      Launch("https://play.google.com/store/apps/details?id=valrivo.InfinityWarclickerGame");
    }

    public void Launch(string uri)
    {
      try
      {
        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
        // Any exception, such as no current activity or no app able to handle the intent, is
        // swallowed, so a launch request never throws.
        CrossCurrentActivity.Current.Activity.StartActivity(intent);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
