// Stand-in for the outside web services that the web site calls: Google's suggest, Rakuten's item
// search and Amazon's product search. It is an HTTP proxy on 127.0.0.1 (the site's process reaches
// it through http_proxy) that answers each service by the request's words from services.json.
// Usage: WebServices [--port 8118] [--data services.json]
using System.Security;
using System.Text;
using System.Text.Json;

string Arg(string name, string fallback)
{
    int at = Array.IndexOf(args, name);
    return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
}

int port = int.Parse(Arg("--port", "8118"));
var data = JsonDocument.Parse(File.ReadAllText(Arg("--data", Path.Combine(AppContext.BaseDirectory, "services.json")))).RootElement;
var suggestions = data.GetProperty("Suggestions").EnumerateArray().Select(s => s.GetString()!).ToList();
var items = data.GetProperty("Items").EnumerateArray().Select(i => (Id: i.GetProperty("Id").GetString()!, Title: i.GetProperty("Title").GetString()!, Price: i.GetProperty("Price").GetInt32())).ToList();

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

IEnumerable<(string Id, string Title, int Price)> Matching(string? keyword) =>
    items.Where(i => !string.IsNullOrWhiteSpace(keyword) && i.Title.Contains(keyword.Trim(), StringComparison.OrdinalIgnoreCase));

app.Run(async context =>
{
    var request = context.Request;
    string host = request.Host.Host;
    if (host == "www.google.co.jp" && request.Path == "/complete/search")
    {
        string typed = request.Query["qu"].ToString();
        var xml = new StringBuilder("<?xml version=\"1.0\"?><toplevel>");
        foreach (var s in suggestions.Where(s => typed.Length > 0 && s.StartsWith(typed, StringComparison.OrdinalIgnoreCase)))
            xml.Append($"<CompleteSuggestion><suggestion data=\"{SecurityElement.Escape(s)}\"/></CompleteSuggestion>");
        xml.Append("</toplevel>");
        context.Response.ContentType = "text/xml; charset=utf-8";
        await context.Response.WriteAsync(xml.ToString());
    }
    else if (host == "api.rakuten.co.jp" && request.Path.StartsWithSegments("/rws"))
    {
        var found = Matching(request.Query["keyword"]).Select(i => new { Item = new { itemCode = i.Id, itemName = i.Title, itemPrice = i.Price } }).ToList();
        context.Response.ContentType = "application/json; charset=utf-8";
        await context.Response.WriteAsync(JsonSerializer.Serialize(new { Body = new { ItemSearch = new { count = found.Count, Items = new { Item = found.Select(f => f.Item) } } } }));
    }
    else if (host == "ecs.amazonaws.jp" && request.Path == "/onca/xml")
    {
        var xml = new StringBuilder("<?xml version=\"1.0\"?><ItemSearchResponse xmlns=\"http://webservices.amazon.com/AWSECommerceService/2011-08-01\"><Items>");
        // Unlike Amazon's service, which answers an unsigned request with only the error, this
        // stub reports the missing Signature and still lists the matching items after it.
        if (string.IsNullOrEmpty(request.Query["Signature"]))
            xml.Append("<Request><Errors><Error><Code>MissingParameter</Code><Message>Signature is missing.</Message></Error></Errors></Request>");
        foreach (var i in Matching(request.Query["Keywords"]))
            xml.Append($"<Item><ASIN>{i.Id}</ASIN><DetailPageURL>http://www.amazon.co.jp/dp/{i.Id}</DetailPageURL>" +
                       $"<MediumImage><URL>http://images.amazon.example/{i.Id}.jpg</URL></MediumImage>" +
                       $"<ItemAttributes><Title>{SecurityElement.Escape(i.Title)}</Title></ItemAttributes>" +
                       $"<OfferSummary><LowestNewPrice><FormattedPrice>￥ {i.Price:N0}</FormattedPrice></LowestNewPrice></OfferSummary></Item>");
        xml.Append("</Items></ItemSearchResponse>");
        context.Response.ContentType = "text/xml; charset=utf-8";
        await context.Response.WriteAsync(xml.ToString());
    }
    else
    {
        context.Response.StatusCode = 502;
        await context.Response.WriteAsync("No such service here: " + host);
    }
});

Console.WriteLine($"Outside web services stand-in (proxy) on http://127.0.0.1:{port}/");
app.Run();
