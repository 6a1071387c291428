/*
 * Exercises the graph window that the main form's button opens when no cap-demo ID has arrived.
 * Signal check boxes on that window add and remove chart series. v and t replies carrying a tick
 * timestamp add points to the checked series, and the summary labels follow the latest reading.
 * The tests also cover saving series to CSV, polling tied to the Read Data box, clearing
 * everything when the board folder disappears, and per-board boxes when two boards are attached
 * and the tree selection changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TellaLix.DemoBoards.DC2100A;
using TellaLix.DemoBoards.DC2100A.My;
using Xunit;

namespace DC2100A.Tests;

public class GraphTests
{
    /// <summary>
    /// Board timestamp ticks per second; the graph turns them into seconds counted from its first
    /// sample.
    /// </summary>
    const uint TicksPerSec = 46875;

    static GraphData Open(Rig rig, int boards)
    {
        // A status reply with the board count and no ID reply after it, so the button opens the
        // graph window.
        rig.Reply("s" + boards.ToString("X2") + new string('0', 30));
        rig.Form.CapBoardBtn.PerformClick();
        return MyProject.Forms.GraphData;
    }

    static CheckBox Box(GraphData graph, string name) => graph.Signal_CheckBoxes.Single(b => b.Name == name + "_CheckBox");

    /// <summary>
    /// Builds a v or t reply for board 0: the tick count as eight hex digits, then 12 four-digit
    /// words from value(cell index).
    /// </summary>
    static string Reading(char head, uint ticks, Func<int, int> value) =>
        head + "00" + ticks.ToString("X8") + string.Concat(Enumerable.Range(0, 12).Select(c => value(c).ToString("X4")));

    static string[] Names(GraphData graph) => graph.Chart1.Series.Select(s => s.Name).ToArray();

    [Fact]
    public void Plots_checked_signals_and_saves_them() => Rig.Run(rig =>
    {
        GraphData graph = Open(rig, 1);
        Assert.True(graph.Opened);
        Assert.Equal("1", graph.Board_Count_Label.Text);
        Box(graph, "Cell_1").Checked = true;
        Box(graph, "Cell_2").Checked = true;
        Box(graph, "Temp_3").Checked = true;
        // Four readings at 10, 12, 14 and 16 s. Reading k puts cell index c at 3.6000 + 0.0100 k +
        // 0.0020 c V and at 25 + k + c °C.
        for (int k = 0; k <= 3; k++)
        {
            uint ticks = TicksPerSec * (10 + 2 * (uint)k);
            rig.Reply(Reading('v', ticks, c => 36000 + 100 * k + 20 * c));
            rig.Reply(Reading('t', ticks, c => 25 + k + c));
        }

        Assert.Equal(new[] { "Cell 1", "Cell 2", "Temp 3" }, Names(graph));
        Series cell2 = graph.Chart1.Series["Cell 2"], temp3 = graph.Chart1.Series["Temp 3"];
        // x counts seconds from the first sample at 10 s, so 10, 12, 14 and 16 s become 0, 2, 4
        // and 6.
        Assert.Equal(new double[] { 0, 2, 4, 6 }, cell2.Points.Select(p => p.XValue));
        Assert.Equal(new[] { 3.602, 3.612, 3.622, 3.632 }, cell2.Points.Select(p => Math.Round(p.YValue, 4)));
        Assert.Equal(new double[] { 27, 28, 29, 30 }, temp3.Points.Select(p => p.YValue));
        // Voltage series go on the primary y axis and temperature series on the secondary one.
        Assert.Equal(AxisType.Primary, cell2.YAxisType);
        Assert.Equal(AxisType.Secondary, temp3.YAxisType);

        // Labels come from the last reading, k = 3. The sum is 12 × 3.6300 + 0.0020 × 66 = 43.692
        // V and the average 3.641 V. The highest cell is 3.6300 + 0.0220 = 3.652 V, and
        // temperatures run from 28 to 39 °C.
        Assert.Equal("43.692V", graph.Board_Summary_Sum_Label.Text);
        Assert.Equal("3.641V", graph.Stack_Summary_Average_Label.Text);
        Assert.Equal("3.652V", graph.Board_Summary_Max_Cell_Voltage_Label.Text);
        Assert.Equal("28°C", graph.Stack_Summary_Min_Temperature_Label.Text);
        Assert.Equal("39°C", graph.Board_Summary_Max_Temperature_Label.Text);

        string csv = Path.Combine(rig.Usb, "graph.csv");
        rig.SaveAs(csv);
        graph.Save_CSV_Button.PerformClick();
        string[] lines = File.ReadAllLines(csv);
        // Each series gets a name column pair and a time/value column pair, and every line ends in
        // a comma. Values are written unpadded, so 36000 becomes 3.6.
        Assert.Equal("Cell 1,Cell 1,Cell 2,Cell 2,Temp 3,Temp 3,", lines[3]);
        Assert.Equal("time,value,time,value,time,value,", lines[4]);
        Assert.Equal(9, lines.Length);
        Assert.Equal("0,3.6,0,3.602,0,27,", lines[5]);
        Assert.Equal("6,3.63,6,3.632,6,30,", lines[8]);
    });

    [Fact]
    public void A_temperature_checked_beside_plotted_cells_is_drawn_once_it_has_samples() => Rig.Run(rig =>
    {
        GraphData graph = Open(rig, 1);
        // before any voltage reply the stack's highest cell voltage is still 0
        Box(graph, "Stack_Summary_Max_Cell").Checked = true;
        // A t reply alone still adds a point to the stack's max cell series, at 0.
        rig.Reply(Reading('t', TicksPerSec / 2, c => 25));
        Assert.Equal(0, graph.Chart1.Series["Summary Stack Max Cell"].Points.Single().YValue);
        Box(graph, "Cell_1").Checked = true;
        rig.Reply(Reading('v', TicksPerSec, c => 36000));
        rig.Reply(Reading('t', TicksPerSec, c => 25));
        // These boxes are checked after the 1 s reading, so their series get only the 2 s point:
        // Temp 1 at 26 and the board's max at 26 + 11 = 37.
        Box(graph, "Temp_1").Checked = true;
        Box(graph, "Board_Summary_Max_Temp").Checked = true;
        rig.Pump(100);
        rig.Reply(Reading('v', 2 * TicksPerSec, c => 36000));
        rig.Reply(Reading('t', 2 * TicksPerSec, c => 26 + c));
        Assert.Equal(26, graph.Chart1.Series["Temp 1"].Points.Single().YValue);
        Assert.Equal(37, graph.Chart1.Series["Summary Board 1 Max Temp"].Points.Single().YValue);
    });

    [Fact]
    public void Boxes_add_and_remove_signals_and_detach_clears_them() => Rig.Run(rig =>
    {
        GraphData graph = Open(rig, 1);
        Box(graph, "Cell_12").Checked = true;
        Box(graph, "Board_Summary_Sum_Cells").Checked = true;
        Box(graph, "Stack_Summary_Min_Temp").Checked = true;
        Assert.Equal(new[] { "Cell 12", "Summary Board 1 Sum Cells", "Summary Stack Min Temp" }, Names(graph));
        // The board sum is a voltage on the primary axis, and the stack minimum temperature sits
        // on the secondary axis.
        Assert.Equal(AxisType.Primary, graph.Chart1.Series[1].YAxisType);
        Assert.Equal(AxisType.Secondary, graph.Chart1.Series[2].YAxisType);

        rig.Reply(Reading('v', TicksPerSec, c => 36000));
        rig.Reply(Reading('t', TicksPerSec, c => 25));
        Box(graph, "Cell_12").Checked = false;
        Assert.Equal(new[] { "Summary Board 1 Sum Cells", "Summary Stack Min Temp" }, Names(graph));
        // The board sum of 12 cells at 3.6000 V is 43.2 V, and with Cell 12 removed it is now the
        // first series.
        Assert.Equal(43.2, graph.Chart1.Series[0].Points.Single().YValue, 4);

        // the polling of v and t follows the Read Data box
        rig.Sent();
        rig.Pump(700);
        // With the Read Data box off, no t poll goes out in 700 ms; turning it on starts them.
        Assert.DoesNotContain("t", rig.Sent());
        graph.Enable_CheckBox.Checked = true;
        Assert.True(rig.WaitFor(() => rig.Sent().Contains("t")));

        // Deleting the board folder detaches the board, which clears the series, the boxes and the
        // signal assignments.
        Directory.Delete(rig.BoardPath, true);
        Assert.True(rig.WaitFor(() => graph.Chart1.Series.Count == 0));
        Assert.DoesNotContain(graph.Signal_CheckBoxes, b => b.Checked);
        Assert.Equal(graph.Signals.num_signals, graph.Signals.Get_Num_Unassigned());
    });

    [Fact]
    public void Boxes_show_the_selected_boards_signals() => Rig.Run(rig =>
    {
        GraphData graph = Open(rig, 2);
        void Select(int board)
        {
            // The tree's protected OnNodeMouseClick raises NodeMouseClick as a real click would;
            // the node index picks the board.
            var click = typeof(TreeView).GetMethod("OnNodeMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            click.Invoke(rig.Form.TreeView1, new object[] { new TreeNodeMouseClickEventArgs(rig.Form.TreeView1.Nodes[board], MouseButtons.Left, 1, 50, 5) });
            rig.Pump(100);
        }

        Box(graph, "Cell_1").Checked = true;
        Box(graph, "Stack_Summary_Sum_Cells").Checked = true;
        Select(1);
        Assert.Equal("2", graph.Board_Selected_Number_Label.Text);
        // Cell boxes belong to the selected board, so board 2 starts unchecked, while stack
        // summary boxes are shared.
        Assert.False(Box(graph, "Cell_1").Checked);
        Assert.True(Box(graph, "Stack_Summary_Sum_Cells").Checked);
        Box(graph, "Cell_1").Checked = true;
        Box(graph, "Board_Summary_Max_Temp").Checked = true;
        // With two boards, cell series names carry the board number, and the series stay in the
        // order they were checked.
        Assert.Equal(new[] { "Board 1 Cell 1", "Summary Stack Sum Cells", "Board 2 Cell 1", "Summary Board 2 Max Temp" }, Names(graph));

        Select(0);
        Assert.True(Box(graph, "Cell_1").Checked);
        Assert.False(Box(graph, "Board_Summary_Max_Temp").Checked);
        Box(graph, "Cell_1").Checked = false;
        // Unchecking on board 1 removes only board 1's series.
        Assert.Equal(new[] { "Summary Stack Sum Cells", "Board 2 Cell 1", "Summary Board 2 Max Temp" }, Names(graph));
    });
}
