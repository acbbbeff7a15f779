// Stand-in for a MongoDB server (for this program's tests and runs): BSON ordering, numbers,
// truthiness, conversions and path helpers shared by queries, updates and aggregation.
using System.Globalization;
using MongoDB.Bson;

namespace MongoServer;

class MongoErr : Exception
{
    public int Code;
    public MongoErr(int code, string msg) : base(msg) { Code = code; }
}

// Equality for grouping, distinct and unique keys: BSON comparison, numbers across types.
class VC : IEqualityComparer<BsonValue>
{
    public static readonly VC I = new();
    public bool Equals(BsonValue a, BsonValue b) => V.Cmp(a, b) == 0;
    public int GetHashCode(BsonValue v) => V.Hash(v);
}

static class V
{
    // MongoDB's order of BSON types; -1 is "missing" (C# null), which sorts before null.
    public static int Rank(BsonValue v) => v == null ? -1 : v.BsonType switch
    {
        BsonType.MinKey => 0,
        BsonType.Null or BsonType.Undefined => 1,
        BsonType.Int32 or BsonType.Int64 or BsonType.Double or BsonType.Decimal128 => 2,
        BsonType.String or BsonType.Symbol => 3,
        BsonType.Document => 4,
        BsonType.Array => 5,
        BsonType.Binary => 6,
        BsonType.ObjectId => 7,
        BsonType.Boolean => 8,
        BsonType.DateTime => 9,
        BsonType.Timestamp => 10,
        BsonType.RegularExpression => 11,
        BsonType.MaxKey => 13,
        _ => 12
    };

    public static bool Nullish(BsonValue v) => v == null || v.IsBsonNull || v.IsBsonUndefined;
    public static bool IsNum(BsonValue v) => v != null && v.IsNumeric;
    public static bool IsOpDoc(BsonValue v) => v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');
    static string Str(BsonValue v) => v.IsString ? v.AsString : v.AsBsonSymbol.Name;

