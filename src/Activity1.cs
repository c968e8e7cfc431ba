/*
 * Runs the game inside a single landscape Android activity. OnCreate builds the game, shows its
 * view and starts its loop, then records the activity with the current-activity plugin. Results
 * coming back from other activities are handed on to the in-app billing plugin.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Microsoft.Xna.Framework;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;

namespace InfinityWarclicker
{
  [Activity(
    Label = "InfinityWarclicker",
    MainLauncher = true,
    Icon = "@drawable/icon",
    Theme = "@style/Theme.Splash",
    AlwaysRetainTaskState = true,
    LaunchMode = LaunchMode.SingleInstance,
    ScreenOrientation = ScreenOrientation.Landscape,
    ConfigurationChanges = ConfigChanges.Keyboard |
                          ConfigChanges.KeyboardHidden |
                          ConfigChanges.ScreenLayout |
                          ConfigChanges.Orientation |
                          ConfigChanges.ScreenSize)]
  public class Activity1 :
    AndroidGameActivity
  {
    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate (bundle);

      var game = new MainGame();
      // The Android view the game renders into is looked up from the game's services and set as
      // the activity's content before Run starts the loop.
      SetContentView ((View)game.Services.GetService (typeof (View)));
      game.Run ();

      // UriLauncher later reads CrossCurrentActivity.Current.Activity to start intents, so it
      // depends on this assignment.
      CrossCurrentActivity.Current.Activity = this;
    }

    protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
    {
      base.OnActivityResult (requestCode, resultCode, data);
      // Passes every result on unfiltered, so the billing plugin receives the results of requests
      // it issued.
      InAppBillingImplementation.HandleActivityResult (requestCode, resultCode, data);
    }
  }
}
