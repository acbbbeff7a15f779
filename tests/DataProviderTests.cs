/*
 * Checks DataProvider directly against the database, without AnalysisHelper. A contract written
 * with UpsertProposal is read back from the summary, and the contract collection's indices cover
 * two fields. A non-DBE subcontract's payment stays out of three DBE totals, and item payments
 * keep to the requested period. The first test drops the contract collection itself, and the last
 * two reload the sample through ImportData.Load.
 */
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
            // Dropping contracts first leaves 42 as the only contract, so the summary entry under
            // that id is this one.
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
            // Each index description's "key" document names the indexed fields, and the names from
            // all indices are collected.
            var indexes = DataProvider.GetDatabase().GetCollection<Contract>(Contract.CollectionName).Indexes.List().ToList();
            var keys = indexes.SelectMany(ix => ix["key"].AsBsonDocument.Names).ToList();
            Assert.Contains("categories.description", keys);
            Assert.Contains("daily_dbe_amount.date", keys);
        }

        /// <summary>The sample plus a non-DBE subcontract S3001 on 170101 paid 7,000 on 2017-05-20: no part of a DBE total.</summary>
        [Fact]
        public void NonDbeSubcontractPaymentsStayOutOfDbeTotals()
        {
            var db = ImportData.Load();
            Contract contract = DataProvider.GetContract(db, 170101);
            contract.Subcontracts.Add(new Subcontract { VendorId = "S3001", DbeType = false, SubcontractPayment = new List<SubcontractPayment> {
                new SubcontractPayment { DatePaid = new DateTime(2017, 5, 20), MoneyAmount = 7000 } } });
            Assert.Equal(1, DataProvider.UpdateSubcontractOfContract(db, contract));

            DateTime from = new DateTime(2017, 1, 1), to = new DateTime(2018, 12, 31);
            var counties = DataProvider.GetCountiesByDbePayments(db, from, to);
            // TULSA stays at 25,000 + 5,000 = 30,000 despite the added 7,000, and so do 170101's
            // DBE payment sum and its per-contract total. Keys are ordered so the dictionary's
            // order cannot matter.
            Assert.Equal("OKLAHOMA=15000; TULSA=30000 / 30000 / 30000", string.Join("; ", counties.OrderBy(c => c.Key).Select(c => c.Key + "=" + c.Value))
                + " / " + DataProvider.GetDbePayments(db, new List<int> { 170101 }, from, to).Values.Sum()
                + " / " + DataProvider.GetTotalDbePaymentsPerContract(db, from, to, 170101));
        }

        /// <summary>170101's only item payment (22,000) is for the period ending 2017-04-30.</summary>
        [Fact]
        public void ItemPaymentsByDescriptionKeepToThePeriod()
        {
            var db = ImportData.Load();
            // The 2017 range holds the period ending 2017-04-30, so the 22,000 shows up under the
            // item's description; the 2018 range holds no such period.
            Assert.Equal(22000, DataProvider.GetContractItemsByDbePayments(db, new DateTime(2017, 1, 1), new DateTime(2017, 12, 31), 170101)["UNCLASSIFIED EXCAVATION"]);
            Assert.Empty(DataProvider.GetContractItemsByDbePayments(db, new DateTime(2018, 1, 1), new DateTime(2018, 12, 31), 170101));
        }
    }
}
