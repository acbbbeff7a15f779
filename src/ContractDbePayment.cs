/*
 * Accumulates DBE payment figures: three running totals and, for each year key, a target plus four
 * quarterly amounts for each of three payment kinds. The + operator merges two instances into a
 * new one by summing the totals and adding the yearly data year by year over the combined range.
 * allZero tells whether a year has no target, DBE payments or DBE item payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Numerics;



using ELTEMEX;

using ELTEMEX.Code;
using ELTEMEX.Code.Data;


using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Driver;

namespace ELTEMEX
{
    public class ContractDbePayment
    {
        public double RaceConscious { get; set; }
        public double RaceNeutral { get; set; }
        public double MissingRaceConscious { get; set; }
        public Dictionary<int, ContractDbePaymentData> Data { get; set; }

        public ContractDbePayment()
        {
            RaceConscious = 0;
            RaceNeutral = 0;
            MissingRaceConscious = 0;
            Data = new Dictionary<int, ContractDbePaymentData>();
        }

        /// <summary>
        /// A year with no entry counts as all zero; QuarterPrimeItemPayment is not part of the
        /// test.
        /// </summary>
        public Boolean allZero(int year)
        {
            if (Data.ContainsKey(year))
            {
                if (Data[year].DbeTarget == 0 && Data[year].QuarterDbePayment.Sum() == 0 && Data[year].QuarterDbeItemPayment.Sum() == 0)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }
        public static ContractDbePayment operator +(ContractDbePayment a, ContractDbePayment b)
        {
            // The result is a new object; neither operand is changed.
            ContractDbePayment c = new ContractDbePayment();
            c.RaceConscious = a.RaceConscious + b.RaceConscious;
            c.RaceNeutral = a.RaceNeutral + b.RaceNeutral;
            c.MissingRaceConscious = a.MissingRaceConscious + b.MissingRaceConscious;
            // An empty side gives MaxValue.Year for the minimum and MinValue.Year for the maximum,
            // so it never widens the range. Example: a holds 2019 and 2021, b holds 2020, giving
            // 2019 to 2021. If both are empty, min is 9999 and max is 1, so the loop does not run.
            int min = Math.Min(a.Data.Count == 0 ? DateTime.MaxValue.Year : a.Data.Keys.Min(), b.Data.Count == 0 ? DateTime.MaxValue.Year : b.Data.Keys.Min());
            int max = Math.Max(a.Data.Count == 0 ? DateTime.MinValue.Year : a.Data.Keys.Max(), b.Data.Count == 0 ? DateTime.MinValue.Year : b.Data.Keys.Max());
            // Every year in the range gets an entry, even one neither side has: a with 2018 and b
            // with 2021 gives 2018 to 2021, with 2019 and 2020 all zero.
            for (int i = min; i <= max; i++)
            {
                c.Data.Add(i, new ContractDbePaymentData());
                if (a.Data.ContainsKey(i))
                {
                    c.Data[i].QuarterDbePayment[0] += a.Data[i].QuarterDbePayment[0];
                    c.Data[i].QuarterDbePayment[1] += a.Data[i].QuarterDbePayment[1];
                    c.Data[i].QuarterDbePayment[2] += a.Data[i].QuarterDbePayment[2];
                    c.Data[i].QuarterDbePayment[3] += a.Data[i].QuarterDbePayment[3];

                    c.Data[i].QuarterDbeItemPayment[0] += a.Data[i].QuarterDbeItemPayment[0];
                    c.Data[i].QuarterDbeItemPayment[1] += a.Data[i].QuarterDbeItemPayment[1];
                    c.Data[i].QuarterDbeItemPayment[2] += a.Data[i].QuarterDbeItemPayment[2];
                    c.Data[i].QuarterDbeItemPayment[3] += a.Data[i].QuarterDbeItemPayment[3];

                    c.Data[i].QuarterPrimeItemPayment[0] += a.Data[i].QuarterPrimeItemPayment[0];
                    c.Data[i].QuarterPrimeItemPayment[1] += a.Data[i].QuarterPrimeItemPayment[1];
                    c.Data[i].QuarterPrimeItemPayment[2] += a.Data[i].QuarterPrimeItemPayment[2];
                    c.Data[i].QuarterPrimeItemPayment[3] += a.Data[i].QuarterPrimeItemPayment[3];

                    c.Data[i].DbeTarget += a.Data[i].DbeTarget;

                }
                if (b.Data.ContainsKey(i))
                {
                    c.Data[i].QuarterDbePayment[0] += b.Data[i].QuarterDbePayment[0];
                    c.Data[i].QuarterDbePayment[1] += b.Data[i].QuarterDbePayment[1];
                    c.Data[i].QuarterDbePayment[2] += b.Data[i].QuarterDbePayment[2];
                    c.Data[i].QuarterDbePayment[3] += b.Data[i].QuarterDbePayment[3];

                    c.Data[i].QuarterDbeItemPayment[0] += b.Data[i].QuarterDbeItemPayment[0];
                    c.Data[i].QuarterDbeItemPayment[1] += b.Data[i].QuarterDbeItemPayment[1];
                    c.Data[i].QuarterDbeItemPayment[2] += b.Data[i].QuarterDbeItemPayment[2];
                    c.Data[i].QuarterDbeItemPayment[3] += b.Data[i].QuarterDbeItemPayment[3];

                    c.Data[i].QuarterPrimeItemPayment[0] += b.Data[i].QuarterPrimeItemPayment[0];
                    c.Data[i].QuarterPrimeItemPayment[1] += b.Data[i].QuarterPrimeItemPayment[1];
                    c.Data[i].QuarterPrimeItemPayment[2] += b.Data[i].QuarterPrimeItemPayment[2];
                    c.Data[i].QuarterPrimeItemPayment[3] += b.Data[i].QuarterPrimeItemPayment[3];

                    c.Data[i].DbeTarget += b.Data[i].DbeTarget;
                }
            }

            return c;
        }
    }
    public class ContractDbePaymentData
    {
        public double DbeTarget { get; set; }
        public double[] QuarterDbePayment { get; set; }
        public double[] QuarterDbeItemPayment { get; set; }
        public double[] QuarterPrimeItemPayment { get; set; }

        public ContractDbePaymentData()
        {
            DbeTarget = 0;
            // Each array holds four quarters, indexes 0 to 3, all starting at zero.
            QuarterDbePayment = new double[4];
            QuarterDbeItemPayment = new double[4];
            QuarterPrimeItemPayment = new double[4];
        }
    }
}
