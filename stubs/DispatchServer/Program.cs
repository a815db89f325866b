// Stand-in for the taxi dispatch server that the phone app calls (REST under soc-*/v1 and the
// order websocket). Usage: DispatchServer [--port 5080] [--data fleet.json] [--speed-kmh N] [--tick-ms N]
// [--search-ms N]
// As the driver: console lines "say ORDER TEXT", "cancel ORDER" and "finish ORDER", or POST
// /driver/{order}/message, /driver/{order}/cancel and /driver/{order}/finish. POST
// /stub/notification sets the notification served to the app; GET /stub/state shows orders,
// chats, ratings, feedback, cards and payments.
using System.Net.WebSockets;
using System.Text.Json;
using DispatchServer;

// Reads the command-line options into a Dispatch built over the fleet JSON, then maps routes whose
// handlers parse the JSON body, pick fields out by name and pass them to that Dispatch, while the
// cards, the payment queue and the pay-next flag live in this file. A websocket to
// /connect/{order} is kept only for an assigned or arrived order: it gets the session, is read
// until it closes, and if it is still that order's socket and the order has arrived, the ride
// starts. The HTTP driver routes and the console loop share the same cancel, finish and say
// helpers, each of which checks the order's state first.
string Arg(string name, string fallback)
{
    int at = Array.IndexOf(args, name);
    return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
}

int port = int.Parse(Arg("--port", "5080"));
var fleet = JsonSerializer.Deserialize<Fleet>(File.ReadAllText(Arg("--data", Path.Combine(AppContext.BaseDirectory, "fleet.json"))), Dispatch.Json);
fleet.SpeedKmh = double.Parse(Arg("--speed-kmh", fleet.SpeedKmh.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.CultureInfo.InvariantCulture);
var dispatch = new Dispatch(fleet)
{
    WebSocketHost = $"ws://127.0.0.1:{port}/",
    Tick = TimeSpan.FromMilliseconds(int.Parse(Arg("--tick-ms", "1000")))
};

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.UseWebSockets();

async Task<JsonElement> Body(HttpRequest request) => await JsonSerializer.DeserializeAsync<JsonElement>(request.Body, Dispatch.Json);
IResult Answer(object value) => Results.Json(value, Dispatch.Json);
string Text(JsonElement body, string name) => body.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

int searchMs = int.Parse(Arg("--search-ms", "0"));
app.MapPost("/soc-customer/v1/neworder", async (HttpRequest r) =>
{
    // The time the dispatch takes to find cars.
    var request = await Body(r);
    await Task.Delay(searchMs);
    return Answer(dispatch.NewOrder(request));
});
app.MapPost("/soc-customer/v1/acceptorder", async (HttpRequest r) =>
{
    var body = await Body(r);
    return Answer(dispatch.Accept(Text(body, "OrderIdentifier"), Text(body, "SelectedCarIdentifier")));
});
app.MapPost("/soc-customer/v1/rejectorder", async (HttpRequest r) => Answer(dispatch.Reject(Text(await Body(r), "OrderIdentifier"))));
app.MapPost("/soc-customer/v1/cancelorder", async (HttpRequest r) =>
{
    if (dispatch.Orders.TryGetValue(Text(await Body(r), "OrderIdentifier") ?? "", out var order))
        dispatch.End(order, "canceled");
    return Answer(new { StatusCode = 0 });
});
app.MapPost("/soc-customer/v1/resumeorder", async (HttpRequest r) => Answer(dispatch.Resume(Text(await Body(r), "DeviceId"))));
app.MapGet("/soc-customer/v1/notification/{lon}/{lat}", () =>
    dispatch.Notification is JsonElement notification ? Answer(new { Notification = notification }) : Results.NoContent());
app.MapPost("/soc-driver/v1/carsinrange", async (HttpRequest r) =>
{
    var coords = (await Body(r)).GetProperty("Coords").Deserialize<Gps>(Dispatch.Json);
    return Answer(dispatch.CarsInRange(coords));
});
app.MapGet("/soc-driver/v1/carscount", () => Answer(dispatch.CarsCount()));
app.MapPost("/soc-rating/v1/ratetrip", async (HttpRequest r) =>
{
    var rating = await Body(r);
    lock (dispatch.Ratings) dispatch.Ratings.Add(rating);
    return Answer(new { StatusCode = 0 });
});
app.MapPost("/soc-rating/v1/feedback", async (HttpRequest r) =>
{
    var feedback = await Body(r);
    lock (dispatch.Feedback) dispatch.Feedback.Add(feedback);
    return Answer(new { StatusCode = 0 });
});
app.MapPost("/soc-inorder/v1/messagetocar", async (HttpRequest r) =>
{
    var body = await Body(r);
    dispatch.CustomerMessage(Text(body, "OrderIdentifier"), Text(body, "Message"));
    return Answer(new { StatusCode = 0 });
});
app.MapPost("/soc-geocoding/v1/evaluatepathtolocation", async (HttpRequest r) =>
{
    var body = await Body(r);
    return Answer(dispatch.PathToLocation(body.GetProperty("SourceCoords").Deserialize<Gps>(Dispatch.Json), body.GetProperty("DestinationCoords").Deserialize<Gps>(Dispatch.Json)));
});
app.MapGet("/soc-geocoding/v1/locationsbyaddress/{lon}/{lat}/{*text}", (string lon, string lat, string text) => Answer(dispatch.LocationsByAddress(Gps.FromPath(lon, lat), Uri.UnescapeDataString(text ?? ""))));
app.MapGet("/soc-geocoding/v1/addressbylocation/{lon}/{lat}", (string lon, string lat) => Answer(dispatch.AddressByLocation(Gps.FromPath(lon, lat))));
app.MapGet("/soc-geocoding/v1/nationallocation/{lon}/{lat}", (string lon, string lat) => Answer(new { StatusCode = 0, IsNationalLocation = dispatch.IsNational(Gps.FromPath(lon, lat)) }));

// The payment provider: a billing service, so it keeps the cards the app adds and answers every
// payment unpaid, unless a test has asked for the next one to be paid (POST /stub/pay-next).
var cards = new System.Collections.Concurrent.ConcurrentDictionary<string, JsonElement>();
var payments = new System.Collections.Concurrent.ConcurrentQueue<JsonElement>();
bool payNext = false;
app.MapGet("/soc-payment/v1/serverstatus", () => Answer(new { StatusCode = 0, StatusMessage = "" }));
app.MapPost("/soc-payment/v1/storepaymentmethod", async (HttpRequest r) =>
{
    var card = await Body(r);
    var number = Text(card, "CardNumber") ?? "";
    if (number.Length < 12 || !number.All(char.IsDigit) || string.IsNullOrEmpty(Text(card, "CardIdentifier")))
        return Answer(new { StatusCode = 1, StatusMessage = "Card nevalid" });
    cards[Text(card, "CardIdentifier")] = card;
    return Answer(new { StatusCode = 0, StatusMessage = "" });
});
app.MapPost("/soc-payment/v1/removepaymentmethod", async (HttpRequest r) =>
    Answer(cards.TryRemove(Text(await Body(r), "CardIdentifier") ?? "", out _) ? new { StatusCode = 0, StatusMessage = "" } : new { StatusCode = 1, StatusMessage = "Card necunoscut" }));
app.MapPost("/soc-payment/v1/pay", async (HttpRequest r) =>
{
    var payment = await Body(r);
    payments.Enqueue(payment);
    var identifier = "pay-" + payments.Count;
    if (!cards.ContainsKey(Text(payment, "CardIdentifier") ?? ""))
        return Answer(new { StatusCode = 2, StatusMessage = "Card necunoscut", PaymentIdentifier = identifier });
    if (payNext)
    {
        payNext = false;
        return Answer(new { StatusCode = 0, StatusMessage = "", PaymentIdentifier = identifier });
    }
    return Answer(new { StatusCode = 1, StatusMessage = "Plata nu a fost efectuata.", PaymentIdentifier = identifier });
});
app.MapPost("/stub/pay-next", () => { payNext = true; return Results.Ok(); });

app.Map("/connect/{order}", async (HttpContext context, string order) =>
{
    if (!context.WebSockets.IsWebSocketRequest)
        return Results.BadRequest();
    using var socket = await context.WebSockets.AcceptWebSocketAsync();
    if (!dispatch.Orders.TryGetValue(order, out var open) || (open.State != "assigned" && open.State != "arrived"))
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { Topic = "unknownsession", Payload = new { } }, Dispatch.Json));
        await socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "unknown", CancellationToken.None);
        return Results.Empty;
    }
    open.Socket = socket;
    await dispatch.Send(open, "ordersession", dispatch.Session(open));
    var buffer = new byte[1024];
    try
    {
        while (socket.State == WebSocketState.Open)
        {
            var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (received.MessageType == WebSocketMessageType.Close)
                break;
        }
    }
    catch (WebSocketException)
    {
    }
    // The app lets go of the order's websocket when the customer boards the arrived car.
    if (open.Socket == socket && open.State == "arrived")
        _ = dispatch.Ride(open);
    return Results.Empty;
});

