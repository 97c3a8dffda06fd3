// Stand-in for Xamarin.Forms.GoogleMaps.Pin and PinType: a marker's data. Position is a bindable
// property, so moving a pin (as dragging does) raises PropertyChanged with its name.
namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public string Label { get; set; }

        public string Address { get; set; }

        public PinType Type { get; set; }

        public BitmapDescriptor Icon { get; set; }

        /// <summary>Degrees clockwise.</summary>
        public float Rotation { get; set; }

        /// <summary>The point of the icon that sits on the position, as fractions of its size (bottom centre unless set).</summary>
        public Point Anchor { get; set; } = new Point(0.5, 1);

        /// <summary>0 is opaque, 1 is invisible.</summary>
        public float Transparency { get; set; }

        public bool Flat { get; set; }

        public int ZIndex { get; set; }

        public bool IsDraggable { get; set; }

        public object Tag { get; set; }
    }
}
