/*
 * Prism pub-sub event whose subscribers receive a DropdownNavData payload.
 */
using velterio.ViewModels;
using Prism.Events;

namespace velterio
{
	public class OpenDropdownEvent : PubSubEvent<DropdownNavData>
    {
        public OpenDropdownEvent() : base() { }
    }
}
