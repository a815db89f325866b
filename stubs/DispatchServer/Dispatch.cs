// Stand-in for the taxi dispatch server: the fleet, streets and tariff come from fleet.json; orders,
// car movements, chats, ratings and feedback are kept in memory while it runs.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace DispatchServer;

public class Gps
{
    public double GpsLat { get; set; }
    public double GpsLong { get; set; }

    public static double DistanceKm(Gps a, Gps b)
    {
        double Rad(double d) => d * Math.PI / 180;
        var dLat = Rad(b.GpsLat - a.GpsLat);
        var dLon = Rad(b.GpsLong - a.GpsLong);
        var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(a.GpsLat)) * Math.Cos(Rad(b.GpsLat)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 6371 * 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
    }

    /// <summary>
    /// Coordinates as the app puts them in a path: its culture may write a decimal comma.
    /// </summary>
    public static Gps FromPath(string lon, string lat) => new Gps
    {
        GpsLong = double.Parse(lon.Replace(',', '.'), CultureInfo.InvariantCulture),
        GpsLat = double.Parse(lat.Replace(',', '.'), CultureInfo.InvariantCulture)
    };
}

public class Driver
{
    public string DriverIdentifier { get; set; }
    public string DriverName { get; set; }
    public double DriverRating { get; set; }
    public string DriverPicture { get; set; }
}

public class FleetCar
{
    public string CarIdentifier { get; set; }
    public string CarId { get; set; }
    public string CarModel { get; set; }
    public string CarNumber { get; set; }
    public string CompanyIdentifier { get; set; }
    public Driver Driver { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public Gps Position => new Gps { GpsLat = Lat, GpsLong = Lon };
    public bool Busy { get; set; }
}

public class Street
{
    public string Locality { get; set; }
    public string Name { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
}

public class City
{
    public string Name { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public double RadiusKm { get; set; }
}

public class Fleet
{
    public City City { get; set; }
    public double RangeKm { get; set; }
    public double PricePerKm { get; set; }
    public double SpeedKmh { get; set; }
    public List<FleetCar> Cars { get; set; }
    public List<Street> Streets { get; set; }
}

public class ChatLine
{
    public string Type { get; set; }
    public DateTime Time { get; set; }
    public string Message { get; set; }
    public string Photo { get; set; } = "";
    public string Name { get; set; }
}

public class Order
{
    public string OrderIdentifier { get; set; }
    public string DeviceId { get; set; }
    public JsonElement Customer { get; set; }
    public JsonElement PickupAddress { get; set; }
    public Gps Pickup { get; set; }
    public List<string> ProposedCars { get; set; } = new();
    public FleetCar AssignedCar { get; set; }
    public DateTime AcceptedAt { get; set; }
    public string State { get; set; } = "proposed";
    public bool IsApproaching { get; set; }
    public bool HasArrived { get; set; }
    public List<ChatLine> Chat { get; } = new();
    public WebSocket Socket { get; set; }
}

public class Dispatch
{
    readonly object _lock = new();
    int _nextOrder;

    public Fleet Fleet { get; }
    public string WebSocketHost { get; set; }
    public TimeSpan Tick { get; set; } = TimeSpan.FromSeconds(1);
    public ConcurrentDictionary<string, Order> Orders { get; } = new();
    public List<JsonElement> Ratings { get; } = new();
    public List<JsonElement> Feedback { get; } = new();
    public JsonElement? Notification { get; set; }

    public Dispatch(Fleet fleet) { Fleet = fleet; }

    public static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true };

    IEnumerable<FleetCar> FreeCarsNear(Gps place) =>
        Fleet.Cars.Where(c => !c.Busy && Gps.DistanceKm(c.Position, place) <= Fleet.RangeKm)
                  .OrderBy(c => Gps.DistanceKm(c.Position, place));

    object CarAnswer(FleetCar car, Gps pickup)
    {
        var km = Gps.DistanceKm(car.Position, pickup);
        return new
        {
            car.CarIdentifier, car.CarId, car.CarModel, car.CarNumber, car.CompanyIdentifier, car.Driver,
            ProposedService = new { CarEta = (int)Math.Ceiling(km / Fleet.SpeedKmh * 60), CarInitialDistance = (int)Math.Round(km * 1000), CarCoords = car.Position },
            CarPreferences = new { CanPayByCard = true, Fleet.PricePerKm, PricePerMinute = 0.5 }
        };
    }

    public object CarsInRange(Gps place)
    {
        lock (_lock)
        {
            var cars = FreeCarsNear(place).ToList();
            return new { CarsCountInRange = cars.Count, CarsCoords = cars.Select(c => c.Position).ToList() };
        }
    }

