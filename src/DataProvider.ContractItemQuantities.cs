/*
 * Reads and clears the ContractItemQuantity MongoDB collection by listing its distinct item codes,
 * fetching the documents for one contract and item code, and dropping it. Each method finds the
 * collection by ContractItemQuantity.CollectionName. On any exception, each method writes it to
 * the console and returns an empty list or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using ELTEMEX;
using ELTEMEX.Code.Data;

namespace ELTEMEX
{
    public partial class DataProvider
    {
        public static List<string> GetItemCodesFromContractItemQuantity(IMongoDatabase database) {
            try
            {
                var collection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
                // The empty filter makes Distinct consider every document, and repeated codes come
                // back once.
                return collection.Distinct(x => x.ItemCode, FilterDefinition<ContractItemQuantity>.Empty).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<string>();
            }
        }

        public static List<ContractItemQuantity> GetContractItemQuantity(IMongoDatabase database, int contractId, string itemCode) {
            try
            {
                var collection = database.GetCollection<ContractItemQuantity>(ContractItemQuantity.CollectionName);
                // Both conditions must hold, so an empty list can mean either no matching document
                // or a caught error.
                return collection.Aggregate().Match(x => x.ContractId == contractId && x.ItemCode == itemCode).ToList<ContractItemQuantity>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<ContractItemQuantity>();
            }
        }

        public static bool DropContractItemQuantity(IMongoDatabase database)
        {
            try {
                // Blocking on the async drop means true is returned only after the drop has
                // finished.
                database.DropCollectionAsync(ContractItemQuantity.CollectionName).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }
    }
}
