/*
 * Bundles the injected colour and icon-size accessors into one object and exposes them unchanged
 * as the read-only Color and Size properties.
 */
namespace velterio.Common.UI.Services
{
    public class GlobalUIInfoFacade
    {
        public GlobalUIInfoFacade(IColorAccessor colorAccessor,
            IIconSizeAccessor iconSizeAccessor)
        {
            Color = colorAccessor;
            Size = iconSizeAccessor;
        }

        public IColorAccessor Color { get; }

        public IIconSizeAccessor Size { get; }
    }
}
