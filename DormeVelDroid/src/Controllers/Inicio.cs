/*
 * Builds the home screen fragment: it sizes a logo and three large image buttons as fractions of
 * the screen, picks their images by language id and wires each button to an action. The SOS button
 * opens the dialer after a phone-permission check, and the collision and road-assistance buttons
 * start activities for a result with request code 1. OnActivityResult turns the JSON extras those
 * screens return into model objects. Through launchMapa it then stores the followed policy and
 * location and drives the hosting MainActivity into its adjuster-tracking or emergency flow. Every
 * MainActivity call assumes the fragment is attached to that activity type.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Content;
using DormeVel.Modelo.Configuracion;
using DormeVel.Servicios;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Modelo.Validacion;
using Newtonsoft.Json;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Android.Net;
using Android.App;
using Android.Graphics;
using DormeVel.Rest.Modelo.Asistencia;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;

namespace DormeVel.Droid.Controllers
{
    public class Inicio : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Kept between OnCreateView calls, so a layout is inflated only when no view is held.
        /// </summary>
        private View view;
        private int idIdioma;

        private TextView TextViewValidation;
        private RelativeLayout main_content;

        /// <summary>
        /// Created at the end of OnCreateView; the SOS handler reads it only when clicked, by which
        /// time it is already set.
        /// </summary>
        private Validaciones validaciones;
        private Intent intent;

        /// <summary>
        /// Takes the language id as a constructor argument; the id is also saved in the fragment's
        /// arguments.
        /// </summary>
        public Inicio(int idioma)
        {
            this.idIdioma = idioma;
            Bundle args = new Bundle();
            args.PutInt("idIdioma", idioma);
            // Storing the id in Arguments lets OnCreateView read it back even when the fragment
            // was created through the parameterless constructor.
            Arguments = args;
        }

        /// <summary>
        /// Leaves idIdioma at 0 unless Arguments supplies one in OnCreateView.
        /// </summary>
        public Inicio()
        {
        }
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((ViewGroup)main_content).RemoveAllViews();
            // The children of main_content are removed first; nulling the view then makes the next
            // OnCreateView inflate a fresh layout.
            view = null;
            GC.Collect();
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            float dpiVar = Resources.DisplayMetrics.Density;
            if (Arguments != null)
            {
                // The current field value is the fallback when the key is absent.
                idIdioma = Arguments.GetInt("idIdioma", idIdioma);
            }

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.layoutInicio, container, false);
            }

            DisplayMetrics metrics = Resources.DisplayMetrics;
            int heightScreen = metrics.HeightPixels;
            int weidthScreen = metrics.WidthPixels;

            // The product is computed in integers before it is widened, so the fraction is
            // truncated: a 1920 px height gives 1920*10/100 = 192, and a 1080 px width gives
            // 57240/100 = 572 rather than 572.4. Math.Round below therefore never changes these
            // values.
            float linearLayoutLogo_h = (heightScreen * 10 / 100);
            float linearLayoutLogo_w = (weidthScreen * 53 / 100);
            ImageButton layoutLogo = (ImageButton)view.FindViewById(Resource.Id.btn_logotype);
            layoutLogo.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnLKDravivio, 200, 100));
            layoutLogo.LayoutParameters.Height = (int)Math.Round(linearLayoutLogo_h);
            layoutLogo.LayoutParameters.Width = (int)Math.Round(linearLayoutLogo_w);

            // 17% of the screen height, shared by the three action buttons: 1920 px gives
            // 32640/100 = 326.
            float imageButton_h = (heightScreen * 17 / 100);

            ImageButton buttonSos = (ImageButton)view.FindViewById(Resource.Id.btnLayaoutGridLayout1);
            buttonSos.LayoutParameters.Height = (int)Math.Round(imageButton_h);

            ImageButton buttonColision = (ImageButton)view.FindViewById(Resource.Id.btnLayaoutGridLayout2);
            buttonColision.LayoutParameters.Height = (int)Math.Round(imageButton_h);

            ImageButton buttonAsistencia = (ImageButton)view.FindViewById(Resource.Id.btnLayaoutGridLayout4);
            buttonAsistencia.LayoutParameters.Height = (int)Math.Round(imageButton_h);

            TextViewValidation = (TextView)view.FindViewById(Resource.Id.validacionTelInicio);

            TextViewValidation.Visibility = Android.Views.ViewStates.Gone;

            buttonSos.Click += (object sender, EventArgs e) =>
            {
                // The permission is checked on every tap, so a permission granted later takes
                // effect on the next tap without reopening the screen.
                PermissionVal validationPhone = validaciones.permissionPhone();
                if (validationPhone == PermissionVal.ACCEPT)
                {
                    TextViewValidation.Visibility = Android.Views.ViewStates.Gone;
                    Android.Net.Uri uri = Android.Net.Uri.Parse("tel:015550100");
                    // ActionDial opens the dialer with the number filled in and leaves placing the
                    // call to the user.
                    Intent intent = new Intent(Intent.ActionDial, uri);
                    StartActivity(intent);
                }
                else
                {
                    // The message stays visible until a later tap finds the permission accepted.
                    TextViewValidation.Text = ResX.RecursosApp.ValidationPhonePermission;
                    TextViewValidation.Visibility = Android.Views.ViewStates.Visible;
                }
            };

            buttonColision.Click += (object sender, EventArgs e) =>
            {
                intent = new Intent(this.Activity, typeof(Colision));
                intent.PutExtra("idIdioma", idIdioma);
                // Both screens use request code 1, so OnActivityResult handles their results in
                // one branch.
                StartActivityForResult(intent, 1);
            };

            buttonAsistencia.Click += (object sender, EventArgs e) =>
            {
                intent = new Intent(this.Activity, typeof(AsistenciaVial));
                intent.PutExtra("idIdioma", idIdioma);
                StartActivityForResult(intent, 1);
            };

            main_content = (RelativeLayout)view.FindViewById(Resource.Id.main_content);

            ImageButton[] buttonsLayout = { buttonSos, buttonColision, buttonAsistencia };

            // Idioma picks the button images for the language; it receives the buttons in the
            // order sos, collision, assistance.
            Idioma idioma = new Idioma(Activity, idIdioma);

            idioma.imagenesInicio(buttonsLayout);

            validaciones = new Validaciones(Activity);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            
            // The four string extras are read by key; the claim and AVQ values arrive as JSON and
            // are deserialized into Siniestro and RespuestaAVQ.
            if(requestCode == 1)
            {
                String datAVQ = data.GetStringExtra("respuestaAVQ");
                String datSiniestro = data.GetStringExtra("siniestroAVQ");
                String latitud = data.GetStringExtra("latitud");
                String longitud = data.GetStringExtra("longitud");

                Siniestro siniestro = JsonConvert.DeserializeObject<Siniestro>(datSiniestro);
                RespuestaAVQ rAVQ = JsonConvert.DeserializeObject<RespuestaAVQ>(datAVQ);

                // An empty policy number ends the handling without entering the map flow.
                if (!string.IsNullOrEmpty(siniestro.poliza))
                {
                    launchMapa(siniestro, rAVQ, latitud, longitud);                    
                }
            }

            if (requestCode == 2)
            {
                String emergencia = data.GetStringExtra("emergenciaPoliza");
                Poliza poliza = JsonConvert.DeserializeObject<Poliza>(emergencia);

                // With a non-empty Inciso, MainActivity gets the emergency texts and a 200 m
                // value, then GoEmergencia is called with true. The assistance flow in launchMapa
                // uses 500 m instead and passes false when it falls back to GoEmergencia.
                if (!string.IsNullOrEmpty(poliza.Inciso))
                {
                    ((MainActivity)this.Activity).Ajustador_mensaje = ResX.RecursosApp.EmergenciaSeguirAjustadorLlegoMensaje;
                    ((MainActivity)this.Activity).Ajustador_metros = 200d;
                    ((MainActivity)this.Activity).Pantalla_title = ResX.RecursosApp.EmergenciaSeguirAjustadorTitulo;
                    ((MainActivity)this.Activity).Pantalla_mensaje = ResX.RecursosApp.EmergenciaSeguirAjustadorMensaje;
                    ((MainActivity)this.Activity).GoEmergencia(poliza.Numero, poliza.Inciso, true);
                }
            }
        }



        private void launchMapa(Siniestro siniestro, RespuestaAVQ response, String latitud, String longitud)
        {
            // The followed policy, its inciso and its location are persisted before the screen
            // changes.
            PrefManager prefManager = new PrefManager(Activity);
            prefManager.setSeguirAjustador(siniestro.poliza, siniestro.inciso);

            // Commas become dots, so a coordinate stored as "12,5" is saved as "12.5".
            prefManager.setLocationSeguirAjustador(latitud.Replace(",", "." ), longitud.Replace(",", "."));

            // The message starts with the generated-response text and the report number. It then
            // adds the adjuster number, adjuster name and estimated time, each on its own CRLF
            // line and only when non-empty.
            String respuesta = ResX.RecursosApp.AVRespuestaGenerada + "\r\n\r\n" + ResX.RecursosApp.AVRespuestaReporte + "  " + response.reporte + "\r\n";

            if (!string.IsNullOrEmpty(response.idProv))
            {
                respuesta += ResX.RecursosApp.AVRespuestaNumAjustador + "  " + response.idProv + "\r\n";
            }

            if (!string.IsNullOrEmpty(response.nombreProv))
            {
                respuesta += ResX.RecursosApp.AVRespuestaNomAjustador + "  " + response.nombreProv + "\r\n";
            }

            if (!string.IsNullOrEmpty(response.tiempoEstimado))
            {
                respuesta += ResX.RecursosApp.AVRespuestaTiempo + "  " + response.tiempoEstimado + "\r\n";
            }

            ((MainActivity)this.Activity).Ajustador_mensaje = ResX.RecursosApp.AVSeguirAjustadorMensaje;
            ((MainActivity)this.Activity).Ajustador_metros = 500d;
            ((MainActivity)this.Activity).Pantalla_title = ResX.RecursosApp.AVSeguirAjustadorTitulo;
            ((MainActivity)this.Activity).Pantalla_mensaje = respuesta;

            // A provider id means an adjuster is assigned: the report is shown, the panel slides
            // up and the adjuster search starts. Without a provider id the fragment falls back to
            // GoEmergencia with false.
            if (!string.IsNullOrEmpty(response.idProv))
            {
                ((MainActivity)this.Activity).EmergenciaReporte(siniestro);
                ((MainActivity)this.Activity).SlideToAbove();
                ((MainActivity)this.Activity).buscarAjustador(siniestro.poliza, siniestro.inciso, siniestro);
            }
            else
            {
                ((MainActivity)this.Activity).GoEmergencia(siniestro.poliza, siniestro.inciso, false);
            }
        }
    }
}
