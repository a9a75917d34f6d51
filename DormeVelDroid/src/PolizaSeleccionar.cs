/*
 * Lets the user pick a stored policy for the action given in the "accion" extra: open the editor,
 * confirm deletion, or hand the policy back as JSON to the caller. OnCreate fills up to four fixed
 * rows and wires their buttons to polizaAccion, which routes by accion. Returning actions go
 * through returnPoliza, and seleccionarAjustador first checks for an open claim. With more than
 * four policies, PolizaLista is opened for result; OnActivityResult keeps its JSON in plzReturn
 * and the following OnResume returns it. Closing goes through cerrar, which answers with an empty
 * string under the action's key.
 */
using System;
using Newtonsoft.Json;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using AndroidX.AppCompat.App;
using DormeVel.ResX;
using DormeVel.Modelo.Configuracion;
using DormeVel.Servicios.Configuracion;
using DormeVel.Servicios.Informacion;
using DormeVel.Exceptions;
using Android.Widget;
using Android.Runtime;
using Android.Provider;
using Android.Views;
using Java.Util;
using Android.Graphics;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using ActionBar = AndroidX.AppCompat.App.ActionBar;
using Fragment = AndroidX.Fragment.App.Fragment;



namespace DormeVel.Droid
{
    /// <summary>
    /// Locked to portrait, so the 22% row height computed in OnCreate is always based on the
    /// portrait screen height.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PolizaSeleccionar : AppCompatActivity
    {
        /// <summary>
        /// Shared between returnPoliza and evaluarAjustadior: returnPoliza creates it and
        /// evaluarAjustadior adds its extra to that same instance, so the ajustador path depends on
        /// returnPoliza running first.
        /// </summary>
        private Intent intent;
        private PrefManager pref;
        /// <summary>
        /// JSON of a policy chosen in PolizaLista, set in OnActivityResult and consumed in
        /// OnResume; null or empty means nothing was chosen there.
        /// </summary>
        public string plzReturn;
        private Poliza polizaReturn;
        /// <summary>
        /// Count of policies from the most recent OnCreate; being static, it is shared by all
        /// instances of this activity.
        /// </summary>
        public static int nPolizas;
        /// <summary>
        /// Value of the "accion" extra; it selects the toolbar title, what a row click does and
        /// which result key is used. When the extra is absent it is null, no title is set from the
        /// chain below and row clicks do nothing.
        /// </summary>
        private string accion;
        private Button BtnVerMas;
        private LinearLayout layoutButton;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Read later by eliminarPoliza for the saved language.
            pref = new PrefManager(this);

            // Idioma seleccionado
            Title = DormeVel.ResX.RecursosApp.SeleccionarPoliza;

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.view_polizasseccionar);

            // Screen metrics kept for the row height computed further down.
            var metrics = Resources.DisplayMetrics;

