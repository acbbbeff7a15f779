/*
 * Holds the output of one analysis, with a slot for each kind of chart: cartesian series over a
 * labelled X axis with one or more Y axes, a gauge range and reading, pie slices, and values keyed
 * by string for a map. The constructor fills every slot with an empty instance and sets ChartType
 * to Cartesian_Line, so a reader finds empty objects rather than null and uses ChartType to choose
 * which slot to draw. The nested types form a tree: CartesianResult holds an AxisX and a list of
 * AxisY, and each AxisY holds a list of YTitleValues series.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Numerics;



using ELTEMEX;

using ELTEMEX.Code;
using ELTEMEX.Code.Data;


using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Driver;

using CsvHelper;

using LiveCharts;

namespace ELTEMEX
{
    public class AnalysisResult
    {
        /// <summary>
        /// Chooses which of the four result slots applies; the others are still built in the
        /// constructor, so they are empty rather than null unless replaced.
        /// </summary>
        public ChartType ChartType { get; set; }

       public CartesianResult Cartesian { get; set; }

        public SolidGaugeResult SolidGauge { get; set; }

        public PieResult Pie { get; set; }

        public GeoMapResult GeoMap { get; set; }
       
        public AnalysisResult()
        {
            ChartType = ChartType.Cartesian_Line;
            Cartesian = new CartesianResult();
            SolidGauge = new SolidGaugeResult();
            Pie = new PieResult();
            GeoMap = new GeoMapResult();
        }

        /// <summary>
        /// One X axis with its labels, shared by a list of Y axes; both start empty, never null.
        /// </summary>
        public class CartesianResult
        {

            public List<AxisY> AxisYData { get; set; }

            public AxisX AxisX { get; set; }

            public CartesianResult()
            {
                AxisX = new AxisX();
                AxisYData = new List<AxisY>();
            }
        }

        /// <summary>
        /// From and To bound the gauge and Value is the reading inside them; all three start at 0.
        /// </summary>
        public class SolidGaugeResult
        {

            public double From { get; set; }
            public double To { get; set; }
            public double Value { get; set; }

            public SolidGaugeResult()
            {
                From = 0;
                To = 0;
                Value = 0;
            }

        }
        public class PieResult
        {
            /// <summary>
            /// A public field rather than a property, so callers can add slices or replace the
            /// list; it starts empty.
            /// </summary>
            public List<PieData> Data;

            public PieResult()
            {
                Data = new List<PieData>();
            }
        }
        /// <summary>
        /// Three separate maps from a string key to a number, each starting empty so callers can
        /// add entries straight away.
        /// </summary>
        public class GeoMapResult
        {
            public Dictionary<string, double> Data;
            public Dictionary<string, double> UnmetRaceConscious;
            public Dictionary<string, double> RaceNeutral;
            public GeoMapResult()
            {
                Data = new Dictionary<string, double>();
                UnmetRaceConscious = new Dictionary<string, double>();
                RaceNeutral = new Dictionary<string, double>();
            }
        }

        public class PieData
        {

            public string Title { get; set; }

            public double Value { get; set; }

            public bool DataLabels { get; set; }

            /// <summary>
            /// Stays null unless a callback is given to the second constructor or assigned later.
            /// </summary>
            public Func<ChartPoint, string> LabelPoint { get; set; }

            public PieData ()
            {
                Title = "";
                Value = 0;
                LabelPoint = null;
                DataLabels = false;
            }

            /// <summary>
            /// The optional arguments default to no label callback and no data labels, the same as
            /// the parameterless constructor.
            /// </summary>
            public PieData (string title, double value, Func<ChartPoint, string> labelPoint = null, bool dataLabels = false)
            {
                Title = title;
                Value = value;
                LabelPoint = labelPoint;
                DataLabels = dataLabels;
            }
        }

        public class AxisY
        {

            public string Title { get; set; }


            public List<YTitleValues> Values { get; set; }

            public Func<double, string> LabelFormatter { get; set; }

            /// <summary>
            /// Both constructors default this to LeftBottom.
            /// </summary>
            public AxisPosition Position { get; set; }

            public AxisY()
            {
                Title = "";
                Values = new List<YTitleValues>();
                LabelFormatter = null;
                Position = AxisPosition.LeftBottom;
            }

            /// <summary>
            /// The values list is stored by reference, not copied, so later changes by the caller
            /// show up on this axis.
            /// </summary>
            public AxisY(string title, List<YTitleValues> values, Func<double, string> labelFormatter = null, AxisPosition position = AxisPosition.LeftBottom)
            {
                Title = title;
                Values = values;
                LabelFormatter = labelFormatter;
                Position = position;
            }
        }

        public class YTitleValues
        {

            public string Title { get; set; }

            public List<double> Values { get; set; }

            public Func<ChartPoint, string> LabelPoint { get; set; }

            public bool DataLabels { get; set; }

            public YTitleValues()
            {
                Title = "";
                Values = new List<double>();
                LabelPoint = null;
                DataLabels = false;
            }

            /// <summary>
            /// As with AxisY, the values list is kept by reference.
            /// </summary>
            public YTitleValues(string title, List<double> values, Func<ChartPoint, string> labelPoint = null, bool dataLabels = false)
            {

                Title = title;
                Values = values;
                LabelPoint = labelPoint;
                DataLabels = dataLabels;
            }
        }
        public class AxisX
        {
            public string Title { get; set; }

            public List<string> Labels { get; set; }

            public AxisX()
            {
                Title = "";
                Labels = new List<string>();
            }

            /// <summary>
            /// The labels list is kept by reference, not copied.
            /// </summary>
            public AxisX(string title, List<string> labels)
            {
                Title = title;
                Labels = labels;
            }
        }
    }
}
