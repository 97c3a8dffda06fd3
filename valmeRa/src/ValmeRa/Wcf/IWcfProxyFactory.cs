/*
 * Declares creation of service and file proxies, each taking an optional url argument.
 */
namespace valmeRa.Wcf
{
    public interface IWcfProxyFactory
    {
        IExtendedPSService CreateProxy(string url = "");
        IExtendedPSFiles CreateFileProxy(string url = "");
    }
}
