// Stand-in for the Expressive library (not served here): the evaluation context handed to
// custom functions. The app's functions never read it, so it carries nothing.
namespace Expressive
{
    public class Context
    {
    }
}
