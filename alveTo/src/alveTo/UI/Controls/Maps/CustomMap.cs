/*
 * A Google map control driven by bindable properties. CurrentPin keeps one pin in Pins,
 * PinItemSource replaces the whole Pins list, and Center moves the camera to a span of Radius
 * around it. CurrentPin and PinItemSource both write to the same Pins collection, so setting
 * PinItemSource also removes the current pin.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using alveTo.UI.Controls.Maps.LayeredMap;

namespace alveTo.UI.Controls.Maps
{
    public class CustomMap : LayeredMap.LayeredMap
    {
        public static readonly BindableProperty CurrentPinProperty = BindableProperty.Create(nameof(CurrentPin),
            typeof(Pin), typeof(CustomMap), null, BindingMode.OneWay, null, CurrentPin_changed);

        public CustomMap()
        {
            // The my-location button is turned on for every instance when it is built.
            this.UiSettings.MyLocationButtonEnabled = true;
        }

        public Pin CurrentPin
        {
            get =>  (Pin) GetValue(CurrentPinProperty);
            set => SetValue(CurrentPinProperty, value);
        }

        private static void CurrentPin_changed(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMap map = (CustomMap)bindable;
            var existingPin = oldValue as Pin;

            // The old pin is removed only if it is still in Pins, since PinItemSource may already
            // have cleared it.
            if (map.Pins.Any(s => s == existingPin))
            {
                map.Pins.Remove(existingPin);
            }
            
            // A null value becomes an empty Pin at (0, 0), which the next check drops, so clearing
            // CurrentPin only removes the old pin.
            var newPin = (Pin) newValue ?? new Pin();

            // A pin is added only when neither coordinate is zero. For example, (47.1, 8.5) is
            // shown, but (0, 0) and (0, 12) are not.
            if (newPin.Position.Latitude != 0 && newPin.Position.Longitude != 0)
            {
                map.Pins.Add(newPin);
            }
        }

        public static readonly BindableProperty PinItemSourceProperty = BindableProperty.Create(nameof(PinItemSource),
            typeof(IEnumerable<Pin>), typeof(CustomMap), new List<Pin>(), BindingMode.TwoWay, null, CustomPins_changed);
        
        
        public IEnumerable<Pin> PinItemSource
        {
            get =>  (IEnumerable<Pin>) GetValue(PinItemSourceProperty);
            set => SetValue(PinItemSourceProperty, value);
        }

        private static void CustomPins_changed(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMap map = (CustomMap) bindable;
            // Every pin is cleared first, including one added through CurrentPin.
            map.Pins.Clear();

            IEnumerable<Pin> pins = (IEnumerable<Pin>)newValue;

            foreach (Pin p in pins ?? Enumerable.Empty<Pin>())
            {
                // Each bound pin's own icon is overwritten with the bundled pushpin image.
                p.Icon = BitmapDescriptorFactory.FromBundle("pushpin.png");
                map.Pins.Add(p);
            }
        }

        /// <summary>
        /// There is no change callback, so changing Radius alone does not move the map. It is read
        /// only when Center changes, and it defaults to 1000 km.
        /// </summary>
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(Distance), typeof(CustomMap), Distance.FromKilometers(1000), BindingMode.OneWay);

        public Distance Radius
        {
            get => (Distance) GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public static readonly BindableProperty CenterProperty = BindableProperty.Create(nameof(Center), typeof(Position), typeof(CustomMap), new Position(0, 0), BindingMode.TwoWay, null, Center_changed);
        
        public Position Center
        {
            get =>  (Position) GetValue(CenterProperty);
            set
            {
                SetValue(CenterProperty, value);
            }
        }

        private static void Center_changed(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMap map = (CustomMap) bindable;
            if (newValue != null)
            {
                var newCenter = (Position)newValue;
                // The camera jumps to the new center without animation.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(newCenter, map.Radius), false);
            }
        }
    }
}
