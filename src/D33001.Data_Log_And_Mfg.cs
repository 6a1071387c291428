/*
 * Handles long-term data logging, manufacturing commands and the calibration window for the demo
 * board form, plus helpers that convert cell names, IC numbers and time units. Timestamp turns a
 * wrapping 32-bit hardware tick count into a growing seconds value. Logging starts from the Start
 * button, which opens Data_Log with a file and interval. Data_Log_Timer then records one datapoint
 * per tick until the count reaches num_datapoints, or until Stop ends it early. Manufacturing,
 * bootloader and balancer actions build a command string, put it in txtBulkDataWrite and call
 * writeReadManager. Most handlers act on the board given by the shared selectedBoard index, and
 * Enable_MfgControlsAndIndicators re-derives which controls are shown or enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.PowerPacks;

namespace TellaLix.DemoBoards.DC2100A
{
    internal partial class D33001 : System.Windows.Forms.Form
    {
        // Timestamp is used to smooth the hardware timestamp into non-overflowing, calibrated, decimal seconds.
        public class Timestamp
        {
            /// <summary>
            /// Converts raw ticks to seconds. For example, a difference of 93750 ticks adds 2.0 s
            /// to time.
            /// </summary>
            public const int SYSTEM_TIMER_TICKS_PER_SEC = 46875;
            /// <summary>
            /// This is 2^32, one past the largest uint, so it is the point where the hardware
            /// counter wraps. At 46875 ticks per second, a wrap happens about every 91626 s (about
            /// 25.5 hours). Update corrects for only one wrap between calls.
            /// </summary>
            public const ulong SYSTEM_TIMER_TICKS_OVERFLOW = 4294967296L;

            /// <summary>
            /// The raw counter from the previous Update. Each new difference is measured against
            /// this value.
            /// </summary>
            public uint timestamp_last;
            /// <summary>
            /// The accumulated time in seconds. A negative value means no timestamp has been taken
            /// yet, so the next Update seeds it instead of adding to it.
            /// </summary>
            public float time;
            /// <summary>
            /// Seconds between the last two updates. The first Update after a Reset does not set
            /// it, so it keeps its earlier value.
            /// </summary>
            public float time_difference;

            /// <summary>
            /// Starts in the unseeded state (time = -1), so the first Update seeds from the board's
            /// counter.
            /// </summary>
            public Timestamp() => Reset();

            // Reset the timestamp to initial values.
            // Call when board restarts or after a time jump.
            public void Reset()
            {
                timestamp_last = 0;
                // Setting -1 makes the next Update take the seeding branch, so a restarted board's
                // counter is not treated as a wrap.
                time = -1;
            }

            // Update the smoothed timestamp with the most recent value.
            // Call every iteration of the main communication loop.
            public void Update(uint timestamp_new)
            {
                // This is a ulong so that SYSTEM_TIMER_TICKS_OVERFLOW plus a uint cannot overflow
                // when the counter has wrapped.
                ulong timestamp_difference;

                if (time < 0)
                {
                    // For the first update (or after a Reset), start the smoothed time at the first timestamp value.
                    timestamp_last = timestamp_new;
                    // The seed is the absolute counter value, so time continues from the board's
                    // own clock rather than from zero. For example, a first value of 46875 gives
                    // time = 1.0.
                    time = (float)timestamp_new / SYSTEM_TIMER_TICKS_PER_SEC;
                }
                else
                {
                    // Calculate time difference, accounting for any timer overflows.
                    if (timestamp_new >= timestamp_last)
                        timestamp_difference = (timestamp_new - timestamp_last);
                    else
                        timestamp_difference = ((SYSTEM_TIMER_TICKS_OVERFLOW + timestamp_new) - timestamp_last);

                    // Update smoothed time.
                    time_difference = (float)timestamp_difference / SYSTEM_TIMER_TICKS_PER_SEC;
                    // Worked wrap case: last = 4294967200 and new = 50 give 4294967296 + 50 -
                    // 4294967200 = 146 ticks, which adds about 0.0031 s.
                    time += ((float)timestamp_difference / SYSTEM_TIMER_TICKS_PER_SEC);
                }

                // Store this timestamp for the next iteration.
                timestamp_last = timestamp_new;
            }
        }

        /// <summary>
        /// Recomputes the projected log size whenever an interval or length field changes. Both
        /// values are converted to seconds before Data_Log.Update_Size is called. If any of the
        /// four fields is empty, the label shows 0 MB and a length and interval of 0.
        /// </summary>
        private void LTlengthCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            int interval = 0;
            int length = 0;
            long projected_size;

            // All four fields must be non-empty before any conversion runs. The comparisons have
            // no side effects, so the non-short-circuit & gives the same result as &&.
            if (Operators.CompareString(Data_Log_Interval_TextBox.Text, "", false) != 0
                & Operators.CompareString(Data_Log_Interval_ComboBox.Text, "", false) != 0
                & Operators.CompareString(Data_Log_Length_TextBox.Text, "", false) != 0
                & Operators.CompareString(Data_Log_Length_ComboBox.Text, "", false) != 0)
            {
                interval = Get_Time_In_Seconds(Conversions.ToInteger(Data_Log_Interval_TextBox.Text), Data_Log_Interval_ComboBox.Text);
                length = Get_Time_In_Seconds(Conversions.ToInteger(Data_Log_Length_TextBox.Text), Data_Log_Length_ComboBox.Text);
                projected_size = Data_Log.Update_Size(interval, length);
            }
            else
            {
                projected_size = 0;
            }

            NoteLabel.Text = "Length: " + Conversions.ToString(length) + ", Interval: " + Conversions.ToString(interval);
            // Update_Size returns bytes, and dividing by 1048576 gives MB. For example, 2097152
            // bytes shows as "2.00 MB".
            Data_Log_Mem_Usage_Label.Text = "Projected Memory" + Environment.NewLine + "Usage: " + ((float)projected_size / 1048576d).ToString("0.00") + " MB";
        }

        /// <summary>
        /// Ends a run early. It stops the log and the timer, then unlocks the settings controls
        /// that Start locked, leaving only Start usable.
        /// </summary>
        private void longTermStopBtn_Click(object sender, EventArgs e)
        {
            Data_Log.Stop_Log();
            Data_Log_Timer.Stop();
            Data_Log_CheckBox.Enabled = true;
            Data_Log_Interval_TextBox.Enabled = true;
            Data_Log_Interval_ComboBox.Enabled = true;
            Data_Log_Length_TextBox.Enabled = true;
            Data_Log_Length_ComboBox.Enabled = true;
            Data_Log_Start_Button.Enabled = true;
            Data_Log_Stop_Button.Enabled = false;
            NoteLabel.Visible = true;
            NoteLabel.Text = "Long-Term Data Logging Interrupted.";
        }

        /// <summary>
        /// Asks for a CSV path, converts the interval and length fields to seconds and starts
        /// Data_Log with them. The timer period is then taken from Data_Log.interval, so whatever
        /// interval Data_Log keeps after Start controls the tick rate.
        /// </summary>
        private void longTermStartBtn_Click(object sender, EventArgs e)
        {
            int interval;
            int length;
            var save_file_dialog = new SaveFileDialog();
            string filepath;

            save_file_dialog.Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
            save_file_dialog.Title = "Choose Long-Term Data Log File Location";

            if (save_file_dialog.ShowDialog() == DialogResult.OK)
            {
                // Checks the last four characters with a binary, case-sensitive comparison. A name
                // already ending in ".csv" is used as is, and any other ending gets ".csv"
                // appended, so "log.CSV" becomes "log.CSV.csv".
                if (Operators.CompareString(save_file_dialog.FileName.Substring(save_file_dialog.FileName.Length - ".csv".Length, ".csv".Length), ".csv", false) == 0)
                    filepath = save_file_dialog.FileName;
                else
                    filepath = save_file_dialog.FileName + ".csv";
            }
            else
            {
                // Cancelling the dialog leaves the log, the timer and every control unchanged.
                return;
            }

            interval = Get_Time_In_Seconds(Conversions.ToInteger(Data_Log_Interval_TextBox.Text), Data_Log_Interval_ComboBox.Text);
            length = Get_Time_In_Seconds(Conversions.ToInteger(Data_Log_Length_TextBox.Text), Data_Log_Length_ComboBox.Text);

            Data_Log.Start(filepath, interval, length);
            // The timer interval is in milliseconds, so the seconds value is scaled by MS_PER_SEC.
            Data_Log_Timer.Interval = Data_Log.interval * MS_PER_SEC;
            Data_Log_Timer.Start();

            // Locks the settings while logging so the interval and length cannot change mid-run.
            // Stop and completion undo exactly this set.
            Data_Log_CheckBox.Enabled = false;
            Data_Log_Interval_TextBox.Enabled = false;
            Data_Log_Interval_ComboBox.Enabled = false;
            Data_Log_Length_TextBox.Enabled = false;
            Data_Log_Length_ComboBox.Enabled = false;
            Data_Log_Start_Button.Enabled = false;
            Data_Log_Stop_Button.Enabled = true;
        }

        /// <summary>
        /// Runs once per logging interval. Each tick adds one datapoint, shows the remaining time
        /// in the largest whole unit, blinks the note label and ends the run once the target count
        /// is reached.
        /// </summary>
        private void Data_Log_Timer_Tick(object sender, EventArgs e)
        {
            string units = "";
            int time_remaining;

            // Counts timer ticks.
            DebugInt2++;

            Data_Log.Add_Data();

            // Remaining time is the remaining datapoints times the interval. For example, (100 -
            // 40) × 60 gives 3600 s before unit conversion.
            time_remaining = (int)((Data_Log.num_datapoints - Data_Log.datapoint_count) * Data_Log.interval);
            
            Get_Time_From_Seconds(ref time_remaining, ref units);
            NoteLabel.Text = "Long-Term Data Logging..." + "Time Remaining: " + Conversions.ToString(time_remaining) + " " + units;
            // Toggling Visible on every tick makes the status text blink.
            if (NoteLabel.Visible)
                NoteLabel.Visible = false;
            else
            {
                NoteLabel.Visible = true;
            }

            // Once datapoint_count reaches num_datapoints, it repeats the Stop-button teardown.
            // The label is forced visible so the blink cannot hide the finished message.
            if (Data_Log.datapoint_count >= Data_Log.num_datapoints)
            {
                Data_Log.Stop_Log();
                Data_Log_Timer.Stop();

                Data_Log_CheckBox.Enabled = true;
                Data_Log_Interval_TextBox.Enabled = true;
                Data_Log_Interval_ComboBox.Enabled = true;
                Data_Log_Length_TextBox.Enabled = true;
                Data_Log_Length_ComboBox.Enabled = true;
                Data_Log_Start_Button.Enabled = true;
                Data_Log_Stop_Button.Enabled = false;

                NoteLabel.Visible = true;
                NoteLabel.Text = "Long-Term Data Logging Finished.";
            }
        }

        private void Calibration_Data_Button_Click(object sender, EventArgs e)
        {
            Open_Calibration_Data_Window();
        }

        /// <summary>
        /// Opens the calibration popup at this form's location, or focuses it if it is already
        /// showing. Rows are added and labelled only while the grid has fewer than 12, so reopening
        /// does not duplicate them.
        /// </summary>
        public void Open_Calibration_Data_Window()
        {
            int cell;
            if (!My.MyProject.Forms.DataInputPopup.Visible)
            {
                My.MyProject.Forms.DataInputPopup.Location = Location;
                if (My.MyProject.Forms.DataInputPopup.DataGrid.Rows.Count < 12)
                {

                    My.MyProject.Forms.DataInputPopup.DataGrid.Rows.Add(12);

                    cell = 0;
                    
                    do
                    {
                        // Rows are labelled in reverse order: row 0 is "Cell 12" and row 11 is
                        // "Cell 1". This matches the 11 - row indexing in
                        // GUI_Refresh_Calibration_Data.
                        My.MyProject.Forms.DataInputPopup.DataGrid.Rows[cell].HeaderCell.Value = "   Cell " + Conversions.ToString(12 - cell);
                        cell += 1;
                    }
                    while (cell <= 11);
                }
                
                My.MyProject.Forms.DataInputPopup.Show();
                // Fills the grid after it is shown, so the values reflect the currently selected
                // board's EEPROM data.
                GUI_Refresh_Calibration_Data();
            }
            else
            {
                My.MyProject.Forms.DataInputPopup.Select();
            }
        }

        // Fills the calibration window's grid from the selected board's EEPROM data; row 0 is cell 12.
        public void GUI_Refresh_Calibration_Data()
        {
            DataGridView grid = My.MyProject.Forms.DataInputPopup.DataGrid;
            // Math.Min stops the loop at the grid's row count if it holds fewer than 12 rows. Row
            // 0 reads array index 11, and row 11 reads index 0.
            for (int row = 0; row < Math.Min(grid.Rows.Count, 12); row++)
            {
                // Each column is chosen by casting a Calibration_Column value, and every value is
                // shown with three decimals.
                grid.Rows[row].Cells[(int)Calibration_Column.Capacity].Value = EEPROM_Data[selectedBoard].Capacity[11 - row].ToString("0.000");
                grid.Rows[row].Cells[(int)Calibration_Column.Charge_Currrent].Value = EEPROM_Data[selectedBoard].Charge_Currents[11 - row].ToString("0.000");
                grid.Rows[row].Cells[(int)Calibration_Column.Discharge_Currrent].Value = EEPROM_Data[selectedBoard].Discharge_Currents[11 - row].ToString("0.000");
            }
        }

        /// <summary>
        /// Builds a single command string that resets the board's EEPROM data, restarts it and then
        /// re-establishes communication. With selectedBoard = 1 it gives
        /// "OD01EEPROM_RESETsystem_resetgR010gR011". Any exception while building or sending goes
        /// to Handle_Exception.
        /// </summary>
        private void Reset_Mfg_Data_Button_Click(object sender, EventArgs e)
        {

            string CommandToSend = "OD";

            try
            {
                // Update Board ID
                CommandToSend += selectedBoard.ToString("X2");

                // Add serial command to initiate mfg data
                CommandToSend += "EEPROM_RESET";

                // Add serial command to restart board
                CommandToSend += "system_reset";

                // Add serial command to let the board do its thing for a bit and then re-establish communication
                CommandToSend = CommandToSend + "gR" + selectedBoard.ToString("X2") + "0";
                // Two gR entries for the same board, ending in "0" and then "1", follow the reset
                // command.
                CommandToSend = CommandToSend + "gR" + selectedBoard.ToString("X2") + "1";

                // The command is passed through txtBulkDataWrite and then handed to
                // writeReadManager. Other handlers in this file follow the same order.
                txtBulkDataWrite.Text = CommandToSend;
                writeReadManager();
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
            }

        }

        /// <summary>
        /// Sends "rbootload" with no board ID. Unlike the mfg handlers, it has no try/catch, so
        /// exceptions propagate.
        /// </summary>
        private void Enter_Bootloader_Button_Click(object sender, EventArgs e)
        {
            string CommandToSend = "r";
            CommandToSend += "bootload";
            txtBulkDataWrite.Text = CommandToSend;
            writeReadManager();
        }

        /// <summary>
        /// Checking the box blanks temperature boxes 0 to 5, which are IC1's cells under
        /// Get_IC_From_Cell_Number. Unchecking it changes nothing.
        /// </summary>
        private void Temperature_ADC_Test_IC1_Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            int cell;
            if (Temperature_ADC_Test_IC1_Checkbox.Checked)
            {
                cell = 0;
                do
                {
                    Temperature_TextBoxes[cell].Text = "";
                    cell += 1;
                }
                while (cell <= 5);
            }
        }

        /// <summary>
        /// Same as the IC1 handler but for boxes 6 to 11, the cells that map to IC 1.
        /// </summary>
        private void Temperature_ADC_Test_IC2_Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            int cell;
            if (Temperature_ADC_Test_IC2_Checkbox.Checked)
            {
                cell = 6;
                do
                {
                    Temperature_TextBoxes[cell].Text = "";
                    cell += 1;
                }
                while (cell <= 11);
            }
        }

        /// <summary>
        /// Starts the worker only when it is idle, because RunWorkerAsync throws if the worker is
        /// already busy. Ticks that arrive during a run are skipped.
        /// </summary>
        private void Mfg_PipeTimer_Tick(object sender, EventArgs e)
        {
            if (!Mfg_PipeWorker.IsBusy)
                Mfg_PipeWorker.RunWorkerAsync();
        }

        private void Mfg_PipeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void Mfg_PipeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }


        // Called when Write Mfg Data is pressed
        // Writes the model, serial number, and device capacity check to the firmware
        private void Write_MfgData_Button_Click(object sender, EventArgs e)
        {
            // First makes sure a serial number exists. An invalid one is replaced by a new number
            // from Mfg_File.Start_New_Board, and a valid one is recorded with Restart_Old_Board.
            // Mfg_File then starts a new line before the write command is built from the final
            // SN_TextBox text.
            string CommandToSend;
            Serial_Number sn = new Serial_Number(SN_TextBox.Text);

            // The command is "OW", then the board ID as two hex digits, the model text, the first
            // character of the cap-demo text ("T" or "F"), the serial number and two gR entries.
            // For board 2 this gives "OW02" + model + "T" + SN + "gR020gR021".
            CommandToSend = "OW";

            if (!sn.valid)
                SN_TextBox.Text = Mfg_File.Start_New_Board(Model_ComboBox.Text, CapDemo_ComboBox.Text);
            else
            {
                Mfg_File.Restart_Old_Board(SN_TextBox.Text, Model_ComboBox.Text, CapDemo_ComboBox.Text);
            }
            Mfg_File.New_Line();

            try
            {
                // Update Board ID
                CommandToSend += selectedBoard.ToString("X2");

                // Update Model
                CommandToSend += Model_ComboBox.Text;

                // Update if a Capacity Demo
                CommandToSend += Conversions.ToString(CapDemo_ComboBox.Text[0]);

                // Update SN
                CommandToSend += SN_TextBox.Text;

                // Add serial command to force reestablish communication
                CommandToSend = CommandToSend + "gR" + selectedBoard.ToString("X2") + "0";
                CommandToSend = CommandToSend + "gR" + selectedBoard.ToString("X2") + "1";

                txtBulkDataWrite.Text = CommandToSend;

                writeReadManager();
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
            }
        }

         // Called when IC1 Passive Balancer Test button is pressed
         // Updates the Passive_Balancer variable and sends the updated value to the control board
        private void Passive_Balancer_Test_IC1_Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // IC1's balancers are bits 0 to 5 of the board's 16-bit mask. Checking the box sets
            // them with 0x3F, and unchecking clears them with 0xFFC0 while keeping bits 6 to 15.
            // For example, a mask of 0 becomes 0x003F, which is sent as "MW01003F" for board 1.
            string CommandToSend = "MW";

            if (Passive_Balancer_Test_IC1_Checkbox.Checked)
                Passive_Balancers[selectedBoard] |= 0x3F;
            else
            {
                Passive_Balancers[selectedBoard] &= 0xFFC0;
            }

            CommandToSend += selectedBoard.ToString("X2");
            CommandToSend += Passive_Balancers[selectedBoard].ToString("X4");
            txtBulkDataWrite.Text = CommandToSend;

            writeReadManager();
        }

        // Called when IC2 Passive Balancer Test button is pressed
        // Updates the Passive_Balancer variable and sends the updated value to the control board
        private void Passive_Balancer_Test_IC2_Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            string CommandToSend = "MW";

            // IC2 uses bits 6 to 11. It sets them with 0xFC0 and clears them with 0xF03F, so IC1's
            // bits are kept. For example, 0x003F | 0x0FC0 = 0x0FFF.
            if (Passive_Balancer_Test_IC2_Checkbox.Checked)
                Passive_Balancers[selectedBoard] |= 0xFC0;
            else
            {
                Passive_Balancers[selectedBoard] &= 0xF03F;
            }

            CommandToSend += selectedBoard.ToString("X2");
            CommandToSend += Passive_Balancers[selectedBoard].ToString("X4");
            txtBulkDataWrite.Text = CommandToSend;

            writeReadManager();
        }

        // Called when the model of the board is changed
        private void Model_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-derives control states so the cap-demo lock and the write button follow the new
            // model.
            Enable_MfgControlsAndIndicators();
        }

        // Called when the boolean for capacity demo is changed
        private void CapDemo_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-derives control states so the write button enables once both selections exist.
            Enable_MfgControlsAndIndicators();
        }

        /// <summary>
        /// Copies the selected board's ID data into the manufacturing controls and the Mfg_Model
        /// and Mfg_Cap_Demo fields, then re-derives control states.
        /// </summary>
        private void GUI_Refresh_Board_ID_Data()
        {
            // Clears the selection first so the combo box reflects only this board's model.
            Model_ComboBox.SelectedIndex = -1;
            Model_ComboBox.SelectedItem = Board_ID_Data[selectedBoard].Model;
            Mfg_Model = Board_ID_Data[selectedBoard].Model;

            SN_TextBox.Text = Board_ID_Data[selectedBoard].Serial_Number;

            // The capacity column header switches to farads for capacity-demo boards and to
            // amp-hours otherwise.
            if (Board_ID_Data[selectedBoard].Cap_Demo)
            {
                CapDemo_ComboBox.SelectedItem = "TRUE";

                My.MyProject.Forms.DataInputPopup.Cap.HeaderText = "Capacity (F)";
            }
            else
            {
                CapDemo_ComboBox.SelectedItem = "FALSE";

                My.MyProject.Forms.DataInputPopup.Cap.HeaderText = "Capacity (Ah)";
            }
            // Read from the combo box after the selection, so it holds the "TRUE" or "FALSE" item
            // text.
            Mfg_Cap_Demo = CapDemo_ComboBox.Text;

            // Average currents are shown with two decimals.
            Average_Charge_Current_12Cell_TextBox.Text = Board_ID_Data[selectedBoard].Average_Charge_Current_12Cell.ToString("0.00");
            Average_Discharge_Current_12Cell_TextBox.Text = Board_ID_Data[selectedBoard].Average_Discharge_Current_12Cell.ToString("0.00");
            Average_Charge_Current_6Cell_TextBox.Text = Board_ID_Data[selectedBoard].Average_Charge_Current_6Cell.ToString("0.00");
            Average_Discharge_Current_6Cell_TextBox.Text = Board_ID_Data[selectedBoard].Average_Discharge_Current_6Cell.ToString("0.00");

            FW_Rev_TextBox.Text = Board_ID_Data[selectedBoard].FW_Rev;

            Enable_MfgControlsAndIndicators();
        }
        
        // Disable manufacturing write button if either no boards are attached or the user has not selected a model and capacity variable
        private void Enable_MfgControlsAndIndicators()
        {
            // Mfg_Enabled decides whether the manufacturing controls are shown at all. When no
            // boards are connected, the model and cap-demo choices and the write button are
            // disabled. Models -B and -D force cap demo to FALSE. The write button enables only
            // when both combo boxes have a selection, and its label depends on whether the serial
            // number is valid.
            Serial_Number sn;

            if (DEBUG)
                Debug_TextBox.Visible = true;

            if (Mfg_Enabled)
            {
                if (DEBUG)
                {
                    Reset_Mfg_Data_Button.Visible = true;
                    Advanced_Button.Visible = true;
                }
                Write_MfgData_Button.Visible = true;
                Enter_Bootloader_Button.Visible = true;

                Passive_Balancer_Test_IC1_Checkbox.Visible = true;
                Passive_Balancer_Test_IC2_Checkbox.Visible = true;

                Temperature_ADC_Test_IC1_Checkbox.Visible = true;
                Temperature_ADC_Test_IC2_Checkbox.Visible = true;

                if (numBoards == 0)
                {
                    Write_MfgData_Button.Enabled = false;

                    Model_ComboBox.Enabled = false;
                    CapDemo_ComboBox.Enabled = false;
                }
                else
                {
                    Model_ComboBox.Enabled = true;
                    // For models -B and -D the cap-demo choice is locked: it is FALSE when a model
                    // is selected and cleared when none is.
                    if (Operators.CompareString(Model_ComboBox.Text, "DC2100A-B", false) == 0 |
                        Operators.CompareString(Model_ComboBox.Text, "DC2100A-D", false) == 0)
                    {
                        CapDemo_ComboBox.Enabled = false;

                        if (Model_ComboBox.SelectedIndex == -1)
                            CapDemo_ComboBox.SelectedIndex = -1;
                        else
                        {
                            // Changing the selection can raise
                            // CapDemo_ComboBox_SelectedIndexChanged and re-enter this method. The
                            // second pass takes the same branch and sets the same item, so the
                            // calls settle.
                            CapDemo_ComboBox.SelectedItem = "FALSE";
                        }
                    }
                    else
                    {
                        CapDemo_ComboBox.Enabled = true;
                    }


                    sn = new Serial_Number(SN_TextBox.Text);

                    if (!sn.valid)
                        Write_MfgData_Button.Text = "Checkout SN and Write Mfg Data";
                    else
                    {
                        Write_MfgData_Button.Text = "Write Mfg Data";
                    }

                    // Disabled first, then re-enabled only if both combo boxes have a selection,
                    // so a cleared combo always leaves it disabled.
                    Write_MfgData_Button.Enabled = false;

                    if (!(Model_ComboBox.SelectedIndex == -1 | CapDemo_ComboBox.SelectedIndex == -1))
                        Write_MfgData_Button.Enabled = true;
                    else
                    {
                        Write_MfgData_Button.Enabled = false;
                    }
                }
            }
            else
            {
                Write_MfgData_Button.Visible = false;
                Enter_Bootloader_Button.Visible = false;
                Reset_Mfg_Data_Button.Visible = false;
                Advanced_Button.Visible = false;

                Passive_Balancer_Test_IC1_Checkbox.Visible = false;
                Passive_Balancer_Test_IC2_Checkbox.Visible = false;

                Temperature_ADC_Test_IC1_Checkbox.Visible = false;
                Temperature_ADC_Test_IC2_Checkbox.Visible = false;

                Model_ComboBox.Enabled = false;
                CapDemo_ComboBox.Enabled = false;
            }

            // The button text comes from board 0's Cap_Demo, whichever board is selected.
            if (Board_ID_Data[0].Cap_Demo)
                CapBoardBtn.Text = "Supercap Window";
            else
            {
                CapBoardBtn.Text = "Graph Data";
            }

            // Disable Data Entry Buttons if all capacity data is not found
            if (numBoards != 0 && Board_ID_Data[selectedBoard].Average_Charge_Current_6Cell != 0 && Board_ID_Data[selectedBoard].Average_Discharge_Current_6Cell != 0)
            {
                // Calibration entry is allowed only when boards are connected and both 6-cell
                // average currents for the selected board are non-zero. The popup's DataBtn
                // follows the same rule.
                Calibration_Data_Button.Enabled = true;
                My.MyProject.Forms.CapBoardPopup.DataBtn.Enabled = true;
            }
            else
            {
                Calibration_Data_Button.Enabled = false;
                My.MyProject.Forms.CapBoardPopup.DataBtn.Enabled = false;
            }

        }
        
        /// <summary>
        /// Get a zero-indexed cell number from a string containing a cell name.
        /// </summary>
        private int Get_Cell_Number_From_String(string cell_string)
        {
            int cell_number;
            int name_index;

            // Reads the digits after "Cell". It tries two characters first, then one. For example,
            // "Cell12x" gives 12 and so 11, "Cell7" (too short for two characters) falls back to
            // "7" and gives 6, and "Cell3a" falls back to "3" and gives 2.
            name_index = cell_string.IndexOf("Cell");
            if (name_index == -1)
                cell_number = 13;
            else
            {
                try
                {
                    cell_number = int.Parse(cell_string.Substring(name_index + "Cell".Length, 2));
                }
                catch (Exception)
                {
                    try
                    {
                        cell_number = int.Parse(cell_string.Substring(name_index + "Cell".Length, 1));
                    }
                    catch (Exception ex)
                    {   
                        Handle_Exception(ex);

                        // The sentinel 13 is clamped to 12 below.
                        cell_number = 13;
                    }
                }
            }

            // 13 marks "not found or unparsable" and is returned as 12, so callers get 12 rather
            // than 11 for bad input; valid names 1-12 become 0-11. A parsed 0 becomes -1.
            if (cell_number > 12)
                cell_number = 12;
            else
            {
                // Zero indexed
                cell_number -= 1;
            }

            return cell_number;
        }

        /// <summary>
        /// Get an equivalent IC number given a cell number.
        /// </summary>
        private int Get_IC_From_Cell_Number(int cell_number)
        {
            // Integer division maps cells 0 to 5 to IC 0 and cells 6 to 11 to IC 1. The sentinel
            // 12 maps to 2.
            return cell_number / 6;
        }

        /// <summary>
        /// Get number of seconds equivalent to value/units.
        /// </summary>
        private int Get_Time_In_Seconds(int value, string units)
        {
            // Units must match the combo text exactly, because the comparison is binary. Any
            // unrecognised unit leaves the value unchanged, so it is treated as seconds. For
            // example, 5 "Mins" gives 300.
            if (Operators.CompareString(units, "Secs", false) == 0)
                value = value * 1;
            else
            {
                if (Operators.CompareString(units, "Mins", false) == 0)
                    value = value * 60;
                else
                {
                    if (Operators.CompareString(units, "Hours", false) == 0)
                        value = value * SEC_PER_HR;
                    else
                    {
                        if (Operators.CompareString(units, "Days", false) == 0)
                            value = value * SEC_PER_DAY;
                        else
                        {
                            if (Operators.CompareString(units, "Weeks", false) == 0)
                                value = value * SEC_PER_WK;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Get value/units equivalent to a number of seconds.
        /// </summary>
        public int Get_Time_From_Seconds(ref int value, ref string units)
        {
            // Picks the largest unit the value reaches and rounds to the nearest whole count.
            // Math.Round rounds halves to even, so 90 s gives 2 Mins and 150 s gives 2 Mins.
            if (value >= SEC_PER_WK)
            {
                // Dividing as a double lets Math.Round round the result instead of integer
                // division truncating it.
                value = (int)Math.Round(value / (double)SEC_PER_WK);
                units = "Weeks";
            }
            else
            {
                if (value >= SEC_PER_DAY)
                {
                    value = (int)Math.Round(value / (double)SEC_PER_DAY);
                    units = "Days";
                }
                else
                {
                    if (value >= SEC_PER_HR)
                    {
                        value = (int)Math.Round(value / (double)SEC_PER_HR);
                        units = "Hours";
                    }
                    else
                    {
                        if (value >= 60)
                        {
                            value = (int)Math.Round(value / 60d);
                            units = "Mins";
                        }
                        else
                        {
                            units = "Secs";
                        }
                    }
                }
            }

            // A value of one takes the singular unit, e.g. 1 Sec.
            if (value == 1)
                units = units.Remove(units.Length - 1, 1);

            // The converted value is also written back through the ref parameter, so callers can
            // use either.
            return value;
        }

        // Called to display an error that might have been generated
        public void Handle_Exception(Exception ex)
        {
            // Exceptions are logged to Error_File only when DEBUG_ERRORS or Mfg_Enabled is set.
            // Otherwise they are dropped without any message.
            if (DEBUG_ERRORS | Mfg_Enabled)
                this.Error_File.Add(Error_File.Error_Code.Exception, ex.Message, ex.StackTrace);
        }

        public enum EEPROM_Item_Type : int
        {
            Cap,
            Currrent
        }

        /// <summary>
        /// The members are the grid's column indexes (0, 1 and 2), cast to int in
        /// GUI_Refresh_Calibration_Data, so their order must match the column order.
        /// </summary>
        public enum Calibration_Column : int
        {
            Capacity,
            Charge_Currrent,
            Discharge_Currrent
        }

        // List of possible error codes the firmware could send. These should not be changed without updating the firmware.
        public enum FW_ERROR_CODE : int
        {
            /// <summary>
            /// The codes are numbered by position from None = 0, so inserting or reordering members
            /// changes the values the firmware's codes map to.
            /// </summary>
            None,
            Test,
            LTC6804_failed_cfg_write,
            LTC6804_crc,
            LTC3300_crc
        }

        internal struct ReadData
        {
            internal int ReturnCode;
            internal string Data;
            internal string ReadHex;
        }

        /// <summary>
        /// Each array is indexed by zero-based cell. GUI_Refresh_Calibration_Data reads indexes 0
        /// to 11, so the arrays must be allocated with at least 12 entries first.
        /// </summary>
        public struct EEPROM_Data_Structure
        {
            public float[] Capacity;
            public float[] Charge_Currents;
            public float[] Discharge_Currents;
        }

        public struct Summary_Structure
        {
            public int Num_Cells;
            public int Volt_Sum;
            public int Volt_Average;
            public int Volt_Max;
            public int Volt_Min;
            public int Temp_Max;
            public int Temp_Min;
        }
        
        /// <summary>
        /// Holds one board's identity and current averages. GUI_Refresh_Board_ID_Data copies it
        /// into the manufacturing controls, and the two 6-cell averages decide whether calibration
        /// entry is enabled.
        /// </summary>
        public struct Board_ID_Data_Structure
        {
            public string Model;
            public string Serial_Number;
            public bool Cap_Demo;
            public float Average_Charge_Current_12Cell;
            public float Average_Discharge_Current_12Cell;
            public float Average_Charge_Current_6Cell;
            public float Average_Discharge_Current_6Cell;
            public string FW_Rev;
        }
    }
}
