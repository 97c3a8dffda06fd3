/*
 * Downloads offline map tiles for a bounding box, or reports their total download size. Both
 * public methods first get an HTTP client, then work out the tiles across a zoom range around the
 * requested zoom, and then pass them to MapTileDownloader with a fixed Google Maps download
 * source. Failures move through CSharpFunctionalExtensions Results and are not thrown.
 */
using CSharpFunctionalExtensions;
using velterio.Common.Progress;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using alveTo.OfflineMaps;
using alveTo;
using System;
using valmeRa.Network;

namespace velterio.AppServices
{
    public class OfflineMapAppService
    {
        private readonly MapTileDownloader _mapTileDownloader;
        /// <summary>
        /// The download source is fixed here rather than injected, and its MaxZoom caps the highest
        /// zoom level that is fetched.
        /// </summary>
        private readonly IDownloadSource _downloadSource = new GoogleMapsDownloadSource();
        private readonly GetTilesInBounds _getTilesInBounds;
        private readonly IMapsHttpClientGetter _httpClientGetter;

        public OfflineMapAppService(IMapsHttpClientGetter httpClientGetter, MapTileDownloader mapTileDownloader, GetTilesInBounds getTilesInBounds)
        {
            _httpClientGetter = httpClientGetter;
            _mapTileDownloader = mapTileDownloader;
            _getTilesInBounds = getTilesInBounds;
        }

        /// <summary>
        /// The result fails if listing the tiles fails, if the download fails, if any tile appears
        /// more than once by Distinct's equality, or if any tile is null.
        /// </summary>
        public async Task<Result<IEnumerable<DownloadedTile>>> DownloadMapTilesAsync(Bounds boundingBox, int zoom, MapType mapType, IProgress<ProgressObject> progressTracker)
        {
            var client = await _httpClientGetter.GetClientAsync();
            return (GetTilesForBounds(boundingBox, zoom))
                .Bind(x => _mapTileDownloader.DownloadMapTiles(x, _downloadSource, client, mapType, progressTracker))
                .Ensure(x => x.Distinct().Count() == x.Count(), "Asynchronous download issue")
                .Ensure(x => !x.Any(t => t == null), "Asynchronous download issue");
        }

        /// <summary>
        /// Takes the same route as the download, so the size covers exactly the tiles that
        /// DownloadMapTilesAsync would fetch.
        /// </summary>
        public async Task<Result<long>> GetDownloadSizeAsync(Bounds boundingBox, int zoom, MapType mapType, IProgress<ProgressObject> progressTracker)
        {
            var client = await _httpClientGetter.GetClientAsync();
            return GetTilesForBounds(boundingBox, zoom)
                .Bind(x => _mapTileDownloader.GetDownloadSize(x, _downloadSource, client, mapType, progressTracker));
        }

        private Result<List<TileInfo>> GetTilesForBounds(Bounds boundingBox, int zoom)
        {
            /*
             * upZoomedBy is mostly for visual reasons, allows the user to zoom into the saved map a bit more
             * downZoomedBy is necessary for zooming out.
            */
            int upZoomedBy = Math.Min(zoom + 5, _downloadSource.MaxZoom);
            // Example: zoom 12 with MaxZoom 20 gives levels 10 to 17; the lower level never goes
            // below 10, even when the requested zoom is lower.
            int downZoomedBy = Math.Max(zoom - 2, 10);

            return _getTilesInBounds.GetTilesToDownload(boundingBox, downZoomedBy, upZoomedBy);
        }
    }
}
