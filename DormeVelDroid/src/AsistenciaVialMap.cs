/*
 * Shows the map layout inside Touchl, a FrameLayout that sees every touch before the map does.
 * While a finger is down it hides the host screen's overlay controls and shows them again when the
 * gesture ends. It counts active pointers, and with two or more it turns off map scroll and rotate
 * and hands events to the host's scale detector. The host activity must be AsistenciaVialAutMapa,
 * because Touchl casts its context to that type.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Content;
using Google.Android.Material.FloatingActionButton;

namespace DormeVel.Droid
{
    public class AsistenciaVialMap : Fragment
    {
        public View mOriginalContentView = null;
        public Touchl mTouchView = null;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

      

        /// <summary>
        /// Inflates without attaching, then adds the view to Touchl so the touch wrapper becomes
        /// the fragment's root.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.mOriginalContentView = inflater.Inflate(Resource.Layout.framelayoutMapDemo, container, false);
            mTouchView = new Touchl(this.Activity);
            mTouchView.AddView(mOriginalContentView);
            return mTouchView;
        }
        public class Touchl : FrameLayout
        {
            Context context;
            /// <summary>
            /// Number of pointers currently down, kept in step with Down/PointerDown and
            /// Up/PointerUp/Cancel.
            /// </summary>
            int mPtrCount;
            GoogleMap map;
            Android.Views.ScaleGestureDetector scaleGestureDetector = null;

            public Touchl(Context context) : base(context)
            {
                this.context = context;
            }


            /// <summary>
            /// Re-reads the map, detector and controls from the host on every event. The cast
            /// throws if the context is not AsistenciaVialAutMapa.
            /// </summary>
            public override Boolean DispatchTouchEvent(MotionEvent e)
            {
                map = ((AsistenciaVialAutMapa)this.context).getMap();
                scaleGestureDetector = ((AsistenciaVialAutMapa)this.context).scaleGestureDetector;
                TextView botonAsistencia = ((AsistenciaVialAutMapa)this.context).getAsistenciaButton();
                AutoCompleteTextView buscarDireccion = ((AsistenciaVialAutMapa)this.context).getBuscarDireccion();
                Button continuar = ((AsistenciaVialAutMapa)this.context).getContiunar();
                FloatingActionButton miUbicacion = ((AsistenciaVialAutMapa)this.context).getMiPosicion();
            // The mask strips the pointer-index bits, so the second finger arrives as PointerDown.
            switch (e.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.PointerDown:
                    mPtrCount++;
                    break;
                case MotionEventActions.Down:
                    { 
                        // The first finger hides the overlays and clears the search text.
                        botonAsistencia.Visibility = ViewStates.Gone;
                        buscarDireccion.Visibility = ViewStates.Gone;
                            buscarDireccion.Text = "";
                            continuar.Visibility = ViewStates.Gone;
                        miUbicacion.Visibility = ViewStates.Gone;
                        mPtrCount++;
                            break;
                    }
                case MotionEventActions.PointerUp:
                    mPtrCount--;
                    break;
                // A cancelled gesture ends every pointer at once, so it is handled as the last finger lifting.
                case MotionEventActions.Cancel:
                    mPtrCount = 1;
                    goto case MotionEventActions.Up;
                case MotionEventActions.Up:
                        {
                            botonAsistencia.Visibility = ViewStates.Visible;
                            buscarDireccion.Visibility = ViewStates.Visible;
                            continuar.Visibility = ViewStates.Visible;
                        miUbicacion.Visibility = ViewStates.Visible;
                        mPtrCount--;
                        // The count reaches 0 on the final Up, restoring map panning and rotation.
                        if (mPtrCount < 1)
                        {
                            map.UiSettings.RotateGesturesEnabled = true;
                            map.UiSettings.ScrollGesturesEnabled = true;
                        }
                            break;
                        }
            }
            // Two fingers give a count of 2: map panning stops and the detector consumes the
            // event, so the map never receives it. After one finger lifts, the count is 1 and
            // dispatch is normal, but scrolling stays off until Up.
            if (mPtrCount > 1)
            {
                map.UiSettings.RotateGesturesEnabled = false;
                map.UiSettings.ScrollGesturesEnabled = false;
                return scaleGestureDetector.OnTouchEvent(e);
            }
            else
            {
                return base.DispatchTouchEvent(e);
            }
            }
    

        }
    }
}
