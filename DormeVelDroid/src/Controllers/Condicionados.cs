/*
 * Builds a portrait screen with a Livianos section and a Pesados section. Each section has an
 * image button that opens a web page and a button that opens a PDF, and both open inside the
 * PaginaWeb activity. OnCreate styles the toolbar, sizes both sections from the screen height and
 * wires the four click handlers. It then picks the section images from the language id carried by
 * the starting Intent, and the toolbar's up arrow closes the screen.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Core.Content;
using Android;
using AndroidX.Core.App;
using Android.Gms.Tasks;
using Android.Gms.Location;
using Plugin.Connectivity;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.FloatingActionButton;

namespace DormeVel.Droid.Controllers
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Condicionados : AppCompatActivity
    {
        private int idIdioma;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = ResX.RecursosApp.Condicionados;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.general_condicionados);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);

            // The toolbar must be installed as the support action bar before SupportActionBar is
            // used on the next line; the up arrow it enables is handled in OnOptionsItemSelected.
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A missing extra yields 0, which the switch below treats the same as 1.
            idIdioma = Intent.GetIntExtra("idIdioma", 0);

            RelativeLayout rlCondLivianos = (RelativeLayout)FindViewById(Resource.Id.rlCondLivianos);
            ImageButton ibCondLivianos = (ImageButton)FindViewById(Resource.Id.ibCondLivianos);
            Button btnCondLivianos = (Button)FindViewById(Resource.Id.btnCondLivianos);
            RelativeLayout rlCondPesados = (RelativeLayout)FindViewById(Resource.Id.rlCondPesados);
            ImageButton ibCondPesados = (ImageButton)FindViewById(Resource.Id.ibCondPesados);
            Button btnCondPesados = (Button)FindViewById(Resource.Id.btnCondPesados);

            // Each section is 22% of the screen height in pixels; for example, a 2000 px screen
            // gives (int)440.0 = 440.
            var altura = (int)(Resources.DisplayMetrics.HeightPixels * 0.22);
            var parametros = rlCondLivianos.LayoutParameters;
            parametros.Height = altura;
            rlCondLivianos.LayoutParameters = parametros;
            // The same parameter object, taken from the Livianos layout, is given to both layouts,
            // so the Pesados section gets that height along with the Livianos layout's other
            // layout settings.
            rlCondPesados.LayoutParameters = parametros;

            // Every handler builds a PaginaWeb Intent with the extras url and titulo; the image
            // buttons open a web page, the plain buttons open a PDF, and each section's two
            // handlers share one title.
            ibCondLivianos.Click += delegate
            {
                Intent paginaWeb = new Intent(ApplicationContext, typeof(PaginaWeb));
                paginaWeb.PutExtra("url", "https://www.aseguradora.example/condicionados/vehiculos-livianos");
                paginaWeb.PutExtra("titulo", ResX.RecursosApp.CondicionadosLiviano);
                StartActivity(paginaWeb);
            };

            btnCondLivianos.Click += delegate
            {
                Intent paginaWeb = new Intent(ApplicationContext, typeof(PaginaWeb));
                // The PDF address is passed as the url parameter of Google's document viewer, so
                // the PDF is opened through that viewer page rather than loaded directly.
                paginaWeb.PutExtra("url", "https://docs.google.com/gview?embedded=true&url=https://www.aseguradora.example/documentos/CG_Vehiculos_Livianos.pdf");
                paginaWeb.PutExtra("titulo", ResX.RecursosApp.CondicionadosLiviano);
                StartActivity(paginaWeb);
            };

            ibCondPesados.Click += delegate
            {
                Intent paginaWeb = new Intent(ApplicationContext, typeof(PaginaWeb));
                paginaWeb.PutExtra("url", "https://www.aseguradora.example/condicionados/vehiculos-pesados");
                paginaWeb.PutExtra("titulo", ResX.RecursosApp.CondicionadosPesado);
                StartActivity(paginaWeb);
            };

            btnCondPesados.Click += delegate
            {
                Intent paginaWeb = new Intent(ApplicationContext, typeof(PaginaWeb));
                paginaWeb.PutExtra("url", "https://docs.google.com/gview?embedded=true&url=https://www.aseguradora.example/documentos/CG_Vehiculos_Pesados.pdf");
                paginaWeb.PutExtra("titulo", ResX.RecursosApp.CondicionadosPesado);
                StartActivity(paginaWeb);
            };

            // Cases 0 and 1 use the Delca images, cases 2 and 4 use the Ing images, and case 3
            // uses the Por images; any other id matches no case and leaves the buttons as the
            // layout set them.
            switch (idIdioma)
            {
                case 0:
                case 1:
                    ibCondLivianos.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBLivianosDelca, 150, 200));
                    // In cases 0 and 1 the Pesados image is decoded with the arguments 200 and
                    // 150, while the other cases pass 150 and 100.
                    ibCondPesados.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBPesadosDelca, 200, 150));
                    break;
                case 2:
                    ibCondLivianos.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBLivianosIng, 150, 200));
                    ibCondPesados.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBPesadosIng, 150, 100));
                    break;
                case 3:
                    ibCondLivianos.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBLivianosPor, 150, 200));
                    ibCondPesados.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBPesadosPor, 150, 100));
                    break;
                case 4:
                    ibCondLivianos.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBLivianosIng, 150, 200));
                    ibCondPesados.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.TBPesadosIng, 150, 100));
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Requests a full managed garbage collection after the base teardown has run.
            GC.Collect();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the id of the up arrow enabled in OnCreate; Finish closes this activity,
                // and returning true marks the item as handled.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
