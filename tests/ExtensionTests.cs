/*
 * Checks two conversions: the All status filter becomes In_Progress then Complete, and text that
 * is no proposal status becomes NONE; the assembly attribute runs every test one at a time.
 */
using System.Collections.Generic;
using ELTEMEX;
using ELTEMEX.Code.Data;
using ELTEMEX.Code.Extension;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DbeTracking.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void ContractStatusFilterAllTakesInProgressAndComplete()
        {
            Assert.Equal(new List<ContractStatus> { ContractStatus.In_Progress, ContractStatus.Complete }, ContractStatusFilter.All.toContractStatus());
            Assert.Equal(ProposalStatus.NONE, "a".toProposalStatus());
        }
    }
}
