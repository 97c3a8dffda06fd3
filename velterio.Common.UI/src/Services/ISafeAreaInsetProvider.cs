/*
 * Exposes the top and bottom safe area insets as float values.
 */
namespace velterio.Common.UI.Services
{
    public interface ISafeAreaInsetProvider
    {
        float TopInset { get; }

        float BottomInset { get; }
    }
}
