/*
 * A marker routing effect with no properties, resolved by the id velterio.PasswordEntryEffect.
 */
using Xamarin.Forms;

namespace velterio.Common.UI.Effects.PasswordEntry
{
    public class PasswordEntryEffect : RoutingEffect
    {
        public PasswordEntryEffect() : base("velterio.PasswordEntryEffect")
        {
        }
    }
}
