using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TellaLix.DemoBoards.DC2100A
{
    partial class D33001  : global::System.Windows.Forms.Form
    {
        private void Cell_Present_MouseClick(object sender, System.EventArgs e)
        {
            bool[] currentSelection;
            int index;
            uint shiftNum;

            var myItem = (ToolStripItem)sender;
            index = Get_Cell_Number_From_String(myItem.Name);
            currentSelection = new bool[12];
            bool[] enable_s = new bool[2];

            switch (index + 1)
            {
                case 4:
                    {
                        var argcurrentSelection = new bool[] {
    false,
    false,
    true,
    true,
    true,
    true,
    false,
    false,
    false,
    false,
    false,
    false
};
                        currentSelection = argcurrentSelection;
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 5:
                    {
                        var argcurrentSelection1 = new bool[] {
    false,
    true,
    true,
    true,
    true,
    true,
    false,
    false,
    false,
    false,
    false,
    false
};
                        currentSelection = argcurrentSelection1;
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 6:
                    {
                        var argcurrentSelection2 = new bool[] {
    true,
    true,
    true,
    true,
    true,
    true,
    false,
    false,
    false,
    false,
    false,
    false
};
                        currentSelection = argcurrentSelection2;
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 7:
                    {
                        var argcurrentSelection3 = new bool[] {
    false,
    false,
    false,
    true,
    true,
    true,
    false,
    false,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection3;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 8:
                    {
                        var argcurrentSelection4 = new bool[] {
    false,
    false,
    true,
    true,
    true,
    true,
    false,
    false,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection4;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 9:
                    {
                        var argcurrentSelection5 = new bool[] {
    false,
    false,
    true,
    true,
    true,
    true,
    false,
    true,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection5;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 10:
                    {
                        var argcurrentSelection6 = new bool[] {
    false,
    true,
    true,
    true,
    true,
    true,
    false,
    true,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection6;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 11:
                    {
                        var argcurrentSelection7 = new bool[] {
    false,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection7;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 12:
                    {
                        var argcurrentSelection8 = new bool[] {
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection8;
                        enable_s = new bool[] { true, true };
                        break;
                    }

                default:
                    {
                        var argcurrentSelection9 = new bool[] {
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true,
    true
};
                        currentSelection = argcurrentSelection9;
                        enable_s = new bool[] { true, true };
                        break;
                    }
            }

            var loopTo = 11;
            for (int k = 0; k <= loopTo; k++)
                cellPresent[selectedBoard, k] = currentSelection[k];
            var loopTo1 = 1;
            for (int k = 0; k <= loopTo1; k++)
                LTC3300s[selectedBoard, k].Enabled = enable_s[k];

            Board_Summary_Data[selectedBoard].Num_Cells = index + 1;

            fullCommand = "nW";
            shiftNum = 0U;

            fullCommand += selectedBoard.ToString("X2");

            for (int k = 11; k >= 0; k += -1)
            {
                shiftNum <<= 1;
                if (cellPresent[selectedBoard, k])
                    shiftNum += 1u;
            }

            fullCommand += shiftNum.ToString("X4");

            txtBulkDataWrite.Text = fullCommand;
            writeReadManager();

            manageNodes();
            manageCellGridColors();
            manageBatteryImages();
            Enable_BalancingControlsAndIndicators();
        }

        private void manageNodes()
        {
            int j, i;

            var loopTo = numBoards - 1;
            for (j = 0; j <= loopTo; j++)
            {
                var loopTo1 = 11;
                for (i = 0; i <= loopTo1; i++)
                {
                    if (cellPresent[j, i])
                    {
                        TreeView1.Nodes[j].Nodes[11 - i].ImageIndex = 1;
                        TreeView1.Nodes[j].Nodes[11 - i].SelectedImageIndex = 3;
                    }
                    else
                    {
                        TreeView1.Nodes[j].Nodes[11 - i].ImageIndex = 2;
                        TreeView1.Nodes[j].Nodes[11 - i].SelectedImageIndex = 4;
                    }
                }
            }
        }

        private bool popup_board_changed_message(string datatype)
        {
            string message;

            message = "The ";
            message += datatype + " were changed but not written to this board.\r\n";
            message += "\r\n\r\nDo you want to write them now?";
            if (Interaction.MsgBox(message, MsgBoxStyle.YesNo) == MsgBoxResult.Yes)
                return true;
            else
            {
                return false;
            }
        }

        private void GUI_Refresh_Selected_Board()
        {
            txtBulkDataWrite.Text = "";
            Board_Selected_Number_Label.Text = (selectedBoard + 1).ToString();
            My.MyProject.Forms.DataInputPopup.Board_Selected_Number_Label.Text   = Board_Selected_Number_Label.Text;
            My.MyProject.Forms.GraphData.Board_Selected_Number_Label.Text        = Board_Selected_Number_Label.Text;
            GUI_Refresh_Board_ID_Data();
            GUI_Refresh_Calibration_Data();

            var loopTo = 11;
            for (int i = 0; i <= loopTo; i++)
                Voltage_TextBoxes[i].Text = "";
            if (!autoReadBox.Checked)
            {
                Voltage_Update_Flag = true;

                txtBulkDataWrite.Text += "v";
            }

            var loopTo1 = 11;
            for (int i = 0; i <= loopTo1; i++)
                Temperature_TextBoxes[i].Text = "";
            if (!autoReadBox.Checked)
            {
                Temperature_Update_Flag = true;

                txtBulkDataWrite.Text += "t";
                // Only read the TIT registers with the thermal test sensor program

                if (Temperature_ADC_Test_IC1_Checkbox.Checked || Temperature_ADC_Test_IC2_Checkbox.Checked)
                {
                    // add the TIT reads to the command string
                    txtBulkDataWrite.Text += "l";
                }
            }

            var loopTo2 = 1;
            for (int i = 0; i <= loopTo2; i++)
                LTC3300s[selectedBoard, i].Init(false, Balance_Control_Timed_CheckBox.Checked);

            txtBulkDataWrite.Text += LTC3300_Raw_Read(LTC3300.Command.Read_Balance) + LTC3300_Raw_Read(LTC3300.Command.Read_Status);

            if (Balance_Control_Timed_CheckBox.Checked)
            {
                txtBulkDataWrite.Text += "mR" + selectedBoard.ToString("X2");
            }

            var loopTo3 = 1;
            for (int i = 0; i <= loopTo3; i++)
                LTC3300s[selectedBoard, i].Update_Write_Command_GUI();

            Passive_Balancer_Test_IC1_Checkbox.Checked = false;
            Passive_Balancer_Test_IC2_Checkbox.Checked = false;

            txtBulkDataWrite.Text += "MR" + selectedBoard.ToString("X2");
            txtBulkDataWrite.Text += "V" + selectedBoard.ToString("X2");
            writeReadManager();

            manageBatteryImages();
            Enable_BalancingControlsAndIndicators();
            manageCellGridColors();
            My.MyProject.Forms.GraphData.Update_GUI_CheckBoxes();
        }

        private void addGridColumn()
        {
            CellGrid.Columns.Add("BD" + Conversions.ToString(numBoards), "         Board " + Conversions.ToString(numBoards));
            CellGrid.Columns[numBoards - 1].SortMode = DataGridViewColumnSortMode.NotSortable;

            if (numBoards == 1)
            {
                CellGrid.Rows.Add(12);

                for (int i = 0, loopTo = 11; i <= loopTo; i++)
                    CellGrid.Rows[i].HeaderCell.Value = "   Cell " + Conversions.ToString(12 - i);
            }
        }

        private void manageCellGridColors()
        {
            int j, i;

            var loopTo = numBoards - 1;
            for (j = 0; j <= loopTo; j++)
            {
                var loopTo1 = 11;
                for (i = 0; i <= loopTo1; i++)
                {
                    if (cellPresent[j, i])
                        CellGrid.Rows[11 - i].Cells[j].Style.BackColor = Color.White;
                    else
                    {
                        CellGrid.Rows[11 - i].Cells[j].Style.BackColor = Color.LightGray;
                    }
                }
            }
        }

        // if the vMax textbox has been changed, this updates vMax when the textbox loses focus
        private void vMaxBox_Enter(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                vMaxBox_LostFocus(sender, e);
                NoteLabel.Focus();
            }
        }

        public void vMaxBox_LostFocus(object sender, EventArgs e)
        {
            Exception Err;

            if ((vMaxBox.Text ?? "") != (""))
            {
                try
                {
                    vMax = Conversions.ToSingle(vMaxBox.Text);
                    if (vMax > 6.5534997f)
                        vMax = 6.5534997f;
                    else if (vMax < 0f)
                        vMax = 0f;

                    vMaxBox.Text = vMax.ToString("0.000");
                    fullCommand = "L";
                    fullCommand += Convert.ToInt32(vMax / VOLTAGE_RESOLUTION).ToString("X4");
                    fullCommand += Convert.ToInt32(vMin / VOLTAGE_RESOLUTION).ToString("X4");
                    txtBulkDataWrite.Text = fullCommand;
                    writeReadManager();
                }
                catch (Exception ex)
                {
                    Err = ex;
                    Handle_Exception(Err);
                    vMaxBox.Text = vMax.ToString("0.000");
                }
            }
            else
            {
                vMax = 0f;
                vMaxBox.Text = "0.000";
            }
        }

        // if the vMin textbox has been changed, this updates vMin when the textbox loses focus
        private void vMinBox_Enter(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                vMinBox_LostFocus(sender, e);
                NoteLabel.Focus();
            }
        }

        public void vMinBox_LostFocus(object sender, EventArgs e)
        {
            Exception Err;

            if ((vMinBox.Text ?? "") != (""))
            {
                try
                {
                    vMin = Conversions.ToSingle(vMinBox.Text);
                    if (vMin > 6.5534997f)
                        vMin = 6.5534997f;
                    else if (vMin < 0f)
                        vMin = 0f;
                    vMinBox.Text = vMin.ToString("0.000");
                    fullCommand = "L";
                    fullCommand += Convert.ToInt32(vMax / VOLTAGE_RESOLUTION).ToString("X4");
                    fullCommand += Convert.ToInt32(vMin / VOLTAGE_RESOLUTION).ToString("X4");
                    txtBulkDataWrite.Text = fullCommand;
                    writeReadManager();
                }
                catch (Exception ex)
                {
                    Err = ex;
                    Handle_Exception(Err);
                    vMinBox.Text = vMin.ToString("0.000");
                }
            }
            else
            {
                vMin = 0f;
                vMinBox.Text = "0.000";
            }
        }

        private void checkDirectory()
        {
            FolderBrowserDialog folderBrowserDialog1;

            if (My.MyProject.Computer.FileSystem.FileExists(filePath + "ConfigData.txt"))
            {
            }

            else if (My.MyProject.Computer.FileSystem.FileExists(@"C:\Program Files (x86)\LTC\LTC3300 GUI\ConfigData.txt"))
                filePath = @"C:\Program Files (x86)\LTC\LTC3300 GUI\";
            else
            {
                var argmsg = "Data files could not be found, please locate the installation folder.";
                My.MyProject.Forms.SaveLogPopup.sendErrMsg(argmsg);
                folderBrowserDialog1 = new FolderBrowserDialog();
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                    filePath = folderBrowserDialog1.SelectedPath + @"\";
            }
        }

        private void Config_Demo_Button_Click(object sender, EventArgs e)
        {
            Balance_Control_Timed_CheckBox.Checked = true;
            Cell_Balancer.Balance_Action action = default(Cell_Balancer.Balance_Action);

            for (int i = 0; i <= 11; i++)
            {
                cellPresent[selectedBoard, i] = true;
                if ((int)action % 2 == 1)
                    action = Cell_Balancer.Balance_Action.Charge;
                else
                {
                    action = Cell_Balancer.Balance_Action.Discharge;
                }
                Cell_Balancers[selectedBoard, i].Set_Write_Action(action);
            }

            vMaxBox.Text = "4.50";
            vMinBox.Text = "2.50";
            vMaxBox_LostFocus(sender, e);
            vMinBox_LostFocus(sender, e);
            manageNodes();
        }

        private void Config_Save_Button_Click(object sender, EventArgs e)
        {
            int start_location;
            string config;
            string values;

            start_location = (int)Math.Round((Config_Save_NumericUpDown.Value - 1) * 100);

            values = "";

            for (int i = 0; i <= 11; i++)
            {
                if (cellPresent[selectedBoard, i])
                    values += "1";
                else
                    values += "0";
            }

            // add limits
            values += (vMax * 100f).ToString("000");
            values += (vMin * 100f).ToString("000");

            // add Timed Balancing
            if (Balance_Control_Timed_CheckBox.Checked)
                values += "1";
            else
                values += "0";

            if (CheckBox2.Checked)
                values += "1";
            else
                values += "0";

            config = My.MyProject.Computer.FileSystem.ReadAllText(filePath + "ConfigData.txt");
            config.Remove(start_location, 94);
            values = config.Insert(start_location, values);

            My.MyProject.Computer.FileSystem.DeleteFile(filePath + "ConfigData.txt");
            My.MyProject.Computer.FileSystem.WriteAllText(filePath + "ConfigData.txt", values, true);
        }

        private void Config_Load_Button_Click(object sender, EventArgs e)
        {
            int start_location;
            string config;
            start_location = (int)Math.Round((Config_Load_NumericUpDown.Value - 1) * 100);
            config = My.MyProject.Computer.FileSystem.ReadAllText(filePath + "ConfigData.txt");

            for (int i = 0; i <= 11; i++)
            {
                cellPresent[selectedBoard, i] = false;
                if (config.Substring(i + start_location, 1) == "1")
                    cellPresent[selectedBoard, i] = true;
            }

            vMax = Conversions.ToSingle(config.Substring(84 + start_location, 3)) / 100f;
            vMin = Conversions.ToSingle(config.Substring(87 + start_location, 3)) / 100f;

            vMaxBox.Text = vMax.ToString("0.000");
            vMinBox.Text = vMin.ToString("0.000");
            vMaxBox_LostFocus(sender, e);
            vMinBox_LostFocus(sender, e);

            if (config.Substring(90 + start_location, 1) == "1")
                Balance_Control_Timed_CheckBox.Checked = true;
            else
            {
                Balance_Control_Timed_CheckBox.Checked = false;
            }

            if (config.Substring(91 + start_location, 1) == "1")
                CheckBox2.Checked = true;
            else
            {
                CheckBox2.Checked = false;
            }

            manageNodes();
            manageCellGridColors();
            manageBatteryImages();
            Enable_BalancingControlsAndIndicators();
        }

        // This function handles the cap board pop up window, and calls the function to start it updating
        private void CapBoardBtn_Click(object sender, EventArgs e)
        {
            if (Board_ID_Data[0].Cap_Demo)
            {
                if (!My.MyProject.Forms.CapBoardPopup.Opened)
                {
                    My.MyProject.Forms.CapBoardPopup.RectangleShape1.Location = new Point(0, 0);
                    My.MyProject.Forms.CapBoardPopup.RectangleShape13.Location = new Point(0, 0);
                    My.MyProject.Forms.CapBoardPopup.Location = new Point(Location.X + 300, Location.Y + 50);
                    CapBoardPopupPresent = true;

                    My.MyProject.Forms.CapBoardPopup.ScrollBar.Hide();
                    My.MyProject.Forms.CapBoardPopup.ChgBox.Checked = capBoardChg;
                    My.MyProject.Forms.CapBoardPopup.DchgBox.Checked = capBoardDchg;

                    My.MyProject.Forms.CapBoardPopup.Show();
                }
                else
                {
                    My.MyProject.Forms.CapBoardPopup.WindowState = FormWindowState.Normal;
                    My.MyProject.Forms.CapBoardPopup.TopMost = true;
                    My.MyProject.Forms.CapBoardPopup.TopMost = false;
                }
            }
            else
            {
                if (!My.MyProject.Forms.GraphData.Opened)
                {
                    My.MyProject.Forms.GraphData.RectangleShape1.Location = new Point(0, 0);
                    My.MyProject.Forms.GraphData.Location = new Point(Location.X + 300, Location.Y + 50);

                    My.MyProject.Forms.GraphData.ScrollBar.Hide();

                    My.MyProject.Forms.GraphData.Show();

                    My.MyProject.Forms.GraphData.Board_Count_Label.Text = Board_Count_Label.Text;
                    My.MyProject.Forms.GraphData.Board_Selected_Number_Label.Text = Board_Selected_Number_Label.Text;
                }
                else
                {
                    My.MyProject.Forms.GraphData.WindowState = FormWindowState.Normal;
                    My.MyProject.Forms.GraphData.TopMost = true;
                    My.MyProject.Forms.GraphData.TopMost = false;
                }
            }
        }

        // This function determines setp-1 of Voltage Matching, and starts it, if it is clicked
        private bool manageVMatching()
        {
            if (My.MyProject.Forms.CapBoardPopup.VMBox.Checked)
            {
                isVMatching = true;

                vMatchTimer.Interval = MS_PER_SEC;
                vMatchTimer.Enabled = true;
                vMatchTimer.Start();

                return true;
            }
            else
            {
                isVMatching = false;

                vMatchTimer.Stop();
                vMatchTimer.Enabled = false;
                return false;
            }
        }

        private void vMatchTimer_Tick(object sender, EventArgs e)
        {
            float[] stackVs;
            int i, j;

            if (My.MyProject.Forms.CapBoardPopup.VMBox.Checked)
            {
                if (vMatchCounter < 5)
                {
                    stackVs = vReadoutToDecimal(lastVoltagesRead);

                    for (i = 0; i <= 11; i++)
                    {
                        if (Math.Abs((stackVs[i] - Board_Summary_Data[selectedBoard].Volt_Sum / 12d) * 1000d) > vMatch)
                        {
                            txtBulkDataWrite.Text = "j";
                            writeReadManager();

                            vMatchCounter = 0;

                            for (j = 0; j <= 4; j++)
                                recentStackV[j] = 0f;

                            waitingToVM = true;

                            vMatchTimer.Stop();
                            vMatchTimer.Enabled = false;
                            return;
                        }
                    }

                    recentStackV[vMatchCounter] = Board_Summary_Data[selectedBoard].Volt_Sum;
                    vMatchCounter += 1;
                    NoteLabel.Text = Conversions.ToString(vMatchCounter) + "    ";
                    for (j = 0; j <= 4; j++)
                        NoteLabel.Text += recentStackV[j].ToString("00.0000") + ", ";

                    if (vMatchCounter > 1)
                    {
                        for (j = 0; j <= vMatchCounter - 1; j++)
                        {
                            for (i = 0; i <= vMatchCounter - 1; i++)
                            {
                                if (Math.Abs(recentStackV[j] - recentStackV[i]) > 0.1d)
                                {
                                    vMatchCounter = 0;
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    vMatchTimer.Stop();
                    vMatchTimer.Enabled = false;
                    stopBalancing(true, true);

                    vMatchCounter = 0;
                }
            }
            else
            {
                vMatchTimer.Stop();
                vMatchTimer.Enabled = false;
                stopBalancing(true, true);
                vMatchCounter = 0;
            }
        }

        private void ErrLogBtn_Click(object sender, EventArgs e)
        {
            if (!My.MyProject.Forms.ErrLogPopup.Visible)
                My.MyProject.Forms.ErrLogPopup.Show(); 
            else
            {
                My.MyProject.Forms.ErrLogPopup.Select();
            }
        }

        private void LongLogBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Data_Log_CheckBox.Checked)
            {
                Data_Log_Interval_Label.ForeColor = Color.Black;
                Data_Log_Mem_Usage_Label.ForeColor = Color.Black;
                Data_Log_Interval_TextBox.Enabled = true;
                Data_Log_Interval_TextBox.BackColor = Color.White;
                Data_Log_Interval_ComboBox.Enabled = true;
                Data_Log_Interval_ComboBox.BackColor = Color.White;
                Data_Log_Length_TextBox.Enabled = true;
                Data_Log_Length_TextBox.BackColor = Color.White;
                Data_Log_Length_ComboBox.Enabled = true;
                Data_Log_Length_ComboBox.BackColor = Color.White;
                Data_Log_Interval_TextBox.Text = 1.ToString();
                Data_Log_Length_TextBox.Text = 30.ToString();
                Data_Log_Interval_ComboBox.SelectedIndex = 0;
                Data_Log_Length_ComboBox.SelectedIndex = 0;
                Data_Log_Start_Button.Enabled = true;
            }
            else
            {
                Data_Log_Interval_Label.ForeColor = Color.DimGray;
                Data_Log_Mem_Usage_Label.ForeColor = Color.DimGray;
                Data_Log_Interval_TextBox.Enabled = false;
                Data_Log_Interval_TextBox.BackColor = Color.DarkGray;
                Data_Log_Interval_ComboBox.Enabled = false;
                Data_Log_Interval_ComboBox.BackColor = Color.DarkGray;
                Data_Log_Length_TextBox.Enabled = false;
                Data_Log_Length_TextBox.BackColor = Color.DarkGray;
                Data_Log_Length_ComboBox.Enabled = false;
                Data_Log_Length_ComboBox.BackColor = Color.DarkGray;
                Data_Log_Start_Button.Enabled = false;
            }
        }
    }
}
