/*
 * Drives the form through a Rig that models each board as a folder under rig.Usb, with an in file
 * the tests append to and an out file that collects what the form sends. Each test starts from
 * Rig.Run, which makes one board unless boards says otherwise. The tests then plug, delete or
 * select board folders and feed replies, and wait for the form's list, labels and log to catch up.
 * Sent drains the captured output, so calling it before an action isolates what that action sends.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace DC2100A.Tests;

public class UsbTests
{
    [Fact]
    public void A_board_at_start_is_listed_described_and_polled() => Rig.Run(rig =>
    {
        var form = rig.Form;
        Assert.Contains("S/N = 0000000001", form.ComboBox1.Items[0].ToString());
        Assert.Equal("A device has arrived.", form.NoteLabel.Text);
        Assert.Contains("A device has arrived.", form.lstResults.Items.Cast<string>());
        Assert.True(form.BulkInCheckBox.Checked);
        Assert.True(form.BulkOutCheckBox.Checked);
        Assert.Equal("64", form.BulkOutSizeTextBox.Text);
        Assert.Equal("2.00", form.USBRevTextBox.Text);
        Assert.Equal("Full Speed (FS)", form.DeviceSpeedTextBox.Text);
        Assert.Equal("1.00", form.DeviceRevTextBox.Text);
        // Drains what startup sent, so the count below covers only the 1100 ms pumped next.
        rig.Sent();
        rig.Pump(1100);
        // Two or three status polls are expected in 1100 ms; the range allows for where the first
        // tick falls.
        Assert.InRange(rig.Sent().Count(c => c == 's'), 2, 3);
    });

    [Fact]
    public void The_raw_panel_writes_and_reads_the_pipes() => Rig.Run(rig =>
    {
        var form = rig.Form;
        Assert.False(form.BulkWriteButton.Enabled);
        // Writing stays disabled until CheckBox2 is ticked.
        form.CheckBox2.Checked = true;
        Assert.True(form.BulkWriteButton.Enabled);
        // Stops polling and flushes its output so that Sent returns exactly the typed command.
        form.AutoReadDataTimer.Stop();
        rig.Pump(100);
        rig.Sent();
        form.txtBulkDataWrite.Text = "OR00";
        form.BulkWriteButton.PerformClick();
        Assert.Equal("OR00", rig.Sent());
        Assert.Equal("Data successfully sent to Bulk OUT pipe.", form.lstResults.Items.Cast<string>().Last());
        form.txtBulkDataWrite.Text = "";
        form.BulkWriteButton.PerformClick();
        // An empty text box is refused with a log line and nothing is sent.
        Assert.Equal("Cannot send 0 bytes", form.lstResults.Items.Cast<string>().Last());

        form.BulkReadButton.PerformClick();
        // The read completes later, so the test waits on the log; with an empty in file it reports
        // no data.
        Assert.True(rig.WaitFor(() => form.lstResults.Items.Cast<string>().Last() == "No data available in pipe"));
        // Appending to the board's in file gives the next read a byte to return.
        File.AppendAllText(Path.Combine(rig.BoardPath, "in"), "j");
        form.BulkReadButton.PerformClick();
        Assert.True(rig.WaitFor(() => form.lstResults.Items.Cast<string>().Last() == "Data successfully read from Bulk IN pipe"));
        Assert.StartsWith("j", form.TxtBulkDataRead.Text);
    });

    [Fact]
    public void Boards_plugged_and_pulled_while_running() => Rig.Run(rig =>
    {
        var form = rig.Form;
        // Counts are taken relative to the starting list, so the checks don't depend on how many
        // boards Run made.
        int listed = form.ComboBox1.Items.Count;
        string second = Path.Combine(rig.Usb, "0000000002");
        Rig.Plug(second);
        Assert.True(rig.WaitFor(() => form.ComboBox1.Items.Count == listed + 1));
        Assert.Equal("New device added to device catalog.", form.lstResults.Items.Cast<string>().Last());
        Directory.Delete(second, true);
        Assert.True(rig.WaitFor(() => form.ComboBox1.Items.Count == listed));
        Assert.Equal("Device removed from catalog.", form.lstResults.Items.Cast<string>().Last());

        // Removing the selected board, not just any board, detaches it and switches auto reading
        // off.
        Directory.Delete(rig.BoardPath, true);
        Assert.True(rig.WaitFor(() => form.NoteLabel.Text == "Current device detached."));
        Assert.False(form.autoReadBox.Enabled);
        Assert.False(form.AutoReadDataTimer.Enabled);
        // Plugging the same serial back counts as a reattachment, and polling resumes.
        Rig.Plug(rig.BoardPath);
        Assert.True(rig.WaitFor(() => form.NoteLabel.Text == "Current device reattached."));
        Assert.True(form.autoReadBox.Enabled);
        Assert.True(rig.WaitFor(() => rig.Sent().Contains("s")));
    });

    [Fact]
    public void Choosing_another_board_starts_over_with_it() => Rig.Run(rig =>
    {
        var form = rig.Form;
        string second = Path.Combine(rig.Usb, "0000000002");
        // The last ten characters of each entry are the serial, and boards are listed in serial
        // order.
        Assert.Equal(new[] { "0000000001", "0000000002" }, form.ComboBox1.Items.Cast<string>().Select(item => item.Substring(item.Length - 10)));
        rig.Reply("s01" + new string('0', 30));
        form.ComboBox1.SelectedIndex = 1;
        // Selecting another board clears the count before that board answers.
        Assert.Equal("0", form.Board_Count_Label.Text);
        Assert.True(rig.WaitFor(() => File.Exists(Path.Combine(second, "out")) && File.ReadAllText(Path.Combine(second, "out")).Contains("s")));
        rig.Sent();
        // The count is set by the reply from the newly chosen board.
        rig.Reply("s02" + new string('0', 30), second);
        Assert.Equal("2", form.Board_Count_Label.Text);
        rig.Pump(600);
        // Nothing further goes out in the 600 ms after that reply.
        Assert.Equal("", rig.Sent());

        // The board pulled out is the one taken off the list; the chosen board goes on.
        Directory.Delete(rig.BoardPath, true);
        Assert.True(rig.WaitFor(() => form.ComboBox1.Items.Count == 1));
        Assert.EndsWith("S/N = 0000000002", form.ComboBox1.Items[0].ToString());
        // The remaining board moves to index 0 and stays selected, and its count is untouched.
        Assert.Equal(0, form.ComboBox1.SelectedIndex);
        Assert.Equal("2", form.Board_Count_Label.Text);
    }, boards: 2);

    [Fact]
    public void A_status_reply_adds_the_board_to_the_tree_and_grid() => Rig.Run(rig =>
    {
        // A single status reply is enough to give one tree node and one grid column.
        rig.Reply("s01" + string.Concat(Enumerable.Repeat("00", 10)) + "61A8AFC800");
        var form = rig.Form;
        Assert.Equal("1", form.Board_Count_Label.Text);
        Assert.Single(form.TreeView1.Nodes.Cast<object>());
        Assert.Single(form.CellGrid.Columns.Cast<object>());
    });
}
