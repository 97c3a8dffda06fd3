/*
 * Declares fetching a system configuration string from credentials, a device id and one
 * configuration parameter.
 */
using CSharpFunctionalExtensions;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface ISystemConfigDownloader
    {
        Task<Result<string>> GetSysConfigAsync(string username, string password, string deviceId, string configParameter);
    }
}
