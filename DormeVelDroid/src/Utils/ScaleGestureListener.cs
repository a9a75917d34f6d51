using Android.Gms.Maps;
using Android.Views;

namespace DormeVel.Droid.Utils
{
    /// <summary>
    /// Clase que redondea la escala del valor tocado en el mapa.
    /// </summary>
    public class ScaleGestureListener : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener
    {
        /// <summary>
        /// Used as the listener for two-finger zoom on the map screens; it keeps the last span and
        /// step time between events.
        /// </summary>
        GoogleMap gogleMap;
        float lastSpan = -1;
        float lastZoomTime;

        /// <summary>
        /// Método constructor.
        /// </summary>
        /// <param name="gogleMap"></param>
        public ScaleGestureListener(GoogleMap gogleMap)
        {
            this.gogleMap = gogleMap;
        }

        /// <summary>
        /// Función para redondear los valores tocantes en el mapa.
        /// </summary>
        /// <param name="detector"></param>
        /// <returns>Valor redondeado en el mapa.</returns>
        public bool OnScale(ScaleGestureDetector detector)
        {
            // The first OnScale call after the gesture begins only records the span as a baseline.
            if (lastSpan == -1)
            {
                lastSpan = detector.CurrentSpan;
            }
            else if (detector.EventTime - lastZoomTime >= (50))
            {
                lastZoomTime = detector.EventTime;
                gogleMap.AnimateCamera(CameraUpdateFactory.ZoomBy(getZoomValue(detector.CurrentSpan, lastSpan)), 40, null);
                lastSpan = detector.CurrentSpan;
            }

            return false;
        }

        /// <summary>
        /// Iniciar el calculo de la escala de deteccción de gestos.
        /// </summary>
        /// <param name="detector"></param>
        /// <returns>True para ccontinuar con la detección.</returns>
        public bool OnScaleBegin(ScaleGestureDetector detector)
        {
            lastSpan = -1;
            // Resetting the step time lets the first zoom of a new gesture apply at once.
            lastZoomTime = 0;
            return true;
        }

        /// <summary>
        /// Finalizar la escala de detección de gestos.
        /// </summary>
        /// <param name="detector"></param>
        public void OnScaleEnd(ScaleGestureDetector detector)
        {
            lastZoomTime = 0;
            lastSpan = -1;
        }

        /// <summary>
        /// Calcula la escala del gesto hecho en el mapa.
        /// </summary>
        /// <param name="currentSpan"></param>
        /// <param name="lastSpan"></param>
        /// <returns>Valor de la escala del gesto hecho.</returns>
        public float getZoomValue(float currentSpan, float lastSpan)
        {
            // Zoom levels are log base 1.55 of the span ratio: a span going from 200 to 310 px
            // gives exactly +1 level.
            return (float)((System.Math.Log((double)(currentSpan / lastSpan))) / System.Math.Log(1.55));
        }
    }
}
