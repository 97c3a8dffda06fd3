// Stands in for the back end's host: starts StubServer on 127.0.0.1 at the port in
// VELTERIO_SERVER_PORT (5080 when unset), keeping uploads in VELTERIO_SERVER_UPLOADS (the folder
// "uploads" beside the program when unset). Point the app at it with
// VELTERIO_SERVER=http://127.0.0.1:<port>.
using VelterioServer;

var port = int.TryParse(Environment.GetEnvironmentVariable("VELTERIO_SERVER_PORT"), out var p) ? p : 5080;
var uploads = Environment.GetEnvironmentVariable("VELTERIO_SERVER_UPLOADS") ?? Path.Combine(AppContext.BaseDirectory, "uploads");
var app = StubServer.Create(port, uploads);
await app.StartAsync();
Console.WriteLine($"Back-end stand-in on {string.Join(", ", app.Urls)}; uploads in {uploads}, listed at /uploads. Ctrl+C stops it.");
await app.WaitForShutdownAsync();
