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

    /// <summary>
    /// Any failure to parse or start the view intent is swallowed, so callers get no signal.
    /// </summary>
    public void Launch(string uri)
    {
      try
      {
        var urid = Android.Net.Uri.Parse(uri);
        Intent intent = new Intent(Intent.ActionView, urid);
        CrossCurrentActivity.Current.Activity.StartActivity(intent);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
