/*
 * Checks long-term data logging on the main form's Board tab. Attach feeds one board's status,
 * cell map, voltages and temperatures. The tests then set interval and length, answer the save
 * dialog through the rig, press Start and read the CSV file back as it grows. Later voltage
 * replies add rows timed from the start of the log until the length runs out or Stop is pressed,
 * and the settings controls stay locked while a log runs. A theory also checks
 * Get_Time_From_Seconds on its own with no board attached.
 */
using System;
using System.IO;
using System.Linq;
using TellaLix.DemoBoards.DC2100A;
using Xunit;

namespace DC2100A.Tests;

public class DataLogTests
{
    // One board of 12 cells, then the Board tab and the Data Log checkbox: status, cell map,
    // voltages (cell n: 3.6000 + n x 0.0001 V) and temperatures (25, -10 deg C), all at 1 s.
    static void Attach(Rig rig)
    {
        rig.Reply("s01" + new string('0', 30));
        rig.Reply("n000FFF");
        rig.Reply(Voltages(1, 36000));
        rig.Reply("t00" + "0000B71B" + string.Concat(Enumerable.Range(0, 12).Select(n => n % 2 == 0 ? "0019" : "FFF6")));
        Assert.Equal(1, rig.Form.numBoards);
        rig.Form.TabControl1.SelectedTab = rig.Form.Board_TabPage;
        rig.Form.Data_Log_CheckBox.Checked = true;
    }

    /// <summary>
    /// The timestamp is seconds × 46875 ticks as eight hex digits, so 1 s is 0000B71B. Values run
    /// first, first + 1, … in units of 0.0001 V.
    /// </summary>
    static string Voltages(int seconds, int first) =>
        "v00" + (seconds * 46875).ToString("X8") + string.Concat(Enumerable.Range(0, 12).Select(n => (first + n).ToString("X4")));

    static string[] Row(string csv, int line) => File.ReadAllLines(csv)[line].Split(',');

    [Fact]
    public void Logs_voltages_and_temperatures_to_csv_until_finished() => Rig.Run(rig =>
    {
        D33001 f = rig.Form;
        // Waits, up to the default 3 s, for the Data Log box to become enabled before anything is
        // attached.
        Assert.True(rig.WaitFor(() => f.Data_Log_CheckBox.Enabled));
        Attach(rig);
        Assert.Equal(new[] { "1", "Secs", "30", "Secs" },
            new[] { f.Data_Log_Interval_TextBox.Text, f.Data_Log_Interval_ComboBox.Text, f.Data_Log_Length_TextBox.Text, f.Data_Log_Length_ComboBox.Text });
        Assert.True(f.Data_Log_Start_Button.Enabled);

        // 30 Mins at 1 Sec: 100 + 1800 rows x (240 + 72 + 48) bytes.
        f.Data_Log_Length_ComboBox.SelectedIndex = 1;
        // 1800 rows × 360 bytes + 100 gives 648100 bytes, and 648100 / 1048576 ≈ 0.618, shown as
        // 0.62 MB.
        Assert.Equal("Projected Memory" + Environment.NewLine + "Usage: 0.62 MB", f.Data_Log_Mem_Usage_Label.Text);

        f.Data_Log_Length_TextBox.Text = "3";
        f.Data_Log_Length_ComboBox.SelectedIndex = 0;
        string name = Path.Combine(rig.Usb, "log");
        // The dialog gets a name without an extension, and the file appears as log.csv.
        rig.SaveAs(name);
        f.Data_Log_Start_Button.PerformClick();
        string csv = name + ".csv";
        // Start writes the header and the first row at once from the readings already held, giving
        // eight lines before any new reply.
        string[] lines = File.ReadAllLines(csv);
        Assert.Equal(8, lines.Length);
        Assert.Equal(csv, lines[0]);
        Assert.Equal("Logging Interval:,1,Sec", lines[3]);
        Assert.Equal("Logging Length:,3,Secs", lines[4]);
        Assert.StartsWith("Datapoint,Board 1Cell 1,Board 1Cell 1,Board 1Cell 2,", lines[5]);
        Assert.StartsWith("Number,time (s),Voltage (V),", lines[6]);
        // Voltages come as time and value pairs for the 12 cells, so index 24 is cell 12 at 3.6000
        // + 0.0011 V. Temperature pairs follow from index 25, zero-padded to four digits.
        string[] row = Row(csv, 7);
        Assert.Equal(50, row.Length);
        Assert.Equal(new[] { "1", "0", "3.6000", "0", "3.6001" }, row.Take(5));
        Assert.Equal("3.6011", row[24]);
        Assert.Equal(new[] { "0", "0025", "0", "-0010" }, row.Skip(25).Take(4));

        // The next row carries the latest voltages, timed from the start of the log.
        rig.Reply(Voltages(2, 33000));
        Assert.True(rig.WaitFor(() => File.ReadAllLines(csv).Length == 9, 2000));
        Assert.Equal(new[] { "2", "1", "3.3000" }, Row(csv, 8).Take(3));
        Assert.Equal("Long-Term Data Logging...Time Remaining: 1 Sec", f.NoteLabel.Text);
        Assert.False(f.Data_Log_Start_Button.Enabled);

        // Three 1 s points fill a 3 Secs length. The third row lands and logging ends without
        // another reply, and Start and the settings come back.
        Assert.True(rig.WaitFor(() => f.NoteLabel.Text == "Long-Term Data Logging Finished.", 2000));
        Assert.Equal(10, File.ReadAllLines(csv).Length);
        Assert.Equal("3", Row(csv, 9)[0]);
        Assert.True(f.Data_Log_Start_Button.Enabled && f.Data_Log_Length_TextBox.Enabled);
        Assert.False(f.Data_Log_Stop_Button.Enabled);
    });

