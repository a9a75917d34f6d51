/*
 * A frame layout that sees every touch before its children do. It counts the fingers that are down
 * and records where the first two started, so it can tell a two-finger pinch from a drag. On each
 * event it fetches the map and scale detector from the hosting activity. A pinch turns off the
 * map's rotate and scroll gestures, and lifting the last finger turns them back on. When both
 * tracked fingers have moved past the slop, the event goes to the scale detector instead of the
 * children.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace DormeVel.Droid.Utils
{
    /// <summary>
    /// Clase para corragir cambios de gestos y rotación en el mapa.
    /// </summary>
    public class TouchFrameLayout : Android.Widget.FrameLayout
    {
        /// <summary>
        /// Kept so that every touch can fetch the host activity's map and scale detector.
        /// </summary>
        private Context context;
        /// <summary>
        /// Fingers currently down: raised on Down and PointerDown, lowered on PointerUp and Up, and
        /// reset through Cancel.
        /// </summary>
        private int mPtrCount = 0;
        /// <summary>
        /// Start point of the first finger; -1 means none is recorded.
        /// </summary>
        private float mPrimStartTouchEventX = -1;
        private float mPrimStartTouchEventY = -1;

        /// <summary>
        /// Start point of the second finger; reset to -1 once fewer than two fingers are down.
        /// </summary>
        private float mSecStartTouchEventX = -1;
        private float mSecStartTouchEventY = -1;

        /// <summary>
        /// Distance between the two fingers when the second one touched; isPinchGesture compares
        /// the current distance against it.
        /// </summary>
        private float mPrimSecStartTouchDistance;
        /// <summary>
        /// Threshold in pixels; a move or a change in distance must be strictly greater than this
        /// to count.
        /// </summary>
        private int mViewScaledTouchSlop;

        GoogleMap map;
        LatLng latLng;
        ImageView pin;
        Marker marker;
        ScaleGestureDetector scaleGestureDetector;

        /// <summary>
        /// Método constructor.
        /// </summary>
        /// <param name="context">Clase de localización.</param>
        public TouchFrameLayout(Context context) : base (context)
        {
            this.context = context;
        }

        /// <summary>
        /// Función distribuidora de gestos del layout.
        /// </summary>
        /// <param name="e">Gestos que se pueden realizar.</param>
        /// <returns>Respuesta de la actualización de gestos y rotación.</returns>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Both flags are only set on Move, so for every other action they stay false and the
            // event goes to the children.
            bool scrollTouch = false;
            bool scrollTouch2 = false;

            try
            {
                // The context is cast in turn to Colision, Emergencia and AsistenciaVial; a failed
                // cast is swallowed, so the last type that matches supplies the map and detector.
                map = ((DormeVel.Droid.Controllers.Colision)context).getMap();
                scaleGestureDetector = ((DormeVel.Droid.Controllers.Colision)context).scaleGestureDetector;
            }
            catch (System.Exception)
            {
            }

            try
            {
                map = ((DormeVel.Droid.Controllers.Emergencia)context).getMap();
                scaleGestureDetector = ((DormeVel.Droid.Controllers.Emergencia)context).scaleGestureDetector;
            }
            catch (System.Exception)
            {
            }

            try
            {
                map = ((AsistenciaVial)context).getMap();
                scaleGestureDetector = ((AsistenciaVial)context).scaleGestureDetector;
            }
            catch (System.Exception)
            {
            }

            // Masking strips the pointer index bits, so PointerDown and PointerUp match for any
            // finger.
            switch (e.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                    mPtrCount++;
                    // The first finger's start is recorded only when it is the sole finger and no
                    // start is stored yet.
                    if (mPtrCount == 1 && mPrimStartTouchEventY == -1 && mPrimStartTouchEventY == -1)
                    {
                        mPrimStartTouchEventX = e.GetX(0);
                        mPrimStartTouchEventY = e.GetY(0);
                    }
                    else if (mPtrCount == 2)
                    {
                        // The second finger is read at index 1, and the starting distance between
                        // the two is saved for pinch detection.
                        mSecStartTouchEventX = e.GetX(1);
                        mSecStartTouchEventY = e.GetY(1);
                        mPrimSecStartTouchDistance = distance(e, 0, 1);
                    }
                    break;
                case MotionEventActions.Cancel:
                    // A cancelled gesture ends every pointer, so it is handled as the last finger up.
                    mPtrCount = 1;
                    // The jump runs the Up branch, which lowers the count from 1 to 0 and so
                    // performs both resets below.
                    goto case MotionEventActions.Up;
                case MotionEventActions.PointerUp:
                case MotionEventActions.Up:
                    mPtrCount--;
                    // Example: with three fingers down, lifting one leaves 2 and keeps both start
                    // points; the next lift leaves 1 and clears the second start; the last lift
                    // leaves 0 and clears the first start.
                    if (mPtrCount < 2)
                    {
                        mSecStartTouchEventX = -1;
                        mSecStartTouchEventY = -1;
                    }
                    if (mPtrCount < 1)
                    {
                        mPrimStartTouchEventX = -1;
                        mPrimStartTouchEventY = -1;
                        // This undoes the lock set on a pinch; map must already have been fetched,
                        // or this line fails.
                        map.UiSettings.RotateGesturesEnabled = true;
                        map.UiSettings.ScrollGesturesEnabled = true;
                    }
                    break;
                case MotionEventActions.Move:
                    scrollTouch = isScrollGesture(e, 0, mPrimStartTouchEventX, mPrimStartTouchEventY);
                    // The second finger is only read when more than one is down, because GetX(1)
                    // needs a second pointer.
                    scrollTouch2 = (mPtrCount > 1) && isScrollGesture(e, 1, mSecStartTouchEventX, mSecStartTouchEventY);
                    // A pinch locks rotation and scrolling so the two fingers only drive the zoom.
                    if (mPtrCount > 1 && isPinchGesture(e))
                    {
                        map.UiSettings.RotateGesturesEnabled = false;
                        map.UiSettings.ScrollGesturesEnabled = false;
                    }
                    else if (scrollTouch | scrollTouch2)
                    {
                    }
                    break;
            }

            // Only when both tracked fingers have moved does the scale detector take the event,
            // and its result is returned instead of passing the event to the children.
            if (scrollTouch & scrollTouch2)
            {
                return scaleGestureDetector.OnTouchEvent(e);
            }
            else
            {
                return base.DispatchTouchEvent(e);
            }
        }

        /// <summary>
        /// Activa el movimiento en el mapa.
        /// </summary>
        private async void enableScrolling()
        {
            await Task.Delay(50);
            map.UiSettings.RotateGesturesEnabled = true;
            map.UiSettings.ScrollGesturesEnabled = true;
        }

        /// <summary>
        /// Desactiva el movimiento en el mapa.
        /// </summary>
        private async void disableScrolling()
        {
            await Task.Delay(50);
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.ScrollGesturesEnabled = false;
        }

        /// <summary>
        /// Calcula la distancia de movimiento del gesto en la pantalla.
        /// </summary>
        /// <param name="e">Gestos que se pueden realizar.</param>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>Distancia del gesto calculado.</returns>
        private float distance(MotionEvent e, int first, int second)
        {
            // With fewer than two pointers the distance is 0.
            if (e.PointerCount >= 2)
            {
                float x = e.GetX(first) - e.GetX(second);
                float y = e.GetY(first) - e.GetY(second);

                // Example: fingers at (100,100) and (400,500) give dx -300 and dy -400, so the
                // distance is sqrt(90000+160000) = 500.
                return (float)System.Math.Sqrt((x * x) + (y * y));
            }

            return 0;
        }

        /// <summary>
        /// Calcula el valor del scroll.
        /// </summary>
        /// <param name="e">Gestos que se pueden realizar.</param>
        /// <param name="ptrIndex"></param>
        /// <param name="originalX"></param>
        /// <param name="originalY"></param>
        /// <returns>Argumento de confirmación.</returns>
        private bool isScrollGesture(MotionEvent e, int ptrIndex, float originalX, float originalY)
        {
            float moveX = System.Math.Abs(e.GetX(ptrIndex) - originalX);
            float moveY = System.Math.Abs(e.GetY(ptrIndex) - originalY);

            // Either axis alone can trigger this; for example, a start of (100,100), a current
            // point of (105,130) and a slop of 20 give moveY 30 > 20, so the result is true.
            if (moveX > mViewScaledTouchSlop || moveY > mViewScaledTouchSlop) return true;

            return false;
        }

        /// <summary>
        /// Calcula el valor de los gestos entre dos dedos.
        /// </summary>
        /// <param name="e">Gestos que se pueden realizar.</param>
        /// <returns>Argumento de confirmación</returns>
        private bool isPinchGesture(MotionEvent e)
        {
            // Only exactly two pointers are checked; three or more fingers never count as a pinch.
            if (e.PointerCount == 2)
            {
                float currentDistance = distance(e, 0, 1);

                float prim_x = mPrimStartTouchEventX - e.GetX(0);
                float prim_y = mPrimStartTouchEventY - e.GetY(0);

                float sec_x = mSecStartTouchEventX - e.GetX(1);
                float sec_y = mSecStartTouchEventY - e.GetY(1);

                // A pinch needs the spacing to change by more than the slop while the fingers move
                // in opposite directions on both axes; a product of 0 or less also accepts no
                // movement on an axis. For example, a start distance of 500 and a current distance
                // of 560 give 60, and prim_x -20 with sec_x 30 gives a product of -600.
                if (System.Math.Abs(currentDistance - mPrimSecStartTouchDistance) > mViewScaledTouchSlop
                    && ((prim_y * sec_y <= 0) && (prim_x * sec_x <= 0))) return true;
            }

            return false;
        }
    }
}
