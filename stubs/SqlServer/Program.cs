// Stand-in for SQL Server, not the real product: a TDS listener on 127.0.0.1 that hands each
// statement to an in-memory SQLite database (Microsoft.Data.Sqlite), which does the real work.
// Usage: SqlServerStandIn <port> <script.sql>...  (each script is split into batches on GO lines)
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using SqlServerStandIn;

// The whole database lives in this one in-memory SQLite connection, so every table and row is gone
// when the process stops, unlike SQL Server, which keeps its data on disk.
var connection = new SqliteConnection("Data Source=:memory:");
connection.Open();
var engine = new Engine(connection.Handle);
foreach (var script in args.Skip(1))
    foreach (var batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        if (batch.Trim().Length > 0) engine.Run(batch, new Dictionary<string, object>(), null);

// Only the loopback address is bound, so unlike SQL Server no other host can connect.
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Session(client.GetStream(), engine).Serve());
}

enum SqlType { Int, Bit, Decimal, DateTime, NVarChar }

/// <summary>Runs translated statements on SQLite and writes their results as TDS tokens.</summary>
class Engine(sqlite3 db)
{
    readonly Translator translator = new();

    /// <summary>Runs one batch; writes results to output, or throws when output is null (a script).</summary>
    public void Run(string sql, Dictionary<string, object> parameters, Tokens output)
    {
        // The lock makes the batches of all sessions run one at a time on the single connection,
        // where SQL Server runs sessions side by side.
        lock (this)
        {
            try
            {
                var statements = translator.Batch(sql);
                for (int i = 0; i < statements.Count; i++)
                    Execute(statements[i], parameters, output, i < statements.Count - 1);
                if (statements.Count == 0) output?.Done(0, 0, 0);
            }
            catch (Exception e) when (output != null)
            {
                output.Error(e.Message);
                output.Done(0x02, 0, 0);
            }
        }
    }

    public void Exec(string sql)
    {
        lock (this) raw.sqlite3_exec(db, sql);
    }