async Task<bool> DriverCancel(string order)
{
    if (!dispatch.Orders.TryGetValue(order, out var open) || (open.State != "assigned" && open.State != "arrived"))
        return false;
    await dispatch.Send(open, "canceled", new { });
    dispatch.End(open, "driver-canceled");
    return true;
}

bool DriverFinish(string order)
{
    if (!dispatch.Orders.TryGetValue(order, out var open) || open.State != "arrived")
        return false;
    dispatch.End(open, "finished");
    return true;
}

async Task<bool> DriverSay(string order, string message)
{
    if (!dispatch.Orders.TryGetValue(order, out var open) || open.AssignedCar == null)
        return false;
    await dispatch.DriverMessage(open, message);
    return true;
}

app.MapPost("/driver/{order}/cancel", async (string order) => await DriverCancel(order) ? Results.Ok() : Results.NotFound());
app.MapPost("/driver/{order}/finish", (string order) => DriverFinish(order) ? Results.Ok() : Results.NotFound());
app.MapPost("/driver/{order}/message", async (string order, HttpRequest r) =>
    await DriverSay(order, await new StreamReader(r.Body).ReadToEndAsync()) ? Results.Ok() : Results.NotFound());
app.MapPost("/stub/notification", async (HttpRequest r) => { dispatch.Notification = await Body(r); return Results.Ok(); });
app.MapGet("/stub/state", () => Answer(new
{
    Orders = dispatch.Orders.Values.Select(o => new { o.OrderIdentifier, o.DeviceId, o.State, Car = o.AssignedCar?.CarIdentifier, o.Chat }),
    dispatch.Ratings,
    dispatch.Feedback,
    Cards = cards.Keys,
    Payments = payments
}));

_ = Task.Run(async () =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 2 && parts[0] == "cancel")
            Console.WriteLine(await DriverCancel(parts[1]) ? "canceled" : "no such open order");
        else if (parts.Length >= 2 && parts[0] == "finish")
            Console.WriteLine(DriverFinish(parts[1]) ? "finished" : "no such arrived order");
        else if (parts.Length == 3 && parts[0] == "say")
            Console.WriteLine(await DriverSay(parts[1], parts[2]) ? "sent" : "no such order");
    }
});

Console.WriteLine($"Dispatch stand-in on http://127.0.0.1:{port}/");
app.Run();
