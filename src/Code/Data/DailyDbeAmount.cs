/*
 * Maps a stored pair of a date-only value and an amount. The FieldName constants repeat the BSON
 * element names and must match them.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace ELTEMEX.Code.Data
{
    public class DailyDbeAmount
    {
        [BsonElement("date"), BsonDateTimeOptions(DateOnly = true)]
        public DateTime Date { get; set; }

        public const String DateFieldName = "date";

        [BsonElement("amount")]
        public double Amount { get; set; }

        public const String AmountFieldName = "amount";
    }
}
