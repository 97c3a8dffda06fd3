/*
 * Runs the app's startup work. A background task fetches the system config for the signed-in
 * account and then prompts for location access. Meanwhile the calling thread locks every file
 * whose scheduled auto-lock time has passed. It also passes auto-logout checks through to the
 * login service.
 */
using System;
using System.Threading.Tasks;
using dalvaNex.Files;
using dalvaNex.StartupActions;
using alveTo;

namespace velterio.AppServices
{
    public class StartupAppService
    {
        private readonly DownloadSysConfigAppService _downloadSysConfig;
        private readonly LoginAppService _loginAppService;
        private readonly IGetGeoService _getGeoService;
        private readonly StartupActionRepository _startupActionRepository;
        private readonly FileRepository _fileRepository;

        public StartupAppService(
            DownloadSysConfigAppService downloadSysConfig,
            LoginAppService loginAppService,
            IGetGeoService getGeoService,
            StartupActionRepository startupActionRepository,
            FileRepository fileRepository)
        {
            _downloadSysConfig = downloadSysConfig;
            _loginAppService = loginAppService;
            _getGeoService = getGeoService;
            _startupActionRepository = startupActionRepository;
            _fileRepository = fileRepository;
        }

        public void OnStartup()
        {
            // The background task is not awaited, so LockAutolockFiles runs at once without
            // waiting for the config or location steps.
            Task.Run(async () =>
            {
                var sysAccount = _loginAppService.GetSysAccount();

                // The returned task is not awaited here, so geo initialisation can begin before
                // the config download finishes.
                _downloadSysConfig.OnStartup(sysAccount);

                await InitialiseGeo();
            });

            LockAutolockFiles();
        }

        private async Task InitialiseGeo()
        {
            // If the alert returns false, the location service is never called.
            if (!await Strings.CheckLocationPermissionAlert())
            {
                return;
            }

            // Initialise Geolocation - prompt the location permission request popup.
            await _getGeoService.GetGeoAsync(false);
        }

        /// <summary>
        /// The lookup takes the current UTC time, which matches the UTC timestamps UploadAppService
        /// uses when it schedules these locks.
        /// </summary>
        private void LockAutolockFiles()
        {
            var fileIdsToLock = _startupActionRepository.GetFileIdsToLock(DateTime.UtcNow);

            foreach (var id in fileIdsToLock)
            {
                var file = _fileRepository.GetFileById(id);

                if (file != null)
                {
                    file.Lock();
                    _fileRepository.SaveFile(file);
                }

                // OnFileAutolocked is called for every id, including ids whose file is no longer
                // found and so was not locked.
                _startupActionRepository.OnFileAutolocked(id);
            }
        }

        public bool AttemptAutoLogout(DateTime appLastUsed)
        {
            return _loginAppService.AutoLogoutIfNecessary(appLastUsed);
        }
    }
}
