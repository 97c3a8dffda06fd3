/*
 * Runs the startup checks against the server's system configuration at most once per 24 hours: an
 * app version check, a registration-form flag and a sketchpad resolution. Each piece is fetched
 * with the same account credentials through GetSysConfig, using its own parameter name. The
 * results are written into GlobalSettings. OnStartup chains the three steps so that the first
 * failure stops the later ones.
 */
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using CSharpFunctionalExtensions;
using velterio.Helpers;
using sysaVia.Authentication;
using valmeRa.Downloader;
using Xamarin.Essentials;

namespace velterio.AppServices
{
    public class DownloadSysConfigAppService
    {
        private readonly ISystemConfigDownloader _systemConfigDownloader;

        public DownloadSysConfigAppService(ISystemConfigDownloader systemConfigDownloader)
        {
            _systemConfigDownloader = systemConfigDownloader;
        }

        /// <summary>
        /// The check time is stored before any download runs, so a failed or partial run still
        /// waits another 24 hours. For example, a last check at 10:00 and a call at 09:00 the next
        /// day is 23 hours later, so the method returns success without contacting the server.
        /// </summary>
        public async Task<Result> OnStartup(Account sysAccount)
        {
            var now = StaticTimeService.GetTime();
            var timeSinceLastCheck = now.Subtract(GlobalSettings.LastConfigCheck);

            if (timeSinceLastCheck.TotalHours < 24)
            {
                return Result.Success();
            }

            GlobalSettings.LastConfigCheck = now;

            // Bind runs each step only if the one before it succeeded, and the first failure is
            // what the method returns.
            return await VelteRioVersionUpdateCheck(sysAccount)
                .Bind(() => UpdateGlobalSettings(sysAccount))
                .Bind(() => UpdateSketchPadResolution(sysAccount));
        }

        private async Task<Result<string>> GetSysConfig(Account sysAccount, string configParameter)
        {
            return await _systemConfigDownloader.GetSysConfigAsync(
                sysAccount.User_Login, sysAccount.User_Password, sysAccount.Device_Id.ToString(),
                configParameter);
        }

        /// <summary>
        /// The check is skipped entirely once the user has accepted an update alert, because that
        /// sets IgnoreUpdates. Otherwise the installed VersionName is compared with the value
        /// stored under VERSION_ANDROID in the downloaded config string.
        /// </summary>
        private async Task<Result> VelteRioVersionUpdateCheck(Account sysAccount)
        {
            if (GlobalSettings.IgnoreUpdates)
            {
                return Result.Success();
            }

            var context = Platform.AppContext;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            var deviceVersionString = packageInfo.VersionName;

            var versionTypeString = "VERSION_ANDROID";

            // The alert only runs when the download succeeds. The download's own Result is what
            // the method returns.
            return await GetSysConfig(sysAccount, versionTypeString)
                .Tap(async x =>
                {
                    var latestVersionString = SettingsHelpers.GetValueForKeyInString(versionTypeString, x);
                    await NotifyUserOfVersionUpdate(deviceVersionString, latestVersionString);
                });
        }

        private async Task NotifyUserOfVersionUpdate(string deviceVersionString, string latestVersionString)
        {
            // Versions compare part by part, so "1.10" ranks above "1.9" and multi-dot names
            // such as "1.2.3" are compared; a value that fails to parse shows no alert.
            if (!string.IsNullOrEmpty(latestVersionString) &&
                TryParseVersion(latestVersionString, out var latestVersion) &&
                TryParseVersion(deviceVersionString, out var deviceVersion))
            {
                // The alert's boolean answer decides whether IgnoreUpdates is set. A true answer
                // turns off this check on every later startup.
                if (latestVersion > deviceVersion &&
                    await Strings.NewVelterioVersionAlert(deviceVersionString, latestVersionString))
                {
                    GlobalSettings.IgnoreUpdates = true;
                }
            }
        }

        /// <summary>
        /// Version.TryParse needs at least two components, so a bare "3" becomes "3.0" before
        /// parsing. A null string is passed through unchanged and fails to parse.
        /// </summary>
        private static bool TryParseVersion(string versionString, out Version version)
        {
            return Version.TryParse(
                versionString != null && !versionString.Contains(".") ? versionString + ".0" : versionString,
                out version);
        }

        private async Task<Result> UpdateGlobalSettings(Account sysAccount)
        {
            return await GetSysConfig(sysAccount, "GLOBAL_SETTINGS")
                .Tap(x => UpdateGlobalSettings(x));
        }

        /// <summary>
        /// The flag is rewritten on every successful download. If the token is present anywhere in
        /// the string it is set to true; if it is absent it is set back to false.
        /// </summary>
        private void UpdateGlobalSettings(string globalSettings)
        {
            if (globalSettings.Contains("[RegFormOff]"))
            {
                GlobalSettings.DisableRegForm = true;
            }
            else
            {
                GlobalSettings.DisableRegForm = false;
            }
        }

        private async Task<Result> UpdateSketchPadResolution(Account sysAccount)
        {
            return await GetSysConfig(sysAccount, "SKETCHPAD_RESOLUTION")
                .Tap(x => UpdateSketchPadResolution(x));
        }

        /// <summary>
        /// The stored resolution is only replaced when the value for the key is present and parses
        /// as a double. An empty or unparsable value leaves the previous setting in place.
        /// </summary>
        private void UpdateSketchPadResolution(string sketchpadResolutionString)
        {
            var sketchpadResolution = SettingsHelpers.GetValueForKeyInString("SKETCHPAD_RESOLUTION", sketchpadResolutionString);

            if (!string.IsNullOrEmpty(sketchpadResolution) &&
                double.TryParse(sketchpadResolution, out var sketchpadResolutionDouble))
            {
                GlobalSettings.SketchpadResolution = sketchpadResolutionDouble;
            }
        }
    }
}
