/*
 * Sets up the DC2100A demo-board window and handles its USB device lifecycle. On load it finds the
 * boards by the device interface GUID and lists them, registers for Windows add and remove
 * notices, and fills a table of expected reply lengths for each command character. It also opens
 * the manufacturing and error files, binds ten boards of twelve Cell_Balancer objects to the
 * shared form controls and groups them into two LTC3300 objects per board. It then calls
 * System_Init with whether a device was found. Closing the window closes the files and then stops
 * the device and the notifications, and WndProc passes device-change messages on to
 * OnDeviceChange.
 */
using TellaLix.Common.Communication;
using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using WinUSBAccess;
using WinUSBAccess.WinUSBAccess;
namespace TellaLix.DemoBoards.DC2100A
{
	internal partial class D33001 : System.Windows.Forms.Form
	{
		public const bool DEBUG = false;
		public const bool DEBUG_ERRORS = false;
		/// <summary>
		/// Parsed into a Guid in D33001_Load and handed to LTCDevices before CatalogDevices runs,
		/// so only devices with this interface GUID are listed.
		/// </summary>
		public const string LTC_DEVICE_INTERFACE_GUID_STRING = "{5C9B0E7A-3D41-4F6B-9A2E-7E1D0C2B4F83}";
		public const string PRODUCT_STRING = "DC2100A";
		public const string MFG_FILE_NAME = "DC2100A_Mfg.txt";
		public const string ERROR_FILE_NAME = "DC2100A_Errors.txt";
		public const string DC2100A_MODEL_NUM_DEFAULT = "DC2100A-?";
		public const string DC2100A_SERIAL_NUM_DEFAULT = "0000000000";
		public const string APP_FW_STRING_DEFAULT = "0.0.0.0";
		public const string HELLOSTRING = "Hello DC2100A";
		public const string DC2100A_IDSTRING = "DC2100A-?,LTC3300-1 Demonstration Board";
		public const string USB_PARSER_DEFAULT_STRING = "NACK";
		public const int USB_MAX_PACKET_SIZE = 64;
		/// <summary>
		/// Windows message id checked in WndProc to spot device arrival or removal.
		/// </summary>
		public const int WM_DEVICECHANGE = 0x0219;
		public const int AUTO_READ_TIMER_INTERVAL = 25;
		public const int AUTO_READ_COUNTER_PERIOD = 500;
		public const int MS_PER_SEC = 1000;
		/// <summary>
		/// 3600 = 60 × 60, 86400 = 24 × 3600 and 604800 = 7 × 86400.
		/// </summary>
		public const int SEC_PER_HR = 3600;
		public const int SEC_PER_DAY = 86400;
		public const int SEC_PER_WK = 604800;
		public const float VOLTAGE_RESOLUTION = 0.0001f;
		public const string VOLTAGE_FORMAT = "0.000";
		/// <summary>
		/// These bounds equal the range of a signed 16-bit value, -32768 to 32767.
		/// </summary>
		public const int TEMPERATURE_MIN = -32768;
		public const int TEMPERATURE_MAX = 32767;
		/// <summary>
		/// 0x100 is 256 and 0xFF is 255.
		/// </summary>
		public const int CURRENT_SCALE_FACTOR = 0x100;
		public const int CURRENT_SCALE_MAX = 0xFF;
		public const int RemovalTimeout = 5000;

