// Stand-in for a MongoDB server (for this program's tests and runs): the in-memory store, cursors
// and the database commands (hello, find, insert, update, delete, aggregate, indexes, ...).
using MongoDB.Bson;

namespace MongoServer;

class Coll
{
    public List<BsonDocument> Docs = new();
    public List<BsonDocument> Indexes = new() { new BsonDocument { { "v", 2 }, { "key", new BsonDocument("_id", 1) }, { "name", "_id_" } } };
}

class Cursor { public string Ns; public List<BsonDocument> Docs; public int Pos; }

static class Store
{
    /// <summary>
    /// One lock, taken by the caller around each command, runs every command on every database one
    /// at a time in this stub, whereas a MongoDB server runs operations from different connections
    /// concurrently.
    /// </summary>
    public static readonly object Lock = new();
    public static readonly Dictionary<string, Dictionary<string, Coll>> Dbs = new();
    /// <summary>
    /// Cursors stay here until they are exhausted or killed, unlike a MongoDB server, which also
    /// closes idle cursors after a timeout (ten minutes by default).
    /// </summary>
    public static readonly Dictionary<long, Cursor> Cursors = new();
    static long nextCursor = 1000;
    static readonly DateTime Started = DateTime.UtcNow;
    const int MaxBatchBytes = 15 * 1024 * 1024;

    public static Coll Get(string db, string name, bool create)
    {
        if (!Dbs.TryGetValue(db, out var cs))
        {
            if (!create) return null;
            Dbs[db] = cs = new();
        }
        if (!cs.TryGetValue(name, out var c) && create) cs[name] = c = new Coll();
        return c;
    }

    public static List<BsonDocument> Docs(string db, string name) => Get(db, name, false)?.Docs ?? new List<BsonDocument>();

    static BsonDocument Ok(BsonDocument d = null) { d ??= new BsonDocument(); d["ok"] = 1.0; return d; }

    public static BsonDocument Error(int code, string msg) => new()
    {
        { "ok", 0.0 }, { "errmsg", msg }, { "code", code },
        { "codeName", code switch { 1 => "InternalError", 2 => "BadValue", 9 => "FailedToParse", 11000 => "DuplicateKey", 14 => "TypeMismatch", 26 => "NamespaceNotFound", 28 => "PathNotViable", 43 => "CursorNotFound", 48 => "NamespaceExists", 59 => "CommandNotFound", 66 => "ImmutableField", 85 => "IndexOptionsConflict", 86 => "IndexKeySpecsConflict", 241 => "ConversionFailure", _ => "Location" + code } }
    };

