/*
 * Extends the Google map with a Tapped event and a CurrentPosition string. Calling the public
 * OnTap with a coordinate wraps it in MapTapEventArgs and raises Tapped through a virtual overload
 * that subclasses can override. Setting CurrentPosition raises a property-changed notification.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace alveTo.UI.Controls.Maps
{
    public class ExtMap : Map
    {
        public ExtMap()
        {
        }

       public bool placePinOn = false;

       private string _currentPosition;
       public string CurrentPosition
       {
            get => _currentPosition;
           set
            {
                _currentPosition = value;
                OnPropertyChanged(nameof(CurrentPosition));
            }
       }

       public event EventHandler<MapTapEventArgs> Tapped;

       public void OnTap(Position coordinate)
       {
            OnTap(new MapTapEventArgs { Position = coordinate });
       }

       protected virtual void OnTap(MapTapEventArgs e)
       {
           Tapped?.Invoke(this, e);
       }
    }

    
    public class MapTapEventArgs : EventArgs
    {
        public Position Position { get; set;}
    }
}
