// Stand-in for a MongoDB server (for this program's tests and runs): update operators
// ($set, $inc, $push, positional "$" and "$[]" ...), replacements and upsert seeds.
using MongoDB.Bson;

namespace MongoServer;

static class U
{
    public static bool IsReplacement(BsonValue u) => u is BsonDocument d && !V.IsOpDoc(d);

    // Returns the updated copy of old; pos is the array index the filter matched ("$").
    public static BsonDocument Apply(BsonDocument old, BsonValue u, int pos, bool insert)
    {
        if (u is BsonArray pipeline) return Agg.Run(null, new List<BsonDocument> { old }, pipeline).Single();
        var d = (BsonDocument)old.DeepClone();
        foreach (var op in u.AsBsonDocument)
        {
            foreach (var f in op.Value.AsBsonDocument)
            {
                var parts = f.Name.Split('.');
                var arg = f.Value;
                switch (op.Name)
                {
                    case "$set": Walk(d, parts, 0, pos, true, (p, k) => Put(p, k, arg)); break;
                    case "$setOnInsert": if (insert) Walk(d, parts, 0, pos, true, (p, k) => Put(p, k, arg)); break;
                    case "$unset": Walk(d, parts, 0, pos, false, Del); break;
                    case "$currentDate": Walk(d, parts, 0, pos, true, (p, k) => Put(p, k, new BsonDateTime(DateTime.UtcNow))); break;
                    case "$inc":
                    case "$mul":
                        Walk(d, parts, 0, pos, true, (p, k) =>
                        {
                            var c = Get(p, k);
                            if (!V.IsNum(arg) || (c != null && !V.IsNum(c)))
                                throw new MongoErr(14, $"Cannot apply {op.Name} to a value of non-numeric type. {{_id: {d.GetValue("_id", BsonNull.Value)}}} has the field '{k}' of non-numeric type {V.TypeName(c ?? arg)}");
                            Put(p, k, op.Name == "$inc" ? (c == null ? arg : V.Arith(c, arg, '+')) : V.Arith(c ?? new BsonInt32(0), arg, '*'));
                        });
                        break;
                    case "$min":
                    case "$max":
                        Walk(d, parts, 0, pos, true, (p, k) =>
                        {
                            var c = Get(p, k);
                            if (c == null || V.Cmp(arg, c) * (op.Name == "$min" ? 1 : -1) < 0) Put(p, k, arg);
                        });
                        break;
                    case "$rename":
                        {
                            var v = V.Get(d, f.Name);
                            if (v == null) break;
                            Walk(d, parts, 0, -1, false, Del);
                            Walk(d, arg.AsString.Split('.'), 0, -1, true, (p, k) => Put(p, k, v));
                            break;
                        }
                    case "$push":
                    case "$addToSet":
                        Walk(d, parts, 0, pos, true, (p, k) =>
                        {
                            var a = ArrayAt(p, k, f.Name);
                            bool each = arg is BsonDocument ad && ad.Contains("$each");
                            var items = each ? arg["$each"].AsBsonArray : new BsonArray { arg };
                            if (op.Name == "$addToSet")
                            {
                                foreach (var x in items) if (!a.Any(y => V.Cmp(x, y) == 0)) a.Add(x);
                                return;
                            }
                            var ad2 = each ? arg.AsBsonDocument : new BsonDocument();
                            int at = a.Count;
                            if (ad2.Contains("$position")) { at = ad2["$position"].ToInt32(); at = at < 0 ? Math.Max(0, a.Count + at) : Math.Min(at, a.Count); }
                            for (int i = 0; i < items.Count; i++) a.Insert(at + i, items[i]);
                            if (ad2.Contains("$sort"))
                            {
                                var s = ad2["$sort"];
                                var sorted = s is BsonDocument sd
                                    ? Q.Sort(a.Select(x => x as BsonDocument ?? new BsonDocument()), sd).Cast<BsonValue>().ToList()
                                    : a.OrderBy(x => x, Comparer<BsonValue>.Create((x, y) => V.Cmp(x, y) * (s.ToInt32() < 0 ? -1 : 1))).ToList();
                                a.Clear(); a.AddRange(sorted);
                            }
                            if (ad2.Contains("$slice"))
                            {
                                int n = ad2["$slice"].ToInt32();
                                var kept = n >= 0 ? a.Take(n).ToList() : a.Skip(Math.Max(0, a.Count + n)).ToList();
                                a.Clear(); a.AddRange(kept);
                            }
                        });
                        break;
                    case "$pop":
                        Walk(d, parts, 0, pos, false, (p, k) =>
                        {
                            if (Get(p, k) == null) return;
                            var a = ArrayAt(p, k, f.Name);
                            if (a.Count > 0) a.RemoveAt(arg.ToInt32() < 0 ? 0 : a.Count - 1);
                        });
                        break;
                    case "$pull":
                    case "$pullAll":
                        Walk(d, parts, 0, pos, false, (p, k) =>
                        {
                            if (Get(p, k) == null) return;
                            var a = ArrayAt(p, k, f.Name);
                            var kept = a.Where(x => op.Name == "$pull" ? !Q.ValueMatches(x, arg) : !arg.AsBsonArray.Any(y => V.Cmp(x, y) == 0)).ToList();
                            a.Clear(); a.AddRange(kept);
                        });
                        break;
                    default: throw new MongoErr(9, $"Unknown modifier: {op.Name}. Expected a valid update modifier or pipeline-style update specified as an array");
                }
            }
        }
        return d;
    }

