/*
 * Checks balancing through Rig with one attached board: the bits, CRCs and command strings that
 * the radio buttons and buttons produce, how k and m replies fill boxes, labels and pictures, and
 * how balance times are rounded, clamped or refused. Crc, Block and Bits rebuild the expected
 * register text rather than reading it from the form, and each test compares rig.Sent() with exact
 * strings.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Res = TellaLix.DemoBoards.DC2100A.My.Resources.Resources;

namespace DC2100A.Tests;

public class BalancingTests
{
    // One board attached through an "s" reply, in manual or timed mode (answering the timed
    // mode's "mR" as the board does); what that sent is read away.
    static void Attach(Rig rig, bool timed = false)
    {
        // The two hex digits after s are the board count, built the same way as in
        // CalibrationTests.Attach.
        rig.Reply("s01" + new string('0', 30));
        rig.Form.Balance_Control_Timed_CheckBox.Checked = timed;
        rig.Form.Balance_Control_Manual_CheckBox.Checked = !timed;
        // Timed mode sends mR when it is entered, so an all-zero m reply answers it.
        if (timed) rig.Reply(M(Zeros(12), "0000", "0000"));
        rig.Sent();
    }

    // An "m" reply of board 0: twelve cell entries, the max and min times (both of board 0).
    static string M(string cells, string max, string min) => "m00" + cells + max + "00" + min + "00";

    static string Zeros(int entries) => string.Concat(Enumerable.Repeat("0000", entries));

    // The chip's CRC: x^4 + x + 1 over the 12-bit word, sent inverted.
    static int Crc(int word)
    {
        // The 12 bits are shifted in highest first, and x + 1 (0011) is fed back when the
        // register's top bit differs from the incoming bit. Worked: Crc(0) stays 0 and inverts to
        // F, so Block(0) is 000F; Crc(0x800) ends at 1 and inverts to E, so Block(0x800) is 800E.
        int r = 0;
        for (int b = 11; b >= 0; b--)
            r = ((r << 1) & 0xF) ^ ((((r >> 3) ^ (word >> b)) & 1) * 3);
        return ~r & 0xF;
    }

    // A register as sent and read: 12 bits (the chip's first cell highest), then the CRC.
    static string Block(int word) => ((word << 4) | Crc(word)).ToString("X4");

    /// <summary>
    /// Highest bit first: Bits(0xE, 4) is 1110.
    /// </summary>
    static string Bits(int value, int count) => string.Concat(Enumerable.Range(0, count).Select(i => (value >> (count - 1 - i)) & 1));

    // The texts of the boxes named name + n + "_TextBox", highest n first.
    static string Boxes(Rig rig, string name, int count) =>
        string.Concat(Enumerable.Range(0, count).Select(i => rig.Form.Controls.Find(name + (count - 1 - i) + "_TextBox", true).Single().Text));

    static string Text(params TextBox[] boxes) => string.Concat(boxes.Select(b => b.Text));

    static void Click(Button button) => button.PerformClick();

    // Raises the box's own KeyPress event as the Enter key does (SendKeys reaches nothing here).
    static void PressEnter(TextBox box) =>
        typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('\r') });

    // All that is sent until it holds the given text.
    static string SentUntil(Rig rig, string text)
    {
        // Each rig.Sent() gives only what is new, so the pieces are joined until the text appears.
        string sent = "";
        rig.WaitFor(() => (sent += rig.Sent()).Contains(text));
        return sent;
    }

    [Fact]
    public void Manual_and_timed_modes_exclude_each_other() => Rig.Run(rig =>
    {
        Attach(rig);
        var f = rig.Form;
        Assert.False(f.Balance_Control_Timed_CheckBox.Checked);
        Assert.True(f.Balance_Control_Manual_Execute_Button.Enabled);
        // Ticking timed mode clears manual mode, swaps the enabled controls and sends mR00.
        f.Balance_Control_Timed_CheckBox.Checked = true;
        Assert.False(f.Balance_Control_Manual_CheckBox.Checked);
        Assert.False(f.Balance_Control_Manual_Execute_Button.Enabled);
        Assert.True(f.Balance_Control_Timed_StartStop_Button.Enabled);
        Assert.True(f.Balance_Timer_Cell1_TextBox.Enabled);
        Assert.Contains("mR00", rig.Sent());
        f.Balance_Control_Timed_CheckBox.Checked = false;
        Assert.True(f.Balance_Control_Manual_CheckBox.Checked);
        Assert.False(f.Balance_Timer_Cell1_TextBox.Enabled);
    });

    [Fact]
    public void Radio_buttons_set_the_write_bits_and_crc_of_their_chip() => Rig.Run(rig =>
    {
        Attach(rig);
        // Cells 1 to 6 belong to IC1 and cells 7 to 12 to IC2, with each chip's first cell in the
        // highest bits; discharge is 10, charge 11 and none 00. So IC1's word is 0x800 and IC2's
        // is 0x003.
        rig.Form.Balance_Action_Cell1_Discharge_RadioButton.Checked = true;
        rig.Form.Balance_Action_Cell12_Charge_RadioButton.Checked = true;
        Assert.Equal("10", Boxes(rig, "LTC3300_Write_Balance_Command_IC1_Cell1_Bit", 2));
        Assert.Equal("11", Boxes(rig, "LTC3300_Write_Balance_Command_IC2_Cell12_Bit", 2));
        Assert.Equal("00", Boxes(rig, "LTC3300_Write_Balance_Command_IC2_Cell7_Bit", 2));
        Assert.Equal(Bits(Crc(0x800), 4), Boxes(rig, "LTC3300_Write_Balance_Command_IC1_CRC_Bit", 4));
        Assert.Equal(Bits(Crc(0x003), 4), Boxes(rig, "LTC3300_Write_Balance_Command_IC2_CRC_Bit", 4));
    });

    [Fact]
    public void Write_command_sends_one_block_per_chip_upper_chip_first() => Rig.Run(rig =>
    {
        Attach(rig);
        rig.Form.Balance_Action_Cell1_Discharge_RadioButton.Checked = true;
        rig.Form.Balance_Action_Cell12_Charge_RadioButton.Checked = true;
        Click(rig.Form.Balance_Control_Manual_Write_Command_Button);
        // Crc(0x003) ends at 5 and inverts to A, so the expected text is kW005A9, then 003A, then
        // 800E, with IC2 first.
        Assert.Equal("kW005A9" + Block(0x003) + Block(0x800), rig.Sent());
    });

    [Fact]
    public void Execute_and_suspend_send_their_commands() => Rig.Run(rig =>
    {
        Attach(rig);
        var f = rig.Form;
        Click(f.Balance_Control_Manual_Execute_Button);
        // The read-backs and vt arrive after the click, so they are gathered with SentUntil.
        Assert.Equal("kW0A1AF" + "kR005AA" + "kR005AC" + "vt", SentUntil(rig, "vt"));
        Click(f.Balance_Control_Manual_Suspend_Button);
        Assert.StartsWith("kW0A1AE", rig.Sent());
    });

    [Fact]
    public void Read_command_and_read_status_send_kR() => Rig.Run(rig =>
    {
        Attach(rig);
        Click(rig.Form.Balance_Control_Manual_Read_Command_Button);
        Assert.Equal("kR005AA", rig.Sent());
        Click(rig.Form.Balance_Control_Manual_Read_Status_Button);
        Assert.Equal("kR005AC", rig.Sent());
    });

    [Fact]
    public void A_k_reply_fills_the_read_boxes_flags_and_pictures() => Rig.Run(rig =>
    {
        Attach(rig);
        var f = rig.Form;
        // Cell 1 discharges, cell 7 charges; only cell 1's status bit is set.
        rig.Reply("k005AA" + Block(0x800) + Block(0xC00));
        // Status 0x838 is 100000 111000. The upper six bits are one gate-OK bit per cell, with
        // only cell 1's set, and the lower six are Cells_Not_OV, Stack_Not_OV, Temp_OK and three
        // unused bits.
        rig.Reply("k005AC" + Block(0x838) + Block(0x000));
        Assert.Equal("10", Boxes(rig, "LTC3300_Read_Balance_Command_IC1_Cell1_Bit", 2));
        Assert.Equal("11", Boxes(rig, "LTC3300_Read_Balance_Command_IC2_Cell7_Bit", 2));
        Assert.Equal(Bits(Crc(0x800), 4), Boxes(rig, "LTC3300_Read_Balance_Command_IC1_CRC_Bit", 4));
        Assert.Equal(Bits(Crc(0x838), 4), Boxes(rig, "LTC3300_Read_Status_IC1_CRC_Bit", 4));
        Assert.Equal("1", f.LTC3300_Read_Status_IC1_Cell1_GateOK_TextBox.Text);
        Assert.Equal("0", f.LTC3300_Read_Status_IC2_Cell7_GateOK_TextBox.Text);
        Assert.Equal("111000", Text(f.LTC3300_Read_Status_IC1_Cells_Not_OV_TextBox, f.LTC3300_Read_Status_IC1_Stack_Not_OV_TextBox, f.LTC3300_Read_Status_IC1_Temp_OK_TextBox, f.LTC3300_Read_Status_IC1_Unused_Bit2_TextBox, f.LTC3300_Read_Status_IC1_Unused_Bit1_TextBox, f.LTC3300_Read_Status_IC1_Unused_Bit0_TextBox));
        Assert.Equal("0", f.LTC3300_Read_Status_IC2_Temp_OK_TextBox.Text);
        Assert.Same(Res.batterybluedownlight, f.cellpic1.Image);
        Assert.Same(Res.batterygreen, f.cellpic7.Image);
    });

    [Fact]
    public void A_k_reply_split_across_two_reads_logs_no_crc_error() => Rig.Run(rig =>
    {
        Attach(rig);
        string reply = "k005AA" + Block(0x800) + Block(0x000);
        // The first read ends after k005AA and two digits of the first block; the form has to join
        // it to the rest before it checks the CRC.
        rig.Reply(reply.Substring(0, 8));
        rig.Reply(reply.Substring(8));
        Assert.Equal("10", Boxes(rig, "LTC3300_Read_Balance_Command_IC1_Cell1_Bit", 2));
        Assert.DoesNotContain("LTC3300_CRC", Rig.ErrorLog());
    });

    [Fact]
    public void Balance_time_boxes_round_and_clamp_on_enter_and_on_leaving() => Rig.Run(rig =>
    {
        Attach(rig, timed: true);
        TextBox box = rig.Form.Balance_Timer_Cell1_TextBox;
        // Times round to the nearest quarter second and are clamped. 3.1 s is 12.4 quarters, so
        // 3.00; 3.2 s is 12.8, so 3.25; 9000 stops at 32767 quarters, which is 8191.75; negative
        // or unreadable text gives 0.00.
        foreach (var (typed, shown) in new[] { ("3.1", "3.00"), ("3.2", "3.25"), ("9000", "8191.75"), ("-5", "0.00"), ("abc", "0.00") })
        {
            box.Text = typed;
            PressEnter(box);
            Assert.Equal(shown, box.Text);
        }
        // Leaving the box applies the same rule: 7.4 s is 29.6 quarters, so 7.50.
        box.Focus();
        box.Text = "7.4";
        rig.Form.Balance_Timer_Cell2_TextBox.Focus();
        rig.Pump(20);
        Assert.Equal("7.50", box.Text);
    });

    [Fact]
    public void Timed_write_sends_twelve_entries_or_refuses_a_time_without_an_action() => Rig.Run(rig =>
    {
        Attach(rig, timed: true);
        var f = rig.Form;
        f.Balance_Action_Cell1_Discharge_RadioButton.Checked = true;
        f.Balance_Timer_Cell1_TextBox.Text = "2.50";
        f.Balance_Action_Cell12_Charge_RadioButton.Checked = true;
        f.Balance_Timer_Cell12_TextBox.Text = "10.00";
        Click(f.Balance_Control_Timed_Write_Button);
        // Entries run from cell 1. A 2.50 s discharge is 10 quarters plus 0x8000, giving 800A; a
        // 10.00 s charge is 40 quarters, giving 0028; the ten cells between are zero.
        Assert.Equal("mW00" + "800A" + Zeros(10) + "0028", rig.Sent());
        // A time on cell 2 whose action is still None is refused with a message, and nothing is
        // sent.
        f.Balance_Timer_Cell2_TextBox.Text = "5.00";
        var box = rig.Answer(DialogResult.OK);
        Click(f.Balance_Control_Timed_Write_Button);
        Assert.Contains("Charge or Discharge", box());
        Assert.Equal("", rig.Sent());
        // refused settings start no run either
        box = rig.Answer(DialogResult.OK);
        Click(f.Balance_Control_Timed_StartStop_Button);
        Assert.Contains("Charge or Discharge", box());
        Assert.Equal("", rig.Sent());
        Assert.Equal("Start", f.Balance_Control_Timed_StartStop_Button.Text);
    });

    [Fact]
    public void Timed_start_writes_starts_locks_and_polls_and_stop_and_reset_send_mS_and_mE() => Rig.Run(rig =>
    {
        Attach(rig, timed: true);
        var f = rig.Form;
        Button startStop = f.Balance_Control_Timed_StartStop_Button;
        Click(startStop);
        // Start writes the timers, all zero here, before sending mB00.
        Assert.Equal("mW00" + Zeros(12) + "mB00", rig.Sent());
        Assert.Equal("Stop", startStop.Text);
        Assert.False(f.Balance_Control_Timed_Write_Button.Enabled | f.Balance_Control_Timed_Reset_Button.Enabled | f.ButtonRV.Enabled | f.vMaxBox.Enabled);
        // While running, the form polls the timers with mR00 and then sends both kR reads.
        Assert.Contains("mR00kR005AAkR005AC", SentUntil(rig, "mR00"));
        Click(startStop);
        Assert.StartsWith("mS00", rig.Sent());
        Assert.Equal("Start", startStop.Text);
        Assert.True(f.Balance_Control_Timed_Write_Button.Enabled & f.Balance_Control_Timed_Reset_Button.Enabled & f.vMaxBox.Enabled);
        Click(f.Balance_Control_Timed_Reset_Button);
        Assert.StartsWith("mE00", rig.Sent());
    });

    [Fact]
    public void An_m_reply_sets_cells_and_labels_and_a_max_time_of_0_ends_a_run() => Rig.Run(rig =>
    {
        Attach(rig, timed: true);
        var f = rig.Form;
        // Cell 1 discharges 2.5 s, cell 12 charges 10 s; 3725 s at most, 2.5 s at least.
        rig.Reply(M("800A" + Zeros(10) + "0028", "3A34", "000A"));
        Assert.True(f.Balance_Action_Cell1_Discharge_RadioButton.Checked & f.Balance_Action_Cell2_None_RadioButton.Checked & f.Balance_Action_Cell12_Charge_RadioButton.Checked);
        Assert.Equal("2.50 0.00 10.00", f.Balance_Timer_Cell1_TextBox.Text + " " + f.Balance_Timer_Cell2_TextBox.Text + " " + f.Balance_Timer_Cell12_TextBox.Text);
        Assert.Equal("1:02:05 Total", f.Balance_Control_Time_Remaining_Value_Label.Text);
        Assert.Equal("2.50 s , ( board 1)", f.Balance_Control_Next_Stop_Value_Label.Text);
        Click(f.Balance_Control_Timed_StartStop_Button);
        rig.Sent();
        // During a run, a max time of 0 ends it: next stop reads 0.00 s, the button goes back to
        // Start, and mE00 is sent.
        rig.Reply(M(Zeros(12), "0000", "0000"));
        Assert.Equal("0.00 s", f.Balance_Control_Next_Stop_Value_Label.Text);
        Assert.Equal("Start", f.Balance_Control_Timed_StartStop_Button.Text);
        Assert.Contains("mE00", rig.Sent());
        // 239 quarter seconds: the seconds are cut, not rounded up to 60.
        rig.Reply(M(Zeros(12), "00EF", "0000"));
        Assert.Equal("0:00:59 Total", f.Balance_Control_Time_Remaining_Value_Label.Text);
    });
}
