// Stand-in for SQL Server: a TDS endpoint on 127.0.0.1 that Mono's SqlClient connects to unchanged
// (no encryption, any login), running each statement on SQLite with one database file per
// catalog. Usage: SqlServer [--port 1433] [--data FOLDER] [--schema CATALOG=FILE.sql ...]
// Each --schema makes that catalog anew from the T-SQL file before the server listens.
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;
using SqlServerStandIn;

string Arg(string name, string fallback)
{
    int at = Array.IndexOf(args, name);
    return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
}

int port = int.Parse(Arg("--port", "1433"));
var engine = new Engine(Path.GetFullPath(Arg("--data", "sqlserver-data")));
for (int i = 0; i < args.Length - 1; i++)
{
    if (args[i] != "--schema") continue;
    var parts = args[i + 1].Split('=', 2);
    engine.LoadSchema(parts[0], parts[1]);
    Console.WriteLine($"Loaded {parts[1]} into {parts[0]}");
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => new Session(client, engine).Run());
}

/// <summary>
/// One client connection: prelogin, login, then batches, RPC calls and transaction requests.
/// </summary>
sealed class Session
{
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    readonly TcpClient _client;
    readonly Engine _engine;
    readonly TdsStream _tds;
    SqliteConnection _db;
    string _catalog = "master";
    uint _tdsVersion = 0x74000004;
    long _transaction;