    void Execute(Statement statement, Dictionary<string, object> parameters, Tokens output, bool more)
    {
        if (raw.sqlite3_prepare_v2(db, statement.Sql, out sqlite3_stmt stmt) != raw.SQLITE_OK)
            throw new InvalidOperationException(raw.sqlite3_errmsg(db).utf8_to_string() + " in: " + statement.Sql);
        using (stmt)
        {
            for (int i = 1; i <= raw.sqlite3_bind_parameter_count(stmt); i++)
            {
                string name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string().Substring(1);
                if (!parameters.TryGetValue(name, out var value))
                    throw new InvalidOperationException($"Must declare the scalar variable \"@{name}\".");
                switch (value)
                {
                    case null: raw.sqlite3_bind_null(stmt, i); break;
                    case string s: raw.sqlite3_bind_text(stmt, i, s); break;
                    case double d: raw.sqlite3_bind_double(stmt, i, d); break;
                    // Decimals are bound as doubles, so digits beyond a double's precision are
                    // lost, unlike SQL Server's exact decimal values.
                    case decimal m: raw.sqlite3_bind_double(stmt, i, (double)m); break;
                    case DateTime t: raw.sqlite3_bind_text(stmt, i, t.ToString(Translator.DateFormat, CultureInfo.InvariantCulture)); break;
                    default: raw.sqlite3_bind_int64(stmt, i, Convert.ToInt64(value)); break;
                }
            }
            int columns = raw.sqlite3_column_count(stmt);
            var rows = new List<object[]>();
            int rc;
            while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
            {
                var row = new object[columns];
                for (int i = 0; i < columns; i++)
                    row[i] = raw.sqlite3_column_type(stmt, i) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(stmt, i),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(stmt, i),
                        raw.SQLITE_NULL => null,
                        _ => raw.sqlite3_column_text(stmt, i).utf8_to_string(),
                    };
                rows.Add(row);
            }
            if (rc != raw.SQLITE_DONE) throw new InvalidOperationException(raw.sqlite3_errmsg(db).utf8_to_string());
            if (output == null) return;
            int status = more ? 0x11 : 0x10;
            if (columns == 0)
            {
                output.Done(status, 0, raw.sqlite3_changes(db));
                return;
            }
            var types = new SqlType[columns];
            var scales = new byte[columns];
            var names = new string[columns];
            for (int i = 0; i < columns; i++)
            {
                names[i] = raw.sqlite3_column_name(stmt, i).utf8_to_string();
                string declared = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                string named = declared ?? (i < statement.TypeHints.Count ? statement.TypeHints[i] : null);
                var values = rows.Select(r => r[i]).Where(v => v != null).ToList();
                types[i] = named != null ? TypeOf(named)
                    : values.Any(v => v is string) ? SqlType.NVarChar
                    : values.Any(v => v is double) ? SqlType.Decimal : SqlType.Int;
                // A decimal keeps the scale its type names, else the largest of its values' scales.
                var scale = Regex.Match(named ?? "", @",\s*(\d+)\s*\)");
                if (types[i] == SqlType.Decimal)
                    scales[i] = scale.Success ? byte.Parse(scale.Groups[1].Value)
                        : (byte)Math.Min(10, values.Select(v => (int)BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(v, CultureInfo.InvariantCulture))[3])[2]).DefaultIfEmpty(2).Max());
            }
            output.Columns(names, types, scales);
            foreach (var row in rows) output.Row(row, types, scales);
            output.Done(status, 0xC1, rows.Count);
        }
    }

    static SqlType TypeOf(string name)
    {
        name = name.ToUpperInvariant();
        if (name.Contains("INT")) return SqlType.Int;
        if (name.Contains("BIT")) return SqlType.Bit;
        if (name.Contains("DEC") || name.Contains("NUM") || name.Contains("MONEY") || name.Contains("REAL") || name.Contains("FLOA")) return SqlType.Decimal;
        if (name.Contains("DATE") || name.Contains("TIME")) return SqlType.DateTime;
        return SqlType.NVarChar;
    }
}

/// <summary>One client connection: reads TDS messages and answers them.</summary>
class Session(Stream stream, Engine engine)
{
    static readonly byte[] Transaction = { 1, 0, 0, 0, 0, 0, 0, 0 };

    public void Serve()
    {
        try
        {
            while (true)
            {
                var (type, message) = Read();
                var output = new Tokens();
                switch (type)
                {
                    case 0x12: output.PreLogin(); break;
                    // Any login packet gets an acknowledgement without its user name or password
                    // being read, unlike SQL Server, which checks them.
                    case 0x10: output.LoginAck(); break;
                    case 0x01:
                        engine.Run(Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message)), new Dictionary<string, object>(), output);
                        break;
                    case 0x03: Rpc(message, output); break;
                    case 0x0E:
                        // Transaction manager request: 5 begin, 7 commit, 8 rollback.
                        int request = BitConverter.ToUInt16(message, Headers(message));
                        // BEGIN, COMMIT and ROLLBACK run on the one shared connection, so a
                        // transaction opened by one session also takes in the statements of every
                        // other session; SQL Server keeps each session's transaction apart.
                        engine.Exec(request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : "ROLLBACK");
                        output.EnvChange(request == 5 ? 8 : request == 7 ? 9 : 10, request == 5 ? Transaction : Array.Empty<byte>(), request == 5 ? Array.Empty<byte>() : Transaction);
                        output.Done(0, 0, 0);
                        break;
                    // Any other packet type ends the session; an attention packet, which SQL
                    // Server answers by cancelling the running batch, closes the connection here.
                    default: return;
                }
                Write(output.ToArray());
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        finally { stream.Dispose(); }
    }

    static int Headers(byte[] message) => BitConverter.ToInt32(message, 0);

