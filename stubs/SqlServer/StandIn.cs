// Stand-in for Microsoft SQL Server, which this machine cannot have; it is not SQL Server.
// It speaks as much TDS over TCP as autobakup's System.Data.SqlClient calls need: PRELOGIN
// without encryption, LOGIN7 with SQL logins, and BACKUP DATABASE sent through sp_executesql.
// Each file NAME.mdf in the data folder is the database NAME. Anything else gets an error.
// Usage: SqlServerStandIn.exe DATA_FOLDER USER:PASSWORD [USER:PASSWORD ...] [-port N]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public static class StandIn
    {
        private static string m_sDataFolder;
        private static readonly Dictionary<string, string> m_oLogins = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            int port = 1433;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-port")
                    port = int.Parse(args[++i]);
                else if (m_sDataFolder == null)
                    m_sDataFolder = args[i];
                else
                {
                    string[] login = args[i].Split(new[] { ':' }, 2);
                    m_oLogins[login[0]] = login[1];
                }
            }
            if (m_sDataFolder == null)
            {
                Console.WriteLine("Usage: SqlServerStandIn.exe DATA_FOLDER USER:PASSWORD [USER:PASSWORD ...] [-port N]");
                return;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", databases in " + m_sDataFolder);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers one message after another on one connection, as SqlClient's pool reuses it.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream net = client.GetStream();
                    byte type;
                    byte[] body;
                    while ((body = ReadMessage(net, out type)) != null)
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply);
                        try
                        {
                            // Only PRELOGIN, LOGIN7 and RPC messages get an answer here; a SQL
                            // batch or any other message type gets error 50000 from the catch
                            // below, unlike SQL Server, which runs SQL batches.
                            if (type == 0x12)
                                w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 0x02 });
                            else if (type == 0x10)
                                Login(body, w);
                            else if (type == 0x03)
                                Rpc(body, w);
                            else
                                throw new NotSupportedException("TDS message type 0x" + type.ToString("X2"));
                        }
                        catch (Exception ex)
                        {
                            reply.SetLength(0);
                            Error(w, 50000, 16, "The SQL Server stand-in does not support this request: " + ex.Message);
                            Done(w, 0xFD, 2);
                        }
                        Send(net, reply.ToArray());
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        private static void Login(byte[] body, BinaryWriter w)
        {
            string user = LoginField(body, 40, false);
            string password = LoginField(body, 44, true);
            string database = LoginField(body, 68, false);
            string expected;
            if (!m_oLogins.TryGetValue(user, out expected) || expected != password)
            {
                Error(w, 18456, 14, "Login failed for user '" + user + "'.");
                Done(w, 0xFD, 2);
                return;
            }
            if (!File.Exists(DatabaseFile(database)))
            {
                Error(w, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                Done(w, 0xFD, 2);
                return;
            }

            Token(w, 0xE3, t => { t.Write((byte)1); BVarChar(t, database); BVarChar(t, "master"); });
            Token(w, 0xE3, t => { t.Write(new byte[] { 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 }); });
            Token(w, 0xE3, t => { t.Write((byte)4); BVarChar(t, BitConverter.ToInt32(body, 8).ToString()); BVarChar(t, "4096"); });
            Token(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(t, "SQL Server stand-in"); t.Write(new byte[] { 10, 0, 0, 0 }); });
            Done(w, 0xFD, 0);
        }

        /// <summary>
        /// Reads a LOGIN7 string from its (offset, length) pair; the password's bytes are scrambled.
        /// </summary>
        private static string LoginField(byte[] body, int at, bool scrambled)
        {
            byte[] b = new byte[BitConverter.ToUInt16(body, at + 2) * 2];
            Buffer.BlockCopy(body, BitConverter.ToUInt16(body, at), b, 0, b.Length);
            if (scrambled)
                for (int i = 0; i < b.Length; i++)
                {
                    int x = b[i] ^ 0xA5;
                    b[i] = (byte)((x << 4) | (x >> 4));
                }
            return Encoding.Unicode.GetString(b);
        }

        /// <summary>
        /// sp_executesql carrying BACKUP DATABASE @name TO DISK = @path WITH FORMAT: the backup
        /// file holds the database file's data and replaces a file that was there.
        /// </summary>
        private static void Rpc(byte[] body, BinaryWriter w)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(body));
            r.ReadBytes(r.ReadInt32() - 4);
            ushort nameLength = r.ReadUInt16();
            string proc = nameLength == 0xFFFF ? "proc id " + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            // Only sp_executesql is accepted, and the regular expression below lets through only
            // BACKUP DATABASE @a TO DISK = @b WITH FORMAT, whereas SQL Server runs any procedure
            // or statement it is sent.
            if (proc != "proc id 10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("procedure " + proc);

            string statement = null;
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                string value = ReadNVarChar(r);
                if (statement == null)
                    statement = value;
                else if (name != "")
                    values[name] = value;
            }

            Match m = Regex.Match(statement, @"^\s*BACKUP\s+DATABASE\s+(@\w+)\s+TO\s+DISK\s*=\s*(@\w+)\s+WITH\s+FORMAT\b", RegexOptions.IgnoreCase);
            if (!m.Success)
                throw new NotSupportedException(statement.Trim());
            string database = values[m.Groups[1].Value];
            string path = values[m.Groups[2].Value];

            if (!File.Exists(DatabaseFile(database)))
                Error(w, 911, 16, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
            else
                try
                {
                    // The backup file is a plain byte copy of NAME.mdf, unlike SQL Server, which
                    // writes a backup in its own format that is not a copy of the database file.
                    File.Copy(DatabaseFile(database), path, true);
                }
                catch (DirectoryNotFoundException)
                {
                    Error(w, 3201, 16, "Cannot open backup device '" + path + "'. Operating system error 3(The system cannot find the path specified.).");
                }

            if (w.BaseStream.Length > 0)
            {
                Error(w, 3013, 16, "BACKUP DATABASE is terminating abnormally.");
                Done(w, 0xFE, 2);
                return;
            }
            w.Write((byte)0x79);
            w.Write(0);
            Done(w, 0xFE, 0);
        }

        private static string ReadNVarChar(BinaryReader r)
        {
            if (r.ReadByte() != 0xE7)
                throw new NotSupportedException("parameters of a type other than nvarchar");
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max != 0xFFFF)
            {
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            if (r.ReadUInt64() == ulong.MaxValue)
                return null;
            MemoryStream data = new MemoryStream();
            for (int n; (n = r.ReadInt32()) != 0; )
                data.Write(r.ReadBytes(n), 0, n);
            return Encoding.Unicode.GetString(data.ToArray());
        }

        private static string DatabaseFile(string database)
        {
            return Path.Combine(m_sDataFolder, database + ".mdf");
        }

        private static void Error(BinaryWriter w, int number, byte severity, string message)
        {
            Token(w, 0xAA, t =>
            {
                t.Write(number);
                t.Write((byte)1);
                t.Write(severity);
                t.Write((ushort)message.Length);
                t.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(t, Environment.MachineName);
                BVarChar(t, "");
                t.Write(1);
            });
        }

        private static void Done(BinaryWriter w, byte token, ushort status)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(0L);
        }

        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> write)
        {
            MemoryStream data = new MemoryStream();
            write(new BinaryWriter(data));
            w.Write(token);
            w.Write((ushort)data.Length);
            w.Write(data.ToArray());
        }

        private static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>
        /// Reads packets up to the one marked last; null when the connection ends.
        /// </summary>
        private static byte[] ReadMessage(Stream s, out byte type)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                type = 0;
                if (!ReadFull(s, header))
                    return null;
                type = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFull(s, data))
                    return null;
                body.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            return body.ToArray();
        }

        private static bool ReadFull(Stream s, byte[] buffer)
        {
            for (int got = 0, n; got < buffer.Length; got += n)
                if ((n = s.Read(buffer, got, buffer.Length - got)) <= 0)
                    return false;
            return true;
        }

        private static void Send(Stream s, byte[] body)
        {
            byte[] packet = new byte[body.Length + 8];
            packet[0] = 0x04;
            packet[1] = 0x01;
            packet[2] = (byte)(packet.Length >> 8);
            packet[3] = (byte)packet.Length;
            packet[6] = 1;
            Buffer.BlockCopy(body, 0, packet, 8, body.Length);
            s.Write(packet, 0, packet.Length);
        }
    }
}
