/*
 * Feeds each kind of board reply, told apart by its first letter, into the main form and checks
 * what it builds. s builds the board list, tree, grid and limits, and v and t bring cell readings
 * and summaries. O carries board identity, n says which cells are present, and V carries OV and UV
 * flags. The hello, o and unknown replies go to the error file. Helpers build the replies in hex,
 * ClickNode drives the tree's click handler, and rig.Sent() shows the commands the form answers
 * with.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A;
using TellaLix.DemoBoards.DC2100A.My;
using Xunit;
using Res = TellaLix.DemoBoards.DC2100A.My.Resources.Resources;

namespace DC2100A.Tests;

// Board replies as the notes lay them out, fed through the board stand-in to the real main window.
public class ReplyTests
{
	// s: count, 10 addresses, vMin 2.5 V (0x61A8), vMax 4.2 V (0xA410), 2 more.
	static string Status(int boards) => "s" + boards.ToString("X2") + "00010203040506070809" + "61A8" + "A410" + "00";
	/// <summary>
	/// Masks each value to 16 bits, so negatives go out as two's complement and -10 becomes FFF6.
	/// </summary>
	static string Words(Func<int, int> value) => string.Concat(Enumerable.Range(0, 12).Select(n => (value(n) & 0xFFFF).ToString("X4")));
	// v: cell n at first + 100 n (x 0.0001 V); t: cell n at 20 + n deg C, cell 12 at -10.
	static string Volts(int board, int first) => "v" + board.ToString("X2") + "00000000" + Words(n => first + 100 * n);
	static string Temps(int board) => "t" + board.ToString("X2") + "00000000" + Words(n => n == 11 ? -10 : 20 + n);

	// Raises the tree's NodeMouseClick as the TreeView does for a click on the node's text.
	static void ClickNode(D33001 form, TreeNode node)
	{
		// Clicks at the middle of the node's bounds, so the point falls on the node.
		var e = new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2);
		// The form's private handler is called directly, with the tree as sender.
		typeof(D33001).GetMethod("TreeView1_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form.TreeView1, e });
	}

	[Fact]
	public void Status_builds_tree_grid_and_limits_and_queues_initial_reads() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(0));
		// A count of 0 leaves one node in the tree and boards_powered false.
		Assert.Single(f.TreeView1.Nodes);
		Assert.False(f.boards_powered);
		rig.Reply(Status(2));
		Assert.Equal("2", f.Board_Count_Label.Text);
		// Node text shows each board's address from the status reply in hex.
		Assert.Equal(new[] { "Board 1 (0x00)", "Board 2 (0x01)" }, f.TreeView1.Nodes.Cast<TreeNode>().Select(n => n.Text));
		// The grid has one column per board and one row per cell.
		Assert.Equal(2, f.CellGrid.Columns.Count);
		Assert.Equal(12, f.CellGrid.Rows.Count);
		Assert.Equal("2.500", f.vMinBox.Text);
		Assert.Equal("4.200", f.vMaxBox.Text);
		// Status queues the first reads: v and t, then O and two g reads for each board, then V, M
		// and two k reads for board 00.
		Assert.EndsWith("vtOR00gR000gR001OR01gR010gR011V00MR00kR005AAkR005AC", rig.Sent());
	});

	[Fact]
	public void Voltages_and_temperatures_after_Read_Voltages_or_with_Auto_Read() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(1));
		rig.Sent();
		// Cleared so the check below proves the reply sets the picture.
		f.cellpic1.Image = null;
		f.ButtonRV.PerformClick();
		Assert.Equal("vt", rig.Sent());
		rig.Reply(Volts(0, 30000) + Temps(0));
		Assert.Equal("3.000", f.vBox1.Text);
		Assert.Equal("3.110", f.vBox12.Text);
		// Grid rows start from cell 12 at the top, so row 0 holds 30000 + 1100, shown as 3.110 V.
		Assert.Equal("3.110", f.CellGrid.Rows[0].Cells[0].Value);
		Assert.Same(Res.batterygreen, f.cellpic1.Image);
		// Cell 12 is at -10 °C in the IC2 box, and the maximum is at cell 11, 20 + 10 = 30 °C.
		Assert.Equal("20°C", f.Temperature_IC1_Temp1_TextBox.Text);
		Assert.Equal("-10°C", f.Temperature_IC2_Temp12_TextBox.Text);
		// 12 x 30000 + 100 x 66, average rounded; one board, so the stack equals the board.
		Assert.Equal((366600, 30550, 31100, 30000), (f.Board_Summary_Data[0].Volt_Sum, f.Board_Summary_Data[0].Volt_Average, f.Board_Summary_Data[0].Volt_Max, f.Board_Summary_Data[0].Volt_Min));
		Assert.Equal((366600, 30550, 30, -10), (f.Stack_Summary_Data.Volt_Sum, f.Stack_Summary_Data.Volt_Average, f.Stack_Summary_Data.Temp_Max, f.Stack_Summary_Data.Temp_Min));

		// Unasked, a reply fills only the grid; with Auto Read the boxes follow the polls.
		rig.Reply(Volts(0, 31000));
		// vBox1 keeps 3.000 V, while row 11, cell 1's grid cell, shows 3.100 V.
		Assert.Equal("3.000", f.vBox1.Text);
		Assert.Equal("3.100", f.CellGrid.Rows[11].Cells[0].Value);
		f.autoReadBox.Checked = true;
		Assert.False(f.ButtonRV.Enabled);
		string sent = "";
		// Polls may spread over several Sent() calls, so the text is gathered until it ends in vt.
		Assert.True(rig.WaitFor(() => (sent += rig.Sent()).EndsWith("vt")));
		rig.Reply(Volts(0, 32000));
		Assert.Equal("3.200", f.vBox1.Text);
	});

	[Fact]
	public void Board_ID_fills_the_board_tab_and_CapBoardBtn_follows_cap_demo() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(1));
		// O: board, model, cap demo, serial number, currents 1200, 1000, 600, 500 mA, firmware.
		rig.Reply("O00DC2100A-CT0123456789" + "04B003E8025801F4" + "1.2.3.4");
		Assert.Equal("DC2100A-C", f.Model_ComboBox.SelectedItem);
		Assert.Equal("TRUE", f.CapDemo_ComboBox.Text);
		Assert.Equal("0123456789", f.SN_TextBox.Text);
		Assert.Equal("1.2.3.4", f.FW_Rev_TextBox.Text);
		Assert.Equal(new[] { "1.20", "1.00", "0.60", "0.50" }, new[] { f.Average_Charge_Current_12Cell_TextBox.Text, f.Average_Discharge_Current_12Cell_TextBox.Text, f.Average_Charge_Current_6Cell_TextBox.Text, f.Average_Discharge_Current_6Cell_TextBox.Text });
		Assert.Equal("Supercap Window", f.CapBoardBtn.Text);
		// A cap demo ID turns discharge on. A later ID with F turns it off and brings back Graph
		// Data.
		Assert.True(f.capBoardDchg);
		rig.Reply("O00DC2100A-BF0123456789" + "04B003E8025801F4" + "1.2.3.4");
		Assert.Equal("Graph Data", f.CapBoardBtn.Text);
		Assert.False(f.capBoardDchg);
	});

	[Fact]
	public void Cell_configuration_from_the_tree_menu_and_the_n_reply() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(1));
		rig.Sent();
		// The menu sends nW000F3C at once and sets Num_Cells to 8 before any reply.
		f.Cell_Present_Context_Menu_Strip.Items["Cell8_ToolStripMenuItem"].PerformClick();
		Assert.Equal("nW000F3C", rig.Sent());
		Assert.Equal(8, f.Board_Summary_Data[0].Num_Cells);
		// A reply of 003F marks cells 1 to 6 present. Tree nodes and grid rows count down from
		// cell 12, so cell index c is at 11 − c, with image 1 for present and 2 for absent.
		rig.Reply("n00003F");
		for (int cell = 0; cell < 12; cell++)
		{
			bool present = cell < 6;
			Assert.Equal(present, f.cellPresent[0, cell]);
			Assert.Equal(present ? 1 : 2, f.TreeView1.Nodes[0].Nodes[11 - cell].ImageIndex);
			Assert.Equal(present ? Color.White : Color.LightGray, f.CellGrid.Rows[11 - cell].Cells[0].Style.BackColor);
		}
		Assert.Equal(6, f.Board_Summary_Data[0].Num_Cells);
		// The board's second balancer IC is disabled, and the balance controls stop at cell 6.
		Assert.False(f.LTC3300s[0, 1].Enabled);
		Assert.True(f.Balance_Action_Cell6_Charge_RadioButton.Enabled);
		Assert.False(f.Balance_Action_Cell7_Charge_RadioButton.Enabled);
		Assert.Same(Res.battery_off, f.cellpic7.Image);
	});

	[Fact]
	public void Limits_are_sent_and_OV_suspends_balancing_with_a_popup() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(1));
		rig.Sent();
		f.vMaxBox.Text = "7";
		f.vMaxBox_LostFocus(f.vMaxBox, EventArgs.Empty);
		// A value above the top is clamped to 0xFFFF × 0.0001 = 6.5535 V, shown as 6.554. The
		// limits then go out as L with vMax FFFF followed by vMin 61A8.
		Assert.Equal("6.554", f.vMaxBox.Text);
		Assert.Equal("LFFFF61A8", rig.Sent());
		f.vMinBox.Text = "";
		f.vMinBox_LostFocus(f.vMinBox, EventArgs.Empty);
		// An empty box becomes 0.000 and sends nothing, while -1 also becomes 0.000 but sends
		// LFFFF0000.
		Assert.Equal("0.000", f.vMinBox.Text);
		Assert.Equal("", rig.Sent());
		f.vMinBox.Text = "-1";
		f.vMinBox_LostFocus(f.vMinBox, EventArgs.Empty);
		Assert.Equal("LFFFF0000", rig.Sent());

		f.Balance_Control_Manual_CheckBox.Checked = true;
		f.Balance_Control_Manual_Execute_Button.PerformClick();
		Assert.True(f.isBalancing);
		rig.Sent();
		rig.Reply("V00002000");
		// OV word 002 sets OV_Flags[0] to 2 and marks cell 2 red. It also stops balancing with
		// mS00 and writes an entry to the error file.
		Assert.Equal(2, f.OV_Flags[0]);
		Assert.Same(Res.batteryredup, f.cellpic2.Image);
		Assert.False(f.isBalancing);
		Assert.Contains("mS00", rig.Sent());
		Assert.Contains(",OVorUV,Board 1 OV,V00002000", Rig.ErrorLog());
		var popup = MyProject.Forms.OVorUVPopup;
		Assert.True(popup.Visible);
		Assert.Equal("Balancing suspended due to OV on board 1.", popup.Message_Label.Text);
		popup.OK_Button.PerformClick();
		Assert.False(popup.Visible);

		rig.Sent();
		f.Balance_Control_Manual_Execute_Button.PerformClick();
		// While the flag stays set, Execute is refused and nothing is sent.
		Assert.False(f.isBalancing);
		Assert.Equal("", rig.Sent());
		Assert.Equal("Balancing refused due to OV on board 1.", MyProject.Forms.OVorUVPopup.Message_Label.Text);
		rig.Reply("V00000000");
		// A clear V reply logs the board's return.
		Assert.Contains(",OVorUV,Board 1 returned from OV/UV,V00000000", Rig.ErrorLog());
	});

	[Fact]
	public void Tree_selects_boards_and_cells_and_prompts_for_unwritten_settings() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(2));
		rig.Sent();
		ClickNode(f, f.TreeView1.Nodes[1]);
		Assert.Equal(1, f.selectedBoard);
		Assert.Equal("2", f.Board_Selected_Number_Label.Text);
		// Selecting board 2 sends its reads with board number 01: v, t, two k, M and V.
		Assert.Equal("vtkR015AAkR015ACMR01V01", rig.Sent());
		Assert.True(f.CellGrid.Rows[5].Cells[1].Selected);
		Assert.False(f.CellGrid.Rows[5].Cells[0].Selected);

		ClickNode(f, f.TreeView1.Nodes[1].Nodes[0]);
		// Tree node 0 under a board is cell 12, so selectedCell is 11 and grid row 0 is selected.
		Assert.Equal(11, f.selectedCell);
		Assert.True(f.CellGrid.Rows[0].Cells[1].Selected);
		Assert.False(f.CellGrid.Rows[1].Cells[1].Selected);

		f.Balance_Action_Cell1_Discharge_RadioButton.Checked = true;
		var prompt = rig.Answer(DialogResult.Yes);
		// A changed manual setting makes a board switch ask first. Answering Yes writes it to
		// board 2 with kW015 before board 1 is selected.
		ClickNode(f, f.TreeView1.Nodes[0]);
		Assert.Contains("Manual Balance Settings were changed", prompt());
		Assert.StartsWith("kW015", rig.Sent());
		Assert.Equal(0, f.selectedBoard);
	});

	[Fact]
	public void Checks_H_D_N_and_error_reports_go_to_the_error_file() => Rig.Run(rig =>
	{
		// D: the model letter after "DC2100A-" is not compared.
		rig.Reply(D33001.HELLOSTRING + "DC2100A-C,LTC3300-1 Demonstration Board" + D33001.USB_PARSER_DEFAULT_STRING);
		Assert.DoesNotContain("USB_Parse", Rig.ErrorLog());
		// o, kind 3 (LTC6804 CRC): board 0, command 0x1234, nine bytes.
		rig.Reply("o0300123401020304050607080A");
		// NACX matches no known reply and is logged as a USB_Parse error.
		rig.Reply("NACX");
		string log = Rig.ErrorLog();
		// Each byte is followed by a comma and space, which leaves an empty entry before the
		// closing comma.
		Assert.Contains(",LTC6804_CRC,Board 1, Command: 1234, Bytes: 01, 02, 03, 04, 05, 06, 07, 08, 0A, ,", log);
		Assert.Contains(",USB_Parse,Unrecognized response received from DC2100A,NACX", log);
	});

	[Fact]
	public void Grid_column_of_another_board_follows_that_boards_cells() => Rig.Run(rig =>
	{
		var f = rig.Form;
		rig.Reply(Status(2));
		rig.Reply("n01003F");
		rig.Reply(Volts(1, 30000));
		Assert.Equal("3.000", f.CellGrid.Rows[11].Cells[1].Value);
		// Cell 12 of board 2 is absent after 003F, so its grid cell reads 0.000 although the reply
		// carried 31100.
		Assert.Equal("0.000", f.CellGrid.Rows[0].Cells[1].Value);
		Assert.Equal(6, f.Board_Summary_Data[1].Num_Cells);
	});
}
