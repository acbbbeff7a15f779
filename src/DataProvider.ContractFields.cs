/*
 * Reads and updates single fields of contract documents in the MongoDB collection named by
 * Contract.CollectionName, always finding the document by its integer ContractId. Update methods
 * send one UpdateOne built from Set, Push, PushEach or Inc operators and return the matched count:
 * 0 when no contract has that id, and -1 when an exception was caught and written to the console.
 * Read methods run an aggregation that matches the id and projects one field, and return an empty
 * list or DateTime.MinValue when nothing matched or the call failed. Each method catches
 * exceptions from its database work, and methods share no state beyond the database passed in.
 */
namespace ELTEMEX
{
    using ELTEMEX.Code.Data;
    using MongoDB.Driver;
    using System;
    using System.Collections.Generic;

    public partial class DataProvider
    {
        /// <summary>
        /// Overwrites the fields set at award time in a single atomic update, and replaces the
        /// whole Subcontracts list rather than merging it. It returns 1 whenever the contract
        /// exists, even if every value was already equal, because it reports MatchedCount and not
        /// ModifiedCount.
        /// </summary>
        public static int UpdateWinningBidOfContract(IMongoDatabase database, Contract data)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            // Starts at -1 so that a failure before the count is read still reports -1.
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The .Date calls drop the time of day, so an award time of 14:30 is stored as
                // 00:00 on the same day.
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, data.ContractId), Builders<Contract>.Update.Set<string>(c => c.VendorId, data.VendorId).Set(c => c.Status, data.Status).Set(c => c.ContractType, data.ContractType).Set(c => c.DbeCommitment, data.DbeCommitment).Set(c => c.TotalBidAmount, data.TotalBidAmount).Set(c => c.AwardDate, data.AwardDate.Date).Set(c => c.StartDate, data.StartDate.Date).Set(c => c.BidDays, data.BidDays).Set(c => c.DailyDbeAmount, data.DailyDbeAmount).Set(c => c.Subcontracts, data.Subcontracts));
                // UpdateOne matches at most one document, so after the cast from long this is 0 or
                // 1.
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Replaces the entire Categories array with the caller's list, so any category left out of
        /// contract.Categories is removed.
        /// </summary>
        public static int UpdateCategoryOfContract(IMongoDatabase database, Contract contract)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<Contract>.Update.Set<List<Category>>(c => c.Categories, contract.Categories));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Overload that appends one category with $push; calling it twice with the same category
        /// stores it twice, since $push does not check for duplicates.
        /// </summary>
        public static int UpdateCategoryOfContract(IMongoDatabase database, int contractId, Category category)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<Contract>.Update.Push<Category>(c => c.Categories, category));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Writes the subcontract list and VendorId in the same update, so the two change together
        /// or not at all.
        /// </summary>
        public static int UpdateSubcontractOfContract(IMongoDatabase database, Contract contract)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<Contract>.Update.Set<List<Subcontract>>(c => c.Subcontracts, contract.Subcontracts).Set(c => c.VendorId, contract.VendorId));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Replaces the whole Items array; use the overload below to add one item without resending
        /// the list.
        /// </summary>
        public static int UpdateItemOfContract(IMongoDatabase database, Contract contract)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<Contract>.Update.Set<List<Item>>(c => c.Items, contract.Items));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Appends a single item with $push, leaving existing items untouched; repeated calls add
        /// duplicates.
        /// </summary>
        public static int UpdateItemOfContract(IMongoDatabase database, int contractId, Item item)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<Contract>.Update.Push<Item>(c => c.Items, item));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Appends a batch of item payments and raises TotalItemPayments by their summed
        /// CurrentPaidAmount in one update, so the array and the running total are written
        /// together. For example, two ItemPayments with nested amounts 100 and 50, plus one whose
        /// Payments is null, raise the total by 150. Because the total uses Inc, sending the same
        /// batch twice appends it twice and adds 300.
        /// </summary>
        public static int AddItemPaymentOfContract(IMongoDatabase database, int contractId, List<ItemPayment> payments)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                double totalPayments = 0.0;
                // Entries with a null or empty Payments list add nothing to the sum; a null
                // payments argument throws here and the method returns -1 without writing.
                payments.ForEach(delegate (ItemPayment p) {
                    if ((p.Payments != null) && (p.Payments.Count > 0))
                    {
                        p.Payments.ForEach(pp => totalPayments += pp.CurrentPaidAmount);
                    }
                });
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                // Status is set to In_Progress on every successful match, even if the batch is
                // empty, because $each with no elements and an increment of 0 are still valid.
                result = collection.UpdateOne(Builders<Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<Contract>.Update.PushEach<ItemPayment>(c => c.ItemPayments, payments).Inc(c => c.TotalItemPayments, totalPayments).Set(c => c.Status, ContractStatus.In_Progress));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }

        /// <summary>
        /// Returns only the ItemPayments array of the matching contract, not the whole document.
        /// The stored list is returned as is; an empty list is substituted only when no contract
        /// matched or the query failed.
        /// </summary>
        public static List<ItemPayment> GetAllItemPaymentsOfContract(IMongoDatabase database, int contractId)
        {
            List<ItemPayment> itemPayments;
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // FirstOrDefault on the aggregation cursor yields null when no document has this
                // id, which the next line turns into an empty list.
                var result = collection.Aggregate().Match<Contract>(x => x.ContractId == contractId).Project(x => new { x.ItemPayments }).FirstOrDefault();
                itemPayments = (result != null) ? result.ItemPayments : new List<ItemPayment>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                itemPayments = new List<ItemPayment>();
            }
            return itemPayments;
        }

        /// <summary>
        /// Same projection pattern as the item payments read, applied to the PrimePayments array.
        /// </summary>
        public static List<PrimePayment> GetAllPrimePaymentsOfContract(IMongoDatabase database, int contractId)
        {
            List<PrimePayment> primePayments;
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Aggregate().Match<Contract>(x => x.ContractId == contractId).Project(x => new { x.PrimePayments }).FirstOrDefault();
                primePayments = (result != null) ? result.PrimePayments : new List<PrimePayment>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                primePayments = new List<PrimePayment>();
            }
            return primePayments;
        }

        /// <summary>
        /// Same projection pattern, applied to the Subcontracts array.
        /// </summary>
        public static List<Subcontract> GetAllSubcontractsOfContract(IMongoDatabase database, int contractId)
        {
            List<Subcontract> subcontracts;
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Aggregate().Match<Contract>(x => x.ContractId == contractId).Project(x => new { x.Subcontracts }).FirstOrDefault();
                subcontracts = (result != null) ? result.Subcontracts : new List<Subcontract>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                subcontracts = new List<Subcontract>();
            }
            return subcontracts;
        }

        /// <summary>
        /// DateTime.MinValue is the sentinel for both "no such contract" and "query failed", so
        /// callers must compare against it before using the date.
        /// </summary>
        public static DateTime GetAwardDate(IMongoDatabase database, int contractId)
        {
            DateTime awardDate;
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Aggregate().Match<Contract>(x => x.ContractId == contractId).Project(x => new { x.AwardDate }).FirstOrDefault();
                // When the award date was written by UpdateWinningBidOfContract, its time part is
                // already midnight.
                awardDate = (result != null) ? result.AwardDate : DateTime.MinValue;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                awardDate = DateTime.MinValue;
            }
            return awardDate;
        }

        /// <summary>
        /// Uses the same MinValue sentinel as GetAwardDate, applied to the StartDate field.
        /// </summary>
        public static DateTime GetStartDate(IMongoDatabase database, int contractId)
        {
            DateTime startDate;
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.Aggregate().Match<Contract>(x => x.ContractId == contractId).Project(x => new { x.StartDate }).FirstOrDefault();
                startDate = (result != null) ? result.StartDate : DateTime.MinValue;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                startDate = DateTime.MinValue;
            }
            return startDate;
        }

        /// <summary>
        /// Like AddItemPaymentOfContract, but sums CurrentAmountPaid directly on each PrimePayment,
        /// because prime payments have no nested list. Payments of 200 and 300 raise
        /// TotalPrimePayments by 500 and push both entries.
        /// </summary>
        public static int AddPrimePaymentOfContract(IMongoDatabase database, int contractId, List<PrimePayment> payments)
        {
            IMongoCollection<Contract> collection;
            UpdateResult result;
            int matchedCount = -1;
            try
            {
                double totalPayments = 0.0;
                // The sum is computed before the update is sent, so an exception here leaves the
                // document unchanged and the method returns -1.
                payments.ForEach(p => totalPayments += p.CurrentAmountPaid);
                collection = database.GetCollection<Contract>(Contract.CollectionName);
                // The lambda filter matches on ContractId just like the Builders filter used
                // elsewhere in this class.
                result = collection.UpdateOne(c => c.ContractId == contractId, Builders<Contract>.Update.PushEach<PrimePayment>(c => c.PrimePayments, payments).Inc(c => c.TotalPrimePayments, totalPayments).Set(c => c.Status, ContractStatus.In_Progress));
                matchedCount = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                matchedCount = -1;
            }
            return matchedCount;
        }
    }
}