    public static int Cmp(BsonValue a, BsonValue b)
    {
        int ra = Rank(a), rb = Rank(b);
        if (ra != rb) return ra.CompareTo(rb);
        switch (ra)
        {
            case 2: return CmpNum(a, b);
            // Strings compare by UTF-16 code unit, while MongoDB without a collation compares
            // UTF-8 bytes. As a result, characters from U+E000 to U+FFFF sort after
            // supplementary-plane characters here but before them in MongoDB.
            case 3: return Math.Sign(string.CompareOrdinal(Str(a), Str(b)));
            case 4:
                {
                    var x = a.AsBsonDocument; var y = b.AsBsonDocument;
                    for (int i = 0; i < Math.Min(x.ElementCount, y.ElementCount); i++)
                    {
                        var ex = x.GetElement(i); var ey = y.GetElement(i);
                        int c = Rank(ex.Value).CompareTo(Rank(ey.Value));
                        if (c == 0) c = Math.Sign(string.CompareOrdinal(ex.Name, ey.Name));
                        if (c == 0) c = Cmp(ex.Value, ey.Value);
                        if (c != 0) return c;
                    }
                    return x.ElementCount.CompareTo(y.ElementCount);
                }
            case 5:
                {
                    var x = a.AsBsonArray; var y = b.AsBsonArray;
                    for (int i = 0; i < Math.Min(x.Count, y.Count); i++)
                    {
                        int c = Cmp(x[i], y[i]);
                        if (c != 0) return c;
                    }
                    return x.Count.CompareTo(y.Count);
                }
            case 6:
                {
                    var x = a.AsBsonBinaryData; var y = b.AsBsonBinaryData;
                    int c = x.Bytes.Length.CompareTo(y.Bytes.Length);
                    if (c == 0) c = ((int)x.SubType).CompareTo((int)y.SubType);
                    if (c == 0) c = x.Bytes.AsSpan().SequenceCompareTo(y.Bytes);
                    return Math.Sign(c);
                }
            case 7: return a.AsObjectId.CompareTo(b.AsObjectId);
            case 8: return a.AsBoolean.CompareTo(b.AsBoolean);
            case 9: return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
            case 10: return a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value);
            case 11:
                {
                    var x = a.AsBsonRegularExpression; var y = b.AsBsonRegularExpression;
                    int c = string.CompareOrdinal(x.Pattern, y.Pattern);
                    return Math.Sign(c != 0 ? c : string.CompareOrdinal(x.Options, y.Options));
                }
            // Values ranked 12, such as JavaScript code, compare equal here whatever their
            // contents, while MongoDB orders them by content.
            default: return 0;
        }
    }

    static int CmpNum(BsonValue a, BsonValue b)
    {
        if (a.IsDecimal128 || b.IsDecimal128)
        {
            try { return a.ToDecimal().CompareTo(b.ToDecimal()); } catch (OverflowException) { }
        }
        // A long and a double compare as doubles, so a long beyond 2^53 can tie with a nearby
        // double. For example, 9007199254740993 as a long equals 9007199254740992.0 here, while
        // MongoDB compares such numbers by exact value.
        if (a.IsDouble || b.IsDouble || a.IsDecimal128 || b.IsDecimal128) return a.ToDouble().CompareTo(b.ToDouble());
        return a.ToInt64().CompareTo(b.ToInt64());
    }

    public static int Hash(BsonValue v)
    {
        switch (Rank(v))
        {
            case 2: return v.ToDouble().GetHashCode();
            case 3: return Str(v).GetHashCode();
            case 4: { int h = 17; foreach (var e in v.AsBsonDocument) h = h * 31 + e.Name.GetHashCode() * 7 + Hash(e.Value); return h; }
            case 5: { int h = 19; foreach (var e in v.AsBsonArray) h = h * 31 + Hash(e); return h; }
            case -1: case 0: case 1: case 13: return Rank(v);
            default: return v.GetHashCode();
        }
    }

    public static bool Truthy(BsonValue v) => v != null && v.BsonType switch
    {
        BsonType.Boolean => v.AsBoolean,
        BsonType.Null or BsonType.Undefined => false,
        BsonType.Int32 or BsonType.Int64 or BsonType.Double or BsonType.Decimal128 => v.ToDouble() != 0,
        _ => true
    };

    // Arithmetic keeping MongoDB's result types: int32 -> int64 on overflow -> double; any double -> double; any decimal -> decimal.
    static int NR(BsonValue v) => v.BsonType switch { BsonType.Int32 => 0, BsonType.Int64 => 1, BsonType.Double => 2, _ => 3 };
    public static BsonValue Arith(BsonValue a, BsonValue b, char op)
    {
        int t = Math.Max(NR(a), NR(b));
        if (t == 3)
        {
            // Decimal arithmetic runs on .NET decimal, which holds about 28 significant digits and
            // magnitudes below 7.9e28, far short of Decimal128's 34 digits and exponent range.
            // Larger values throw OverflowException here instead of yielding a result.
            decimal x = a.ToDecimal(), y = b.ToDecimal();
            return new BsonDecimal128(op switch { '+' => x + y, '-' => x - y, '*' => x * y, '/' => x / y, _ => x % y });
        }
        if (t == 2 || op == '/')
        {
            double x = a.ToDouble(), y = b.ToDouble();
            return new BsonDouble(op switch { '+' => x + y, '-' => x - y, '*' => x * y, '/' => x / y, _ => x % y });
        }
        long p = a.ToInt64(), q = b.ToInt64();
        try
        {
            long r = checked(op switch { '+' => p + q, '-' => p - q, '*' => p * q, _ => p % q });
            return t == 0 && r >= int.MinValue && r <= int.MaxValue ? new BsonInt32((int)r) : new BsonInt64(r);
        }
        catch (OverflowException) { return Arith(new BsonDouble(p), new BsonDouble(q), op); }
    }

    public static string TypeName(BsonValue v) => v == null ? "missing" : v.BsonType switch
    {
        BsonType.Double => "double", BsonType.String => "string", BsonType.Document => "object",
        BsonType.Array => "array", BsonType.Binary => "binData", BsonType.Undefined => "undefined",
        BsonType.ObjectId => "objectId", BsonType.Boolean => "bool", BsonType.DateTime => "date",
        BsonType.Null => "null", BsonType.RegularExpression => "regex", BsonType.Int32 => "int",
        BsonType.Timestamp => "timestamp", BsonType.Int64 => "long", BsonType.Decimal128 => "decimal",
        BsonType.MinKey => "minKey", BsonType.MaxKey => "maxKey", BsonType.Symbol => "symbol", _ => "javascript"
    };

    public static DateTime ToDate(BsonValue v) => v.BsonType switch
    {
        BsonType.DateTime => v.ToUniversalTime(),
        BsonType.ObjectId => v.AsObjectId.CreationTime,
        BsonType.Timestamp => DateTime.UnixEpoch.AddSeconds(v.AsBsonTimestamp.Timestamp),
        _ => throw new MongoErr(16006, "can't convert from BSON type " + TypeName(v) + " to Date")
    };

    public static string ToStr(BsonValue v) => v.BsonType switch
    {
        BsonType.String => v.AsString,
        BsonType.Symbol => v.AsBsonSymbol.Name,
        BsonType.Double => v.AsDouble.ToString(CultureInfo.InvariantCulture),
        BsonType.Int32 or BsonType.Int64 or BsonType.Decimal128 => v.ToString(),
        BsonType.Boolean => v.AsBoolean ? "true" : "false",
        BsonType.DateTime => ToDate(v).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture),
        BsonType.ObjectId => v.AsObjectId.ToString(),
        _ => throw new MongoErr(241, "Unsupported conversion from " + TypeName(v) + " to string")
    };

    // $convert / $toInt / $toString ...: target given by name or BSON type number.
    public static BsonValue Conv(BsonValue v, string to)
    {
        if (Nullish(v)) return BsonNull.Value;
        to = to switch { "1" => "double", "2" => "string", "7" => "objectId", "8" => "bool", "9" => "date", "16" => "int", "18" => "long", "19" => "decimal", _ => to };
        var ci = CultureInfo.InvariantCulture;
        try
        {
            switch (to)
            {
                case "string": return ToStr(v);
                case "bool": return v.IsBoolean ? v : (BsonValue)(!IsNum(v) || Truthy(v));
                case "objectId": return v.IsObjectId ? v : new BsonObjectId(ObjectId.Parse(v.AsString));
                case "date":
                    if (v.IsValidDateTime) return v;
                    if (v.IsString) return new BsonDateTime(DateTime.Parse(v.AsString, ci, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
                    if (v.IsObjectId) return new BsonDateTime(v.AsObjectId.CreationTime);
                    return new BsonDateTime(IsNum(v) ? v.ToInt64() : throw new MongoErr(241, "Unsupported conversion from " + TypeName(v) + " to date"));
                case "int": case "long": case "double": case "decimal":
                    if (v.IsString)
                    {
                        var s = v.AsString;
                        // double.Parse given only a format provider also allows thousands
                        // separators, so "1,000" becomes 1000 here, a string MongoDB fails to
                        // convert as not fully consumed.
                        return to switch
                        {
                            "int" => new BsonInt32(int.Parse(s, ci)),
                            "long" => new BsonInt64(long.Parse(s, ci)),
                            "double" => new BsonDouble(double.Parse(s, ci)),
                            _ => new BsonDecimal128(Decimal128.Parse(s))
                        };
                    }
                    BsonValue n = v.IsBoolean ? new BsonInt32(v.AsBoolean ? 1 : 0)
                        : v.IsValidDateTime ? new BsonInt64(v.AsBsonDateTime.MillisecondsSinceEpoch)
                        : IsNum(v) ? v : throw new MongoErr(241, "Unsupported conversion from " + TypeName(v) + " to " + to);
                    bool integral = n.IsInt32 || n.IsInt64;
                    return to switch
                    {
                        "int" => new BsonInt32(integral ? checked((int)n.ToInt64()) : checked((int)Math.Truncate(n.ToDouble()))),
                        "long" => new BsonInt64(integral ? n.ToInt64() : checked((long)Math.Truncate(n.ToDouble()))),
                        "double" => new BsonDouble(n.ToDouble()),
                        _ => new BsonDecimal128(n.ToDecimal())
                    };
                default: throw new MongoErr(2, "Unknown type name: " + to);
            }
        }
        catch (Exception e) when (e is not MongoErr) { throw new MongoErr(241, "Failed to convert " + TypeName(v) + " to " + to + ": " + e.Message); }
    }

    // Value at a dotted path through documents only (no array traversal); null if missing.
    public static BsonValue Get(BsonValue d, string path)
    {
        foreach (var p in path.Split('.'))
        {
            if (d is BsonDocument doc && doc.TryGetValue(p, out var x)) d = x; else return null;
        }
        return d;
    }

    // Copy of d with the dotted path set to v (v == null removes it); copies only the documents on the path.
    public static BsonDocument With(BsonDocument d, string[] p, int i, BsonValue v)
    {
        var r = (BsonDocument)d.Clone();
        if (i == p.Length - 1)
        {
            if (v == null) r.Remove(p[i]); else r[p[i]] = v;
            return r;
        }
        r[p[i]] = With(r.TryGetValue(p[i], out var c) && c is BsonDocument cd ? cd : new BsonDocument(), p, i + 1, v);
        return r;
    }
}
