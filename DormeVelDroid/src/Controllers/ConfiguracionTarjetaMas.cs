/*
 * Fragment whose view is only the inflated ConfiguracionTarjetaMas layout, with no further logic.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using ZXing.PDF417.Internal;

namespace DormeVel.Droid.Controllers
{
	public class ConfiguracionTarjetaMas : Fragment
	{
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			return inflater.Inflate(Resource.Layout.ConfiguracionTarjetaMas, container, false);
		}
    }
}
