/*
 * Tests the manufacturing controls of the main form, which appear only when a manufacturing file
 * with the expected first line sits in the program folder. WithMfgFile writes that file before a
 * test and deletes it afterwards. Records reads back the entries the form appends after the first
 * line. The tests cover serial number checkout, writing model and cap-demo data, reset and
 * bootloader commands, passive balancer and temperature ADC tests, and the record a calibration
 * write leaves.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A;
using Xunit;

namespace DC2100A.Tests;

public class MfgTests
{
    /// <summary>
    /// Lives beside the program's assembly, under the name the form declares.
    /// </summary>
    static readonly string MfgFile = Path.Combine(Rig.ProgramFolder, D33001.MFG_FILE_NAME);

    // Runs a test body with the given manufacturing file beside the program (none for null).
    static void WithMfgFile(string contents, Action<Rig> body)
    {
        // Deleted first so a file left by an earlier run cannot sway the result. The finally
        // deletes it again even when the body fails.
        File.Delete(MfgFile);
        if (contents != null) File.WriteAllText(MfgFile, contents);
        try { Rig.Run(body); }
        finally { File.Delete(MfgFile); }
    }

    /// <summary>
    /// Drops the first line, the file's identifying header.
    /// </summary>
    static string[] Records() => File.ReadAllLines(MfgFile).Skip(1).ToArray();

    [Fact]
    public void Shows_mfg_controls_only_with_a_valid_file()
    {
        // Three cases: no file, a file with another first line, and the valid one. Only the last
        // shows the controls, and the reset button stays hidden in all three.
        foreach (string contents in new[] { null, "Notes\n", "DC2100A\n" })
            WithMfgFile(contents, rig =>
            {
                CalibrationTests.Attach(rig, 1);
                Assert.Equal(contents == "DC2100A\n", rig.Form.Write_MfgData_Button.Visible);
                Assert.Equal(contents == "DC2100A\n", rig.Form.Temperature_ADC_Test_IC2_Checkbox.Visible);
                Assert.Equal(contents == "DC2100A\n", rig.Form.Model_ComboBox.Enabled);
                Assert.False(rig.Form.Reset_Mfg_Data_Button.Visible);
            });
    }

    [Fact]
    public void Writes_mfg_data_checking_out_a_serial_number_once() => WithMfgFile("DC2100A\n0000000041,DC2100A-A,FALSE,01/02/2024,10:00:00\n", rig =>
    {
        D33001 f = rig.Form;
        CalibrationTests.Attach(rig, 1, model: D33001.DC2100A_MODEL_NUM_DEFAULT);
        // The button starts disabled and becomes enabled once the model is changed.
        Assert.False(f.Write_MfgData_Button.Enabled);
        f.Model_ComboBox.SelectedItem = "DC2100A-D";
        // Model D forces cap demo FALSE and locks its box; model C unlocks it.
        Assert.False(f.CapDemo_ComboBox.Enabled);
        Assert.Equal("FALSE", f.CapDemo_ComboBox.Text);
        Assert.True(f.Write_MfgData_Button.Enabled);
        f.Model_ComboBox.SelectedItem = "DC2100A-C";
        Assert.True(f.CapDemo_ComboBox.Enabled);
        f.CapDemo_ComboBox.SelectedItem = "TRUE";
        Assert.Equal("Checkout SN and Write Mfg Data", f.Write_MfgData_Button.Text);
        rig.Sent();

        // Checkout takes the last record's number plus one, 41 + 1 = 42. It writes model, T and
        // that number with OW00, then appends a record.
        f.Write_MfgData_Button.PerformClick();
        Assert.Equal("0000000042", f.SN_TextBox.Text);
        Assert.Contains("OW00DC2100A-CT0000000042gR000gR001", rig.Sent());
        Assert.StartsWith("0000000042,DC2100A-C,TRUE,", Records().Last());

        // Close, as every detach calls it, leaves the file in use; a valid number is written again.
        f.Mfg_File.Close();
        f.Model_ComboBox.SelectedItem = "DC2100A-A";
        // With a number already assigned, the button only writes, and the file gains a third
        // record with the same 42 and model A.
        Assert.Equal("Write Mfg Data", f.Write_MfgData_Button.Text);
        f.Write_MfgData_Button.PerformClick();
        Assert.Contains("OW00DC2100A-AT0000000042", rig.Sent());
        Assert.Equal(3, Records().Length);
        Assert.StartsWith("0000000042,DC2100A-A,TRUE,", Records().Last());
    });

    [Fact]
    public void Resets_mfg_data_and_enters_bootloader() => WithMfgFile("DC2100A\n", rig =>
    {
        CalibrationTests.Attach(rig, 1);
        rig.Sent();
        rig.Form.Enter_Bootloader_Button.PerformClick();
        Assert.Equal("rbootload", rig.Sent());
        // The reset button is hidden, so its handler is invoked directly.
        typeof(D33001).GetMethod("Reset_Mfg_Data_Button_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(rig.Form, new object[] { null, EventArgs.Empty });
        Assert.Equal("OD00EEPROM_RESETsystem_resetgR000gR001", rig.Sent());
    });

    [Fact]
    public void Passive_balancer_tests_write_the_mask_and_show_the_reply() => WithMfgFile("DC2100A\n", rig =>
    {
        D33001 f = rig.Form;
        CalibrationTests.Attach(rig, 1);
        rig.Sent();
        // Each box adds its IC's six bits to the mask: 003F, then 003F | 0FC0 = 0FFF.
        f.Passive_Balancer_Test_IC1_Checkbox.Checked = true;
        f.Passive_Balancer_Test_IC2_Checkbox.Checked = true;
        Assert.Equal("MW00003FMW000FFF", rig.Sent());
        // A reply mask of 0FC0 has only the upper six bits, so IC1's box unchecks and IC2's stays
        // checked.
        rig.Reply("M000FC0");
        Assert.False(f.Passive_Balancer_Test_IC1_Checkbox.Checked);
        Assert.True(f.Passive_Balancer_Test_IC2_Checkbox.Checked);
    });

    [Fact]
    public void Temperature_adc_test_polls_and_shows_raw_values() => WithMfgFile("DC2100A\n", rig =>
    {
        D33001 f = rig.Form;
        CalibrationTests.Attach(rig, 1);
        foreach (TextBox box in f.Temperature_TextBoxes) box.Text = "x";
        // Testing IC1 blanks its six temperature boxes and leaves IC2's six alone.
        f.Temperature_ADC_Test_IC1_Checkbox.Checked = true;
        Assert.Equal(new[] { "", "", "", "", "", "", "x", "x", "x", "x", "x", "x" }, f.Temperature_TextBoxes.Select(b => b.Text));
        rig.Sent();
        f.autoReadBox.Checked = true;
        Assert.True(rig.WaitFor(() => rig.Sent().Contains("l00")));
        // Words 1000 to 1011 come back as raw decimal, in the IC1 boxes only.
        rig.Reply("l00" + string.Concat(Enumerable.Range(1000, 12).Select(n => n.ToString("X4"))));
        Assert.Equal(new[] { "1000", "1001", "1002", "1003", "1004", "1005", "x", "x", "x", "x", "x", "x" }, f.Temperature_TextBoxes.Select(b => b.Text));
    });

    [Fact]
    public void Calibration_write_records_the_currents() => WithMfgFile("DC2100A\n", rig =>
    {
        CalibrationTests.Attach(rig, 1, "0000000007");
        DataGridView grid = CalibrationTests.Open(rig);
        // Sets row 11, column 2 of the calibration grid to 1.6 before writing.
        CalibrationTests.Edit(grid, 11, 2, "1.6");
        TellaLix.DemoBoards.DC2100A.My.MyProject.Forms.DataInputPopup.Write_Button.PerformClick();
        Assert.True(rig.Form.Cal_Pending);
        string reply = "g001" + string.Concat(Enumerable.Repeat("1000", 12));
        // The g reply arrives in two writes, 20 characters and then the rest; the record is
        // checked only after both.
        rig.Reply(reply.Substring(0, 20));
        rig.Reply(reply.Substring(20));
        string[] record = Records().Single().Split(',');
        Assert.Equal(new[] { "0000000007", "DC2100A-A", "FALSE" }, record.Take(3));
        // The record holds serial, model and cap demo, then two more fields, then 12 values of
        // 1.275 and 12 of 1.600.
        Assert.Equal(Enumerable.Repeat("1.275", 12).Concat(Enumerable.Repeat("1.600", 12)), record.Skip(5));
        Assert.False(rig.Form.Cal_Pending);
    });
}
