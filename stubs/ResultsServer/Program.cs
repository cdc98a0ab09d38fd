// Stand-in for the website that receives the game's results: on http://localhost:8080/, a POST whose multipart part
// "jsonFile" parses as JSON is stored as received/N.json under the working directory and answered 200 with the stored
// name; anything else is answered 400.
using System.Text.Json;

var app = WebApplication.Create(args);
app.Urls.Add("http://localhost:8080");
Directory.CreateDirectory("received");

app.MapPost("/", async (HttpRequest request) =>
{
    if (!request.HasFormContentType) return Results.BadRequest("multipart/form-data attendu");
    IFormFile file = (await request.ReadFormAsync()).Files["jsonFile"];
    if (file == null) return Results.BadRequest("partie jsonFile manquante");
    using var content = new MemoryStream();
    await file.CopyToAsync(content);
    try { JsonDocument.Parse(content.ToArray()).Dispose(); }
    catch (JsonException) { return Results.BadRequest("jsonFile n'est pas du JSON"); }
    lock (app)
    {
        int n = 0;
        while (File.Exists(Path.Combine("received", n + ".json"))) n++;
        string name = n + ".json";
        File.WriteAllBytes(Path.Combine("received", name), content.ToArray());
        Console.WriteLine("Reçu : " + name);
        return Results.Text(name);
    }
});
app.MapFallback(() => Results.BadRequest());
app.Run();
