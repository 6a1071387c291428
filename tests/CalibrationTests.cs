/*
 * Checks the calibration popup opened from the board form. The tests cover how the g replies for
 * capacities and current trims appear in its grid, how edits mark what changed and are written
 * with gW and read back with gR, and that leaving a board with unwritten edits asks first. Attach,
 * Open and Edit are shared helpers.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A;
using TellaLix.DemoBoards.DC2100A.My;
using Xunit;

namespace DC2100A.Tests;

public class CalibrationTests
{
    // Cell n (1..12) holds n Ah; every charge trim is +16/256, every discharge trim -16/256.
    static readonly string Capacities = string.Concat(Enumerable.Range(1, 12).Select(n => (n * 128).ToString("X4")));
    static readonly string Trims = string.Concat(Enumerable.Repeat("10F0", 12));

    // Attaches boards by an s reply and gives each 6-cell averages of 1.2 A charge, 1.6 A discharge.
    internal static void Attach(Rig rig, int count, string sn = "0000000000", string model = "DC2100A-A")
    {
        rig.Reply("s" + count.ToString("X2") + new string('0', 30));
        for (int board = 0; board < count; board++)
            rig.Reply("O" + board.ToString("X2") + model + "F" + sn + "09C40C8004B00640" + "1.2.3.4");
        rig.Form.TabControl1.SelectedTab = rig.Form.Board_TabPage;
        rig.Pump(50);
    }

    internal static DataGridView Open(Rig rig)
    {
        rig.Form.Calibration_Data_Button.PerformClick();
        rig.Reply("g000" + Capacities + "g001" + Trims);
        return MyProject.Forms.DataInputPopup.DataGrid;
    }

    // Edits a cell as a user does: into edit mode, type, leave.
    internal static void Edit(DataGridView grid, int row, int column, string text)
    {
        grid.CurrentCell = grid.Rows[row].Cells[column];
        grid.BeginEdit(true);
        grid.EditingControl.Text = text;
        grid.EndEdit();
    }

    [Fact]
    public void Shows_edits_and_writes_calibration_data() => Rig.Run(rig =>
    {
        Assert.False(rig.Form.Calibration_Data_Button.Enabled);
        Attach(rig, 1);
        Assert.True(rig.Form.Calibration_Data_Button.Enabled);
        DataGridView grid = Open(rig);
        DataInputPopup popup = MyProject.Forms.DataInputPopup;
        Assert.True(popup.Visible);
        Assert.Equal("Capacity (Ah)", popup.Cap.HeaderText);
        // Rows run from cell 12 at the top down to cell 1.
        Assert.Equal("   Cell 12", grid.Rows[0].HeaderCell.Value);
        Assert.Equal(new object[] { "12.000", "1.275", "1.500" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
        Assert.Equal("1.000", grid.Rows[11].Cells[0].Value);
        Assert.False(popup.Capacity_Changed | popup.Currents_Changed);

        // 12.5 Ah is 1600/128, which is 0640, and it is the last entry of the gW000 write, so the
        // cells are written starting from cell 1.
        Edit(grid, 0, 0, "12.5");
        Assert.True(popup.Capacity_Changed);
        Assert.False(popup.Currents_Changed);
        // 1.2 A equals the charge average, so cell 1's charge trim becomes 00 while its discharge
        // trim stays F0.
        Edit(grid, 11, 1, "1.2");
        Assert.True(popup.Currents_Changed);
        rig.Sent();
        popup.Write_Button.PerformClick();
        string sent = rig.Sent();
        Assert.Contains("gW000" + Capacities.Substring(0, 44) + "0640" + "gR000", sent);
        Assert.Contains("gW001" + "00F0" + Trims.Substring(4) + "gR001", sent);
        Assert.False(rig.Form.Cal_Pending);
    });

    [Fact]
    public void Asks_to_write_unwritten_changes_before_leaving_a_board() => Rig.Run(rig =>
    {
        Attach(rig, 2);
        DataGridView grid = Open(rig);
        Edit(grid, 0, 0, "12.5");
        rig.Sent();
        var asked = rig.Answer(DialogResult.Yes);
        var click = new TreeNodeMouseClickEventArgs(rig.Form.TreeView1.Nodes[1], MouseButtons.Left, 1, 100, 5);
        // The tree's click handler is private, so it is invoked by reflection with a click on the
        // second board's node.
        typeof(D33001).GetMethod("TreeView1_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rig.Form, new object[] { rig.Form.TreeView1, click });
        Assert.Contains("Calibration Data", asked());
        Assert.Contains("gW000" + Capacities.Substring(0, 44) + "0640" + "gR000", rig.Sent());
        Assert.Equal(1, rig.Form.selectedBoard);
        // Answering Yes writes the edit before the switch; the popup then shows the new board,
        // counted from 1.
        Assert.Equal("2", MyProject.Forms.DataInputPopup.Board_Selected_Number_Label.Text);
    });
}
