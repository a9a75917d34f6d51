/*
 * Collects and checks card payment details, then hands them to the confirmation screen; nothing in
 * it calls a service. OnCreate reads a ConsultaDeducible from the "object" extra, fills the
 * spinners and makes the form scroll to the active text field. Its conMSI flag decides whether the
 * months-without-interest option exists at all. On the validate button, confirmarPago reads the
 * spinner positions and rejects the first failed check with an alert. Otherwise it maps the
 * positions onto enum values and month lists and starts PagosDeducibleConfirmacionPago with the
 * new ReciboDeducibleRestRequest under "objectRequest" and the original consultation under
 * "object". Each spinner has a prompt at position 0, which the checks treat as nothing chosen.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using System.Collections.Generic;
using System;
using System.Linq;
using DormeVel.ResX;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.PagoDeducible;
using DormeVel.Servicios.Pagos;
using Android.Views;
using Android.Graphics;
using static Android.Widget.TextView;
using DormeVel.Exceptions;
using DormeVel.Servicios;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeducibleDatosPago : AppCompatActivity
    {
        LinearLayout mainP;
        Spinner PagosSpinnerFormaPago;
        EditText PagosTitularTarjeta;
        EditText PagosNumeroTarjeta;
        Spinner PagosSpinnerTipoTarjeta;
        Spinner PagosSpinnerMes;
        Spinner PagosSpinnerAnio;
        Spinner PagosSpinnerMesesIntereses;
        EditText PagosCodigoSeguridad;
        EditText PagosCorreoElectronico;

        /// <summary>
        /// Index 0 is the year prompt, followed by the current year and the eight after it;
        /// confirmarPago reads it by the year spinner's position.
        /// </summary>
        List<String> listAnios = new List<string>();

        /// <summary>
        /// Holds enum values in Enum.GetValues order, which is ascending underlying value. Card
        /// spinner position p maps to element p - 1, so the spinner labels must follow this order.
        /// </summary>
        IEnumerable<TipoTarjetaPago> listTipoTarjeta;

        /// <summary>
        /// Payment-type spinner position p maps to element p - 1 of this sequence in the same way.
        /// </summary>
        IEnumerable<TipoFormaPago> listFormaPago;

        /// <summary>
        /// Read once when the activity object is created; the year list and the expiry check both
        /// use it, so they agree on the current month and year.
        /// </summary>
        DateTime localDate = DateTime.Now;

        string[] arrayMeses;
        string[] arrayMensualidades;
        string[] arrayTipoTarjeta;
        string[] arrayTipoFormaPago;
        /// <summary>
        /// The month options from consultaDeducible.msi.meses, without the placeholder; set only
        /// when conMSI is true.
        /// </summary>
        string[] arrayMesesSinIntereses;

        LinearLayout layoutMesesIntereses;
        ScrollView scrollView;

        Intent intent;
        AndroidX.AppCompat.App.AlertDialog.Builder alert;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.DatosPago;

            string cve = Intent.GetStringExtra("object");
            ConsultaDeducible consultaDeducible = JsonConvert.DeserializeObject<ConsultaDeducible>(cve);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_deducible_pagos_datos_pago);

            mainP = FindViewById<LinearLayout>(Resource.Id.main);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            PagosSpinnerFormaPago = FindViewById<Spinner>(Resource.Id.pagosSpinnerFormaPago);

            PagosTitularTarjeta = FindViewById<EditText>(Resource.Id.pagosTitularTarjeta);
            PagosNumeroTarjeta = FindViewById<EditText>(Resource.Id.pagosNumeroTarjeta);
            PagosSpinnerTipoTarjeta = FindViewById<Spinner>(Resource.Id.pagosSpinnerTipoTarjeta);
            PagosSpinnerMes = FindViewById<Spinner>(Resource.Id.pagosSpinnerMes);
            PagosSpinnerAnio = FindViewById<Spinner>(Resource.Id.pagosSpinnerAnio);
            PagosCodigoSeguridad = FindViewById<EditText>(Resource.Id.pagosCodigoSeguridad);
            PagosCorreoElectronico = FindViewById<EditText>(Resource.Id.pagosCorreoElectronico);
            PagosSpinnerMesesIntereses = FindViewById<Spinner>(Resource.Id.pagosSpinnerMesesIntereses);

            layoutMesesIntereses = FindViewById<LinearLayout>(Resource.Id.layoutMesesIntereses);
            // Hidden until the payment type spinner selects months without interest; Invisible
            // still keeps the row's space in the layout.
            layoutMesesIntereses.Visibility = ViewStates.Invisible;

            scrollView = FindViewById<ScrollView>(Resource.Id.scrollView_sv);

            // Each text field scrolls the form to its own Y on focus, and again 100 ms after a
            // click; GetY is measured within the field's parent.
            PagosNumeroTarjeta.FocusChange += (sender, e) =>
            {
                if (e.HasFocus)
                {
                    scrollView.ScrollTo(0, (int)PagosNumeroTarjeta.GetY());
                }
            };

            PagosNumeroTarjeta.SetOnEditorActionListener(new KeyboardOnEditAction());
            PagosNumeroTarjeta.Click += async (sender, e) =>
            {
                await System.Threading.Tasks.Task.Delay(100);
                scrollView.ScrollTo(0, (int)PagosNumeroTarjeta.GetY());
            };

            PagosCodigoSeguridad.FocusChange += (sender, e) =>
            {
                if (e.HasFocus)
                {
                    scrollView.ScrollTo(0, (int)PagosCodigoSeguridad.GetY());
                }
            };
            PagosCodigoSeguridad.SetOnEditorActionListener(new KeyboardOnEditAction());
            PagosCodigoSeguridad.Click += async (sender, e) =>
            {
                await System.Threading.Tasks.Task.Delay(100);
                scrollView.ScrollTo(0, (int)PagosCodigoSeguridad.GetY());
            };

            PagosCorreoElectronico.FocusChange += (sender, e) =>
            {
                if (e.HasFocus)
                {
                    // On focus the e-mail field scrolls to the bottom of the form, not to its own
                    // position; its click handler still uses its own Y.
                    scrollView.FullScroll(FocusSearchDirection.Down);
                }
            };
            PagosCorreoElectronico.SetOnEditorActionListener(new KeyboardOnEditAction());
            PagosCorreoElectronico.Click += async (sender, e) =>
            {
                await System.Threading.Tasks.Task.Delay(100);
                scrollView.ScrollTo(0, (int)PagosCorreoElectronico.GetY());
            };

            if (consultaDeducible.conMSI)
            {
                arrayMesesSinIntereses = consultaDeducible.msi.meses;
                // Position 0 gets the "MSI" placeholder so that spinner index msi maps to
                // arrayMesesSinIntereses[msi - 1]; e.g. months {"3","6"} become {"MSI","3","6"}.
                List<String> fakeMesesSinIntereses = new List<String>();
                fakeMesesSinIntereses.Add("MSI");
                foreach (string ms in arrayMesesSinIntereses)
                {
                    fakeMesesSinIntereses.Add(ms);
                }

                arrayMensualidades = fakeMesesSinIntereses.ToArray();
                ArrayAdapter<String> meses = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, arrayMensualidades);
                PagosSpinnerMesesIntereses.Adapter = meses;

                arrayTipoFormaPago = new string[] { RecursosApp.Formapago, RecursosApp.PagoContado, RecursosApp.MSI };
                // Position 2 is the MSI entry of arrayTipoFormaPago; any other choice hides the
                // months row. Each change resets the months spinner to the placeholder, so after
                // switching to MSI the user must pick a month again.
                PagosSpinnerFormaPago.ItemSelected += (sender, e) =>
                {
                    if (e.Position == 2)
                    {
                        layoutMesesIntereses.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        layoutMesesIntereses.Visibility = ViewStates.Invisible;
                    }
                    PagosSpinnerMesesIntereses.SetSelection(0);
                };

            }
            else
            {
                // Without conMSI only the prompt and cash payment are offered, no ItemSelected
                // handler is attached and the months row stays hidden.
                arrayTipoFormaPago = new string[] { RecursosApp.Formapago, RecursosApp.PagoContado };
            }

            ArrayAdapter<String> Tipoformas = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, arrayTipoFormaPago);
            PagosSpinnerFormaPago.Adapter = Tipoformas;

            listFormaPago = Enum.GetValues(typeof(TipoFormaPago)).Cast<TipoFormaPago>();
            listTipoTarjeta = Enum.GetValues(typeof(TipoTarjetaPago)).Cast<TipoTarjetaPago>();

            // Positions 1 to 3 here become listTipoTarjeta elements 0 to 2 in confirmarPago.
            arrayTipoTarjeta = new string[] { RecursosApp.TipoTarjeta, "Visa", "MasterdCard", "American Express" };
            ArrayAdapter<String> Tarjetas = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, arrayTipoTarjeta);
            PagosSpinnerTipoTarjeta.Adapter = Tarjetas;

            // Position n holds month n zero-padded, so the selected text parses back to the month
            // number, e.g. position 3 is "03", which parses to 3.
            arrayMeses = new string[] { RecursosApp.Mes, "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            ArrayAdapter<String> Meses = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, arrayMeses);
            PagosSpinnerMes.Adapter = Meses;

            listAnios.Add(RecursosApp.Anio);
            // Nine years, starting with the current one, so no past year can be chosen.
            for (int i = 0; i < 9; i++)
            {
                int year = localDate.Year + i;
                String y = year.ToString();
                listAnios.Add(y);
            }

            String[] arrayAnios = listAnios.ToArray();

            ArrayAdapter<String> Anios = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, arrayAnios);
            PagosSpinnerAnio.Adapter = Anios;

            Button btnValidarPago = FindViewById<Button>(Resource.Id.btn_validar_pago);
            btnValidarPago.Click += (b, e) =>
            {
                confirmarPago(consultaDeducible);
            };
            
        }

        private async void confirmarPago(ConsultaDeducible consultaDeducible)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                int formaPago = PagosSpinnerFormaPago.SelectedItemPosition;
                int tipoTarjeta = PagosSpinnerTipoTarjeta.SelectedItemPosition;
                int mes = PagosSpinnerMes.SelectedItemPosition;
                int anio = PagosSpinnerAnio.SelectedItemPosition;

                int localMes = localDate.Month;
                int localYear = localDate.Year;

                Object mesSelected = arrayMeses.GetValue(mes);
                // At position 0 these hold the prompt texts; they are parsed only after the
                // vigencia check has returned for that case.
                string anioSelected = listAnios[anio];

                // Checks run in a fixed order and stop at the first failure: e-mail, payment type,
                // card type, expiry month and year, expiry not before this month, security code
                // length, then all-zero codes. Each failure shows its alert, closes the loading
                // dialog and returns.
                if (!Android.Util.Patterns.EmailAddress.Matcher(PagosCorreoElectronico.Text).Matches())
                {

                    alert = new Alert().Aviso(RecursosApp.MensajeCorreoInvalido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;

                }

                if (formaPago == 0)
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeSeleccionarFormaPago, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;

                }

                if (tipoTarjeta == 0)
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeSeleccioneTarjeta, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (mes == 0 || anio == 0)
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeSeleccionarVigencia, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Rejects only a month earlier than the current one within the current year. With
                // the current month 5, "03" of this year fails and "05" passes; any later year
                // passes with any month.
                if (localMes > Int32.Parse(mesSelected.ToString()) & localYear == Int32.Parse(anioSelected))
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeFechaVencimientoErronea, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Any code of three or more characters passes this length check.
                if (PagosCodigoSeguridad.Text.Length < 3)
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeLongitudNumeroSeguridad, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (PagosCodigoSeguridad.Text.Equals("000") || PagosCodigoSeguridad.Text.Equals("0000"))
                {
                    alert = new Alert().Aviso(RecursosApp.MensajeErrorNumeroSeguridad, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                ReciboDeducibleRestRequest deducibleRequest = new ReciboDeducibleRestRequest();
                deducibleRequest.poliza = consultaDeducible.deducible.poliza;
                deducibleRequest.inciso = consultaDeducible.deducible.inciso;
                deducibleRequest.ccv = PagosCodigoSeguridad.Text;
                deducibleRequest.mail = PagosCorreoElectronico.Text;
                deducibleRequest.numeroTarjeta = PagosNumeroTarjeta.Text;
                // formaPago and tipoTarjeta are at least 1 here, so subtracting one skips the
                // prompt and picks the enum value at that index; e.g. payment position 2 becomes
                // listFormaPago element 1.
                deducibleRequest.tipoPago = listFormaPago.ElementAt(formaPago - 1).ToString();
                deducibleRequest.tipoTarjeta = listTipoTarjeta.ElementAt(tipoTarjeta - 1).ToString();
                deducibleRequest.titular = PagosTitularTarjeta.Text;
                // Keeps characters 2 and 3 of the year, so a four-digit year is sent as its last
                // two digits; the month is sent zero-padded as chosen.
                deducibleRequest.vAnio = anioSelected.Substring(2,2);
                deducibleRequest.vMes = mesSelected.ToString();
                deducibleRequest.siniestro = consultaDeducible.deducible.siniestro;

                // vMSI is set only for the MSI payment type with a month chosen; otherwise it is
                // null, and the confirmation screen reads it only for the MSI type.
                if (consultaDeducible.conMSI)
                {
                    int msi = PagosSpinnerMesesIntereses.SelectedItemPosition;

                    if (formaPago == 2)
                    {
                        // This check runs after the request is built but still before any
                        // navigation, so a missing month choice stops the flow.
                        if (msi == 0)
                        {
                            alert = new Alert().Aviso(RecursosApp.MensajeSeleccioneMSI, this);
                            alert.Show();
                            await progress.Dismiss();
                            return;
                        }
                        deducibleRequest.vMSI = arrayMesesSinIntereses.ElementAt(msi-1);
                    }else
                    {
                        deducibleRequest.vMSI = null;
                    }

                }else
                {
                    deducibleRequest.vMSI = null;
                }

                // PagosDeducibleConfirmacionPago reads both extras under these keys; this screen
                // stays in the back stack.
                intent = new Intent(this, typeof(PagosDeducibleConfirmacionPago));
                intent.PutExtra("objectRequest", JsonConvert.SerializeObject(deducibleRequest));
                intent.PutExtra("object", JsonConvert.SerializeObject(consultaDeducible));
                await progress.Dismiss();
                StartActivity(intent);

            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed parse, gets the generic validation
                // message; only its Message goes to the console.
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeErrorValidarDatosPago), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
