/*
 * A routing effect, resolved by the id velterio.AlignedEditorEffect, that carries an attached
 * TextAlignment property defaulting to Start.
 */
using Xamarin.Forms;

namespace velterio.Common.UI.Effects.AlignedEditor
{
    public class AlignedEditorEffect : RoutingEffect
    {
        public static readonly BindableProperty TextAlignmentProperty =
            BindableProperty.CreateAttached("TextAlignment",
                typeof(TextAlignment), typeof(Editor),
                TextAlignment.Start);

        public static string GetTextAlignment(BindableObject view)
        {
            // Returns the enum value's name, such as "Start", rather than the TextAlignment value.
            return view.GetValue(TextAlignmentProperty)?.ToString();
        }

        public static void SetTextAlignment(BindableObject view, TextAlignment value)
        {
            view.SetValue(TextAlignmentProperty, value);
        }

        public AlignedEditorEffect() : base("velterio.AlignedEditorEffect")
        {
        }
    }
}