    /// <summary>sp_executesql: the statement, the declarations, then the values.</summary>
    void Rpc(byte[] m, Tokens output)
    {
        var reader = new BinaryReader(new MemoryStream(m));
        reader.BaseStream.Position = Headers(m);
        int nameLength = reader.ReadUInt16();
        if (nameLength == 0xFFFF) reader.ReadUInt16();
        else reader.ReadBytes(nameLength * 2);
        reader.ReadUInt16();
        var values = new List<(string Name, object Value)>();
        while (reader.BaseStream.Position < m.Length)
        {
            string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
            reader.ReadByte();
            values.Add((name.TrimStart('@').ToLowerInvariant(), ReadValue(reader)));
        }
        var parameters = values.Skip(2).ToDictionary(v => v.Name, v => v.Value);
        engine.Run((string)values[0].Value, parameters, output);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6F:
            {
                r.ReadByte();
                int length = r.ReadByte();
                if (length == 0) return null;
                var bytes = r.ReadBytes(length);
                return type switch
                {
                    0x26 => length switch { 1 => bytes[0], 2 => BitConverter.ToInt16(bytes), 4 => BitConverter.ToInt32(bytes), _ => BitConverter.ToInt64(bytes) },
                    0x68 => bytes[0] != 0 ? 1L : 0L,
                    _ => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0)),
                };
            }
            case 0x6A: case 0x6C:
            {
                r.ReadByte(); r.ReadByte();
                byte scale = r.ReadByte();
                int length = r.ReadByte();
                if (length == 0) return null;
                bool positive = r.ReadByte() == 1;
                var magnitude = (decimal)new BigInteger(r.ReadBytes(length - 1), isUnsigned: true) / (decimal)Math.Pow(10, scale);
                return positive ? magnitude : -magnitude;
            }
            case 0x2A:
            {
                byte scale = r.ReadByte();
                int length = r.ReadByte();
                if (length == 0) return null;
                var bytes = r.ReadBytes(length);
                long time = 0;
                for (int i = length - 4; i >= 0; i--) time = time * 256 + bytes[i];
                int days = bytes[length - 3] | bytes[length - 2] << 8 | bytes[length - 1] << 16;
                return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
            }
            case 0xE7:
            {
                int max = r.ReadUInt16();
                r.ReadBytes(5);
                byte[] data;
                if (max == 0xFFFF)
                {
                    // PLP: total length, then chunks ended by an empty one.
                    if (r.ReadUInt64() == ulong.MaxValue) return null;
                    var chunks = new MemoryStream();
                    for (int chunk; (chunk = r.ReadInt32()) > 0;) chunks.Write(r.ReadBytes(chunk));
                    data = chunks.ToArray();
                }
                else
                {
                    int length = r.ReadUInt16();
                    if (length == 0xFFFF) return null;
                    data = r.ReadBytes(length);
                }
                return Encoding.Unicode.GetString(data);
            }
            default: throw new NotSupportedException($"TDS type 0x{type:X2} is not known to the stand-in.");
        }
    }

    (byte, byte[]) Read()
    {
        var message = new MemoryStream();
        byte type, status;
        do
        {
            var header = new byte[8];
            stream.ReadExactly(header);
            type = header[0];
            status = header[1];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((status & 0x01) == 0);
        return (type, message.ToArray());
    }

    void Write(byte[] data)
    {
        // Every packet is cut to at most 4096 bytes whatever packet size the login asked for,
        // where SQL Server uses the negotiated size.
        const int size = 4096 - 8;
        byte id = 1;
        for (int offset = 0; offset == 0 || offset < data.Length; offset += size)
        {
            int length = Math.Min(size, data.Length - offset);
            bool last = offset + length >= data.Length;
            var header = new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 };
            stream.Write(header);
            stream.Write(data, offset, length);
        }
        stream.Flush();
    }
}

