/*
 * Keeps a fixed pool of chart signals for the board readings; each signal owns a ring buffer of
 * time/value points and one line series in a shared Chart, linked to it by the series name.
 * Graphed_Signal_Group hands out free slots through Add_Signal, which calls Graphed_Signal.Start
 * to name the signal and create its series, and frees them with Remove_Signal, which calls
 * Graphed_Signal.Reset. Each Update_Data_Points call samples every assigned signal's current
 * reading from the D33001 form into the same buffer index, so all buffers share the group's
 * first_datapoint, next_datapoint and num_datapoints. Update_GUI then replots each series from the
 * oldest point and collects separate time and value ranges for each Y axis, and Output_CSV writes
 * the same window to a file. Get_Signal_Type_From_Name parses a series name back into type, board
 * and index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace TellaLix.DemoBoards.DC2100A
{
    /// <summary>
    /// Holds the state for one slot of the group's pool; a slot is free while type is Unassigned,
    /// and its name is the only link to its Chart series.
    /// </summary>
    public class Graphed_Signal
    {
        //Each Signal Controls plotting a single series of data, whether cell voltage, 
        //   board voltage, temperature, or summary signal
        public enum Signal_Type
        {
            /// <summary>
            /// Unassigned marks a free slot in the group's pool; Num_Types is the count of the
            /// values before it.
            /// </summary>
            Unassigned, Stack_Summary, Board_Summary, Cell_Voltage, Temperature, Num_Types
        }

        /// <summary>
        /// Lists the summary kinds in the order used as other_num for Stack_Summary and
        /// Board_Summary signals, Sum at 0 through Min_Temp at 5; Start, Update_Data_Points and
        /// Get_Signal_Type_From_Name compare other_num against these integers directly rather than
        /// through the enum.
        /// </summary>
        public enum Summary_Signal_SubType
        {
            Sum, Ave, Max_Cell, Min_Cell, Max_Temp, Min_Temp, Num_SubTypes
        }

        Chart graph;

        /// <summary>
        /// Used as a ring buffer whose indices are chosen by the owning group, not by this class; a
        /// point with valid false is skipped when plotting and written as blank cells in CSV
        /// output.
        /// </summary>
        public Data_Point[] data;       //array of voltage/time data pairs used for storing this signals data until it is plotted
        public struct Data_Point
        {
            public float time;
            public float value;
            public bool valid;
        }

        /// <summary>
        /// Bounding box of plotted points; valid stays false until the first point is folded in,
        /// and until then the min and max fields carry no meaning.
        /// </summary>
        public struct Data_Range
        {
            public float time_min;
            public float time_max;
            public float value_min;
            public float value_max;
            public bool valid;
        }

        public Signal_Type type;        //stores the type of signal (cell voltage, board voltage, summary signal, etc
        public int board_num;                   //stores what board number (base-0 index) this signal is associated with
        /// <summary>
        /// For cell and temperature signals this is the zero-based channel on the board; for
        /// summary signals it is the Summary_Signal_SubType index.
        /// </summary>
        public int other_num;                   //extra number that depends on the signal type
        /// <summary>
        /// Selects which Chart Y axis the series uses and which of the group's two ranges it feeds
        /// in Update_GUI.
        /// </summary>
        public bool secondary_y_axis;
        /// <summary>
        /// Doubles as the Chart series name, so Reset and Plot find the series by looking it up
        /// with this string.
        /// </summary>
        public string name;

        /// <summary>
        /// The group creates every signal with MAX_DATAPOINTS points and indexes this array with
        /// its own shared counters.
        /// </summary>
        public Graphed_Signal(int num_datapoints, Chart graph)
        {
            data = new Data_Point[num_datapoints];
            this.graph = graph;
            Reset();
        }

        /// <summary>
        /// Removes the chart series still registered under the current name before the name is
        /// cleared, then marks every buffered point invalid so stale data is not replotted when the
        /// slot is reused; the time and value fields are left as they are.
        /// </summary>
        public void Reset()
        {
            int i = graph.Series.IndexOf(name);
            if (i >= 0)
                graph.Series.RemoveAt(i);

            type = Signal_Type.Unassigned;
            board_num = 0;
            other_num = 0;
            secondary_y_axis = false;
            name = "";

            for (int n = 0; n < data.Length; n++)
                data[n].valid = false;
        }

        /// <summary>
        /// Builds a display name from the type and the one-based board and channel numbers, then
        /// creates a line series under that name.
        /// </summary>
        public void Start(Signal_Type type, int board_num = 0, int other_num = 0, bool secondary_y_axis = false)
        {
            this.type = type;
            this.board_num = board_num;
            this.other_num = other_num;
            this.secondary_y_axis = secondary_y_axis;

            switch (type)
            {
                case Signal_Type.Stack_Summary:
                    {
                        name = "Summary Stack";
                        break;
                    }

                case Signal_Type.Board_Summary:
                    {
                        // board_num is zero-based, so board 0 is shown as Board 1.
                        name = "Summary Board " + (board_num + 1).ToString();
                        break;
                    }

                case Signal_Type.Cell_Voltage:
                    {
                        // With a single board the board prefix is left out;
                        // Get_Signal_Type_From_Name reads names both with and without it.
                        if (My.MyProject.Forms.D33001.numBoards == 1)
                        {
                            name = "Cell " + (other_num + 1).ToString();
                        }
                        else
                        {
                            name = "Board " + (board_num + 1).ToString() + " Cell " + (other_num + 1).ToString();
                        }

                        break;
                    }

                case Signal_Type.Temperature:
                    {
                        if (My.MyProject.Forms.D33001.numBoards == 1)
                        {
                            name = "Temp " + (other_num + 1).ToString();
                        }
                        else
                        {
                            name = "Board " + (board_num + 1).ToString() + " Temp " + (other_num + 1).ToString();
                        }

                        break;
                    }
            }

            // Summary names get a suffix per subtype; for example Board_Summary with board_num 1
            // and other_num 3 gives "Summary Board 2 Min Cell".
            if (type == Signal_Type.Stack_Summary | type == Signal_Type.Board_Summary)
            {
                if (other_num == 0)
                    name = name + " Sum Cells";
                else if (other_num == 1)
                    name = name + " Ave Cell";
                else if (other_num == 2)
                    name = name + " Max Cell";
                else if (other_num == 3)
                    name = name + " Min Cell";
                else if (other_num == 4)
                    name = name + " Max Temp";
                else if (other_num == 5)
                    name = name + " Min Temp";
            }

            // The series is added by name and then configured through that same name, so name has
            // to be set before this point.
            graph.Series.Add(name);
            graph.Series[name].ChartType = SeriesChartType.Line;
            graph.Series[name].BorderWidth = 2;
            if (!this.secondary_y_axis)
                graph.Series[name].YAxisType = AxisType.Primary;
            else
            {
                // Secondary-axis series are dashed to set them apart, and the first chart area's
                // second Y axis is switched on with its own title and no grid.
                graph.Series[name].YAxisType = AxisType.Secondary;
                graph.Series[name].BorderDashStyle = ChartDashStyle.Dash;

                graph.ChartAreas[0].AxisY2.LineColor = Color.Transparent;
                graph.ChartAreas[0].AxisY2.MajorGrid.Enabled = false;
                graph.ChartAreas[0].AxisY2.Enabled = AxisEnabled.True;
                graph.ChartAreas[0].AxisY2.Title = "(°C or Volts)";
            }
        }

        /// <summary>
        /// Rebuilds the whole series on each call: it clears the points, then walks num_datapoints
        /// slots from first_datapoint, wrapping to index 0 at the end of the array. Valid points
        /// are added and widen data_range, which the caller passes by ref so that several signals
        /// share one range.
        /// </summary>
        public void Plot(int first_datapoint, int num_datapoints, ref Data_Range data_range)
        {
            int i = graph.Series.IndexOf(name);
            if (i >= 0)
            {
                graph.Series[i].Points.Clear();

                int n = first_datapoint;
                for (int num = 0; num < num_datapoints; num++)
                {
                    if (data[n].valid)
                    {
                        graph.Series[i].Points.AddXY(data[n].time, data[n].value);
                        // The first valid point seeds all four bounds; later points only widen
                        // them.
                        if (!data_range.valid)
                        {
                            data_range.time_min = data[n].time;
                            data_range.time_max = data[n].time;
                            data_range.value_min = data[n].value;
                            data_range.value_max = data[n].value;
                            data_range.valid = true;
                        }
                        else
                        {
                            if (data[n].time < data_range.time_min)
                                data_range.time_min = data[n].time;
                            if (data[n].time > data_range.time_max)
                                data_range.time_max = data[n].time;
                            if (data[n].value < data_range.value_min)
                                data_range.value_min = data[n].value;
                            if (data[n].value > data_range.value_max)
                                data_range.value_max = data[n].value;
                        }
                    }

                    // Circular advance; for example with first_datapoint 9998 and three points the
                    // indices visited are 9998, 9999, 0.
                    if (n < data.Length - 1)
                        n += 1;
                    else
                        n = 0;
                }
            }
        }
    }

    /// <summary>
    /// Owns the pool of signals and the ring-buffer counters they share; the pool size is fixed at
    /// construction.
    /// </summary>
    public class Graphed_Signal_Group
    {
        Chart graph;
        public Graphed_Signal[] Graphed_Signals; //each entry is associated with a single plotted signal
        public const int MAX_DATAPOINTS = 10000;    //size of the array of voltage/time data pairs for each cell unit
        public int num_signals;                 //stores how many signals the attached chart is displaying
        public int first_datapoint;                     //index to the first (oldest) datapoint in the array of data values
        public int next_datapoint;                      //index of next datapoint to be overwritten (also most recent datapoint)
        /// <summary>
        /// Counts every sample taken since the last Reset and keeps growing past MAX_DATAPOINTS, so
        /// readers clamp it with Math.Min.
        /// </summary>
        public int num_datapoints;                      //number of datapoints in the dataArray for charting
        /// <summary>
        /// A negative value means no time base is captured yet; Update_Data_Points fills it on the
        /// next sample.
        /// </summary>
        public float timestamp_start;                 //captures the time at the beginning of charting
        /// <summary>
        /// Last valid ranges of the primary and secondary Y axes found by Update_GUI; they keep
        /// their earlier values when an update finds no valid points.
        /// </summary>
        public Graphed_Signal.Data_Range data_range_y1;
        public Graphed_Signal.Data_Range data_range_y2;

        /// <summary>
        /// Creates each signal with a MAX_DATAPOINTS buffer tied to the same Chart, then resets the
        /// counters and draws once.
        /// </summary>
        public Graphed_Signal_Group(int num_signals, Chart graph)
        {
            this.graph = graph;
            this.num_signals = num_signals;
            Graphed_Signals = new Graphed_Signal[num_signals];
            for (int n = 0; n < num_signals; n++)
                Graphed_Signals[n] = new Graphed_Signal(MAX_DATAPOINTS, graph);

            Reset();
            Update_GUI();
        }

        /// <summary>
        /// Setting timestamp_start to -1 makes the next Update_Data_Points capture a new time base,
        /// so times restart from the earliest reading at that point.
        /// </summary>
        public void Reset()
        {
            first_datapoint = 0;
            next_datapoint = 0;
            num_datapoints = 0;
            timestamp_start = -1f;
            data_range_y1.valid = false;
            data_range_y2.valid = false;

            for (int n = 0; n < num_signals; n++)
                Graphed_Signals[n].Reset();
        }

        /// <summary>
        /// Takes the first Unassigned slot, so signals fill the pool in order and a freed slot is
        /// reused first; returns false and changes nothing when every slot is taken.
        /// </summary>
        public bool Add_Signal(Graphed_Signal.Signal_Type type, int board_num = 0, int other_num = 0, bool secondary_y_axis = false)
        {
            for (int n = 0; n < num_signals; n++)
            {
                if ((Graphed_Signals[n].type == Graphed_Signal.Signal_Type.Unassigned))
                {
                    Graphed_Signals[n].Start(type, board_num, other_num, secondary_y_axis);

                    // Legend font: a pool of 12 or fewer always gets 10 point; larger pools shrink
                    // the font with the number of assigned signals, e.g. 8 assigned gives 7.25
                    // point and 10 assigned gives 6.25.
                    if (num_signals <= 12)
                        graph.Legends[0].Font = new Font("Microsoft Sans Serif", 10f);
                    else if (num_signals - Get_Num_Unassigned() > 9)
                        graph.Legends[0].Font = new Font("Microsoft Sans Serif", 6.25f);
                    else if (num_signals - Get_Num_Unassigned() > 6)
                        graph.Legends[0].Font = new Font("Microsoft Sans Serif", 7.25f);
                    else
                        graph.Legends[0].Font = new Font("Microsoft Sans Serif", 8.25f);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Frees the first slot whose type, board_num and other_num all match, returning false if
        /// none does.
        /// </summary>
        public bool Remove_Signal(Graphed_Signal.Signal_Type type, int board_num = 0, int other_num = 0)
        {
            for (int n = 0; n < num_signals; n++)
            {
                // When Get_Num_Unassigned() + 1 equals num_signals this slot is the only one
                // assigned, so the whole group is reset, which also rewinds the shared buffer
                // counters and the time base; otherwise only this slot is cleared and the others
                // keep their data.
                if (Graphed_Signals[n].type == type & Graphed_Signals[n].board_num == board_num & Graphed_Signals[n].other_num == other_num)
                {
                    // reset the signal and unassign
                    if (Get_Num_Unassigned() + 1 == num_signals)
                        Reset();
                    else
                    {
                        Graphed_Signals[n].Reset();
                        // After a removal the font uses a single threshold whatever the pool size:
                        // more than 8 signals still assigned gives 7.25 point, otherwise 8.25.
                        if (num_signals - Get_Num_Unassigned() > 8)
                            graph.Legends[0].Font = new Font("Microsoft Sans Serif", 7.25f);
                        else
                            graph.Legends[0].Font = new Font("Microsoft Sans Serif", 8.25f);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes one sample for every assigned signal from the latest readings on the D33001 form,
        /// stores them all at next_datapoint, then advances the shared counters once.
        /// </summary>
        public void Update_Data_Points()
        {
            if (Get_Num_Unassigned() == num_signals)
                // that means the user has turned off all signals, so just exit
                return;

            // On the first sample after a Reset the earliest voltage or temperature timestamp
            // across all boards becomes the time base, and every signal's time is measured from
            // it.
            if (timestamp_start < 0f)
            {
                // check every voltage and temp signal to see which started first
                float time_start = My.MyProject.Forms.D33001.voltage_timestamp[0].time;
                for (int board_num = 0; board_num < My.MyProject.Forms.D33001.numBoards; board_num++)
                {
                    time_start = Math.Min(time_start, My.MyProject.Forms.D33001.voltage_timestamp[board_num].time);
                    time_start = Math.Min(time_start, My.MyProject.Forms.D33001.temperature_timestamp[board_num].time);
                }

                // Get the lowest time from the list, it is our base and should be subtracted the 
                // time from all of the data so the charts start at zero
                timestamp_start = time_start;
            }

            float time = 0f;
            float value = 0f;
            // Records whether any slot was written, so the counters move only when a sample was
            // actually stored.
            bool at_least_one_added = false;
            for (int n = 0; n < num_signals; n++)
            {
                if (!(Graphed_Signals[n].type == Graphed_Signal.Signal_Type.Unassigned))
                {
                    at_least_one_added = true;
                    // Voltage-based readings take their time from the board's voltage timestamp
                    // and are scaled by D33001.VOLTAGE_RESOLUTION; temperature readings use the
                    // temperature timestamp and are stored unscaled.
                    switch (Graphed_Signals[n].type)
                    {
                        case Graphed_Signal.Signal_Type.Stack_Summary:
                            {
                                // Stack summary times come from the timestamp of the board at
                                // board_num, and other_num picks the value from Stack_Summary_Data
                                // in Summary_Signal_SubType order.
                                if (Graphed_Signals[n].other_num == 0)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Volt_Sum * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 1)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Volt_Average * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 2)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Volt_Max * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 3)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Volt_Min * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 4)
                                {
                                    time = My.MyProject.Forms.D33001.temperature_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Temp_Max;
                                }
                                else if (Graphed_Signals[n].other_num == 5)
                                {
                                    time = My.MyProject.Forms.D33001.temperature_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Stack_Summary_Data.Temp_Min;
                                }

                                break;
                            }

                        case Graphed_Signal.Signal_Type.Board_Summary:
                            {
                                // Same subtype order as the stack case, but the values come from
                                // this board's entry in Board_Summary_Data.
                                if (Graphed_Signals[n].other_num == 0)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Volt_Sum * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 1)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Volt_Average * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 2)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Volt_Max * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 3)
                                {
                                    time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Volt_Min * D33001.VOLTAGE_RESOLUTION;
                                }
                                else if (Graphed_Signals[n].other_num == 4)
                                {
                                    time = My.MyProject.Forms.D33001.temperature_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Temp_Max;
                                }
                                else if (Graphed_Signals[n].other_num == 5)
                                {
                                    time = My.MyProject.Forms.D33001.temperature_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                    value = My.MyProject.Forms.D33001.Board_Summary_Data[Graphed_Signals[n].board_num].Temp_Min;
                                }

                                break;
                            }

                        case Graphed_Signal.Signal_Type.Cell_Voltage:
                            {
                                time = My.MyProject.Forms.D33001.voltage_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                // Voltages is indexed by board, then by cell channel.
                                value = My.MyProject.Forms.D33001.Voltages[Graphed_Signals[n].board_num, Graphed_Signals[n].other_num] * D33001.VOLTAGE_RESOLUTION;
                                break;
                            }

                        case Graphed_Signal.Signal_Type.Temperature:
                            {
                                time = My.MyProject.Forms.D33001.temperature_timestamp[Graphed_Signals[n].board_num].time - timestamp_start;
                                value = My.MyProject.Forms.D33001.Temperatures[Graphed_Signals[n].board_num, Graphed_Signals[n].other_num];
                                break;
                            }
                    }

                    // Every signal writes to the same index, which keeps the buffers aligned so
                    // one index refers to the same sampling step for all signals.
                    Graphed_Signals[n].data[next_datapoint].time = time;
                    Graphed_Signals[n].data[next_datapoint].value = value;
                    Graphed_Signals[n].data[next_datapoint].valid = true;
                }
            }

            // next_datapoint wraps after 9999, the last slot of a MAX_DATAPOINTS array; once more
            // than MAX_DATAPOINTS samples exist the oldest slot has just been overwritten, so
            // first_datapoint moves with it. For example, after 10001 samples next_datapoint and
            // first_datapoint are both 1.
            if (at_least_one_added)
            {
                num_datapoints += 1;
                if (next_datapoint < 9999)
                    next_datapoint += 1;
                else
                    next_datapoint = 0;

                if (num_datapoints > MAX_DATAPOINTS)
                    // charting buffer is full, so the oldest datapoint moves forward
                    if (first_datapoint < 9999)
                        first_datapoint += 1;
                    else
                        first_datapoint = 0;
            }
        }

        /// <summary>
        /// Replots every assigned signal over the current window, at most MAX_DATAPOINTS points
        /// from first_datapoint, gathering the primary and secondary axis ranges separately; any
        /// exception is passed to the form's Handle_Exception instead of propagating.
        /// </summary>
        public void Update_GUI()
        {
            try
            {
                // Fresh local ranges on each call, so the stored ranges reflect only the points
                // plotted now.
                var data_range_1 = default(Graphed_Signal.Data_Range);
                var data_range_2 = default(Graphed_Signal.Data_Range);
                data_range_1.valid = false;
                data_range_2.valid = false;
                for (int i = 0; i < num_signals; i++)
                {
                    if (!(Graphed_Signals[i].type == Graphed_Signal.Signal_Type.Unassigned))
                    {
                        if (!Graphed_Signals[i].secondary_y_axis)
                            Graphed_Signals[i].Plot(first_datapoint, Math.Min(num_datapoints, MAX_DATAPOINTS), ref data_range_1);
                        else
                            Graphed_Signals[i].Plot(first_datapoint, Math.Min(num_datapoints, MAX_DATAPOINTS), ref data_range_2);
                    }
                }

                // A range is stored only if some point was valid, so an update with no valid
                // points keeps the previous range.
                if (data_range_1.valid)
                    data_range_y1 = data_range_1;
                if (data_range_2.valid)
                    data_range_y2 = data_range_2;
            }
            catch (Exception ex)
            {
                My.MyProject.Forms.D33001.Handle_Exception(ex);
            }
        }

        /// <summary>
        /// Writes the buffered window as text: the file name, the current date and time, a row of
        /// series names, a row of column headers, then one row per sample with two columns per
        /// assigned signal in slot order. Errors go to Handle_Exception, so the caller is not told
        /// of a failed write.
        /// </summary>
        public void Output_CSV(string filename)
        {
            try
            {
                using var fs = new StreamWriter(filename, false);
                fs.WriteLine(filename);
                fs.WriteLine(string.Format("{0:MM/dd/yyyy}", DateTime.Now));
                fs.WriteLine(string.Format("{0:HH:mm}", DateTime.Now));

                // output series name header
                string line_str = "";
                for (int num_sig = 0; num_sig < num_signals; num_sig++)
                {
                    if (!(Graphed_Signals[num_sig].type == Graphed_Signal.Signal_Type.Unassigned))
                    {
                        // Each name is written twice so it sits over both the time and the value
                        // column of its pair.
                        line_str = line_str + Graphed_Signals[num_sig].name + ",";
                        line_str = line_str + Graphed_Signals[num_sig].name + ",";
                    }
                }

                fs.WriteLine(line_str);

                // output time/voltage header
                line_str = "";
                for (int num_sig = 0; num_sig < num_signals; num_sig++)
                {
                    if (!(Graphed_Signals[num_sig].type == Graphed_Signal.Signal_Type.Unassigned))
                        line_str += "time,value,";
                }

                fs.WriteLine(line_str);

                // output data
                int n = first_datapoint;
                // Walks the same circular window as Plot, oldest sample first, wrapping after
                // index 9999.
                for (int num_dp = 0; num_dp < Math.Min(num_datapoints, MAX_DATAPOINTS); num_dp++)
                {
                    line_str = "";
                    for (int num_sig = 0; num_sig < num_signals; num_sig++)
                    {
                        if (!(Graphed_Signals[num_sig].type == Graphed_Signal.Signal_Type.Unassigned))
                        {
                            // An invalid slot, such as one from before the signal was added,
                            // writes blank cells so the later columns keep their positions.
                            if (Graphed_Signals[num_sig].data[n].valid)
                            {
                                line_str = line_str + Graphed_Signals[num_sig].data[n].time.ToString() + ",";
                                line_str = line_str + Graphed_Signals[num_sig].data[n].value.ToString() + ",";
                            }
                            else
                            {
                                line_str += ", , ";
                            }
                        }
                    }

                    fs.WriteLine(line_str);
                    if (n < 9999)
                        n += 1;
                    else
                        n = 0;
                }

                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                My.MyProject.Forms.D33001.Handle_Exception(ex);
            }
        }

        /// <summary>
        /// Counts free slots; num_signals minus this is the number of signals on the chart.
        /// </summary>
        public int Get_Num_Unassigned()
        {
            int num_unassigned = 0;
            for (int n = 0; n < num_signals; n++)
            {
                if (Graphed_Signals[n].type == Graphed_Signal.Signal_Type.Unassigned)
                    num_unassigned += 1;
            }

            return num_unassigned;
        }

        /// <summary>
        /// Looks up the name of the slot at signal_num and parses it with the string overload.
        /// </summary>
        public bool Get_Signal_Type_From_Name(int signal_num, ref Graphed_Signal.Signal_Type type, ref int board_num, ref int other_num)
        {
            return Get_Signal_Type_From_Name(Graphed_Signals[signal_num].name, ref type, ref board_num, ref other_num);
        }

        /// <summary>
        /// Reverses the names built by Start. Spaces and underscores are removed first, then the
        /// type is chosen by substring; "Summary" is tested before "Cell" and "Temp" because
        /// summary suffixes such as SumCells and MaxTemp contain those words. Returns true only
        /// when a type other than Unassigned was found.
        /// </summary>
        public bool Get_Signal_Type_From_Name(string name, ref Graphed_Signal.Signal_Type type, ref int board_num, ref int other_num)
        {
            name = name.Replace("_", "");
            name = name.Replace(" ", "");
            if (name.IndexOf("Summary") >= 0)
            {
                if (name.IndexOf("Stack") >= 0)
                    type = Graphed_Signal.Signal_Type.Stack_Summary;
                else if (name.IndexOf("Board") >= 0)
                    type = Graphed_Signal.Signal_Type.Board_Summary;
            }
            else if (name.IndexOf("Cell") >= 0)
                type = Graphed_Signal.Signal_Type.Cell_Voltage;
            else if (name.IndexOf("Temp") >= 0)
                type = Graphed_Signal.Signal_Type.Temperature;
            else
                type = Graphed_Signal.Signal_Type.Unassigned;
            // Reads two characters after "Board", falls back to one when that parse fails, then
            // converts to zero-based. Example: "Board2Cell10" reads "2C", which fails, then "2",
            // giving board_num 1. If both attempts fail board_num ends at -1; if the name has no
            // "Board" the caller's value is left as passed.
            if (name.IndexOf("Board") >= 0)
            {
                try
                {
                    board_num = int.Parse(name.Substring(name.IndexOf("Board") + "Board".Length, 2));
                }
                catch (Exception)
                {
                    try
                    {
                        board_num = int.Parse(name.Substring(name.IndexOf("Board") + "Board".Length, 1));
                    }
                    catch (Exception)
                    {
                        board_num = 0;
                    }
                }

                board_num -= 1;
            }

            // Summary subtypes map back to other_num 0 to 5, and an unrecognised suffix turns the
            // result into Unassigned; "Ave" on its own is enough to pick 1.
            if (type == Graphed_Signal.Signal_Type.Stack_Summary | type == Graphed_Signal.Signal_Type.Board_Summary)
            {
                if (name.IndexOf("SumCells") >= 0)
                    other_num = 0;
                else if (name.IndexOf("Ave") >= 0)
                    other_num = 1;
                else if (name.IndexOf("MaxCell") >= 0)
                    other_num = 2;
                else if (name.IndexOf("MinCell") >= 0)
                    other_num = 3;
                else if (name.IndexOf("MaxTemp") >= 0)
                    other_num = 4;
                else if (name.IndexOf("MinTemp") >= 0)
                    other_num = 5;
                else
                    type = Graphed_Signal.Signal_Type.Unassigned;
            }
            else if (type == Graphed_Signal.Signal_Type.Cell_Voltage)
            {
                // Same two-then-one character parse for the cell index; e.g. "Cell3" fails the
                // two-character substring because it runs past the end, then reads "3", giving
                // other_num 2. If both fail the error goes to Handle_Exception and the type
                // becomes Unassigned, though other_num is still decremented from whatever it held.
                try
                {
                    other_num = int.Parse(name.Substring(name.IndexOf("Cell") + "Cell".Length, 2));
                }
                catch (Exception)
                {
                    try
                    {
                        other_num = int.Parse(name.Substring(name.IndexOf("Cell") + "Cell".Length, 1));
                    }
                    catch (Exception ex2)
                    {
                        My.MyProject.Forms.D33001.Handle_Exception(ex2);
                        type = Graphed_Signal.Signal_Type.Unassigned;
                    }
                }

                other_num -= 1;
            }
            else if (type == Graphed_Signal.Signal_Type.Temperature)
            {
                // The temperature channel is parsed the same way from the characters after "Temp".
                try
                {
                    other_num = int.Parse(name.Substring(name.IndexOf("Temp") + "Temp".Length, 2));
                }
                catch (Exception)
                {
                    try
                    {
                        other_num = int.Parse(name.Substring(name.IndexOf("Temp") + "Temp".Length, 1));
                    }
                    catch (Exception ex2)
                    {
                        My.MyProject.Forms.D33001.Handle_Exception(ex2);
                        type = Graphed_Signal.Signal_Type.Unassigned;
                    }
                }

                other_num -= 1;
            }
            else
            {
                // When no type was recognised both numbers are set to 0, overriding any board
                // number parsed above.
                board_num = 0;
                other_num = 0;
            }

            if (!(type == Graphed_Signal.Signal_Type.Unassigned))
                return true;
            return false;
        }
    }
}
