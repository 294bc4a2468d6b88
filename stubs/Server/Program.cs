// Stand-in for the program's server, which can't be had: under /SoftHub it answers the POSTs to
// Php/db.php and Php/check_dev_key.php from its data files and serves the downloads in Files/.
// As a licence server it always refuses.
using Microsoft.Extensions.FileProviders;

// Answers db.php by the form's Method once SecretKey matches configuration, reading each list from
// Data/<Method without its Get prefix>.json, checks check_dev_key.php's Key against DevKey, and
// serves Files under /SoftHub.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions
{
    Args = args,
    ContentRootPath = AppContext.BaseDirectory,
});
var app = builder.Build();

string secretKey = app.Configuration["SecretKey"]!;
string devKey = app.Configuration["DevKey"]!;
string dataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
string[] licenseMethods =
{
    "LicenseUserCheck", "LicenseGetGroupAmount", "LicenseChangeGroup",
    "LicenseTryApply", "LicenseTryToUpdateKey", "TryEnterParent",
};

app.MapPost("/SoftHub/Php/db.php", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (form["SecretKey"] != secretKey)
    {
        return Results.Text("Wrong secret key");
    }

    string method = form["Method"].ToString();
    switch (method)
    {
        case "GetProducts":
        case "GetAds":
        case "GetProgLangs":
        case "GetAppLangs":
            string file = Path.Combine(dataFolder, method.Substring(3) + ".json");
            return Results.Text(await File.ReadAllTextAsync(file), "application/json");
        case "UpdateLog":
            foreach (var field in form.Where(field => field.Key != "SecretKey"))
            {
                Console.WriteLine($"UpdateLog {field.Key}: {field.Value}");
            }
            return Results.Text("Ok");
        case "LicenseGetChildren":
            return Results.Text("[]", "application/json");
        default:
            return Results.Text(licenseMethods.Contains(method) ? "No license" : "Unknown method");
    }
});

app.MapPost("/SoftHub/Php/check_dev_key.php", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    return Results.Text(form["Key"] == devKey ? "Ok" : "Wrong key");
});

app.UseStaticFiles(new StaticFileOptions
{
    RequestPath = "/SoftHub",
    FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "Files")),
    ServeUnknownFileTypes = true,
});

app.Run();
