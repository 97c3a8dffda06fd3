// Stands in for the back end's web front: the SOAP 1.1 operations the app posts to any path
// (/API27/PSWCF27.PSService.svc/basic, /api27files2/PS27APIService.svc), HEAD / for the app's
// connectivity ping, plain PNG map tiles at /tiles/{z}/{x}/{y}.png, the uploads the back end
// has taken at GET /uploads (JSON), and a question's lookup of an asset by its tag at
// GET /lookup/asset (JSON).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace VelterioServer
{
    public static class StubServer
    {
        /// <summary>
        /// Port 0 takes a free port; app.Urls names it once the app has started.
        /// </summary>
        public static WebApplication Create(int port, string uploadsFolder, string seedFile = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var backEnd = new BackEnd(Seed.Load(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json")), uploadsFolder);

            app.MapMethods("/", new[] { "GET", "HEAD" }, () => Results.Text("velterio back-end stand-in"));
            app.MapGet("/uploads", () => Results.Json(backEnd.ListUploads(), Seed.Json));
            app.MapGet("/lookup/asset", (string user, string password, string code, int? name, int? reference) =>
                Results.Json(backEnd.LookupAsset(user, password, code, name ?? 0, reference ?? 0), Seed.Json));
            app.MapGet("/tiles/{z:int}/{x:int}/{y:int}.png", (int z, int x, int y) => Results.File(Tile(x, y), "image/png"));
            app.MapPost("/{**path}", (HttpContext context) => Soap.HandleAsync(context, backEnd));
            return app;
        }

        /// <summary>
        /// A plain 256-pixel tile, its shade alternating like a chess board so neighbours can be
        /// told apart, with a darker line along its top and left edges.
        /// </summary>
        private static byte[] Tile(int x, int y)
        {
            using var image = new Image<Rgba32>(256, 256, (x + y) % 2 == 0 ? new Rgba32(233, 236, 226) : new Rgba32(222, 228, 214));
            for (var i = 0; i < 256; i++)
            {
                image[i, 0] = image[0, i] = new Rgba32(180, 186, 170);
            }
            using var stream = new MemoryStream();
            image.SaveAsPng(stream);
            return stream.ToArray();
        }
    }
}
