/*
 * Connects the D33001 form to a WinUSB demo board. It tracks device arrival and removal, keeps a
 * catalog of attached boards mirrored in ComboBox1, and resets all board, cell and balancer state
 * through System_Init whenever the active device arrives, returns, leaves or is switched.
 * AutoReadDataTimer writes short commands on a fixed schedule through writeReadManager and starts
 * a background read of the bulk IN pipe on each tick. That read text goes to USB_Parser, which
 * buffers it across reads and splits it into responses by their leading character. A second worker
 * serves the manual Bulk Read button and only displays what it reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using TellaLix.DemoBoards.DC2100A.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using WinUSBAccess.WinUSBAccess;
using TellaLix.Common.Communication;

namespace TellaLix.DemoBoards.DC2100A
{
	internal partial class D33001 : Form
	{
		/// <summary>
		/// Adds two warning lines to lstResults when WinUsbDevice reports an OS older than Windows
		/// XP, without stopping start-up. Errors are logged through Handle_Exception and then
		/// rethrown.
		/// </summary>
		private void InitializeDisplay()
		{
			try
			{
				if (!WinUsbDevice.IsWindowsXpOrLater())
				{
					lstResults.Items.Add("The operating system is not Windows XP or later.");
					lstResults.Items.Add("The WinUSB driver requires Windows XP or later.");
				}
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// WParam selects arrival or completed removal, and LTCDevices.IdentifyDeviceChanged(m)
		/// yields the device path that is compared with CurrentDevice. Each branch keeps index i of
		/// ComboBox1.Items describing LTCDevices.AllDevices[i] by adding or removing both at the
		/// same position. Other WParam values only scroll the log.
		/// </summary>
		internal void OnDeviceChange(Message m)
		{
			int currentCatalogPosition;
			try
			{
				if (m.WParam.ToInt32() == WinUsbDevice.DBT_DEVICEARRIVAL)
				{
					// An empty catalog means no device is current yet, so the arriving one becomes
					// CurrentDevice at catalog position 0.
					if (LTCDevices.AllDevices.Count == 0)
					{
						LTCDevices.DevInfofromPathname(LTCDevices.IdentifyDeviceChanged(m), ref CurrentDevice);
						LTCDevices.AddtoCatalog(CurrentDevice, 0);
						ComboBox1.Items.Add((LTCDevices.AllDevices[0].DeviceName + ", PID = " + LTCDevices.AllDevices[0].PID + ", S/N = " + LTCDevices.AllDevices[0].SerialNo));
						lstResults.Items.Add("A device has arrived.");
						// Setting SelectedIndex raises SelectedIndexChanged when the index
						// changes, so ComboBox1_SelectedIndexChanged starts the device and fills
						// the info boxes before System_Init runs.
						ComboBox1.SelectedIndex = 0;
						NoteLabel.Text = "A device has arrived.";
						System_Init(true);
					}
					else
					{
						// Same path as the current device means the board detached earlier has
						// returned, so it is restarted and the RemovalTimer started on detach is
						// stopped.
						if (LTCDevices.DevicepathnameCompare(CurrentDevice, LTCDevices.IdentifyDeviceChanged(m)))
						{
							lstResults.Items.Add("Current device reattached.");
							WinUsbDevice.StartDevice(ref CurrentDevice);
							RemovalTimer.Stop();
							NoteLabel.Text = "Current device reattached.";
							System_Init(true);
						}
						else
						{
							// A different board is appended to the catalog and the combo box but
							// does not replace CurrentDevice; it becomes current only when picked
							// in ComboBox1.
							WinUsbDevice.devInfo newDevInfo = new WinUsbDevice.devInfo(0);
							lstResults.Items.Add("New device added to device catalog.");
							LTCDevices.DevInfofromPathname(LTCDevices.IdentifyDeviceChanged(m), ref newDevInfo);
							LTCDevices.AllDevices.Add(newDevInfo);
							currentCatalogPosition = LTCDevices.AllDevices.IndexOf(newDevInfo);
							ComboBox1.Items.Add((LTCDevices.AllDevices[currentCatalogPosition].DeviceName + ", PID = " + LTCDevices.AllDevices[currentCatalogPosition].PID + ", S/N = " + LTCDevices.AllDevices[currentCatalogPosition].SerialNo));
						}
					}
				}
				else
				{
					if (m.WParam.ToInt32() == WinUsbDevice.DBT_DEVICEREMOVECOMPLETE)
					{
						if (LTCDevices.DevicepathnameCompare(CurrentDevice, LTCDevices.IdentifyDeviceChanged(m)))
						{
							// The current device stays in the catalog; RemovalTimer starts with
							// RemovalTimeout and System_Init(false) puts the GUI into its detached
							// state.
							lstResults.Items.Add("Current device detached.");
							RemovalTimer.Interval = RemovalTimeout;
							RemovalTimer.Start();
							NoteLabel.Text = "Current device detached.";
							System_Init(false);
						}
						else
						{
							// Another board left: its catalog entry and combo item are removed at
							// the same index, then the selection is set back to CurrentDevice's
							// index, which shifts down by one when an earlier entry was removed.
							currentCatalogPosition = LTCDevices.IndexOfPathName(LTCDevices.IdentifyDeviceChanged(m));
							LTCDevices.DeletefromCatalog(currentCatalogPosition);
							ComboBox1.Items.RemoveAt(currentCatalogPosition);
							ComboBox1.SelectedIndex = LTCDevices.IndexOfDevinfo(CurrentDevice);
							lstResults.Items.Add("Device removed from catalog.");
						}
					}
				}
				// Runs after either message type, and also trims the log.
				ScrollToBottomOfListBox();
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Requests one read of USB_MAX_PACKET_SIZE bytes; the bool from ReadDataViaBulkTransfer is
		/// ignored, so a click while a read is running does nothing.
		/// </summary>
		private void BulkReadButton_Click(object sender, EventArgs e)
		{
			try
			{
				ReadDataViaBulkTransfer(USB_MAX_PACKET_SIZE);
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Sends at once through SendViaBulkTransfers, without the canSend gate that
		/// writeReadManager applies.
		/// </summary>
		private void BulkWriteButton_Click(object eventSender, EventArgs eventArgs)
		{
			try
			{
				SendViaBulkTransfers();
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Starts BulkReadWorker with the byte count as its argument and returns true, or returns
		/// false without queuing anything when a read is already running.
		/// </summary>
		private bool ReadDataViaBulkTransfer(int bytestoread)
		{
			if (!BulkReadWorker.IsBusy)
			{
				BulkReadWorker.RunWorkerAsync(bytestoread);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs on a worker thread: reads up to the requested count from the bulk IN pipe and hands
		/// the return code and decoded text back through e.Result as a ReadData.
		/// </summary>
		private void BulkReadWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Buff_Size carries the buffer's length, the requested byte count, as uint for ReadPipe.
			byte[] dataRead = new byte[int.Parse(e.Argument.ToString())];
			uint Buff_Size = Conversions.ToUInteger(e.Argument);
			ReadData result = new ReadData();
			try
			{
				uint NumberOfBytesRead = 0;
				int returnCode = WinUsbDevice.ReadPipe(ref CurrentDevice, CurrentDevice.bulkInPipe, Buff_Size, ref dataRead, ref NumberOfBytesRead);
				result.ReturnCode = returnCode;
				// Unlike AutoBulkReadWorker_DoWork, trailing NUL characters are not trimmed from
				// this text.
				result.Data = Encoding.UTF8.GetString(dataRead);
				e.Result = result;
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Maps the read code to a log message: 0 means no data, a positive code means success and
		/// shows the text, -1 an invalid device, and any other negative value an invalid pipe or
		/// direction.
		/// </summary>
		private void BulkReadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				ReadData newData = (ReadData)e.Result;
				if (newData.ReturnCode == 0)
				{
					TxtBulkDataRead.Text = "";
					lstResults.Items.Add("No data available in pipe");
				}
				else
				{
					if (newData.ReturnCode > 0)
					{
						TxtBulkDataRead.Text = newData.Data;
						lstResults.Items.Add("Data successfully read from Bulk IN pipe");
					}
					else
					{
						if (newData.ReturnCode == -1)
							lstResults.Items.Add("Invalid Device");
						else
						{
							lstResults.Items.Add("Invalid Pipe or Pipe Direction");
						}
					}
				}
				ScrollToBottomOfListBox();
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				// Reading e.Result throws when DoWork failed; this catch does not rethrow and
				// leaves "!" in NoteLabel instead.
				NoteLabel.Text = "!";
			}
		}

		/// <summary>
		/// Selecting the last entry scrolls the list to it.
		/// </summary>
		private void ScrollToBottomOfListBox()
		{
			int i;
			try
			{
				lstResults.SelectedIndex = lstResults.Items.Count - 1;
				// Once the count passes MS_PER_SEC, entries are removed starting at index 1 while
				// i runs up to AUTO_READ_COUNTER_PERIOD, so the first entry is kept.
				if (lstResults.Items.Count > MS_PER_SEC)
				{
					i = 1;
					do
					{
						lstResults.Items.RemoveAt(i);
						i++;
					}
					while (i <= AUTO_READ_COUNTER_PERIOD);
				}
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// -1 arrives when the selection is cleared, and AllDevices cannot be indexed with it.
		/// </summary>
		private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ComboBox1.SelectedIndex < 0)
				return;
			// Choosing another board starts over with it, as an arrival does.
			bool otherBoard = ComboBox1.SelectedIndex != LTCDevices.IndexOfDevinfo(CurrentDevice);
			// otherBoard was computed before CurrentDevice is replaced; reselecting the current
			// board restarts it and refreshes the boxes without resetting state.
			CurrentDevice = LTCDevices.AllDevices[ComboBox1.SelectedIndex];
			WinUsbDevice.StartDevice(ref CurrentDevice);
			UpdateDeviceDataBoxes();
			if (otherBoard)
				System_Init(true);
		}

		/// <summary>
		/// Fills the device-information controls from CurrentDevice; a pipe id of 0 means that pipe
		/// is absent, and its controls are cleared or disabled.
		/// </summary>
		private void UpdateDeviceDataBoxes()
		{
			if (CurrentDevice.bulkInPipe == 0)
			{
				BulkInCheckBox.Checked = false;
				BulkInSizeTextBox.Visible = false;
				BulkInSizeTextBox.Text = "";
				TxtBulkDataRead.Enabled = false;
				BulkReadButton.Enabled = false;
			}
			else
			{
				BulkInCheckBox.Checked = true;
				BulkInSizeTextBox.Visible = false;
				BulkInSizeTextBox.Text = CurrentDevice.bulkInPipeSize.ToString();
				TxtBulkDataRead.Enabled = true;
				BulkReadButton.Enabled = true;
			}
			if (CurrentDevice.bulkOutPipe == 0)
			{
				BulkOutCheckBox.Checked = false;
				BulkOutSizeTextBox.Visible = false;
				BulkOutSizeTextBox.Text = "";
			}
			else
			{
				BulkOutCheckBox.Checked = true;
				BulkOutSizeTextBox.Text = CurrentDevice.bulkInPipeSize.ToString();
				txtBulkDataWrite.Enabled = true;
			}
			txtBulkDataWrite.Text = "";
			// CompareString with false compares case-sensitively, so the provider box is hidden
			// only for that exact placeholder text.
			if (Operators.CompareString(CurrentDevice.DeviceProvider, "Unable to read Device Provider string", false) != 0)
			{
				DeviceProviderTextBox.Text = CurrentDevice.DeviceProvider;
				DeviceProviderTextBox.Visible = true;
			}
			else
			{
				DeviceProviderTextBox.Text = "";
				DeviceProviderTextBox.Visible = false;
			}
			if (CurrentDevice.bcdUSB != 0)
			{
				// bcdUSB is printed in hex with a dot after the first digit: 0x200 gives "200" and
				// shows as 2.00, 0x110 shows as 1.10.
				USBRevTextBox.Text = (Convert.ToString(CurrentDevice.bcdUSB, 16).Substring(0, 1) + "." + Convert.ToString(CurrentDevice.bcdUSB, 16).Substring(1, 2));
				USBRevTextBox.Visible = true;
				DeviceSpeedTextBox.Text = DisplayDeviceSpeed();
				DeviceSpeedTextBox.Visible = true;
			}
			else
			{
				USBRevTextBox.Text = "";
				USBRevTextBox.Visible = false;
				DeviceSpeedTextBox.Text = "\"";
				DeviceSpeedTextBox.Visible = false;
			}
			if (CurrentDevice.bcdDevice != 0)
			{
				// bcdDevice in hex is split by digit count: below 4096 (0x1000) one digit goes
				// before the dot, as 0x110 to 1.10; from 4096 up two do, as 0x1234 to 12.34.
				// Values below CURRENT_SCALE_FACTOR get "0." before all their digits.
				if (CurrentDevice.bcdDevice < CURRENT_SCALE_FACTOR)
					DeviceRevTextBox.Text = "0." + Convert.ToString(CurrentDevice.bcdDevice, 16);
				else
				{
					if (CurrentDevice.bcdDevice < 4096)
						DeviceRevTextBox.Text = Convert.ToString(CurrentDevice.bcdDevice, 16).Substring(0, 1) + "." + Convert.ToString(CurrentDevice.bcdDevice, 16).Substring(1, 2);
					else
					{
						DeviceRevTextBox.Text = Convert.ToString(CurrentDevice.bcdDevice, 16).Substring(0, 2) + "." + Convert.ToString(CurrentDevice.bcdDevice, 16).Substring(2, 2);
					}
				}
				DeviceRevTextBox.Visible = true;
			}
			else
			{
				DeviceRevTextBox.Text = "";
				DeviceRevTextBox.Visible = false;
			}
		}

		/// <summary>
		/// Keeps the tab control two pixels taller than the splitter distance and the grid 33
		/// pixels shorter than the tab; at 540 the tab is 542, the grid 509 and RectangleShape13
		/// 130 high. The button reads "Advanced" from 540 up.
		/// </summary>
		private void SplitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			TabControl1.Height = SplitContainer1.SplitterDistance + 2;
			CellGrid.Height = TabControl1.Height - 33;
			if (SplitContainer1.SplitterDistance >= 540)
				Advanced_Button.Text = "Advanced";
			else
				Advanced_Button.Text = "Default";
			RectangleShape13.Height = 670 - SplitContainer1.SplitterDistance;
		}

		/// <summary>
		/// Toggles the splitter between 317 and 540, matching the 540 threshold that SplitterMoved
		/// uses for the button text.
		/// </summary>
		private void divideButton_Click(object sender, EventArgs e)
		{
			if (SplitContainer1.SplitterDistance >= 540)
				SplitContainer1.SplitterDistance = 317;
			else
				SplitContainer1.SplitterDistance = 540;
		}

		/// <summary>
		/// Counts noteLabelTime down by one per tick; when it drops below 1 the timer stops and
		/// NoteLabel is cleared.
		/// </summary>
		private void noteLabelTimer_Tick(object sender, EventArgs e)
		{
			noteLabelTime--;
			if (noteLabelTime < 1)
			{
				noteLabelTimer.Stop();
				noteLabelTimer.Enabled = false;
				NoteLabel.Text = "";
			}
		}

		/// <summary>
		/// Manual writes are possible only while CheckBox2 is checked: it enables BulkWriteButton
		/// and makes the write box editable.
		/// </summary>
		private void CheckBox2_CheckedChanged(object sender, EventArgs e)
		{
			if (CheckBox2.Checked)
			{
				BulkWriteButton.Enabled = true;
				txtBulkDataWrite.ReadOnly = false;
			}
			else
			{
				BulkWriteButton.Enabled = false;
				txtBulkDataWrite.ReadOnly = true;
			}
		}

		/// <summary>
		/// Returns every per-board, per-cell and balancer value to its default for board slots 0–9
		/// and cells 0–11, empties the parser and command buffers, and enables or disables controls
		/// by attached. It is called with true on arrival, reattach or a switch of board, and with
		/// false when the current device detaches.
		/// </summary>
		private void System_Init(bool attached)
		{
			boards_powered = false;
			numBoards = 0;
			selectedBoard = 0;
			// Cell 12 is selected first, and selectedIC is derived from it through
			// Get_IC_From_Cell_Number.
			selectedCell = 12;
			selectedIC = Get_IC_From_Cell_Number(selectedCell);

			for (int idx = 0; idx <= 9; idx++)
			{
				board_address_table[idx] = 0;
			}
			Board_Count_Label.Text = numBoards.ToString();
			if (!attached)
				Board_Selected_Number_Label.Text = "N/A";
			else
				Board_Selected_Number_Label.Text = (selectedBoard + 1).ToString();
			// Copies both labels into the DataInputPopup and GraphData forms so they match this
			// form.
			My.MyProject.Forms.DataInputPopup.Board_Count_Label.Text = Board_Count_Label.Text;
			My.MyProject.Forms.DataInputPopup.Board_Selected_Number_Label.Text = Board_Selected_Number_Label.Text;
			My.MyProject.Forms.GraphData.Board_Count_Label.Text = Board_Count_Label.Text;
			My.MyProject.Forms.GraphData.Board_Selected_Number_Label.Text = Board_Selected_Number_Label.Text;
			for (int idx = 0; idx <= 9; idx++)
			{
				Board_ID_Data[idx].Model = DC2100A_MODEL_NUM_DEFAULT;
				Board_ID_Data[idx].Serial_Number = DC2100A_SERIAL_NUM_DEFAULT;
				Board_ID_Data[idx].Cap_Demo = false;
				Board_ID_Data[idx].Average_Charge_Current_12Cell = 0;
				Board_ID_Data[idx].Average_Discharge_Current_12Cell = 0;
				Board_ID_Data[idx].Average_Charge_Current_6Cell = 0;
				Board_ID_Data[idx].Average_Discharge_Current_6Cell = 0;
				Board_ID_Data[idx].FW_Rev = APP_FW_STRING_DEFAULT;
			}
			SN_TextBox.Text = "N/A";
			FW_Rev_TextBox.Text = "N/A";
			Model_ComboBox.SelectedIndex = -1;
			CapDemo_ComboBox.SelectedIndex = -1;
			autoReadCounter = 0;
			// canSend true lets the next writeReadManager call send, and the parser buffers are
			// emptied so no leftover text is parsed for the new state.
			canSend = true;
			waitingCommands = new string[] { "", "", "", "", "" };
			fullCommand = "";
			USB_Parser_Buffer_In = "";
			USB_Parser_Buffer_Out = "";
			USB_Parser_Buffer_Dropped = "";
			autoReadBox.Enabled = attached;
			ButtonRV.Enabled = attached;
			Voltage_Update_Flag = false;
			for (int board_idx = 0; board_idx <= 9; board_idx++)
			{
				OV_Flags[board_idx] = 0;
				UV_Flags[board_idx] = 0;
				for (int cell_idx = 0; cell_idx <= 11; cell_idx++)
				{
					// While attached, all 12 cells of every board start marked present and
					// Num_Cells is 12; detached gives false and 0.
					cellPresent[board_idx, cell_idx] = attached;
					Voltages[board_idx, cell_idx] = 0;
				}
				if (attached)
					Board_Summary_Data[board_idx].Num_Cells = 12;
				else
				{
					Board_Summary_Data[board_idx].Num_Cells = 0;
				}
				Board_Summary_Data[board_idx].Volt_Max = 0;
				// Max starts at 0 and min at 65535, so the first reading replaces both.
				Board_Summary_Data[board_idx].Volt_Min = 65535;
				Board_Summary_Data[board_idx].Volt_Sum = 0;
				Board_Summary_Data[board_idx].Volt_Average = 0;
				voltage_timestamp[board_idx].Reset();
			}
			Stack_Summary_Data.Volt_Max = 0;
			Stack_Summary_Data.Volt_Min = 65535;
			Stack_Summary_Data.Volt_Sum = 0;
			Stack_Summary_Data.Volt_Average = 0;
			for (int idx = 0; idx <= 11; idx++)
			{
				Voltage_TextBoxes[idx].Text = "";
			}
			vMaxBox.Enabled = attached;
			vMinBox.Enabled = attached;
			if (!attached)
			{
				TreeView1.Nodes.Clear();
				CellGrid.Columns.Clear();
			}
			Temperature_Update_Flag = false;
			for (int board_idx = 0; board_idx <= 9; board_idx++)
			{
				for (int cell_idx = 0; cell_idx <= 11; cell_idx++)
				{
					Temperatures[board_idx, cell_idx] = 0;
				}
				// Temperature extremes start swapped, max at TEMPERATURE_MIN and min at
				// TEMPERATURE_MAX, so the first reading sets both.
				Board_Summary_Data[board_idx].Temp_Max = TEMPERATURE_MIN;
				Board_Summary_Data[board_idx].Temp_Min = TEMPERATURE_MAX;
				temperature_timestamp[board_idx].Reset();
			}
			Stack_Summary_Data.Temp_Max = TEMPERATURE_MIN;
			Stack_Summary_Data.Temp_Min = TEMPERATURE_MAX;
			for (int idx = 0; idx <= 11; idx++)
			{
				Temperature_TextBoxes[idx].Text = "";
			}
			for (int board_idx = 0; board_idx <= 9; board_idx++)
			{
				Passive_Balancers[board_idx] = 0;
				for (int balancer_idx = 0; balancer_idx <= 1; balancer_idx++)
					LTC3300s[board_idx, balancer_idx].Init(true, Balance_Control_Timed_CheckBox.Checked);
				for (int cell_idx = 0; cell_idx <= 11; cell_idx++)
				{
					if (attached)
						Cell_Balancers[board_idx, cell_idx].Enable(Balance_Control_Timed_CheckBox.Checked);
					else
					{
						Cell_Balancers[board_idx, cell_idx].Disable();
					}
				}
			}
			Min_Balance_Time_Value = 0;
			Min_Balance_Time_Board = 0;
			Max_Balance_Time_Value = 0;
			Max_Balance_Time_Board = 0;
			isBalancing = false;
			isTimedBalancing = false;
			LTC3300_Command_Bit2_TextBox.Text = "";
			LTC3300_Command_Bit1_TextBox.Text = "";
			LTC3300_Command_Bit0_TextBox.Text = "";
			Balance_Control_Manual_CheckBox.Enabled = attached;
			Balance_Control_Timed_CheckBox.Enabled = attached;
			// While attached, manual and timed balance buttons follow their mode checkbox;
			// detached disables them all.
			if (attached)
			{
				Balance_Control_Manual_Write_Command_Button.Enabled = Balance_Control_Manual_CheckBox.Checked;
				Balance_Control_Manual_Execute_Button.Enabled = Balance_Control_Manual_CheckBox.Checked;
				Balance_Control_Manual_Suspend_Button.Enabled = Balance_Control_Manual_CheckBox.Checked;
				Balance_Control_Manual_Read_Command_Button.Enabled = Balance_Control_Manual_CheckBox.Checked;
				Balance_Control_Manual_Read_Status_Button.Enabled = Balance_Control_Manual_CheckBox.Checked;

				Balance_Control_Timed_Write_Button.Enabled = Balance_Control_Timed_CheckBox.Checked;
				Balance_Control_Timed_StartStop_Button.Enabled = Balance_Control_Timed_CheckBox.Checked;
				Balance_Control_Timed_Reset_Button.Enabled = Balance_Control_Timed_CheckBox.Checked;
			}
			else
			{
				Balance_Control_Manual_Write_Command_Button.Enabled = false;
				Balance_Control_Manual_Execute_Button.Enabled = false;
				Balance_Control_Manual_Suspend_Button.Enabled = false;
				Balance_Control_Manual_Read_Command_Button.Enabled = false;
				Balance_Control_Manual_Read_Status_Button.Enabled = false;

				Balance_Control_Timed_Write_Button.Enabled = false;
				Balance_Control_Timed_StartStop_Button.Enabled = false;
				Balance_Control_Timed_Reset_Button.Enabled = false;
			}
			// The configuration controls are disabled whether attached or not.
			Config_Demo_Button.Enabled = false;
			Config_Save_Button.Enabled = false;
			Config_Load_Button.Enabled = false;
			Config_Save_NumericUpDown.Enabled = false;
			Config_Load_NumericUpDown.Enabled = false;
			Data_Log_CheckBox.Enabled = attached;
			CapBoardBtn.Enabled = true;
			vMatch = 50;
			vMatchCounter = 0;
			badMatches = 0;
			waitingToBal = false;
			waitingToVM = false;
			opDemoRunTimes = new float[4];
			recentStackV = new float[5];
			opDemoRunTimes[0] = 0f;
			opDemoRunTimes[1] = 0f;
			opDemoRunTimes[2] = 0f;
			opDemoRunTimes[3] = 0f;
			recentStackV[0] = 0f;
			recentStackV[1] = 0f;
			recentStackV[2] = 0f;
			recentStackV[3] = 0f;
			recentStackV[4] = 0f;
			capBoardDchg = true;
			My.MyProject.Forms.CapBoardPopup.DchgBox.Checked = true;
			capBoardChg = false;
			My.MyProject.Forms.CapBoardPopup.ChgBox.Checked = false;
			for (int board_idx = 0; board_idx <= 9; board_idx++)
			{
				// Fresh 12-element arrays are allocated for every board, so earlier EEPROM values
				// are not kept.
				EEPROM_Data[board_idx].Capacity = new float[12];
				EEPROM_Data[board_idx].Charge_Currents = new float[12];
				EEPROM_Data[board_idx].Discharge_Currents = new float[12];
				for (int cell_idx = 0; cell_idx <= 11; cell_idx++)
				{
					EEPROM_Data[board_idx].Capacity[cell_idx] = 0;
					EEPROM_Data[board_idx].Charge_Currents[cell_idx] = 0;
					EEPROM_Data[board_idx].Discharge_Currents[cell_idx] = 0;
				}
			}
			// When detached, GraphData is reset if it is open and Mfg_File is closed.
			if (!attached & My.MyProject.Forms.GraphData.Opened)
				My.MyProject.Forms.GraphData.Reset();
			if (!attached)
				Mfg_File.Close();
			Cal_Pending = false;
			// Runs after LTC3300s were reinitialized, so the write-command display shows the reset
			// state of board 0.
			for (int idx = 0; idx <= 1; idx++)
			{
				LTC3300s[selectedBoard, idx].Update_Write_Command_GUI();
			}
			manageBatteryImages();
			Enable_MfgControlsAndIndicators();
			txtBulkDataWrite.Enabled = attached;
			TxtBulkDataRead.Enabled = attached;
			// The periodic command and read cycle runs only while attached, with
			// AUTO_READ_TIMER_INTERVAL as its period.
			AutoReadDataTimer.Enabled = attached;
			if (attached)
			{
				AutoReadDataTimer.Interval = AUTO_READ_TIMER_INTERVAL;
				AutoReadDataTimer.Start();
			}
			else
			{
				txtBulkDataWrite.Text = "";
				AutoReadDataTimer.Stop();
			}
		}

		/// <summary>
		/// Queues one request holding the LTC3300 balance and status read strings; "vt" is added
		/// only when autoReadBox is unchecked, since AutoReadDataTimer_Tick sends "v" and "t"
		/// itself when it is checked.
		/// </summary>
		public void readAllData()
		{

			string readBalances = LTC3300_Raw_Read(LTC3300.Command.Read_Balance);
			string readStatuses = LTC3300_Raw_Read(LTC3300.Command.Read_Status);
			if (autoReadBox.Checked)
				sendReadableCommands(100, readBalances, readStatuses, "", "", "");
			else
				sendReadableCommands(100, readBalances, readStatuses, "vt", "", "");
		}

		/// <summary>
		/// Advances autoReadCounter by AUTO_READ_TIMER_INTERVAL and wraps it to 0 at
		/// AUTO_READ_COUNTER_PERIOD. Counter values 0, 100, 200 and 300 are slots in that cycle,
		/// each writing a command into txtBulkDataWrite and sending it through writeReadManager; a
		/// slot fires only when the counter lands on it exactly.
		/// </summary>
		private void AutoReadDataTimer_Tick(object sender, EventArgs e)
		{
			autoReadCounter += AUTO_READ_TIMER_INTERVAL;
			if (autoReadCounter >= AUTO_READ_COUNTER_PERIOD)
			{
				autoReadCounter = 0;
				if (DEBUG)
					Debug_TextBox.Text = Max_Balance_Time_Value.ToString() + ", " + Max_Balance_Time_Board.ToString();
			}
			// Until boards_powered is set, only "s" is sent, once per cycle.
			if (!boards_powered)
			{
				if (autoReadCounter == 0)
				{
					txtBulkDataWrite.Text = "s";
					writeReadManager();
				}
			}
			else
			{
				if (autoReadCounter == 0)
				{
					// "v" and "t" are sent only when autoReadBox or the Enable_CheckBox of
					// GraphData or CapBoardPopup is checked.
					if (autoReadBox.Checked | My.MyProject.Forms.GraphData.Enable_CheckBox.Checked | My.MyProject.Forms.CapBoardPopup.Enable_CheckBox.Checked)
					{
						txtBulkDataWrite.Text = "v";
						writeReadManager();
					}
				}
				else
				{
					if (autoReadCounter == 100)
					{
						if (autoReadBox.Checked | My.MyProject.Forms.GraphData.Enable_CheckBox.Checked | My.MyProject.Forms.CapBoardPopup.Enable_CheckBox.Checked)
						{
							txtBulkDataWrite.Text = "t";
							writeReadManager();
						}
					}
					else
					{
						if (autoReadCounter == 200)
						{
							if (autoReadBox.Checked | My.MyProject.Forms.GraphData.Enable_CheckBox.Checked | My.MyProject.Forms.CapBoardPopup.Enable_CheckBox.Checked)
							{
								if (Temperature_ADC_Test_IC1_Checkbox.Checked | Temperature_ADC_Test_IC2_Checkbox.Checked)
								{
									// The board number goes out as two hex digits: selectedBoard 3
									// gives "l03".
									txtBulkDataWrite.Text = "l" + selectedBoard.ToString("X2");
									writeReadManager();
								}
							}
						}
						else
						{
							if (autoReadCounter == 300)
							{
								if (isTimedBalancing)
								{
									// During timed balancing the command is "mR", then the board
									// in two hex digits, then the raw balance and status read
									// strings.
									txtBulkDataWrite.Text = "mR" + selectedBoard.ToString("X2");
									txtBulkDataWrite.Text += (LTC3300_Raw_Read(LTC3300.Command.Read_Balance) + LTC3300_Raw_Read(LTC3300.Command.Read_Status));
									writeReadManager();
								}
							}
						}
					}
				}
			}
			// One background read per tick, skipped while either worker is busy.
			if (!AutoBulkReadWorker.IsBusy && !BulkReadWorker.IsBusy)
				AutoBulkReadWorker.RunWorkerAsync(USB_MAX_PACKET_SIZE);
		}

		/// <summary>
		/// Same read as BulkReadWorker_DoWork, except that trailing NUL characters are trimmed so
		/// none reach USB_Parser.
		/// </summary>
		private void AutoBulkReadWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			byte[] dataRead = new byte[int.Parse(e.Argument.ToString())];
			uint Buff_Size = Conversions.ToUInteger(e.Argument);
			ReadData result = new ReadData();
			try
			{
				uint NumberOfBytesRead = 0;
				int returnCode = WinUsbDevice.ReadPipe(ref CurrentDevice, CurrentDevice.bulkInPipe, Buff_Size, ref dataRead, ref NumberOfBytesRead);
				result.ReturnCode = returnCode;
				result.Data = (Encoding.UTF8.GetString(dataRead)).TrimEnd('\0');
				e.Result = result;
			}
			catch(Exception ex)
			{
				Handle_Exception(ex);
				throw;
			}
		}

		/// <summary>
		/// Only positive return codes are parsed, after which the text is shown in TxtBulkDataRead;
		/// zero and error codes are ignored.
		/// </summary>
		private void AutoBulkReadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			ReadData newData = (ReadData)e.Result;
			if (newData.ReturnCode > 0)
			{
				USB_Parser(ref newData.Data);
				TxtBulkDataRead.Text = newData.Data;
			}
		}

		/// <summary>
		/// canSend is cleared before sending, so later calls do nothing until it is set true again,
		/// as System_Init does.
		/// </summary>
		public void writeReadManager()
		{
			if (canSend)
			{
				canSend = false;
				try
				{
					SendViaBulkTransfers();
				}
				catch(Exception ex)
				{
					Handle_Exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Appends new_data to USB_Parser_Buffer_In, which persists across reads, then looks up the
		/// first character in USB_Parser_Response_Data to get that response's length. A complete
		/// response is passed to USB_Process_Response, which can change responseLen by ref. When it
		/// returns true, that many characters are removed.
		/// </summary>
		private void USB_Parser(ref string new_data)
		{
			int responseLen = default;
			USB_Parser_Buffer_In += new_data;
			// An empty buffer is skipped, since the loop reads its first character.
			if (Operators.CompareString(USB_Parser_Buffer_In, "", false) == 0)
			{
			}
			else
			{
				do
				{
					if (USB_Parser_Response_Data.ContainsKey(Conversions.ToString(USB_Parser_Buffer_In[0])))
					{
						responseLen = USB_Parser_Response_Data[Conversions.ToString(USB_Parser_Buffer_In[0])];
						// A partial response stays buffered: if a key maps to 5 and only 3
						// characters are held, the loop ends with those 3 kept for the next call.
						if (USB_Parser_Buffer_In.Length >= responseLen)
						{
							if (USB_Process_Response(ref USB_Parser_Buffer_In, ref responseLen))
							{
								// A length of 1 after processing counts the character as dropped;
								// a longer one flushes the dropped characters collected so far to
								// Error_File as one entry.
								if (responseLen == 1)
									USB_Parser_Buffer_Dropped += Conversions.ToString(USB_Parser_Buffer_In[0]);
								else
								{
									if (Operators.CompareString(USB_Parser_Buffer_Dropped, "", false) != 0)
									{
										Error_File.Add(Error_File.Error_Code.USB_Dropped, USB_Parser_Buffer_Dropped, "");
										USB_Parser_Buffer_Dropped = "";
									}
								}
								USB_Parser_Buffer_In = USB_Parser_Buffer_In.Remove(0, responseLen);
								responseLen = 0;
							}
						}
					}
					else
					{
						// Characters that start no known response are dropped one at a time and
						// logged in batches of USB_MAX_PACKET_SIZE.
						USB_Parser_Buffer_Dropped += Conversions.ToString(USB_Parser_Buffer_In[0]);
						if (USB_Parser_Buffer_Dropped.Length >= USB_MAX_PACKET_SIZE)
						{
							Error_File.Add(Error_File.Error_Code.USB_Dropped, USB_Parser_Buffer_Dropped, "");
							USB_Parser_Buffer_Dropped = "";
						}
						USB_Parser_Buffer_In = USB_Parser_Buffer_In.Remove(0, 1);
						responseLen = 0;
					}
				}
				while (USB_Parser_Buffer_In.Length > responseLen);
			}
		}
	}
}
