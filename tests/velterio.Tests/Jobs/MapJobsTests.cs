using System.IO;
using System.Linq;
using System.Net.Http;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    [Collection("server")]
    public class MapJobsTests
    {
        private readonly ServerFixture _server;

        public MapJobsTests(ServerFixture server) => _server = server;

        /// <summary>Log in, download, and open a new Site Inspection file on FormPage.</summary>
        private static string[] OnANewFile(params string[] lines) =>
            HostSession.LogIn.Concat(new[] { "tap 3", "answer Okay", "tap 5", "tap 8", "tap 2" }).Concat(lines).ToArray();

        /// <summary>What the console printed after the given line, the last time it was typed.</summary>
        private static string After(string shown, string line)
        {
            var at = shown.LastIndexOf("> " + line + "\n", System.StringComparison.Ordinal) + line.Length + 3;
            var next = shown.IndexOf("\n> ", at, System.StringComparison.Ordinal);
            return shown.Substring(at, (next < 0 ? shown.Length : next) - at);
        }

        /// <summary>
        /// A defect's location picked at the map's centre is its answer and a pin on the next
        /// defect's map, whose back without a pick leaves its answer empty; the address question's
        /// map, turned to Satellite, gives a position and its address, and the next map opens as
        /// Satellite.
        /// </summary>
        [Fact]
        public void A_position_picked_on_the_map_answers_the_geo_and_address_questions()
        {
            var session = new HostSession();
            var shown = session.Run(OnANewFile(
                "type 7 3", "tap 63",
                "tap 16", "pick 1 -33.8,151.2", "tap 2", "back",
                "tap 2", "tap 16", "back", "back",
                "tap 54", "tap 5", "answer Satellite", "pick 1 -33.86,151.21", "tap 2", "back",
                "tap 51"));

            Assert.Matches("map Hybrid, .*pins: \"[^\"]+\" -33.8,151.2; 0 lines", After(shown, "tap 16"));
            Assert.Contains("button [Satellite]", After(shown, "tap 51"));
            using var database = session.Database();
            Assert.Equal(new[] { "-33.80000, 151.20000", "" }, database.QueryScalars<string>("select Answer from ResultAnswer where Question_Id = 205 order by Id"));
            Assert.Equal("-33.86, 151.21 [GEO=-33.86000, 151.21000]", database.ExecuteScalar<string>("select Answer || ' ' || Extra from ResultAnswer where Question_Id = 119"));
        }

        /// <summary>
        /// On a device whose numbers take a decimal comma, a position picked on the map is still
        /// kept with decimal points, and the next defect's map shows its pin.
        /// </summary>
        [Fact]
        public void A_position_picked_with_a_decimal_comma_language_is_kept()
        {
            var session = new HostSession { Language = "de_DE.UTF-8" };
            var shown = session.Run(OnANewFile("type 7 3", "tap 63", "tap 16", "pick 1 -33.8,151.2", "tap 2", "back", "tap 2", "tap 16"));

            Assert.Matches("pins: \"[^\"]+\" -33.8,151.2;", After(shown, "tap 16"));
            using var database = session.Database();
            Assert.Equal("-33.80000, 151.20000", database.ExecuteScalar<string>("select Answer from ResultAnswer where Question_Id = 205 order by Id"));
        }

        /// <summary>
        /// Two maps saved from the server's tiles, sorted by size (the larger one, saved last,
        /// first) and by name, searched, one deleted; the other used on the map, and again when
        /// the map opens next; back from the list returns to the map.
        /// </summary>
        [Fact]
        public void Offline_maps_are_saved_listed_deleted_and_used()
        {
            var session = new HostSession();
            var shown = session.Run(OnANewFile(
                "tap 51", "tap 5", "answer Offline Maps",
                "tap 4", "pick 1 -33.80,151.20,0.02", "tap 4", "answer Yard",
                "tap 6", "pick 1 -33.8568,151.2153,0.02", "tap 4", "answer Harbour",
                "tap 2", "answer Size", "show", "tap 2", "answer Name", "type 1 har", "type 1",
                "tap 4", "answer Delete", "answer d", "tap 3",
                "back", "tap 51", "tap 5", "answer Offline Maps", "back"));

            Assert.Matches("row \"Harbour.*\n.*\n.*row \"Yard", After(shown, "answer Harbour"));
            Assert.Matches("row \"Harbour.*\n.*\n.*row \"Yard", After(shown, "show"));
            Assert.Matches("row \"Yard.*\n.*\n.*row \"Harbour", After(shown, "answer Name"));
            Assert.DoesNotContain("Yard", After(shown, "type 1 har"));
            Assert.DoesNotContain("Yard", After(shown, "answer d"));
            Assert.StartsWith("== MapPageView", After(shown, "back"));
            foreach (var used in new[] { After(shown, "tap 3"), After(shown, "tap 51") })
            {
                Assert.Contains("[map] offline: 6 of 6 tiles at zoom 20 come from the saved map", used);
                Assert.Contains("button [Offline Maps: Harbour]", used);
            }
            using var database = session.Database();
            Assert.Equal("Harbour", database.QueryScalars<string>("select MapName from SavedMapModel").Single());
            var zoom = database.ExecuteScalar<int>("select Zoom from SavedMapModel");
            Assert.Equal(Enumerable.Range(zoom - 2, 20 - zoom + 3), database.QueryScalars<int>("select distinct Zoom from StoredTile where MapName = 'Harbour' order by Zoom"));
            Assert.Equal(0, database.ExecuteScalar<int>("select count(*) from StoredTile where MapName <> 'Harbour'"));
            using var client = new HttpClient();
            foreach (var tile in database.Query<Tile>("select PosX, PosY, Zoom, Data from StoredTile"))
            {
                Assert.Equal(client.GetByteArrayAsync($"{_server.Address}/tiles/{tile.Zoom}/{tile.PosX}/{tile.PosY}.png").Result, tile.Data);
            }
        }

        /// <summary>
        /// Two KML files picked on LayersPage, one deleted; the map draws the other.
        /// </summary>
        [Fact]
        public void A_KML_layer_added_on_LayersPage_is_drawn_on_the_map()
        {
            var session = new HostSession();
            Directory.CreateDirectory(session.Folder);
            var site = Path.Combine(session.Folder, "site.kml");
            var tank = Path.Combine(session.Folder, "tank.kml");
            File.WriteAllText(site, "<kml><Document><Placemark><name>Gate</name><Point><coordinates>151.2,-33.8</coordinates></Point></Placemark>"
                + "<Placemark><name>Fence</name><LineString><coordinates>151.2,-33.8 151.21,-33.8</coordinates></LineString></Placemark></Document></kml>");
            File.WriteAllText(tank, "<kml><Placemark><name>Tank</name><Point><coordinates>151.3,-33.9</coordinates></Point></Placemark></kml>");

            var shown = session.Run(OnANewFile(
                "tap 51", "tap 5", "answer Layers",
                "tap 2", "answer " + site, "tap 4", "answer " + tank, "tap 2", "tap 3"));

            Assert.Contains("row \"site.kml\"", After(shown, "answer " + tank));
            Assert.DoesNotContain("site.kml", After(shown, "tap 2"));
            Assert.Contains("pins: \"Tank\" -33.9,151.3; 0 lines", After(shown, "tap 3"));
        }

        private class Tile
        {
            public double PosX { get; set; }
            public double PosY { get; set; }
            public int Zoom { get; set; }
            public byte[] Data { get; set; }
        }
    }
}