		public int numBoards;
		public int selectedBoard;
		public int selectedCell;
		public int selectedIC;
		/// <summary>
		/// Per-board arrays below have ten slots, so board indexes run 0 to 9.
		/// </summary>
		public int[] board_address_table = new int[10];
		public bool boards_powered;
		/// <summary>
		/// Indexed [board, cell], ten boards by twelve cells, the same shape as Temperatures,
		/// cellPresent and Cell_Balancers.
		/// </summary>
		public int[,] Voltages = new int[10, 12];
		public int[,] Temperatures = new int[10, 12];
		public bool[,] cellPresent = new bool[10, 12];
		public int[] OV_Flags = new int[10];
		public int[] UV_Flags = new int[10];
		public int[] Passive_Balancers = new int[10];
		public Timestamp[] voltage_timestamp = new Timestamp[10];
		public Timestamp[] temperature_timestamp = new Timestamp[10];
		public Summary_Structure Stack_Summary_Data;
		public Summary_Structure[] Board_Summary_Data = new Summary_Structure[10];
		public Board_ID_Data_Structure[] Board_ID_Data = new Board_ID_Data_Structure[10];
		public EEPROM_Data_Structure[] EEPROM_Data = new EEPROM_Data_Structure[10];
		public Cell_Balancer[,] Cell_Balancers = new Cell_Balancer[10, 12];
		/// <summary>
		/// Two per board: index 0 holds cells 0-5 and index 1 holds cells 6-11, as built in
		/// D33001_Load.
		/// </summary>
		public LTC3300[,] LTC3300s = new LTC3300[10, 2];
		/// <summary>
		/// Filled in D33001_Load with the twelve voltage and twelve temperature boxes, in cell
		/// order.
		/// </summary>
		public TextBox[] Voltage_TextBoxes = new TextBox[12];
		public TextBox[] Temperature_TextBoxes = new TextBox[12];
		public bool Voltage_Update_Flag;
		public bool Temperature_Update_Flag;
		public float vMax;
		public float vMin;
		public string lastVoltagesRead = "";
		public WinUsbDevice.devInfo CurrentDevice = new WinUsbDevice.devInfo(0);
		/// <summary>
		/// Maps a command character to an expected reply length. D33001_Load fills it with Add, so
		/// running that load code twice on one form would throw on the duplicate keys.
		/// </summary>
		public Dictionary<string, int> USB_Parser_Response_Data = new Dictionary<string, int>();
		public string USB_Parser_Buffer_In = "";
		public string USB_Parser_Buffer_Out = "";
		public string USB_Parser_Buffer_Dropped = "";
		/// <summary>
		/// Five slots, each starting as an empty string.
		/// </summary>
		public string[] waitingCommands = new string[] { "", "", "", "", "" };
		public string fullCommand = "";
		/// <summary>
		/// Set back to true at the end of SendViaBulkTransfers whatever the write result was; if
		/// the write throws, it keeps its earlier value.
		/// </summary>
		public bool canSend = true;
		public int autoReadCounter;
		public int noteLabelTime;
		public string filePath = "";
		/// <summary>
		/// Stays null when the error file cannot be opened, which is why FormClosing checks it
		/// before closing it.
		/// </summary>
		public Error_File Error_File;
		public Mfg_File Mfg_File;
		public Data_Log Data_Log;
		public bool Mfg_Enabled;
		public string Mfg_Model = "";
		public string Mfg_Cap_Demo = "";
		public bool Cal_Pending;
		public bool isBalancing;
		public bool isTimedBalancing;
		public bool isVMatching;
		public bool waitingToBal;
		public bool waitingToVM;
		public float Min_Balance_Time_Value;
		public int Min_Balance_Time_Board;
		public float Max_Balance_Time_Value;
		public int Max_Balance_Time_Board;
		public bool CapBoardPopupPresent;
		public bool capBoardChg;
		public bool capBoardDchg;
		public int vMatch;
		public int vMatchCounter;
		public int badMatches;
		public float[] opDemoRunTimes = new float[4];
		public float[] recentStackV = new float[5];
		public int DebugInt;
		public int DebugInt2;

