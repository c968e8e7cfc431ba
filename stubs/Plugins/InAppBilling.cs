// Stand-in for the in-app billing plugin (Plugin.InAppBilling). No store is here: it takes the
// activity result and changes nothing, so nothing is ever paid for.
using Android.App;
using Android.Content;

namespace Plugin.InAppBilling
{
  public class InAppBillingImplementation
  {
    public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
    {
    }
  }
}
