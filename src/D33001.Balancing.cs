/*
 * Drives cell balancing on the selected board from the form. It builds hex command frames, puts
 * each one in txtBulkDataWrite and calls writeReadManager to send it. The frames are "kW"/"kR" for
 * the two LTC3300 objects of a board and "mW", "mB", "mS", "mE" and "mR" for timed balancing.
 * Button and checkbox handlers pick the command, show its low three bits in the command textboxes,
 * and update isBalancing, isTimedBalancing and which controls are enabled. Before manual Execute
 * or a timed start, Get_SystemOVorUV blocks the action while any board has an over- or
 * under-voltage flag. The tree-view handler switches selectedBoard and selectedCell, first
 * offering to write unsent settings from the board being left.
 */
namespace TellaLix.DemoBoards.DC2100A
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.PowerPacks;
    using System;
    using System.CodeDom.Compiler;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class D33001 : Form
    {
        /// <summary>
        /// Builds the write frame for a command. For Write_Balance on board 3 with both ICs
        /// enabled, it gives "kW" + "03" + count "5" + the last two hex digits of the command value
        /// + IC 1's write data + IC 0's write data. Execute and Suspend get "0A" where the board
        /// would go and a count of 1. Any other command gets neither board nor data, only "kW", "1"
        /// and the command digits.
        /// </summary>
        public string LTC3300_Raw_Write(LTC3300.Command command)
        {
            string str = "kW";
            if (command == LTC3300.Command.Write_Balance)
            {
                str = str + this.selectedBoard.ToString("X2");
            }
            else if ((command == LTC3300.Command.Execute) | (command == LTC3300.Command.Suspend))
            {
                str = str + 10.ToString("X2");
            }
            // The count starts at 1 and grows by 2 for each enabled IC of the two, so it is 1, 3
            // or 5 and fits the single hex digit from "X1". It grows only for Write_Balance, so
            // every other command sends 1.
            int count = 1;
            if (command == LTC3300.Command.Write_Balance)
            {
                int index = 0;
                do
                {
                    if (this.LTC3300s[this.selectedBoard, index].Enabled)
                    {
                        count += 2;
                    }
                    index++;
                }
                while (index <= 1);
            }
            str = str + count.ToString("X1");
            // Formatting an enum with "X" gives its underlying value as fixed-width hex, and only
            // the last two digits are kept as the command code.
            string command_hex = command.ToString("X");
            str = str + command_hex.Substring(command_hex.Length - 2);
            if (command == LTC3300.Command.Write_Balance)
            {
                // IC data is appended in descending index order, IC 1 before IC 0, and only for
                // enabled ICs, so it matches the count written above.
                for (int i = 1; i >= 0; i--)
                {
                    if (this.LTC3300s[this.selectedBoard, i].Enabled)
                    {
                        str = str + this.LTC3300s[this.selectedBoard, i].Get_Write_Command();
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Builds a read frame: "kR", the board address as two hex digits, the same 1/3/5 count as
        /// a write, and the last two hex digits of the command. Unlike a write, no IC data follows.
        /// For example, board 0 with only IC 0 enabled gives "kR00" + "3" + the command digits.
        /// </summary>
        public string LTC3300_Raw_Read(LTC3300.Command command)
        {
            string str = "kR";
            str = str + this.selectedBoard.ToString("X2");
            int count = 1;
            int index = 0;
            do
            {
                if (this.LTC3300s[this.selectedBoard, index].Enabled)
                {
                    count += 2;
                }
                index++;
            }
            while (index <= 1);
            str = str + count.ToString("X1");
            string command_hex = command.ToString("X");
            return (str + command_hex.Substring(command_hex.Length - 2));
        }

        /// <summary>
        /// Sends the twelve timed-balance entries of the selected board as one "mW" frame. Each
        /// entry is four hex digits. Nothing is sent, and false is returned, if any cell has a time
        /// but no action.
        /// </summary>
        public bool Timed_Balance_Write()
        {
            // Set when a cell has a nonzero time but action None. The loop still visits all twelve
            // cells, so the flag reflects every cell before anything is sent.
            bool time_without_action = false;
            string command_text = "mW" + this.selectedBoard.ToString("X2");
            for (int i = 0; i <= 11; i++) {
                Cell_Balancer.Balance_Action action = this.Cell_Balancers[this.selectedBoard, i].Get_Write_Action();
                float time = this.Cell_Balancers[this.selectedBoard, i].Get_Balance_Time();
                if (action == Cell_Balancer.Balance_Action.None && time != 0f) {
                    time_without_action = true;
                }
                else {
                    // Times are counted in steps of 0.25, so 2.5 becomes round(2.5 / 0.25) = 10
                    // and is written "000A". Math.Round rounds halves to even, so 0.125 gives 0.5
                    // and becomes 0. Checked arithmetic throws OverflowException instead of
                    // wrapping.
                    int entry = checked ((int) Math.Round(time / 0.25f));
                    // Discharge with a nonzero time sets the top bit, so 10 becomes 0x800A. Charge
                    // leaves the bit clear, and a zero time is written as "0000" whatever the
                    // action.
                    if (time != 0f && action == Cell_Balancer.Balance_Action.Discharge) {
                        entry = checked (entry + 0x8000);
                    }
                    command_text = command_text + entry.ToString("X4");
                }
            }
            // On a time without an action the user is told and the frame is dropped. The false
            // return lets callers such as startBalancing stop before doing more.
            if (time_without_action) {
                Interaction.MsgBox("A Timed Balance Value Must be Assigned to Charge or Discharge.", MsgBoxStyle.OkOnly, null);
            }
            else {
                this.txtBulkDataWrite.Text = command_text;
                this.writeReadManager();
            }
            return !time_without_action;
        }

        /// <summary>
        /// Fills the five waitingCommands slots by position from the non-empty arguments and starts
        /// sendCommandTimer. An empty argument leaves its slot as it was rather than clearing it.
        /// </summary>
        private void sendReadableCommands(int interval, string com1 = "", string com2 = "", string com3 = "", string com4 = "", string com5 = "")
        {
            if (Operators.CompareString(com1, "", false) != 0)
            {
                this.waitingCommands[0] = com1;
            }
            if (Operators.CompareString(com2, "", false) != 0)
            {
                this.waitingCommands[1] = com2;
            }
            if (Operators.CompareString(com3, "", false) != 0)
            {
                this.waitingCommands[2] = com3;
            }
            if (Operators.CompareString(com4, "", false) != 0)
            {
                this.waitingCommands[3] = com4;
            }
            if (Operators.CompareString(com5, "", false) != 0)
            {
                this.waitingCommands[4] = com5;
            }
            this.sendCommandTimer.Interval = interval;
            this.sendCommandTimer.Enabled = true;
            this.sendCommandTimer.Start();
        }
        private void sendCommandTimer_Tick(object sender, EventArgs e)
        {
            // Each tick sends only the lowest-numbered pending slot, clears it and breaks, so
            // queued commands go out in slot order, one per interval. The timer is stopped only
            // after slot 4 has been sent.
            for (int i = 0; i <= 4; i++)
            {
                if (Operators.CompareString(this.waitingCommands[i], "", false) != 0)
                {
                    this.txtBulkDataWrite.Text = this.waitingCommands[i];
                    this.writeReadManager();
                    this.waitingCommands[i] = "";
                    if (i == 4)
                    {
                        this.sendCommandTimer.Stop();
                        this.sendCommandTimer.Enabled = false;
                    }
                    break;
                }
            }
        }
        private void Balance_Control_Manual_Write_Command_Button_Click(object sender, EventArgs e)
        {
            LTC3300.Command command = LTC3300.Command.Write_Balance;
            // Shows bits 2, 1 and 0 of the command value in the three command textboxes before the
            // frame is sent.
            this.LTC3300_Command_Bit2_TextBox.Text = (((int) command >> 2) & 1).ToString("X1");
            this.LTC3300_Command_Bit1_TextBox.Text = (((int) command >> 1) & 1).ToString("X1");
            this.LTC3300_Command_Bit0_TextBox.Text = (((int) command >> 0) & 1).ToString("X1");
            this.txtBulkDataWrite.Text = this.LTC3300_Raw_Write(command);
            this.writeReadManager();
            // Once the frame has been sent, marks the actions of all twelve cell balancers on the
            // selected board as written.
            for (int i = 0; i <= 11; i++) {
                this.Cell_Balancers [this.selectedBoard, i].Write_Action_Set();
            }
        }
        private void Balance_Control_Manual_Execute_Button_Click(object sender, EventArgs e)
        {
            // Get_SystemOVorUV reports the first flagged board through board_num, which the popup
            // then names along with its OV/UV condition.
            int board_num = 0;
            LTC3300.Command command;
            // If any board has an OV or UV flag, Execute is not sent and the popup is shown
            // instead, unless it is already visible.
            if (!this.Get_SystemOVorUV(ref board_num))
            {
                command = LTC3300.Command.Execute;
                this.LTC3300_Command_Bit2_TextBox.Text = (((int) command >> 2) & 1).ToString("X1");
                this.LTC3300_Command_Bit1_TextBox.Text = (((int) command >> 1) & 1).ToString("X1");
                this.LTC3300_Command_Bit0_TextBox.Text = (((int) command >> 0) & 1).ToString("X1");
                this.txtBulkDataWrite.Text = this.LTC3300_Raw_Write(command);
                this.writeReadManager();
                this.isBalancing = true;
                this.readAllData();
            }
            else if (!My.MyProject.Forms.OVorUVPopup.Visible)
            {
                My.MyProject.Forms.OVorUVPopup.Set_Text("Balancing", this.Get_OVUV_Condition_String(board_num), board_num, false);
                My.MyProject.Forms.OVorUVPopup.Show();
            }
        }
        private void Balance_Control_Manual_Suspend_Button_Click(object sender, EventArgs e)
        {
            // suspend() already sends the Suspend frame and calls readAllData; this handler then
            // calls readAllData once more.
            this.suspend();
            this.readAllData();
        }
        private void Balance_Control_Manual_Read_Command_Button_Click(object sender, EventArgs e)
        {
            // These bits are constants, 0-1-0 here for Read_Balance and 1-0-0 below for
            // Read_Status, rather than taken from the command value.
            this.LTC3300_Command_Bit2_TextBox.Text = "0";
            this.LTC3300_Command_Bit1_TextBox.Text = "1";
            this.LTC3300_Command_Bit0_TextBox.Text = "0";
            this.txtBulkDataWrite.Text = this.LTC3300_Raw_Read(LTC3300.Command.Read_Balance);
            this.writeReadManager();
        }
        private void Balance_Control_Manual_Read_Status_Button_Click(object sender, EventArgs e)
        {
            this.LTC3300_Command_Bit2_TextBox.Text = "1";
            this.LTC3300_Command_Bit1_TextBox.Text = "0";
            this.LTC3300_Command_Bit0_TextBox.Text = "0";
            this.txtBulkDataWrite.Text = this.LTC3300_Raw_Read(LTC3300.Command.Read_Status);
            this.writeReadManager();
        }
        public void Balance_Action_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The cell number is parsed from the radio button's name and mapped to its IC, so only
            // that IC's write-command display is refreshed.
            int cell_num = this.Get_Cell_Number_From_String(((RadioButton) sender).Name);
            int index = this.Get_IC_From_Cell_Number(cell_num);
            this.LTC3300s[this.selectedBoard, index].Update_Write_Command_GUI();
        }
        private void Balance_Control_Timed_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The Timed and Manual checkboxes set each other to the opposite state. CheckedChanged
            // fires only when the value actually changes, so each handler triggers the other once
            // and the exchange stops there.
            if (this.Balance_Control_Timed_CheckBox.Checked)
            {
                this.Balance_Control_Manual_CheckBox.Checked = false;
                this.Balance_Control_Next_Stop_Label.Enabled = true;
                this.Balance_Control_Time_Remaining_Label.Enabled = true;
                this.Balance_Control_Timed_Write_Button.Enabled = true;
                this.Balance_Control_Timed_StartStop_Button.Enabled = true;
                this.Balance_Control_Timed_Reset_Button.Enabled = true;
            }
            else
            {
                this.Balance_Control_Manual_CheckBox.Checked = true;
                this.Balance_Control_Next_Stop_Label.Enabled = false;
                this.Balance_Control_Time_Remaining_Label.Enabled = false;
                this.Balance_Control_Timed_Write_Button.Enabled = false;
                this.Balance_Control_Timed_StartStop_Button.Enabled = false;
                this.Balance_Control_Timed_Reset_Button.Enabled = false;
            }
            // Balancers are enabled only for cells marked present on the selected board, and
            // Enable is told whether timed mode is on. Absent cells are disabled.
            // Enable_BalancingControlsAndIndicators runs the same loop.
            for (int i = 0; i <= 11; i++)
            {
                if (this.cellPresent[this.selectedBoard, i])
                {
                    this.Cell_Balancers[this.selectedBoard, i].Enable(this.Balance_Control_Timed_CheckBox.Checked);
                }
                else
                {
                    this.Cell_Balancers[this.selectedBoard, i].Disable();
                }
            }
            // "+=" appends "mR" and the board address to whatever text txtBulkDataWrite already
            // holds instead of replacing it, then sends the result.
            this.txtBulkDataWrite.Text += "mR" + this.selectedBoard.ToString("X2");
            this.writeReadManager();
        }
        private void Balance_Control_Manual_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Balance_Control_Manual_CheckBox.Checked)
            {
                this.Balance_Control_Timed_CheckBox.Checked = false;
                this.LTC3300_Command_Command_Label.Enabled = true;
                this.LTC3300_Command_Parity_Label.Enabled = true;
                this.LTC3300_Command_Bit2_TextBox.Enabled = true;
                // Entering either mode clears the three command-bit textboxes, so bits from an
                // earlier command are not left showing.
                this.LTC3300_Command_Bit2_TextBox.Text = "";
                this.LTC3300_Command_Bit1_TextBox.Enabled = true;
                this.LTC3300_Command_Bit1_TextBox.Text = "";
                this.LTC3300_Command_Bit0_TextBox.Enabled = true;
                this.LTC3300_Command_Bit0_TextBox.Text = "";
                this.Balance_Control_Manual_Write_Command_Button.Enabled = true;
                this.Balance_Control_Manual_Execute_Button.Enabled = true;
                this.Balance_Control_Manual_Suspend_Button.Enabled = true;
                this.Balance_Control_Manual_Read_Command_Button.Enabled = true;
                this.Balance_Control_Manual_Read_Status_Button.Enabled = true;
            }
            else
            {
                this.Balance_Control_Timed_CheckBox.Checked = true;
                this.LTC3300_Command_Command_Label.Enabled = false;
                this.LTC3300_Command_Parity_Label.Enabled = false;
                this.LTC3300_Command_Bit2_TextBox.Enabled = false;
                this.LTC3300_Command_Bit2_TextBox.Text = "";
                this.LTC3300_Command_Bit1_TextBox.Enabled = false;
                this.LTC3300_Command_Bit1_TextBox.Text = "";
                this.LTC3300_Command_Bit0_TextBox.Enabled = false;
                this.LTC3300_Command_Bit0_TextBox.Text = "";
                this.Balance_Control_Manual_Write_Command_Button.Enabled = false;
                this.Balance_Control_Manual_Execute_Button.Enabled = false;
                this.Balance_Control_Manual_Suspend_Button.Enabled = false;
                this.Balance_Control_Manual_Read_Command_Button.Enabled = false;
                this.Balance_Control_Manual_Read_Status_Button.Enabled = false;
            }
        }
        private void Balance_Timer_TextBox_LostFocus(object sender, EventArgs e)
        {
            int cell_num = this.Get_Cell_Number_From_String(((TextBox) sender).Name);
            // A name that parses to 12 or more is ignored, since only cells 0 to 11 have a
            // balancer.
            if (cell_num < 12)
            {
                this.Cell_Balancers[this.selectedBoard, cell_num].Balance_Time_Changed();
            }
        }
        
        private void Balance_Timer_EnterPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the carriage return that Enter produces. It commits the value as
            // losing focus would, then moves focus to NoteLabel.
            if (e.KeyChar == Convert.ToChar(13))
            {
                this.Balance_Timer_TextBox_LostFocus(sender, e);
                this.NoteLabel.Focus();
            }
        }
        private void Balance_Timer_MouseUp(object sender, MouseEventArgs e)
        {
            TextBox box = (TextBox)sender;
            // When the box holds exactly "0", a click selects it so that typing replaces the zero
            // instead of adding to it.
            if (Operators.CompareString(box.Text, "0", false) == 0)
            {
                box.SelectAll();
            }
        }

        private void Balance_Control_Timed_Write_Button_Click(object sender, EventArgs e)
        {
            this.Timed_Balance_Write();
        }
        private void Balance_Control_Timed_StartStop_Button_Click(object sender, EventArgs e)
        {
            int board_num = 0;
            // A start is checked against OV/UV flags like manual Execute; stopping is never
            // blocked.
            if (!this.isTimedBalancing)
            {
                if (!this.Get_SystemOVorUV(ref board_num))
                {
                    this.startBalancing();
                }
                else if (!My.MyProject.Forms.OVorUVPopup.Visible)
                {
                    My.MyProject.Forms.OVorUVPopup.Set_Text("Balancing", this.Get_OVUV_Condition_String(board_num), board_num, false);
                    My.MyProject.Forms.OVorUVPopup.Show();
                }
            }
            else
            {
                // reset=false makes stopBalancing send "mS"; the Reset button passes true so "mE"
                // is sent instead.
                this.stopBalancing(true, false);
            }
        }
        private void Balance_Control_Timed_Reset_Button_Click(object sender, EventArgs e)
        {
            this.stopBalancing(true, true);
        }
    
        /// <summary>
        /// Sends the Suspend write frame ("kW" + "0A" + count 1 + command digits), refreshes with
        /// readAllData and clears isBalancing. The command bits are shown first, so the textboxes
        /// match what was sent.
        /// </summary>
        public void suspend()
        {
            LTC3300.Command command = LTC3300.Command.Suspend;
            this.LTC3300_Command_Bit2_TextBox.Text = (((int) command >> 2) & 1).ToString("X1");
            this.LTC3300_Command_Bit1_TextBox.Text = (((int) command >> 1) & 1).ToString("X1");
            this.LTC3300_Command_Bit0_TextBox.Text = (((int) command >> 0) & 1).ToString("X1");
            this.txtBulkDataWrite.Text = this.LTC3300_Raw_Write(command);
            this.writeReadManager();
            this.readAllData();
            this.isBalancing = false;
        }

        public void startBalancing()
        {
            // The timed values are written first. If any cell has a time but no action,
            // Timed_Balance_Write returns false, no "mB" is sent and no control changes.
            if (!this.Timed_Balance_Write())
                return;
            this.txtBulkDataWrite.Text = "mB" + this.selectedBoard.ToString("X2");
            this.writeReadManager();
            My.MyProject.Forms.CapBoardPopup.balStopBtn.Enabled = true;
            My.MyProject.Forms.CapBoardPopup.balStartBtn.Enabled = false;
            // isVMatching takes the state of the popup's VMBox at the moment balancing starts.
            this.isVMatching = My.MyProject.Forms.CapBoardPopup.VMBox.Checked;
            // While balancing runs, the timed Write and Reset buttons, ButtonRV and the vMax/vMin
            // boxes are locked, and stopBalancing unlocks them.
            this.Balance_Control_Timed_Write_Button.Enabled = false;
            this.Balance_Control_Timed_StartStop_Button.Text = "Stop";
            this.Balance_Control_Timed_Reset_Button.Enabled = false;
            this.ButtonRV.Enabled = false;
            this.vMaxBox.Enabled = false;
            this.vMinBox.Enabled = false;
            this.isTimedBalancing = true;
            this.isBalancing = true;
        }

        /// <summary>
        /// Sends "mS" to stop, or "mE" when reset is true. It then clears both balancing flags,
        /// restores the controls startBalancing locked and refreshes with readAllData.
        /// </summary>
        public void stopBalancing(bool priorityStop, bool reset)
        {
            if (!reset)
            {
                this.txtBulkDataWrite.Text = "mS" + this.selectedBoard.ToString("X2");
                this.writeReadManager();
            }
            else
            {
                this.txtBulkDataWrite.Text = "mE" + this.selectedBoard.ToString("X2");
                this.writeReadManager();
            }
            this.isTimedBalancing = false;
            this.isBalancing = false;
            My.MyProject.Forms.CapBoardPopup.balStartBtn.Enabled = true;
            My.MyProject.Forms.CapBoardPopup.balStopBtn.Enabled = false;
            this.Balance_Control_Timed_StartStop_Button.Text = "Start";
            this.Balance_Control_Timed_Write_Button.Enabled = true;
            this.Balance_Control_Timed_Reset_Button.Enabled = true;
            this.ButtonRV.Enabled = true;
            this.vMaxBox.Enabled = true;
            this.vMinBox.Enabled = true;
            this.readAllData();
        }
        private void Enable_BalancingControlsAndIndicators()
        {
            for (int i = 0; i <= 11; i++)
            {
                if (this.cellPresent[this.selectedBoard, i])
                {
                    this.Cell_Balancers[this.selectedBoard, i].Enable(this.Balance_Control_Timed_CheckBox.Checked);
                }
                else
                {
                    this.Cell_Balancers[this.selectedBoard, i].Disable();
                }
            }
        }

        private void ButtonRV_Click(object sender, EventArgs e)
        {
            this.Voltage_Update_Flag = true;
            this.Temperature_Update_Flag = true;
            this.txtBulkDataWrite.Text = "vt";
            this.writeReadManager();
        }
       
        /// <summary>
        /// Decodes the first 48 hex characters into twelve values, four characters per cell with
        /// the low byte first. For example, "A00F" gives low 0xA0 = 160 and high 0x0F = 15, so 15 ×
        /// 256 + 160 = 4000, and 4000 / 10000 = 0.4. The array has 12 × numBoards + 1 slots, but
        /// only indexes 0 to 11 are filled. A shorter string makes Substring throw, and non-hex
        /// text makes int.Parse throw.
        /// </summary>
        public float[] vReadoutToDecimal(string vreadout)
        {
            float[] numArray = new float[12 * this.numBoards + 1];
            for (int index = 0; index <= 11; ++index)
                numArray[index] = (float)((int.Parse(vreadout.Substring(index * 4 + 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) << 8) + int.Parse(vreadout.Substring(index * 4, 2), System.Globalization.NumberStyles.AllowHexSpecifier)) / 10000f;
            return numArray;
        }

        private void autoReadBox_CheckedChanged(object sender, EventArgs e)
        {
            // ButtonRV is usable only while automatic reading is off.
            if (this.autoReadBox.Checked)
                this.ButtonRV.Enabled = false;
            else
                this.ButtonRV.Enabled = true;
        }
        /// <summary>
        /// Scans boards 0 to numBoards - 1 and returns true at the first one with any OV or UV bit
        /// set, leaving board_num at that board. If none is found it returns false, with board_num
        /// equal to numBoards.
        /// </summary>
        private bool Get_SystemOVorUV(ref int board_num)
        {
            board_num = 0;
            while (board_num < this.numBoards)
            {
                if ((OV_Flags[board_num] != 0) | (UV_Flags[board_num] != 0))
                    return true;
                ++board_num;
            }
            return false;
        }

        /// <summary>
        /// Returns "OV", "UV", "OV/UV" when both flags are nonzero, or an empty string when neither
        /// is.
        /// </summary>
        private string Get_OVUV_Condition_String(int board_num)
        {
            string str = "";
            if (this.OV_Flags[board_num] != 0)
            {
                if (Operators.CompareString(str, "", false) != 0)
                    str += "/";
                str += "OV";
            }
            if (this.UV_Flags[board_num] != 0)
            {
                if (Operators.CompareString(str, "", false) != 0)
                    str += "/";
                str += "UV";
            }
            return str;
        }
        private void manageBatteryImages()
        {
            PictureBox[] pictureBoxArray = new PictureBox[12]
      {
        this.cellpic1,
        this.cellpic2,
        this.cellpic3,
        this.cellpic4,
        this.cellpic5,
        this.cellpic6,
        this.cellpic7,
        this.cellpic8,
        this.cellpic9,
        this.cellpic10,
        this.cellpic11,
        this.cellpic12
      };
            // mask has one bit per cell, from 1 for cell 0 up to 0x800 for cell 11, and is tested
            // against the board's UV and OV flag words; cell 3, for example, tests 8.
            int mask = 1;
            for (int index = 0; index <= 11; index++)
            {
                // The first matching case wins, in this order: absent, UV, OV, discharge, charge,
                // otherwise idle. A cell with both UV and OV bits therefore shows the UV image.
                if (!this.cellPresent[this.selectedBoard, index])
                    pictureBoxArray[index].Image = My.Resources.Resources.battery_off;
                else if ((mask & this.UV_Flags[this.selectedBoard]) == mask)
                    pictureBoxArray[index].Image = My.Resources.Resources.batteryreddown;
                else if ((mask & this.OV_Flags[this.selectedBoard]) == mask)
                    pictureBoxArray[index].Image = My.Resources.Resources.batteryredup;
                else if (this.Cell_Balancers[this.selectedBoard, index].Get_Combined_Balance_Action() == Cell_Balancer.Balance_Action.Discharge)
                    pictureBoxArray[index].Image = My.Resources.Resources.batterybluedownlight;
                else if (this.Cell_Balancers[this.selectedBoard, index].Get_Combined_Balance_Action() == Cell_Balancer.Balance_Action.Charge)
                    pictureBoxArray[index].Image = My.Resources.Resources.batteryblueup;
                else
                    pictureBoxArray[index].Image = My.Resources.Resources.batterygreen;
                mask <<= 1;
            }
        }
        
        /// <summary>
        /// Adds a root node for the newest board, labelled with numBoards and the address at
        /// board_address_table[numBoards - 1] as two hex digits. Its twelve cell children are
        /// listed C12 down to C1.
        /// </summary>
        private void addNode()
        {
            TreeNode[] treeNodeArray1 = new TreeNode[12];
            TreeNode treeNode1 = new TreeNode("IC2:C12");
            TreeNode treeNode2 = new TreeNode("IC2:C11");
            TreeNode treeNode3 = new TreeNode("IC2:C10");
            TreeNode treeNode4 = new TreeNode("IC2:C9");
            TreeNode treeNode5 = new TreeNode("IC2:C8");
            TreeNode treeNode6 = new TreeNode("IC2:C7");
            TreeNode treeNode7 = new TreeNode("IC1:C6");
            TreeNode treeNode8 = new TreeNode("IC1:C5");
            TreeNode treeNode9 = new TreeNode("IC1:C4");
            TreeNode treeNode10 = new TreeNode("IC1:C3");
            TreeNode treeNode11 = new TreeNode("IC1:C2");
            TreeNode treeNode12 = new TreeNode("IC1:C1");
            treeNode12.ImageIndex = 1;
            treeNode11.ImageIndex = 1;
            treeNode10.ImageIndex = 1;
            treeNode9.ImageIndex = 1;
            treeNode8.ImageIndex = 1;
            treeNode7.ImageIndex = 1;
            treeNode6.ImageIndex = 1;
            treeNode5.ImageIndex = 1;
            treeNode4.ImageIndex = 1;
            treeNode3.ImageIndex = 1;
            treeNode2.ImageIndex = 1;
            treeNode1.ImageIndex = 1;
            treeNode12.SelectedImageIndex = 3;
            treeNode11.SelectedImageIndex = 3;
            treeNode10.SelectedImageIndex = 3;
            treeNode9.SelectedImageIndex = 3;
            treeNode8.SelectedImageIndex = 3;
            treeNode7.SelectedImageIndex = 3;
            treeNode6.SelectedImageIndex = 3;
            treeNode5.SelectedImageIndex = 3;
            treeNode4.SelectedImageIndex = 3;
            treeNode3.SelectedImageIndex = 3;
            treeNode2.SelectedImageIndex = 3;
            treeNode1.SelectedImageIndex = 3;
            // Child index 0 is C12, and TreeView1_NodeMouseClick turns a child index back into a
            // cell with 12 - index - 1, so index 0 becomes cell 11.
            treeNodeArray1[0] = treeNode1;
            treeNodeArray1[1] = treeNode2;
            treeNodeArray1[2] = treeNode3;
            treeNodeArray1[3] = treeNode4;
            treeNodeArray1[4] = treeNode5;
            treeNodeArray1[5] = treeNode6;
            treeNodeArray1[6] = treeNode7;
            treeNodeArray1[7] = treeNode8;
            treeNodeArray1[8] = treeNode9;
            treeNodeArray1[9] = treeNode10;
            treeNodeArray1[10] = treeNode11;
            treeNodeArray1[11] = treeNode12;
            TreeNode boardNode = new TreeNode("Board " + this.numBoards.ToString() + " (0x" + this.board_address_table[this.numBoards - 1].ToString("X2") + ")", treeNodeArray1);
            boardNode.ImageIndex = 0;
            // The "Board" tag is how the click handler tells board nodes from cell nodes.
            boardNode.Tag = "Board";
            this.TreeView1.Nodes.Add(boardNode);
        }
       /// <summary>
       /// Handles a click in the board tree. It picks the board and cell, offers to write unsent
       /// settings before leaving a board, then updates the selection and highlights the matching
       /// CellGrid cells.
       /// </summary>
       private void TreeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            int board;
            int cell;
            // Only a click whose X coordinate exceeds AUTO_READ_TIMER_INTERVAL changes the
            // selection; otherwise the current board and cell are kept.
            if (e.X > AUTO_READ_TIMER_INTERVAL)
            {
                if (Operators.CompareString(Conversions.ToString(e.Node.Tag), "Board", false) == 0)
                {
                    board = e.Node.Index;
                    // Cell 12 stands for the whole board, and the grid loop below then selects all
                    // twelve of its cells.
                    cell = 12;
                }
                else
                {
                    board = e.Node.Parent.Index;
                    // Cell nodes run from C12 down, so child index 0 gives cell 11 and index 11
                    // gives cell 0.
                    cell = 12 - e.Node.Index - 1;
                }
            }
            else
            {
                board = this.selectedBoard;
                cell = this.selectedCell;
            }
            if (board != this.selectedBoard)
            {
                // unwritten becomes true if either IC's write command is not marked set. In timed
                // mode, an unset balance time on any cell also counts.
                bool unwritten = false;
                for (int index = 0; index <= 1; index++)
                {
                    if (!this.LTC3300s[this.selectedBoard, index].Is_Write_Command_Set())
                        unwritten = true;
                }
                if (this.Balance_Control_Timed_CheckBox.Checked)
                {
                    for (int index = 0; index <= 11; index++)
                    {
                        if (!this.Cell_Balancers[this.selectedBoard, index].Is_Balance_Time_Set())
                            unwritten = true;
                    }
                    // The user is asked through popup_board_changed_message before anything is
                    // written. The old board's settings are written while selectedBoard still
                    // points at it, which is why selectedBoard changes only afterwards.
                    if (unwritten && this.popup_board_changed_message("Timed Balance Settings"))
                    {
                        this.Timed_Balance_Write();
                    }
                }
                else if (unwritten && this.popup_board_changed_message("Manual Balance Settings"))
                {
                    // This path repeats the Write Command button: it sends the Write_Balance frame
                    // and marks all twelve cell actions as written.
                    this.txtBulkDataWrite.Text = this.LTC3300_Raw_Write(LTC3300.Command.Write_Balance);
                    this.writeReadManager();
                    for (int index = 0; index <= 11; index++)
                        this.Cell_Balancers[this.selectedBoard, index].Write_Action_Set();
                }
                // Changed calibration data in DataInputPopup is offered the same way, and each
                // part is written only if it changed.
                if ((My.MyProject.Forms.DataInputPopup.Capacity_Changed | My.MyProject.Forms.DataInputPopup.Currents_Changed) && this.popup_board_changed_message("Calibration Data"))
                {
                    if (My.MyProject.Forms.DataInputPopup.Capacity_Changed)
                        My.MyProject.Forms.DataInputPopup.Cal_Data_Capacity_Write();
                    if (My.MyProject.Forms.DataInputPopup.Currents_Changed)
                        My.MyProject.Forms.DataInputPopup.Cal_Data_Currents_Write();
                }
                this.selectedBoard = board;
                this.GUI_Refresh_Selected_Board();
            }
            if (cell != this.selectedCell)
            {
                this.selectedCell = cell;
                // selectedIC is recomputed only when the cell changes, keeping it in step with
                // selectedCell.
                this.selectedIC = this.Get_IC_From_Cell_Number(this.selectedCell);
            }
            if (e.Button == MouseButtons.Right && Operators.CompareString(Conversions.ToString(e.Node.Tag), "Board", false) == 0)
            {
                // Items 0 to 8 of the context menu are relabelled for 4 to 12 cells: index 3 sets
                // item 0 to "4Cell Configuration", and index 11 sets item 8.
                for (int index = 3; index <= 11; index++)
                {
                    this.Cell_Present_Context_Menu_Strip.Items[index + 1 - 4].Text = (index + 1).ToString() + "Cell Configuration";
                }
                this.Cell_Present_Context_Menu_Strip.Show(this.TreeView1, 105, e.Location.Y - 17);
            }
            // Grid rows run in reverse cell order (row 11 - cell) and columns are boards. A cell
            // is selected when it is on the selected board and is either the selected cell or part
            // of a whole-board selection (selectedCell 12).
            for (int board_idx = 0; board_idx < this.numBoards; board_idx++)
            {
                for (int cell_idx = 0; cell_idx <= 11; cell_idx++)
                {
                    if (this.selectedBoard == board_idx && (cell_idx == this.selectedCell | this.selectedCell == 12))
                        this.CellGrid.Rows[11 - cell_idx].Cells[board_idx].Selected = true;
                    else
                        this.CellGrid.Rows[11 - cell_idx].Cells[board_idx].Selected = false;
                }
            }
        }
    }
}
