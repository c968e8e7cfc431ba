// Stand-in for the Android host's launch: Android creates the launcher activity and calls its
// OnCreate with no saved state.
namespace InfinityWarclicker
{
  public static class AndroidHost
  {
    public static void Main()
    {
      new Activity1().PerformCreate(null);
    }
  }
}
