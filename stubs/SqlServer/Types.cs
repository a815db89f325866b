// Stand-in for SQL Server: the TDS data types of parameters that come in and of columns that go
// out.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

enum ColumnKind { Int, BigInt, Float, Decimal, NVarChar, DateTime, Bit, VarBinary }

static class TdsTypes
{
    static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    /// <summary>
    /// One RPC parameter's TYPE_INFO and value, as a .NET value (DBNull for NULL).
    /// </summary>
    public static object ReadValue(TdsReader r)
    {
        byte type = r.Byte();
        switch (type)
        {
            case 0x30: return (long)r.Byte();
            case 0x34: return (long)(short)r.UShort();
            case 0x38: return (long)r.Int();
            case 0x7F: return r.Long();
            case 0x32: return r.Byte() != 0;
            case 0x3E: return BitConverter.Int64BitsToDouble(r.Long());
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                r.Byte();
                int length = r.Byte();
                if (length == 0) return DBNull.Value;
                var data = new TdsReader(r.Bytes(length));
                switch (type)
                {
                    case 0x26: return length switch { 1 => (long)data.Byte(), 2 => (long)(short)data.UShort(), 4 => (long)data.Int(), _ => data.Long() };
                    case 0x68: return data.Byte() != 0;
                    case 0x6D: return length == 4 ? BitConverter.Int32BitsToSingle(data.Int()) : BitConverter.Int64BitsToDouble(data.Long());
                    case 0x6E: return length == 4 ? data.Int() / 10000m : (((long)data.Int() << 32) | data.UInt()) / 10000m;
                    case 0x6F:
                        if (length == 4) { int days = data.UShort(); int minutes = data.UShort(); return Epoch1900.AddDays(days).AddMinutes(minutes); }
                        return Epoch1900.AddDays(data.Int()).AddMilliseconds(data.UInt() * 10.0 / 3);
                    default: return new Guid(data.Bytes(16)).ToString();
                }
            }
            case 0x6A: case 0x6C:
            {
                r.Byte(); r.Byte(); int scale = r.Byte();
                int length = r.Byte();
                if (length == 0) return DBNull.Value;
                bool positive = r.Byte() == 1;
                var magnitude = new BigInteger(r.Bytes(length - 1), isUnsigned: true);
                var value = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0x28:
            {
                int length = r.Byte();
                if (length == 0) return DBNull.Value;
                var b = r.Bytes(3);
                return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16);
            }
            case 0x29: case 0x2A: case 0x2B:
            {
                int scale = r.Byte();
                int length = r.Byte();
                if (length == 0) return DBNull.Value;
                var b = r.Bytes(length);
                int timeBytes = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long time = 0;
                for (int i = timeBytes - 1; i >= 0; i--) time = time << 8 | b[i];
                var ticks = TimeSpan.FromTicks(time * (long)Math.Pow(10, 7 - scale));
                // A time parameter is passed on as its TimeSpan text, such as 13:45:30.5000000 at
                // scale 7, not as a time value.
                if (type == 0x29) return ticks.ToString();
                int days = b[timeBytes] | b[timeBytes + 1] << 8 | b[timeBytes + 2] << 16;
                return new DateTime(1, 1, 1).AddDays(days).Add(ticks);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int maxLength = r.UShort();
                if (type != 0xA5 && type != 0xAD) r.Bytes(5);
                byte[] bytes;
                if (maxLength == 0xFFFF)
                {
                    ulong total = r.ULong();
                    if (total == ulong.MaxValue) return DBNull.Value;
                    var all = new MemoryStream();
                    for (uint chunk = r.UInt(); chunk != 0; chunk = r.UInt())
                        all.Write(r.Bytes((int)chunk));
                    bytes = all.ToArray();
                }
                else
                {
                    int length = r.UShort();
                    if (length == 0xFFFF) return DBNull.Value;
                    bytes = r.Bytes(length);
                }
                if (type == 0xA5 || type == 0xAD) return bytes;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            default:
                throw new NotSupportedException($"parameter type 0x{type:X2} is not handled here");
        }
    }

