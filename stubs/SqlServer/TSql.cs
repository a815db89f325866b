// Stand-in for SQL Server: the T-SQL forms that the project's SQL uses, rewritten for SQLite.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class TSql
{
    static readonly HashSet<string> Starters = new(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "CREATE", "DROP", "TRUNCATE", "USE", "DECLARE", "BEGIN", "COMMIT", "ROLLBACK" };
    static readonly HashSet<string> Continuers = new(StringComparer.OrdinalIgnoreCase) { "UNION", "ALL", "EXCEPT", "INTERSECT", "(" };

    /// <summary>
    /// Calls f on each part of the text that is outside string literals and comments; literals
    /// are kept as they are.
    /// </summary>
    static string OutsideStrings(string sql, Func<string, string> f)
    {
        var result = new StringBuilder();
        var code = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'')
            {
                result.Append(f(code.ToString())); code.Clear();
                int end = i + 1;
                while (end < sql.Length && !(sql[end] == '\'' && (end + 1 >= sql.Length || sql[end + 1] != '\''))) end += sql[end] == '\'' ? 2 : 1;
                result.Append(sql, i, Math.Min(end, sql.Length - 1) - i + 1);
                i = end;
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                int end = sql.IndexOf('\n', i);
                i = end < 0 ? sql.Length : end - 1;
                code.Append(' ');
            }
            else code.Append(c);
        }
        result.Append(f(code.ToString()));
        return result.ToString();
    }

    /// <summary>
    /// Splits a batch into its statements: at semicolons, and before a statement keyword that
    /// begins a new statement at the top level (SQL Server batches need no semicolons).
    /// </summary>
    public static List<string> Split(string batch)
    {
        var statements = new List<string>();
        var current = new StringBuilder();
        string first = null, previous = null;
        int depth = 0;
        void Flush()
        {
            var text = current.ToString().Trim();
            if (text.Length > 0) statements.Add(text);
            current.Clear();
            first = previous = null;
        }
        for (int i = 0; i < batch.Length; i++)
        {
            char c = batch[i];
            if (c == '\'')
            {
                int end = i + 1;
                while (end < batch.Length && !(batch[end] == '\'' && (end + 1 >= batch.Length || batch[end + 1] != '\''))) end += batch[end] == '\'' ? 2 : 1;
                end = Math.Min(end, batch.Length - 1);
                current.Append(batch, i, end - i + 1);
                i = end;
                previous = "'";
                continue;
            }
            if (c == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
            {
                int end = batch.IndexOf('\n', i);
                i = end < 0 ? batch.Length : end;
                current.Append('\n');
                continue;
            }
            if (c == '(') { depth++; current.Append(c); previous = "("; continue; }
            if (c == ')') { depth--; current.Append(c); previous = ")"; continue; }
            if (c == ';' && depth == 0) { Flush(); continue; }
            if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int end = i;
                while (end < batch.Length && (char.IsLetterOrDigit(batch[end]) || batch[end] == '_' || batch[end] == '@' || batch[end] == '#')) end++;
                string word = batch.Substring(i, end - i);
                bool continues = previous != null && Continuers.Contains(previous)
                    || first != null && first.Equals("INSERT", StringComparison.OrdinalIgnoreCase) && word.Equals("SELECT", StringComparison.OrdinalIgnoreCase)
                    || first != null && first.Equals("CREATE", StringComparison.OrdinalIgnoreCase) && word.Equals("SELECT", StringComparison.OrdinalIgnoreCase);
                if (depth == 0 && first != null && Starters.Contains(word) && !continues)
                    Flush();
                first ??= word;
                previous = word;
                current.Append(word);
                i = end - 1;
                continue;
            }
            if (!char.IsWhiteSpace(c)) previous = c.ToString();
            current.Append(c);
        }
        Flush();
        return statements;
    }

    /// <summary>
    /// The arguments of the call whose '(' is at open, and the index of its ')'.
    /// </summary>
    static (List<string> Args, int Close) Arguments(string sql, int open)
    {
        var args = new List<string>();
        int depth = 0, start = open + 1;
        for (int i = open; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'') { i++; while (i < sql.Length && sql[i] != '\'') i++; continue; }
            if (c == '(') depth++;
            else if (c == ')')
            {
                depth--;
                if (depth == 0) { args.Add(sql.Substring(start, i - start).Trim()); return (args, i); }
            }
            else if (c == ',' && depth == 1) { args.Add(sql.Substring(start, i - start).Trim()); start = i + 1; }
        }
        throw new FormatException("unbalanced parentheses");
    }

    /// <summary>
    /// convert(type, expr[, style]) as SQLite can do it: the date styles 112, 114 and 120, and
    /// style 1 of a money value (thousands separators).
    /// </summary>
    static string Converts(string sql)
    {
        var match = Regex.Match(sql, @"\bconvert\s*\(", RegexOptions.IgnoreCase);
        while (match.Success)
        {
            int open = match.Index + match.Length - 1;
            var (args, close) = Arguments(sql, open);
            string type = args[0].ToLowerInvariant(), expr = Converts(args[1]);
            string style = args.Count > 2 ? args[2].Trim() : null;
            // Only styles 112, 114, 120 and 1 are rewritten; any other style, such as 103, which
            // SQL Server formats as dd/mm/yyyy, falls to the plain type cast below, so its
            // formatting is lost.
            string replacement = style switch
            {
                "112" => $"strftime('%Y%m%d', {expr})",
                "114" => $"(strftime('%H:%M:%S', {expr}) || ':' || substr(strftime('%f', {expr}), 4, 3))",
                "120" => $"strftime('%Y-%m-%d %H:%M:%S', {expr})",
                "1" => $"__money1({expr})",
                _ => type.StartsWith("int") || type.StartsWith("bigint") || type.StartsWith("smallint") ? $"cast({expr} as integer)"
                   : type.StartsWith("money") || type.StartsWith("decimal") || type.StartsWith("numeric") || type.StartsWith("float") ? $"cast({expr} as real)"
                   : type.Contains("char") ? $"cast({expr} as text)"
                   : expr
            };
            sql = sql.Substring(0, match.Index) + replacement + sql.Substring(close + 1);
            match = Regex.Match(sql, @"\bconvert\s*\(", RegexOptions.IgnoreCase);
        }
        return sql;
    }

    static readonly Regex NumberLiteral = new Regex(@"^'\s*-?\d+(\.\d+)?\s*'$");

    /// <summary>
    /// '+' joins strings when a string literal that is not a number stands on either side of it.
    /// </summary>
    static string Concatenation(string sql)
    {
        var pieces = Regex.Split(sql, @"('(?:[^']|'')*')");
        for (int i = 0; i < pieces.Length; i++)
        {
            if (i % 2 == 1) continue;
            // Joining is chosen by neighbouring literals alone: two character columns joined by
            // '+' keep the '+', which SQLite treats as numeric addition, whereas SQL Server
            // concatenates any two character values.
            bool literalBefore = i > 0 && !NumberLiteral.IsMatch(pieces[i - 1]);
            bool literalAfter = i + 1 < pieces.Length && !NumberLiteral.IsMatch(pieces[i + 1]);
            if (literalBefore) pieces[i] = Regex.Replace(pieces[i], @"^(\s*)\+", "$1||");
            if (literalAfter) pieces[i] = Regex.Replace(pieces[i], @"\+(\s*)$", "||$1");
        }
        return string.Concat(pieces);
    }

    /// <summary>
    /// The select list's "name = expr" items as "expr AS name", and TOP n as LIMIT n.
    /// </summary>
    static string SelectList(string sql)
    {
        var top = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);
        if (top.Success)
            sql = "SELECT " + top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
        var select = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?", RegexOptions.IgnoreCase);
        if (!select.Success) return sql;
        int depth = 0, start = select.Length, end = sql.Length;
        var items = new List<(int Start, int End)>();
        for (int i = start; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'') { i++; while (i < sql.Length && sql[i] != '\'') i++; continue; }
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && c == ',') { items.Add((start, i)); start = i + 1; }
            else if (depth == 0 && Regex.IsMatch(sql.Substring(i), @"^\bFROM\b", RegexOptions.IgnoreCase) && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]))) { end = i; break; }
        }
        items.Add((start, end));
        var result = new StringBuilder(sql.Substring(0, select.Length));
        for (int k = 0; k < items.Count; k++)
        {
            string item = sql.Substring(items[k].Start, items[k].End - items[k].Start);
            var named = Regex.Match(item, @"^\s*(""?)(\w+)\1\s*=(?!=)\s*(.+?)\s*$", RegexOptions.Singleline);
            result.Append(named.Success ? $" {named.Groups[3].Value} AS {named.Groups[2].Value} " : item);
            if (k < items.Count - 1) result.Append(',');
        }
        result.Append(sql.Substring(end));
        return result.ToString();
    }

    /// <summary>
    /// One statement in SQLite's words.
    /// </summary>
    public static string Rewrite(string statement)
    {
        string sql = OutsideStrings(statement, code =>
        {
            code = Regex.Replace(code, @"\bN$", "", RegexOptions.None);
            code = Regex.Replace(code, @"\bwith\s*\(\s*nolock\s*\)", "", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"(\[dbo\]|\bdbo)\s*\.", "", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"\[([^\]]+)\]", "\"$1\"");
            // SQLite's datetime() gives whole seconds, so the fraction of a second that SQL
            // Server's getdate() carries is lost.
            code = Regex.Replace(code, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            // SQL Server's LEN ignores trailing spaces and SQLite's length counts them, so 'ab  '
            // gives 4 here, not 2.
            code = Regex.Replace(code, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"\bsubstring\s*\(", "substr(", RegexOptions.IgnoreCase);
            // This gives 32 lowercase hex digits with no hyphens and no version bits, unlike SQL
            // Server's NEWID(), whose uniqueidentifier shows as hyphenated groups.
            code = Regex.Replace(code, @"\bnewid\s*\(\s*\)", "lower(hex(randomblob(16)))", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"(\bscope_identity\s*\(\s*\)|@@identity)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"\b(int|bigint)\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+not\s+null)?(\s+primary\s+key)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"^(\s*)DELETE(?!\s+FROM\b)\s+", "$1DELETE FROM ", RegexOptions.IgnoreCase);
            return code;
        });
        sql = Converts(sql);
        sql = Concatenation(sql);
        return EachSelect(sql);
    }

    /// <summary>
    /// SelectList on each SELECT of the statement: a subquery up to its closing parenthesis, a
    /// part of a UNION up to the next part; the inner ones first.
    /// </summary>
    static string EachSelect(string sql)
    {
        var starts = new List<int>();
        for (int i = 0; i < sql.Length; i++)
        {
            if (sql[i] == '\'') { i++; while (i < sql.Length && sql[i] != '\'') i++; continue; }
            if ((i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_') && Regex.IsMatch(sql.Substring(i), @"^SELECT\b", RegexOptions.IgnoreCase))
                starts.Add(i);
        }
        for (int k = starts.Count - 1; k >= 0; k--)
        {
            int start = starts[k], depth = 0, end = sql.Length;
            for (int i = start; i < sql.Length && end == sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i++; while (i < sql.Length && sql[i] != '\'') i++; continue; }
                if (c == '(') depth++;
                else if (c == ')' && --depth < 0) end = i;
                else if (depth == 0 && i > start && !char.IsLetterOrDigit(sql[i - 1]) && Regex.IsMatch(sql.Substring(i), @"^(UNION|EXCEPT|INTERSECT)\b", RegexOptions.IgnoreCase)) end = i;
            }
            sql = sql.Substring(0, start) + SelectList(sql.Substring(start, end - start)) + sql.Substring(end);
        }
        return sql;
    }
}