    public object CarsCount()
    {
        lock (_lock) return new { CarsCount = Fleet.Cars.Count(c => !c.Busy) };
    }

    /// <summary>
    /// The free cars nearest the pickup, three at most; none in range is the not-found answer.
    /// </summary>
    public object NewOrder(JsonElement request)
    {
        var pickupAddress = request.GetProperty("PickupAddress");
        var coords = pickupAddress.GetProperty("Coords");
        var pickup = new Gps { GpsLat = coords.GetProperty("GpsLat").GetDouble(), GpsLong = coords.GetProperty("GpsLong").GetDouble() };
        lock (_lock)
        {
            var cars = FreeCarsNear(pickup).Take(3).ToList();
            if (cars.Count == 0)
                return new { StatusCode = 1, StatusMessage = "Nu exista masini disponibile in zona.", OrderIdentifier = "", ProposedCars = new List<object>(), IsNationalLocation = IsNational(pickup) };
            var order = new Order
            {
                OrderIdentifier = "ord-" + Interlocked.Increment(ref _nextOrder),
                DeviceId = request.GetProperty("DeviceId").GetString(),
                Customer = request.GetProperty("Customer").Clone(),
                PickupAddress = pickupAddress.Clone(),
                Pickup = pickup,
                ProposedCars = cars.Select(c => c.CarIdentifier).ToList()
            };
            Orders[order.OrderIdentifier] = order;
            return new { StatusCode = 0, StatusMessage = "", order.OrderIdentifier, ProposedCars = cars.Select(c => CarAnswer(c, pickup)).ToList(), IsNationalLocation = IsNational(pickup) };
        }
    }

    public object Accept(string orderIdentifier, string carIdentifier)
    {
        lock (_lock)
        {
            if (!Orders.TryGetValue(orderIdentifier ?? "", out var order) || order.State != "proposed" || !order.ProposedCars.Contains(carIdentifier))
                return new { StatusCode = 1, StatusMessage = "Comanda nu mai este valabila." };
            var car = Fleet.Cars.First(c => c.CarIdentifier == carIdentifier);
            if (car.Busy)
                return new { StatusCode = 2, StatusMessage = "Masina nu mai este disponibila." };
            car.Busy = true;
            order.AssignedCar = car;
            order.AcceptedAt = DateTime.Now;
            order.State = "assigned";
            _ = Task.Run(() => DriveToPickup(order));
            return new { StatusCode = 0, StatusMessage = "", DataConnector = new { Host = WebSocketHost } };
        }
    }

    public object Reject(string orderIdentifier)
    {
        lock (_lock)
        {
            if (Orders.TryGetValue(orderIdentifier ?? "", out var order) && order.State == "proposed")
                order.State = "rejected";
            return new { StatusCode = 0 };
        }
    }

    /// <summary>
    /// The order ends: its car is free again and its websocket is closed.
    /// </summary>
    public void End(Order order, string state)
    {
        lock (_lock)
        {
            order.State = state;
            if (order.AssignedCar != null)
                order.AssignedCar.Busy = false;
        }
        var socket = order.Socket;
        if (socket != null && socket.State == WebSocketState.Open)
            _ = socket.CloseAsync(WebSocketCloseStatus.NormalClosure, state, CancellationToken.None);
    }

    public object Resume(string deviceId)
    {
        var order = Orders.Values.Where(o => o.DeviceId == deviceId && (o.State == "assigned" || o.State == "arrived"))
                                 .OrderByDescending(o => o.AcceptedAt).FirstOrDefault();
        if (order == null)
            return new { StatusCode = 1, StatusMessage = "Nicio comanda deschisa." };
        return new
        {
            StatusCode = 0, StatusMessage = "", order.OrderIdentifier, AssignedCar = CarAnswer(order.AssignedCar, order.Pickup),
            order.PickupAddress, OrderAcceptedEntryDate = order.AcceptedAt, DataConnector = new { Host = WebSocketHost }
        };
    }

    public async Task Send(Order order, string topic, object payload)
    {
        var socket = order.Socket;
        if (socket == null || socket.State != WebSocketState.Open)
            return;
        var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { Topic = topic, Payload = payload }, Json));
        try
        {
            await socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (WebSocketException)
        {
        }
    }