            // Cargar Barra de herramientas y Menu
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_view);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));   //Title
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580")); // SubTitle
            toolbar.SetBackgroundColor(Android.Graphics.Color.White); // Fondo
            // An unrecognized or missing action matches none of the branches below and leaves the
            // toolbar title unset by this chain.
            accion = Intent.GetStringExtra("accion");

            if (accion == "editar")
            {
                toolbar.Title = RecursosApp.EditarPoliza;
            }
            else if (accion == "eliminar")
            {
                toolbar.Title = RecursosApp.EliminarPoliza;
            }
            else if (accion == "asistenciaVial")
            {
                toolbar.Title = RecursosApp.AsistenciaVial;
            }
            else if (accion == "asistenciaGrua")
            {
                toolbar.Title = RecursosApp.Grua;
            }
            else if (accion == "asistenciaCerrajero")
            {
                toolbar.Title = RecursosApp.Cerrajero;
            }
            else if (accion == "emergencia")
            {
                toolbar.Title = RecursosApp.Emergencia;
            }
            else if (accion == "robo")
            {
                toolbar.Title = RecursosApp.ReportarRobo;
            }
            else if (accion == "seleccionarAjustador")
            {
                toolbar.Title = RecursosApp.SeguirAjustador;
            }
            else if (accion == "colision")
            {
                toolbar.Title = RecursosApp.Colision;
            }

            // The up arrow enabled here reaches OnOptionsItemSelected as Android.Resource.Id.Home
            // and is handled by cerrar.
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Obtener las polizas almacenadas en la Base de Datos
            IPolizaConf polizaConf = new PolizaConf(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal));
            // Policies are read from the local store in the app's personal folder, the same
            // location accionEliminarPoliza deletes from.
            var polizas = polizaConf.obtenerPolizas();
            nPolizas = polizas.Count;

            // No existen polizas
            if (nPolizas == 0)
            {
                // With no policies a message is shown and the method returns early, so the rows,
                // buttons and click handlers below are never set up and the activity stays open
                // until closed.
                Alert alert = new Alert();
                alert.Informacion(RecursosApp.MensajeSinPolizas, this).Show();
                return;
            }

            // The layout has four fixed rows; each is filled only if the list has a policy at that
            // index, since ElementAtOrDefault returns null past the end. With two policies, rows 3
            // and 4 keep whatever text the layout defines.
            var textView_AliasPlz1 = FindViewById<TextView>(Resource.Id.textView_AliasPlz1);
            var textView_NumPlz1 = FindViewById<TextView>(Resource.Id.textView_NumPlz1);
            var textView_AliasPlz2 = FindViewById<TextView>(Resource.Id.textView_AliasPlz2);
            var textView_NumPlz2 = FindViewById<TextView>(Resource.Id.textView_NumPlz2);
            var textView_AliasPlz3 = FindViewById<TextView>(Resource.Id.textView_AliasPlz3);
            var textView_NumPlz3 = FindViewById<TextView>(Resource.Id.textView_NumPlz3);
            var textView_AliasPlz4 = FindViewById<TextView>(Resource.Id.textView_AliasPlz4);
            var textView_NumPlz4 = FindViewById<TextView>(Resource.Id.textView_NumPlz4);

            if (polizas.ElementAtOrDefault(0) != null)
            {
                textView_AliasPlz1.Text = polizas.ElementAtOrDefault(0).Alias;
                textView_NumPlz1.Text = polizas.ElementAtOrDefault(0).Numero;
            }

            if (polizas.ElementAtOrDefault(1) != null)
            {
                textView_AliasPlz2.Text = polizas.ElementAtOrDefault(1).Alias;
                textView_NumPlz2.Text = polizas.ElementAtOrDefault(1).Numero;
            }
            if (polizas.ElementAtOrDefault(2) != null)
            {
                textView_AliasPlz3.Text = polizas.ElementAtOrDefault(2).Alias;
                textView_NumPlz3.Text = polizas.ElementAtOrDefault(2).Numero;
            }
            if (polizas.ElementAtOrDefault(3) != null)
            {
                textView_AliasPlz4.Text = polizas.ElementAtOrDefault(3).Alias;
                textView_NumPlz4.Text = polizas.ElementAtOrDefault(3).Numero;
            }

            // These buttons run whatever polizaAccion does for the current action, not only
            // editing.
            var imageButton_EditarPlz1 = FindViewById<ImageButton>(Resource.Id.imageButton_polizaVerPlz1);
            var imageButton_EditarPlz2 = FindViewById<ImageButton>(Resource.Id.imageButton_polizaVerPlz2);
            var imageButton_EditarPlz3 = FindViewById<ImageButton>(Resource.Id.imageButton_polizaVerPlz3);
            var imageButton_EditarPlz4 = FindViewById<ImageButton>(Resource.Id.imageButton_polizaVerPlz4);

            layoutButton = FindViewById<LinearLayout>(Resource.Id.layoutPlzLista);
            BtnVerMas = FindViewById<Button>(Resource.Id.btnPlzMas);
            BtnVerMas.Text = RecursosApp.VerMas;
            // Hidden by default and made visible at the end of OnCreate only when there are more
            // than four policies, the ones the fixed rows can't display.
            layoutButton.Visibility = ViewStates.Gone;

            // Rows are sized to 22% of the screen height, truncated to an int: on a screen 1920
            // pixels high that is 1920 * 0.22 = 422.4, so 422. It is applied to the name container
            // and the first three row containers.
            int altoLayout = (int)(metrics.HeightPixels * 0.22);
            View rlLayoutNombrePlz = (RelativeLayout)this.FindViewById(Resource.Id.rlLayoutNombrePlz);
            RelativeLayout rlLayoutPlz1 = (RelativeLayout)this.FindViewById(Resource.Id.rlLayoutPlz1);
            RelativeLayout rlLayoutPlz2 = (RelativeLayout)this.FindViewById(Resource.Id.rlLayoutPlz2);
            RelativeLayout rlLayoutPlz3 = (RelativeLayout)this.FindViewById(Resource.Id.rlLayoutPlz3);

            // LayoutParameters are read, changed and assigned back so the new height takes effect
            // on the view.
            var paramsContLayout = rlLayoutNombrePlz.LayoutParameters;
            paramsContLayout.Height = altoLayout;
            rlLayoutNombrePlz.LayoutParameters = paramsContLayout;

            var paramsLayout1 = rlLayoutPlz1.LayoutParameters;
            paramsLayout1.Height = altoLayout;
            rlLayoutPlz1.LayoutParameters = paramsLayout1;

            var paramsLayout2 = rlLayoutPlz2.LayoutParameters;
            paramsLayout2.Height = altoLayout;
            rlLayoutPlz2.LayoutParameters = paramsLayout2;

            var paramsLayout3 = rlLayoutPlz3.LayoutParameters;
            paramsLayout3.Height = altoLayout;
            rlLayoutPlz3.LayoutParameters = paramsLayout3;

            // Buttons alternate between two drawables, each requested at 200 by 100.
            imageButton_EditarPlz1.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_detail, 200, 100));
            imageButton_EditarPlz2.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_prev, 200, 100));
            imageButton_EditarPlz3.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_detail, 200, 100));
            imageButton_EditarPlz4.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_prev, 200, 100));


            // Each handler looks the policy up again at click time and ignores clicks on rows
            // whose index has no policy.
            imageButton_EditarPlz1.Click += (b, e) =>
            {
                var plz = polizas.ElementAtOrDefault(0);

                if (plz != null)
                {
                    polizaAccion(accion, plz);
                }
            };
            imageButton_EditarPlz2.Click += (b, e) =>
            {
                var plz = polizas.ElementAtOrDefault(1);

                if (plz != null)
                {
                    polizaAccion(accion, plz);
                }
            };
            imageButton_EditarPlz3.Click += (b, e) =>
            {
                var plz = polizas.ElementAtOrDefault(2);

                if (plz != null)
                {
                    polizaAccion(accion, plz);
                }
            };
            imageButton_EditarPlz4.Click += (b, e) =>
            {
                var plz = polizas.ElementAtOrDefault(3);

                if (plz != null)
                {
                    polizaAccion(accion, plz);
                }
            };

            // Opens PolizaLista for the same action; its answer comes back through
            // OnActivityResult and then OnResume.
            BtnVerMas.Click += delegate {
                listaPolizas(accion);
            };

            if (nPolizas > 4)
                layoutButton.Visibility = ViewStates.Visible;

        }

        /// <summary>
        /// Routes a picked policy by action: editar opens the editor, eliminar asks for
        /// confirmation, and the seven assistance and report actions return the policy via
        /// returnPoliza. The checks are separate ifs, but accion holds one value, so at most one
        /// runs; any other value does nothing.
        /// </summary>
        private void polizaAccion(string accion, Poliza poliza)
        {
            if (accion == "editar")
                editarPoliza(poliza);

            if (accion == "eliminar")
                eliminarPoliza(poliza);

            if (accion == "asistenciaVial")
                returnPoliza(poliza);

            if (accion == "asistenciaGrua")
                returnPoliza(poliza);

            if (accion == "asistenciaCerrajero")
                returnPoliza(poliza);
            
            if (accion == "emergencia")
                returnPoliza(poliza);

            if (accion == "robo")
                returnPoliza(poliza);

            if (accion == "seleccionarAjustador")
                returnPoliza(poliza);

            if (accion == "colision")
                returnPoliza(poliza);
        }

        /// <summary>
        /// Builds the result Intent with the policy's JSON under a key tied to the action, then
        /// answers Result.Ok and closes. seleccionarAjustador instead hands off to
        /// evaluarAjustadior and returns without setting a result, leaving that to the claim check.
        /// An action not listed still gets Result.Ok with an Intent holding no extras.
        /// </summary>
        private void returnPoliza(Poliza poliza)
        {
            //Retornar Json de la poliza

            intent = new Intent();
            if (accion == "asistenciaVial")
            {
                intent.PutExtra("polizaAsistenciaVial", JsonConvert.SerializeObject(poliza));
            }
            else
                if (accion == "asistenciaGrua")
            {
                intent.PutExtra("polizaAsistenciaGrua", JsonConvert.SerializeObject(poliza));
            }
            else
                if (accion == "asistenciaCerrajero")
            {
                intent.PutExtra("polizaAsistenciaCerrajero", JsonConvert.SerializeObject(poliza));
            }
            else 
                if(accion == "emergencia")
            {
                intent.PutExtra("polizaEmergencia", JsonConvert.SerializeObject(poliza));
            }
            else 
                if (accion == "robo")
            {
                // The robo key is used exactly as spelled; cerrar and OnActivityResult use the
                // same string.
                intent.PutExtra("enckontrackRobo", JsonConvert.SerializeObject(poliza));
            }
            else
                if (accion == "seleccionarAjustador")
            {
                evaluarAjustadior(poliza);
                return;
            }
            else
                if (accion == "colision")
            {
                intent.PutExtra("polizaColision", JsonConvert.SerializeObject(poliza));
            }

            SetResult(Result.Ok, intent);
            Finish();

        }

        /// <summary>
        /// Async void, so returnPoliza returns right away while this runs. A loading dialog covers
        /// the query for an open claim on the policy number and inciso; only if it completes
        /// without throwing is the policy returned under "polizaAjustador", added to the Intent
        /// returnPoliza created. Any exception shows its message and keeps the activity open so
        /// another policy can be picked.
        /// </summary>
        private async void evaluarAjustadior(Poliza poliza)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            try
            {
                IPolizaDetalle polizaDetalle = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                await polizaDetalle.consultaSiniestroAbierto(poliza.Numero, poliza.Inciso);

                // Reached only when consultaSiniestroAbierto did not throw; a
                // ReporteAbiertoException, caught below, is how an open claim stops the selection.
                intent.PutExtra("polizaAjustador", JsonConvert.SerializeObject(poliza));
                SetResult(Result.Ok, intent);
                Finish();
                // Finish is requested before the loading dialog is dismissed.
                await progress.Dismiss();
            }
            catch (ReporteAbiertoException e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                await progress.Dismiss();
            }
            catch (ServiceException e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                await progress.Dismiss();
            }
            catch (Exception e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                await progress.Dismiss();
            }

          

        }
        /// <summary>
        /// Opens ConfiguracionPolizaEditar with the policy as JSON under "object", as a normal
        /// start rather than for result, so this activity stays underneath.
        /// </summary>
        private void editarPoliza(Poliza poliza)
        {
            intent = new Intent(ApplicationContext, typeof(ConfiguracionPolizaEditar));
            intent.PutExtra("object", JsonConvert.SerializeObject(poliza));
            StartActivity(intent);
        }

        /// <summary>
        /// Asks for confirmation before deleting. The language is the saved preference; when that
        /// is 0 the device locale is mapped instead, e.g. "ko_KR" splits to "ko", which cod_idioma
        /// turns into 4. Language 4 gets a hardcoded Korean sentence around the alias; every other
        /// value uses the localized resource text followed by ": ", the alias and "?".
        /// </summary>
        private void eliminarPoliza(Poliza poliza)
        {
            int idioma = pref.getIdioma();
            if (idioma == 0)
            {
                string culture = this.Resources.Configuration.Locale.ToString();
                var temp = culture.Split('_');
                idioma = cod_idioma(temp[0]);
            }

            string message = "";
            if (idioma == 4)
                message = "당신이 " + poliza.Alias + " 별명 정책을 삭제 하시겠습니까?";
            else
                message = RecursosApp.MensajeConfirmarEliminarPoliza + ": " + poliza.Alias + "?";

            var alertConfirm = new global::AndroidX.AppCompat.App.AlertDialog.Builder(this);
            alertConfirm.SetTitle(RecursosApp.Informacion);
            alertConfirm.SetMessage(message);
            // Cancel only closes the dialog; nothing is deleted.
            alertConfirm.SetNegativeButton(RecursosApp.Cancelar, (sender, e) =>
            {
                return;
            });

            // Deletion runs only from this positive button.
            alertConfirm.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
            {
                accionEliminarPoliza(poliza);
            });

            alertConfirm.Show();
        }

        /// <summary>
        /// Maps a two-letter language code to the app's language number: es 1, en 2, ja 3, ko 4.
        /// Any other code, including an empty one, gives 0.
        /// </summary>
        private int cod_idioma(string idioma)
        {
            int idiomaX = 0;
            switch (idioma)
            {
                case "es":
                    idiomaX = 1;
                    break;
                case "en":
                    idiomaX = 2;
                    break;
                case "ja":
                    idiomaX = 3;
                    break;
                case "ko":
                    idiomaX = 4;
                    break;

            }

            return idiomaX;
        }
        /// <summary>
        /// Async void started from the dialog button; the deletion call receives the policy number,
        /// inciso and the device's Android ID. Success shows a message and the activity stays open.
        /// </summary>
        private async void accionEliminarPoliza(Poliza plz)
        {
            try
            {
                // Eliminar Poliza de BD
                IPolizaConf polizaConf = new PolizaConf(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal));
                String androidID = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
                await polizaConf.eliminarPoliza(plz.Numero, plz.Inciso, androidID);

                Alert alert = new Alert();
                alert.Informacion(RecursosApp.MensajePolizaEliminada, this).Show();

            }
            catch (ServiceException e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                System.Console.WriteLine("Error Service: " + e.Message);
            }
            catch (DatabaseException e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                System.Console.WriteLine("Error Database: " + e.Message);
            }
            catch (RestException e)
            {
                Alert alert = new Alert();
                alert.Aviso(e.Message, this).Show();
                System.Console.WriteLine("Error REST: " + e.Message);
            }
            catch (Exception e)
            {
                Alert alert = new Alert();
                alert.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajePolizaNoEliminada), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }
        /// <summary>
        /// Home, the up arrow, goes through cerrar so the caller gets the same empty result as on a
        /// key press. action_ayuda opens PolizaLista, though OnCreateOptionsMenu hides that item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    cerrar();
                    return true;
                case Resource.Id.action_ayuda:
                    listaPolizas(accion);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Closes without a selection. For each returning action it still answers Result.Ok, with
        /// an empty string under the same key a selection would use; for editar, eliminar or a
        /// missing action it only finishes.
        /// </summary>
        private void cerrar()
        {
            if (accion == "asistenciaVial")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaVial", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else
                if (accion == "asistenciaGrua")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaGrua", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else
                if (accion == "asistenciaCerrajero")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaCerrajero", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else if (accion == "emergencia")
            {
                intent = new Intent();
                intent.PutExtra("polizaEmergencia", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else if (accion == "robo")
            {
                intent = new Intent();
                intent.PutExtra("enckontrackRobo", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else if (accion == "seleccionarAjustador")
            {
                intent = new Intent();
                intent.PutExtra("polizaAjustador", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else if (accion == "colision")
            {
                intent = new Intent();
                intent.PutExtra("polizaColision", "");
                SetResult(Result.Ok, intent);
                Finish();
            }
            else
                Finish();

        }

        /// <summary>
        /// Every key press, not only Back, is passed to the base class and then closes through
        /// cerrar; returning true marks the event handled.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);
            cerrar();
            return true;
        }

        /// <summary>
        /// Starts PolizaLista for result, passing the current action as its "accion" extra.
        /// </summary>
        private void listaPolizas(string accion)
        {
            intent = new Intent(ApplicationContext, typeof(PolizaLista));
            intent.PutExtra("accion", accion);
            StartActivityForResult(intent, 1);
        }

        /// <summary>
        /// A result that comes back without an Intent, as PolizaLista leaves for colision when it
        /// is closed, is ignored; requestCode and resultCode are not checked.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (data == null) return;
            // Reads the extra named after the action, the same keys returnPoliza writes. For
            // editar, eliminar or a missing action no branch matches and plzReturn keeps its
            // previous value.
            if (accion == "asistenciaVial")
                plzReturn = data.GetStringExtra("polizaAsistenciaVial");
            else 
                if (accion == "asistenciaGrua")
                plzReturn = data.GetStringExtra("polizaAsistenciaGrua");
            else if (accion == "asistenciaCerrajero")
                plzReturn = data.GetStringExtra("polizaAsistenciaCerrajero");
            else
                if (accion == "emergencia")
                plzReturn = data.GetStringExtra("polizaEmergencia");
            else
                if (accion == "robo")
                plzReturn = data.GetStringExtra("enckontrackRobo");
            else if (accion == "seleccionarAjustador")
                plzReturn = data.GetStringExtra("polizaAjustador");
            else if (accion == "colision")
                plzReturn = data.GetStringExtra("polizaColision");
        }

        /// <summary>
        /// When returning from PolizaLista, Android calls OnActivityResult before OnResume, so
        /// plzReturn already holds its choice here. On first start plzReturn is null and only
        /// base.OnResume runs.
        /// </summary>
        protected override void OnResume()
        {
            polizaReturn = null;

            if (!string.IsNullOrEmpty(plzReturn))
            {
                polizaReturn = JsonConvert.DeserializeObject<Poliza>(plzReturn);
                // For seleccionarAjustador the received JSON is passed back unchanged, without the
                // open-claim check evaluarAjustadior makes for rows picked on this screen.
                if (accion == "seleccionarAjustador")
                {
                    intent = new Intent();
                    intent.PutExtra("polizaAjustador", plzReturn);
                    SetResult(Result.Ok, intent);
                    Finish();
                }
                else
                {
                    // Other actions go through returnPoliza, which re-serializes the policy under
                    // the action's key and finishes.
                    returnPoliza(polizaReturn);
                    Finish();
                }
            }

            base.OnResume();

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.seleccionar_poliza_menu, menu);
            // The help item is hidden right after inflation.
            menu.FindItem(Resource.Id.action_ayuda).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }
    }
}
