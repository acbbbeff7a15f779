// Stand-in for a MongoDB server (for this program's tests and runs): listens on 127.0.0.1
// (port 27017 or the first argument), speaks the wire protocol (OP_QUERY handshake, OP_MSG) and
// keeps every database in memory. MONGO_STUB_LOG=1 logs each command and reply to stderr.
using System.Net;
using System.Net.Sockets;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace MongoServer;

static class Program
{
    static readonly bool Log = Environment.GetEnvironmentVariable("MONGO_STUB_LOG") == "1";
    static readonly BsonBinaryWriterSettings Big = new() { MaxDocumentSize = int.MaxValue };
    static int nextConn, nextReq;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 27017;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.Error.WriteLine($"MongoDB stand-in listening on 127.0.0.1:{port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            int id = Interlocked.Increment(ref nextConn);
            new Thread(() => Serve(client, id)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client, int conn)
    {
        using var _ = client;
        client.NoDelay = true;
        var s = client.GetStream();
        var hdr = new byte[16];
        try
        {
            while (ReadFull(s, hdr))
            {
                int len = BitConverter.ToInt32(hdr, 0), reqId = BitConverter.ToInt32(hdr, 4), op = BitConverter.ToInt32(hdr, 12);
                var body = new byte[len - 16];
                if (!ReadFull(s, body)) return;
                var reply = Handle(op, body, reqId, conn);
                if (reply != null) s.Write(reply);
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine($"[conn {conn}] {e}"); }
    }

    static bool ReadFull(Stream s, byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = s.Read(buf, got, buf.Length - got);
            if (n == 0) return false;
            got += n;
        }
        return true;
    }

    static string CString(byte[] b, ref int p)
    {
        int start = p;
        while (b[p] != 0) p++;
        return System.Text.Encoding.UTF8.GetString(b, start, p++ - start);
    }

    static BsonDocument ReadDoc(byte[] b, ref int p)
    {
        int len = BitConverter.ToInt32(b, p);
        var d = BsonSerializer.Deserialize<BsonDocument>(new MemoryStream(b, p, len));
        p += len;
        return d;
    }

    static byte[] Handle(int op, byte[] b, int reqId, int conn)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        if (op == 2004) // OP_QUERY: only the handshake uses it
        {
            int p = 4;
            string ns = CString(b, ref p);
            p += 8;
            var q = ReadDoc(b, ref p);
            if (q.GetValue("$query", null) is BsonDocument inner) q = inner;
            var doc = Exec(q, ns.Split('.')[0], conn);
            w.Write(16 + 20 + doc.Length); w.Write(Interlocked.Increment(ref nextReq)); w.Write(reqId); w.Write(1);
            w.Write(0); w.Write(0L); w.Write(0); w.Write(1); w.Write(doc);
            return ms.ToArray();
        }
        if (op == 2013) // OP_MSG
        {
            uint flags = BitConverter.ToUInt32(b, 0);
            // When the checksum flag is set, the trailing four bytes are only skipped here and
            // never checked, whereas a MongoDB server verifies that CRC-32C checksum.
            int end = b.Length - ((flags & 1) != 0 ? 4 : 0), p = 4;
            BsonDocument body = null;
            var seqs = new List<(string, BsonArray)>();
            while (p < end)
            {
                if (b[p++] == 0) { body = ReadDoc(b, ref p); continue; }
                int start = p, size = BitConverter.ToInt32(b, p);
                p += 4;
                string id = CString(b, ref p);
                var arr = new BsonArray();
                while (p < start + size) arr.Add(ReadDoc(b, ref p));
                seqs.Add((id, arr));
            }
            foreach (var (id, arr) in seqs) body[id] = arr;
            var doc = Exec(body, body.GetValue("$db", "admin").AsString, conn);
            if ((flags & 2) != 0) return null; // moreToCome: no reply
            w.Write(16 + 5 + doc.Length); w.Write(Interlocked.Increment(ref nextReq)); w.Write(reqId); w.Write(2013);
            w.Write(0); w.Write((byte)0); w.Write(doc);
            return ms.ToArray();
        }
        Console.Error.WriteLine($"[conn {conn}] unsupported opcode {op}");
        return null;
    }

    // Runs a command under the global lock and serializes the reply there (it may share stored documents).
    static byte[] Exec(BsonDocument cmd, string db, int conn)
    {
        lock (Store.Lock)
        {
            var t = System.Diagnostics.Stopwatch.StartNew();
            var reply = Store.Run(cmd, db, conn);
            var bytes = reply.ToBson(writerSettings: Big);
            if (Log) Console.Error.WriteLine($"[conn {conn}] {db} {Short(cmd)}\n    -> ({t.ElapsedMilliseconds} ms, {bytes.Length} bytes) {Short(reply)}");
            return bytes;
        }
    }

    // Log form of a document: long arrays cut to their first two items, then cut to 600 characters.
    static string Short(BsonDocument d)
    {
        static BsonValue Cut(BsonValue v) => v switch
        {
            BsonArray a => new BsonArray(a.Take(2).Select(Cut)).AddRange(a.Count > 2 ? new BsonValue[] { $"...{a.Count} items" } : Array.Empty<BsonValue>()),
            BsonDocument x => new BsonDocument(x.Select(e => new BsonElement(e.Name, Cut(e.Value)))),
            _ => v
        };
        string s;
        try { s = Cut(d).ToJson(); } catch (Exception e) { s = "(" + e.Message + ")"; }
        return s.Length > 600 ? s.Substring(0, 600) + "..." : s;
    }
}
