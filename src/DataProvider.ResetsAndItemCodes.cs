/*
 * Builds a year-by-quarter breakdown of one contract's DBE write payments, DBE item payments and
 * prime item payments, and also provides bulk resets and item-code maintenance on the MongoDB
 * contract and item-code collections. GetContractDbePayments gathers three date-keyed payment
 * dictionaries, the contract start date and a daily-basis DBE total from other DataProvider
 * methods. It then splits the write-payment sum into race-conscious, race-neutral and missing
 * amounts, and sums each dictionary by quarter across the year span. The Delete methods each run
 * one UpdateMany over every contract document. The item-code methods insert, bulk-replace payments
 * with recomputed totals, and read a code-to-description map. Failures are printed to the console
 * and returned as false, -1 or an empty dictionary instead of being thrown.
 */
using ELTEMEX.Code;
using ELTEMEX.Code.Data;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        /// <summary>
        /// Returns an empty ContractDbePayment only when the contract has no start date and none of
        /// the three sources has a payment in the range. Otherwise it returns one Data entry for
        /// each year from the earliest to the latest year found.
        /// </summary>
        public static ContractDbePayment GetContractDbePayments(IMongoDatabase database, int contractId, DateTime startDate, DateTime endDate)
        {
            ContractDbePayment result = new ContractDbePayment();

            // write payments
            Dictionary<DateTime, double> paymentDictionary = GetDbePayments(database, new List<int> { contractId }, startDate, endDate);
            // item payments
            Dictionary<DateTime, double> itemPaymentDictionary = GetDbeItemPaymentsPerContract(database, startDate, endDate, contractId);
            // prime item payments
            Dictionary<DateTime, double> primeItemPaymentDictionary = GetPrimeItemPaymentsPerContract(database, startDate, endDate, contractId, GetContractItemNumbers(database, contractId), ContractStatusFilter.All);
            // contract start year
            DateTime contractStartDate = GetStartDate(database, contractId);
            // GetStartDate is treated as returning DateTime.MinValue when there is no start date,
            // so MinValue serves as the "none" marker here and in the key checks below.
            if (contractStartDate == DateTime.MinValue && paymentDictionary.Count == 0 && itemPaymentDictionary.Count == 0 && primeItemPaymentDictionary.Count == 0)
                return result;

            // add only daily based as conscious
            double totalDbeDaily = GetTotalDbeAmountPerContractDailyBasis(database, startDate, endDate, contractId);
            // The split below uses only the write payments for the whole range. Item and prime
            // item payments affect only the quarterly figures.
            double sumOfPayments = paymentDictionary.Sum(d => d.Value);

            // For example, with payments of 1000 and a daily total of 800, conscious is 800 and
            // neutral is 200. With payments of 600 and a daily total of 800, conscious is 600 and
            // missing is 200. The comparisons are exact double comparisons.
            if (sumOfPayments == totalDbeDaily)
            {
                result.RaceConscious = sumOfPayments;
            }
            else if (sumOfPayments > totalDbeDaily)
            {
                result.RaceConscious = totalDbeDaily;
                result.RaceNeutral = sumOfPayments - totalDbeDaily;
            }
            else
            {
                result.RaceConscious = sumOfPayments;
                result.MissingRaceConscious = totalDbeDaily - sumOfPayments;
            }

            // The first key is taken as the earliest date and the last key as the latest, so the
            // year span is only right if each dictionary enumerates its keys in date order. An
            // empty dictionary yields MinValue, so the checks below skip it.
            DateTime paymentDictionaryFirstKey = paymentDictionary.Count == 0 ? DateTime.MinValue : paymentDictionary.First().Key;
            DateTime paymentDictionaryLastKey = paymentDictionary.Count == 0 ? DateTime.MinValue : paymentDictionary.Last().Key;
            DateTime itemPaymentDictionaryFirstKey = itemPaymentDictionary.Count == 0 ? DateTime.MinValue : itemPaymentDictionary.First().Key;
            DateTime itemPaymentDictionaryLastKey = itemPaymentDictionary.Count == 0 ? DateTime.MinValue : itemPaymentDictionary.Last().Key;
            DateTime primeItemPaymentDictionaryFirstKey = primeItemPaymentDictionary.Count == 0 ? DateTime.MinValue : primeItemPaymentDictionary.First().Key;
            DateTime primeItemPaymentDictionaryLastKey = primeItemPaymentDictionary.Count == 0 ? DateTime.MinValue : primeItemPaymentDictionary.Last().Key;
            // The bounds start inverted, at 9999 for the minimum and 1 for the maximum, so the
            // first real year replaces both. Past the early return, at least one source is
            // present, so the loop below runs at least once.
            int minYear = DateTime.MaxValue.Year, maxYear = DateTime.MinValue.Year;
            if (!contractStartDate.Equals(DateTime.MinValue))
            {
                if (minYear > contractStartDate.Year)
                    minYear = contractStartDate.Year;
                if (maxYear < contractStartDate.Year)
                    maxYear = contractStartDate.Year;
            }
            if (!paymentDictionaryFirstKey.Equals(DateTime.MinValue))
            {
                if (minYear > paymentDictionaryFirstKey.Year)
                    minYear = paymentDictionaryFirstKey.Year;
                if (maxYear < paymentDictionaryLastKey.Year)
                    maxYear = paymentDictionaryLastKey.Year;
            }
            if (!itemPaymentDictionaryFirstKey.Equals(DateTime.MinValue))
            {
                if (minYear > itemPaymentDictionaryFirstKey.Year)
                    minYear = itemPaymentDictionaryFirstKey.Year;
                if (maxYear < itemPaymentDictionaryLastKey.Year)
                    maxYear = itemPaymentDictionaryLastKey.Year;
            }
            if (!primeItemPaymentDictionaryFirstKey.Equals(DateTime.MinValue))
            {
                if (minYear > primeItemPaymentDictionaryFirstKey.Year)
                    minYear = primeItemPaymentDictionaryFirstKey.Year;
                if (maxYear < primeItemPaymentDictionaryLastKey.Year)
                    maxYear = primeItemPaymentDictionaryLastKey.Year;
            }

            // For example, a 2019 start date and payments dated 2020 to 2022 produce entries for
            // 2019, 2020, 2021 and 2022. Years with no payments still get an entry whose quarters
            // are all zero.
            for (int year = minYear; year <= maxYear; ++year)
            {
                result.Data.Add(year, new ContractDbePaymentData());

                // Index 0 covers January to March, 1 covers April to June, 2 covers July to
                // September and 3 covers October to December. Each quarter is found by rescanning
                // the whole dictionary for that year and those months.
                result.Data[year].QuarterDbePayment[0] = paymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 1 || p.Key.Month == 2 || p.Key.Month == 3))).Sum(p => p.Value);
                result.Data[year].QuarterDbePayment[1] = paymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 4 || p.Key.Month == 5 || p.Key.Month == 6))).Sum(p => p.Value);
                result.Data[year].QuarterDbePayment[2] = paymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 7 || p.Key.Month == 8 || p.Key.Month == 9))).Sum(p => p.Value);
                result.Data[year].QuarterDbePayment[3] = paymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 10 || p.Key.Month == 11 || p.Key.Month == 12))).Sum(p => p.Value);

                result.Data[year].QuarterDbeItemPayment[0] = itemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 1 || p.Key.Month == 2 || p.Key.Month == 3))).Sum(p => p.Value);
                result.Data[year].QuarterDbeItemPayment[1] = itemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 4 || p.Key.Month == 5 || p.Key.Month == 6))).Sum(p => p.Value);
                result.Data[year].QuarterDbeItemPayment[2] = itemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 7 || p.Key.Month == 8 || p.Key.Month == 9))).Sum(p => p.Value);
                result.Data[year].QuarterDbeItemPayment[3] = itemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 10 || p.Key.Month == 11 || p.Key.Month == 12))).Sum(p => p.Value);

                result.Data[year].QuarterPrimeItemPayment[0] = primeItemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 1 || p.Key.Month == 2 || p.Key.Month == 3))).Sum(p => p.Value);
                result.Data[year].QuarterPrimeItemPayment[1] = primeItemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 4 || p.Key.Month == 5 || p.Key.Month == 6))).Sum(p => p.Value);
                result.Data[year].QuarterPrimeItemPayment[2] = primeItemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 7 || p.Key.Month == 8 || p.Key.Month == 9))).Sum(p => p.Value);
                result.Data[year].QuarterPrimeItemPayment[3] = primeItemPaymentDictionary.Where(p => (p.Key.Year == year && (p.Key.Month == 10 || p.Key.Month == 11 || p.Key.Month == 12))).Sum(p => p.Value);

                // The whole daily-basis DBE total is booked as the target of the contract's start
                // year only. Every other year, and every year when there is no start date, gets 0.
                result.Data[year].DbeTarget = contractStartDate.Year == year? totalDbeDaily : 0;
            }

            return result;
        }

        /// <summary>
        /// Empties the Subcontracts list and zeroes TotalSubcontractPayments on every contract. It
        /// returns true once the update call completes, however many documents matched.
        /// </summary>
        public static bool DeleteSubcontracts(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.Subcontracts, new List<Subcontract>()).Set(c => c.TotalSubcontractPayments, 0));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Clears only the Categories list. Unlike the other resets, no running total is reset with
        /// it.
        /// </summary>
        public static bool DeleteCategories(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.Categories, new List<Category>()));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Empties the Items list on every contract. No total field is touched.
        /// </summary>
        public static bool DeleteItems(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.Items, new List<Item>()));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Empties PrimePayments and sets TotalPrimePayments to 0 on every contract in one update,
        /// so the list and its total stay consistent.
        /// </summary>
        public static bool DeletePrimePayments(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.PrimePayments, new List<PrimePayment>()).Set(c => c.TotalPrimePayments, 0));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Empties ItemPayments and zeroes TotalItemPayments on every contract.
        /// </summary>
        public static bool DeleteItemPayments(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.ItemPayments, new List<ItemPayment>()).Set(c => c.TotalItemPayments, 0));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Clears the payments of each subcontract rather than the subcontracts themselves. The
        /// contract-level total is reset in the same update.
        /// </summary>
        public static bool DeleteSubcontractPayments(IMongoDatabase database)
        {
            try
            {
                IMongoCollection<Contract> collection = database.GetCollection<Contract>(Contract.CollectionName);
                // AllElements maps to the all-positional operator $[], so every subcontract
                // inside every contract has its payments and paid total cleared. The subcontracts
                // themselves are kept.
                var result = collection.UpdateMany(Builders<Contract>.Filter.Empty, Builders<Contract>.Update.Set(c => c.Subcontracts.AllElements().SubcontractPayment, new List<SubcontractPayment>()).Set(c => c.Subcontracts.AllElements().TotalPaid, 0).Set(c => c.TotalSubcontractPayments, 0));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Inserts the document as given. Any driver error is printed and turned into false.
        /// </summary>
        public static bool InsertItemCode(IMongoDatabase database, ItemCode data)
        {
            try
            {
                IMongoCollection<ItemCode> collection = database.GetCollection<ItemCode>(ItemCode.CollectionName);
                collection.InsertOne(data);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Replaces each listed code's payments and recomputes both totals from them. It returns
        /// the number of matched documents, 0 for an empty dictionary, or -1 after an error.
        /// </summary>
        public static int UpdateItemCode(IMongoDatabase database, Dictionary<string, List<ItemCodePayment>> payments)
        {
            try
            {
                // Returning early avoids building and sending a bulk write that contains no
                // requests.
                if (payments.Count == 0)
                    return 0;

                IMongoCollection<ItemCode> collection = database.GetCollection<ItemCode>(ItemCode.CollectionName);
                var updateList = new List<WriteModel<ItemCode>>();
                foreach (string itemCode in payments.Keys)
                {
                    // For example, payments of 100 with DbeType true and 50 with DbeType false set
                    // TotalDbePayments to 100 and TotalPayments to 150. UpdateOne changes at most
                    // one document per code, even if several documents share that code.
                    updateList.Add(new UpdateOneModel<ItemCode>(
                      Builders<ItemCode>.Filter.Eq(p => p.Code, itemCode),
                      Builders<ItemCode>.Update.Set(c => c.Payments, payments[itemCode]
                        ).Set(c => c.TotalDbePayments, payments[itemCode].Where(p => p.DbeType).Sum(p => p.PaidAmount)
                        ).Set(c => c.TotalPayments, payments[itemCode].Sum(p => p.PaidAmount))
                      ));
                }
                // Because the bulk write is unordered, one failing update does not stop the others
                // from being attempted. A code that has no document simply does not match, so the
                // matched count can be lower than payments.Count.
                var result = collection.BulkWrite(updateList, new BulkWriteOptions { IsOrdered = false });
                Console.WriteLine("item code count: " + payments.Count + ", matched count: " + result.MatchedCount + ", modified count" + result.ModifiedCount);
                // MatchedCount is a long and is narrowed to int here.
                return (int)result.MatchedCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return -1;
            }
        }
        /// <summary>
        /// Reads every item code's Code and Description into a dictionary. Any failure yields an
        /// empty dictionary, which callers cannot tell apart from an empty collection.
        /// </summary>
        public static Dictionary<string, string> GetAllItemCodes(IMongoDatabase database)
        {
            try
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                IMongoCollection<ItemCode> collection = database.GetCollection<ItemCode>(ItemCode.CollectionName);
                // A code stored in more than one document keeps the description of the first one
                // read.
                collection.Aggregate().Project(x => new { x.Code, x.Description }).ForEachAsync(x => { if (!result.ContainsKey(x.Code)) result.Add(x.Code, x.Description); }).Wait();
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // This also covers errors raised inside ForEachAsync, which surface through Wait
                // and land in this catch.
                return new Dictionary<string, string>();
            }
        }
    }
}
