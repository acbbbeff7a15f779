/*
 * Reads and writes the MongoDB collections for contractors, subcontractors, DBE vendors and
 * contract item quantities through static helpers that block on the driver's async calls. Every
 * method takes the database handle from the caller, opens its collection by the type's
 * CollectionName, and does its work in one try block. Any exception is written to the console and
 * turned into a fallback value: false, -1, null, an empty string, an empty list, or whatever a
 * dictionary or list had gathered before the failure. Lookups keyed by vendor build dictionaries
 * whose enumeration order is set by the sorting each method applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        #region Contractor

        /// <summary>
        /// With contractIds null every contractor is read; otherwise only those holding at least
        /// one listed contract, so an empty list matches none. Because C# prefers the overload that
        /// needs no default value, a call with only the database goes to the list overload below,
        /// so this one is reached only when contractIds is passed, even as an explicit null.
        /// </summary>
        public static Dictionary<string, Contractor> GetContractors(IMongoDatabase database, List<int> contractIds = null)
        {
            // Declared outside the try so that an exception after reading has begun still returns
            // the contractors already added.
            Dictionary<string, Contractor> result = new Dictionary<string, Contractor>();
            try
            {
                var collection = database.GetCollection<Contractor>(Contractor.CollectionName);
                var aggregate = collection.Aggregate();

                if (contractIds != null)
                {
                    aggregate = aggregate.Match(x => x.Contracts.Any(c => contractIds.Contains(c.ContractId)));
                }

                // A repeated VendorId keeps the first document read.
                aggregate.ForEachAsync(c => { if (!result.ContainsKey(c.VendorId)) result.Add(c.VendorId, c); }).Wait();

                if (result.Count > 0)
                {
                    // The dictionary is rebuilt in descending order of each contractor's summed
                    // TotalPaid over all its contracts, not just the filtered ones. For example,
                    // contracts paid 100 and 50 give 150, which enumerates before a contractor
                    // with a single contract paid 120.
                    result = result.OrderByDescending(x => x.Value.Contracts.Sum(c => c.TotalPaid))
                        .ToDictionary(k => k.Key, v => v.Value);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns every contractor document as stored, with no de-duplication by VendorId and no
        /// ordering, and an empty list on error.
        /// </summary>
        public static List<Contractor> GetContractors(IMongoDatabase database)
        {
            try
            {
                var collection = database.GetCollection<Contractor>(Contractor.CollectionName);
                return collection.Aggregate().ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<Contractor>();
            }
        }

        #endregion

        #region Subcontractors

        /// <summary>
        /// Returns false on any error, including a partial failure; with IsOrdered false the server
        /// still tries the remaining documents after one fails, so some may have been inserted even
        /// when this returns false.
        /// </summary>
        public static bool InsertSubcontractors(IMongoDatabase database, List<Subcontractor> data)
        {
            try
            {
                var collection = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);
                // BypassDocumentValidation skips any validator defined on the collection for these
                // inserts.
                var options = new InsertManyOptions {IsOrdered = false, BypassDocumentValidation = true};
                collection.InsertMany(data, options);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Replaces the whole stored document whose VendorId equals data.VendorId, inserting data
        /// when none matches.
        /// </summary>
        public static int UpsertSubcontractor(IMongoDatabase database, Subcontractor data)
        {
            try
            {
                var col = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);

                var result =
                    col.ReplaceOne(Builders<Subcontractor>.Filter.Eq(x => x.VendorId, data.VendorId),
                        data,
                        new UpdateOptions {IsUpsert = true});
                // MatchedCount is 1 when an existing document was replaced and 0 when a new one
                // was inserted; -1 below means the call failed.
                return (int) result.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Removes the entire subcontractor collection with all its documents and indexes, blocking
        /// until the drop finishes.
        /// </summary>
        public static bool DropSubcontractor(IMongoDatabase database)
        {
            try
            {
                database.DropCollectionAsync(Subcontractor.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        public static Subcontractor GetSubcontractor(IMongoDatabase database, string vendortId)
        {
            try
            {
                var col = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);
                var results = col.Find(x => x.VendorId == vendortId);

                // Counting and then fetching are two separate server queries. With no match, or on
                // any error, the result is null; with several matches, the first document the
                // server returns is used.
                return results.CountDocuments() == 0 ? null : results.First();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Works like the contractor dictionary method: a null contractIds reads all, a list keeps
        /// subcontractors holding any listed contract, and partial results survive an exception.
        /// </summary>
        public static Dictionary<string, Subcontractor> GetSubcontractors(IMongoDatabase database,
            List<int> contractIds = null)
        {
            Dictionary<string, Subcontractor> result = new Dictionary<string, Subcontractor>();
            try
            {
                var collection = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);
                var aggregate = collection.Aggregate();

                if (contractIds != null)
                {
                    aggregate = aggregate.Match(x => x.Contracts.Any(c => contractIds.Contains(c.ContractId)));
                }

                // As with contractors, a repeated VendorId keeps the first document read.
                aggregate.ForEachAsync(c => { if (!result.ContainsKey(c.VendorId)) result.Add(c.VendorId, c); }).Wait();

                if (result.Count > 0)
                {
                    // Order is by the sum of SubcontractorPaid across each subcontractor's
                    // contracts, largest first.
                    result = result.OrderByDescending(x => x.Value.Contracts.Sum(c => c.SubcontractorPaid))
                        .ToDictionary(k => k.Key, v => v.Value);
                }

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return result;
            }
        }

        /// <summary>
        /// Collects the VendorId of each subcontractor whose DbeType is true, in server order, with
        /// repeats kept; a failure returns the ids gathered so far.
        /// </summary>
        public static List<string> GetDbeSubcontractorIds(IMongoDatabase database)
        {
            List<string> result = new List<string>();
            try
            {
                var collection = database.GetCollection<Subcontractor>(Subcontractor.CollectionName);
                var aggregate = collection.Aggregate().Match(x => x.DbeType);

                aggregate.ForEachAsync(c => result.Add(c.VendorId)).Wait();

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return result;
            }
        }

        #endregion

        #region DBE Vendor

        /// <summary>
        /// Loads every DBE vendor document into memory; an empty list means either no vendors or an
        /// error.
        /// </summary>
        public static List<DbeVendor> GetAllDbeVendors(IMongoDatabase database)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                return col.Find(Builders<DbeVendor>.Filter.Empty).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<DbeVendor>();
            }
        }

        public static List<string> GetAllDbeVendorIds(IMongoDatabase database)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                var vendorIds = col
                    .Find(Builders<DbeVendor>.Filter.Empty)
                    .Project(v => v.VendorID)
                    .ToList();
                // Vendors with a null or empty VendorID are dropped, while repeated ids stay in
                // the list.
                vendorIds.RemoveAll(v => string.IsNullOrEmpty(v));
                return vendorIds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<string>();
            }
        }

        /// <summary>
        /// Unlike the subcontractor upsert, the match key here is CertificationNumber, so two
        /// records with the same VendorID but different certification numbers are stored
        /// separately.
        /// </summary>
        public static int UpsertDbeVendor(IMongoDatabase database, DbeVendor data)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);

                var result =
                    col.ReplaceOne(Builders<DbeVendor>.Filter.Eq(x => x.CertificationNumber,
                            data.CertificationNumber),
                        data,
                        new UpdateOptions {IsUpsert = true});
                // Returns 1 for a replaced document, 0 for a newly inserted one, and -1 from the
                // catch on error.
                return (int) result.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Counts every document in the collection; -1 signals an error so it can be told apart
        /// from an empty collection.
        /// </summary>
        public static long GetNumberOfDbeVendors(IMongoDatabase database)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                return
                    col.Find(Builders<DbeVendor>.Filter.Empty).CountDocuments();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }

        public static Dictionary<string, int> GetDbeVendorsByState(IMongoDatabase database)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                // Groups on the stored field physical_state and counts members with $sum of 1,
                // then sorts by that count, highest first. For example, three vendors in state A
                // and one in state B give A:3 then B:1, and the dictionary is filled in that
                // order.
                var aggregate = col.Aggregate()
                    .Group(new BsonDocument
                        {
                            {"_id", "$physical_state"},
                            {"count", new BsonDocument("$sum", 1)}
                        }
                    )
                    .Sort(new BsonDocument("count", -1));

                // The cursor yields batches; each MoveNext fetches the next batch, and the inner
                // loop walks the documents in it.
                using (var cursor = aggregate.ToCursor())
                {
                    while (cursor.MoveNext())
                    {
                        foreach (var doc in cursor.Current)
                        {
                            // Documents without a physical_state group under a null _id, which
                            // names no state and is left out.
                            if (!doc["_id"].IsBsonNull) result.Add(doc["_id"].AsString, doc["count"].AsInt32);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return result;
            }
        }

        /// <summary>
        /// Maps each VendorID to its BusinessName, and a failure part-way returns the pairs
        /// gathered so far.
        /// </summary>
        public static Dictionary<string, string> GetDbeVendorIdsAndNames(IMongoDatabase database)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                var aggregate = col.Aggregate();

                aggregate.Project(x => new {x.VendorID, x.BusinessName}).ForEachAsync(x =>
                {
                    // If a VendorID repeats, the last document read wins. A vendor with no
                    // VendorID has no key and is skipped.
                    if (x.VendorID == null) return;
                    if (result.ContainsKey(x.VendorID)) result[x.VendorID] = x.BusinessName;
                    else result.Add(x.VendorID, x.BusinessName);
                }).Wait();

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return result;
            }
        }

        /// <summary>
        /// Returns one PhysicalCity entry per vendor, so repeated and null cities are kept. A null
        /// state returns cities for all vendors, while any other value must equal PhysicalState
        /// exactly.
        /// </summary>
        public static List<string> GetDbeVendorsCities(IMongoDatabase database, string state = null)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                return state == null
                    ? col.Find(Builders<DbeVendor>.Filter.Empty).Project(x => x.PhysicalCity).ToList()
                    : col.Find(x => x.PhysicalState == state).Project(x => x.PhysicalCity).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<string>();
            }
        }

        /// <summary>
        /// Takes the city of the first vendor whose VendorID matches. An empty string stands for no
        /// such vendor, a null city, or an error.
        /// </summary>
        public static string GetDbeVendorCity(IMongoDatabase database, string vendorId)
        {
            try
            {
                var col = database.GetCollection<DbeVendor>(DbeVendor.CollectionName);
                return col.Find(x => x.VendorID == vendorId).Project(x => x.PhysicalCity).FirstOrDefault() ?? "";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Drops the whole DBE vendor collection, which empties the data read by every DBE vendor
        /// method above until vendors are stored again.
        /// </summary>
        public static bool DropDbeVendor(IMongoDatabase database)
        {
            try
            {
                database.DropCollectionAsync(DbeVendor.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        #endregion

        #region Quantity List

        /// <summary>
        /// Same unordered, validation-bypassing bulk insert as for subcontractors: false on any
        /// failure, even if some rows were written.
        /// </summary>
        public static bool InsertContractItemQuantity(IMongoDatabase database, List<ContractItemQuantity> data)
        {
            try
            {
                var collection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
                var options = new InsertManyOptions {IsOrdered = false, BypassDocumentValidation = true};
                collection.InsertMany(data, options);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns every quantity row for the given contract, in server order, or an empty list on
        /// error.
        /// </summary>
        public static List<ContractItemQuantity> GetContractItemQuantity(IMongoDatabase database, int contractId)
        {
            try
            {
                var collection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
                var aggregate = collection.Aggregate();
                return aggregate.Match(x => x.ContractId == contractId).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<ContractItemQuantity>();
            }
        }

        /// <summary>
        /// Overload keyed by item code: returns the quantity rows for this item across all
        /// contracts, or an empty list on error.
        /// </summary>
        public static List<ContractItemQuantity> GetContractItemQuantity(IMongoDatabase database, string itemCode)
        {
            try
            {
                var collection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
                var aggregate = collection.Aggregate();
                return aggregate.Match(x => x.ItemCode == itemCode).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return new List<ContractItemQuantity>();
            }
        }

        #endregion
    }
}
