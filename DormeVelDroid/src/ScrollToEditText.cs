/*
 * Keeps form fields in view inside a ScrollView. init attaches handlers to each EditText that
 * scroll the view to the field's vertical position.
 */
using System;
using Android.Widget;
using Android.Gms.Common.Apis;
using Android.Content;
using Android.App;
using System.Threading.Tasks;
using Android.Views.InputMethods;
using Android.Views;
using Android.OS;

namespace DormeVel.Droid
{
    public class ScrollToEditText
    {
        private ScrollView scrollView;
        private EditText[] editTexts;
        public ScrollToEditText(ScrollView scrollView, EditText[] editTexts) 
        {
            this.scrollView = scrollView;
            this.editTexts = editTexts;
        }
        /// <summary>
        /// Call once; each call adds another focus handler and another click handler to every
        /// field.
        /// </summary>
        public void init() 
        {
            scrollView.FocusableInTouchMode = true;
            foreach (EditText editText in editTexts) 
            {
                editText.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
                {
                    if (e.HasFocus)
                    {
                        scrollView.ScrollTo(0, (int)editText.GetY());
                    }
                };
                editText.SetOnEditorActionListener(new KeyboardOnEditAction());
                // A click on a field that already has focus raises no focus change, so the click
                // handler also scrolls, after a 100 ms wait.
                editText.Click += async (object sender, EventArgs e) => { 
                    await Task.Delay(100);
                    scrollView.ScrollTo(0, (int)editText.GetY()); };
            }
        }
    }
}
