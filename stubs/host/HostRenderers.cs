// Stands in for the Android renderers that set hooks on the app's own controls:
// SketchPadViewRenderer (NativeSketchPadView's GetSketchInfoAsync, SaveToGalleryAsync and
// CapturePhotoAsync) and OfflineMapRenderer (OfflineMap.LoadMap). Nothing is drawn here: the
// sketch pad holds an image file's bytes (its background, the gallery file, the bytes it was
// given, a photo file the console's user names, or a blank page), and the map reports which tiles
// of its visible region the loaded saved map holds.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using alveTo.OfflineMaps;
using alveTo.UI.Controls.Maps;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using velterio.Common.Models;
using velterio.Common.UI.Controls.SketchPad;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace velterio.Host
{
    public static class HostRenderers
    {
        private static readonly ConditionalWeakTable<OfflineMap, object> Maps = new ConditionalWeakTable<OfflineMap, object>();

        public static void Attach(ConsoleRenderer console)
        {
            console.ElementShown += element =>
            {
                if (element is SketchPadView pad && pad.GetSketchInfoAsync == null)
                {
                    new SketchPad(pad, console);
                }
                else if (element is OfflineMap map && !Maps.TryGetValue(map, out _))
                {
                    Maps.Add(map, map);
                    map.LoadMap = isOffline => LoadMap(map, isOffline, console);
                    map.LoadMap(map.IsOffline);
                }
            };
        }

        private static void LoadMap(OfflineMap map, bool isOffline, ConsoleRenderer console)
        {
            if (!isOffline)
            {
                console.Say($"[map] online, {map.MapType}");
                return;
            }
            map.ReCenterMapIfNeeded();
            var zoom = (int)Math.Round(map.CameraPosition.Zoom);
            var corners = map.Region;
            var box = new Bounds(corners.NearLeft.Latitude, corners.NearLeft.Longitude, corners.FarRight.Longitude, corners.FarRight.Latitude);
            var tiles = new GetTilesInBounds().GetTilesToDownload(box, zoom, zoom);
            if (tiles.IsFailure)
            {
                console.Say("[map] offline: " + tiles.Error);
                return;
            }
            var held = tiles.Value.Count(t => map.GetStreamForTileAsync((int)t.PosX, (int)t.PosY, (int)t.Zoom).GetAwaiter().GetResult() != null);
            console.Say($"[map] offline: {held} of {tiles.Value.Count} tiles at zoom {zoom} come from the saved map");
        }

        private sealed class SketchPad
        {
            private readonly SketchPadView _view;
            private readonly ConsoleRenderer _console;
            private byte[] _photo;
            private string _fileName;

            public SketchPad(SketchPadView view, ConsoleRenderer console)
            {
                _view = view;
                _console = console;
                view.GetSketchInfoAsync = GetSketchInfoAsync;
                view.SaveImageToGalleryAsync = SaveToGalleryAsync;
                view.CapturePhotoAsync = CapturePhotoAsync;
            }

            private async Task<SketchInfo> GetSketchInfoAsync()
            {
                var image = Image();
                if (_view.StoredInDeviceGallery)
                {
                    await SaveToGalleryAsync();
                }
                return new SketchInfo(_view.StoredInDeviceGallery ? _fileName : string.Empty, _view.ImageNotInDatabase ? Array.Empty<byte>() : image, _view.Geo);
            }

            private Task SaveToGalleryAsync()
            {
                var image = Image();
                var folder = new HostDirectoryManager().CreateExternalDirectoryIfNecessary("Pictures");
                _fileName = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}{(image[0] == 0xFF ? ".jpg" : ".png")}");
                File.WriteAllBytes(_fileName, image);
                Console.WriteLine($"[gallery] {_fileName}");
                return Task.CompletedTask;
            }

            /// <summary>The camera is played by an image file whose path the console's user answers.</summary>
            private async Task<bool> CapturePhotoAsync()
            {
                var path = await _console.AskAsync("camera: the path of an image file to take as the photo (answer nothing to cancel)");
                if (path == null || !File.Exists(path))
                {
                    _view.EndPreview();
                    return false;
                }
                _photo = File.ReadAllBytes(path);
                _view.IsNotEmpty = true;
                _view.EndPreview();
                return true;
            }

            private byte[] Image()
            {
                if (_photo != null) return _photo;
                if (_view.StoredInDeviceGallery && File.Exists(_view.FileName)) return File.ReadAllBytes(_view.FileName);
                if (_view.Image?.Length > 0) return _view.Image;
                if (_view.ImageSource?.Image != null) return File.ReadAllBytes(_view.ImageSource.Image.FullPath);
                using (var blank = new Image<Rgba32>(600, 800, new Rgba32(255, 255, 255)))
                using (var png = new MemoryStream())
                {
                    blank.SaveAsPng(png);
                    return png.ToArray();
                }
            }
        }
    }
}
