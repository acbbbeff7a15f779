namespace ELTEMEX
{
    using ELTEMEX.Code.Data;
    using MongoDB.Driver;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers over the contracts collection. Updates return the matched count (0 when no
    /// contract has the id, 1 when one does) or -1 on any exception; reads return an empty list or
    /// DateTime.MinValue when no contract matches or the read fails.
    /// </summary>
    public partial class DataProvider
    {
        public static int UpdateWinningBidOfContract(IMongoDatabase database, ELTEMEX.Code.Data.Contract data)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // AwardDate and StartDate are stored with the time of day cut off, so later reads
                // return midnight of the chosen day. Subcontracts are replaced wholesale along
                // with the bid fields, so the caller must pass the full list.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, data.ContractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Set<string>(c => c.VendorId, data.VendorId).Set(c => c.Status, data.Status).Set(c => c.ContractType, data.ContractType).Set(c => c.DbeCommitment, data.DbeCommitment).Set(c => c.TotalBidAmount, data.TotalBidAmount).Set(c => c.AwardDate, data.AwardDate.Date).Set(c => c.StartDate, data.StartDate.Date).Set(c => c.BidDays, data.BidDays).Set(c => c.DailyDbeAmount, data.DailyDbeAmount).Set(c => c.Subcontracts, data.Subcontracts), null, new System.Threading.CancellationToken());
                // MatchedCount counts documents found, not changed; setting values equal to the
                // stored ones still returns 1.
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int UpdateCategoryOfContract(IMongoDatabase database, ELTEMEX.Code.Data.Contract contract)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Replaces the whole Categories array with the caller's list; a null list stores
                // null rather than an empty array.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Set<List<ELTEMEX.Code.Data.Category>>(c => c.Categories, contract.Categories), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int UpdateCategoryOfContract(IMongoDatabase database, int contractId, ELTEMEX.Code.Data.Category category)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Appends one category without checking for an existing equal entry, so calling
                // twice stores a duplicate.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Push<ELTEMEX.Code.Data.Category>(c => c.Categories, category), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int UpdateSubcontractOfContract(IMongoDatabase database, ELTEMEX.Code.Data.Contract contract)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Replaces the subcontract list and the VendorId together, so the caller's
                // contract must carry both current values.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Set<List<Subcontract>>(c => c.Subcontracts, contract.Subcontracts).Set(c => c.VendorId, contract.VendorId), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int UpdateItemOfContract(IMongoDatabase database, ELTEMEX.Code.Data.Contract contract)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Replaces the whole Items array; use the overload that takes a single item to
                // append instead.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contract.ContractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Set<List<Item>>(c => c.Items, contract.Items), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int UpdateItemOfContract(IMongoDatabase database, int contractId, Item item)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Appends one item; duplicates are not checked.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<ELTEMEX.Code.Data.Contract>.Update.Push<Item>(c => c.Items, item), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static int AddItemPaymentOfContract(IMongoDatabase database, int contractId, List<ItemPayment> payments)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                // The running total sums CurrentPaidAmount over every inner payment of every
                // ItemPayment. For example, two item payments holding inner amounts 100 and 250,
                // and 40, add 390. Item payments with a null or empty inner list add nothing but
                // are still pushed.
                double totalPayments = 0.0;
                payments.ForEach(delegate (ItemPayment p) {
                    if ((p.Payments != null) && (p.Payments.Count > 0))
                    {
                        p.Payments.ForEach(pp => totalPayments += pp.CurrentPaidAmount);
                    }
                });
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // The pushes, the total increment and the status change go in one UpdateOne, so
                // they apply together to the matched document. Inc adds to the stored
                // TotalItemPayments rather than replacing it, so sending the same payments twice
                // counts them twice. Status becomes In_Progress on every call that matches, even
                // when the computed total is zero.
                result = collection.UpdateOne(Builders<ELTEMEX.Code.Data.Contract>.Filter.Eq<int>(x => x.ContractId, contractId), Builders<ELTEMEX.Code.Data.Contract>.Update.PushEach<ItemPayment>(c => c.ItemPayments, payments, null, null, null).Inc(c => c.TotalItemPayments, totalPayments).Set(c => c.Status, ELTEMEX.Code.Data.ContractStatus.In_Progress), null, new System.Threading.CancellationToken());
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }

        public static List<ItemPayment> GetAllItemPaymentsOfContract(IMongoDatabase database, int contractId)
        {
            List<ItemPayment> itemPayments;
            try
            {
                IMongoCollection<ELTEMEX.Code.Data.Contract> collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Projects only ItemPayments, so the rest of the contract is not read. A matched
                // contract whose ItemPayments field is null or missing can return null rather than
                // an empty list, so callers should check both.
                var result = collection.Aggregate().Match<ELTEMEX.Code.Data.Contract>(x => x.ContractId == contractId).Project(x => new { x.ItemPayments }).FirstOrDefault(new System.Threading.CancellationToken());
                itemPayments = (result != null) ? result.ItemPayments : new List<ItemPayment>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                itemPayments = new List<ItemPayment>();
            }
            return itemPayments;
        }

        public static List<PrimePayment> GetAllPrimePaymentsOfContract(IMongoDatabase database, int contractId)
        {
            List<PrimePayment> primePayments;
            try
            {
                IMongoCollection<ELTEMEX.Code.Data.Contract> collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Only PrimePayments is projected; a matched contract without that field can yield
                // null here, not an empty list.
                var result = collection.Aggregate().Match<ELTEMEX.Code.Data.Contract>(x => x.ContractId == contractId).Project(x => new { x.PrimePayments }).FirstOrDefault(new System.Threading.CancellationToken());
                primePayments = (result != null) ? result.PrimePayments : new List<PrimePayment>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                primePayments = new List<PrimePayment>();
            }
            return primePayments;
        }

        public static List<Subcontract> GetAllSubcontractsOfContract(IMongoDatabase database, int contractId)
        {
            List<Subcontract> subcontracts;
            try
            {
                IMongoCollection<ELTEMEX.Code.Data.Contract> collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Only Subcontracts is projected; a matched contract without that field can yield
                // null here.
                var result = collection.Aggregate().Match<ELTEMEX.Code.Data.Contract>(x => x.ContractId == contractId).Project(x => new { x.Subcontracts }).FirstOrDefault(new System.Threading.CancellationToken());
                subcontracts = (result != null) ? result.Subcontracts : new List<Subcontract>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                subcontracts = new List<Subcontract>();
            }
            return subcontracts;
        }

        public static DateTime GetAwardDate(IMongoDatabase database, int contractId)
        {
            DateTime awardDate;
            try
            {
                IMongoCollection<ELTEMEX.Code.Data.Contract> collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                var result = collection.Aggregate().Match<ELTEMEX.Code.Data.Contract>(x => x.ContractId == contractId).Project(x => new { x.AwardDate }).FirstOrDefault(new System.Threading.CancellationToken());
                // DateTime.MinValue stands for both "no such contract" and "read failed", so
                // callers cannot tell them apart.
                awardDate = (result != null) ? result.AwardDate : DateTime.MinValue;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                awardDate = DateTime.MinValue;
            }
            return awardDate;
        }

        public static DateTime GetStartDate(IMongoDatabase database, int contractId)
        {
            DateTime startDate;
            try
            {
                IMongoCollection<ELTEMEX.Code.Data.Contract> collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                var result = collection.Aggregate().Match<ELTEMEX.Code.Data.Contract>(x => x.ContractId == contractId).Project(x => new { x.StartDate }).FirstOrDefault(new System.Threading.CancellationToken());
                // DateTime.MinValue is returned for both a missing contract and a failed read.
                startDate = (result != null) ? result.StartDate : DateTime.MinValue;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                startDate = DateTime.MinValue;
            }
            return startDate;
        }

        public static int AddPrimePaymentOfContract(IMongoDatabase database, int contractId, List<PrimePayment> payments)
        {
            IMongoCollection<ELTEMEX.Code.Data.Contract> collection;
            UpdateResult result;
            int num = -1;
            try
            {
                double totalPayments = 0.0;
                // Unlike item payments, each PrimePayment adds its own CurrentAmountPaid directly.
                // A null entry in the list throws here, before anything is written, and the method
                // returns -1.
                payments.ForEach(p => totalPayments += p.CurrentAmountPaid);
                collection = database.GetCollection<ELTEMEX.Code.Data.Contract>(ELTEMEX.Code.Data.Contract.CollectionName, null);
                // Same single-update pattern as item payments: push the payments, increment
                // TotalPrimePayments by their sum and mark the contract In_Progress. Repeating a
                // call adds the same amounts again.
                result = collection.UpdateOne(c => c.ContractId == contractId, Builders<ELTEMEX.Code.Data.Contract>.Update.PushEach<PrimePayment>(c => c.PrimePayments, payments, null, null, null).Inc(c => c.TotalPrimePayments, totalPayments).Set(c => c.Status, ELTEMEX.Code.Data.ContractStatus.In_Progress), null, default(System.Threading.CancellationToken));
                num = (int)result.MatchedCount;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                num = -1;
            }
            return num;
        }
    }
}
