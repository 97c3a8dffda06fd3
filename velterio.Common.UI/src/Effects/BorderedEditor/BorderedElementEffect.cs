/*
 * A routing effect, resolved by the id velterio.BorderedElementEffect, that carries two attached
 * properties on any element. One is a float border size defaulting to 0 and the other a border
 * colour defaulting to black. The static getters and setters read and write them on the given
 * view.
 */
using Xamarin.Forms;

namespace velterio.Common.UI.Effects.BorderedEditor
{
    public class BorderedElementEffect : RoutingEffect
    {
        /// <summary>
        /// Each key doubles as the registered name of its attached property.
        /// </summary>
        const string BorderSizeKey = "BorderSize";

        const string BorderColorKey = "BorderColor";

        /// <summary>Bindable property for attached property <c>BorderSize</c>.</summary>
        public static readonly BindableProperty BorderSizeProperty =
            BindableProperty.CreateAttached(BorderSizeKey,
                typeof(float), typeof(Element),
                0.0f);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.CreateAttached(BorderColorKey,
                typeof(Color), typeof(Element),
                Color.Black);

        public static float GetBorderSize(BindableObject view)
        {
            // Unboxes straight to float, so the stored value must be a float, which SetBorderSize
            // guarantees.
            return (float) view.GetValue(BorderSizeProperty);
        }

        public static void SetBorderSize(BindableObject view, float value)
        {
            view.SetValue(BorderSizeProperty, value);
        }


        public static Color GetBorderColor(BindableObject view)
        {
            // Unboxes to Color; black is returned when nothing was set.
            return (Color) view.GetValue(BorderColorProperty);
        }

        public static void SetBorderColor(BindableObject view, Color value)
        {
            view.SetValue(BorderColorProperty, value);
        }

        public BorderedElementEffect() : base("velterio.BorderedElementEffect")
        {
        }
    }
}
