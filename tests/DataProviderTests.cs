using System;
using System.Collections.Generic;
using System.Linq;
using ELTEMEX;
using ELTEMEX.Code.Data;
using MongoDB.Driver;
using Xunit;

namespace DbeTracking.Tests
{
    public class DataProviderTests
    {
        [Fact]
        public void ContractWrittenIsReadBackInTheSummary()
        {
            Assert.True(DataProvider.CheckDatabase());
            var database = DataProvider.GetDatabase();
            DataProvider.DropContract(database);
            Contract contract = Contract.GetInstance();
            contract.ContractId = 42;
            contract.ProposalStatus = ProposalStatus.AWARD;
            contract.TotalBidAmount = 1500.5;
            contract.AwardDate = new DateTime(2019, 5, 1);
            Assert.Equal(0, DataProvider.UpsertProposal(database, contract));

            Contract read = DataProvider.GetContractsSummary(database)[42];
            Assert.Equal(ProposalStatus.AWARD, read.ProposalStatus);
            Assert.Equal(1500.5, read.TotalBidAmount);
            Assert.Equal(new DateTime(2019, 5, 1), read.AwardDate);
        }

        [Fact]
        public void IndicesNameTheCategoryDescriptionAndDailyDbeDate()
        {
            var indexes = DataProvider.GetDatabase().GetCollection<Contract>(Contract.CollectionName).Indexes.List().ToList();
            var keys = indexes.SelectMany(ix => ix["key"].AsBsonDocument.Names).ToList();
            Assert.Contains("categories.description", keys);
            Assert.Contains("daily_dbe_amount.date", keys);
        }
    }
}