    /// <summary>
    /// Moves the car toward the pickup at the fleet's speed, one step a tick, telling the app
    /// where it is, when it is near, and when it has arrived.
    /// </summary>
    async Task DriveToPickup(Order order)
    {
        var car = order.AssignedCar;
        while (order.State == "assigned")
        {
            await Task.Delay(Tick);
            if (order.State != "assigned")
                break;
            var left = Gps.DistanceKm(car.Position, order.Pickup);
            var step = Fleet.SpeedKmh * Tick.TotalHours;
            if (step >= left)
            {
                car.Lat = order.Pickup.GpsLat;
                car.Lon = order.Pickup.GpsLong;
            }
            else
            {
                car.Lat += (order.Pickup.GpsLat - car.Lat) * step / left;
                car.Lon += (order.Pickup.GpsLong - car.Lon) * step / left;
            }
            await Send(order, "carlocation", new { CarCoords = car.Position });
            left = Gps.DistanceKm(car.Position, order.Pickup);
            if (!order.IsApproaching && left <= 0.3)
            {
                order.IsApproaching = true;
                await Send(order, "approaching", new { });
            }
            if (left < 0.001)
            {
                order.HasArrived = true;
                order.State = "arrived";
                await Send(order, "arrived", new { });
            }
        }
    }

    /// <summary>
    /// The ride once the customer is aboard. The app sends no destination place (only its kind),
    /// so the trip ends when the car has driven off from the pickup, a tick later.
    /// </summary>
    public async Task Ride(Order order)
    {
        await Task.Delay(Tick);
        if (order.State == "arrived")
            End(order, "finished");
    }

    public async Task DriverMessage(Order order, string message)
    {
        order.Chat.Add(new ChatLine { Type = "driver", Time = DateTime.Now, Message = message, Name = order.AssignedCar?.Driver.DriverName.Split(' ')[0] });
        await Send(order, "messagetocustomer", new { order.OrderIdentifier, Message = message });
    }

    public void CustomerMessage(string orderIdentifier, string message)
    {
        if (Orders.TryGetValue(orderIdentifier ?? "", out var order) && !string.IsNullOrEmpty(message))
            order.Chat.Add(new ChatLine { Type = "customer", Time = DateTime.Now, Message = message, Name = "Tu" });
    }

    /// <summary>
    /// What an open order's websocket is told when it connects: where things stand.
    /// </summary>
    public object Session(Order order) => new
    {
        EntryDate = DateTime.Now, ChatHistory = order.Chat, order.IsApproaching, order.HasArrived, CarCoords = order.AssignedCar?.Position
    };

    public bool IsNational(Gps place) => Gps.DistanceKm(place, new Gps { GpsLat = Fleet.City.Lat, GpsLong = Fleet.City.Lon }) > Fleet.City.RadiusKm;

    static string Fold(string text) => new string(text.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();

    static object Address(Street street, string number) => new
    {
        Coords = new Gps { GpsLat = street.Lat, GpsLong = street.Lon }, street.Locality, StreetName = street.Name,
        StreetNumber = number ?? "", BlocNumber = "", ScaraNumber = "", Comments = ""
    };

    /// <summary>
    /// Streets whose name holds every word of the text but a trailing number, which becomes the
    /// street number; nearest first.
    /// </summary>
    public object LocationsByAddress(Gps near, string text)
    {
        var words = Fold(text ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        string number = words.Count > 1 && words[^1].Any(char.IsDigit) ? words[^1] : null;
        if (number != null)
            words.RemoveAt(words.Count - 1);
        var found = Fleet.Streets.Where(s => words.Count > 0 && words.All(w => Fold(s.Name).Contains(w)))
                                 .OrderBy(s => Gps.DistanceKm(near, new Gps { GpsLat = s.Lat, GpsLong = s.Lon }))
                                 .Select(s => Address(s, number)).ToList();
        return new { StatusCode = found.Count > 0 ? 0 : 1, StatusMessage = "", Locations = found };
    }

    public object AddressByLocation(Gps place)
    {
        var street = Fleet.Streets.OrderBy(s => Gps.DistanceKm(place, new Gps { GpsLat = s.Lat, GpsLong = s.Lon })).FirstOrDefault();
        if (street == null || Gps.DistanceKm(place, new Gps { GpsLat = street.Lat, GpsLong = street.Lon }) > 0.5)
            return new { StatusCode = 1, StatusMessage = "Adresa necunoscuta" };
        return new { StatusCode = 0, StatusMessage = "", Address = Address(street, "") };
    }

    /// <summary>
    /// A straight path in ten steps; the price is the distance at the per-km tariff.
    /// </summary>
    public object PathToLocation(Gps from, Gps to)
    {
        var km = Gps.DistanceKm(from, to);
        var path = Enumerable.Range(0, 11).Select(i => new Gps
        {
            GpsLat = from.GpsLat + (to.GpsLat - from.GpsLat) * i / 10,
            GpsLong = from.GpsLong + (to.GpsLong - from.GpsLong) * i / 10
        }).ToList();
        return new { StatusCode = 0, StatusMessage = "", EstimatedPriceInCents = (int)Math.Round(km * Fleet.PricePerKm * 100), DistanceInMeters = (int)Math.Round(km * 1000), PathCoords = path };
    }
}
