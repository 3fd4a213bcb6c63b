// Stand-in for the game's server (logic.gameservice.example and the two other spellings the scripts
// use), not its code: a small ASP.NET Core program on 127.0.0.1 that is the game's HTTP proxy, so
// every request of the game reaches it with its own host and path. It answers what the game calls
// and no more: posts that carry the game's Basic authorization get the ad campaigns (from
// campaigns.json beside it) or their tracking (printed); images get a blank placeholder PNG; any
// other GET, such as the internet probe, gets a short page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    /// <summary>The tracking lines received, in order.</summary>
    public static readonly List<string> Tracked = new List<string>();

    public static WebApplication Build(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        app.Run(Answer);
        return app;
    }

    static async Task Answer(HttpContext context)
    {
        HttpRequest request = context.Request;
        HttpResponse response = context.Response;
        string path = request.Path.Value ?? "/";
        if (HttpMethods.IsPost(request.Method) && !request.Headers.Authorization.ToString().StartsWith("Basic "))
        {
            response.StatusCode = StatusCodes.Status401Unauthorized;
        }
        else if (HttpMethods.IsPost(request.Method) && path == "/campaign")
        {
            JsonElement campaigns = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json"))).RootElement;
            response.ContentType = "application/json";
            await response.WriteAsync("{\"response_code\":\"10050\",\"message\":\"Campaigns fetched\",\"result\":" + JsonSerializer.Serialize(campaigns) + "}");
        }
        else if (HttpMethods.IsPost(request.Method) && path == "/campaign_tracking")
        {
            JsonElement track = (await JsonDocument.ParseAsync(request.Body)).RootElement;
            string line = "[server] tracked campaign " + Field(track, "campaign_id") + " variation " + Field(track, "variation")
                + " platform " + Field(track, "platform");
            lock (Tracked) Tracked.Add(line);
            Console.WriteLine(line);
            response.ContentType = "application/json";
            await response.WriteAsync("{\"response_code\":\"10051\",\"message\":\"Tracked\"}");
        }
        else if (HttpMethods.IsGet(request.Method) && path.EndsWith(".png"))
        {
            response.ContentType = "image/png";
            await response.SendFileAsync(Path.Combine(AppContext.BaseDirectory, "ad_placeholder.png"));
        }
        else if (HttpMethods.IsGet(request.Method))
        {
            response.ContentType = "text/html";
            await response.WriteAsync("<html><body>" + request.Host + " is reachable</body></html>");
        }
        else
        {
            response.StatusCode = StatusCodes.Status404NotFound;
        }
    }

    static string Field(JsonElement json, string name) =>
        json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out JsonElement value) ? value.ToString() : "";

    /// <summary>Listens on 127.0.0.1 at the port of the setting GAME_SERVER_PORT (8089 unless set).</summary>
    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        Build("http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "8089" : port)).Run();
    }
}