    public static void WriteTypeInfo(TdsWriter w, ColumnKind kind)
    {
        switch (kind)
        {
            case ColumnKind.Int: w.Byte(0x26); w.Byte(4); break;
            case ColumnKind.BigInt: w.Byte(0x26); w.Byte(8); break;
            case ColumnKind.Bit: w.Byte(0x68); w.Byte(1); break;
            case ColumnKind.Float: w.Byte(0x6D); w.Byte(8); break;
            // Every decimal column is announced as decimal(38,4), so all values go out with four
            // places, while SQL Server sends each column's declared precision and scale.
            case ColumnKind.Decimal: w.Byte(0x6A); w.Byte(17); w.Byte(38); w.Byte(4); break;
            case ColumnKind.DateTime: w.Byte(0x6F); w.Byte(8); break;
            // Text columns always go out as nvarchar(max) in PLP form with one fixed collation,
            // whatever length and collation SQL Server would report for the column.
            case ColumnKind.NVarChar: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(Collation); break;
            case ColumnKind.VarBinary: w.Byte(0xA5); w.UShort(0xFFFF); break;
        }
    }

    static void WritePlp(TdsWriter w, byte[] bytes)
    {
        w.Long(bytes.Length);
        if (bytes.Length > 0) { w.UInt((uint)bytes.Length); w.Bytes(bytes); }
        w.UInt(0);
    }

    public static void WriteValue(TdsWriter w, ColumnKind kind, object value)
    {
        bool isNull = value == null || value is DBNull;
        switch (kind)
        {
            case ColumnKind.NVarChar:
                if (isNull) w.Long(-1); else WritePlp(w, Encoding.Unicode.GetBytes(Text(value)));
                return;
            case ColumnKind.VarBinary:
                if (isNull) w.Long(-1); else WritePlp(w, value as byte[] ?? Encoding.UTF8.GetBytes(Text(value)));
                return;
        }
        if (isNull) { w.Byte(0); return; }
        switch (kind)
        {
            case ColumnKind.Int: w.Byte(4); w.Int((int)Convert.ToInt64(value)); break;
            case ColumnKind.BigInt: w.Byte(8); w.Long(Convert.ToInt64(value)); break;
            case ColumnKind.Bit: w.Byte(1); w.Byte((byte)(ToBool(value) ? 1 : 0)); break;
            case ColumnKind.Float: w.Byte(8); w.Double(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)); break;
            case ColumnKind.Decimal:
            {
                var d = Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
                // Math.Round on a decimal rounds halves to even, so 0.00005 becomes 0.0000 and
                // 0.00015 becomes 0.0002, whereas SQL Server rounds halves away from zero when it
                // converts to four places.
                var scaled = new BigInteger(Math.Round(Math.Abs(d) * 10000m));
                var bytes = new byte[16];
                scaled.TryWriteBytes(bytes, out _, isUnsigned: true);
                w.Byte(17); w.Byte((byte)(d < 0 ? 0 : 1)); w.Bytes(bytes);
                break;
            }
            case ColumnKind.DateTime:
            {
                var t = ToDateTime(value);
                w.Byte(8);
                w.Int((t.Date - Epoch1900).Days);
                w.UInt((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 3 / 10));
                break;
            }
        }
    }

    public static string Text(object value) => value switch
    {
        double d => d.ToString(System.Globalization.CultureInfo.InvariantCulture),
        byte[] b => Encoding.UTF8.GetString(b),
        _ => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
    };

    static bool ToBool(object value) => value switch
    {
        string s => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase),
        _ => Convert.ToInt64(value) != 0
    };

    public static DateTime ToDateTime(object value) => value switch
    {
        DateTime t => t,
        string s => DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture),
        _ => DateTime.FromOADate(Convert.ToDouble(value))
    };
}
