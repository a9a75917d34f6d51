using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace DormeVel.Droid.Utils
{
    /// <summary>
    /// Clase que modifica el gesto de escritura en el mapa.
    /// </summary>
    public class CustomMapView : MapView
    {
        /// <summary>
        /// Count of fingers on the map, tracked from touch actions so two-finger gestures can be
        /// routed to the scale detector.
        /// </summary>
        int fingers;
        GoogleMap googleMap;
        long lastZoomTime;
        float lastSpan = -1;
        Handler handler = new Handler();
        ScaleGestureDetector scaleGestureDetector;
        GestureDetector gestureDetector;

        /// <summary>
        /// Método constructor, id: 1
        /// </summary>
        /// <param name="context"></param>
        public CustomMapView(Context context) : base(context)
        {

        }

        /// <summary>
        /// Método constructor, id: 2
        /// </summary>
        /// <param name="context"></param>
        /// <param name="options"></param>
        public CustomMapView(Context context, GoogleMapOptions options) : base(context, options)
        {

        }

        /// <summary>
        /// Inicializar las funciones.
        /// </summary>
        /// <param name="map"></param>
        public void init(GoogleMap map)
        {
            googleMap = map;
            // The listener receives copies of lastSpan and lastZoomTime, so it keeps its own state
            // apart from these fields.
            ScaleGestureListe listener = new ScaleGestureListe(lastSpan, lastZoomTime, googleMap);
            scaleGestureDetector = new ScaleGestureDetector(Context, listener);
            GestureListener gestureListener = new GestureListener(this, googleMap);
            gestureDetector = new GestureDetector(Context, gestureListener);
        }

        /// <summary>
        /// Evento que controla los cambios en la pantalla táctil.
        /// </summary>
        /// <param name="ev"></param>
        /// <returns></returns>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // The double-tap detector always sees every event, before the finger count is updated.
            gestureDetector.OnTouchEvent(ev);

            // Down sets the count to 1 and Up resets it to 0, so a lost PointerUp event cannot
            // leave the count stuck.
            switch (ev.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.PointerDown:
                    fingers++;
                    break;
                case MotionEventActions.PointerUp:
                    fingers--;
                    break;
                case MotionEventActions.Up:
                    fingers = 0;
                    break;
                case MotionEventActions.Down:
                    fingers = 1;
                    break;
            }

            // With exactly one finger the gesture state is left unchanged, so a scroll can
            // continue after a pinch.
            if (fingers > 1)
            {
                disableScrolling();
            }
            else if (fingers < 1)
            {
                enableScrolling();
            }

            if (fingers > 1)
            {
                // With two or more fingers the map never receives the event; zoom is driven only
                // through the scale listener.
                return scaleGestureDetector.OnTouchEvent(ev);
            }
            else
            {
                return base.DispatchTouchEvent(ev);
            }
        }

        /// <summary>
        /// Habilitar scrolling.
        /// </summary>
        private void enableScrolling()
        {
            if (googleMap != null && !googleMap.UiSettings.ScrollGesturesEnabled)
            {
                googleMap.UiSettings.SetAllGesturesEnabled(true);
            }
        }

        /// <summary>
        /// Deshabilitar sacrolling.
        /// </summary>
        private void disableScrolling()
        {
            // Clears any pending callbacks on the handler before gestures are turned off.
            handler.RemoveCallbacksAndMessages(null);

            if (googleMap != null && googleMap.UiSettings.ScrollGesturesEnabled)
            {
                googleMap.UiSettings.SetAllGesturesEnabled(false);
            }
        }

        /// <summary>
        /// Clase que escucha la interación con la pantalla táctil.
        /// </summary>
        private class ScaleGestureListe : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener
        {
            GoogleMap gogleMap;
            float lastSpan;
            float lastZoomTime;

            /// <summary>
            /// Método constructor, id: 1
            /// </summary>
            /// <param name="lastSpan"></param>
            /// <param name="lastZoomTime"></param>
            /// <param name="gogleMap"></param>
            public ScaleGestureListe(float lastSpan, float lastZoomTime, GoogleMap gogleMap)
            {
                this.lastSpan = lastSpan;
                this.lastZoomTime = lastZoomTime;
                this.gogleMap = gogleMap;
            }

            /// <summary>
            /// Evento que inicializan la interacción con la pantalla táctil.
            /// </summary>
            /// <param name="detector"></param>
            /// <returns></returns>
            public bool OnScale(ScaleGestureDetector detector)
            {
                // The first OnScale call only records the span; zoom starts from the second call
                // onwards.
                if (lastSpan == -1)
                {
                    lastSpan = detector.CurrentSpan;
                }
                else if (detector.EventTime - lastZoomTime >= (50))
                {
                    lastZoomTime = detector.EventTime;
                    gogleMap.AnimateCamera(CameraUpdateFactory.ZoomBy(getZoomValue(detector.CurrentSpan, lastSpan)), 50, null);
                    lastSpan = detector.CurrentSpan;
                }

                return false;
            }

            /// <summary>
            /// Evento que inicializa la iteracción con la pantalla táctil.
            /// </summary>
            /// <param name="detector"></param>
            /// <returns></returns>
            public bool OnScaleBegin(ScaleGestureDetector detector)
            {
                lastSpan = -1;
                return true;
            }

            /// <summary>
            /// Evento de finalización de interacción con la pantalla táctil.
            /// </summary>
            /// <param name="detector"></param>
            public void OnScaleEnd(ScaleGestureDetector detector)
            {
                lastSpan = -1;
            }

            /// <summary>
            /// Obtener valor del zoom.
            /// </summary>
            /// <param name="currentSpan"></param>
            /// <param name="lastSpan"></param>
            /// <returns></returns>
            public float getZoomValue(float currentSpan, float lastSpan)
            {
                // Converts the span ratio to zoom levels in base 1.55: doubling the finger
                // distance gives log(2)/log(1.55) ≈ 1.58 levels, and halving it gives about -1.58.
                return (float)((System.Math.Log((double)(currentSpan / lastSpan))) / System.Math.Log(1.55));
            }
        }

        /// <summary>
        /// Clase que escucha la interacción con gestos.
        /// </summary>
        private class GestureListener : GestureDetector.SimpleOnGestureListener
        {
            private CustomMapView customMapView;
            private GoogleMap googleMap;

            /// <summary>
            /// Método constructor.
            /// </summary>
            /// <param name="customMapView"></param>
            /// <param name="googleMap"></param>
            public GestureListener(CustomMapView customMapView, GoogleMap googleMap)
            {
                this.customMapView = customMapView;
                this.googleMap = googleMap;
            }

            /// <summary>
            /// Evento que inicializa la interacción con gestos.
            /// </summary>
            /// <param name="e"></param>
            /// <returns></returns>
            public override bool OnDoubleTap(MotionEvent e)
            {
                // Map gestures are turned off before animating and return only when a later touch
                // ends with no fingers on the screen.
                customMapView.disableScrolling();
                googleMap.AnimateCamera(CameraUpdateFactory.ZoomIn(), 400, null);
                return true;
            }
        }
    }
}
