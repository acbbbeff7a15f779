// Stand-in for a MongoDB server (for this program's tests and runs): aggregation pipeline stages,
// $group accumulators and the expression language (missing values are C# null).
using System.Globalization;
using System.Text;
using MongoDB.Bson;

namespace MongoServer;

using Vars = Dictionary<string, BsonValue>;

static class Agg
{
    public static Vars Root(BsonDocument d) => new() { ["ROOT"] = d, ["CURRENT"] = d };

    public static List<BsonDocument> Run(string db, List<BsonDocument> input, BsonArray pipeline)
    {
        var cur = input;
        foreach (var stage in pipeline)
        {
            var st = stage.AsBsonDocument;
            // Only the first field of a stage document is read and any further fields are ignored,
            // whereas MongoDB rejects a stage object that does not have exactly one field.
            var name = st.GetElement(0).Name;
            var a = st[0];
            // In this switch a zero or negative $limit yields no documents and a negative $skip
            // skips none, whereas MongoDB rejects both with an error.
            cur = name switch
            {
                "$match" => cur.Where(d => Q.Match(d, a.AsBsonDocument)).ToList(),
                "$project" => cur.Select(d => Project(d, a.AsBsonDocument)).ToList(),
                "$addFields" or "$set" => cur.Select(d => AddFields(d, Expand(a.AsBsonDocument), Root(d))).ToList(),
                "$unset" => cur.Select(d => Project(d, new BsonDocument((a is BsonArray ua ? ua : new BsonArray { a }).Select(x => new BsonElement(x.AsString, 0))))).ToList(),
                "$group" => Group(cur, a.AsBsonDocument),
                "$unwind" => Unwind(cur, a),
                "$sort" => Q.Sort(cur, a.AsBsonDocument),
                "$skip" => cur.Skip((int)Math.Min(int.MaxValue, a.ToInt64())).ToList(),
                "$limit" => cur.Take((int)Math.Min(int.MaxValue, a.ToInt64())).ToList(),
                "$count" => cur.Count == 0 ? new List<BsonDocument>() : new List<BsonDocument> { new BsonDocument(a.AsString, cur.Count) },
                "$lookup" => Lookup(db, cur, a.AsBsonDocument),
                "$replaceRoot" => cur.Select(d => NewRoot(a["newRoot"], d)).ToList(),
                "$replaceWith" => cur.Select(d => NewRoot(a, d)).ToList(),
                "$sortByCount" => Q.Sort(Group(cur, new BsonDocument { { "_id", a }, { "count", new BsonDocument("$sum", 1) } }), new BsonDocument("count", -1)),
                "$facet" => new List<BsonDocument> { new BsonDocument(a.AsBsonDocument.Select(f => new BsonElement(f.Name, new BsonArray(Run(db, cur, f.Value.AsBsonArray))))) },
                _ => throw new MongoErr(40324, $"Unrecognized pipeline stage name: '{name}'")
            };
        }
        return cur;
    }

    static BsonDocument NewRoot(BsonValue e, BsonDocument d) =>
        Eval(e, Root(d)) as BsonDocument ?? throw new MongoErr(40228, "'newRoot' expression must evaluate to an object");

