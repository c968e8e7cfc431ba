// Stand-in for MonoGame's Android activity and the static Game.Activity that MonoGame's Android
// Game has and its desktop Game lacks.
using Android.App;
using Android.OS;

namespace Microsoft.Xna.Framework
{
  public class AndroidGameActivity : Activity
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      Game.Activity = this;
    }
  }

  public static class AndroidGameExtensions
  {
    private static AndroidGameActivity _activity;

    extension(Game)
    {
      /// <summary>
      /// The activity that hosts the game.
      /// </summary>
      public static AndroidGameActivity Activity
      {
        get { return _activity; }
        set { _activity = value; }
      }
    }
  }
}
