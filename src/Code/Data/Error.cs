/*
 * Maps one entry of the "error" MongoDB collection, holding when an error happened, its type, a
 * path and a message.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using CsvHelper.Configuration.Attributes;

namespace ELTEMEX.Code.Data {
    [BsonIgnoreExtraElements]
    public class Error {
		public static readonly string CollectionName = "error";

		[BsonId]
        [BsonIgnoreIfDefault]
		[Ignore]
        public ObjectId Id { get; set; }

        /// <summary>
        /// Timestamps are converted to local time when read back.
        /// </summary>
        [BsonElement("timestamp")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime Timestamp { get; set; }

        [BsonElement("type")]
        public ErrorType Type { get; set; }

        [BsonElement("path")]
        public string Path { get; set; }

        [BsonElement("message")]
        public string Message { get; set; }
    }
}
