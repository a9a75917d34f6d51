using Android.App;
using Android.OS;

namespace DormeVel.Droid.Controllers
{
    /// <summary>
    /// Policy lookup: the stored policies list with the "detalle" action, so tapping one opens
    /// InformacionConsultaPolizaDetalles with its detail and the policy.
    /// </summary>
    [Activity(Label = " ", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InformacionConsultaPoliza : PolizaLista
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Intent.PutExtra("accion", "detalle");
            base.OnCreate(savedInstanceState);
        }
    }
}
