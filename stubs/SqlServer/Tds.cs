// Stand-in for SQL Server: the TDS messages that Mono's SqlClient exchanges, read from and
// written to one client connection.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn;

static class PacketType
{
    public const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06, TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
}

/// <summary>
/// Reads whole messages (one or more packets up to the end-of-message bit) and writes answers
/// split into packets of the negotiated size.
/// </summary>
sealed class TdsStream
{
    readonly Stream _stream;
    public int PacketSize { get; set; } = 4096;

    public TdsStream(Stream stream) { _stream = stream; }

    void ReadExactly(byte[] buffer, int count)
    {
        int read = 0;
        while (read < count)
        {
            int n = _stream.Read(buffer, read, count - read);
            if (n == 0) throw new EndOfStreamException();
            read += n;
        }
    }

    public (byte Type, byte[] Body) ReadMessage()
    {
        var body = new MemoryStream();
        var header = new byte[8];
        byte type;
        while (true)
        {
            ReadExactly(header, 8);
            type = header[0];
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var payload = new byte[length - 8];
            ReadExactly(payload, payload.Length);
            body.Write(payload);
            if ((header[1] & 0x01) != 0) break;
        }
        return (type, body.ToArray());
    }

    public void WriteMessage(byte type, byte[] body)
    {
        int max = PacketSize - 8, offset = 0;
        byte packetId = 1;
        do
        {
            int count = Math.Min(max, body.Length - offset);
            bool last = offset + count >= body.Length;
            var packet = new byte[count + 8];
            packet[0] = type;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            // Bytes 4 and 5 stay zero in every packet, where SQL Server puts the session's SPID.
            packet[6] = packetId++;
            Array.Copy(body, offset, packet, 8, count);
            _stream.Write(packet);
            offset += count;
        } while (offset < body.Length);
        _stream.Flush();
    }
}

/// <summary>
/// Little-endian reading of a message body.
/// </summary>
sealed class TdsReader
{
    readonly byte[] _data;
    public int Position;

    public TdsReader(byte[] data, int position = 0) { _data = data; Position = position; }

    public bool AtEnd => Position >= _data.Length;
    public byte Byte() => _data[Position++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(_data.AsSpan(Position)); Position += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(_data.AsSpan(Position)); Position += 4; return v; }
    public uint UInt() { var v = BinaryPrimitives.ReadUInt32LittleEndian(_data.AsSpan(Position)); Position += 4; return v; }
    public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(_data.AsSpan(Position)); Position += 8; return v; }
    public ulong ULong() { var v = BinaryPrimitives.ReadUInt64LittleEndian(_data.AsSpan(Position)); Position += 8; return v; }
    public byte[] Bytes(int count) { var v = _data.AsSpan(Position, count).ToArray(); Position += count; return v; }
    public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Unicode(Byte());
    public string UsVarChar() => Unicode(UShort());

    /// <summary>
    /// ALL_HEADERS before a batch, RPC or transaction request: the transaction descriptor is the
    /// only header kept.
    /// </summary>
    public void SkipAllHeaders()
    {
        int start = Position;
        int total = Int();
        // The four-byte total counts itself, so this lands just past the last header without
        // reading any of them; SQL Server reads the transaction descriptor header and ties the
        // request to that transaction, which nothing here does.
        Position = start + total;
    }
}

/// <summary>
/// Little-endian writing of tokens.
/// </summary>
sealed class TdsWriter
{
    readonly MemoryStream _buffer = new MemoryStream();

    public byte[] ToArray() => _buffer.ToArray();
    public int Length => (int)_buffer.Length;
    public void Byte(byte v) => _buffer.WriteByte(v);
    public void Bytes(byte[] v) => _buffer.Write(v);
    public void UShort(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); _buffer.Write(b); }
    public void Int(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); _buffer.Write(b); }
    public void UInt(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); _buffer.Write(b); }
    public void Long(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); _buffer.Write(b); }
    public void Double(double v) => Long(BitConverter.DoubleToInt64Bits(v));
    public void Unicode(string s) => _buffer.Write(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { Byte((byte)s.Length); Unicode(s); }
    public void UsVarChar(string s) { UShort(s.Length); Unicode(s); }
    public void Patch(int position, ushort value) { var at = _buffer.Position; _buffer.Position = position; UShort(value); _buffer.Position = at; }
}
