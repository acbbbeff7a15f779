// Stand-in for a MongoDB server (for this program's tests and runs): query filters ($match / find),
// sorting, and the array position a filter matched on (for the positional "$" update).
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoServer;

static class Q
{
    public class Ctx { public int Pos = -1; }

    public static bool Match(BsonDocument doc, BsonDocument filter, Ctx ctx = null)
    {
        if (filter == null) return true;
        foreach (var e in filter)
            if (!MatchElem(doc, e.Name, e.Value, ctx)) return false;
        return true;
    }

    static bool MatchElem(BsonDocument doc, string name, BsonValue cond, Ctx ctx)
    {
        switch (name)
        {
            case "$and": return cond.AsBsonArray.All(c => Match(doc, c.AsBsonDocument, ctx));
            case "$or": return cond.AsBsonArray.Any(c => Match(doc, c.AsBsonDocument, ctx));
            case "$nor": return !cond.AsBsonArray.Any(c => Match(doc, c.AsBsonDocument));
            case "$expr": return V.Truthy(Agg.Eval(cond, Agg.Root(doc)));
            case "$comment": return true;
        }
        // $where, $text and $jsonSchema are top-level operators that MongoDB accepts, but here
        // they reach this line and are rejected as unknown.
        if (name.StartsWith('$')) throw new MongoErr(2, "unknown top level operator: " + name);
        return MatchCond(Values(doc, name), cond, ctx);
    }

    // All values at a dotted path, walking through arrays; (null, idx) marks a missing field.
    // idx is the index in the first array passed through (-1 if none).
    public static List<(BsonValue v, int idx)> Values(BsonDocument doc, string path)
    {
        var r = new List<(BsonValue, int)>();
        Collect(doc, path.Split('.'), 0, -1, r);
        return r;
    }

    static void Collect(BsonValue cur, string[] p, int i, int idx, List<(BsonValue, int)> r)
    {
        if (i == p.Length) { r.Add((cur, idx)); return; }
        if (cur is BsonDocument d)
        {
            if (d.TryGetValue(p[i], out var c)) Collect(c, p, i + 1, idx, r); else r.Add((null, idx));
        }
        else if (cur is BsonArray a)
        {
            int before = r.Count;
            if (int.TryParse(p[i], out int n)) { if (n < a.Count) Collect(a[n], p, i + 1, idx < 0 ? n : idx, r); }
            else for (int j = 0; j < a.Count; j++) if (a[j] is BsonDocument) Collect(a[j], p, i, idx < 0 ? j : idx, r);
            if (r.Count == before) r.Add((null, idx));
        }
        else r.Add((null, idx));
    }

    public static bool MatchCond(List<(BsonValue v, int idx)> cands, BsonValue cond, Ctx ctx)
    {
        if (V.IsOpDoc(cond))
        {
            var cd = cond.AsBsonDocument;
            foreach (var op in cd)
                if (op.Name != "$options" && !MatchOp(cands, op.Name, op.Value, cd, ctx)) return false;
            return true;
        }
        return MatchOp(cands, "$eq", cond, null, ctx);
    }

    static bool MatchOp(List<(BsonValue v, int idx)> cands, string op, BsonValue arg, BsonDocument opDoc, Ctx ctx)
    {
        switch (op)
        {
            case "$ne": return !MatchOp(cands, "$eq", arg, opDoc, null);
            case "$nin": return !MatchOp(cands, "$in", arg, opDoc, null);
            case "$not": return !MatchCond(cands, arg, null);
            case "$exists": return cands.Any(c => c.v != null) == V.Truthy(arg);
            case "$size": return cands.Any(c => c.v is BsonArray a && a.Count == arg.ToInt32());
            case "$all": return arg.AsBsonArray.Count > 0 && arg.AsBsonArray.All(x => V.IsOpDoc(x) ? MatchCond(cands, x, ctx) : MatchOp(cands, "$eq", x, null, ctx));
            case "$type": return AnyLeaf(cands, v => (arg is BsonArray ta ? ta : new BsonArray { arg }).Any(t => TypeIs(v, t)), null);
            case "$elemMatch":
                foreach (var (v, idx) in cands)
                {
                    if (v is not BsonArray a) continue;
                    for (int j = 0; j < a.Count; j++)
                        if (ElemMatch(a[j], arg.AsBsonDocument)) { Rec(ctx, idx < 0 ? j : idx); return true; }
                }
                return false;
            case "$regex":
                {
                    var re = Re(arg, opDoc?.GetValue("$options", null));
                    return AnyLeaf(cands, v => v.IsString && re.IsMatch(v.AsString), ctx);
                }
            case "$in":
                {
                    var arr = arg.AsBsonArray;
                    return AnyLeaf(cands, v => arr.Any(x => Eq(v, x)), ctx);
                }
            case "$eq": return AnyLeaf(cands, v => Eq(v, arg), ctx);
            case "$gt": return AnyLeaf(cands, v => V.Rank(v) == V.Rank(arg) && V.Cmp(v, arg) > 0, ctx);
            case "$gte": return AnyLeaf(cands, v => V.Rank(v) == V.Rank(arg) && V.Cmp(v, arg) >= 0, ctx);
            case "$lt": return AnyLeaf(cands, v => V.Rank(v) == V.Rank(arg) && V.Cmp(v, arg) < 0, ctx);
            case "$lte": return AnyLeaf(cands, v => V.Rank(v) == V.Rank(arg) && V.Cmp(v, arg) <= 0, ctx);
            // A zero divisor makes the long remainder throw .NET's DivideByZeroException, whereas
            // MongoDB rejects such a $mod with a query error of its own.
            case "$mod": return AnyLeaf(cands, v => V.IsNum(v) && v.ToInt64() % arg[0].ToInt64() == arg[1].ToInt64(), ctx);
            default: throw new MongoErr(2, "unknown operator: " + op);
        }
    }

