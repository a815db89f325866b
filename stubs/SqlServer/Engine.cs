// Stand-in for SQL Server: runs T-SQL batches, stored procedures and scalar functions on SQLite,
// one database file per catalog.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class Result
{
    public List<(string Name, ColumnKind Kind)> Columns;
    public List<object[]> Rows;
    public int RowCount;
    public bool IsQuery => Columns != null;
}

sealed class SqlError : Exception
{
    public int Number { get; }
    public SqlError(int number, string message) : base(message) { Number = number; }
}

sealed class Engine
{
    readonly string _folder;

    public Engine(string folder)
    {
        _folder = folder;
        Directory.CreateDirectory(folder);
    }

    public string FileOf(string catalog) => Path.Combine(_folder, catalog + ".db");

    public SqliteConnection Open(string catalog)
    {
        var connection = new SqliteConnection("Data Source=" + FileOf(catalog));
        connection.Open();
        Run(connection, "CREATE TABLE IF NOT EXISTS __routines (name TEXT PRIMARY KEY COLLATE NOCASE, kind TEXT, params TEXT, body TEXT)");
        connection.CreateFunction("__money1", (object value) => value == null || value is DBNull ? null : Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("#,0.00", CultureInfo.InvariantCulture));
        foreach (var (name, parameters, body) in Routines(connection, "function"))
        {
            var names = parameters;
            connection.CreateFunction<object>(name, (object[] args) =>
            {
                var bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < names.Length && i < args.Length; i++) bound[names[i]] = args[i];
                var results = Execute(connection, body, bound);
                var rows = results.LastOrDefault(r => r.IsQuery)?.Rows;
                return rows != null && rows.Count > 0 ? rows[0][0] : null;
            }, isDeterministic: false);
        }
        return connection;
    }

    public static void Run(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    static List<(string Name, string[] Params, string Body)> Routines(SqliteConnection connection, string kind)
    {
        var routines = new List<(string, string[], string)>();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT name, params, body FROM __routines WHERE kind = @kind";
        command.Parameters.AddWithValue("@kind", kind);
        using var reader = command.ExecuteReader();
        while (reader.Read())
            routines.Add((reader.GetString(0), reader.GetString(1).Split(',', StringSplitOptions.RemoveEmptyEntries), reader.GetString(2)));
        return routines;
    }

    /// <summary>
    /// A function is stored as a function only in the form BEGIN RETURN expression END, whereas SQL
    /// Server also accepts multi-statement and table-valued functions.
    /// </summary>
    static readonly Regex CreateFunction = new Regex(@"^\s*CREATE\s+FUNCTION\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*\((.*?)\)\s*RETURNS\s+[\w\s\(\),]*?\s+AS\s+BEGIN\s+RETURN\s*(.*?)\s*END\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex CreateProcedure = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?(.*?)\bAS\s+(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>
    /// A schema file (T-SQL, batches separated by GO) into a new database for the catalog.
    /// </summary>
    public void LoadSchema(string catalog, string file)
    {
        SqliteConnection.ClearAllPools();
        File.Delete(FileOf(catalog));
        var batches = Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        var connection = Open(catalog);
        foreach (var batch in batches.Where(b => b.Trim().Length > 0))
        {
            var function = CreateFunction.Match(batch);
            var procedure = CreateProcedure.Match(batch);
            if (function.Success || procedure.Success)
            {
                var match = function.Success ? function : procedure;
                string body = match.Groups[3].Value.Trim();
                if (procedure.Success)
                    body = Regex.Replace(body, @"^BEGIN\s+(.*)\s+END$", "$1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                else if (body.StartsWith("(") && body.EndsWith(")"))
                    body = body.Substring(1, body.Length - 2);
                using var command = connection.CreateCommand();
                command.CommandText = "INSERT OR REPLACE INTO __routines (name, kind, params, body) VALUES (@name, @kind, @params, @body)";
                command.Parameters.AddWithValue("@name", match.Groups[1].Value);
                command.Parameters.AddWithValue("@kind", function.Success ? "function" : "procedure");
                command.Parameters.AddWithValue("@params", string.Join(",", Regex.Matches(match.Groups[2].Value, @"@(\w+)").Select(m => m.Groups[1].Value)));
                command.Parameters.AddWithValue("@body", body);
                command.ExecuteNonQuery();
                if (function.Success)
                {
                    connection.Dispose();
                    connection = Open(catalog);
                }
                continue;
            }
            Execute(connection, batch, new Dictionary<string, object>());
        }
        connection.Dispose();
    }

    /// <summary>
    /// A stored procedure with its arguments in order or by name.
    /// </summary>
    public List<Result> ExecuteProcedure(SqliteConnection connection, string name, List<(string Name, object Value)> args)
    {
        var procedure = Routines(connection, "procedure").FirstOrDefault(r => r.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (procedure.Name == null)
            throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        var bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // A parameter the call leaves out is bound as NULL when the body runs, and no OUTPUT
        // parameters are passed back, whereas SQL Server rejects a call that omits a parameter
        // with no default.
        for (int i = 0; i < args.Count; i++)
            bound[args[i].Name ?? (i < procedure.Params.Length ? procedure.Params[i] : "p" + i)] = args[i].Value;
        return Execute(connection, procedure.Body, bound);
    }

    static readonly Regex Exec = new Regex(@"^\s*EXEC(?:UTE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>
    /// A batch, statement by statement, with the parameters it names.
    /// </summary>
    public List<Result> Execute(SqliteConnection connection, string batch, Dictionary<string, object> parameters)
    {
        var results = new List<Result>();
        foreach (var statement in TSql.Split(batch))
        {
            var exec = Exec.Match(statement);
            if (exec.Success)
            {
                var args = new List<(string, object)>();
                foreach (var arg in Regex.Matches(exec.Groups[2].Value, @"(?:@(\w+)\s*=\s*)?('(?:[^']|'')*'|N'(?:[^']|'')*'|@\w+|-?[\d.]+|NULL)", RegexOptions.IgnoreCase).Cast<Match>())
                {
                    string text = arg.Groups[2].Value;
                    object value = text.StartsWith("@") ? parameters.GetValueOrDefault(text.Substring(1))
                        : text.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? DBNull.Value
                        : text.EndsWith("'") ? text.Substring(text.IndexOf('\'') + 1, text.Length - text.IndexOf('\'') - 2).Replace("''", "'")
                        : text.Contains('.') ? double.Parse(text, CultureInfo.InvariantCulture) : long.Parse(text);
                    args.Add((arg.Groups[1].Success ? arg.Groups[1].Value : null, value));
                }
                results.AddRange(ExecuteProcedure(connection, exec.Groups[1].Value, args));
                continue;
            }
            // These session options are skipped and have no effect, whereas SQL Server would apply
            // them.
            if (Regex.IsMatch(statement, @"^\s*SET\s+(NOCOUNT|ANSI_\w+|QUOTED_IDENTIFIER|ARITHABORT|TEXTSIZE|DATEFORMAT|LANGUAGE|XACT_ABORT|TRANSACTION\s+ISOLATION|CONCAT_NULL_YIELDS_NULL|IMPLICIT_TRANSACTIONS|LOCK_TIMEOUT|DEADLOCK_PRIORITY)\b", RegexOptions.IgnoreCase))
                continue;
            string sql;
            try
            {
                sql = TSql.Rewrite(statement);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                throw new SqlError(102, "Incorrect syntax: " + e.Message + " [" + statement + "]");
            }
            // Transaction names and options are dropped, and BEGIN TRAN does not nest as it does
            // in SQL Server, because SQLite rejects BEGIN inside an open transaction.
            sql = Regex.Replace(sql, @"^\s*BEGIN\s+TRAN(SACTION)?\b.*$", "BEGIN", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^\s*COMMIT(\s+TRAN(SACTION)?)?\b.*$", "COMMIT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^\s*ROLLBACK(\s+TRAN(SACTION)?)?\b.*$", "ROLLBACK", RegexOptions.IgnoreCase);
            results.Add(Run(connection, sql, parameters));
        }
        return results;
    }

    static Result Run(SqliteConnection connection, string sql, Dictionary<string, object> parameters)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (Match name in Regex.Matches(sql, @"@(\w+)"))
            if (!command.Parameters.Contains("@" + name.Groups[1].Value))
                command.Parameters.AddWithValue("@" + name.Groups[1].Value, Bindable(parameters.GetValueOrDefault(name.Groups[1].Value)));
        try
        {
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0)
                return new Result { RowCount = reader.RecordsAffected };
            var rows = new List<object[]>();
            // Where a column has no declared type, SQLite names the storage class of the
            // value on the first row (BLOB with no row); those say nothing, and the values decide.
            string[] declared = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i)).Select(t => StorageClasses.Contains(t) && (reader.HasRows || t == "BLOB") ? "" : t).ToArray();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            var columns = Enumerable.Range(0, reader.FieldCount)
                .Select(i => (reader.GetName(i), KindOf(declared[i], rows.Select(r => r[i]).ToList()))).ToList();
            return new Result { Columns = columns, Rows = rows, RowCount = rows.Count };
        }
        catch (SqliteException e)
        {
            // Every SQLite constraint failure is reported as 2627, SQL Server's number for a
            // duplicate key, whatever the constraint was, and every other SQLite error is reported
            // as 102, its syntax-error number.
            throw new SqlError(e.SqliteErrorCode == 19 ? 2627 : 102, e.Message + " [" + sql + "]");
        }
    }

    static readonly HashSet<string> StorageClasses = new() { "INTEGER", "REAL", "TEXT", "BLOB", "NULL" };

    /// <summary>
    /// Decimals are bound as doubles, so they keep only double precision, unlike SQL Server's exact
    /// decimal, and DateTime values are stored as text.
    /// </summary>
    static object Bindable(object value) => value switch
    {
        null => DBNull.Value,
        DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        decimal d => (double)d,
        bool b => b ? 1 : 0,
        _ => value
    };

    /// <summary>
    /// A column's type: its declared type where it has one, else what its values are.
    /// </summary>
    static ColumnKind KindOf(string declared, List<object> values)
    {
        var present = values.Where(v => v != null && v is not DBNull).ToList();
        string type = (declared ?? "").ToUpperInvariant();
        if (type.Contains("BIGINT")) return ColumnKind.BigInt;
        if (type.Contains("BIT")) return ColumnKind.Bit;
        // The reported type follows the values. An INT column that holds a value outside int range
        // comes back as bigint, and a date column with unparsable text comes back as nvarchar,
        // whereas in SQL Server the declared type would fix it.
        if (type.Contains("INT")) return present.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue) ? ColumnKind.Int : ColumnKind.BigInt;
        if (type.Contains("DATE") || type.Contains("TIME"))
            return present.All(v => v is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) ? ColumnKind.DateTime : ColumnKind.NVarChar;
        if (type.Contains("DEC") || type.Contains("NUMERIC") || type.Contains("MONEY"))
            return present.All(v => v is long || v is double) ? ColumnKind.Decimal : ColumnKind.NVarChar;
        if (type.Contains("FLOAT") || type.Contains("REAL") || type.Contains("DOUB"))
            return present.All(v => v is long || v is double) ? ColumnKind.Float : ColumnKind.NVarChar;
        if (type.Contains("CHAR") || type.Contains("TEXT") || type.Contains("CLOB")) return ColumnKind.NVarChar;
        if (type.Contains("BINARY") || type.Contains("BLOB") || type.Contains("IMAGE")) return ColumnKind.VarBinary;
        if (present.Count == 0) return ColumnKind.NVarChar;
        if (present.All(v => v is long)) return present.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? ColumnKind.Int : ColumnKind.BigInt;
        if (present.All(v => v is long || v is double)) return ColumnKind.Float;
        if (present.All(v => v is byte[])) return ColumnKind.VarBinary;
        return ColumnKind.NVarChar;
    }
}
