/*
 * Both public methods give ForEachTile a fetch for one tile: either the tile's image bytes, or
 * only the size header of its response. ForEachTile starts every fetch, limits how many run at
 * once with a shared semaphore, and gathers the results in the order of the tiles list. It blocks
 * the calling thread until every fetch has ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.Progress;

namespace alveTo.OfflineMaps
{
    /// <summary>
    /// Fetches tiles several at a time and waits for all of them, so the caller gets a plain
    /// Result; progress is reported after each tile. Any failed tile fails the whole download.
    /// </summary>
    public class MapTileDownloader
    {
        /// <summary>
        /// This is the semaphore's count: at most eight fetches are past WaitAsync at any one time.
        /// </summary>
        private const int ParallelDownloads = 8;

        public Result<IEnumerable<DownloadedTile>> DownloadMapTiles(List<TileInfo> tiles, IDownloadSource source, HttpClient client, MapType mapType, IProgress<ProgressObject> progress)
            => ForEachTile(tiles, progress, async tile =>
                    new DownloadedTile(tile, new MemoryStream(await client.GetByteArrayAsync(source.GetTileUrl(tile, mapType)).ConfigureAwait(false))))
                .Map(x => (IEnumerable<DownloadedTile>)x);

        /// <summary>
        /// Bytes of all the tiles, from the sizes the server gives before sending them.
        /// </summary>
        public Result<long> GetDownloadSize(List<TileInfo> tiles, IDownloadSource source, HttpClient client, MapType mapType, IProgress<ProgressObject> progress)
            => ForEachTile(tiles, progress, async tile =>
                {
                    using (var response = await client.GetAsync(source.GetTileUrl(tile, mapType), HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        // A response without a Content-Length header counts as 0 bytes, so the sum
                        // can be lower than the real size.
                        return response.Content.Headers.ContentLength ?? 0;
                    }
                })
                .Map(x => x.Sum());

        private static Result<T[]> ForEachTile<T>(List<TileInfo> tiles, IProgress<ProgressObject> progress, Func<TileInfo, Task<T>> fetch)
        {
            // All fetches share this count. Interlocked.Increment keeps it exact when several
            // finish together, so 40 tiles report 1 of 40 through 40 of 40.
            var done = 0;
            using (var throttle = new SemaphoreSlim(ParallelDownloads))
            {
                // ToList starts every task now; each task then waits on the semaphore for its
                // turn.
                var fetches = tiles.Select(async tile =>
                {
                    await throttle.WaitAsync().ConfigureAwait(false);
                    try
                    {
                        return await fetch(tile).ConfigureAwait(false);
                    }
                    finally
                    {
                        throttle.Release();
                        // This runs in finally, so a tile that fails still counts toward the
                        // progress.
                        progress?.Report(new ProgressObject(Interlocked.Increment(ref done), tiles.Count));
                    }
                }).ToList();

                try
                {
                    // Waiting here, inside the using, keeps the semaphore alive until every task
                    // has released it. GetResult rethrows the first exception, if any task threw.
                    return Task.WhenAll(fetches).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    // Only the message of the first failure is kept.
                    return Result.Failure<T[]>($"A map tile could not be downloaded: {e.Message}");
                }
            }
        }
    }
}
