/*
 * Builds an information menu fragment that inflates its layout, picks button images by a language
 * index and wires each button to open another screen. The language id is written into the
 * fragment's arguments by the numbered constructor and read back in OnCreateView, so a fragment
 * rebuilt through the empty constructor still gets it when its arguments are restored. The
 * inflated view is held in a field, and OnDestroyView drops it and clears the content container's
 * children. The branch-office button loads the office list from storage under the app's personal
 * folder and passes the first entry to a detail screen.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;

using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Servicios.Informacion;

namespace DormeVel.Droid.Controllers
{
    /// <summary>
    /// Information menu with four image buttons. The notices and driving-tips buttons are hidden.
    /// </summary>
    public class Informacion : Fragment
    {
        View view;
        private RelativeLayout informacion_content;
        /// <summary>
        /// Shared by the click handlers that open plain screens. The branch-office handler uses its
        /// own local intent instead.
        /// </summary>
        private Android.Content.Intent intent;
        private int idIdioma;
        /// <summary>
        /// Personal-folder path handed to Catalogos, which reads the office list from under it.
        /// </summary>
        private string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        /// <summary>
        /// The language index picks the image set. Values 0 and 1 use the same images, 2 to 4 use
        /// suffixed variants, and any other value leaves the buttons without images. The id is also
        /// saved in the fragment's arguments.
        /// </summary>
        public Informacion(int idioma)
        {
            idIdioma = idioma;
            // Storing the id in Arguments lets it survive when the system recreates the fragment
            // without calling this constructor.
            Bundle args = new Bundle();
            args.PutInt("idIdioma", idioma);
            Arguments = args;
        }

        /// <summary>
        /// Leaves idIdioma at 0 unless Arguments supplies a value in OnCreateView.
        /// </summary>
        public Informacion()
        {
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // With view cleared, the next OnCreateView inflates a fresh layout rather than reusing
            // this one.
            view = null;
            // informacion_content still points at the old view's container here, so its children
            // are removed after the view reference is dropped.
            informacion_content.RemoveAllViews();
            GC.Collect();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Arguments != null)
            {
                // The current field value is the default, so a missing key keeps what the
                // constructor set, or 0 for the empty constructor.
                idIdioma = Arguments.GetInt("idIdioma", idIdioma);
            }

            // The inflated view is kept and reused when the fragment view is created again.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.act_informacion, container, false);
            }
            // Looked up again on every call so it matches whichever view is returned below.
            informacion_content = (RelativeLayout)view.FindViewById(Resource.Id.informacion_content);

            ImageButton BtnIndex = (ImageButton)view.FindViewById(Resource.Id.btnInformacion1);
            ImageButton BtnRefer = (ImageButton)view.FindViewById(Resource.Id.btnInformacion2);
            ImageButton BtnRevision = (ImageButton)view.FindViewById(Resource.Id.btnInformacion3);
            ImageButton BtnBrain = (ImageButton)view.FindViewById(Resource.Id.btnInformacion4);

            // These two buttons are hidden even though their images and click handlers are still
            // set up below.
            BtnRefer.Visibility = ViewStates.Gone;
            BtnBrain.Visibility = ViewStates.Gone;

            // Each case sets all four images, including the two hidden buttons. The size pairs
            // stay the same across languages, for example 150 by 200 for the policy query button
            // and 200 by 150 for the branch button, and only the drawable changes.
            switch (idIdioma)
            {
                // Cases 0 and 1 load the same unsuffixed drawables.
                case 0:
                    ((ImageView)BtnIndex).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_consulta, 150, 200));
                    ((ImageView)BtnRefer).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.info_btn1_traffic, 150, 100));
                    ((ImageView)BtnRevision).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_sucursal, 200, 150));
                    ((ImageView)BtnBrain).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_conducta, 200, 150));
                    break;
                case 1:
                    ((ImageView)BtnIndex).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_consulta, 150, 200));
                    ((ImageView)BtnRefer).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.info_btn1_traffic, 150, 100));
                    ((ImageView)BtnRevision).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_sucursal, 200, 150));
                    ((ImageView)BtnBrain).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_conducta, 200, 150));
                    break;
                // Cases 2 to 4 differ only in the suffix of the drawable names.
                case 2:
                    ((ImageView)BtnIndex).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_consulta_ingles, 150, 200));
                    ((ImageView)BtnRefer).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.info_btn1_traffic_ingles, 150, 100));
                    ((ImageView)BtnRevision).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_sucursal_ingles, 200, 150));
                    ((ImageView)BtnBrain).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_conducta_ingles, 200, 150));
                    break;
                case 3:
                    ((ImageView)BtnIndex).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_consulta_frances, 150, 200));
                    ((ImageView)BtnRefer).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.info_btn1_traffic_frances, 150, 100));
                    ((ImageView)BtnRevision).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_sucursal_frances, 200, 150));
                    ((ImageView)BtnBrain).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacio_btn1_conducta_frances, 200, 150));
                    break;
                case 4:
                    ((ImageView)BtnIndex).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_consulta_portugues, 150, 200));
                    ((ImageView)BtnRefer).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.info_btn1_traffic_portugues, 150, 100));
                    ((ImageView)BtnRevision).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacion_btn1_sucursal_portugues, 200, 150));
                    ((ImageView)BtnBrain).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.informacio_btn1_conducta_portugues, 200, 150));
                    break;
            }

            // Opens the policy query screen with no extras.
            BtnIndex.Click += (b, e) =>
            {
                intent = new Android.Content.Intent(this.Context, typeof(InformacionConsultaPoliza));
                StartActivity(intent);
            };

            // Wired even though the button is Gone, so it only fires if the button is made visible
            // again.
            BtnRefer.Click += (b, e) =>
            {
                intent = new Android.Content.Intent(this.Context, typeof(InformacionAvisos));
                StartActivity(intent);
            };

            BtnRevision.Click += (b, e) =>
            {
                // The office list is read when the button is tapped, not when the view is built.
                DormeVel.Servicios.ICatalogos fm = new Catalogos(path);
                InformacionQ catalogos = new InformacionQ();
                // Only the first office is shown, so the list must hold at least one entry.
                List<SucursalDetalles> oficina = fm.obtenerOficinas();
                // Uses the hosting activity as the context, while the other handlers use
                // this.Context.
                Android.Content.Intent intent = new Android.Content.Intent(base.Activity, typeof(InformacionSucursalesDetalle));
                // The detail screen receives the office as JSON under "object", with "tipo" set to
                // "oficinas".
                intent.PutExtra("object", Newtonsoft.Json.JsonConvert.SerializeObject(oficina[0]));
                // The title comes from the localized resources, so it follows the app language
                // rather than idIdioma.
                intent.PutExtra("titulo", RecursosApp.Oficinas2);
                intent.PutExtra("tipo", "oficinas");
                StartActivity(intent);
            };

            // Like the notices button, this handler is reachable only if the button is made
            // visible.
            BtnBrain.Click += (b, e) =>
            {
                intent = new Android.Content.Intent(this.Context, typeof(InformacionConductaVial));
                StartActivity(intent);
            };
            // Returns the same view that is cached in the field.
            return view;
        }

    }
}