    [Fact]
    public void Stop_ends_the_log_early_and_unlocks_the_settings() => Rig.Run(rig =>
    {
        D33001 f = rig.Form;
        Assert.True(rig.WaitFor(() => f.Data_Log_CheckBox.Enabled));
        Attach(rig);
        // A name already ending in .csv is kept as it is.
        string csv = Path.Combine(rig.Usb, "stop.csv");
        rig.SaveAs(csv);
        f.Data_Log_Start_Button.PerformClick();
        Assert.Equal(8, File.ReadAllLines(csv).Length);
        Assert.False(f.Data_Log_Interval_TextBox.Enabled || f.Data_Log_Length_ComboBox.Enabled || f.Data_Log_CheckBox.Enabled);

        // Stop acts at once and re-enables everything Start locked.
        f.Data_Log_Stop_Button.PerformClick();
        Assert.Equal("Long-Term Data Logging Interrupted.", f.NoteLabel.Text);
        Assert.True(f.Data_Log_Interval_TextBox.Enabled && f.Data_Log_Length_ComboBox.Enabled && f.Data_Log_CheckBox.Enabled && f.Data_Log_Start_Button.Enabled);
        Assert.False(f.Data_Log_Stop_Button.Enabled);
        // Waiting longer than one 1 s interval shows that no row is added after the stop.
        rig.Pump(1300);
        Assert.Equal(8, File.ReadAllLines(csv).Length);
    });

    // The largest unit the seconds reach, rounded, singular for one.
    [Theory]
    [InlineData(59, 59, "Secs")]
    [InlineData(90, 2, "Mins")]
    [InlineData(3600, 1, "Hour")]
    [InlineData(2 * 86400, 2, "Days")]
    [InlineData(604800, 1, "Week")]
    public void Time_from_seconds(int seconds, int value, string units) => Rig.Run(rig =>
    {
        // seconds is passed by ref and comes back as the value in the returned unit. For example,
        // 90 s is 1.5 Mins, rounded to 2.
        string got = "";
        Assert.Equal(value, rig.Form.Get_Time_From_Seconds(ref seconds, ref got));
        Assert.Equal((value, units), (seconds, got));
    }, boards: 0);
}
