// Small stand-in for SQL Server, reached by System.Data.SqlClient (TDS 7.4) on 127.0.0.1:
// it answers PRELOGIN (no encryption) and LOGIN7, and runs each SQL batch and each sp_executesql
// RPC with its NVARCHAR parameters on MariaDB through MySqlConnector, answering with the row count
// or with MariaDB's error. Usage: SqlServer.exe PORT MARIADB-CONNECTION-STRING
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

class Program
{
    static string mariaDb;

    static void Main(string[] args)
    {
        mariaDb = args[1];
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                int type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    // Any login is accepted with no credential check. Packet types other than
                    // these four get no reply at all, unlike SQL Server.
                    if (type == 0x12)       // PRELOGIN: version 15.0.4000, ENCRYPT_NOT_SUP
                        Send(stream, new byte[] { 0, 0, 0x0B, 0, 6, 1, 0, 0x11, 0, 1, 0xFF, 0x0F, 0, 0x0F, 0xA0, 0, 0, 2 });
                    else if (type == 0x10)  // LOGIN7
                        Send(stream, LoginAck());
                    else if (type == 0x01 || type == 0x03)
                        Send(stream, Execute(type, message));
                }
            }
            catch (IOException)
            {
            }
        }
    }

    static byte[] ReadMessage(Stream stream, out int type)
    {
        MemoryStream payload = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFully(stream, header))
                return null;
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFully(stream, body))
                return null;
            payload.Write(body, 0, body.Length);
            if ((header[1] & 0x01) != 0)
                return payload.ToArray();
        }
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                return false;
        return true;
    }

    /// <summary>
    /// Sends one reply message (type 4) in packets of at most 4096 bytes.
    /// </summary>
    static void Send(Stream stream, byte[] payload)
    {
        int offset = 0;
        do
        {
            int size = Math.Min(4088, payload.Length - offset);
            bool last = offset + size == payload.Length;
            byte[] packet = new byte[size + 8];
            packet[0] = 4;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((size + 8) >> 8);
            packet[3] = (byte)(size + 8);
            packet[6] = 1;
            Buffer.BlockCopy(payload, offset, packet, 8, size);
            stream.Write(packet, 0, packet.Length);
            offset += size;
        } while (offset < payload.Length);
    }

    /// <summary>
    /// The reply holds only a collation ENVCHANGE, a LOGINACK and a DONE. SQL Server also sends
    /// database, language and packet-size changes.
    /// </summary>
    static byte[] LoginAck()
    {
        MemoryStream reply = new MemoryStream();
        BinaryWriter w = new BinaryWriter(reply, Encoding.Unicode);
        w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });  // ENVCHANGE collation
        byte[] name = Encoding.Unicode.GetBytes("SqlServer stand-in");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + name.Length + 4));
        w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
        w.Write(name);
        w.Write(new byte[] { 15, 0, 0x0F, 0xA0 });
        WriteDone(w, 0, 0);
        return reply.ToArray();
    }

    static void WriteDone(BinaryWriter w, ushort status, long rows)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(rows);
    }

    /// <summary>
    /// Runs a SQL batch (type 1) or an sp_executesql RPC (type 3) on MariaDB.
    /// </summary>
    static byte[] Execute(int type, byte[] message)
    {
        MemoryStream reply = new MemoryStream();
        BinaryWriter w = new BinaryWriter(reply, Encoding.Unicode);
        try
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            r.BaseStream.Position = r.ReadUInt32();  // skip ALL_HEADERS
            string statement;
            List<string> values = new List<string>();
            List<string> names = new List<string>();
            if (type == 0x01)
                statement = Encoding.Unicode.GetString(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position)));
            else
            {
                // Only sp_executesql by its procedure id is served. Any other RPC comes back as
                // error 50000, where SQL Server would run the procedure.
                if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 0x000A)
                    throw new NotSupportedException("only sp_executesql is served");
                r.ReadUInt16();  // option flags
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    names.Add(Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)));
                    r.ReadByte();  // status
                    values.Add(ReadValue(r));
                }
                statement = values[0];
                names.RemoveRange(0, 2);  // the statement and its declarations
                values.RemoveRange(0, 2);
            }

            using (MySqlConnection conn = new MySqlConnection(mariaDb))
            using (MySqlCommand cmd = new MySqlCommand(statement, conn))
            {
                for (int i = 0; i < names.Count; i++)
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                conn.Open();
                // Every statement is answered with a DONE row count alone, so a SELECT's rows
                // never reach the client, unlike SQL Server, which sends column metadata and rows.
                WriteDone(w, 0x10, cmd.ExecuteNonQuery());
            }
        }
        catch (Exception ex)
        {
            MySqlException db = ex as MySqlException;
            byte[] text = Encoding.Unicode.GetBytes(ex.Message);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
            w.Write(db != null ? db.Number : 50000);
            // Every error goes out as state 1, class 16, with MariaDB's number or 50000 rather
            // than SQL Server's own error numbers.
            w.Write(new byte[] { 1, 16 });  // state, class
            w.Write((ushort)(text.Length / 2));
            w.Write(text);
            w.Write(new byte[] { 0, 0 });   // server and procedure names
            w.Write(0);                     // line
            WriteDone(w, 0x02, 0);
        }
        return reply.ToArray();
    }

    /// <summary>
    /// Reads an NVARCHAR (0xE7, PLP when its maximum length is 0xFFFF) or NTEXT (0x63) value.
    /// </summary>
    static string ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);  // collation
            if (max != 0xFFFF)
            {
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            if (r.ReadUInt64() == ulong.MaxValue)
                return null;
            MemoryStream plp = new MemoryStream();
            for (uint chunk; (chunk = r.ReadUInt32()) != 0; )
                plp.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return Encoding.Unicode.GetString(plp.ToArray());
        }
        if (type == 0x63)
        {
            r.ReadUInt32();  // maximum length
            r.ReadBytes(5);
            int length = r.ReadInt32();
            return length == -1 ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
        }
        // Only NVARCHAR and NTEXT parameters are read. Any other type ends in an error reply,
        // where SQL Server accepts it.
        throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
    }
}