    public static BsonDocument Run(BsonDocument cmd, string db, int conn)
    {
        var name = cmd.GetElement(0).Name;
        try
        {
            switch (name)
            {
                case "hello": case "isMaster": case "ismaster":
                    return Ok(new BsonDocument
                    {
                        { "helloOk", true }, { "ismaster", true }, { "isWritablePrimary", true },
                        { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
                        { "localTime", DateTime.UtcNow }, { "minWireVersion", 0 }, { "maxWireVersion", 13 }, { "readOnly", false }, { "connectionId", conn }
                    });
                case "buildInfo": case "buildinfo":
                    // The version fields are fixed in this stub, whereas a MongoDB server reports
                    // its own build.
                    return Ok(new BsonDocument { { "version", "6.0.0" }, { "versionArray", new BsonArray { 6, 0, 0, 0 } }, { "maxBsonObjectSize", 16 * 1024 * 1024 } });
                case "serverStatus":
                    return Ok(new BsonDocument { { "host", Environment.MachineName }, { "version", "6.0.0" }, { "process", "mongod" }, { "uptime", (DateTime.UtcNow - Started).TotalSeconds }, { "localTime", DateTime.UtcNow } });
                case "ping": case "endSessions": return Ok();
                case "getLastError": return Ok(new BsonDocument { { "connectionId", conn }, { "n", 0 }, { "err", BsonNull.Value } });
                case "listDatabases":
                    // sizeOnDisk and totalSize are always 0 in this stub, whereas a MongoDB server
                    // reports the space the data actually takes.
                    return Ok(new BsonDocument { { "databases", new BsonArray(Dbs.Keys.Select(k => new BsonDocument { { "name", k }, { "sizeOnDisk", 0L }, { "empty", Dbs[k].Count == 0 } })) }, { "totalSize", 0L } });
                case "listCollections":
                    {
                        var list = Dbs.TryGetValue(db, out var cs) ? cs.Keys.Select(k => new BsonDocument { { "name", k }, { "type", "collection" }, { "options", new BsonDocument() }, { "info", new BsonDocument("readOnly", false) } }) : Enumerable.Empty<BsonDocument>();
                        var filter = cmd.GetValue("filter", null) as BsonDocument;
                        return CursorReply(db + ".$cmd.listCollections", list.Where(d => Q.Match(d, filter)).ToList(), -1);
                    }
                case "listIndexes":
                    {
                        var c = Get(db, cmd[0].AsString, false) ?? throw new MongoErr(26, "ns does not exist: " + db + "." + cmd[0].AsString);
                        return CursorReply(db + "." + cmd[0].AsString, c.Indexes.ToList(), -1);
                    }
                case "create":
                    if (Get(db, cmd[0].AsString, false) != null) throw new MongoErr(48, "Collection " + db + "." + cmd[0].AsString + " already exists.");
                    Get(db, cmd[0].AsString, true);
                    return Ok();
                case "drop":
                    {
                        var c = Get(db, cmd[0].AsString, false);
                        if (c == null) return Error(26, "ns not found");
                        Dbs[db].Remove(cmd[0].AsString);
                        return Ok(new BsonDocument { { "nIndexesWas", c.Indexes.Count }, { "ns", db + "." + cmd[0].AsString } });
                    }
                case "dropDatabase":
                    Dbs.Remove(db);
                    return Ok(new BsonDocument("dropped", db));
                case "createIndexes": return CreateIndexes(db, cmd);
                case "dropIndexes":
                    {
                        var c = Get(db, cmd[0].AsString, false) ?? throw new MongoErr(26, "ns not found " + db + "." + cmd[0].AsString);
                        var which = cmd.GetValue("index", "*");
                        int before = c.Indexes.Count;
                        c.Indexes.RemoveAll(ix => ix["name"] != "_id_" && (which == "*" || (which.IsString ? ix["name"] == which : V.Cmp(ix["key"], which) == 0)));
                        return Ok(new BsonDocument("nIndexesWas", before));
                    }
                case "insert": return Insert(db, cmd);
                case "update": return Update(db, cmd);
                case "delete": return Delete(db, cmd);
                case "findAndModify": case "findandmodify": return FindAndModify(db, cmd);
                case "find":
                    {
                        var docs = Docs(db, cmd[0].AsString).Where(d => Q.Match(d, cmd.GetValue("filter", null) as BsonDocument)).ToList();
                        if (cmd.GetValue("sort", null) is BsonDocument sort && sort.ElementCount > 0) docs = Q.Sort(docs, sort);
                        long skip = cmd.GetValue("skip", 0).ToInt64(), limit = cmd.GetValue("limit", 0).ToInt64();
                        IEnumerable<BsonDocument> r = docs.Skip((int)skip);
                        if (limit != 0) r = r.Take((int)Math.Abs(limit));
                        if (cmd.GetValue("projection", null) is BsonDocument proj && proj.ElementCount > 0) r = r.Select(d => Agg.Project(d, proj));
                        bool single = limit < 0 || cmd.GetValue("singleBatch", false).ToBoolean();
                        return CursorReply(db + "." + cmd[0].AsString, r.ToList(), cmd.GetValue("batchSize", 101).ToInt32(), single);
                    }
                case "aggregate":
                    {
                        var res = Agg.Run(db, Docs(db, cmd[0].AsString), cmd["pipeline"].AsBsonArray);
                        var batch = cmd.GetValue("cursor", new BsonDocument()).AsBsonDocument.GetValue("batchSize", 101).ToInt32();
                        return CursorReply(db + "." + cmd[0].AsString, res, batch);
                    }
                case "getMore":
                    {
                        long id = cmd[0].ToInt64();
                        // The collection named in getMore is ignored here, so any live cursor id
                        // is served; a MongoDB server rejects a getMore whose collection differs
                        // from the cursor's namespace.
                        if (!Cursors.TryGetValue(id, out var cur)) throw new MongoErr(43, $"cursor id {id} not found");
                        var batch = Take(cur.Docs, ref cur.Pos, cmd.GetValue("batchSize", -1).ToInt32());
                        if (cur.Pos >= cur.Docs.Count) { Cursors.Remove(id); id = 0; }
                        return Ok(new BsonDocument("cursor", new BsonDocument { { "nextBatch", batch }, { "id", id }, { "ns", cur.Ns } }));
                    }
                case "killCursors":
                    {
                        var ids = cmd["cursors"].AsBsonArray;
                        // Every listed id is reported as killed, even one that never existed,
                        // unlike a MongoDB server, which puts unknown ids under cursorsNotFound.
                        foreach (var id in ids) Cursors.Remove(id.ToInt64());
                        return Ok(new BsonDocument { { "cursorsKilled", ids }, { "cursorsNotFound", new BsonArray() }, { "cursorsAlive", new BsonArray() }, { "cursorsUnknown", new BsonArray() } });
                    }
                case "count":
                    {
                        var n = Docs(db, cmd[0].AsString).Count(d => Q.Match(d, cmd.GetValue("query", null) as BsonDocument));
                        n = Math.Max(0, n - cmd.GetValue("skip", 0).ToInt32());
                        int lim = Math.Abs(cmd.GetValue("limit", 0).ToInt32());
                        return Ok(new BsonDocument("n", lim > 0 ? Math.Min(n, lim) : n));
                    }
                case "distinct":
                    {
                        var seen = new HashSet<BsonValue>(VC.I);
                        var values = new BsonArray();
                        foreach (var d in Docs(db, cmd[0].AsString).Where(d => Q.Match(d, cmd.GetValue("query", null) as BsonDocument)))
                            foreach (var (v, _) in Q.Values(d, cmd["key"].AsString))
                                foreach (var x in v is BsonArray a ? a.ToList() : new List<BsonValue> { v })
                                    if (x != null && seen.Add(x)) values.Add(x);
                        return Ok(new BsonDocument("values", values));
                    }
                default:
                    return Error(59, $"no such command: '{name}'");
            }
        }
        catch (MongoErr e) { return Error(e.Code, e.Message); }
        catch (Exception e) { return Error(1, e.GetType().Name + ": " + e.Message); }
    }

    // Up to n documents (n < 0: no count limit) and at most ~15 MB from docs, starting at pos.
    static BsonArray Take(List<BsonDocument> docs, ref int pos, int n)
    {
        var r = new BsonArray();
        long bytes = 0;
        while (pos < docs.Count && (n < 0 || r.Count < n))
        {
            bytes += Size(docs[pos]);
            if (r.Count > 0 && bytes > MaxBatchBytes) break;
            r.Add(docs[pos++]);
        }
        return r;
    }

    // Encoded BSON size of a value (for documents and arrays, including their header and names).
    static long Size(BsonValue v)
    {
        static int Str(string s) => System.Text.Encoding.UTF8.GetByteCount(s);
        switch (v)
        {
            case BsonDocument d: { long n = 5; foreach (var e in d) n += 2 + Str(e.Name) + Size(e.Value); return n; }
            case BsonArray a: { long n = 5; for (int i = 0; i < a.Count; i++) n += 2 + (i < 10 ? 1 : (int)Math.Log10(i) + 1) + Size(a[i]); return n; }
            case BsonString s: return 5 + Str(s.Value);
            case BsonBinaryData b: return 5 + b.Bytes.Length;
            case BsonRegularExpression r: return 2 + Str(r.Pattern) + Str(r.Options);
            default: return v.BsonType switch { BsonType.Int32 => 4, BsonType.Boolean => 1, BsonType.ObjectId => 12, BsonType.Decimal128 => 16, BsonType.Null or BsonType.Undefined or BsonType.MinKey or BsonType.MaxKey => 0, _ => 8 };
        }
    }

    static BsonDocument CursorReply(string ns, List<BsonDocument> docs, int batch, bool single = false)
    {
        int pos = 0;
        var first = Take(docs, ref pos, single ? -1 : batch);
        long id = 0;
        if (!single && pos < docs.Count) Cursors[id = ++nextCursor] = new Cursor { Ns = ns, Docs = docs, Pos = pos };
        return Ok(new BsonDocument("cursor", new BsonDocument { { "firstBatch", first }, { "id", id }, { "ns", ns } }));
    }

    // ---- indexes ----

    static IEnumerable<BsonValue> Keys(BsonDocument d, BsonDocument key)
    {
        if (key.ElementCount == 1)
        {
            var v = V.Get(d, key.GetElement(0).Name) ?? BsonNull.Value;
            return v is BsonArray a && a.Count > 0 ? a.Distinct(VC.I) : new[] { v };
        }
        return new[] { new BsonArray(key.Select(k => V.Get(d, k.Name) ?? BsonNull.Value)) };
    }

    static IEnumerable<BsonDocument> Unique(Coll c) => c.Indexes.Where(ix => ix["name"] == "_id_" || ix.GetValue("unique", false).ToBoolean());

    static MongoErr Dup(string ns, BsonDocument ix, BsonValue k) =>
        new(11000, $"E11000 duplicate key error collection: {ns} index: {ix["name"]} dup key: {{ {string.Join(", ", ix["key"].AsBsonDocument.Names)}: {k.ToJson()} }}");

    // Checks doc's unique keys against the collection's other documents (skip = its own position).
    static void CheckUnique(string ns, Coll c, BsonDocument doc, int skip, BsonDocument old = null)
    {
        foreach (var ix in Unique(c))
        {
            var key = ix["key"].AsBsonDocument;
            var ks = Keys(doc, key).ToList();
            if (old != null && ks.SequenceEqual(Keys(old, key), VC.I)) continue;
            for (int i = 0; i < c.Docs.Count; i++)
                if (i != skip)
                    foreach (var k in Keys(c.Docs[i], key))
                        if (ks.Contains(k, VC.I)) throw Dup(ns, ix, k);
        }
    }

    static BsonDocument CreateIndexes(string db, BsonDocument cmd)
    {
        string cn = cmd[0].AsString, ns = db + "." + cn;
        bool created = Get(db, cn, false) == null;
        var c = Get(db, cn, true);
        int before = c.Indexes.Count;
        foreach (BsonDocument spec in cmd["indexes"].AsBsonArray)
        {
            var key = spec["key"].AsBsonDocument;
            // Only key, name and unique are read from an index spec in this stub; options such as
            // sparse, partialFilterExpression or expireAfterSeconds are ignored, where a MongoDB
            // server applies them.
            var name = spec.GetValue("name", string.Join("_", key.Select(k => k.Name + "_" + k.Value))).AsString;
            bool unique = spec.GetValue("unique", false).ToBoolean();
            var same = c.Indexes.FirstOrDefault(ix => ix["name"] == name || V.Cmp(ix["key"], key) == 0);
            if (same != null)
            {
                if (same["name"] != name) throw new MongoErr(85, $"Index already exists with a different name: {same["name"]}");
                if (V.Cmp(same["key"], key) != 0) throw new MongoErr(86, $"An existing index has the same name as the requested index but different keys. Requested index: {spec}, existing index: {same}");
                if (same.GetValue("unique", false).ToBoolean() != unique) throw new MongoErr(85, $"An existing index has the same name as the requested index. Requested index: {spec}, existing index: {same}");
                continue;
            }
            if (unique)
            {
                var seen = new HashSet<BsonValue>(VC.I);
                foreach (var d in c.Docs)
                    foreach (var k in Keys(d, key))
                        if (!seen.Add(k)) throw Dup(ns, new BsonDocument { { "name", name }, { "key", key } }, k);
            }
            var ixDoc = new BsonDocument { { "v", 2 }, { "key", key }, { "name", name } };
            if (unique) ixDoc["unique"] = true;
            c.Indexes.Add(ixDoc);
        }
        return Ok(new BsonDocument { { "numIndexesBefore", before }, { "numIndexesAfter", c.Indexes.Count }, { "createdCollectionAutomatically", created } });
    }

    // ---- writes ----

    static BsonDocument WriteReply(int n, BsonArray errs, int? nModified = null, BsonArray upserted = null)
    {
        var r = new BsonDocument("n", n);
        if (nModified != null) r["nModified"] = nModified.Value;
        if (upserted != null && upserted.Count > 0) r["upserted"] = upserted;
        if (errs.Count > 0) r["writeErrors"] = errs;
        return Ok(r);
    }

    static BsonDocument WriteErr(int index, MongoErr e) => new() { { "index", index }, { "code", e.Code }, { "errmsg", e.Message } };

    static BsonDocument Insert(string db, BsonDocument cmd)
    {
        string cn = cmd[0].AsString, ns = db + "." + cn;
        var c = Get(db, cn, true);
        bool ordered = cmd.GetValue("ordered", true).ToBoolean();
        var sets = Unique(c).Select(ix => (ix, key: ix["key"].AsBsonDocument, seen: new HashSet<BsonValue>(c.Docs.SelectMany(d => Keys(d, ix["key"].AsBsonDocument)), VC.I))).ToList();
        int n = 0, i = 0;
        var errs = new BsonArray();
        foreach (BsonDocument d0 in cmd["documents"].AsBsonArray)
        {
            try
            {
                var doc = U.IdFirst(d0);
                foreach (var s in sets)
                    foreach (var k in Keys(doc, s.key))
                        if (s.seen.Contains(k)) throw Dup(ns, s.ix, k);
                foreach (var s in sets) foreach (var k in Keys(doc, s.key)) s.seen.Add(k);
                c.Docs.Add(doc);
                n++;
            }
            catch (MongoErr e)
            {
                errs.Add(WriteErr(i, e));
                if (ordered) break;
            }
            i++;
        }
        return WriteReply(n, errs);
    }

    static BsonDocument Replacement(BsonDocument old, BsonDocument u)
    {
        if (u.Contains("_id") && old != null && V.Cmp(u["_id"], old["_id"]) != 0)
            throw new MongoErr(66, $"After applying the update, the (immutable) field '_id' was found to have been altered to _id: {u["_id"]}");
        return U.IdFirst(u, old?["_id"]);
    }

    // Applies one update statement's change to a matched document; returns true if it changed.
    static bool UpdateDoc(string ns, Coll c, int i, BsonValue u, int pos)
    {
        var old = c.Docs[i];
        var nd = U.IsReplacement(u) ? Replacement(old, u.AsBsonDocument) : U.Apply(old, u, pos, false);
        if (V.Cmp(nd.GetValue("_id", null), old["_id"]) != 0)
            throw new MongoErr(66, "Performing an update on the path '_id' would modify the immutable field '_id'");
        nd = U.IdFirst(nd);
        if (nd.ToBson().AsSpan().SequenceEqual(old.ToBson())) return false;
        CheckUnique(ns, c, nd, i, old);
        c.Docs[i] = nd;
        return true;
    }

    static BsonDocument Upsert(string db, string cn, BsonDocument q, BsonValue u)
    {
        var seed = U.Seed(q);
        var nd = U.IsReplacement(u) ? Replacement(null, u.AsBsonDocument) : U.Apply(seed, u, -1, true);
        nd = U.IdFirst(nd, seed.GetValue("_id", null));
        var c = Get(db, cn, true);
        CheckUnique(db + "." + cn, c, nd, -1);
        c.Docs.Add(nd);
        return nd;
    }

    static BsonDocument Update(string db, BsonDocument cmd)
    {
        string cn = cmd[0].AsString, ns = db + "." + cn;
        bool ordered = cmd.GetValue("ordered", true).ToBoolean();
        int n = 0, nModified = 0, i = 0;
        var errs = new BsonArray();
        var upserted = new BsonArray();
        foreach (BsonDocument st in cmd["updates"].AsBsonArray)
        {
            try
            {
                var q = st["q"].AsBsonDocument;
                var u = st["u"];
                bool multi = st.GetValue("multi", false).ToBoolean();
                if (multi && U.IsReplacement(u)) throw new MongoErr(9, "multi update is not supported for replacement-style update");
                var c = Get(db, cn, false);
                int matched = 0;
                for (int j = 0; c != null && j < c.Docs.Count; j++)
                {
                    var ctx = new Q.Ctx();
                    if (!Q.Match(c.Docs[j], q, ctx)) continue;
                    matched++;
                    if (UpdateDoc(ns, c, j, u, ctx.Pos)) nModified++;
                    if (!multi) break;
                }
                n += matched;
                if (matched == 0 && st.GetValue("upsert", false).ToBoolean())
                {
                    var nd = Upsert(db, cn, q, u);
                    upserted.Add(new BsonDocument { { "index", i }, { "_id", nd["_id"] } });
                    n++;
                }
            }
            catch (MongoErr e)
            {
                errs.Add(WriteErr(i, e));
                if (ordered) break;
            }
            i++;
        }
        return WriteReply(n, errs, nModified, upserted);
    }

    static BsonDocument Delete(string db, BsonDocument cmd)
    {
        var c = Get(db, cmd[0].AsString, false);
        int n = 0;
        foreach (BsonDocument st in cmd["deletes"].AsBsonArray)
        {
            if (c == null) continue;
            var q = st["q"].AsBsonDocument;
            if (st.GetValue("limit", 0).ToInt32() == 1)
            {
                int j = c.Docs.FindIndex(d => Q.Match(d, q));
                if (j >= 0) { c.Docs.RemoveAt(j); n++; }
            }
            else n += c.Docs.RemoveAll(d => Q.Match(d, q));
        }
        return WriteReply(n, new BsonArray());
    }

    static BsonDocument FindAndModify(string db, BsonDocument cmd)
    {
        string cn = cmd[0].AsString, ns = db + "." + cn;
        var q = cmd.GetValue("query", new BsonDocument()).AsBsonDocument;
        var c = Get(db, cn, false);
        var matches = c == null ? new List<BsonDocument>() : c.Docs.Where(d => Q.Match(d, q)).ToList();
        if (cmd.GetValue("sort", null) is BsonDocument sort && sort.ElementCount > 0) matches = Q.Sort(matches, sort);
        var target = matches.FirstOrDefault();
        bool returnNew = cmd.GetValue("new", false).ToBoolean();
        BsonValue value = BsonNull.Value;
        var last = new BsonDocument();
        if (cmd.GetValue("remove", false).ToBoolean())
        {
            if (target != null) { c.Docs.Remove(target); value = target; }
            last["n"] = target != null ? 1 : 0;
        }
        else if (target != null)
        {
            int j = c.Docs.IndexOf(target);
            var ctx = new Q.Ctx();
            Q.Match(target, q, ctx);
            UpdateDoc(ns, c, j, cmd["update"], ctx.Pos);
            value = returnNew ? c.Docs[j] : target;
            last.Add("n", 1).Add("updatedExisting", true);
        }
        else if (cmd.GetValue("upsert", false).ToBoolean())
        {
            var nd = Upsert(db, cn, q, cmd["update"]);
            if (returnNew) value = nd;
            last.Add("n", 1).Add("updatedExisting", false).Add("upserted", nd["_id"]);
        }
        else last.Add("n", 0).Add("updatedExisting", false);
        if (value is BsonDocument vd && cmd.GetValue("fields", null) is BsonDocument f && f.ElementCount > 0) value = Agg.Project(vd, f);
        return Ok(new BsonDocument { { "lastErrorObject", last }, { "value", value } });
    }
}
