/*
 * An image-based toggle that shows checked.png or unchecked.png and flips its bindable Checked
 * value when tapped. Taps, bindings and direct sets all end in the Checked setter, which stores
 * the value and then swaps the picture.
 */
using System;
using Xamarin.Forms;

namespace velterio
{
    public class CheckBox : Image
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create("Checked", typeof(bool), typeof(CheckBox), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnCheckedPropertyChanged);

        /// <summary>
        /// Bound updates bypass the setter, so this callback runs it to swap the image. The
        /// repeated SetValue carries an equal value, so it raises no further change.
        /// </summary>
        static void OnCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CheckBox)bindable).Checked = (bool)newValue;
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set
            {
                SetValue(CheckedProperty, value);
                Source = Checked ? "checked.png" : "unchecked.png";
            }
        }

        public CheckBox()
        {
            Source = Checked ? "checked.png" : "unchecked.png";
            // For example, an icon size of 32 gives a height request of 24.
            HeightRequest = (App.Images.StandardIconSize) * 3.0/4.0;
            
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += OnTapped;
            GestureRecognizers.Add(tapped);
        }

        void OnTapped(object sender, EventArgs e)
        {
            Checked = !Checked;
        }
    }
}