    // Projection spec as a tree: dotted names become nested documents; leaves are flags or expressions.
    static BsonDocument Expand(BsonDocument spec)
    {
        var t = new BsonDocument();
        foreach (var e in spec)
        {
            var parts = e.Name.Split('.');
            var node = t;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!(node.TryGetValue(parts[i], out var c) && c is BsonDocument cd && !V.IsOpDoc(cd))) { cd = new BsonDocument(); node[parts[i]] = cd; }
                node = cd;
            }
            var leaf = parts[^1];
            if (e.Value is BsonDocument vd && !V.IsOpDoc(vd) && vd.ElementCount > 0)
            {
                var sub = Expand(vd);
                if (node.TryGetValue(leaf, out var ex) && ex is BsonDocument exd && !V.IsOpDoc(exd)) foreach (var s in sub) exd[s.Name] = s.Value;
                else node[leaf] = sub;
            }
            else node[leaf] = e.Value;
        }
        return t;
    }

    static bool IsFlag(BsonValue v) => v.IsNumeric || v.IsBoolean;
    static bool IsNode(BsonValue v) => v is BsonDocument d && !V.IsOpDoc(d);

    static bool Inclusive(BsonDocument node, bool top) =>
        node.Any(e => !(top && e.Name == "_id") && (IsNode(e.Value) ? Inclusive(e.Value.AsBsonDocument, false) : !(IsFlag(e.Value) && !V.Truthy(e.Value))));

    // $project and find projections.
    public static BsonDocument Project(BsonDocument d, BsonDocument spec)
    {
        var node = Expand(spec);
        bool onlyId = node.ElementCount == 1 && node.Contains("_id") && !(IsFlag(node["_id"]) && !V.Truthy(node["_id"]));
        // A spec that mixes included and excluded fields other than _id is not rejected here as
        // MongoDB rejects it: once any entry includes or computes a value, fields flagged false
        // are simply left out of the result.
        if (!onlyId && !Inclusive(node, true)) return Excl(d, node);
        if (!node.Contains("_id")) node.InsertAt(0, new BsonElement("_id", 1));
        return Incl(d, node, Root(d));
    }

    static BsonDocument Incl(BsonDocument d, BsonDocument node, Vars vars)
    {
        var r = new BsonDocument();
        foreach (var el in d)
        {
            if (!node.TryGetValue(el.Name, out var spec)) continue;
            if (IsNode(spec)) { var v = InclVal(el.Value, spec.AsBsonDocument, vars); if (v != null) r[el.Name] = v; }
            else if (IsFlag(spec) && V.Truthy(spec)) r[el.Name] = el.Value;
        }
        foreach (var e in node)
        {
            if (IsNode(e.Value))
            {
                if (!r.Contains(e.Name) && HasComputed(e.Value.AsBsonDocument)) r[e.Name] = Incl(new BsonDocument(), e.Value.AsBsonDocument, vars);
            }
            else if (!IsFlag(e.Value))
            {
                var v = Eval(e.Value, vars);
                if (v != null) r[e.Name] = v; else r.Remove(e.Name);
            }
        }
        return r;
    }

    static bool HasComputed(BsonDocument node) => node.Any(e => IsNode(e.Value) ? HasComputed(e.Value.AsBsonDocument) : !IsFlag(e.Value));

    static BsonValue InclVal(BsonValue v, BsonDocument node, Vars vars) => v switch
    {
        BsonDocument sd => Incl(sd, node, vars),
        BsonArray a => new BsonArray(a.Where(x => x is BsonDocument || x is BsonArray).Select(x => InclVal(x, node, vars))),
        _ => HasComputed(node) ? Incl(new BsonDocument(), node, vars) : null
    };

    static BsonDocument Excl(BsonDocument d, BsonDocument node)
    {
        var r = new BsonDocument();
        foreach (var el in d)
        {
            if (!node.TryGetValue(el.Name, out var spec) || V.Truthy(spec) && IsFlag(spec)) r.Add(el);
            else if (IsNode(spec)) r.Add(el.Name, ExclVal(el.Value, spec.AsBsonDocument));
        }
        return r;
    }

    static BsonValue ExclVal(BsonValue v, BsonDocument node) => v switch
    {
        BsonDocument sd => Excl(sd, node),
        BsonArray a => new BsonArray(a.Select(x => ExclVal(x, node))),
        _ => v
    };

    static BsonDocument AddFields(BsonDocument d, BsonDocument node, Vars vars)
    {
        var r = (BsonDocument)d.Clone();
        foreach (var e in node)
        {
            if (IsNode(e.Value))
                r[e.Name] = AddFields(r.GetValue(e.Name, null) as BsonDocument ?? new BsonDocument(), e.Value.AsBsonDocument, vars);
            else
            {
                var v = Eval(e.Value, vars);
                if (v == null) r.Remove(e.Name); else r[e.Name] = v;
            }
        }
        return r;
    }

    class Acc
    {
        public string Op; public BsonValue V; public long N; public List<BsonValue> L = new();
        public void Add(BsonValue x)
        {
            switch (Op)
            {
                case "$sum": if (MongoServer.V.IsNum(x)) V = MongoServer.V.Arith(V ?? new BsonInt32(0), x, '+'); break;
                case "$count": V = MongoServer.V.Arith(V ?? new BsonInt32(0), new BsonInt32(1), '+'); break;
                case "$avg": if (MongoServer.V.IsNum(x)) { V = MongoServer.V.Arith(V ?? new BsonInt32(0), x, '+'); N++; } break;
                case "$min": if (!MongoServer.V.Nullish(x) && (V == null || MongoServer.V.Cmp(x, V) < 0)) V = x; break;
                case "$max": if (!MongoServer.V.Nullish(x) && (V == null || MongoServer.V.Cmp(x, V) > 0)) V = x; break;
                case "$first": if (N++ == 0) V = x ?? BsonNull.Value; break;
                case "$last": V = x ?? BsonNull.Value; break;
                case "$push": if (x != null) L.Add(x); break;
                case "$addToSet": if (x != null && !L.Any(y => MongoServer.V.Cmp(x, y) == 0)) L.Add(x); break;
                case "$mergeObjects": if (x is BsonDocument xd) { V ??= new BsonDocument(); foreach (var e in xd) V.AsBsonDocument[e.Name] = e.Value; } break;
                default: throw new MongoErr(15952, $"unknown group operator '{Op}'");
            }
        }
        public BsonValue Result() => Op switch
        {
            "$sum" or "$count" => V ?? new BsonInt32(0),
            "$avg" => N == 0 ? BsonNull.Value : V.IsDecimal128 ? new BsonDecimal128(V.ToDecimal() / N) : new BsonDouble(V.ToDouble() / N),
            "$push" or "$addToSet" => new BsonArray(L),
            "$mergeObjects" => V ?? new BsonDocument(),
            _ => V ?? BsonNull.Value
        };
    }

    static List<BsonDocument> Group(List<BsonDocument> docs, BsonDocument spec)
    {
        if (!spec.Contains("_id")) throw new MongoErr(15955, "a group specification must include an _id");
        var accs = spec.Where(e => e.Name != "_id").Select(e => (name: e.Name, op: e.Value.AsBsonDocument.GetElement(0).Name, arg: e.Value[0])).ToArray();
        var groups = new Dictionary<BsonValue, Acc[]>(VC.I);
        var order = new List<BsonValue>();
        foreach (var d in docs)
        {
            var vars = Root(d);
            var key = Eval(spec["_id"], vars) ?? BsonNull.Value;
            if (!groups.TryGetValue(key, out var st))
            {
                groups[key] = st = accs.Select(a => new Acc { Op = a.op }).ToArray();
                order.Add(key);
            }
            for (int i = 0; i < accs.Length; i++) st[i].Add(accs[i].op == "$count" ? null : Eval(accs[i].arg, vars));
        }
        return order.Select(k =>
        {
            var r = new BsonDocument("_id", k);
            var st = groups[k];
            for (int i = 0; i < accs.Length; i++) r[accs[i].name] = st[i].Result();
            return r;
        }).ToList();
    }

    static List<BsonDocument> Unwind(List<BsonDocument> docs, BsonValue a)
    {
        string path, idxField = null;
        bool keep = false;
        if (a is BsonDocument ad)
        {
            path = ad["path"].AsString;
            keep = ad.GetValue("preserveNullAndEmptyArrays", false).ToBoolean();
            if (ad.GetValue("includeArrayIndex", BsonNull.Value) is BsonString s) idxField = s.Value;
        }
        else path = a.AsString;
        // The leading '$' is trimmed rather than required, so a bare field name is accepted,
        // whereas MongoDB rejects an $unwind path without the '$' prefix.
        var parts = path.TrimStart('$').Split('.');
        var ip = idxField?.Split('.');
        var res = new List<BsonDocument>();
        foreach (var d in docs)
        {
            var v = V.Get(d, path.TrimStart('$'));
            if (v is BsonArray arr && arr.Count > 0)
            {
                for (int j = 0; j < arr.Count; j++)
                {
                    var nd = V.With(d, parts, 0, arr[j]);
                    res.Add(ip == null ? nd : V.With(nd, ip, 0, new BsonInt64(j)));
                }
            }
            else if (v is BsonArray || V.Nullish(v))
            {
                if (!keep) continue;
                var nd = v is BsonArray ? V.With(d, parts, 0, null) : d;
                res.Add(ip == null ? nd : V.With(nd, ip, 0, BsonNull.Value));
            }
            else res.Add(ip == null ? d : V.With(d, ip, 0, BsonNull.Value));
        }
        return res;
    }

    static List<BsonDocument> Lookup(string db, List<BsonDocument> docs, BsonDocument a)
    {
        var foreign = Store.Docs(db, a["from"].AsString);
        // Only the localField/foreignField form is read; a $lookup given a pipeline and no
        // localField makes this indexer throw KeyNotFoundException, whereas MongoDB runs that
        // sub-pipeline.
        string lf = a["localField"].AsString, ff = a["foreignField"].AsString;
        var asParts = a["as"].AsString.Split('.');
        return docs.Select(d =>
        {
            var keys = new BsonArray();
            foreach (var (v, _) in Q.Values(d, lf))
                if (v is BsonArray va) keys.AddRange(va); else keys.Add(v ?? BsonNull.Value);
            var filter = new BsonDocument(ff, new BsonDocument("$in", keys));
            return V.With(d, asParts, 0, new BsonArray(foreign.Where(f => Q.Match(f, filter))));
        }).ToList();
    }

    // ---- expressions ----

    public static BsonValue Eval(BsonValue e, Vars vars)
    {
        switch (e)
        {
            case BsonString s when s.Value.StartsWith("$$"):
                {
                    var parts = s.Value.Substring(2).Split('.');
                    // $$NOW reads the clock on every evaluation, so it can change between
                    // documents and stages, whereas MongoDB keeps one value for the whole
                    // pipeline.
                    BsonValue v = parts[0] switch
                    {
                        "REMOVE" => null,
                        "NOW" => new BsonDateTime(DateTime.UtcNow),
                        _ => vars.TryGetValue(parts[0], out var x) ? x : throw new MongoErr(17276, "Use of undefined variable: " + parts[0])
                    };
                    return Path(v, parts, 1);
                }
            case BsonString s when s.Value.StartsWith('$'):
                return Path(vars["CURRENT"], s.Value.Substring(1).Split('.'), 0);
            case BsonDocument d when V.IsOpDoc(d):
                if (d.ElementCount != 1) throw new MongoErr(15983, "An object representing an expression must have exactly one field: " + d);
                return Op(d.GetElement(0).Name, d[0], vars);
            case BsonDocument d:
                {
                    var r = new BsonDocument();
                    foreach (var el in d) { var v = Eval(el.Value, vars); if (v != null) r[el.Name] = v; }
                    return r;
                }
            case BsonArray a: return new BsonArray(a.Select(x => Eval(x, vars) ?? BsonNull.Value));
            default: return e;
        }
    }

    // Field path: through arrays it yields an array of the values found in the elements.
    static BsonValue Path(BsonValue v, string[] p, int i)
    {
        for (; i < p.Length; i++)
        {
            if (v is BsonDocument d) { if (!d.TryGetValue(p[i], out v)) return null; }
            else if (v is BsonArray a)
            {
                var r = new BsonArray();
                foreach (var el in a)
                    if (el is BsonDocument || el is BsonArray) { var x = Path(el, p, i); if (x != null) r.Add(x); }
                return r;
            }
            else return null;
        }
        return v;
    }

    static BsonValue[] Args(BsonValue arg, Vars vars) =>
        arg is BsonArray a ? a.Select(x => Eval(x, vars)).ToArray() : new[] { Eval(arg, vars) };

    static BsonValue Opt(BsonValue arg, string name, Vars vars, BsonValue def = null) =>
        arg is BsonDocument d && d.Contains(name) ? Eval(d[name], vars) : def;

    static Vars With(Vars vars, string name, BsonValue v, string name2 = null, BsonValue v2 = null)
    {
        var n = new Vars(vars) { [name] = v };
        if (name2 != null) n[name2] = v2;
        return n;
    }

    static BsonArray Arr(BsonValue v, string op) => v as BsonArray ?? throw new MongoErr(28664, $"{op} requires an array, found {V.TypeName(v)}");

    static BsonValue Op(string op, BsonValue arg, Vars vars)
    {
        // Operators whose arguments are not plain evaluated values.
        switch (op)
        {
            case "$literal": return arg;
            case "$let":
                {
                    var nv = new Vars(vars);
                    foreach (var el in arg["vars"].AsBsonDocument) nv[el.Name] = Eval(el.Value, vars);
                    return Eval(arg["in"], nv);
                }
            case "$cond":
                {
                    BsonValue i, t, f;
                    if (arg is BsonArray ca) { i = ca[0]; t = ca[1]; f = ca[2]; } else { i = arg["if"]; t = arg["then"]; f = arg["else"]; }
                    return V.Truthy(Eval(i, vars)) ? Eval(t, vars) : Eval(f, vars);
                }
            case "$switch":
                foreach (var b in arg["branches"].AsBsonArray)
                    if (V.Truthy(Eval(b["case"], vars))) return Eval(b["then"], vars);
                return arg.AsBsonDocument.Contains("default") ? Eval(arg["default"], vars) : throw new MongoErr(40066, "$switch could not find a matching branch for an input, and no default was specified.");
            case "$and": return arg is BsonArray aa ? aa.All(x => V.Truthy(Eval(x, vars))) : V.Truthy(Eval(arg, vars));
            case "$or": return arg is BsonArray oa ? oa.Any(x => V.Truthy(Eval(x, vars))) : V.Truthy(Eval(arg, vars));
            case "$filter":
            case "$map":
                {
                    var input = Eval(arg["input"], vars);
                    if (V.Nullish(input)) return BsonNull.Value;
                    var name = arg.AsBsonDocument.GetValue("as", "this").AsString;
                    var r = new BsonArray();
                    long limit = arg.AsBsonDocument.Contains("limit") ? Eval(arg["limit"], vars).ToInt64() : long.MaxValue;
                    foreach (var el in Arr(input, op))
                    {
                        var nv = With(vars, name, el);
                        if (op == "$map") r.Add(Eval(arg["in"], nv) ?? BsonNull.Value);
                        else if (r.Count < limit && V.Truthy(Eval(arg["cond"], nv))) r.Add(el);
                    }
                    return r;
                }
            case "$reduce":
                {
                    var input = Eval(arg["input"], vars);
                    if (V.Nullish(input)) return BsonNull.Value;
                    var acc = Eval(arg["initialValue"], vars);
                    foreach (var el in Arr(input, op)) acc = Eval(arg["in"], With(vars, "value", acc, "this", el));
                    return acc;
                }
            case "$getField":
                {
                    if (arg is BsonString) return Path(vars["CURRENT"], new[] { arg.AsString }, 0);
                    var input = arg.AsBsonDocument.Contains("input") ? Eval(arg["input"], vars) : vars["CURRENT"];
                    return input is BsonDocument gd && gd.TryGetValue(Eval(arg["field"], vars).AsString, out var gv) ? gv : null;
                }
            case "$dateToString":
                {
                    var date = Eval(arg["date"], vars);
                    if (V.Nullish(date)) return Opt(arg, "onNull", vars, BsonNull.Value);
                    // No timezone option is read, and %z and %Z always print a zero offset,
                    // whereas MongoDB converts the date to the given timezone before formatting.
                    var fmt = Opt(arg, "format", vars, "%Y-%m-%dT%H:%M:%S.%LZ").AsString;
                    return DateFmt(V.ToDate(date), fmt);
                }
            case "$dateFromParts":
                {
                    int P(string n, int def) { var v = Opt(arg, n, vars); return V.Nullish(v) ? def : v.ToInt32(); }
                    // The timezone and the ISO week fields (isoWeekYear, isoWeek, isoDayOfWeek)
                    // are never read here, whereas MongoDB accepts both and builds the date from
                    // them.
                    var dt = new DateTime(P("year", 1970), 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(P("month", 1) - 1).AddDays(P("day", 1) - 1)
                        .AddHours(P("hour", 0)).AddMinutes(P("minute", 0)).AddSeconds(P("second", 0)).AddMilliseconds(P("millisecond", 0));
                    return new BsonDateTime(dt);
                }
            case "$convert":
                {
                    var input = Eval(arg["input"], vars);
                    if (V.Nullish(input) && arg.AsBsonDocument.Contains("onNull")) return Eval(arg["onNull"], vars);
                    try { return V.Conv(input, V.ToStr(Eval(arg["to"], vars))); }
                    catch (MongoErr) when (arg.AsBsonDocument.Contains("onError")) { return Eval(arg["onError"], vars); }
                }
            case "$trim": case "$ltrim": case "$rtrim":
                {
                    var input = Eval(arg["input"], vars);
                    if (V.Nullish(input)) return BsonNull.Value;
                    var ch = Opt(arg, "chars", vars);
                    var cs = ch == null ? null : ch.AsString.ToCharArray();
                    var s = input.AsString;
                    // With no chars option .NET trims its own whitespace set, which unlike
                    // MongoDB's default does not include the null character.
                    return op == "$trim" ? s.Trim(cs) : op == "$ltrim" ? s.TrimStart(cs) : s.TrimEnd(cs);
                }
            case "$regexMatch":
                {
                    var input = Eval(arg["input"], vars);
                    return input.IsString && Q.Re(Eval(arg["regex"], vars), Opt(arg, "options", vars)).IsMatch(input.AsString);
                }
        }
        if (DatePart(op, arg, vars, out var part)) return part;

        var x = Args(arg, vars);
        BsonValue X(int i) => i < x.Length ? x[i] : null;
        bool anyNull = x.Any(V.Nullish);
        switch (op)
        {
            case "$add":
                {
                    if (anyNull) return BsonNull.Value;
                    // Only the first date is used and any later date operand is skipped, whereas
                    // MongoDB rejects an $add with more than one date.
                    var date = x.FirstOrDefault(v => v.IsValidDateTime);
                    BsonValue sum = new BsonInt32(0);
                    foreach (var v in x) if (!v.IsValidDateTime) sum = V.Arith(sum, v, '+');
                    return date == null ? sum : new BsonDateTime(date.AsBsonDateTime.MillisecondsSinceEpoch + (long)Math.Round(sum.ToDouble()));
                }
            case "$subtract":
                if (anyNull) return BsonNull.Value;
                if (x[0].IsValidDateTime && x[1].IsValidDateTime) return new BsonInt64(x[0].AsBsonDateTime.MillisecondsSinceEpoch - x[1].AsBsonDateTime.MillisecondsSinceEpoch);
                if (x[0].IsValidDateTime) return new BsonDateTime(x[0].AsBsonDateTime.MillisecondsSinceEpoch - (long)Math.Round(x[1].ToDouble()));
                return V.Arith(x[0], x[1], '-');
            case "$multiply":
                {
                    if (anyNull) return BsonNull.Value;
                    BsonValue p = new BsonInt32(1);
                    foreach (var v in x) p = V.Arith(p, v, '*');
                    return p;
                }
            case "$divide":
            case "$mod":
                if (anyNull) return BsonNull.Value;
                if (x[1].ToDouble() == 0) throw new MongoErr(op == "$divide" ? 2 : 16610, op == "$divide" ? "can't $divide by zero" : "can't $mod by zero");
                return V.Arith(x[0], x[1], op == "$divide" ? '/' : '%');
            case "$abs":
                if (anyNull) return BsonNull.Value;
                return x[0].BsonType switch
                {
                    BsonType.Int32 => x[0].AsInt32 == int.MinValue ? new BsonInt64(-(long)int.MinValue) : new BsonInt32(Math.Abs(x[0].AsInt32)),
                    BsonType.Int64 => new BsonInt64(Math.Abs(x[0].AsInt64)),
                    BsonType.Decimal128 => new BsonDecimal128(Math.Abs(x[0].ToDecimal())),
                    _ => new BsonDouble(Math.Abs(x[0].ToDouble()))
                };
            case "$floor": case "$ceil": case "$round": case "$trunc":
                {
                    if (anyNull) return BsonNull.Value;
                    var v = x[0];
                    int place = x.Length > 1 ? x[1].ToInt32() : 0;
                    if ((v.IsInt32 || v.IsInt64) && place >= 0) return v;
                    if (v.IsDecimal128 && place >= 0)
                    {
                        decimal m = v.ToDecimal();
                        return new BsonDecimal128(op switch { "$floor" => decimal.Floor(m), "$ceil" => decimal.Ceiling(m), "$round" => Math.Round(m, place, MidpointRounding.ToEven), _ => Math.Round(m, place, MidpointRounding.ToZero) });
                    }
                    double dv = v.ToDouble(), scale = Math.Pow(10, place);
                    double r = op switch
                    {
                        "$floor" => Math.Floor(dv),
                        "$ceil" => Math.Ceiling(dv),
                        "$round" => place >= 0 ? Math.Round(dv, Math.Min(place, 15), MidpointRounding.ToEven) : Math.Round(dv * scale, MidpointRounding.ToEven) / scale,
                        _ => Math.Truncate(dv * scale) / scale
                    };
                    return v.IsInt32 ? new BsonInt32((int)r) : v.IsInt64 ? new BsonInt64((long)r) : new BsonDouble(r);
                }
            // A negative input gives NaN here, whereas MongoDB rejects it with an error.
            case "$sqrt": return anyNull ? BsonNull.Value : new BsonDouble(Math.Sqrt(x[0].ToDouble()));
            // The result is always a double, whereas MongoDB keeps an integer type when the result
            // fits: 2 to the power 3 gives the int 8 there but the double 8.0 here.
            case "$pow": return anyNull ? BsonNull.Value : new BsonDouble(Math.Pow(x[0].ToDouble(), x[1].ToDouble()));
            case "$eq": return V.Cmp(X(0), X(1)) == 0;
            case "$ne": return V.Cmp(X(0), X(1)) != 0;
            case "$gt": return V.Cmp(X(0), X(1)) > 0;
            case "$gte": return V.Cmp(X(0), X(1)) >= 0;
            case "$lt": return V.Cmp(X(0), X(1)) < 0;
            case "$lte": return V.Cmp(X(0), X(1)) <= 0;
            case "$cmp": return V.Cmp(X(0), X(1));
            case "$not": return !V.Truthy(X(0));
            case "$ifNull":
                foreach (var v in x.Take(x.Length - 1)) if (!V.Nullish(v)) return v;
                return x[^1] ?? BsonNull.Value;
            case "$in": return Arr(X(1), "$in").Any(v => V.Cmp(v, X(0) ?? BsonNull.Value) == 0);
            case "$indexOfArray":
                {
                    if (V.Nullish(X(0))) return BsonNull.Value;
                    var a = Arr(X(0), op);
                    // Start and end index arguments are ignored and the whole array is searched,
                    // whereas MongoDB searches only within the given range.
                    for (int i = 0; i < a.Count; i++) if (V.Cmp(a[i], X(1)) == 0) return i;
                    return -1;
                }
            case "$size": return Arr(X(0), "$size").Count;
            case "$isArray": return X(0) is BsonArray;
            case "$arrayElemAt":
                {
                    if (anyNull) return BsonNull.Value;
                    var a = Arr(x[0], op);
                    int i = x[1].ToInt32();
                    if (i < 0) i += a.Count;
                    return i >= 0 && i < a.Count ? a[i] : null;
                }
            case "$first": case "$last":
                {
                    if (V.Nullish(X(0))) return BsonNull.Value;
                    var a = Arr(X(0), op);
                    return a.Count == 0 ? null : op == "$first" ? a[0] : a[^1];
                }
            case "$slice":
                {
                    if (V.Nullish(X(0))) return BsonNull.Value;
                    var a = Arr(X(0), op);
                    int start = 0, n;
                    // In the three-argument form MongoDB requires a positive count, while here a
                    // zero or negative count just gives an empty array.
                    if (x.Length == 3) { start = x[1].ToInt32(); n = x[2].ToInt32(); if (start < 0) start = Math.Max(0, a.Count + start); }
                    else { n = x[1].ToInt32(); if (n < 0) { start = Math.Max(0, a.Count + n); n = -n; } }
                    return new BsonArray(a.Skip(start).Take(n));
                }
            case "$reverseArray": return V.Nullish(X(0)) ? BsonNull.Value : new BsonArray(Arr(X(0), op).Reverse());
            case "$range":
                {
                    var r = new BsonArray();
                    long step = x.Length > 2 ? x[2].ToInt64() : 1;
                    // MongoDB rejects a zero step with an error; no such check is made here.
                    for (long i = x[0].ToInt64(); step > 0 ? i < x[1].ToInt64() : i > x[1].ToInt64(); i += step) r.Add((int)i);
                    return r;
                }
            case "$concatArrays":
                {
                    if (anyNull) return BsonNull.Value;
                    var r = new BsonArray();
                    foreach (var v in x) r.AddRange(Arr(v, op));
                    return r;
                }
            case "$setUnion": case "$setIntersection": case "$setDifference": case "$setEquals": case "$setIsSubset":
                {
                    if (anyNull) return BsonNull.Value;
                    var sets = x.Select(v => Arr(v, op).Distinct(VC.I).ToList()).ToList();
                    return op switch
                    {
                        "$setUnion" => new BsonArray(sets.SelectMany(s => s).Distinct(VC.I)),
                        "$setIntersection" => new BsonArray(sets[0].Where(v => sets.All(s => s.Contains(v, VC.I)))),
                        "$setDifference" => new BsonArray(sets[0].Where(v => !sets[1].Contains(v, VC.I))),
                        "$setEquals" => sets.All(s => s.Count == sets[0].Count && s.All(v => sets[0].Contains(v, VC.I))),
                        _ => sets[0].All(v => sets[1].Contains(v, VC.I))
                    };
                }
            case "$anyElementTrue": return Arr(X(0), op).Any(V.Truthy);
            case "$allElementsTrue": return Arr(X(0), op).All(V.Truthy);
            case "$objectToArray":
                return V.Nullish(X(0)) ? BsonNull.Value : new BsonArray(X(0).AsBsonDocument.Select(e => new BsonDocument { { "k", e.Name }, { "v", e.Value } }));
            case "$arrayToObject":
                {
                    if (V.Nullish(X(0))) return BsonNull.Value;
                    var r = new BsonDocument();
                    foreach (var e in Arr(X(0), op))
                        if (e is BsonArray p) r[p[0].AsString] = p[1]; else r[e["k"].AsString] = e["v"];
                    return r;
                }
            case "$mergeObjects":
                {
                    var r = new BsonDocument();
                    foreach (var v in x.Length == 1 && x[0] is BsonArray ma ? ma.ToArray() : x)
                        if (v is BsonDocument vd) foreach (var e in vd) r[e.Name] = e.Value;
                    return r;
                }
            case "$sum": case "$avg": case "$min": case "$max":
                {
                    var acc = new Acc { Op = op };
                    foreach (var v in x.Length == 1 && x[0] is BsonArray sa ? sa.ToArray() : x) acc.Add(v);
                    return acc.Result();
                }
            case "$concat":
                return anyNull ? BsonNull.Value : string.Concat(x.Select(v => v.AsString));
            case "$toLower": return V.Nullish(X(0)) ? "" : V.ToStr(X(0)).ToLowerInvariant();
            case "$toUpper": return V.Nullish(X(0)) ? "" : V.ToStr(X(0)).ToUpperInvariant();
            case "$strcasecmp": return Math.Sign(string.CompareOrdinal(V.ToStr(X(0) ?? "").ToUpperInvariant(), V.ToStr(X(1) ?? "").ToUpperInvariant()));
            case "$substr": case "$substrCP": case "$substrBytes":
                {
                    if (V.Nullish(X(0))) return "";
                    var s = V.ToStr(X(0));
                    // All three operators index by UTF-16 code units, so $substr and $substrBytes
                    // differ from MongoDB's byte offsets on non-ASCII text, and $substrCP differs
                    // from its code points on characters outside the Basic Multilingual Plane.
                    int start = Math.Clamp(x[1].ToInt32(), 0, s.Length), len = x[2].ToInt32();
                    return s.Substring(start, len < 0 ? s.Length - start : Math.Min(len, s.Length - start));
                }
            case "$strLenCP": return X(0).AsString.EnumerateRunes().Count();
            case "$strLenBytes": return Encoding.UTF8.GetByteCount(X(0).AsString);
            case "$indexOfCP": case "$indexOfBytes":
                // Both give UTF-16 positions and ignore an end argument, so $indexOfBytes differs
                // from MongoDB on non-ASCII text; a start beyond the string's length throws here,
                // where MongoDB returns -1.
                return V.Nullish(X(0)) ? BsonNull.Value : X(0).AsString.IndexOf(X(1).AsString, x.Length > 2 ? x[2].ToInt32() : 0, StringComparison.Ordinal);
            case "$split":
                return V.Nullish(X(0)) ? BsonNull.Value : new BsonArray(X(0).AsString.Split(X(1).AsString));
            case "$toString": return V.Conv(X(0), "string");
            case "$toInt": return V.Conv(X(0), "int");
            case "$toLong": return V.Conv(X(0), "long");
            case "$toDouble": return V.Conv(X(0), "double");
            case "$toDecimal": return V.Conv(X(0), "decimal");
            case "$toBool": return V.Conv(X(0), "bool");
            case "$toDate": return V.Conv(X(0), "date");
            case "$toObjectId": return V.Conv(X(0), "objectId");
            case "$type": return V.TypeName(X(0));
            case "$isNumber": return V.IsNum(X(0));
            default: throw new MongoErr(168, $"Unrecognized expression '{op}'");
        }
    }

    static bool DatePart(string op, BsonValue arg, Vars vars, out BsonValue result)
    {
        result = null;
        if (op is not ("$year" or "$month" or "$dayOfMonth" or "$hour" or "$minute" or "$second" or "$millisecond"
            or "$dayOfYear" or "$dayOfWeek" or "$week" or "$isoWeek" or "$isoWeekYear" or "$isoDayOfWeek")) return false;
        var dv = arg is BsonDocument ad && !V.IsOpDoc(ad) && ad.Contains("date") ? Eval(ad["date"], vars) : Eval(arg is BsonArray aa ? aa[0] : arg, vars);
        if (V.Nullish(dv)) { result = BsonNull.Value; return true; }
        var d = V.ToDate(dv);
        result = op switch
        {
            "$year" => d.Year, "$month" => d.Month, "$dayOfMonth" => d.Day, "$hour" => d.Hour, "$minute" => d.Minute,
            "$second" => d.Second, "$millisecond" => d.Millisecond, "$dayOfYear" => d.DayOfYear,
            "$dayOfWeek" => (int)d.DayOfWeek + 1, "$week" => Week(d), "$isoWeek" => ISOWeek.GetWeekOfYear(d),
            "$isoWeekYear" => ISOWeek.GetYear(d), _ => d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek
        };
        return true;
    }

    // Week of the year, weeks starting on Sunday; days before the first Sunday are week 0.
    static int Week(DateTime d) => (d.DayOfYear - 1 - (int)d.DayOfWeek + 7) / 7;

    static string DateFmt(DateTime d, string f)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < f.Length; i++)
        {
            // An unknown specifier is copied as '%' plus its character and a trailing '%' is
            // copied as it stands, whereas MongoDB rejects such a format string with an error.
            if (f[i] != '%' || i + 1 == f.Length) { sb.Append(f[i]); continue; }
            char c = f[++i];
            sb.Append(c switch
            {
                'Y' => d.Year.ToString("D4"), 'm' => d.Month.ToString("D2"), 'd' => d.Day.ToString("D2"),
                'H' => d.Hour.ToString("D2"), 'M' => d.Minute.ToString("D2"), 'S' => d.Second.ToString("D2"),
                'L' => d.Millisecond.ToString("D3"), 'j' => d.DayOfYear.ToString("D3"), 'w' => ((int)d.DayOfWeek + 1).ToString(),
                'u' => (d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek).ToString(), 'U' => Week(d).ToString("D2"),
                'V' => ISOWeek.GetWeekOfYear(d).ToString("D2"), 'G' => ISOWeek.GetYear(d).ToString("D4"),
                'z' => "+0000", 'Z' => "+0", '%' => "%", _ => "%" + c
            });
        }
        return sb.ToString();
    }
}