    static bool TypeIs(BsonValue v, BsonValue t) =>
        t.IsString ? (t.AsString == "number" ? v.IsNumeric : V.TypeName(v) == t.AsString) : (int)v.BsonType == t.ToInt32();

    // A value test on a field: a missing field tests as null; an array matches as a whole or by any element.
    static bool AnyLeaf(List<(BsonValue v, int idx)> cands, Func<BsonValue, bool> pred, Ctx ctx)
    {
        foreach (var (v, idx) in cands)
        {
            var x = v ?? BsonNull.Value;
            if (pred(x)) { Rec(ctx, idx); return true; }
            if (x is BsonArray a)
                for (int j = 0; j < a.Count; j++)
                    if (pred(a[j])) { Rec(ctx, idx < 0 ? j : idx); return true; }
        }
        return false;
    }

    static void Rec(Ctx ctx, int idx) { if (ctx != null && ctx.Pos < 0 && idx >= 0) ctx.Pos = idx; }

    static bool Eq(BsonValue v, BsonValue q) =>
        q is BsonRegularExpression && !(v is BsonRegularExpression) ? v.IsString && Re(q, null).IsMatch(v.AsString) : V.Cmp(v, q) == 0;

    static bool ElemMatch(BsonValue el, BsonDocument q)
    {
        var first = q.ElementCount > 0 ? q.GetElement(0).Name : "";
        if (first.StartsWith('$') && first != "$and" && first != "$or" && first != "$nor" && first != "$expr")
            return MatchCond(new List<(BsonValue, int)> { (el, -1) }, q, null);
        return el is BsonDocument d && Match(d, q);
    }

    // Test one value against a condition (used by $pull).
    public static bool ValueMatches(BsonValue el, BsonValue cond)
    {
        if (V.IsOpDoc(cond)) return MatchCond(new List<(BsonValue, int)> { (el, -1) }, cond, null);
        if (cond is BsonDocument cd && el is BsonDocument ed) return Match(ed, cd);
        return Eq(el, cond);
    }

    public static Regex Re(BsonValue pat, BsonValue opts)
    {
        string p, o = "";
        if (pat is BsonRegularExpression r) { p = r.Pattern; o = r.Options; } else p = pat.AsString;
        if (opts != null && opts.IsString) o += opts.AsString;
        var ro = RegexOptions.None;
        if (o.Contains('i')) ro |= RegexOptions.IgnoreCase;
        if (o.Contains('m')) ro |= RegexOptions.Multiline;
        if (o.Contains('s')) ro |= RegexOptions.Singleline;
        if (o.Contains('x')) ro |= RegexOptions.IgnorePatternWhitespace;
        // Patterns compile with .NET Regex, not with the PCRE engine MongoDB uses, so syntax the
        // two engines read differently can match or fail otherwise here.
        return new Regex(p, ro);
    }

    // Stable multi-key sort; an array field sorts by its smallest (ascending) or largest (descending) element.
    public static List<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument spec)
    {
        // Any key whose value is not a negative number sorts ascending. A $meta document therefore
        // sorts by the field's stored value rather than the score MongoDB uses, and values such as
        // "asc" are accepted where MongoDB allows only 1, -1 or $meta.
        var keys = spec.Select(e => (path: e.Name, dir: V.IsNum(e.Value) && e.Value.ToDouble() < 0 ? -1 : 1)).ToArray();
        var cmp = Comparer<BsonValue[]>.Create((a, b) =>
        {
            for (int i = 0; i < keys.Length; i++)
            {
                int c = V.Cmp(a[i], b[i]) * keys[i].dir;
                if (c != 0) return c;
            }
            return 0;
        });
        return docs.Select(d => (d, k: keys.Select(k => SortKey(d, k.path, k.dir)).ToArray()))
                   .OrderBy(x => x.k, cmp).Select(x => x.d).ToList();
    }

    static BsonValue SortKey(BsonDocument d, string path, int dir)
    {
        BsonValue best = null;
        foreach (var (v, _) in Values(d, path))
        {
            var vals = v is BsonArray a && a.Count > 0 ? a.ToList() : new List<BsonValue> { v is BsonArray || v == null ? BsonNull.Value : v };
            foreach (var x in vals)
                if (best == null || V.Cmp(x, best) * dir < 0) best = x;
        }
        return best ?? BsonNull.Value;
    }
}
