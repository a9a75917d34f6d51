/*
 * Listens to a switch and mirrors its state. The label shows the SwitchSi or SwitchNo resource
 * text, and two view lists supplied by the caller swap between visible and gone. The caller builds
 * it with the label, registers the lists through addViewsOnTrue and addViewsOnFalse, and sets it
 * as the switch's checked-change listener. Until the first change, only the label (set to the No
 * text) shows a state, and the views keep the visibility the layout gave them.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Gms.Maps;

namespace DormeVel.Droid
{
    public class ChangeSiNoSwitch : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
    {
        List<View> listViewsOnTrue;
        List<View> listViewsOnFalse;
        Boolean isChecked = false;
        TextView txtView;
        public ChangeSiNoSwitch(TextView txtView)
        {
            this.txtView = txtView;
            this.txtView.Text = DormeVel.ResX.RecursosApp.SwitchNo;
        }
        public void startCheced(Boolean isChecked) {
            this.isChecked = isChecked;
        }
        /// <summary>
        /// Stores the list reference and replaces any earlier one, so a later call swaps which
        /// views the switch controls.
        /// </summary>
        public void addViewsOnTrue(List<View> listViewsOnTrue) {
            this.listViewsOnTrue = listViewsOnTrue;
        }
        public void addViewsOnFalse(List<View> listViewsOnFalse)
        {
            this.listViewsOnFalse = listViewsOnFalse;
        }
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            if (isChecked)
            {
                txtView.Text = DormeVel.ResX.RecursosApp.SwitchSi;
                showViewsOnTrue();
            }
            else
            {
                txtView.Text = DormeVel.ResX.RecursosApp.SwitchNo;
                showViewsOnFalse();
            }
        }
        private void showViewsOnFalse()
        {
            // A list that was never set stays null and is skipped.
            if(listViewsOnTrue !=null)
            foreach (View vSwitch in listViewsOnTrue)
            {
                vSwitch.Visibility = ViewStates.Gone;
            }
            if (listViewsOnFalse != null)
                foreach (View viewOnf in listViewsOnFalse)
            {
                viewOnf.Visibility = ViewStates.Visible;
            }
        }
        private void showViewsOnTrue()
        {
            if (listViewsOnTrue != null)
                foreach (View vSwitch in listViewsOnTrue)
            {
                vSwitch.Visibility=ViewStates.Visible;
            }
            if (listViewsOnFalse != null)
                foreach (View viewOnf in listViewsOnFalse)
            {
                viewOnf.Visibility = ViewStates.Gone;
            }
        }
    }
}
