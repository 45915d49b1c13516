// Stand-in for SQL Server, not SQL Server itself: a small TDS server on 127.0.0.1 that speaks
// enough of the protocol for System.Data.SqlClient and hands the SQL on to SQLite. Each database
// named on the command line is a fresh SQLite file, loaded from its .sql scripts at start.
// Usage: SqlStandIn <port> <database>=<script.sql>[,<script.sql>...] ...
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlStandIn
{
    /// <summary>
    /// One database served by the stand-in: its SQLite file and the procedures created in it.
    /// </summary>
    class ClsStandInDb
    {
        public string HFile;
        public Dictionary<string, (string[] HParams, string HBody)> HProcs = new(StringComparer.OrdinalIgnoreCase);

        public SqliteConnection Open()
        {
            var oConn = new SqliteConnection("Data Source=" + HFile + ";Pooling=False;Default Timeout=30");
            oConn.Open();
            using var oCmd = oConn.CreateCommand();
            oCmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=30000;";
            oCmd.ExecuteNonQuery();
            return oConn;
        }
    }

    static class Program
    {
        public static readonly Dictionary<string, ClsStandInDb> HDatabases = new(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            string sDir = Directory.CreateTempSubdirectory("sqlstandin").FullName;
            foreach (string sArg in args.Skip(1))
            {
                string[] sParts = sArg.Split('=', 2);
                var oDb = new ClsStandInDb { HFile = Path.Combine(sDir, sParts[0] + ".db") };
                HDatabases[sParts[0]] = oDb;
                using var oSession = new ClsSession(null) { HDb = oDb };
                oSession.HConn = oDb.Open();
                foreach (string sScript in sParts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    foreach (string sBatch in Regex.Split(File.ReadAllText(sScript), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        if (sBatch.Trim().Length == 0) continue;
                        string sError = oSession.Execute(sBatch, new List<SqliteParameter>(), new ClsTdsWriter());
                        if (sError != null)
                        {
                            Console.Error.WriteLine(sScript + ": " + sError);
                            return 1;
                        }
                    }
                }
            }
            var oListener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            oListener.Start();
            Console.WriteLine("SqlStandIn ready on 127.0.0.1," + args[0]);
            while (true)
            {
                TcpClient oClient = oListener.AcceptTcpClient();
                new Thread(() => { using var oSession = new ClsSession(oClient.GetStream()); oSession.Run(); oClient.Close(); }) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// Builds the tokens of one response message (little-endian, UCS-2 text).
    /// </summary>
    class ClsTdsWriter
    {
        public MemoryStream HBuffer = new MemoryStream();
        public void Byte(int b) => HBuffer.WriteByte((byte)b);
        public void UShort(int v) { Byte(v); Byte(v >> 8); }
        public void Bytes(byte[] b) => HBuffer.Write(b, 0, b.Length);
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void BVarChar(string s) { Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>
        /// DONE; SqlClient counts rows of a DONE that follows no result only when its command is not SELECT (0xC1).
        /// </summary>
        public void Done(int iStatus, long lCount, int iCommand = 0)
        {
            Byte(0xFD); UShort(iStatus); UShort(iCommand); Long(lCount);
        }

        public void EnvChange(int iType, byte[] bNew, byte[] bOld)
        {
            Byte(0xE3); UShort(3 + bNew.Length + bOld.Length); Byte(iType);
            Byte(bNew.Length); Bytes(bNew); Byte(bOld.Length); Bytes(bOld);
        }

        public void Error(int iNumber, string sMessage)
        {
            Byte(0xAA); UShort(4 + 1 + 1 + 2 + sMessage.Length * 2 + 1 + 1 + 4);
            Int(iNumber); Byte(1); Byte(16);
            UShort(sMessage.Length); Bytes(Encoding.Unicode.GetBytes(sMessage));
            BVarChar(""); BVarChar(""); Int(1);
            Done(0x02, 0);
        }

        /// <summary>
        /// Value in the chunked (PLP) form of nvarchar(max) and varbinary(max).
        /// </summary>
        public void Plp(byte[] b)
        {
            if (b == null) { Long(-1); return; }
            Long(b.Length);
            if (b.Length > 0) { Int(b.Length); Bytes(b); }
            Int(0);
        }
    }

    /// <summary>
    /// One client connection: its database, its SQLite connection and its open transaction.
    /// </summary>
    class ClsSession : IDisposable
    {
        static readonly byte[] HCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        static long HTranCounter;
        readonly Stream HStream;
        int HPacketSize = 4096;
        byte HPacketID;
        public ClsStandInDb HDb;
        public SqliteConnection HConn;
        byte[] HTran;

        public ClsSession(Stream oStream) { HStream = oStream; }
        public void Dispose() { HConn?.Dispose(); }

        #region 报文
        /// <summary>
        /// Reads one whole message; false when the client has gone.
        /// </summary>
        bool ReadMessage(out int iType, out int iStatus, out byte[] bData)
        {
            var oData = new MemoryStream();
            iType = iStatus = 0;
            bData = null;
            byte[] bHead = new byte[8];
            for (bool bFirst = true; ; bFirst = false)
            {
                if (!ReadFull(bHead)) return false;
                if (bFirst) { iType = bHead[0]; iStatus = bHead[1]; }
                byte[] bBody = new byte[(bHead[2] << 8 | bHead[3]) - 8];
                if (!ReadFull(bBody)) return false;
                oData.Write(bBody);
                if ((bHead[1] & 0x01) != 0) break;
            }
            bData = oData.ToArray();
            return true;
        }

        bool ReadFull(byte[] b)
        {
            for (int i = 0, n; i < b.Length; i += n)
                if ((n = HStream.Read(b, i, b.Length - i)) <= 0) return false;
            return true;
        }

        void Send(ClsTdsWriter oWriter)
        {
            byte[] b = oWriter.HBuffer.ToArray();
            int iMax = HPacketSize - 8;
            for (int i = 0; i == 0 || i < b.Length; i += iMax)
            {
                int n = Math.Min(iMax, b.Length - i);
                bool bLast = i + n >= b.Length;
                HStream.Write(new byte[] { 0x04, (byte)(bLast ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, HPacketID++, 0 });
                HStream.Write(b, i, n);
            }
            HStream.Flush();
        }
        #endregion

        public void Run()
        {
            try
            {
                while (ReadMessage(out int iType, out int iStatus, out byte[] bData))
                {
                    var oWriter = new ClsTdsWriter();
                    if ((iStatus & 0x18) != 0 && HTran != null) EndTran("ROLLBACK");
                    switch (iType)
                    {
                        case 0x12: PreLogin(oWriter); break;
                        case 0x10: if (!Login(bData, oWriter)) { Send(oWriter); return; } break;
                        case 0x01: Batch(bData, oWriter); break;
                        case 0x03: Rpc(bData, oWriter); break;
                        case 0x0E: TranRequest(bData, oWriter); break;
                        case 0x06: oWriter.Done(0x20, 0); break;
                        default: oWriter.Error(50000, "Unsupported request type " + iType); break;
                    }
                    Send(oWriter);
                }
            }
            catch (IOException) { }
        }

        #region 登录
        void PreLogin(ClsTdsWriter w)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID (empty), MARS, terminator
            int[,] iOptions = { { 0, 6 }, { 1, 1 }, { 2, 1 }, { 3, 0 }, { 4, 1 } };
            int iOffset = 5 * 5 + 1;
            for (int i = 0; i < 5; i++)
            {
                w.Byte(iOptions[i, 0]); w.Byte(iOffset >> 8); w.Byte(iOffset); w.Byte(0); w.Byte(iOptions[i, 1]);
                iOffset += iOptions[i, 1];
            }
            w.Byte(0xFF);
            w.Bytes(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0, 0 });
        }

        bool Login(byte[] b, ClsTdsWriter w)
        {
            // Only the packet size and database name are read from the login; user name and
            // password are never checked. Any login to a listed database succeeds, unlike SQL
            // Server, which authenticates it.
            HPacketSize = Math.Clamp(BitConverter.ToInt32(b, 8), 512, 32767);
            string sDb = Encoding.Unicode.GetString(b, BitConverter.ToUInt16(b, 68), BitConverter.ToUInt16(b, 70) * 2);
            if (!Program.HDatabases.TryGetValue(sDb, out HDb))
            {
                w.Error(4060, "Cannot open database \"" + sDb + "\" requested by the login.");
                return false;
            }
            HConn = HDb.Open();
            w.EnvChange(7, HCollation, new byte[0]);
            string sProg = "SqlStandIn";
            w.Byte(0xAD); w.UShort(1 + 4 + 1 + sProg.Length * 2 + 4);
            w.Byte(1); w.Bytes(new byte[] { 0x74, 0, 0, 0x04 }); w.BVarChar(sProg); w.Bytes(new byte[] { 15, 0, 0, 0 });
            w.Done(0, 0);
            return true;
        }
        #endregion

        #region 事务
        void EndTran(string sSQL)
        {
            using (var oCmd = HConn.CreateCommand()) { oCmd.CommandText = sSQL; oCmd.ExecuteNonQuery(); }
            HTran = null;
        }

        void TranRequest(byte[] b, ClsTdsWriter w)
        {
            int i = BitConverter.ToInt32(b, 0);
            int iRequest = BitConverter.ToUInt16(b, i);
            try
            {
                if (iRequest == 5)
                {
                    if (HTran != null) EndTran("ROLLBACK");
                    // BEGIN IMMEDIATE takes SQLite's single write lock for the whole database at
                    // once. A second transaction on that database therefore waits up to the
                    // 30-second busy timeout, and the requested isolation level is ignored. SQL
                    // Server lets transactions on different rows proceed together and honours the
                    // level.
                    using (var oCmd = HConn.CreateCommand()) { oCmd.CommandText = "BEGIN IMMEDIATE"; oCmd.ExecuteNonQuery(); }
                    HTran = BitConverter.GetBytes(Interlocked.Increment(ref HTranCounter));
                    w.EnvChange(8, HTran, new byte[0]);
                }
                else if (iRequest == 7 || iRequest == 8)
                {
                    byte[] bOld = HTran ?? new byte[8];
                    if (HTran != null) EndTran(iRequest == 7 ? "COMMIT" : "ROLLBACK");
                    w.EnvChange(iRequest == 7 ? 9 : 10, new byte[0], bOld);
                }
                w.Done(0, 0);
            }
            catch (SqliteException e)
            {
                w.Error(50000, e.Message);
            }
        }
        #endregion

        #region 语句
        void Batch(byte[] b, ClsTdsWriter w)
        {
            int i = BitConverter.ToInt32(b, 0);
            string sError = Execute(Encoding.Unicode.GetString(b, i, b.Length - i), new List<SqliteParameter>(), w);
            if (sError != null) w.Error(50000, sError);
        }

        /// <summary>
        /// sp_executesql: @stmt, @params, then the typed parameters.
        /// </summary>
        void Rpc(byte[] b, ClsTdsWriter w)
        {
            int i = BitConverter.ToInt32(b, 0);
            // Only sp_executesql is accepted as an RPC. Calling any other stored procedure over
            // RPC gives an error here, whereas SQL Server would run it.
            if (BitConverter.ToUInt16(b, i) != 0xFFFF) { w.Error(50000, "Only sp_executesql is supported"); return; }
            i += 2 + 2 + 2;
            var oValues = new List<(string, object)>();
            while (i < b.Length)
            {
                string sName = Encoding.Unicode.GetString(b, i + 1, b[i] * 2);
                i += 1 + b[i] * 2 + 1;
                oValues.Add((sName, ReadValue(b, ref i)));
            }
            var oParams = oValues.Skip(2).Select(v => new SqliteParameter(v.Item1, v.Item2)).ToList();
            string sError = Execute((string)oValues[0].Item2, oParams, w);
            if (sError != null) w.Error(50000, sError);
        }

        static object ReadValue(byte[] b, ref int i)
        {
            int iType = b[i++];
            if (iType == 0x26)   // INTN
            {
                int n = b[i + 1];
                i += 2;
                object o = n switch { 0 => DBNull.Value, 1 => (long)b[i], 2 => (long)BitConverter.ToInt16(b, i), 4 => (long)BitConverter.ToInt32(b, i), _ => BitConverter.ToInt64(b, i) };
                i += n;
                return o;
            }
            // Parameters are read as integer or nvarchar, and every other type with the varbinary
            // layout. Decimal, datetime or bit parameters therefore do not arrive with the values
            // SQL Server would read.
            bool bText = iType == 0xE7;   // NVARCHAR, else BIGVARBINARY
            int iMax = BitConverter.ToUInt16(b, i);
            i += 2 + (bText ? 5 : 0);
            byte[] bValue;
            if (iMax == 0xFFFF)
            {
                long lTotal = BitConverter.ToInt64(b, i);
                i += 8;
                if (lTotal == -1) return DBNull.Value;
                var oData = new MemoryStream();
                for (int n; (n = BitConverter.ToInt32(b, i)) != 0; i += n) { i += 4; oData.Write(b, i, n); }
                i += 4;
                bValue = oData.ToArray();
            }
            else
            {
                int n = BitConverter.ToUInt16(b, i);
                i += 2;
                if (n == 0xFFFF) return DBNull.Value;
                bValue = b.AsSpan(i, n).ToArray();
                i += n;
            }
            return bText ? Encoding.Unicode.GetString(bValue) : bValue;
        }

        /// <summary>
        /// Runs one T-SQL batch: CREATE PROCEDURE keeps the body, EXEC runs it with its
        /// arguments bound, anything else runs rewritten for SQLite. Returns the error text or null.
        /// </summary>
        public string Execute(string sSQL, List<SqliteParameter> oParams, ClsTdsWriter w)
        {
            const RegexOptions HOpt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // CREATE PROCEDURE keeps only the parameter names and the body text; types and
            // defaults are dropped. The body is not checked until EXEC runs it, whereas SQL Server
            // parses it at creation.
            Match m = Regex.Match(sSQL, @"^(?:\s*--[^\n]*)*\s*create\s+proc(?:edure)?\s+(\w+)(.*?)\bas\b(.*)$", HOpt);
            if (m.Success)
            {
                lock (HDb.HProcs)
                    HDb.HProcs[m.Groups[1].Value] = (Regex.Matches(m.Groups[2].Value, @"@\w+").Select(p => p.Value).ToArray(), m.Groups[3].Value);
                w.Done(0, 0);
                return null;
            }
            m = Regex.Match(sSQL, @"^\s*exec(?:ute)?\s+(\w+)\s*(.*?)[\s;]*$", HOpt);
            if (m.Success)
            {
                (string[] HParams, string HBody) oProc;
                lock (HDb.HProcs)
                    if (!HDb.HProcs.TryGetValue(m.Groups[1].Value, out oProc)) return "Could not find stored procedure '" + m.Groups[1].Value + "'.";
                // Arguments bind by position and must be quoted strings or numbers. Named
                // arguments and variables, which SQL Server accepts, are not handled.
                var sArgs = Regex.Matches(m.Groups[2].Value, @"'(?:[^']|'')*'|[^,\s]+").Select(a => a.Value).ToArray();
                var oBound = new List<SqliteParameter>();
                for (int k = 0; k < sArgs.Length && k < oProc.HParams.Length; k++)
                {
                    string s = sArgs[k];
                    object o = s.StartsWith("'") ? s[1..^1].Replace("''", "'")
                             : long.TryParse(s, out long l) ? l : double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                    oBound.Add(new SqliteParameter(oProc.HParams[k], o));
                }
                sSQL = oProc.HBody;
                oParams = oBound;
            }
            try
            {
                using var oCmd = HConn.CreateCommand();
                oCmd.CommandText = Rewrite(sSQL);
                oCmd.Parameters.AddRange(oParams);
                using var oReader = oCmd.ExecuteReader();
                do
                {
                    if (oReader.FieldCount > 0) WriteResult(oReader, w);
                } while (oReader.NextResult());
                w.Done(oReader.RecordsAffected >= 0 ? 0x10 : 0, Math.Max(oReader.RecordsAffected, 0));
                return null;
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// T-SQL written for SQLite: TOP n, IDENTITY(1,1), (max), getdate() and isnull().
        /// </summary>
        static string Rewrite(string sSQL)
        {
            // These rewrites work on raw text, string literals included, and cover only the forms
            // listed. Any other T-SQL goes to SQLite unchanged.
            sSQL = Regex.Replace(sSQL, @"\b(?:big)?int\s+identity\s*\(\s*1\s*,\s*1\s*\)(?:\s+primary\s+key)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sSQL = Regex.Replace(sSQL, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
            // getdate() becomes a text value from SQLite, so clients get an nvarchar column
            // instead of SQL Server's datetime.
            sSQL = Regex.Replace(sSQL, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            sSQL = Regex.Replace(sSQL, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            return Regex.Replace(sSQL, @"\bselect\s+top\s+(\d+)\s([^;]*)", "select $2 LIMIT $1", RegexOptions.IgnoreCase);
        }
        #endregion

        #region 结果
        /// <summary>
        /// COLMETADATA, ROW and DONE for one result set; each column's type is taken from its
        /// values, and from its declared type where it holds none.
        /// </summary>
        static void WriteResult(SqliteDataReader r, ClsTdsWriter w)
        {
            int n = r.FieldCount;
            string[] sDecls = Enumerable.Range(0, n).Select(c => { try { return r.GetDataTypeName(c).ToUpperInvariant(); } catch (InvalidOperationException) { return ""; } }).ToArray();
            var oRows = new List<object[]>();
            while (r.Read())
            {
                var o = new object[n];
                r.GetValues(o);
                oRows.Add(o);
            }
            var cKinds = new char[n];   // i: bigint, f: float, s: nvarchar(4000), m: nvarchar(max), b: varbinary(max)
            for (int c = 0; c < n; c++)
            {
                var oValues = oRows.Select(o => o[c]).Where(v => v is not DBNull).ToList();
                string sDecl = oValues.Count > 0 ? "" : sDecls[c];
                // A column's type comes from its values, not its declaration. Every integer column
                // is sent as bigint and every real one as float, where SQL Server reports the
                // declared int, decimal or money type.
                cKinds[c] = oValues.Any(v => v is byte[]) || Regex.IsMatch(sDecl, "BIN|BLOB|IMAGE") ? 'b'
                          : oValues.Any(v => v is string) ? 's'
                          : oValues.Any(v => v is double) || Regex.IsMatch(sDecl, "REAL|FLOA|DOUB|DEC|NUM|MONEY") ? 'f'
                          : oValues.Count > 0 || sDecl.Contains("INT") ? 'i' : 's';
                if (cKinds[c] == 's' && oValues.Any(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Length > 4000)) cKinds[c] = 'm';
            }
            w.Byte(0x81); w.UShort(n);
            for (int c = 0; c < n; c++)
            {
                w.Int(0); w.UShort(0x0001);
                switch (cKinds[c])
                {
                    case 'i': w.Byte(0x26); w.Byte(8); break;
                    case 'f': w.Byte(0x6D); w.Byte(8); break;
                    case 's': w.Byte(0xE7); w.UShort(8000); w.Bytes(HCollation); break;
                    case 'm': w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(HCollation); break;
                    default: w.Byte(0xA5); w.UShort(0xFFFF); break;
                }
                w.BVarChar(r.GetName(c));
            }
            foreach (object[] o in oRows)
            {
                w.Byte(0xD1);
                for (int c = 0; c < n; c++)
                {
                    object v = o[c] is DBNull ? null : o[c];
                    switch (cKinds[c])
                    {
                        case 'i': if (v == null) w.Byte(0); else { w.Byte(8); w.Long(Convert.ToInt64(v)); } break;
                        case 'f': if (v == null) w.Byte(0); else { w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
                        case 's':
                            if (v == null) { w.UShort(0xFFFF); break; }
                            byte[] bText = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                            w.UShort(bText.Length); w.Bytes(bText);
                            break;
                        case 'm': w.Plp(v == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))); break;
                        default: w.Plp(v as byte[] ?? (v == null ? null : Encoding.UTF8.GetBytes(v.ToString()))); break;
                    }
                }
            }
            w.Done(0x11, oRows.Count, 0xC1);
        }
        #endregion
    }
}
