/*
 * Drives the supercap window of the main form by writing board replies into a board's input file
 * and reading the commands the form writes back. Each test first opens the window through Open,
 * which needs a board ID reply marking a cap demo. Click then imitates user clicks on the charge
 * and discharge boxes. The checks read both the popup's controls and the main form's capBoardChg
 * and capBoardDchg flags.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A;
using TellaLix.DemoBoards.DC2100A.My;
using Xunit;

namespace DC2100A.Tests;

public class CapBoardTests
{
	// One board attached that reports itself a cap demo, then its supercap window opened.
	static CapBoardPopup Open(Rig rig)
	{
		// A status reply counting one board comes first. The ID reply after it carries the default
		// model followed by T, which the form shows as cap demo TRUE, and only then does the
		// button offer the supercap window.
		rig.Reply("s01" + new string('0', 30));
		rig.Reply("O00" + D33001.DC2100A_MODEL_NUM_DEFAULT + "T" + D33001.DC2100A_SERIAL_NUM_DEFAULT + "0BB80BB805DC05DC" + D33001.APP_FW_STRING_DEFAULT);
		Assert.Equal("Supercap Window", rig.Form.CapBoardBtn.Text);
		rig.Form.CapBoardBtn.PerformClick();
		rig.Pump(100);
		// Discards whatever opening the window wrote, so each test's first Sent() holds only its
		// own commands.
		rig.Sent();
		return MyProject.Forms.CapBoardPopup;
	}

	// A user's click on a check box: Checked turns over, then Click is raised.
	static void Click(CheckBox box)
	{
		// CheckBox has no public click method; its protected OnClick both flips Checked and raises
		// Click. DoEvents then lets the handlers run before the caller reads Sent().
		typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
		Application.DoEvents();
	}

	[Fact]
	public void Supercap_window_charges_plots_balances_and_stops_charging_on_OV() => Rig.Run(rig =>
	{
		CapBoardPopup cap = Open(rig);
		Assert.True(cap.Visible && cap.Opened);

		Click(cap.ChgBox);
		Assert.Equal("pC", rig.Sent());
		Assert.True(rig.Form.capBoardChg);

		// Cell n+1 at 2.0 + 0.1 n V, cell 1 first.
		rig.Reply("v00" + "00000000" + string.Concat(Enumerable.Range(0, 12).Select(n => (20000 + 1000 * n).ToString("X4"))));
		// 12 × 2.0 V plus 0.1 V × (0 + 1 + … + 11) gives 24 + 6.6 = 30.6 V, and 30.6 / 12 = 2.55
		// V. Each cell gets a series of its own holding one point.
		Assert.Equal("30.600 V", cap.Stack_Voltage_Value_Label.Text);
		Assert.Equal("2.550 V", cap.Average_Voltage_Value_Label.Text);
		Assert.Equal(12, cap.Chart1.Series.Count);
		Assert.Equal(2.0, cap.Chart1.Series["Cell 1"].Points.Single().YValue, 3);
		Assert.Equal(3.1, cap.Chart1.Series["Cell 12"].Points.Single().YValue, 3);

		// Cell 1 to charge for 10 s (40 quarter seconds); it is also the longest and the next stop.
		rig.Reply("m00" + "0028" + string.Concat(Enumerable.Repeat("0000", 11)) + "0028" + "00" + "0028" + "00");
		Assert.Equal("0:00:10 Total", cap.timeRemainLabel.Text);
		Assert.Equal("10.00 s , ( board 1)", cap.nextStopLabel.Text);

		// Like the main window's Start, it starts only in timed mode.
		cap.balStartBtn.PerformClick();
		// Without timed mode the click sends nothing; the Sent() after the checkbox only drops
		// what setting it wrote.
		Assert.Equal("", rig.Sent());
		rig.Form.Balance_Control_Timed_CheckBox.Checked = true;
		rig.Sent();
		cap.balStartBtn.PerformClick();
		// Start writes the per-cell timers back, 0028 for cell 1 and zero for the other 11, then
		// mB00.
		Assert.Equal("mW00" + "0028" + string.Concat(Enumerable.Repeat("0000", 11)) + "mB00", rig.Sent());
		Assert.False(cap.balStartBtn.Enabled);
		Assert.True(cap.balStopBtn.Enabled);

		// An OV reply for board 0 with OV word 001 and UV word 000. Once the popup it raises is
		// closed, charging is found stopped with pN and balancing can start again.
		rig.Reply("V00" + "001" + "000");
		MyProject.Forms.OVorUVPopup.Close();
		Assert.Contains("pN", rig.Sent());
		Assert.False(cap.ChgBox.Checked);
		Assert.False(rig.Form.capBoardChg);
		Assert.True(cap.balStartBtn.Enabled);
	});

	[Fact]
	public void Charge_and_discharge_go_one_at_a_time_and_neither_sends_pN() => Rig.Run(rig =>
	{
		CapBoardPopup cap = Open(rig);
		// A cap demo ID turns discharge on, so the first click turns it off and sends pN.
		Assert.True(cap.DchgBox.Checked);

		Click(cap.DchgBox);
		Assert.Equal("pN", rig.Sent());
		Assert.False(rig.Form.capBoardChg | rig.Form.capBoardDchg);

		Click(cap.ChgBox);
		Assert.Equal("pC", rig.Sent());
		// Switching from charge straight to discharge sends only pD and clears the charge box, so
		// the two flags stay exclusive.
		Click(cap.DchgBox);
		Assert.Equal("pD", rig.Sent());
		Assert.False(cap.ChgBox.Checked);
		Assert.False(rig.Form.capBoardChg);
		Assert.True(rig.Form.capBoardDchg);
	});

	[Fact]
	public void Closing_hides_the_window_and_reopening_keeps_its_state() => Rig.Run(rig =>
	{
		CapBoardPopup cap = Open(rig);
		cap.VMBox.Checked = true;
		cap.Close();
		// Close hides the window instead of disposing it, so the button hands back the same
		// instance with VMBox still checked.
		rig.Pump(50);
		Assert.False(cap.Opened);
		Assert.False(cap.IsDisposed);

		rig.Form.CapBoardBtn.PerformClick();
		rig.Pump(50);
		Assert.Same(cap, MyProject.Forms.CapBoardPopup);
		Assert.True(cap.Opened && cap.VMBox.Checked);
	});
}
