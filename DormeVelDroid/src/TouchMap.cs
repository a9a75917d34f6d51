/*
 * Hosts the map layout inside a FrameLayout that counts fingers, so that multi-finger touches
 * drive a pinch scale detector instead of map scrolling or rotating. On each touch the wrapper
 * fetches the map and detector from the hosting activity, whichever of Colision, Emergencia and
 * AsistenciaVial its context casts to.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using DormeVel.Modelo;
using Android.Content.PM;
using resource = DormeVel.Droid.Resource;
using Android.Graphics;
using Android.Views.InputMethods;
using static Android.Gms.Maps.GoogleMap;
using Android.Gestures;
using Android.Content;
using DormeVel.Droid.Controllers;


namespace DormeVel.Droid{
	public class TouchMap : Android.App.Fragment{

        public View mOriginalContentView;
        public Touchl mTouchView;
        public ScaleGestureDetector scaleGestureDetector;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            

            // Inflated without attaching, then placed inside Touchl, which is returned as the
            // fragment's view so that every touch passes through it first.
            mOriginalContentView = inflater.Inflate(resource.Layout.Mapa_View, container, false);
            mTouchView = new Touchl(this.Activity);
            mTouchView.AddView(mOriginalContentView);
            return mTouchView;
            
        }

        public class Touchl : FrameLayout{

            Context context;
            /// <summary>
            /// Fingers currently down, raised by Down and PointerDown and lowered by Up and
            /// PointerUp.
            /// </summary>
            int mPtrCount;
            GoogleMap map;
            ScaleGestureDetector scaleGestureDetector;

            public Touchl(Context context) : base(context){ 
                this.context = context;
            }

            public override bool DispatchTouchEvent(MotionEvent e){

                // Each failed cast throws and is swallowed, so the map and detector come from the
                // activity type the context matches; if none match, the previous values stay.
                try{
                    map = ((Colision)this.context).getMap();
                    scaleGestureDetector = ((Colision)this.context).scaleGestureDetector;

                }catch(Exception ignored){}

                try{
                    map = ((Controllers.Emergencia)this.context).getMap();
                    scaleGestureDetector = ((Controllers.Emergencia)this.context).scaleGestureDetector;
                }catch(Exception ignored){}

                try{
					map = ((AsistenciaVial)this.context).getMap();
					scaleGestureDetector = ((AsistenciaVial)this.context).scaleGestureDetector;
                }catch(Exception ignored){}

				switch (e.Action & MotionEventActions.Mask)
				{
					case MotionEventActions.PointerDown:
						++mPtrCount;
						break;
					case MotionEventActions.Down:
						mPtrCount++;
						break;
					case MotionEventActions.PointerUp:
						mPtrCount--;
						break;
					case MotionEventActions.Cancel:
						// A cancelled gesture sends no up events, so the count starts again from zero.
						mPtrCount = 0;
						map.UiSettings.RotateGesturesEnabled = true;
						map.UiSettings.ScrollGesturesEnabled = true;
						break;
					// When the last finger lifts, the count returns to zero and the map gets
					// scroll and rotate back.
					case MotionEventActions.Up:
						mPtrCount--;
						if (mPtrCount < 1)
						{
							map.UiSettings.RotateGesturesEnabled = true;
							map.UiSettings.ScrollGesturesEnabled = true;
						}
						break;
				}
				// With two or more fingers, e.g. Down then PointerDown giving a count of 2, the
				// map's scroll and rotate are switched off and the event goes only to the scale
				// detector, not to the child views. They stay off until Up or Cancel.
				if(mPtrCount > 1 )
				{
					map.UiSettings.RotateGesturesEnabled = false;
					map.UiSettings.ScrollGesturesEnabled = false;
					return scaleGestureDetector.OnTouchEvent(e);
				}
				return base.DispatchTouchEvent(e);
            }

		}
	}
}
