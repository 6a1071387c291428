// Stand-in for System.Windows.Forms.DataVisualization.Charting, which does not run under Mono:
// a chart that keeps its series and their points and draws each series as a line.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line }
    public enum AxisType { Primary, Secondary }
    public enum ChartDashStyle { NotSet, Dash }
    public enum AxisEnabled { Auto, True }

    public class DataPoint
    {
        public double XValue;
        public double YValue;
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public void AddXY(double x, double y) => Add(new DataPoint { XValue = x, YValue = y });
    }

    public class Series
    {
        public string Name;
        public SeriesChartType ChartType;
        public int BorderWidth = 1;
        public AxisType YAxisType;
        public ChartDashStyle BorderDashStyle;
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : Collection<Series>
    {
        public Series this[string name] => this.First(s => s.Name == name);
        public int IndexOf(string name) => this.ToList().FindIndex(s => s.Name == name);
        public Series Add(string name)
        {
            var series = new Series { Name = name };
            Add(series);
            return series;
        }
    }

    public class Grid { public bool Enabled = true; }

    public class Axis
    {
        public Color LineColor = Color.Black;
        public Grid MajorGrid { get; } = new Grid();
        public AxisEnabled Enabled;
        public string Title = "";
    }

    public class ChartArea
    {
        public Axis AxisY2 { get; } = new Axis();
    }

    public class Legend { public Font Font; }

    public class Chart : Control
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea> { new ChartArea() };
        public List<Legend> Legends { get; } = new List<Legend> { new Legend() };

        static readonly Color[] palette = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Teal, Color.Magenta };

        public Chart()
        {
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        // Each axis is scaled to the points of its own series.
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Axis LineColor, Title, Enabled and MajorGrid.Enabled are stored but never drawn in
            // this stub, and no axis scales or gridlines appear; the real Chart draws axes,
            // gridlines and titles from these settings.
            var area = new Rectangle(40, 10, Math.Max(Width - 180, 10), Math.Max(Height - 40, 10));
            e.Graphics.DrawRectangle(Pens.Gray, area);
            var all = Series.SelectMany(s => s.Points).ToList();
            if (all.Count == 0) return;
            double x0 = all.Min(p => p.XValue), x1 = Math.Max(all.Max(p => p.XValue), x0 + 1e-6);
            for (int i = 0; i < Series.Count; i++)
            {
                var s = Series[i];
                if (s.Points.Count == 0) continue;
                var mine = Series.Where(o => o.YAxisType == s.YAxisType).SelectMany(o => o.Points).ToList();
                double y0 = mine.Min(p => p.YValue), y1 = Math.Max(mine.Max(p => p.YValue), y0 + 1e-6);
                var points = s.Points.Select(p => new PointF(
                    area.Left + (float)((p.XValue - x0) / (x1 - x0) * area.Width),
                    area.Bottom - (float)((p.YValue - y0) / (y1 - y0) * area.Height))).ToArray();
                // Colours come from this stub's fixed eight-colour list, chosen by series index,
                // not from the real Chart's palette.
                using (var pen = new Pen(palette[i % palette.Length], s.BorderWidth))
                {
                    if (s.BorderDashStyle == ChartDashStyle.Dash) pen.DashStyle = DashStyle.Dash;
                    if (points.Length > 1) e.Graphics.DrawLines(pen, points);
                    e.Graphics.DrawString(s.Name, Legends[0].Font ?? Font, pen.Brush, area.Right + 5, 10 + i * 14);
                }
            }
        }
    }
}
