/*
 * Shows up to four saved policies on four colored cards, loading them from local storage at the
 * end of OnCreate and again on every OnResume. consultas refills the shared polizas list and the
 * static count. Each card's click handler reads a fixed index from that list, serializes the
 * policy to JSON and opens the editor. When more than four policies exist, a "see more" button
 * opens the list screen instead. The menu adds a way to create a policy, and Home or any key press
 * closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using AndroidX.ViewPager.Widget;
using Newtonsoft.Json;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Servicios.Configuracion;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PolizaSeleccionarReload : AndroidX.AppCompat.App.AppCompatActivity
    {
        Intent intent;
        /// <summary>
        /// Static count from the most recent consultas run. OnCreate reads it before its own load,
        /// so that first check sees the value from an earlier instance, or 0 on first use.
        /// </summary>
        public static int nPolizas;
        public static LinearLayout mainP;
        ImageButton ImgBtnRed, ImgBtnBlue, ImgBtnGray, ImgBtnGreen;
        /// <summary>
        /// Replaced on each consultas call. The card handlers only read it after OnCreate has
        /// loaded it.
        /// </summary>
        List<Poliza> polizas;
        TextView TextViewAliasRed, TextViewIncisoRed,
                     TextViewAliasBlue,
                     TextViewIncisoBlue,
                     TextViewAliasGray, TextViewIncisoGray,
                     TextViewAliasGreen, TextViewIncisoGreen;
        Button BtnVerMas;
        LinearLayout layoutButton;
        LinearLayout rootContentView;
		PrefManager pref;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
			pref = new PrefManager(this);

            Title = RecursosApp.SeleccionarPoliza;
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.PolizaSeleccionarReload);

            var displayMetrics = Resources.DisplayMetrics;

            mainP = FindViewById<LinearLayout>(Resource.Id.mainp);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            toolbar.Title = RecursosApp.Polizas;
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            TextViewAliasRed = FindViewById<TextView>(Resource.Id.alias_red);
            TextViewIncisoRed = FindViewById<TextView>(Resource.Id.inciso_red);

            TextViewAliasBlue = FindViewById<TextView>(Resource.Id.alias_blue);
            TextViewIncisoBlue = FindViewById<TextView>(Resource.Id.inciso_blue);

            TextViewAliasGray = FindViewById<TextView>(Resource.Id.alias_gray);
            TextViewIncisoGray = FindViewById<TextView>(Resource.Id.inciso_gray);

            TextViewAliasGreen = FindViewById<TextView>(Resource.Id.alias_green);
            TextViewIncisoGreen = FindViewById<TextView>(Resource.Id.inciso_green);

            ImgBtnRed = FindViewById<ImageButton>(Resource.Id.imgbtnRed);
            ImgBtnBlue = FindViewById<ImageButton>(Resource.Id.imgbtnBlue);
            ImgBtnGray = FindViewById<ImageButton>(Resource.Id.imgbtnGray);
            ImgBtnGreen = FindViewById<ImageButton>(Resource.Id.imgbtnGreen);

            layoutButton = FindViewById<LinearLayout>(Resource.Id.layoutButton);
            BtnVerMas = FindViewById<Button>(Resource.Id.btn_mas);
            BtnVerMas.Text = RecursosApp.VerMas;
            // Kept hidden until the policy count is known.
            layoutButton.Visibility = ViewStates.Gone;

            //Measuring relative layout
            int width = (int)(displayMetrics.HeightPixels * 0.22);
            // Each card's height is set to 22% of the screen height, truncated to an int. For
            // example, a 1920 px tall screen gives 422 px (422.4 cast down). The variable named
            // width holds this height.
            var relative1 = FindViewById<RelativeLayout>(Resource.Id.redPoliza) as View;
            var relative2 = FindViewById<RelativeLayout>(Resource.Id.bluePoliza) as RelativeLayout;
            var relative3 = FindViewById<RelativeLayout>(Resource.Id.grayPoliza) as RelativeLayout;
            var relative4 = FindViewById<RelativeLayout>(Resource.Id.greenPoliza) as RelativeLayout;

            // Assigning LayoutParameters back is what makes the view request a new layout.
            // Changing Height on the object alone does not do that.
            var parms1 = relative1.LayoutParameters;
            parms1.Height = width;
            relative1.LayoutParameters = parms1;

            var parms2 = relative2.LayoutParameters;
            parms2.Height = width;
            relative2.LayoutParameters = parms2;

            var parms3 = relative3.LayoutParameters;
            parms3.Height = width;
            relative3.LayoutParameters = parms3;

            var parms4 = relative4.LayoutParameters;
            parms4.Height = width;
            relative4.LayoutParameters = parms4;

            // Bitmaps are decoded at 200x100. The gray and green cards reuse the red and blue
            // drawables.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.polizaRed, 200, 100));
            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.polizaBlue, 200, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.polizaRed, 200, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.polizaBlue, 200, 100));

            // Cards map to indexes 0 to 3. ElementAtOrDefault returns null past the end of the
            // list, so with two policies, tapping gray or green does nothing.
            ImgBtnRed.Click += (object b, EventArgs e) => {
                var poliza = polizas.ElementAtOrDefault(0);

                if (poliza == null) return;

                editarPoliza(poliza);
            };

            ImgBtnBlue.Click += (object b, EventArgs e) => {
                var poliza = polizas.ElementAtOrDefault(1);

                if (poliza == null) return;

                editarPoliza(poliza);
            };

            ImgBtnGray.Click += (object b, EventArgs e) => {
                var poliza = polizas.ElementAtOrDefault(2);

                if (poliza == null) return;

                editarPoliza(poliza);
            };

            ImgBtnGreen.Click += (object b, EventArgs e) => {
                var poliza = polizas.ElementAtOrDefault(3);

                if (poliza == null) return;

                editarPoliza(poliza);
            };

            BtnVerMas.Click += delegate
            {
                listaPolizas();
            };

            // Uses the static count left by an earlier load. consultas below recomputes the count
            // and sets the visibility again.
            if (nPolizas > 4)
            {
                layoutButton.Visibility = ViewStates.Visible;
            }

            consultas();
        }

        void editarPoliza(Poliza poliza)
        {
            intent = new Intent(ApplicationContext, typeof(ConfiguracionPolizaEditar));
            // The policy travels as JSON under the "object" extra. The editor has to deserialize
            // it from that key.
            intent.PutExtra("object", JsonConvert.SerializeObject(poliza));
            StartActivity(intent);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloading here makes edits and new policies appear when the user returns. On first
            // launch this means consultas runs twice, once from OnCreate and once here.
            consultas();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                case Resource.Id.ListaPolizas:
                    listaPolizas();

                    return true;

                case Resource.Id.PolizaAgregar:
                    polizaAgregar();

                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void polizaAgregar()
        {
            intent = new Intent(this, typeof(ConfiguracionPolizaAgregar));
            StartActivity(intent);
        }

        /// <summary>
        /// Every key, not only Back, finishes the activity after the base handling, and the press
        /// is reported as handled.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);
            this.Finish();
            return true;
        }

        void listaPolizas()
        {
            intent = new Intent(ApplicationContext, typeof(PolizaLista));
            // Passes "editar" under the "accion" extra for the list screen to read.
            intent.PutExtra("accion", "editar");
            StartActivity(intent);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.MenuPoliza, menu);
            // The list entry is hidden from the menu; the list is reached through the "see more"
            // button instead.
            menu.FindItem(Resource.Id.ListaPolizas).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        void consultas()
        {
            // All texts are cleared first, so a slot left empty after a deletion does not keep the
            // old alias and number.
            polizas = new List<Poliza>();

            TextViewAliasRed.Text = "";
            TextViewIncisoRed.Text = "";

            TextViewAliasBlue.Text = "";
            TextViewIncisoBlue.Text = "";

            TextViewAliasGray.Text = "";
            TextViewIncisoGray.Text = "";

            TextViewAliasGreen.Text = "";
            TextViewIncisoGreen.Text = "";

            IPolizaConf p = new PolizaConf(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            polizas = p.obtenerPolizas();
            nPolizas = polizas.Count;
            // For example, 5 policies show the button and 4 hide it.
            layoutButton.Visibility = nPolizas > 4 ? ViewStates.Visible : ViewStates.Gone;

            // Each slot is filled only if its index exists. With two policies, red and blue get
            // text while gray and green stay blank.
            if (polizas.ElementAtOrDefault(0) != null)
            {
                TextViewAliasRed.Text = polizas.ElementAtOrDefault(0).Alias;
                TextViewIncisoRed.Text = polizas.ElementAtOrDefault(0).Numero;
            }

            if (polizas.ElementAtOrDefault(1) != null)
            {
                TextViewAliasBlue.Text = polizas.ElementAtOrDefault(1).Alias;
                TextViewIncisoBlue.Text = polizas.ElementAtOrDefault(1).Numero;
            }

            if (polizas.ElementAtOrDefault(2) != null)
            {
                TextViewAliasGray.Text = polizas.ElementAtOrDefault(2).Alias;
                TextViewIncisoGray.Text = polizas.ElementAtOrDefault(2).Numero;
            }

            if (polizas.ElementAtOrDefault(3) != null)
            {
                TextViewAliasGreen.Text = polizas.ElementAtOrDefault(3).Alias;
                TextViewIncisoGreen.Text = polizas.ElementAtOrDefault(3).Numero;
            }
        }

    }
}