/// <summary>The TDS tokens of one answer.</summary>
class Tokens
{
    readonly MemoryStream buffer = new();
    readonly BinaryWriter w;

    public Tokens() => w = new BinaryWriter(buffer, Encoding.Unicode);

    public byte[] ToArray() => buffer.ToArray();

    public void PreLogin()
    {
        // VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte: not supported), terminator.
        w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 50, 0x06, 0x40, 0, 0, 0x02 });
    }

    public void LoginAck()
    {
        // The current database is always reported as Dss, whatever database the login names, where
        // SQL Server would switch to the named one.
        EnvChange(1, Encoding.Unicode.GetBytes("Dss"), Encoding.Unicode.GetBytes("master"), chars: true);
        EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>());
        var name = Encoding.Unicode.GetBytes("SqlServerStandIn");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + name.Length + 4));
        w.Write(new byte[] { 1, 0x74, 0, 0, 0x04, (byte)(name.Length / 2) });
        w.Write(name);
        w.Write(new byte[] { 10, 50, 0x06, 0x40 });
        Done(0, 0, 0);
    }

    public void EnvChange(int type, byte[] value, byte[] old, bool chars = false)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + value.Length + old.Length));
        w.Write((byte)type);
        w.Write((byte)(chars ? value.Length / 2 : value.Length));
        w.Write(value);
        w.Write((byte)(chars ? old.Length / 2 : old.Length));
        w.Write(old);
    }

    public void Done(int status, int command, long count)
    {
        w.Write((byte)0xFD);
        w.Write((ushort)status);
        w.Write((ushort)command);
        w.Write(count);
    }

    public void Error(string message)
    {
        var text = Encoding.Unicode.GetBytes(message);
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
        // Every error carries number 50000, state 1 and severity 16, where SQL Server sends the
        // number, state and severity of the actual error.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(text);
        w.Write((byte)0);
        w.Write((byte)0);
        w.Write(0);
    }

    public void Columns(string[] names, SqlType[] types, byte[] scales)
    {
        w.Write((byte)0x81);
        w.Write((ushort)names.Length);
        for (int i = 0; i < names.Length; i++)
        {
            w.Write(0);
            w.Write((ushort)0x0001); // nullable
            switch (types[i])
            {
                case SqlType.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case SqlType.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case SqlType.Decimal: w.Write(new byte[] { 0x6A, 17, 38, scales[i] }); break;
                case SqlType.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            }
            w.Write((byte)names[i].Length);
            w.Write(Encoding.Unicode.GetBytes(names[i]));
        }
    }

    public void Row(object[] row, SqlType[] types, byte[] scales)
    {
        w.Write((byte)0xD1);
        for (int i = 0; i < row.Length; i++)
        {
            var v = row[i];
            var c = CultureInfo.InvariantCulture;
            if (v == null)
            {
                if (types[i] == SqlType.NVarChar) w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
                continue;
            }
            switch (types[i])
            {
                case SqlType.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v, c)); break;
                case SqlType.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, c) != 0 ? 1 : 0)); break;
                case SqlType.Decimal:
                    var m = Math.Round(Convert.ToDecimal(v, c), scales[i]);
                    var bytes = new byte[16];
                    new BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, scales[i])).TryWriteBytes(bytes, out _, isUnsigned: true);
                    w.Write((byte)17);
                    w.Write((byte)(m < 0 ? 0 : 1));
                    w.Write(bytes);
                    break;
                case SqlType.DateTime:
                    var t = v is string s ? DateTime.Parse(s, c) : Convert.ToDateTime(v, c);
                    w.Write((byte)8);
                    w.Write((int)(t.Date - new DateTime(1900, 1, 1)).TotalDays);
                    w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 3 / 10));
                    break;
                default:
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(v, c));
                    w.Write((ushort)text.Length);
                    w.Write(text);
                    break;
            }
        }
    }
}
