using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using CsvHelper;
using System.IO;
using System.Globalization;
using MongoDB.Bson.Serialization.Serializers;

namespace ELTEMEX
{
    public partial class DataProvider
    {

        /**
         *  Utility function for searching for all item codes in a given date range and do group by operations for dbe for each county
         *  and return dictionary of items with their payment per county
         */
        public static Dictionary<string, List<Code.Data.PaymentPerCounty>> GetAllItemCodesPerCountyDbePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {


            // SpecifyKind relabels the time as UTC without shifting it, so the calendar day the
            // caller picked is the day matched. A ToUniversalTime call here would move the
            // boundary by the local offset.
            startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
            // endDate becomes midnight after the end day, and the match below uses $lt, so a
            // payment stamped at any time on the end day falls inside the range.
            endDate = DateTime.SpecifyKind(endDate.Date.AddDays(1), DateTimeKind.Utc);

            /* first define our return value, essentially a dictionary and the fields to return */
            Dictionary<string, List<Code.Data.PaymentPerCounty>> returnValue = new Dictionary<string, List<Code.Data.PaymentPerCounty>>();


            // Any failure, including a cast error while reading results, is written to the
            // console below and passed on to the caller, so a partial dictionary is never
            // returned as if it were complete.
            try
            {
                // Each document is one item code holding an array of payments. All work happens in
                // the aggregation pipeline on the server.
                var collection = database.GetCollection<Code.Data.ItemCode>(Code.Data.ItemCode.CollectionName);

                /*  $unwind stage, unwind the payments before we do any manipulations
                        {
                            $unwind: 
                                 { 
                                    path: "$payments" 
                                 }
                         }
                 */
                var unwindPipeline = collection.Aggregate().Unwind("payments");

                /*
                    Match stage to match dbe payments by our date range
                    {
                        $match: 
                            { 
                                "payments.date": 
                                    { 
                                        $gte: startDate, 
                                        $lt: endDate 
                                     },
                                "payments.dbe_type": true
                             } 
                    } 
                 */

                var matchStage = new BsonDocument
                        {
                            { "payments.date", new BsonDocument
                            {
                                { "$gte", startDate },
                                { "$lt", endDate }
                            } },
                            {
                                "payments.dbe_type", true
                            }
                        };

                // The match runs after the unwind so that the date and dbe_type tests apply to
                // each payment on its own rather than to the whole array. Only payments with
                // dbe_type set to boolean true are kept.
                var matchPipeline = unwindPipeline.Match(matchStage);

                /*
                 * $group stage, sum the payments for each code and county
                 *      {
                            $group:
                            {
                                _id: { code: '$code', county: '$payments.county' }, 
                                payment_per_county: 
                                { 
                                    $sum: '$payments.paid_amount' 
                                }
                            }
                        }
                    */

                var group = new BsonDocument
                {
                    { "_id", new BsonDocument
                        {
                            {"code" , "$code"},
                            {"county", "$payments.county"}
                        } },
                    {
                        "payment_per_county", new BsonDocument
                        {
                            {"$sum" , "$payments.paid_amount"}
                        }
                    }
                };

                // The first group sums every matched payment for each code and county pair. For
                // example, payments of 100.0 and 50.5 for one code in one county become a single
                // row with 150.5.
                var groupPipeline = matchPipeline.Group(group);


                /*
                 * $group stage, for each code group by each county and push into an array
                        {
                            $group:
                            {
                                _id: "$_id.code" ,
                                counties: 
                                {
                                    $push: 
                                    {
                                        county: '$_id.county', 
                                        payment: '$payment_per_county'
                                    }
                                }
                            }
                        }
                        
                 */


                group = new BsonDocument
                {
                    { "_id", "$_id.code" },
                    {
                        "counties", new BsonDocument
                        {
                            {"$push" ,
                                new BsonDocument
                                {
                                    {"county", "$_id.county" },
                                    {"payment" , "$payment_per_county"}
                                }
                            }
                        }
                    }
                };


                // The second group regroups by code alone, so every code appears exactly once.
                // This is what keeps the Add call below from ever meeting a duplicate key.
                groupPipeline = groupPipeline.Group(group);


                /*
                 * Sequnetilize through all the buckets and put in our dictionary
                 */
                using (var cursor = groupPipeline.ToCursor())
                {
                    // Results arrive in batches. Every batch has to be walked, because a single
                    // batch may not hold all the codes.
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (var document in batch)
                        {
                            // The code must be stored as a string. A numeric or missing code makes
                            // AsString throw, which the catch passes on to the caller.
                            string itemCode = document["_id"].AsString;
                            // Each key is unique because the second group stage produced one
                            // document per code.
                            returnValue.Add(itemCode, new List<Code.Data.PaymentPerCounty>());

                            // A code with no matching payments in the range never reaches this
                            // point, so every list here holds at least one county.
                            foreach (var item in document["counties"].AsBsonArray)
                            {
                                // AsString fails on a payment with no county, because the group
                                // then keys it as null. AsDouble needs the summed paid_amount to
                                // be a double; a sum of integer amounts comes back as an integer
                                // and fails.
                                returnValue[itemCode].Add(new Code.Data.PaymentPerCounty
                                {
                                    County = item["county"].AsString,
                                    Payment = item["payment"].AsDouble
                                });
                            }
                        }
                    }
                }
                    // This holds every code that had at least one DBE payment in the range, with
                    // one entry per county.
                    return returnValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /**
         *  Utility function for searching for all item codes in a given date range and do group by operations for each county
         *  and return dictionary of items with their payment per county
         */
        public static Dictionary<string, List<Code.Data.PaymentPerCounty>> GetAllItemCodesPerCountyPayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            // SpecifyKind labels the date as UTC without shifting it, so the date boundaries are
            // the calendar days the caller chose.
            startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
            // endDate becomes midnight after the end day and is compared with $lt below, so the
            // whole end day counts.
            endDate = DateTime.SpecifyKind(endDate.Date.AddDays(1), DateTimeKind.Utc);

            /* first define our return value, essentially a dictionary and the fields to return */
            Dictionary<string, List<Code.Data.PaymentPerCounty>> returnValue = new Dictionary<string, List<Code.Data.PaymentPerCounty>>();

            // On failure the exception is passed on to the caller, not a partial dictionary.
            try
            {
                var collection = database.GetCollection<Code.Data.ItemCode>(Code.Data.ItemCode.CollectionName);

                /*  $unwind stage, unwind the payments before we do any manipulations
                        {
                            $unwind: 
                                 { 
                                    path: "$payments" 
                                 }
                         }
                 */
                var unwindPipeline = collection.Aggregate().Unwind("payments");

                /*
                    Match stage to match by our date range
                    {
                        $match: 
                            { 
                                "payments.date": 
                                    { 
                                        $gte: startDate, 
                                        $lt: endDate 
                                     }
                             } 
                    } 
                 */

                var matchStage = new BsonDocument
                        {
                            { "payments.date", new BsonDocument
                            {
                                { "$gte", startDate },
                                { "$lt", endDate }
                            } }
                        };
                // This is the same range test as the DBE report but with no dbe_type filter, so
                // every payment in the range counts.
                var matchPipeline = unwindPipeline.Match(matchStage);

                /*
                 * $group stage, sum the payments for each code and county
                 *      {
                            $group:
                            {
                                _id: { code: '$code', county: '$payments.county' }, 
                                payment_per_county: 
                                { 
                                    $sum: '$payments.paid_amount' 
                                }
                            }
                        }
                    */

                var group = new BsonDocument
                {
                    { "_id", new BsonDocument
                        {
                            {"code" , "$code"},
                            {"county", "$payments.county"}
                        } },
                    {
                        "payment_per_county", new BsonDocument
                        {
                            {"$sum" , "$payments.paid_amount"}
                        }
                    }
                };

                // This stage gives one summed row per code and county pair.
                var groupPipeline = matchPipeline.Group(group);


                /*
                 * $group stage, for each code group by each county and push into an array
                        {
                            $group:
                            {
                                _id: "$_id.code" ,
                                counties: 
                                {
                                    $push: 
                                    {
                                        county: '$_id.county', 
                                        payment: '$payment_per_county'
                                    }
                                }
                            }
                        }
                        
                 */


                group = new BsonDocument
                {
                    { "_id", "$_id.code" },
                    {
                        "counties", new BsonDocument
                        {
                            {"$push" ,
                                new BsonDocument
                                {
                                    {"county", "$_id.county" },
                                    {"payment" , "$payment_per_county"}
                                }
                            }
                        }
                    }
                };


                // Grouping again by code alone gives one document per code, which keeps the Add
                // calls below free of duplicate keys.
                groupPipeline = groupPipeline.Group(group);


                /*
                 * Sequnetilize through all the buckets and put in our dictionary
                 */
                using (var cursor = groupPipeline.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (var document in batch)
                        {
                            string itemCode = document["_id"].AsString;
                            // The key is unique here because of the second group stage.
                            returnValue.Add(itemCode, new List<Code.Data.PaymentPerCounty>());

                            foreach (var item in document["counties"].AsBsonArray)
                            {
                                // County must be a string and the payment sum must be a double, or
                                // the cast throws and the caller gets the exception.
                                returnValue[itemCode].Add(new Code.Data.PaymentPerCounty
                                {
                                    County = item["county"].AsString,
                                    Payment = item["payment"].AsDouble
                                });
                            }
                        }
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /**
         *  Utility function for searching for all counties  in a given date range and group by counties for each item code
         *  return dictionary of counties with their payment per itemcode
         */
        public static Dictionary<string, List<Code.Data.PaymentPerItemCode>> GetAllCountiesPerItemCodePayments(IMongoDatabase database, DateTime startDate, DateTime endDate)
        {
            // The date is relabelled as UTC, not converted, so the day boundaries match what the
            // caller picked.
            startDate = DateTime.SpecifyKind(startDate.Date, DateTimeKind.Utc);
            // The end date becomes midnight after the end day and is tested with $lt, so payments
            // later that day are included.
            endDate = DateTime.SpecifyKind(endDate.Date.AddDays(1), DateTimeKind.Utc);

            /* first define our return value, essentially a dictionary and the fields to return */
            Dictionary<string, List<Code.Data.PaymentPerItemCode>> returnValue = new Dictionary<string, List<Code.Data.PaymentPerItemCode>>();

            // Failures are written to the console below and passed on to the caller.
            try
            {
                var collection = database.GetCollection<Code.Data.ItemCode>(Code.Data.ItemCode.CollectionName);

                /*  $unwind stage, unwind the payments before we do any manipulations
                        {
                            $unwind: 
                                 { 
                                    path: "$payments" 
                                 }
                         }
                 */
                var unwindPipeline = collection.Aggregate().Unwind("payments");

                /*
                    Match stage to match by our date range
                    {
                        $match: 
                            { 
                                "payments.date": 
                                    { 
                                        $gte: startDate, 
                                        $lt: endDate 
                                     }
                             } 
                    } 
                 */

                var matchStage = new BsonDocument
                        {
                            { "payments.date", new BsonDocument
                            {
                                { "$gte", startDate },
                                { "$lt", endDate }
                            } }
                        };
                // This matches the same payments as the code-first report; only the grouping order
                // differs.
                var matchPipeline = unwindPipeline.Match(matchStage);

                /*
                 * $group stage, sum the payments for each county and code
                 *      {
                            $group:
                            {
                                _id: { county: '$payments.county', code: '$code' }, 
                                desc: 
                                { 
                                    $first: '$description' 
                                },
                                payment_per_county: 
                                { 
                                    $sum: '$payments.paid_amount' 
                                }
                            }
                        }
                    */

                var group = new BsonDocument
                {
                    { "_id", new BsonDocument
                        {
                            {"county", "$payments.county"},
                            {"code" , "$code"}
                        } },
                    {"desc", new BsonDocument
                        {
                            {
                                "$first" , "$description"
                            }
                        }
                    },
                    {
                        "payment_per_county", new BsonDocument
                        {
                            {"$sum" , "$payments.paid_amount"}
                        }
                    }
                };

                // $first takes the description of whichever document in the group comes first. The
                // order is not fixed, so codes whose documents disagree on description may show
                // either one.
                var groupPipeline = matchPipeline.Group(group);


                /*
                 * $group stage, for each county group by each code and push into an array
                        {
                            $group:
                            {
                                _id: "$_id.county" ,
                                codes: 
                                {
                                    $push: 
                                    {
                                        code: '$_id.code', 
                                        desc: '$desc',
                                        payment: '$payment_per_county'
                                    }
                                }
                            }
                        }
                        
                 */


                group = new BsonDocument
                {
                    { "_id", "$_id.county" },
                    {
                        "codes", new BsonDocument
                        {
                            {"$push" ,
                                new BsonDocument
                                {
                                    {"code", "$_id.code" },
                                    {"desc", "$desc" },
                                    {"payment" , "$payment_per_county"}
                                }
                            }
                        }
                    }
                };


                // The second group makes one document per county, so each county key appears once
                // in the dictionary.
                groupPipeline = groupPipeline.Group(group);


                /*
                 * Sequnetilize through all the buckets and put in our dictionary
                 */
                using (var cursor = groupPipeline.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var batch = cursor.Current;
                        foreach (var document in batch)
                        {
                            // A payment without a county is grouped under a null key, and AsString
                            // then throws on it.
                            string county = document["_id"].AsString;
                            returnValue.Add(county, new List<Code.Data.PaymentPerItemCode>());

                            foreach (var item in document["codes"].AsBsonArray)
                            {
                                // The description must be a string. A code whose description is
                                // missing ends the read, and the caller gets the exception.
                                returnValue[county].Add(new Code.Data.PaymentPerItemCode
                                {
                                    ItemCode = item["code"].AsString,
                                    ItemDescription = item["desc"].AsString,
                                    Payment = item["payment"].AsDouble
                                });
                            }
                        }
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /**
         *  Drops the entire item code collection in the database
         *  @param database: database object
         */
        public static bool DropItemCode(IMongoDatabase database)
        {
            try
            {
                // This blocks on the async drop so the method can return a plain success flag. The
                // collection and all its data are removed.
                database.DropCollectionAsync(Code.Data.ItemCode.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Insert log documents into logs collection
         *  @param database: mongo database instance
         *  @param logs: list of logs
         */
        public static bool InsertLogs(IMongoDatabase database, List<Code.Data.Error> logs)
        {
            try
            {
                // Logs go into their own collection, separate from the item codes.
                var collection = database.GetCollection<Code.Data.Error>(Code.Data.Error.CollectionName);
                var options = new InsertManyOptions();
                // Unordered insert keeps inserting the remaining logs after one fails. The driver
                // still throws at the end, so false can come back even when most logs were stored.
                options.IsOrdered = false;
                // Schema validation on the collection is skipped, so log documents are stored even
                // if they do not satisfy it.
                options.BypassDocumentValidation = true;
                collection.InsertMany(logs, options);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Get total number of logs in the error collection
         *  @param database: database object
         */
        public static long GetTotalNumberOfLogs(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Error>(Code.Data.Error.CollectionName);
                // Counts with an empty filter, so every log is included.
                return collection.Find(Builders<Code.Data.Error>.Filter.Empty).CountDocuments();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // -1 marks a failure so the caller can tell it apart from a real count of zero.
                return -1;
            }
        }

        /**
         *  Load logs within a timestamp range
         *  @param database: database object
         *  @param startTimestamp: earliest timestamp to include
         *  @param endTimestamp: latest timestamp to include
         */
        public static List<Code.Data.Error> GetLogs(IMongoDatabase database, DateTime startTimestamp, DateTime endTimestamp)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Error>(Code.Data.Error.CollectionName);

                // Both ends of the range are inclusive. Results come newest first, and the whole
                // range is loaded into memory at once.
                return collection.Aggregate()
                        .Match(x => x.Timestamp >= startTimestamp && x.Timestamp <= endTimestamp)
                        .SortByDescending(x => x.Timestamp)
                        .ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<Code.Data.Error>();
            }
        }

        /**
         *  Load logs with offset and page size
         *  @param database: database object
         *  @param offset: offset for skipping some results
         *  @param pageSize: number of results to return
         */
        public static List<Code.Data.Error> GetLogs(IMongoDatabase database, int offset, int pageSize)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Error>(Code.Data.Error.CollectionName);

                // Sorting newest first before Skip and Limit keeps the pages stable. For example,
                // offset 40 with pageSize 20 returns the 41st to 60th newest logs.
                return collection.Aggregate().SortByDescending(x => x.Timestamp).Skip(offset).Limit(pageSize).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // An empty list is returned on failure as well as past the last page, so the two
                // cannot be told apart here.
                return new List<Code.Data.Error>();
            }
        }

        /**
         *  Export all logs
         *  @param database: database object
         *  @param path: export path
         */
        public static bool ExportAllLogs(IMongoDatabase database, string path)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Error>(Code.Data.Error.CollectionName);

                // Newest first, matching the order used for paging.
                var results = collection.Aggregate()
                    .SortByDescending(x => x.Timestamp);

                // The cursor streams the results so the full log set is never held in memory at
                // once.
                using (var cursor = results.ToCursor())
                {
                    // StreamWriter replaces any existing file at this path.
                    using (var writer = new StreamWriter(path))
                    using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                    {
                        while (cursor.MoveNext())
                        {
                            var batch = cursor.Current;
                            // Records are written batch by batch as the cursor returns them.
                            csv.WriteRecords(batch);
                            // Flushing each batch pushes rows to the file as it goes. If a later
                            // batch fails, the rows already written stay in the file and the
                            // method returns false.
                            csv.Flush();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Drops the entire error collection in the database
         *  @param database: database object
         */
        public static bool DropError(IMongoDatabase database)
        {
            try
            {
                // This blocks on the async drop and removes every stored log.
                database.DropCollectionAsync(Code.Data.Error.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Insert Contractors documents into database
         *  @param database: mongo database instance
         *  @param data: list of contractors
         */
        public static bool InsertContractors(IMongoDatabase database, List<Code.Data.Contractor> data)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Contractor>(Code.Data.Contractor.CollectionName);
                var options = new InsertManyOptions();
                // Unordered insert continues past documents that fail, but the call still throws
                // afterwards and returns false.
                options.IsOrdered = false;
                options.BypassDocumentValidation = true;
                collection.InsertMany(data, options);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Update the contractor information or insert if it does not exist
         *  @param database: database object
         *  @param data: new contractor 
         *  @return: 1 if update successful 0 if insert success -1 if failed
         */
        public static int UpsertContractor(IMongoDatabase database, Code.Data.Contractor data)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Contractor>(Code.Data.Contractor.CollectionName);
                // Contractors are matched by VendorId, and the whole document is replaced, not
                // merged. If none matches, the upsert inserts data as a new document.
                var result = collection.ReplaceOne(Builders<Code.Data.Contractor>.Filter.Eq(x =>x.VendorId, data.VendorId), data, new UpdateOptions { IsUpsert = true });
                // MatchedCount is 1 when an existing contractor was replaced and 0 when a new one
                // was inserted. The catch below supplies -1.
                return (int) result.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        /**
         *  Drops the entire contractor collection in the database
         *  @param database: database object
         */
        public static bool DropContractor(IMongoDatabase database)
        {
            try
            {
                // This removes every contractor record.
                database.DropCollectionAsync(Code.Data.Contractor.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /**
         *  Get a contractor based on the vendorId
         *  @param database: database object
         *  @param vendortId: database vendor id
         *  @return: vendor 
         */
        public static Code.Data.Contractor GetContractor(IMongoDatabase database, string vendortId)
        {
            try
            {
                var collection = database.GetCollection<Code.Data.Contractor>(Code.Data.Contractor.CollectionName);


                // This finds contractors by VendorId. If several share the id, the first one
                // returned is used.
                var results = collection.Find(x => x.VendorId == vendortId);
                // This check and First each run a separate query against the server.
                if (results.CountDocuments() == 0)
                {
                    // Null means no contractor was found. The catch below also returns null on
                    // error, so the two cases look the same to the caller.
                    return null;
                }
                else
                {
                    return results.First();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }
    }
}
