/*
 * A WinForms button drawn as an ellipse: on each paint it builds an elliptical path filling the
 * client area, sets it as the control's Region so drawing and clicks outside the ellipse are
 * clipped, then lets the base button paint.
 */
using System.Windows;
using System.Windows.Media;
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
    class CircularButton : System.Windows.Forms.Button
    {
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs args)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // Uses the current ClientSize, so a resize reshapes the ellipse at the next paint.
            path.AddEllipse(0, 0, ClientSize.Width, ClientSize.Height);
            // The region replaced here and the path are released, since each paint makes new ones.
            System.Drawing.Region oldRegion = this.Region;
            this.Region = new System.Drawing.Region(path);
            if (oldRegion != null) oldRegion.Dispose();
            path.Dispose();
            base.OnPaint(args);
        }
    }
}
