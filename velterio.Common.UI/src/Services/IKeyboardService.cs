/*
 * Hides the on-screen keyboard when it is shown and returns a boolean result.
 */
namespace velterio.Common.UI.Services
{
    public interface IKeyboardService
    {
        bool HideKeyboardIfShown();
    }
}
