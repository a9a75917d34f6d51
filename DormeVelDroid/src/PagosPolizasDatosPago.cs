/*
 * Collects card payment details for a policy and passes them on to a confirmation screen. OnCreate
 * reads a payment-query object and a policy from JSON intent extras. It fills each spinner with a
 * placeholder at position 0 followed by the real choices, and wires the confirm button to
 * confirmarPago. confirmarPago checks the fields in a fixed order and stops at the first failure
 * with an alert. It then builds a PolizaPagoRestRequest, turning spinner positions into values by
 * subtracting one for the placeholder, and starts PagosPolizasConfirmacionPago with the query, the
 * request and the policy serialized as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Java.Util;
using Newtonsoft.Json;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.PagoPoliza;
using DormeVel.Servicios;
using DormeVel.Servicios.Pagos;
using Android.Util;
using Android.Graphics;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class PagosPolizasDatosPago : AndroidX.AppCompat.App.AppCompatActivity
    {
        LinearLayout mainP;

        TextView PagosTxtVigencia;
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
        /// Year labels for the year spinner, with the placeholder at index 0; confirmarPago reads
        /// them back by the spinner's selected position.
        /// </summary>
        List<string> listAnios = new List<string>();
        /// <summary>
        /// Captured once when the activity object is created, so the year list and the expiry check
        /// in confirmarPago both use the same moment.
        /// </summary>
        DateTime localDate = DateTime.Now;

        /// <summary>
        /// Filled with the enum values in Enum.GetValues order; confirmarPago indexes them by card
        /// spinner position minus one.
        /// </summary>
        IEnumerable<TipoTarjetaPago> listTipoTarjeta;
        /// <summary>
        /// Indexed by payment-method spinner position minus one, so enum order must follow the
        /// spinner order (cash first, then installments).
        /// </summary>
        IEnumerable<TipoFormaPago> listFormaPago;

        /// <summary>
        /// arrayMesesSinIntereses holds the server's month options without a placeholder, while
        /// arrayMensualidades prepends "MSI". Spinner position p therefore maps to
        /// arrayMesesSinIntereses[p - 1].
        /// </summary>
        String[] arrayMeses, arrayMensualidades, arrayTipoTarjeta, arrayTipoFormaPago, arrayMesesSinIntereses;

        LinearLayout layoutMesesIntereses;

        ScrollView scrollView;

        Intent intent;
        AndroidX.AppCompat.App.AlertDialog.Builder alert;



        /// <summary>
        /// Clears every child view of the main layout after the base teardown and then forces a
        /// garbage collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.DatosPago;
            base.OnCreate(savedInstanceState);
            var detallePago = this.Intent.GetStringExtra("object");
            var polizaSeleccionada = this.Intent.GetStringExtra("objectPoliza");

            SetContentView(Resource.Layout.activity_pagospolizas_datospago);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainPolizas);

            AndroidX.AppCompat.Widget.Toolbar topBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.topBarP);
            topBar.SetTitleTextColor(Color.ParseColor("#910580"));
            topBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            topBar.SetBackgroundColor(Color.White);
            SetSupportActionBar(topBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Both extras are deserialized once here, and the confirm handler captures these
            // instances for every later tap.
            ConsultaPago plazo = JsonConvert.DeserializeObject<ConsultaPago>(detallePago);
            Poliza seleccionada = JsonConvert.DeserializeObject<Poliza>(polizaSeleccionada);

            Button PagosBtnConfirmar = FindViewById<Button>(Resource.Id.btnConfirmarPago);
            PagosBtnConfirmar.Click += delegate {
                confirmarPago(seleccionada, plazo);
            };
            PagosSpinnerFormaPago = FindViewById<Spinner>(Resource.Id.spinnerFormaPago);
            PagosTitularTarjeta = FindViewById<EditText>(Resource.Id.edTitularTarjeta);
            PagosNumeroTarjeta = FindViewById<EditText>(Resource.Id.edNumeroTarjeta);
            PagosSpinnerTipoTarjeta = FindViewById<Spinner>(Resource.Id.spinnerTipoTarjeta);
            PagosSpinnerMes = FindViewById<Spinner>(Resource.Id.spinnerMes);
            PagosSpinnerAnio = FindViewById<Spinner>(Resource.Id.spinnerAnio);
            PagosCodigoSeguridad = FindViewById<EditText>(Resource.Id.edCodigoSeguridad);
            PagosCorreoElectronico = FindViewById<EditText>(Resource.Id.edCorreoElectronicoPoliza);
            PagosSpinnerMesesIntereses = FindViewById<Spinner>(Resource.Id.spinnerMesesIntereses);
            layoutMesesIntereses = FindViewById<LinearLayout>(Resource.Id.layoutMesesIntereses);
            PagosTxtVigencia = FindViewById<TextView>(Resource.Id.txtVigencia);


            // Invisible rather than Gone, so the installment row keeps its space while hidden; it
            // only becomes visible through the payment-method listener below.
            layoutMesesIntereses.Visibility = ViewStates.Invisible;
            scrollView = FindViewById<ScrollView>(Resource.Id.scrollMain);

            PagosTitularTarjeta.Hint = RecursosApp.TitularTarjeta;
            PagosNumeroTarjeta.Hint = RecursosApp.NumeroTarjeta;
            PagosTxtVigencia.Text = RecursosApp.Vigencia;
            PagosCodigoSeguridad.Hint = RecursosApp.CodigoSeguridad;
            PagosCorreoElectronico.Hint = RecursosApp.CorreoElectronico;
            PagosBtnConfirmar.Text = RecursosApp.ConfirmarPago;
            
            // On focus the card number field is scrolled to the top of the ScrollView, using its Y
            // offset inside the scrolled content.
            PagosNumeroTarjeta.FocusChange += (sender, e) => {
                if (e.HasFocus){
                    scrollView.ScrollTo(0, (int)PagosNumeroTarjeta.GetY());
                }
            };
            
            PagosNumeroTarjeta.SetOnEditorActionListener(new KeyboardOnEditAction());
            // A tap on an already focused field raises no focus change, so the click repeats the
            // scroll after a 100 ms delay.
            PagosNumeroTarjeta.Click += async delegate {
                await System.Threading.Tasks.Task.Delay(100);
                scrollView.ScrollTo(0, (int)PagosNumeroTarjeta.GetY());
            };
            
            EditText[] list = { PagosTitularTarjeta, PagosNumeroTarjeta, PagosCodigoSeguridad, PagosCorreoElectronico };
            new ScrollToEditText(scrollView, list).init();

            // Installment options exist only when the query has conMSI set. Otherwise no listener
            // is attached, and the installment row stays invisible for the life of the screen.
            if (plazo.conMSI){
                arrayMesesSinIntereses = plazo.msi.meses;
                List<string> listAuxMeses = new List<string>();
                listAuxMeses.Add("MSI");
                foreach (String mes in arrayMesesSinIntereses)
                {
                    listAuxMeses.Add(mes);
                }

                arrayMensualidades = listAuxMeses.ToArray();

                ArrayAdapter<string> adapterMeses = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayMensualidades);
                PagosSpinnerMesesIntereses.Adapter = adapterMeses;
                
                arrayTipoFormaPago = new string[]{ RecursosApp.Formapago, RecursosApp.PagoContado, RecursosApp.MSI };
                // Position 2 is the installment entry. Every change of payment method resets the
                // installment spinner to its placeholder, so a stale month count never carries
                // over after switching to cash and back.
                PagosSpinnerFormaPago.ItemSelected += (sender, e) =>
                {
                    if (e.Position == 2){
                        layoutMesesIntereses.Visibility = ViewStates.Visible;
                    }else{
                        layoutMesesIntereses.Visibility = ViewStates.Invisible;
                    }
                    PagosSpinnerMesesIntereses.SetSelection(0);
                };
            }else{
                // Without installments the list has only placeholder and cash, so position 2
                // cannot be selected.
                arrayTipoFormaPago = new string[]{ RecursosApp.Formapago, RecursosApp.PagoContado };
            }
            
            ArrayAdapter<string> adapterFormaPago = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayTipoFormaPago);
            PagosSpinnerFormaPago.Adapter = adapterFormaPago;
            
            listFormaPago = Enum.GetValues(typeof(TipoFormaPago)).Cast<TipoFormaPago>();
            listTipoTarjeta = Enum.GetValues(typeof(TipoTarjetaPago)).Cast<TipoTarjetaPago>();
            
            // Positions 1 to 3 here are what confirmarPago relies on for the security-code length
            // rule and for the listTipoTarjeta lookup.
            arrayTipoTarjeta = new string[] { RecursosApp.TipoTarjeta, "Visa", "MasterdCard", "American Express" };
            ArrayAdapter<string> adapterTipoTarjeta = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayTipoTarjeta);
            PagosSpinnerTipoTarjeta.Adapter = adapterTipoTarjeta;

            arrayMeses = new string[] { RecursosApp.Mes, "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            ArrayAdapter<string> adapterMes = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayMeses);
            PagosSpinnerMes.Adapter = adapterMes;

            listAnios.Add(RecursosApp.Anio);
            // Nine years starting with the current one. For example, in 2025 the spinner shows the
            // placeholder and then 2025 through 2033.
            for (int i = 0; i < 9; i++){
                var anio = localDate.Year + i;
                string auxAnio = anio.ToString();
                listAnios.Add(auxAnio);
            }

            string[] arrayAnio = listAnios.ToArray();
            ArrayAdapter<string> adapterAnio = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayAnio);
            PagosSpinnerAnio.Adapter = adapterAnio;

        }

        /// <summary>
        /// Validates the form, builds the payment request and opens the confirmation screen. Each
        /// failed check shows its own alert, dismisses the loading indicator and returns, so only
        /// the first problem is reported.
        /// </summary>
        async void confirmarPago(Poliza plz, ConsultaPago consultaPago){
            
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            int formaPago;
            int selectionPositionTarjeta;

            try {

                formaPago = PagosSpinnerFormaPago.SelectedItemPosition;
                selectionPositionTarjeta = PagosSpinnerTipoTarjeta.SelectedItemPosition;
                var selectedMes = PagosSpinnerMes.SelectedItemPosition;
                var selectedAnio = PagosSpinnerAnio.SelectedItemPosition;
                int actualMes = localDate.Month; //1 - 12
                int actualAnio = localDate.Year;
                // Read before validation, so these may still hold placeholder text. They are only
                // parsed after the month and year positions have been checked to be non-zero.
                var mesS = arrayMeses.GetValue(selectedMes);
                var anioS = listAnios[selectedAnio];

                // Position 0 is the placeholder, so no payment method has been chosen.
                if (formaPago == 0){
                    alert = new Alert().Aviso(RecursosApp.MensajePagoRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (consultaPago.conMSI){
                    int formaPagoMSI = PagosSpinnerMesesIntereses.SelectedItemPosition;
                    // With installments chosen (position 2), a month count other than the "MSI"
                    // placeholder is required.
                    if (formaPago == 2 && formaPagoMSI == 0){
                        alert = new Alert().Aviso(RecursosApp.MensajeSeleccioneMSI, this);
                        alert.Show();
                        await progress.Dismiss();
                        return;
                    }
                }

                if (string.IsNullOrEmpty(PagosTitularTarjeta.Text)){
                    alert = new Alert().Aviso(RecursosApp.MensajeNombreTitularRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // The holder name may contain only ASCII letters, digits, spaces, dots and a few
                // accented characters given as Unicode escapes; an empty name was already rejected
                // above.
                if (!(Regex.Match(PagosTitularTarjeta.Text, "^[a-zA-Z0-9 \\u00F1\\u00E1\\u00E9\\u00ED\\u00F3\\u00FA .]+$")).Success){
                    alert = new Alert().Aviso(RecursosApp.MensajeNoCaracteresEspeciales, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (selectionPositionTarjeta == 0){
                    alert = new Alert().Aviso(RecursosApp.MensajeSeleccioneTarjeta, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (string.IsNullOrEmpty(PagosNumeroTarjeta.Text)) {
                    alert = new Alert().Aviso(RecursosApp.MensajeNumeroTarjetaRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Accepts 13- or 16-digit numbers starting with 4, 16-digit numbers starting with
                // 51–55, and 15-digit numbers starting with 34 or 37. Spaces or dashes fail the
                // match. The pattern is not tied to the card type selected in the spinner.
                if (!(Regex.Match(PagosNumeroTarjeta.Text, "^(?:4[0-9]{12}(?:[0-9]{3})?|5[1-5][0-9]{14}|3[47][0-9]{13})$")).Success){
                    alert = new Alert().Aviso(RecursosApp.MensajeNumeroTarjetaInvalido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (selectedMes == 0){
                    alert = new Alert().Aviso(RecursosApp.MensajeMesRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (selectedAnio == 0){
                    alert = new Alert().Aviso(RecursosApp.MensajeAnioRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Rejects only a past month in the current year. For example, in March (3) with
                // the current year selected, "02" is rejected and "03" passes; later years are
                // never rejected here, and earlier years cannot be selected.
                if (actualMes > int.Parse(mesS.ToString()) & actualAnio == int.Parse(anioS)){
                    alert = new Alert().Aviso(RecursosApp.MensajeFechaVencimientoErronea, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (string.IsNullOrEmpty(PagosCodigoSeguridad.Text)){
                    alert = new Alert().Aviso(RecursosApp.MensajeNumeroSeguridadRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Positions 1 and 2 (Visa, Mastercard) need exactly 3 characters and position 3
                // (American Express) needs 4. Only the length is checked here, not whether the
                // characters are digits.
                if (selectionPositionTarjeta == 1 || selectionPositionTarjeta == 2){
                    if (PagosCodigoSeguridad.Text.Length != 3){
                        alert = new Alert().Aviso(RecursosApp.MensajeLongitudNumeroSeguridad, this);
                        alert.Show();
                        await progress.Dismiss();
                        return;
                    }
                }
                
                if (selectionPositionTarjeta == 3){
                    if (PagosCodigoSeguridad.Text.Length != 4){
                        alert = new Alert().Aviso(RecursosApp.MensajeLongitudNumeroSeguridadAmex, this);
                        alert.Show();
                        await progress.Dismiss();
                        return;
                    }
                }

                // An all-zero code of either allowed length is rejected after the length check.
                if (PagosCodigoSeguridad.Text.Equals("000") || PagosCodigoSeguridad.Text.Equals("0000")){
                    alert = new Alert().Aviso(RecursosApp.MensajeErrorNumeroSeguridad, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                if (string.IsNullOrEmpty(PagosCorreoElectronico.Text)){
                    alert = new Alert().Aviso(RecursosApp.MensajeCorreoRequerido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }

                // Uses Android's built-in email address pattern.
                if (!Android.Util.Patterns.EmailAddress.Matcher(PagosCorreoElectronico.Text).Matches()) {
                    alert = new Alert().Aviso(RecursosApp.MensajeCorreoInvalido, this);
                    alert.Show();
                    await progress.Dismiss();
                    return;
                }
                             
                var peticion = new PolizaPagoRestRequest();
                           
                peticion.poliza = plz.Numero;
                peticion.inciso = plz.Inciso;
                peticion.ccv = PagosCodigoSeguridad.Text;
                peticion.mail = PagosCorreoElectronico.Text;
                peticion.numeroTarjeta = PagosNumeroTarjeta.Text; 
                // Subtracting one skips the placeholder. For example, payment position 2
                // (installments) takes the second TipoFormaPago value, and card position 3 takes
                // the third TipoTarjetaPago value.
                peticion.tipoPago = listFormaPago.ElementAt(formaPago - 1).ToString();
                peticion.tipoTarjeta = listTipoTarjeta.ElementAt(selectionPositionTarjeta - 1).ToString();
                peticion.titular = PagosTitularTarjeta.Text;
                // Keeps the last two digits of the four-digit year, e.g. "2031" becomes "31"; the
                // month keeps its two-digit label such as "07".
                peticion.vAnio = anioS.Substring(2, 2);
                peticion.vMes = mesS.ToString();
                
                // With installments, the selected month count is sent, offset by one for the "MSI"
                // placeholder; e.g. position 2 sends meses[1]. Any other case sends a null vMSI.
                if (consultaPago.conMSI) {
                    
                    int selectionPositionMSI = PagosSpinnerMesesIntereses.SelectedItemPosition;

                    if (formaPago == 2){
                        if (selectionPositionMSI == 0){
                            alert = new Alert().Aviso(RecursosApp.MensajeSeleccioneMSI, this);
                            alert.Show();
                            await progress.Dismiss();
                            return;
                        }
                        peticion.vMSI = arrayMesesSinIntereses.ElementAt(selectionPositionMSI - 1);
                    }else{
                        peticion.vMSI = null;
                    }
                } else {
                    peticion.vMSI = null;
                
                }

                // The confirmation screen receives the original query, the filled request and the
                // policy, each as JSON under its own key.
                intent = new Intent(this, typeof(PagosPolizasConfirmacionPago));
                intent.PutExtra("objectConsultaPago", JsonConvert.SerializeObject(consultaPago));
                intent.PutExtra("object", JsonConvert.SerializeObject(peticion));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                await progress.Dismiss();
                StartActivity(intent); 
                 
            }catch (DormeVel.Exceptions.ServiceException se){
				
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
			}catch (Exception ex){
                
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeErrorConfirmarPago), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
			}

        }

        /// <summary>
        /// The home (up) arrow enabled in OnCreate closes this screen and returns to the previous
        /// activity.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item){
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
