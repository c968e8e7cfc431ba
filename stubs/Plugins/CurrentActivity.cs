// Stand-in for the CurrentActivity plugin (Plugin.CurrentActivity), which tracks the activity in
// front. Android's lifecycle callbacks set it; here the stand-in Activity's OnCreate does.
using Android.App;

namespace Plugin.CurrentActivity
{
  public class CrossCurrentActivity
  {
    public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

    public Activity Activity { get; set; }
  }
}
