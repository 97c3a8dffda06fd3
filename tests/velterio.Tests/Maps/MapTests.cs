/*
 * Tests for the offline map code: which tiles a bounding box needs at each zoom, how KML and KMZ
 * layers become pins, lines and polygons, how tapped points build a polygon, and how a saved tile
 * is read back. Drawing a layer finishes after the call that starts it returns, so the async tests
 * poll the map through Until until the expected shapes appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using alveTo.Models;
using alveTo.OfflineMaps;
using alveTo.UI.Controls.Maps;
using alveTo.UI.Controls.Maps.LayeredMap;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;
using Bounds = alveTo.OfflineMaps.Bounds;
using MapType = alveTo.OfflineMaps.MapType;

namespace velterio.Tests.Maps
{
    public class MapTests
    {
        /// <summary>
        /// A point, a line, a polygon with a hole, and a line drawn in the style "red": KML's
        /// ff0000ff is opaque red (alpha, blue, green, red).
        /// </summary>
        const string SiteKml = @"<kml xmlns='http://www.opengis.net/kml/2.2'><Document>
  <Style id='red'><LineStyle><color>ff0000ff</color><width>3</width></LineStyle></Style>
  <Placemark><name>Gate</name><description>Main entrance</description><Point><coordinates>151.2,-33.8</coordinates></Point></Placemark>
  <Placemark><name>Fence</name><LineString><coordinates>151.2,-33.8 151.21,-33.8</coordinates></LineString></Placemark>
  <Placemark><name>Yard</name><Polygon>
    <outerBoundaryIs><LinearRing><coordinates>151.2,-33.8 151.22,-33.8 151.22,-33.82 151.2,-33.82 151.2,-33.8</coordinates></LinearRing></outerBoundaryIs>
    <innerBoundaryIs><LinearRing><coordinates>151.205,-33.805 151.21,-33.805 151.21,-33.81 151.205,-33.805</coordinates></LinearRing></innerBoundaryIs>
  </Polygon></Placemark>
  <Placemark><name>Road</name><styleUrl>#red</styleUrl><LineString><coordinates>151.2,-33.82 151.22,-33.82</coordinates></LineString></Placemark>
</Document></kml>";

        /// <summary>
        /// Polls every 20 ms and fails the test once 10000 ms of waiting have been counted, so a
        /// shape that is never drawn ends in a timeout instead of a hang.
        /// </summary>
        internal static async Task Until(Func<bool> condition)
        {
            // The condition is checked before any delay, so one already true returns at once.
            for (var waited = 0; !condition(); waited += 20)
            {
                Assert.True(waited < 10000, "timed out");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// The expected columns follow the slippy formula x = (lon + 180) / 360 * 2^zoom: 10° to
        /// 20° of longitude gives 2.11 to 2.22, column 2, at zoom 2 and 4.22 to 4.44, column 4, at
        /// zoom 3.
        /// </summary>
        [Fact]
        public void The_tiles_of_a_box_are_the_slippy_map_tiles_at_each_zoom()
        {
            // 66.51°N lies a quarter of the way down the Mercator world: the edge between tile
            // rows 0 and 1 at zoom 2, and rows 1 and 2 at zoom 3.
            var tiles = new GetTilesInBounds().GetTilesToDownload(new Bounds(60, 10, 20, 70), 2, 3).Value;

            // Assert.Equal compares in order, so the tiles must come out zoom by zoom and row by
            // row.
            Assert.Equal(new[] { (2, 2, 0), (2, 2, 1), (3, 4, 1), (3, 4, 2) }, tiles.Select(t => (t.Zoom, (int)t.PosX, (int)t.PosY)));
        }

        /// <summary>
        /// A KMZ's KML, with its styles and a polygon's hole, from a file named in upper case (the
        /// layers job's test picks a plain KML).
        /// </summary>
        [Fact]
        public async Task A_picked_KMZ_layer_file_is_drawn_onto_the_map_with_its_styles()
        {
            // A fresh name keeps runs from colliding in the shared data folder.
            var path = Path.Combine(TestSetup.DataFolder, "site-" + Guid.NewGuid().ToString("N") + ".KMZ");
            Directory.CreateDirectory(TestSetup.DataFolder);
            // The writer is disposed before the archive, so the KML entry is written and the file
            // closed before the layer reads it.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("doc.kml").Open()))
            {
                writer.Write(SiteKml);
            }
            var map = new TappableOfflineMap { MapLayers = new ObservableCollection<MapLayer>() };

            map.MapLayers.Add(new MapLayer(new FileResult(path)));
            // Gate gives the one pin, Fence and Road the two lines, and Yard the one polygon.
            await Until(() => map.Pins.Count == 1 && map.Polylines.Count == 2 && map.Polygons.Count == 1);

            var gate = map.Pins.Single();
            // KML coordinates are longitude first, so 151.2,-33.8 becomes latitude -33.8; the
            // description is shown as the pin's address.
            Assert.Equal(("Gate", "Main entrance", -33.8, 151.2), (gate.Label, gate.Address, gate.Position.Latitude, gate.Position.Longitude));
            // Each line keeps its placemark's name as its tag.
            var road = map.Polylines.Single(x => (string)x.Tag == "Road");
            Assert.Equal((Color.FromRgba(255, 0, 0, 255), 3f), (road.StrokeColor, road.StrokeWidth));
            Assert.Equal(2, map.Polylines.Single(x => (string)x.Tag == "Fence").Positions.Count);
            var yard = map.Polygons.Single();
            // The outer ring keeps all five written coordinates, its closing repeat included.
            Assert.Equal(5, yard.Positions.Count);
            // The hole was written with four coordinates, the last repeating the first, and comes
            // back as three, so a hole drops its closing repeat.
            Assert.Equal(new[] { (-33.805, 151.205), (-33.805, 151.21), (-33.81, 151.21) }, yard.Holes.Single().Select(x => (x.Latitude, x.Longitude)));
        }

        /// <summary>
        /// A placemark's multi-geometry, a style reached through a style map, a polygon with two
        /// holes, all drawn again after the layer is cleared.
        /// </summary>
        [Fact]
        public async Task A_cleared_layer_draws_its_multi_geometry_style_map_and_holes_again()
        {
            const string kml = @"<kml xmlns='http://www.opengis.net/kml/2.2'><Document>
  <Style id='wide'><LineStyle><width>5</width></LineStyle></Style>
  <StyleMap id='pair'><Pair><key>normal</key><styleUrl>#wide</styleUrl></Pair></StyleMap>
  <Placemark><name>Posts</name><MultiGeometry><Point><coordinates>151.2,-33.8</coordinates></Point><Point><coordinates>151.21,-33.8</coordinates></Point></MultiGeometry></Placemark>
  <Placemark><name>Path</name><styleUrl>#pair</styleUrl><LineString><coordinates>151.2,-33.82 151.22,-33.82</coordinates></LineString></Placemark>
  <Placemark><name>Yard</name><Polygon>
    <outerBoundaryIs><LinearRing><coordinates>151.2,-33.8 151.22,-33.8 151.22,-33.82 151.2,-33.8</coordinates></LinearRing></outerBoundaryIs>
    <innerBoundaryIs><LinearRing><coordinates>151.205,-33.805 151.206,-33.805 151.206,-33.806 151.205,-33.805</coordinates></LinearRing></innerBoundaryIs>
    <innerBoundaryIs><LinearRing><coordinates>151.215,-33.805 151.216,-33.805 151.216,-33.806 151.215,-33.805</coordinates></LinearRing></innerBoundaryIs>
  </Polygon></Placemark>
</Document></kml>";
            // The renderer draws onto a plain map from a stream it holds, so the second round
            // redraws with no new input.
            var map = new Map();
            var renderer = new GeometryRenderer(map, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(kml)));

            for (var round = 0; round < 2; round++)
            {
                await renderer.RenderAsync();
                // Two pins come from the one multi-geometry placemark.
                await Until(() => map.Pins.Count == 2 && map.Polylines.Count == 1 && map.Polygons.Count == 1);

                // Width 5 reaches Path only through the style map's normal pair pointing at wide.
                Assert.Equal(5f, map.Polylines.Single().StrokeWidth);
                // Each hole ring has four coordinates with a closing repeat, leaving three, as in
                // the KMZ test.
                Assert.Equal(new[] { 3, 3 }, map.Polygons.Single().Holes.Select(x => x.Length));
                renderer.Clear();
                // Only the pins are checked to be gone before the next round draws again.
                Assert.Empty(map.Pins);
            }
        }

        [Fact]
        public void Points_added_at_the_map_centre_are_joined_and_one_near_the_first_closes_the_polygon()
        {
            // AddPoint records each point in PolygonPins, so the list must exist first.
            var map = new TappableOfflineMap { PolygonPins = new List<PolygonData>() };
            void AddPointAt(double latitude, double longitude)
            {
                // AddPoint places the point at the centre of the visible region, so the region is
                // moved first.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromKilometers(0.05)));
                map.AddPoint();
            }

            AddPointAt(-33.800, 151.200);
            AddPointAt(-33.800, 151.203);
            AddPointAt(-33.803, 151.203);
            Assert.Equal(3, map.PolygonPins.Count);
            Assert.Equal(2, map.Polylines.Count);

            // About 0.00002° from the first point, some 2 m, which is near enough to close the
            // polygon.
            AddPointAt(-33.80002, 151.20002);

            // Closing adds no fourth pin.
            Assert.Equal(3, map.Pins.Count);
            var closing = map.Polylines.Last().Positions;
            // The closing line runs from the third point to the first point, not to where the
            // fourth was added.
            Assert.Equal(new[] { (-33.803, 151.203), (-33.800, 151.200) }, closing.Select(x => (x.Latitude, x.Longitude)));
        }

        [Fact]
        public async Task A_tile_of_an_offline_map_can_be_shown_twice()
        {
            var tile = new TileInfo { PosX = 3, PosY = 4, Zoom = 5 };
            var map = new OfflineMap();
            map.LoadMapData(new SavedMap("Harbour", MapType.Street, new Bounds(-34, 151, 152, -33),
                new List<DownloadedTile> { new DownloadedTile(tile, new MemoryStream(new byte[] { 1, 2, 3 })) }, 5, DateTime.UtcNow));

            // The first stream is disposed unread, so the second request shows that reading a tile
            // does not use it up.
            using (await map.GetStreamForTileAsync(3, 4, 5))
            {
            }
            using var second = await map.GetStreamForTileAsync(3, 4, 5);

            // All three stored bytes come back the second time.
            Assert.Equal(3, second.Length);
        }
    }
}
