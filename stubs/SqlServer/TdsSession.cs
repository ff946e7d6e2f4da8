// Part of the SQL Server stand-in (see Program.cs): one client connection, speaking TDS 7.4 to
// System.Data.SqlClient and handing each procedure call on to its own MariaDB connection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Numerics;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServer
{
    public class TdsSession
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, Reply = 0x04;
        private const byte IntN = 0x26, DecimalN = 0x6A, NumericN = 0x6C, FloatN = 0x6D, DateTimeN = 0x6F, DateN = 0x28, NVarChar = 0xE7;
        /// <summary>
        /// Replies are cut into packets of at most 4096 bytes whatever packet size the client asked
        /// for in LOGIN7, and no packet-size ENVCHANGE is sent, whereas SQL Server agrees a size
        /// with the client and reports it.
        /// </summary>
        private const int MaxPacket = 4096;
        // SQL_Latin1_General_CP1_CI_AS: the client needs a default collation for NVarChar parameters.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime DateTimeBase = new DateTime(1900, 1, 1);

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private MySqlConnection db;
        private byte packetId;

        public TdsSession(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    bool reset;
                    byte[] message = ReadMessage(out type, out reset);
                    if (message == null)
                    {
                        return;
                    }
                    if (type == PreLogin)
                    {
                        Send(PreLoginReply());
                    }
                    else if (type == Login7)
                    {
                        if (!Login(message))
                        {
                            return;
                        }
                    }
                    else if (type == Rpc && db != null)
                    {
                        // A pooled connection's first request after it was handed out again.
                        if (reset)
                        {
                            db.ResetConnectionAsync().GetAwaiter().GetResult();
                        }
                        Send(CallProcedure(message));
                    }
                    else
                    {
                        // Anything other than PRELOGIN, LOGIN7 or an RPC after a good login, such
                        // as a SQL batch or an attention to cancel, gets an error here. SQL Server
                        // would run the batch or answer the attention with a DONE.
                        Send(Error(0, "Request type 0x" + type.ToString("X2") + " is not supported.", "", 0xFD));
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
                client.Dispose();
            }
        }

        // Reads the packets of one message; null when the client has closed the connection.
        private byte[] ReadMessage(out byte type, out bool reset)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            reset = false;
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header))
                {
                    return null;
                }
                if (first)
                {
                    type = header[0];
                    reset = (header[1] & 0x18) != 0;
                    first = false;
                }
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(data))
                {
                    return null;
                }
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return body.ToArray();
                }
            }
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            do
            {
                int size = Math.Min(MaxPacket - 8, payload.Length - offset);
                bool last = offset + size == payload.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            }
            while (offset < payload.Length);
        }

        // VERSION, ENCRYPTION (not supported, so no TLS starts), INSTOPT and MARS, then their data.
        private static byte[] PreLoginReply()
        {
            byte[][] options = { new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] ids = { 0x00, 0x01, 0x02, 0x04 };
            MemoryStream ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.Write(new byte[] { ids[i], (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] option in options)
            {
                ms.Write(option);
            }
            return ms.ToArray();
        }

        private bool Login(byte[] message)
        {
            string user = LoginText(message, 40, false);
            string password = LoginText(message, 44, true);
            // Only user, password and database are read from LOGIN7. A login that names no
            // database gets an empty name here, whereas SQL Server would use the login's default
            // database.
            string database = LoginText(message, 68, false);
            MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder
            {
                Server = "localhost",
                UserID = user,
                Password = password,
                Database = database,
                TreatTinyAsBoolean = false,
                GuidFormat = MySqlGuidFormat.None,
                ConvertZeroDateTime = true
            };
            try
            {
                db = new MySqlConnection(csb.ConnectionString);
                db.Open();
            }
            catch (MySqlException ex)
            {
                db.Dispose();
                db = null;
                Send(Error(18456, "Login failed for user '" + user + "'. " + ex.Message, "", 0xFD, 14));
                return false;
            }

            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            string program = "SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(w, program);
            // The LOGINACK always reports TDS 7.4 and a fixed server version, whatever the client
            // offered.
            w.Write(new byte[] { 16, 0, 0x07, 0xD0 });
            // ENVCHANGE: the database, then the collation.
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + database.Length * 2));
            w.Write((byte)1);
            WriteBVarChar(w, database);
            w.Write((byte)0);
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + Collation.Length));
            w.Write((byte)7);
            w.Write((byte)Collation.Length);
            w.Write(Collation);
            w.Write((byte)0);
            WriteDone(w, 0xFD, 0x00, 0, 0);
            Send(ms.ToArray());
            return true;
        }

        // A text field of LOGIN7: its offset and length in characters stand at the given position.
        private static string LoginText(byte[] message, int at, bool scrambled)
        {
            int offset = BitConverter.ToUInt16(message, at);
            byte[] text = new byte[BitConverter.ToUInt16(message, at + 2) * 2];
            Buffer.BlockCopy(message, offset, text, 0, text.Length);
            if (scrambled)
            {
                // The password's nibbles are swapped and XORed with 0xA5.
                for (int i = 0; i < text.Length; i++)
                {
                    int b = text[i] ^ 0xA5;
                    text[i] = (byte)((b << 4 | b >> 4) & 0xFF);
                }
            }
            return Encoding.Unicode.GetString(text);
        }

        private byte[] CallProcedure(byte[] message)
        {
            int pos = BitConverter.ToInt32(message, 0);
            int nameLength = BitConverter.ToUInt16(message, pos);
            pos += 2;
            string procName = nameLength == 0xFFFF ? "" : Encoding.Unicode.GetString(message, pos, nameLength * 2);
            // A call by procedure number, marked by a name length of 0xFFFF, is read with an empty
            // name and its number skipped, whereas SQL Server runs the numbered system procedure,
            // such as sp_executesql.
            pos += (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
            try
            {
                using (MySqlCommand cmd = new MySqlCommand(procName, db))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    while (pos < message.Length)
                    {
                        int length = message[pos++];
                        string name = Encoding.Unicode.GetString(message, pos, length * 2);
                        // The parameter's status byte is skipped, so output parameters go in as
                        // plain input and nothing comes back for them, unlike SQL Server, which
                        // returns them in RETURNVALUE tokens.
                        pos += length * 2 + 1;
                        cmd.Parameters.AddWithValue(name.TrimStart('@'), ReadValue(message, ref pos));
                    }
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(ms);
                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                WriteResultSet(w, reader);
                            }
                        }
                        while (reader.NextResult());
                        if (reader.RecordsAffected >= 0)
                        {
                            WriteDone(w, 0xFF, 0x11, 0xC3, reader.RecordsAffected);
                        }
                    }
                    // RETURNSTATUS is always 0 here, whereas SQL Server sends the procedure's own
                    // return value.
                    w.Write((byte)0x79);
                    w.Write(0);
                    WriteDone(w, 0xFE, 0x00, 0xE0, 0);
                    return ms.ToArray();
                }
            }
            catch (MySqlException ex)
            {
                return Error(ex.Number, ex.Message, procName, 0xFE);
            }
            catch (NotSupportedException ex)
            {
                return Error(0, ex.Message, procName, 0xFE);
            }
        }

        private static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            int length;
            switch (type)
            {
                case IntN:
                    pos++;
                    length = m[pos++];
                    pos += length;
                    switch (length)
                    {
                        case 0: return DBNull.Value;
                        case 1: return m[pos - 1];
                        case 2: return BitConverter.ToInt16(m, pos - 2);
                        case 4: return BitConverter.ToInt32(m, pos - 4);
                        default: return BitConverter.ToInt64(m, pos - 8);
                    }
                case DecimalN:
                case NumericN:
                    byte scale = m[pos + 2];
                    pos += 3;
                    length = m[pos++];
                    pos += length;
                    if (length == 0)
                    {
                        return DBNull.Value;
                    }
                    byte[] digits = new byte[length];
                    Buffer.BlockCopy(m, pos - length + 1, digits, 0, length - 1);
                    decimal value = (decimal)new BigInteger(digits) / Pow10(scale);
                    return m[pos - length] == 1 ? value : -value;
                case DateTimeN:
                    pos++;
                    length = m[pos++];
                    pos += length;
                    if (length == 0)
                    {
                        return DBNull.Value;
                    }
                    // Days since 1900-01-01, then the time of day in 1/300 seconds.
                    return DateTimeBase.AddDays(BitConverter.ToInt32(m, pos - 8))
                        .AddTicks((long)Math.Round(BitConverter.ToUInt32(m, pos - 4) * 100000.0 / 3));
                case NVarChar:
                    int maxLength = BitConverter.ToUInt16(m, pos);
                    pos += 2 + Collation.Length;
                    if (maxLength == 0xFFFF)
                    {
                        // NVARCHAR(MAX) comes in chunks after its total length.
                        ulong total = BitConverter.ToUInt64(m, pos);
                        pos += 8;
                        if (total == ulong.MaxValue)
                        {
                            return DBNull.Value;
                        }
                        StringBuilder text = new StringBuilder();
                        for (int chunk = BitConverter.ToInt32(m, pos); chunk > 0; chunk = BitConverter.ToInt32(m, pos))
                        {
                            text.Append(Encoding.Unicode.GetString(m, pos + 4, chunk));
                            pos += 4 + chunk;
                        }
                        pos += 4;
                        return text.ToString();
                    }
                    length = BitConverter.ToUInt16(m, pos);
                    pos += 2;
                    if (length == 0xFFFF)
                    {
                        return DBNull.Value;
                    }
                    pos += length;
                    return Encoding.Unicode.GetString(m, pos - length, length);
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static void WriteResultSet(BinaryWriter w, MySqlDataReader reader)
        {
            ReadOnlyCollection<DbColumn> columns = reader.GetColumnSchema();
            byte[] types = new byte[columns.Count];
            // The scale of a decimal column, the byte count of an integer column.
            byte[] sizes = new byte[columns.Count];
            w.Write((byte)0x81);
            w.Write((ushort)columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                DbColumn column = columns[i];
                Type dataType = column.DataType;
                w.Write(0);
                // Every column is sent as nullable with user type 0, and its type is chosen from
                // the .NET type of the MariaDB column rather than from any declared SQL Server
                // type.
                w.Write((ushort)0x01);
                if (dataType == typeof(decimal))
                {
                    types[i] = DecimalN;
                    sizes[i] = (byte)(column.NumericScale ?? 0);
                    w.Write(new byte[] { DecimalN, 17, (byte)Math.Min(38, column.NumericPrecision ?? 38), sizes[i] });
                }
                else if (dataType == typeof(double) || dataType == typeof(float))
                {
                    types[i] = FloatN;
                    w.Write(new byte[] { FloatN, 8 });
                }
                else if (dataType == typeof(DateTime))
                {
                    types[i] = column.DataTypeName == "DATE" ? DateN : DateTimeN;
                    w.Write(types[i] == DateN ? new byte[] { DateN } : new byte[] { DateTimeN, 8 });
                }
                else if (dataType == typeof(string))
                {
                    types[i] = NVarChar;
                    w.Write(NVarChar);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                else
                {
                    // Integers: tinyint, int or bigint, by their size in MariaDB.
                    types[i] = IntN;
                    sizes[i] = (byte)(dataType == typeof(byte) || dataType == typeof(sbyte) ? 1
                        : dataType == typeof(int) || dataType == typeof(short) || dataType == typeof(ushort) ? 4 : 8);
                    w.Write(new byte[] { IntN, sizes[i] });
                }
                WriteBVarChar(w, column.ColumnName);
            }
            long rows = 0;
            while (reader.Read())
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < columns.Count; i++)
                {
                    WriteValue(w, types[i], sizes[i], reader.GetValue(i));
                }
                rows++;
            }
            WriteDone(w, 0xFF, 0x11, 0xC1, rows);
        }

        private static void WriteValue(BinaryWriter w, byte type, byte size, object value)
        {
            if (value == DBNull.Value)
            {
                if (type == NVarChar)
                {
                    w.Write((ushort)0xFFFF);
                }
                else
                {
                    w.Write((byte)0);
                }
                return;
            }
            switch (type)
            {
                case DecimalN:
                    decimal d = Convert.ToDecimal(value);
                    byte[] digits = new BigInteger(Math.Round(Math.Abs(d) * Pow10(size))).ToByteArray();
                    w.Write((byte)17);
                    w.Write((byte)(d < 0 ? 0 : 1));
                    w.Write(digits, 0, Math.Min(16, digits.Length));
                    w.Write(new byte[16 - Math.Min(16, digits.Length)]);
                    break;
                case FloatN:
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(value));
                    break;
                case DateTimeN:
                    DateTime dt = (DateTime)value;
                    w.Write((byte)8);
                    w.Write((dt.Date - DateTimeBase).Days);
                    w.Write((uint)Math.Min(25919999, Math.Round(dt.TimeOfDay.Ticks * 3 / 100000.0)));
                    break;
                case DateN:
                    int days = (((DateTime)value).Date - DateTime.MinValue).Days;
                    w.Write(new byte[] { 3, (byte)days, (byte)(days >> 8), (byte)(days >> 16) });
                    break;
                case NVarChar:
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value));
                    w.Write((ushort)text.Length);
                    w.Write(text);
                    break;
                default:
                    long n = Convert.ToInt64(value);
                    w.Write(size);
                    w.Write(BitConverter.GetBytes(n), 0, size);
                    break;
            }
        }

        // An ERROR token followed by a DONE or DONEPROC that marks the error.
        private static byte[] Error(int number, string text, string procName, byte doneToken, byte severity = 16)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            string server = "SqlServer";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + procName.Length * 2 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write(severity);
            w.Write((ushort)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
            WriteBVarChar(w, server);
            WriteBVarChar(w, procName);
            w.Write(0);
            WriteDone(w, doneToken, 0x02, 0, 0);
            return ms.ToArray();
        }

        private static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(rows);
        }

        private static void WriteBVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private static decimal Pow10(int scale)
        {
            decimal p = 1;
            for (int i = 0; i < scale; i++)
            {
                p *= 10;
            }
            return p;
        }
    }
}
