/*
 * Two animation listeners that, when a slide animation ends, fix a RelativeLayout at the slide's
 * final vertical position by writing TranslationY and Y directly. AnimSlideAbove returns the
 * layout to the top (0), and AnimSlideDown parks it at the offset passed in. Only the end
 * callbacks do anything.
 */
using System;

using Android.Graphics;

using Android.Views;
using Android.Views.Animations;

using Android.Widget;

namespace DormeVel.Droid
{

    class AnimSlideAbove : Java.Lang.Object, Animation.IAnimationListener
    {
        private RelativeLayout FrameEmergencia;

        public AnimSlideAbove(RelativeLayout FrameEmergencia)
        {
            this.FrameEmergencia = FrameEmergencia;
        }

        public void OnAnimationEnd(Animation animation)
        {
            FrameEmergencia.TranslationY = 0;

            FrameEmergencia.ClearAnimation();

            FrameEmergencia.SetY(0);
        }


        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }
    }


    class AnimSlideDown : Java.Lang.Object, Animation.IAnimationListener
    {
        private RelativeLayout FrameEmergencia;
        /// <summary>
        /// Vertical offset in pixels that OnAnimationEnd writes to both TranslationY and Y.
        /// </summary>
        private int mF;

        public AnimSlideDown(RelativeLayout FrameEmergencia, int mF)
        {
            this.FrameEmergencia = FrameEmergencia;
            this.mF = mF;
        }

        public void OnAnimationEnd(Animation animation)
        {
            FrameEmergencia.TranslationY = mF;
            FrameEmergencia.SetY(mF);
            // A one-millisecond animation that moves nothing is started and cleared straight away,
            // replacing the finished one on the view.
            animation = new TranslateAnimation(0, 0, 0, 0);
            animation.Duration = 1;
            FrameEmergencia.StartAnimation(animation);
            FrameEmergencia.ClearAnimation();

        }

        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }
    }
}