    public Session(TcpClient client, Engine engine)
    {
        _client = client;
        _engine = engine;
        _tds = new TdsStream(client.GetStream());
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, body) = _tds.ReadMessage();
                switch (type)
                {
                    case PacketType.PreLogin: PreLogin(); break;
                    case PacketType.Login7: Login(body); break;
                    case PacketType.SqlBatch: Batch(body); break;
                    case PacketType.Rpc: Rpc(body); break;
                    case PacketType.TransactionManager: Transaction(body); break;
                    // Attention is answered at once and nothing is cancelled, because each earlier
                    // request has already run and been replied to before the next message is read.
                    case PacketType.Attention: Reply(w => Done(w, 0xFD, DoneAttention, 0)); break;
                }
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        finally
        {
            _db?.Dispose();
            _client.Dispose();
        }
    }

    void Reply(Action<TdsWriter> write)
    {
        var w = new TdsWriter();
        write(w);
        _tds.WriteMessage(PacketType.TabularResult, w.ToArray());
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then their data.
        var options = new (byte Token, byte[] Data)[]
        {
            (0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
            (0x01, new byte[] { 0x02 }),
            (0x02, new byte[] { 0x00 }),
            (0x03, Array.Empty<byte>()),
            (0x04, new byte[] { 0x00 }),
        };
        var w = new TdsWriter();
        int offset = options.Length * 5 + 1;
        foreach (var option in options)
        {
            w.Byte(option.Token);
            w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
            w.Byte((byte)(option.Data.Length >> 8)); w.Byte((byte)option.Data.Length);
            offset += option.Data.Length;
        }
        w.Byte(0xFF);
        foreach (var option in options) w.Bytes(option.Data);
        _tds.WriteMessage(PacketType.TabularResult, w.ToArray());
    }

    static void EnvChange(TdsWriter w, byte type, string newValue, string oldValue)
    {
        w.Byte(0xE3);
        w.UShort(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
        w.Byte(type);
        w.BVarChar(newValue);
        w.BVarChar(oldValue);
    }

    void Login(byte[] body)
    {
        var r = new TdsReader(body, 4);
        _tdsVersion = r.UInt();
        int packetSize = r.Int();
        r.Position = 68;
        int databaseOffset = r.UShort(), databaseLength = r.UShort();
        if (databaseLength > 0)
            _catalog = new TdsReader(body, databaseOffset).Unicode(databaseLength);
        // A catalog with no database file is created empty when opened, whereas SQL Server refuses
        // a login to a database that does not exist.
        _db = _engine.Open(_catalog);
        if (packetSize >= 512 && packetSize <= 32767)
            _tds.PacketSize = packetSize;
        Reply(w =>
        {
            EnvChange(w, 1, _catalog, "master");
            w.Byte(0xE3); w.UShort(1 + 1 + 5 + 1); w.Byte(7); w.Byte(5); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); w.Byte(0);
            EnvChange(w, 2, "us_english", "");
            EnvChange(w, 4, _tds.PacketSize.ToString(), "4096");
            const string program = "Microsoft SQL Server";
            w.Byte(0xAD); w.UShort(1 + 4 + 1 + program.Length * 2 + 4);
            w.Byte(1); w.Bytes(BitConverter.GetBytes(_tdsVersion).Reverse().ToArray());
            w.BVarChar(program);
            w.Byte(15); w.Byte(0); w.Byte(0x07); w.Byte(0xD0);
            Done(w, 0xFD, 0, 0);
        });
    }

    static void Done(TdsWriter w, byte token, ushort status, long rowCount, bool query = true)
    {
        w.Byte(token);
        w.UShort(status);
        w.UShort(query ? 0xC1 : 0xC3);
        w.Long(rowCount);
    }

    static void Error(TdsWriter w, int number, string message)
    {
        const string server = "sqlserver-stand-in";
        w.Byte(0xAA);
        w.UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        w.Int(number); w.Byte(1); w.Byte(16);
        w.UsVarChar(message);
        w.BVarChar(server);
        w.BVarChar("");
        w.Int(1);
    }

    static void Results(TdsWriter w, List<Result> results, byte doneToken, bool more)
    {
        for (int i = 0; i < results.Count; i++)
        {
            var result = results[i];
            ushort status = (ushort)(DoneCount | (more || i < results.Count - 1 ? DoneMore : 0));
            if (result.IsQuery)
            {
                w.Byte(0x81);
                w.UShort(result.Columns.Count);
                foreach (var column in result.Columns)
                {
                    w.Int(0); w.UShort(0x0001);
                    TdsTypes.WriteTypeInfo(w, column.Kind);
                    w.BVarChar(column.Name ?? "");
                }
                foreach (var row in result.Rows)
                {
                    w.Byte(0xD1);
                    for (int c = 0; c < row.Length; c++)
                        TdsTypes.WriteValue(w, result.Columns[c].Kind, row[c]);
                }
            }
            Done(w, doneToken, status, result.RowCount, result.IsQuery);
        }
    }

    void Run(Func<List<Result>> execute, bool procedure)
    {
        Reply(w =>
        {
            try
            {
                var results = execute();
                if (procedure)
                {
                    // Each result is sent, but the return status is always 0 and no output
                    // parameters are returned, unlike SQL Server, which reports the procedure's
                    // real return value.
                    Results(w, results, 0xFF, true);
                    w.Byte(0x79); w.Int(0);
                    Done(w, 0xFE, 0, 0);
                }
                else if (results.Count == 0)
                    Done(w, 0xFD, 0, 0);
                else
                    Results(w, results, 0xFD, false);
            }
            catch (Exception e) when (e is SqlError || e is SqliteException || e is FormatException || e is NotSupportedException || e is InvalidCastException)
            {
                Error(w, (e as SqlError)?.Number ?? 50000, e.Message);
                Done(w, procedure ? (byte)0xFE : (byte)0xFD, DoneError, 0);
            }
        });
    }

    void Batch(byte[] body)
    {
        var r = new TdsReader(body);
        if (_tdsVersion >= 0x72000000) r.SkipAllHeaders();
        string sql = r.Unicode((body.Length - r.Position) / 2);
        var use = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*USE\s+\[?(\w+)\]?\s*;?\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // USE likewise switches to any name and creates an empty database for an unknown one,
        // whereas SQL Server fails.
        if (use.Success)
        {
            string old = _catalog;
            _catalog = use.Groups[1].Value;
            _db.Dispose();
            _db = _engine.Open(_catalog);
            Reply(w => { EnvChange(w, 1, _catalog, old); Done(w, 0xFD, 0, 0); });
            return;
        }
        Run(() => _engine.Execute(_db, sql, new Dictionary<string, object>()), false);
    }

    void Rpc(byte[] body)
    {
        var r = new TdsReader(body);
        if (_tdsVersion >= 0x72000000) r.SkipAllHeaders();
        string procedure;
        int nameLength = r.UShort();
        if (nameLength == 0xFFFF)
        {
            int id = r.UShort();
            // Only the sp_executesql id is run as such. Any other id becomes a name such as sp_12,
            // which is looked up among the schema's stored procedures, so SQL Server's other
            // system procedures are not available.
            procedure = id == 10 ? "sp_executesql" : "sp_" + id;
        }
        else procedure = r.Unicode(nameLength);
        r.UShort();
        var parameters = new List<(string Name, object Value)>();
        while (!r.AtEnd)
        {
            string name = r.BVarChar();
            r.Byte();
            parameters.Add((name.TrimStart('@'), TdsTypes.ReadValue(r)));
        }
        if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            string sql = TdsTypes.Text(parameters[0].Value);
            // The parameter definition string is skipped without being parsed, and values are
            // bound by name only.
            var bound = parameters.Skip(2).ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);
            Run(() => _engine.Execute(_db, sql, bound), true);
        }
        else
            Run(() => _engine.ExecuteProcedure(_db, procedure.Replace("[", "").Replace("]", "").Split('.').Last(), parameters.Select(p => (p.Name == "" ? null : p.Name, p.Value)).ToList()), true);
    }

    void Transaction(byte[] body)
    {
        var r = new TdsReader(body);
        r.SkipAllHeaders();
        int request = r.UShort();
        Reply(w =>
        {
            var descriptor = new byte[8];
            // Only begin, commit and rollback requests act. Any other request type gets a bare
            // done and nothing changes.
            switch (request)
            {
                case 5:
                    Engine.Run(_db, "BEGIN");
                    _transaction++;
                    BitConverter.GetBytes(_transaction).CopyTo(descriptor, 0);
                    w.Byte(0xE3); w.UShort(1 + 1 + 8 + 1); w.Byte(8); w.Byte(8); w.Bytes(descriptor); w.Byte(0);
                    break;
                case 7:
                case 8:
                    Engine.Run(_db, request == 7 ? "COMMIT" : "ROLLBACK");
                    BitConverter.GetBytes(_transaction).CopyTo(descriptor, 0);
                    w.Byte(0xE3); w.UShort(1 + 1 + 1 + 8); w.Byte((byte)(request == 7 ? 9 : 10)); w.Byte(0); w.Byte(8); w.Bytes(descriptor);
                    break;
            }
            Done(w, 0xFD, 0, 0);
        });
    }

}