		/// <summary>
		/// Runs once when the form loads. The order matters: the device list is built first, the
		/// files and parser table next, then the balancer and LTC3300 objects, and only then is a
		/// device selected and System_Init called.
		/// </summary>
		private void D33001_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				InitializeDisplay();
				//Catalog any DC2100 boards... with the unique GUID that we created
				LTCDevices.DeviceInterfaceGUIDvalue = new Guid(LTC_DEVICE_INTERFACE_GUID_STRING);
				// CatalogDevices returns the number of boards found. The list holds entry N of the
				// catalog at index N; the first entry is selected below, once the balancers exist.
				if (LTCDevices.CatalogDevices() > 0)
				{
					
					for (int i = 0; i <= LTCDevices.AllDevices.Count - 1; i++)
					{
						ComboBox1.Items.Add("" + LTCDevices.AllDevices[i].DeviceName + ", PID = " + LTCDevices.AllDevices[i].PID + ", S/N = " + LTCDevices.AllDevices[i].SerialNo + "");
					}
				}
                //Register to receive notifications if a DC2100A device is Added or Removed
                LTCDevices.RegisterForDeviceNotifications(this.Handle);
                // The timer is stopped here so that it only runs when a device-change event starts
                // it.
                RemovalTimer.Stop();
			}
			catch (Exception ex)
			{
                // The exception is logged and then rethrown, so a failure while listing devices or
                // registering for notices ends the load before the parser table, files and
                // balancers are set up.
                Handle_Exception(ex);
                throw;
			}
			// The executable's folder plus a trailing separator, so the file names below can be
			// appended directly.
			filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			filePath = filePath + Path.DirectorySeparatorChar;
			// Expected length of the "O" reply, built from the default strings: 3 + 9 + 1 + 10 +
			// 16 + 7 = 46 characters.
			USB_Parser_Response_Data.Add("O", 3 + DC2100A_MODEL_NUM_DEFAULT.Length + 1 + DC2100A_SERIAL_NUM_DEFAULT.Length + 16 + APP_FW_STRING_DEFAULT.Length);
			// The remaining replies have fixed lengths, except the last three, which take the
			// length of their reply string.
			USB_Parser_Response_Data.Add("s", 33);
			USB_Parser_Response_Data.Add("v", 59);
			USB_Parser_Response_Data.Add("t", 59);
			USB_Parser_Response_Data.Add("l", 51);
			USB_Parser_Response_Data.Add("M", 7);
			USB_Parser_Response_Data.Add("n", 7);
			USB_Parser_Response_Data.Add("m", 63);
			USB_Parser_Response_Data.Add("V", 9);
			USB_Parser_Response_Data.Add("o", 27);
			USB_Parser_Response_Data.Add("j", 1);
			USB_Parser_Response_Data.Add("k", 6);
			USB_Parser_Response_Data.Add("g", 4);
			// "H" expects 13 characters, "D" expects 39 and "N" expects 4, the lengths of
			// HELLOSTRING, DC2100A_IDSTRING and "NACK".
			USB_Parser_Response_Data.Add("H", HELLOSTRING.Length);
			USB_Parser_Response_Data.Add("D", DC2100A_IDSTRING.Length);
			USB_Parser_Response_Data.Add("N", USB_PARSER_DEFAULT_STRING.Length);
			try
			{
				//Initialize the Mfg file
				this.Mfg_File = new Mfg_File(filePath + MFG_FILE_NAME);
				// Manufacturing mode is on only when the file opens and passes the product check.
				// Any exception from either step leaves it off.
				if (this.Mfg_File.Is_Valid(PRODUCT_STRING))
				{
					Mfg_Enabled = true;
				}
				else
				{
					Mfg_Enabled = false;
				}
			}
			catch (Exception)
			{
				Mfg_Enabled = false;
			}
			// A failure here leaves Error_File null and the form keeps running without an error
			// log.
			try
			{
				//Initialize the Error file
				this.Error_File = new Error_File(filePath + ERROR_FILE_NAME);
			}
			catch (Exception)
			{
				//Error file is not enabled
			}
			//Initialize the Data Log
			this.Data_Log = new Data_Log();
			// Array index n holds the box for cell n+1, so the voltage and temperature arrays
			// share the zero-based cell index used by Voltages and Temperatures.
			Voltage_TextBoxes[0] = vBox1;
			Voltage_TextBoxes[1] = vBox2;
			Voltage_TextBoxes[2] = vBox3;
			Voltage_TextBoxes[3] = vBox4;
			Voltage_TextBoxes[4] = vBox5;
			Voltage_TextBoxes[5] = vBox6;
			Voltage_TextBoxes[6] = vBox7;
			Voltage_TextBoxes[7] = vBox8;
			Voltage_TextBoxes[8] = vBox9;
			Voltage_TextBoxes[9] = vBox10;
			Voltage_TextBoxes[10] = vBox11;
			Voltage_TextBoxes[11] = vBox12;
			// Slots 0-5 are the first IC's sensors and slots 6-11 the second IC's, matching the
			// cell split used for LTC3300s.
			Temperature_TextBoxes[0] = Temperature_IC1_Temp1_TextBox;
			Temperature_TextBoxes[1] = Temperature_IC1_Temp2_TextBox;
			Temperature_TextBoxes[2] = Temperature_IC1_Temp3_TextBox;
			Temperature_TextBoxes[3] = Temperature_IC1_Temp4_TextBox;
			Temperature_TextBoxes[4] = Temperature_IC1_Temp5_TextBox;
			Temperature_TextBoxes[5] = Temperature_IC1_Temp6_TextBox;
			Temperature_TextBoxes[6] = Temperature_IC2_Temp7_TextBox;
			Temperature_TextBoxes[7] = Temperature_IC2_Temp8_TextBox;
			Temperature_TextBoxes[8] = Temperature_IC2_Temp9_TextBox;
			Temperature_TextBoxes[9] = Temperature_IC2_Temp10_TextBox;
			Temperature_TextBoxes[10] = Temperature_IC2_Temp11_TextBox;
			Temperature_TextBoxes[11] = Temperature_IC2_Temp12_TextBox;
			EventHandler balanceHandler;
			// Each of the ten board rows is built from the same twelve sets of controls, so
			// Cell_Balancers[b, c] for any board b shares its text boxes and radio buttons with
			// the same cell c on every other board.
			for (int i = 0; i <= 9; i++)
			{
				// A new delegate instance is made before each constructor call because it is
				// passed by ref.
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 0] = new Cell_Balancer(0, Balance_Timer_Cell1_TextBox, Balance_Action_Cell1_None_RadioButton, Balance_Action_Cell1_Discharge_RadioButton, Balance_Action_Cell1_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell1_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell1_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell1_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell1_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell1_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 1] = new Cell_Balancer(1, Balance_Timer_Cell2_TextBox, Balance_Action_Cell2_None_RadioButton, Balance_Action_Cell2_Discharge_RadioButton, Balance_Action_Cell2_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell2_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell2_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell2_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell2_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell2_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 2] = new Cell_Balancer(2, Balance_Timer_Cell3_TextBox, Balance_Action_Cell3_None_RadioButton, Balance_Action_Cell3_Discharge_RadioButton, Balance_Action_Cell3_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell3_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell3_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell3_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell3_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell3_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 3] = new Cell_Balancer(3, Balance_Timer_Cell4_TextBox, Balance_Action_Cell4_None_RadioButton, Balance_Action_Cell4_Discharge_RadioButton, Balance_Action_Cell4_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell4_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell4_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell4_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell4_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell4_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 4] = new Cell_Balancer(4, Balance_Timer_Cell5_TextBox, Balance_Action_Cell5_None_RadioButton, Balance_Action_Cell5_Discharge_RadioButton, Balance_Action_Cell5_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell5_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell5_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell5_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell5_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell5_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 5] = new Cell_Balancer(5, Balance_Timer_Cell6_TextBox, Balance_Action_Cell6_None_RadioButton, Balance_Action_Cell6_Discharge_RadioButton, Balance_Action_Cell6_Charge_RadioButton, LTC3300_Write_Balance_Command_IC1_Cell6_Bit1_TextBox, LTC3300_Write_Balance_Command_IC1_Cell6_Bit0_TextBox, LTC3300_Read_Balance_Command_IC1_Cell6_Bit1_TextBox, LTC3300_Read_Balance_Command_IC1_Cell6_Bit0_TextBox, LTC3300_Read_Status_IC1_Cell6_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 6] = new Cell_Balancer(6, Balance_Timer_Cell7_TextBox, Balance_Action_Cell7_None_RadioButton, Balance_Action_Cell7_Discharge_RadioButton, Balance_Action_Cell7_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell7_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell7_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell7_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell7_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell7_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 7] = new Cell_Balancer(7, Balance_Timer_Cell8_TextBox, Balance_Action_Cell8_None_RadioButton, Balance_Action_Cell8_Discharge_RadioButton, Balance_Action_Cell8_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell8_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell8_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell8_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell8_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell8_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 8] = new Cell_Balancer(8, Balance_Timer_Cell9_TextBox, Balance_Action_Cell9_None_RadioButton, Balance_Action_Cell9_Discharge_RadioButton, Balance_Action_Cell9_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell9_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell9_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell9_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell9_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell9_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 9] = new Cell_Balancer(9, Balance_Timer_Cell10_TextBox, Balance_Action_Cell10_None_RadioButton, Balance_Action_Cell10_Discharge_RadioButton, Balance_Action_Cell10_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell10_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell10_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell10_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell10_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell10_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 10] = new Cell_Balancer(10, Balance_Timer_Cell11_TextBox, Balance_Action_Cell11_None_RadioButton, Balance_Action_Cell11_Discharge_RadioButton, Balance_Action_Cell11_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell11_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell11_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell11_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell11_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell11_GateOK_TextBox, ref balanceHandler);
				balanceHandler = new EventHandler(Balance_Action_RadioButton_CheckedChanged);
				Cell_Balancers[i, 11] = new Cell_Balancer(11, Balance_Timer_Cell12_TextBox, Balance_Action_Cell12_None_RadioButton, Balance_Action_Cell12_Discharge_RadioButton, Balance_Action_Cell12_Charge_RadioButton, LTC3300_Write_Balance_Command_IC2_Cell12_Bit1_TextBox, LTC3300_Write_Balance_Command_IC2_Cell12_Bit0_TextBox, LTC3300_Read_Balance_Command_IC2_Cell12_Bit1_TextBox, LTC3300_Read_Balance_Command_IC2_Cell12_Bit0_TextBox, LTC3300_Read_Status_IC2_Cell12_GateOK_TextBox, ref balanceHandler);
			}
			// For each board, j is the board and i is the IC (0 or 1). Six consecutive balancers
			// and that IC's CRC and status boxes are gathered for each LTC3300.
			for (int j = 0; j <= 9; j++)
			{
				for (int i = 0; i <= 1; i++)
				{
					Cell_Balancer[] ics = new Cell_Balancer[6];
					for (int ci = 0; ci <= 5; ci++)
					{
						// For example, i = 1 and ci = 2 gives idx 8, the ninth cell, so the second
						// IC covers cells 6 to 11.
						int idx = ci + i * 6;
						ics[ci] = Cell_Balancers[j, idx];
					}
					// The arrays are larger than the slots filled below: four CRC boxes and six
					// status boxes are assigned.
					TextBox[] crc_Write = new TextBox[5];
					TextBox[] crc_Read = new TextBox[5];
					TextBox[] crc_Status = new TextBox[5];
					TextBox[] errors = new TextBox[7];
					if (i == 0)
					{
						crc_Write[0] = LTC3300_Write_Balance_Command_IC1_CRC_Bit0_TextBox;
						crc_Write[1] = LTC3300_Write_Balance_Command_IC1_CRC_Bit1_TextBox;
						crc_Write[2] = LTC3300_Write_Balance_Command_IC1_CRC_Bit2_TextBox;
						crc_Write[3] = LTC3300_Write_Balance_Command_IC1_CRC_Bit3_TextBox;
						crc_Read[0] = LTC3300_Read_Balance_Command_IC1_CRC_Bit0_TextBox;
						crc_Read[1] = LTC3300_Read_Balance_Command_IC1_CRC_Bit1_TextBox;
						crc_Read[2] = LTC3300_Read_Balance_Command_IC1_CRC_Bit2_TextBox;
						crc_Read[3] = LTC3300_Read_Balance_Command_IC1_CRC_Bit3_TextBox;
						crc_Status[0] = LTC3300_Read_Status_IC1_CRC_Bit0_TextBox;
						crc_Status[1] = LTC3300_Read_Status_IC1_CRC_Bit1_TextBox;
						crc_Status[2] = LTC3300_Read_Status_IC1_CRC_Bit2_TextBox;
						crc_Status[3] = LTC3300_Read_Status_IC1_CRC_Bit3_TextBox;
						errors[0] = LTC3300_Read_Status_IC1_Cells_Not_OV_TextBox;
						errors[1] = LTC3300_Read_Status_IC1_Stack_Not_OV_TextBox;
						errors[2] = LTC3300_Read_Status_IC1_Temp_OK_TextBox;
						errors[3] = LTC3300_Read_Status_IC1_Unused_Bit2_TextBox;
						errors[4] = LTC3300_Read_Status_IC1_Unused_Bit1_TextBox;
						errors[5] = LTC3300_Read_Status_IC1_Unused_Bit0_TextBox;
					}
					else
					{
						crc_Write[0] = LTC3300_Write_Balance_Command_IC2_CRC_Bit0_TextBox;
						crc_Write[1] = LTC3300_Write_Balance_Command_IC2_CRC_Bit1_TextBox;
						crc_Write[2] = LTC3300_Write_Balance_Command_IC2_CRC_Bit2_TextBox;
						crc_Write[3] = LTC3300_Write_Balance_Command_IC2_CRC_Bit3_TextBox;
						crc_Read[0] = LTC3300_Read_Balance_Command_IC2_CRC_Bit0_TextBox;
						crc_Read[1] = LTC3300_Read_Balance_Command_IC2_CRC_Bit1_TextBox;
						crc_Read[2] = LTC3300_Read_Balance_Command_IC2_CRC_Bit2_TextBox;
						crc_Read[3] = LTC3300_Read_Balance_Command_IC2_CRC_Bit3_TextBox;
						crc_Status[0] = LTC3300_Read_Status_IC2_CRC_Bit0_TextBox;
						crc_Status[1] = LTC3300_Read_Status_IC2_CRC_Bit1_TextBox;
						crc_Status[2] = LTC3300_Read_Status_IC2_CRC_Bit2_TextBox;
						crc_Status[3] = LTC3300_Read_Status_IC2_CRC_Bit3_TextBox;
						errors[0] = LTC3300_Read_Status_IC2_Cells_Not_OV_TextBox;
						errors[1] = LTC3300_Read_Status_IC2_Stack_Not_OV_TextBox;
						errors[2] = LTC3300_Read_Status_IC2_Temp_OK_TextBox;
						errors[3] = LTC3300_Read_Status_IC2_Unused_Bit2_TextBox;
						errors[4] = LTC3300_Read_Status_IC2_Unused_Bit1_TextBox;
						errors[5] = LTC3300_Read_Status_IC2_Unused_Bit0_TextBox;
					}
					// The IC index i is passed so the object knows whether it is the first or
					// second IC on the board.
					LTC3300s[j, i] = new LTC3300(i, ics, crc_Write, crc_Read, crc_Status, errors);
				}
			}
            // Each board gets its own voltage and temperature timestamp, so later reads can be
            // tracked per board.
            for (int i = 0; i <= 9; i++)
			{
				voltage_timestamp[i] = new Timestamp();
				temperature_timestamp[i] = new Timestamp();
			}
			// Runs only after the balancers and LTC3300 objects exist. System_Init receives true
			// when at least one device was listed and false otherwise.
			if (!(LTCDevices.AllDevices.Count == 0))
			{
                lstResults.Items.Add("A device has arrived.");
                ComboBox1.SelectedIndex = 0;
                NoteLabel.Text = "A device has arrived.";
                System_Init(true);
			}
			else
			{
				System_Init(false);
			}
		}
		/// <summary>
		/// Runs before the window closes. The manufacturing file is closed only when Mfg_Enabled is
		/// true, and the error file only when it was created.
		/// </summary>
		private void D33001_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (Mfg_Enabled)
			{
				this.Mfg_File.Close();
			}
			if (!(this.Error_File == null)) this.Error_File.Close();
		}
		/// <summary>
		/// Runs after FormClosing, so the files are already closed when the USB device and
		/// notifications are stopped.
		/// </summary>
		private void D33001_Closed(System.Object eventSender, System.EventArgs eventArgs)
		{
			//when the form is closed, close the device
			try
			{
				WinUsbDevice.StopDevice(ref CurrentDevice);
                LTCDevices.StopReceivingDeviceNotifications();
			}
			catch (Exception ex)
			{
                Handle_Exception(ex);
                throw;
			}
		}
        /// <summary>
        /// Checks every window message for device changes before normal processing.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                if (m.Msg == WM_DEVICECHANGE)
                {
                    //this is the message that Windows XP/Vista sends when a device is added or removed
                    OnDeviceChange(m);
                }
                // Every message, device-change ones included, still goes to the base handler after
                // OnDeviceChange.
                base.WndProc(ref m); //call WndProc again
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Sends the text of txtBulkDataWrite as ASCII bytes on the bulk OUT pipe of CurrentDevice.
        /// The result code is reported in lstResults.
        /// </summary>
        private void SendViaBulkTransfers()
        {
            uint LengthToWrite = 0;
            byte[] SendData = null;
            string DataToSend = "";
            ASCIIEncoding myEncoder = new ASCIIEncoding();
            try
            {
                // ASCIIEncoding turns any non-ASCII character into '?', so each character becomes
                // exactly one byte.
                DataToSend = txtBulkDataWrite.Text; //get the data to send to the bulk pipe
                
                //Convert a string to bytes to send to the device
                SendData = myEncoder.GetBytes(DataToSend);
                // An empty text box gives a length of 0.
                LengthToWrite = Convert.ToUInt32(SendData.Length);
                //Send the bulk data to the device
                int Result = WinUsbDevice.WritePipe(ref CurrentDevice, CurrentDevice.bulkOutPipe, SendData, LengthToWrite);
                // A positive result means the write succeeded, -1 and -2 name device and pipe
                // errors, and any other value falls to the final branch.
                if (Result > 0)
                {
                    lstResults.Items.Add("Data successfully sent to Bulk OUT pipe.");
                }
                else if (Result == -1)
                {
                    lstResults.Items.Add("Invalid Device");
                }
                else if (Result == -2)
                {
                    lstResults.Items.Add("Invalid Pipe or Pipe Direction");
                }
                else
                {
                    // Only this branch clears waitingToBal and waitingToVM, so a pending balance
                    // or voltage-match request is dropped after this kind of failure.
                    lstResults.Items.Add("Cannot send 0 bytes");
                    NoteLabel.Text = "Error sending data string, reset device.";
                    waitingToBal = false;
                    waitingToVM = false;
                }
                ScrollToBottomOfListBox();
                // Setting canSend here, after the result is reported, allows the next command to
                // be sent.
                canSend = true;
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Turns the numeric speed code of CurrentDevice into a label.
        /// </summary>
        private String DisplayDeviceSpeed()
        {
            String DeviceSpeed = "";
            try
            {
                // Codes 0, 1 and 2 map to low, full and high speed. Any other code returns the
                // empty string.
                switch (CurrentDevice.devicespeed)
                {
                    case 0:
                        DeviceSpeed = "Low Speed (LS)";
                        break;
                    case 1:
                        DeviceSpeed = "Full Speed (FS)";
                        break;
	                case 2:
                        DeviceSpeed = "High Speed (HS)";
                        break;
                }
                return DeviceSpeed;
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
                throw;
            }
        }
	}
}