    static BsonArray ArrayAt(BsonValue p, string k, string path)
    {
        var c = Get(p, k);
        if (c == null) { c = new BsonArray(); Put(p, k, c); }
        if (c is not BsonArray a) throw new MongoErr(2, $"The field '{path}' must be an array but is of type {V.TypeName(c)}");
        return a;
    }

    static BsonValue Get(BsonValue p, string k) =>
        p is BsonDocument d ? (d.TryGetValue(k, out var v) ? v : null)
        : p is BsonArray a && int.TryParse(k, out int i) && i < a.Count ? a[i] : null;

    static void Put(BsonValue p, string k, BsonValue v)
    {
        if (p is BsonDocument d) { d[k] = v; return; }
        var a = (BsonArray)p;
        int i = int.Parse(k);
        while (a.Count <= i) a.Add(BsonNull.Value);
        a[i] = v;
    }

    static void Del(BsonValue p, string k)
    {
        if (p is BsonDocument d) d.Remove(k);
        else if (p is BsonArray a && int.TryParse(k, out int i) && i < a.Count) a[i] = BsonNull.Value;
    }

    // Walks a dotted update path, creating documents when create is set, and calls leaf(parent, key).
    static void Walk(BsonValue cur, string[] p, int i, int pos, bool create, Action<BsonValue, string> leaf)
    {
        var k = p[i];
        bool last = i == p.Length - 1;
        if (k == "$")
        {
            if (pos < 0) throw new MongoErr(2, "The positional operator did not find the match needed from the query.");
            k = pos.ToString();
        }
        if (k == "$[]")
        {
            if (cur is not BsonArray all)
            {
                if (!create) return;
                throw new MongoErr(2, $"The path '{string.Join('.', p.Take(i))}' must exist in the document in order to apply array updates.");
            }
            for (int j = 0; j < all.Count; j++)
                if (last) leaf(all, j.ToString()); else Walk(all[j], p, i + 1, pos, create, leaf);
            return;
        }
        if (cur is BsonArray && !int.TryParse(k, out _))
        {
            if (!create) return;
            throw new MongoErr(28, $"Cannot create field '{k}' in element {{{p[Math.Max(0, i - 1)]}: {cur}}}");
        }
        if (last) { leaf(cur, k); return; }
        var child = Get(cur, k);
        if (child == null)
        {
            if (!create) return;
            child = new BsonDocument();
            Put(cur, k, child);
        }
        if (child is not BsonDocument && child is not BsonArray)
        {
            if (!create) return;
            throw new MongoErr(28, $"Cannot create field '{p[i + 1]}' in element {{{k}: {child}}}");
        }
        Walk(child, p, i + 1, pos, create, leaf);
    }

    // The document an upsert starts from: the filter's equality conditions.
    public static BsonDocument Seed(BsonDocument q)
    {
        var d = new BsonDocument();
        void Add(BsonDocument f)
        {
            foreach (var e in f)
            {
                if (e.Name == "$and") { foreach (var x in e.Value.AsBsonArray) Add(x.AsBsonDocument); continue; }
                if (e.Name.StartsWith('$')) continue;
                BsonValue v = e.Value;
                if (V.IsOpDoc(v))
                {
                    var od = v.AsBsonDocument;
                    if (od.Contains("$eq")) v = od["$eq"];
                    else if (od.Contains("$in") && od["$in"].AsBsonArray.Count == 1) v = od["$in"][0];
                    else continue;
                }
                Walk(d, e.Name.Split('.'), 0, -1, true, (p, k) => Put(p, k, v));
            }
        }
        Add(q);
        return d;
    }

    // Puts _id first (adding a new ObjectId if there is none), as the server stores it.
    public static BsonDocument IdFirst(BsonDocument d, BsonValue id = null)
    {
        if (d.ElementCount > 0 && d.GetElement(0).Name == "_id") return d;
        var r = new BsonDocument("_id", d.GetValue("_id", null) ?? id ?? ObjectId.GenerateNewId());
        foreach (var e in d) if (e.Name != "_id") r.Add(e);
        return r;
    }
}
