using System;
using System.ComponentModel;
using Microsoft.VisualBasic.PowerPacks;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TellaLix.DemoBoards.DC2100A
{
    partial class D33001  : global::System.Windows.Forms.Form
    {
        internal SplitContainer SplitContainer1;
        internal TabControl TabControl1;
        internal DataGridView CellGrid;
        internal TreeView TreeView1;
        internal TabPage Cells_TabPage;
        internal TabPage Board_TabPage;
        internal ContextMenuStrip Cell_Present_Context_Menu_Strip;
        internal RectangleShape RectangleShape13;
        internal Timer AutoReadDataTimer;
        internal Timer sendCommandTimer;
        internal Timer Data_Log_Timer;
        internal Timer noteLabelTimer;
        internal Timer vMatchTimer;
        internal Timer RemovalTimer;
        internal Timer Mfg_PipeTimer;
        internal BackgroundWorker AutoBulkReadWorker;
        internal BackgroundWorker BulkReadWorker;
        internal BackgroundWorker Mfg_PipeWorker;
        internal Label Board_Count_Label;
        internal Label Board_Selected_Number_Label;
        internal CheckBox autoReadBox;
        internal Button ButtonRV;
        internal Button CapBoardBtn;
        internal Button ErrLogBtn;
        internal Button Advanced_Button;
        internal PictureBox cellpic12;
        internal TextBox vBox12;
        internal TextBox Temperature_IC2_Temp12_TextBox;
        internal RadioButton Balance_Action_Cell12_None_RadioButton;
        internal RadioButton Balance_Action_Cell12_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell12_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell12_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell12_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell12_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell12_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell12_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell12_GateOK_TextBox;
        internal PictureBox cellpic11;
        internal TextBox vBox11;
        internal TextBox Temperature_IC2_Temp11_TextBox;
        internal RadioButton Balance_Action_Cell11_None_RadioButton;
        internal RadioButton Balance_Action_Cell11_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell11_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell11_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell11_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell11_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell11_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell11_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell11_GateOK_TextBox;
        internal PictureBox cellpic10;
        internal TextBox vBox10;
        internal TextBox Temperature_IC2_Temp10_TextBox;
        internal RadioButton Balance_Action_Cell10_None_RadioButton;
        internal RadioButton Balance_Action_Cell10_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell10_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell10_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell10_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell10_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell10_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell10_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell10_GateOK_TextBox;
        internal PictureBox cellpic9;
        internal TextBox vBox9;
        internal TextBox Temperature_IC2_Temp9_TextBox;
        internal RadioButton Balance_Action_Cell9_None_RadioButton;
        internal RadioButton Balance_Action_Cell9_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell9_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell9_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell9_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell9_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell9_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell9_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell9_GateOK_TextBox;
        internal PictureBox cellpic8;
        internal TextBox vBox8;
        internal TextBox Temperature_IC2_Temp8_TextBox;
        internal RadioButton Balance_Action_Cell8_None_RadioButton;
        internal RadioButton Balance_Action_Cell8_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell8_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell8_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell8_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell8_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell8_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell8_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell8_GateOK_TextBox;
        internal PictureBox cellpic7;
        internal TextBox vBox7;
        internal TextBox Temperature_IC2_Temp7_TextBox;
        internal RadioButton Balance_Action_Cell7_None_RadioButton;
        internal RadioButton Balance_Action_Cell7_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell7_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell7_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell7_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_Cell7_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell7_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_Cell7_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cell7_GateOK_TextBox;
        internal PictureBox cellpic6;
        internal TextBox vBox6;
        internal TextBox Temperature_IC1_Temp6_TextBox;
        internal RadioButton Balance_Action_Cell6_None_RadioButton;
        internal RadioButton Balance_Action_Cell6_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell6_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell6_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell6_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell6_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell6_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell6_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell6_GateOK_TextBox;
        internal PictureBox cellpic5;
        internal TextBox vBox5;
        internal TextBox Temperature_IC1_Temp5_TextBox;
        internal RadioButton Balance_Action_Cell5_None_RadioButton;
        internal RadioButton Balance_Action_Cell5_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell5_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell5_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell5_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell5_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell5_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell5_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell5_GateOK_TextBox;
        internal PictureBox cellpic4;
        internal TextBox vBox4;
        internal TextBox Temperature_IC1_Temp4_TextBox;
        internal RadioButton Balance_Action_Cell4_None_RadioButton;
        internal RadioButton Balance_Action_Cell4_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell4_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell4_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell4_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell4_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell4_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell4_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell4_GateOK_TextBox;
        internal PictureBox cellpic3;
        internal TextBox vBox3;
        internal TextBox Temperature_IC1_Temp3_TextBox;
        internal RadioButton Balance_Action_Cell3_None_RadioButton;
        internal RadioButton Balance_Action_Cell3_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell3_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell3_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell3_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell3_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell3_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell3_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell3_GateOK_TextBox;
        internal PictureBox cellpic2;
        internal TextBox vBox2;
        internal TextBox Temperature_IC1_Temp2_TextBox;
        internal RadioButton Balance_Action_Cell2_None_RadioButton;
        internal RadioButton Balance_Action_Cell2_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell2_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell2_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell2_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell2_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell2_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell2_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell2_GateOK_TextBox;
        internal PictureBox cellpic1;
        internal TextBox vBox1;
        internal TextBox Temperature_IC1_Temp1_TextBox;
        internal RadioButton Balance_Action_Cell1_None_RadioButton;
        internal RadioButton Balance_Action_Cell1_Discharge_RadioButton;
        internal RadioButton Balance_Action_Cell1_Charge_RadioButton;
        internal TextBox Balance_Timer_Cell1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell1_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_Cell1_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell1_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_Cell1_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cell1_GateOK_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC2_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC2_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Cells_Not_OV_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Stack_Not_OV_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Temp_OK_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Unused_Bit2_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Unused_Bit1_TextBox;
        internal TextBox LTC3300_Read_Status_IC2_Unused_Bit0_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Write_Balance_Command_IC1_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Read_Balance_Command_IC1_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_CRC_Bit3_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_CRC_Bit2_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_CRC_Bit1_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_CRC_Bit0_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Cells_Not_OV_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Stack_Not_OV_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Temp_OK_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Unused_Bit2_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Unused_Bit1_TextBox;
        internal TextBox LTC3300_Read_Status_IC1_Unused_Bit0_TextBox;
        internal CheckBox Balance_Control_Manual_CheckBox;
        internal CheckBox Balance_Control_Timed_CheckBox;
        internal Label LTC3300_Command_Command_Label;
        internal TextBox LTC3300_Command_Bit2_TextBox;
        internal TextBox LTC3300_Command_Bit1_TextBox;
        internal TextBox LTC3300_Command_Bit0_TextBox;
        internal Label LTC3300_Command_Parity_Label;
        internal Button Balance_Control_Manual_Write_Command_Button;
        internal Button Balance_Control_Manual_Execute_Button;
        internal Button Balance_Control_Manual_Suspend_Button;
        internal Button Balance_Control_Manual_Read_Command_Button;
        internal Button Balance_Control_Manual_Read_Status_Button;
        internal Button Balance_Control_Timed_Write_Button;
        internal Button Balance_Control_Timed_StartStop_Button;
        internal Button Balance_Control_Timed_Reset_Button;
        internal Label Balance_Control_Time_Remaining_Label;
        internal Label Balance_Control_Time_Remaining_Value_Label;
        internal Label Balance_Control_Next_Stop_Label;
        internal Label Balance_Control_Next_Stop_Value_Label;
        internal TextBox vMaxBox;
        internal TextBox vMinBox;
        internal ComboBox Model_ComboBox;
        internal ComboBox CapDemo_ComboBox;
        internal TextBox SN_TextBox;
        internal TextBox FW_Rev_TextBox;
        internal TextBox Average_Charge_Current_12Cell_TextBox;
        internal TextBox Average_Discharge_Current_12Cell_TextBox;
        internal TextBox Average_Charge_Current_6Cell_TextBox;
        internal TextBox Average_Discharge_Current_6Cell_TextBox;
        internal Button Calibration_Data_Button;
        internal Button Write_MfgData_Button;
        internal Button Reset_Mfg_Data_Button;
        internal Button Enter_Bootloader_Button;
        internal CheckBox Passive_Balancer_Test_IC1_Checkbox;
        internal CheckBox Passive_Balancer_Test_IC2_Checkbox;
        internal CheckBox Temperature_ADC_Test_IC1_Checkbox;
        internal CheckBox Temperature_ADC_Test_IC2_Checkbox;
        internal Button Config_Demo_Button;
        internal Button Config_Save_Button;
        internal NumericUpDown Config_Save_NumericUpDown;
        internal Button Config_Load_Button;
        internal NumericUpDown Config_Load_NumericUpDown;
        internal CheckBox Data_Log_CheckBox;
        internal Label Data_Log_Interval_Label;
        internal TextBox Data_Log_Interval_TextBox;
        internal ComboBox Data_Log_Interval_ComboBox;
        internal TextBox Data_Log_Length_TextBox;
        internal ComboBox Data_Log_Length_ComboBox;
        internal Label Data_Log_Mem_Usage_Label;
        internal Button Data_Log_Start_Button;
        internal Button Data_Log_Stop_Button;
        internal ComboBox ComboBox1;
        internal CheckBox BulkInCheckBox;
        internal TextBox BulkInSizeTextBox;
        internal CheckBox BulkOutCheckBox;
        internal TextBox BulkOutSizeTextBox;
        internal TextBox DeviceProviderTextBox;
        internal TextBox USBRevTextBox;
        internal TextBox DeviceSpeedTextBox;
        internal TextBox DeviceRevTextBox;
        internal CheckBox CheckBox2;
        internal TextBox txtBulkDataWrite;
        internal Button BulkWriteButton;
        internal TextBox TxtBulkDataRead;
        internal Button BulkReadButton;
        internal ListBox lstResults;
        internal Label NoteLabel;
        internal TextBox Debug_TextBox;

        public D33001()
        {
            InitializeComponent();
        }

        // Places a control of the plainest layout: every window of the program builds its controls with it.
        internal static T Add<T>(T control, Control parent, string name, int x, int y, int width, int height, string text = null) where T : Control
        {
            control.Name = name;
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            if (text != null)
                control.Text = text;
            parent.Controls.Add(control);
            return control;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(1260, 790);
            Name = "D33001";
            Text = "DC2100A Battery Balancing Demo Board";
            SplitContainer1 = new SplitContainer { Name = "SplitContainer1", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Controls.Add(SplitContainer1);
            SplitContainer1.Size = ClientSize;
            SplitContainer1.SplitterDistance = 540;
            Panel panel;
            Control upper = SplitContainer1.Panel1, lower = SplitContainer1.Panel2;
            TreeView1 = Add(new TreeView(), upper, "TreeView1", 5, 5, 150, 380);
            TabControl1 = Add(new TabControl(), upper, "TabControl1", 160, 0, 760, 542);
            Cells_TabPage = new TabPage("Cells") { Name = "Cells_TabPage", AutoScroll = true };
            Board_TabPage = new TabPage("Board") { Name = "Board_TabPage", AutoScroll = true };
            TabControl1.TabPages.Add(Cells_TabPage);
            TabControl1.TabPages.Add(Board_TabPage);
            CellGrid = Add(new DataGridView(), upper, "CellGrid", 925, 33, 330, 509);
            CellGrid.AllowUserToAddRows = false;
            CellGrid.ReadOnly = true;
            CellGrid.RowHeadersWidth = 80;
            Add(new Label(), upper, "", 5, 390, 60, 18, "Boards:");
            Board_Count_Label = Add(new Label(), upper, "Board_Count_Label", 70, 390, 60, 18, "0");
            Add(new Label(), upper, "", 5, 410, 60, 18, "Selected:");
            Board_Selected_Number_Label = Add(new Label(), upper, "Board_Selected_Number_Label", 70, 410, 60, 18, "N/A");
            autoReadBox = Add(new CheckBox(), upper, "autoReadBox", 5, 432, 150, 20, "Auto Read");
            ButtonRV = Add(new Button(), upper, "ButtonRV", 5, 455, 150, 24, "Read Voltages");
            CapBoardBtn = Add(new Button(), upper, "CapBoardBtn", 5, 482, 150, 24, "Graph Data");
            ErrLogBtn = Add(new Button(), upper, "ErrLogBtn", 5, 509, 75, 24, "Error Log");
            Advanced_Button = Add(new Button(), upper, "Advanced_Button", 80, 509, 75, 24, "Advanced");
            Advanced_Button.Visible = false;
            Add(new Label(), Cells_TabPage, "", 5, 5, 40, 18, "Cell");
            Add(new Label(), Cells_TabPage, "", 75, 5, 55, 18, "Volts");
            Add(new Label(), Cells_TabPage, "", 135, 5, 50, 18, "Temp");
            Add(new Label(), Cells_TabPage, "", 185, 5, 45, 18, "None");
            Add(new Label(), Cells_TabPage, "", 235, 5, 45, 18, "Dis");
            Add(new Label(), Cells_TabPage, "", 285, 5, 45, 18, "Chg");
            Add(new Label(), Cells_TabPage, "", 345, 5, 60, 18, "Time (s)");
            Add(new Label(), Cells_TabPage, "", 410, 5, 45, 18, "Write");
            Add(new Label(), Cells_TabPage, "", 460, 5, 45, 18, "Read");
            Add(new Label(), Cells_TabPage, "", 510, 5, 30, 18, "Stat");
            Add(new Label(), Cells_TabPage, "", 5, 28, 45, 18, "Cell 12");
            cellpic12 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic12", 50, 25, 20, 24);
            vBox12 = Add(new TextBox(), Cells_TabPage, "vBox12", 75, 25, 55, 20);
            Temperature_IC2_Temp12_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp12_TextBox", 135, 25, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell12_Panel", 190, 25, 150, 24);
            Balance_Action_Cell12_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell12_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell12_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell12_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell12_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell12_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell12_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell12_TextBox", 345, 25, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell12_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell12_Bit1_TextBox", 410, 25, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell12_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell12_Bit0_TextBox", 432, 25, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell12_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell12_Bit1_TextBox", 460, 25, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell12_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell12_Bit0_TextBox", 482, 25, 20, 20);
            LTC3300_Read_Status_IC2_Cell12_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell12_GateOK_TextBox", 510, 25, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 54, 45, 18, "Cell 11");
            cellpic11 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic11", 50, 51, 20, 24);
            vBox11 = Add(new TextBox(), Cells_TabPage, "vBox11", 75, 51, 55, 20);
            Temperature_IC2_Temp11_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp11_TextBox", 135, 51, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell11_Panel", 190, 51, 150, 24);
            Balance_Action_Cell11_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell11_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell11_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell11_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell11_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell11_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell11_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell11_TextBox", 345, 51, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell11_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell11_Bit1_TextBox", 410, 51, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell11_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell11_Bit0_TextBox", 432, 51, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell11_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell11_Bit1_TextBox", 460, 51, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell11_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell11_Bit0_TextBox", 482, 51, 20, 20);
            LTC3300_Read_Status_IC2_Cell11_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell11_GateOK_TextBox", 510, 51, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 80, 45, 18, "Cell 10");
            cellpic10 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic10", 50, 77, 20, 24);
            vBox10 = Add(new TextBox(), Cells_TabPage, "vBox10", 75, 77, 55, 20);
            Temperature_IC2_Temp10_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp10_TextBox", 135, 77, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell10_Panel", 190, 77, 150, 24);
            Balance_Action_Cell10_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell10_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell10_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell10_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell10_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell10_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell10_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell10_TextBox", 345, 77, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell10_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell10_Bit1_TextBox", 410, 77, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell10_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell10_Bit0_TextBox", 432, 77, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell10_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell10_Bit1_TextBox", 460, 77, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell10_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell10_Bit0_TextBox", 482, 77, 20, 20);
            LTC3300_Read_Status_IC2_Cell10_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell10_GateOK_TextBox", 510, 77, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 106, 45, 18, "Cell 9");
            cellpic9 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic9", 50, 103, 20, 24);
            vBox9 = Add(new TextBox(), Cells_TabPage, "vBox9", 75, 103, 55, 20);
            Temperature_IC2_Temp9_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp9_TextBox", 135, 103, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell9_Panel", 190, 103, 150, 24);
            Balance_Action_Cell9_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell9_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell9_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell9_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell9_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell9_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell9_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell9_TextBox", 345, 103, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell9_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell9_Bit1_TextBox", 410, 103, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell9_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell9_Bit0_TextBox", 432, 103, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell9_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell9_Bit1_TextBox", 460, 103, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell9_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell9_Bit0_TextBox", 482, 103, 20, 20);
            LTC3300_Read_Status_IC2_Cell9_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell9_GateOK_TextBox", 510, 103, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 132, 45, 18, "Cell 8");
            cellpic8 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic8", 50, 129, 20, 24);
            vBox8 = Add(new TextBox(), Cells_TabPage, "vBox8", 75, 129, 55, 20);
            Temperature_IC2_Temp8_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp8_TextBox", 135, 129, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell8_Panel", 190, 129, 150, 24);
            Balance_Action_Cell8_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell8_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell8_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell8_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell8_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell8_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell8_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell8_TextBox", 345, 129, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell8_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell8_Bit1_TextBox", 410, 129, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell8_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell8_Bit0_TextBox", 432, 129, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell8_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell8_Bit1_TextBox", 460, 129, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell8_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell8_Bit0_TextBox", 482, 129, 20, 20);
            LTC3300_Read_Status_IC2_Cell8_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell8_GateOK_TextBox", 510, 129, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 158, 45, 18, "Cell 7");
            cellpic7 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic7", 50, 155, 20, 24);
            vBox7 = Add(new TextBox(), Cells_TabPage, "vBox7", 75, 155, 55, 20);
            Temperature_IC2_Temp7_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC2_Temp7_TextBox", 135, 155, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell7_Panel", 190, 155, 150, 24);
            Balance_Action_Cell7_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell7_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell7_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell7_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell7_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell7_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell7_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell7_TextBox", 345, 155, 60, 20);
            LTC3300_Write_Balance_Command_IC2_Cell7_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell7_Bit1_TextBox", 410, 155, 20, 20);
            LTC3300_Write_Balance_Command_IC2_Cell7_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_Cell7_Bit0_TextBox", 432, 155, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell7_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell7_Bit1_TextBox", 460, 155, 20, 20);
            LTC3300_Read_Balance_Command_IC2_Cell7_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_Cell7_Bit0_TextBox", 482, 155, 20, 20);
            LTC3300_Read_Status_IC2_Cell7_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cell7_GateOK_TextBox", 510, 155, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 184, 45, 18, "Cell 6");
            cellpic6 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic6", 50, 181, 20, 24);
            vBox6 = Add(new TextBox(), Cells_TabPage, "vBox6", 75, 181, 55, 20);
            Temperature_IC1_Temp6_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp6_TextBox", 135, 181, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell6_Panel", 190, 181, 150, 24);
            Balance_Action_Cell6_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell6_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell6_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell6_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell6_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell6_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell6_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell6_TextBox", 345, 181, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell6_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell6_Bit1_TextBox", 410, 181, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell6_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell6_Bit0_TextBox", 432, 181, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell6_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell6_Bit1_TextBox", 460, 181, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell6_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell6_Bit0_TextBox", 482, 181, 20, 20);
            LTC3300_Read_Status_IC1_Cell6_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell6_GateOK_TextBox", 510, 181, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 210, 45, 18, "Cell 5");
            cellpic5 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic5", 50, 207, 20, 24);
            vBox5 = Add(new TextBox(), Cells_TabPage, "vBox5", 75, 207, 55, 20);
            Temperature_IC1_Temp5_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp5_TextBox", 135, 207, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell5_Panel", 190, 207, 150, 24);
            Balance_Action_Cell5_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell5_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell5_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell5_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell5_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell5_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell5_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell5_TextBox", 345, 207, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell5_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell5_Bit1_TextBox", 410, 207, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell5_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell5_Bit0_TextBox", 432, 207, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell5_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell5_Bit1_TextBox", 460, 207, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell5_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell5_Bit0_TextBox", 482, 207, 20, 20);
            LTC3300_Read_Status_IC1_Cell5_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell5_GateOK_TextBox", 510, 207, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 236, 45, 18, "Cell 4");
            cellpic4 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic4", 50, 233, 20, 24);
            vBox4 = Add(new TextBox(), Cells_TabPage, "vBox4", 75, 233, 55, 20);
            Temperature_IC1_Temp4_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp4_TextBox", 135, 233, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell4_Panel", 190, 233, 150, 24);
            Balance_Action_Cell4_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell4_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell4_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell4_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell4_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell4_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell4_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell4_TextBox", 345, 233, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell4_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell4_Bit1_TextBox", 410, 233, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell4_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell4_Bit0_TextBox", 432, 233, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell4_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell4_Bit1_TextBox", 460, 233, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell4_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell4_Bit0_TextBox", 482, 233, 20, 20);
            LTC3300_Read_Status_IC1_Cell4_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell4_GateOK_TextBox", 510, 233, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 262, 45, 18, "Cell 3");
            cellpic3 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic3", 50, 259, 20, 24);
            vBox3 = Add(new TextBox(), Cells_TabPage, "vBox3", 75, 259, 55, 20);
            Temperature_IC1_Temp3_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp3_TextBox", 135, 259, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell3_Panel", 190, 259, 150, 24);
            Balance_Action_Cell3_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell3_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell3_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell3_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell3_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell3_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell3_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell3_TextBox", 345, 259, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell3_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell3_Bit1_TextBox", 410, 259, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell3_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell3_Bit0_TextBox", 432, 259, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell3_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell3_Bit1_TextBox", 460, 259, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell3_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell3_Bit0_TextBox", 482, 259, 20, 20);
            LTC3300_Read_Status_IC1_Cell3_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell3_GateOK_TextBox", 510, 259, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 288, 45, 18, "Cell 2");
            cellpic2 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic2", 50, 285, 20, 24);
            vBox2 = Add(new TextBox(), Cells_TabPage, "vBox2", 75, 285, 55, 20);
            Temperature_IC1_Temp2_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp2_TextBox", 135, 285, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell2_Panel", 190, 285, 150, 24);
            Balance_Action_Cell2_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell2_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell2_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell2_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell2_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell2_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell2_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell2_TextBox", 345, 285, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell2_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell2_Bit1_TextBox", 410, 285, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell2_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell2_Bit0_TextBox", 432, 285, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell2_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell2_Bit1_TextBox", 460, 285, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell2_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell2_Bit0_TextBox", 482, 285, 20, 20);
            LTC3300_Read_Status_IC1_Cell2_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell2_GateOK_TextBox", 510, 285, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 314, 45, 18, "Cell 1");
            cellpic1 = Add(new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage }, Cells_TabPage, "cellpic1", 50, 311, 20, 24);
            vBox1 = Add(new TextBox(), Cells_TabPage, "vBox1", 75, 311, 55, 20);
            Temperature_IC1_Temp1_TextBox = Add(new TextBox(), Cells_TabPage, "Temperature_IC1_Temp1_TextBox", 135, 311, 50, 20);
            panel = Add(new Panel(), Cells_TabPage, "Balance_Action_Cell1_Panel", 190, 311, 150, 24);
            Balance_Action_Cell1_None_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell1_None_RadioButton", 0, 2, 45, 20, "");
            Balance_Action_Cell1_Discharge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell1_Discharge_RadioButton", 50, 2, 45, 20, "");
            Balance_Action_Cell1_Charge_RadioButton = Add(new RadioButton(), panel, "Balance_Action_Cell1_Charge_RadioButton", 100, 2, 45, 20, "");
            Balance_Timer_Cell1_TextBox = Add(new TextBox(), Cells_TabPage, "Balance_Timer_Cell1_TextBox", 345, 311, 60, 20);
            LTC3300_Write_Balance_Command_IC1_Cell1_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell1_Bit1_TextBox", 410, 311, 20, 20);
            LTC3300_Write_Balance_Command_IC1_Cell1_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_Cell1_Bit0_TextBox", 432, 311, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell1_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell1_Bit1_TextBox", 460, 311, 20, 20);
            LTC3300_Read_Balance_Command_IC1_Cell1_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_Cell1_Bit0_TextBox", 482, 311, 20, 20);
            LTC3300_Read_Status_IC1_Cell1_GateOK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cell1_GateOK_TextBox", 510, 311, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 340, 530, 18, "CRC 3..0: Write, Read, Status;  Cells not OV, Stack not OV, Temp OK, Unused 2..0");
            Add(new Label(), Cells_TabPage, "", 5, 363, 30, 18, "IC2");
            LTC3300_Write_Balance_Command_IC2_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_CRC_Bit3_TextBox", 40, 360, 20, 20);
            LTC3300_Write_Balance_Command_IC2_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_CRC_Bit2_TextBox", 61, 360, 20, 20);
            LTC3300_Write_Balance_Command_IC2_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_CRC_Bit1_TextBox", 82, 360, 20, 20);
            LTC3300_Write_Balance_Command_IC2_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC2_CRC_Bit0_TextBox", 103, 360, 20, 20);
            LTC3300_Read_Balance_Command_IC2_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_CRC_Bit3_TextBox", 134, 360, 20, 20);
            LTC3300_Read_Balance_Command_IC2_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_CRC_Bit2_TextBox", 155, 360, 20, 20);
            LTC3300_Read_Balance_Command_IC2_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_CRC_Bit1_TextBox", 176, 360, 20, 20);
            LTC3300_Read_Balance_Command_IC2_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC2_CRC_Bit0_TextBox", 197, 360, 20, 20);
            LTC3300_Read_Status_IC2_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_CRC_Bit3_TextBox", 228, 360, 20, 20);
            LTC3300_Read_Status_IC2_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_CRC_Bit2_TextBox", 249, 360, 20, 20);
            LTC3300_Read_Status_IC2_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_CRC_Bit1_TextBox", 270, 360, 20, 20);
            LTC3300_Read_Status_IC2_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_CRC_Bit0_TextBox", 291, 360, 20, 20);
            LTC3300_Read_Status_IC2_Cells_Not_OV_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Cells_Not_OV_TextBox", 322, 360, 20, 20);
            LTC3300_Read_Status_IC2_Stack_Not_OV_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Stack_Not_OV_TextBox", 343, 360, 20, 20);
            LTC3300_Read_Status_IC2_Temp_OK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Temp_OK_TextBox", 364, 360, 20, 20);
            LTC3300_Read_Status_IC2_Unused_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Unused_Bit2_TextBox", 385, 360, 20, 20);
            LTC3300_Read_Status_IC2_Unused_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Unused_Bit1_TextBox", 406, 360, 20, 20);
            LTC3300_Read_Status_IC2_Unused_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC2_Unused_Bit0_TextBox", 427, 360, 20, 20);
            Add(new Label(), Cells_TabPage, "", 5, 389, 30, 18, "IC1");
            LTC3300_Write_Balance_Command_IC1_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_CRC_Bit3_TextBox", 40, 386, 20, 20);
            LTC3300_Write_Balance_Command_IC1_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_CRC_Bit2_TextBox", 61, 386, 20, 20);
            LTC3300_Write_Balance_Command_IC1_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_CRC_Bit1_TextBox", 82, 386, 20, 20);
            LTC3300_Write_Balance_Command_IC1_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Write_Balance_Command_IC1_CRC_Bit0_TextBox", 103, 386, 20, 20);
            LTC3300_Read_Balance_Command_IC1_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_CRC_Bit3_TextBox", 134, 386, 20, 20);
            LTC3300_Read_Balance_Command_IC1_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_CRC_Bit2_TextBox", 155, 386, 20, 20);
            LTC3300_Read_Balance_Command_IC1_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_CRC_Bit1_TextBox", 176, 386, 20, 20);
            LTC3300_Read_Balance_Command_IC1_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Balance_Command_IC1_CRC_Bit0_TextBox", 197, 386, 20, 20);
            LTC3300_Read_Status_IC1_CRC_Bit3_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_CRC_Bit3_TextBox", 228, 386, 20, 20);
            LTC3300_Read_Status_IC1_CRC_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_CRC_Bit2_TextBox", 249, 386, 20, 20);
            LTC3300_Read_Status_IC1_CRC_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_CRC_Bit1_TextBox", 270, 386, 20, 20);
            LTC3300_Read_Status_IC1_CRC_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_CRC_Bit0_TextBox", 291, 386, 20, 20);
            LTC3300_Read_Status_IC1_Cells_Not_OV_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Cells_Not_OV_TextBox", 322, 386, 20, 20);
            LTC3300_Read_Status_IC1_Stack_Not_OV_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Stack_Not_OV_TextBox", 343, 386, 20, 20);
            LTC3300_Read_Status_IC1_Temp_OK_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Temp_OK_TextBox", 364, 386, 20, 20);
            LTC3300_Read_Status_IC1_Unused_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Unused_Bit2_TextBox", 385, 386, 20, 20);
            LTC3300_Read_Status_IC1_Unused_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Unused_Bit1_TextBox", 406, 386, 20, 20);
            LTC3300_Read_Status_IC1_Unused_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Read_Status_IC1_Unused_Bit0_TextBox", 427, 386, 20, 20);
            Balance_Control_Manual_CheckBox = Add(new CheckBox(), Cells_TabPage, "Balance_Control_Manual_CheckBox", 550, 5, 90, 20, "Manual");
            Balance_Control_Timed_CheckBox = Add(new CheckBox(), Cells_TabPage, "Balance_Control_Timed_CheckBox", 645, 5, 90, 20, "Timed");
            LTC3300_Command_Command_Label = Add(new Label(), Cells_TabPage, "LTC3300_Command_Command_Label", 550, 30, 70, 18, "Command");
            LTC3300_Command_Bit2_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Command_Bit2_TextBox", 625, 28, 20, 20);
            LTC3300_Command_Bit1_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Command_Bit1_TextBox", 647, 28, 20, 20);
            LTC3300_Command_Bit0_TextBox = Add(new TextBox(), Cells_TabPage, "LTC3300_Command_Bit0_TextBox", 669, 28, 20, 20);
            LTC3300_Command_Parity_Label = Add(new Label(), Cells_TabPage, "LTC3300_Command_Parity_Label", 692, 30, 50, 18, "Parity");
            Balance_Control_Manual_Write_Command_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Manual_Write_Command_Button", 550, 55, 185, 24, "Write Command");
            Balance_Control_Manual_Execute_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Manual_Execute_Button", 550, 82, 185, 24, "Execute");
            Balance_Control_Manual_Suspend_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Manual_Suspend_Button", 550, 109, 185, 24, "Suspend");
            Balance_Control_Manual_Read_Command_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Manual_Read_Command_Button", 550, 136, 185, 24, "Read Command");
            Balance_Control_Manual_Read_Status_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Manual_Read_Status_Button", 550, 163, 185, 24, "Read Status");
            Balance_Control_Timed_Write_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Timed_Write_Button", 550, 195, 60, 24, "Write");
            Balance_Control_Timed_StartStop_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Timed_StartStop_Button", 613, 195, 60, 24, "Start");
            Balance_Control_Timed_Reset_Button = Add(new Button(), Cells_TabPage, "Balance_Control_Timed_Reset_Button", 676, 195, 60, 24, "Reset");
            Balance_Control_Time_Remaining_Label = Add(new Label(), Cells_TabPage, "Balance_Control_Time_Remaining_Label", 550, 225, 100, 18, "Time Remaining");
            Balance_Control_Time_Remaining_Value_Label = Add(new Label(), Cells_TabPage, "Balance_Control_Time_Remaining_Value_Label", 650, 225, 100, 18, "");
            Balance_Control_Next_Stop_Label = Add(new Label(), Cells_TabPage, "Balance_Control_Next_Stop_Label", 550, 245, 100, 18, "Next Stop");
            Balance_Control_Next_Stop_Value_Label = Add(new Label(), Cells_TabPage, "Balance_Control_Next_Stop_Value_Label", 650, 245, 100, 36, "");
            Add(new Label(), Cells_TabPage, "", 550, 290, 50, 18, "Max V");
            vMaxBox = Add(new TextBox(), Cells_TabPage, "vMaxBox", 605, 288, 60, 20);
            Add(new Label(), Cells_TabPage, "", 550, 315, 50, 18, "Min V");
            vMinBox = Add(new TextBox(), Cells_TabPage, "vMinBox", 605, 313, 60, 20);
            Add(new Label(), Board_TabPage, "", 5, 8, 110, 18, "Model");
            Model_ComboBox = Add(new ComboBox(), Board_TabPage, "Model_ComboBox", 120, 5, 120, 21);
            Model_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Model_ComboBox.Items.AddRange(new object[] { "DC2100A-A", "DC2100A-B", "DC2100A-C", "DC2100A-D" });
            Add(new Label(), Board_TabPage, "", 5, 35, 110, 18, "Cap Demo");
            CapDemo_ComboBox = Add(new ComboBox(), Board_TabPage, "CapDemo_ComboBox", 120, 32, 120, 21);
            CapDemo_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            CapDemo_ComboBox.Items.AddRange(new object[] { "TRUE", "FALSE" });
            Add(new Label(), Board_TabPage, "", 5, 62, 110, 18, "Serial Number");
            SN_TextBox = Add(new TextBox(), Board_TabPage, "SN_TextBox", 120, 59, 120, 20);
            SN_TextBox.ReadOnly = true;
            Add(new Label(), Board_TabPage, "", 5, 89, 110, 18, "FW Rev");
            FW_Rev_TextBox = Add(new TextBox(), Board_TabPage, "FW_Rev_TextBox", 120, 86, 120, 20);
            FW_Rev_TextBox.ReadOnly = true;
            Add(new Label(), Board_TabPage, "", 5, 116, 110, 18, "Chg 12 Cell (A)");
            Average_Charge_Current_12Cell_TextBox = Add(new TextBox(), Board_TabPage, "Average_Charge_Current_12Cell_TextBox", 120, 113, 120, 20);
            Average_Charge_Current_12Cell_TextBox.ReadOnly = true;
            Add(new Label(), Board_TabPage, "", 5, 143, 110, 18, "Dchg 12 Cell (A)");
            Average_Discharge_Current_12Cell_TextBox = Add(new TextBox(), Board_TabPage, "Average_Discharge_Current_12Cell_TextBox", 120, 140, 120, 20);
            Average_Discharge_Current_12Cell_TextBox.ReadOnly = true;
            Add(new Label(), Board_TabPage, "", 5, 170, 110, 18, "Chg 6 Cell (A)");
            Average_Charge_Current_6Cell_TextBox = Add(new TextBox(), Board_TabPage, "Average_Charge_Current_6Cell_TextBox", 120, 167, 120, 20);
            Average_Charge_Current_6Cell_TextBox.ReadOnly = true;
            Add(new Label(), Board_TabPage, "", 5, 197, 110, 18, "Dchg 6 Cell (A)");
            Average_Discharge_Current_6Cell_TextBox = Add(new TextBox(), Board_TabPage, "Average_Discharge_Current_6Cell_TextBox", 120, 194, 120, 20);
            Average_Discharge_Current_6Cell_TextBox.ReadOnly = true;
            Calibration_Data_Button = Add(new Button(), Board_TabPage, "Calibration_Data_Button", 5, 225, 235, 24, "Calibration Data");
            Write_MfgData_Button = Add(new Button(), Board_TabPage, "Write_MfgData_Button", 260, 5, 235, 24, "Write Mfg Data");
            Reset_Mfg_Data_Button = Add(new Button(), Board_TabPage, "Reset_Mfg_Data_Button", 260, 32, 235, 24, "Reset Mfg Data");
            Reset_Mfg_Data_Button.Visible = false;
            Enter_Bootloader_Button = Add(new Button(), Board_TabPage, "Enter_Bootloader_Button", 260, 59, 235, 24, "Enter Bootloader");
            Passive_Balancer_Test_IC1_Checkbox = Add(new CheckBox(), Board_TabPage, "Passive_Balancer_Test_IC1_Checkbox", 260, 88, 235, 20, "Passive Balancer Test IC1");
            Passive_Balancer_Test_IC2_Checkbox = Add(new CheckBox(), Board_TabPage, "Passive_Balancer_Test_IC2_Checkbox", 260, 110, 235, 20, "Passive Balancer Test IC2");
            Temperature_ADC_Test_IC1_Checkbox = Add(new CheckBox(), Board_TabPage, "Temperature_ADC_Test_IC1_Checkbox", 260, 132, 235, 20, "Temperature ADC Test IC1");
            Temperature_ADC_Test_IC2_Checkbox = Add(new CheckBox(), Board_TabPage, "Temperature_ADC_Test_IC2_Checkbox", 260, 154, 235, 20, "Temperature ADC Test IC2");
            Config_Demo_Button = Add(new Button(), Board_TabPage, "Config_Demo_Button", 260, 180, 235, 24, "Demo Configuration");
            Config_Save_Button = Add(new Button(), Board_TabPage, "Config_Save_Button", 260, 207, 150, 24, "Save Configuration");
            Config_Save_NumericUpDown = Add(new NumericUpDown(), Board_TabPage, "Config_Save_NumericUpDown", 415, 209, 80, 20);
            Config_Load_Button = Add(new Button(), Board_TabPage, "Config_Load_Button", 260, 234, 150, 24, "Load Configuration");
            Config_Load_NumericUpDown = Add(new NumericUpDown(), Board_TabPage, "Config_Load_NumericUpDown", 415, 236, 80, 20);
            Config_Save_NumericUpDown.Minimum = 1;
            Config_Load_NumericUpDown.Minimum = 1;
            Data_Log_CheckBox = Add(new CheckBox(), Board_TabPage, "Data_Log_CheckBox", 5, 280, 235, 20, "Data Log");
            Data_Log_Interval_Label = Add(new Label(), Board_TabPage, "Data_Log_Interval_Label", 5, 305, 235, 18, "Interval / Length");
            Data_Log_Interval_TextBox = Add(new TextBox(), Board_TabPage, "Data_Log_Interval_TextBox", 5, 326, 60, 20);
            Data_Log_Interval_ComboBox = Add(new ComboBox(), Board_TabPage, "Data_Log_Interval_ComboBox", 70, 325, 80, 21);
            Data_Log_Length_TextBox = Add(new TextBox(), Board_TabPage, "Data_Log_Length_TextBox", 5, 353, 60, 20);
            Data_Log_Length_ComboBox = Add(new ComboBox(), Board_TabPage, "Data_Log_Length_ComboBox", 70, 352, 80, 21);
            Data_Log_Interval_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Data_Log_Interval_ComboBox.Items.AddRange(new object[] { "Secs", "Mins", "Hours", "Days", "Weeks" });
            Data_Log_Length_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Data_Log_Length_ComboBox.Items.AddRange(new object[] { "Secs", "Mins", "Hours", "Days", "Weeks" });
            Data_Log_Mem_Usage_Label = Add(new Label(), Board_TabPage, "Data_Log_Mem_Usage_Label", 5, 380, 235, 36, "Projected Memory\r\nUsage: 0.00 MB");
            Data_Log_Start_Button = Add(new Button(), Board_TabPage, "Data_Log_Start_Button", 5, 420, 115, 24, "Start");
            Data_Log_Stop_Button = Add(new Button(), Board_TabPage, "Data_Log_Stop_Button", 125, 420, 115, 24, "Stop");
            foreach (Control control in new Control[] { Data_Log_Interval_TextBox, Data_Log_Interval_ComboBox, Data_Log_Length_TextBox, Data_Log_Length_ComboBox, Data_Log_Start_Button, Data_Log_Stop_Button })
                control.Enabled = false;
            ComboBox1 = Add(new ComboBox(), lower, "ComboBox1", 5, 5, 400, 21);
            ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            BulkInCheckBox = Add(new CheckBox(), lower, "BulkInCheckBox", 5, 32, 80, 20, "Bulk IN");
            BulkInSizeTextBox = Add(new TextBox(), lower, "BulkInSizeTextBox", 90, 32, 50, 20);
            BulkOutCheckBox = Add(new CheckBox(), lower, "BulkOutCheckBox", 150, 32, 80, 20, "Bulk OUT");
            BulkOutSizeTextBox = Add(new TextBox(), lower, "BulkOutSizeTextBox", 235, 32, 50, 20);
            Add(new Label(), lower, "", 5, 60, 60, 18, "Provider");
            DeviceProviderTextBox = Add(new TextBox(), lower, "DeviceProviderTextBox", 70, 58, 140, 20);
            Add(new Label(), lower, "", 215, 60, 60, 18, "USB Rev");
            USBRevTextBox = Add(new TextBox(), lower, "USBRevTextBox", 280, 58, 50, 20);
            Add(new Label(), lower, "", 5, 86, 60, 18, "Speed");
            DeviceSpeedTextBox = Add(new TextBox(), lower, "DeviceSpeedTextBox", 70, 84, 140, 20);
            Add(new Label(), lower, "", 215, 86, 60, 18, "Device Rev");
            DeviceRevTextBox = Add(new TextBox(), lower, "DeviceRevTextBox", 280, 84, 50, 20);
            CheckBox2 = Add(new CheckBox(), lower, "CheckBox2", 5, 112, 200, 20, "Unlock Bulk Write");
            txtBulkDataWrite = Add(new TextBox(), lower, "txtBulkDataWrite", 5, 136, 330, 20);
            BulkWriteButton = Add(new Button(), lower, "BulkWriteButton", 340, 134, 100, 24, "Bulk Write");
            txtBulkDataWrite.ReadOnly = true;
            BulkWriteButton.Enabled = false;
            TxtBulkDataRead = Add(new TextBox(), lower, "TxtBulkDataRead", 5, 164, 330, 20);
            BulkReadButton = Add(new Button(), lower, "BulkReadButton", 340, 162, 100, 24, "Bulk Read");
            lstResults = Add(new ListBox(), lower, "lstResults", 450, 5, 400, 180);
            NoteLabel = Add(new Label(), lower, "NoteLabel", 860, 5, 390, 40, "");
            Debug_TextBox = Add(new TextBox(), lower, "Debug_TextBox", 860, 50, 200, 20);
            Debug_TextBox.Visible = false;
            RectangleShape13 = Add(new RectangleShape(), lower, "RectangleShape13", 0, 195, 1255, 130);
            Cell_Present_Context_Menu_Strip = new ContextMenuStrip { Name = "Cell_Present_Context_Menu_Strip" };
            for (int cells = 4; cells <= 12; cells++)
            {
                ToolStripItem item = Cell_Present_Context_Menu_Strip.Items.Add(cells.ToString() + "Cell Configuration");
                item.Name = "Cell" + cells.ToString() + "_ToolStripMenuItem";
                item.Click += Cell_Present_MouseClick;
            }
            AutoReadDataTimer = new Timer();
            sendCommandTimer = new Timer();
            Data_Log_Timer = new Timer();
            noteLabelTimer = new Timer();
            vMatchTimer = new Timer();
            RemovalTimer = new Timer();
            Mfg_PipeTimer = new Timer();
            AutoBulkReadWorker = new BackgroundWorker();
            BulkReadWorker = new BackgroundWorker();
            Mfg_PipeWorker = new BackgroundWorker();
            Load += D33001_Load;
            FormClosing += D33001_FormClosing;
            Closed += D33001_Closed;
            TreeView1.NodeMouseClick += TreeView1_NodeMouseClick;
            SplitContainer1.SplitterMoved += SplitContainer1_SplitterMoved;
            Advanced_Button.Click += divideButton_Click;
            autoReadBox.CheckedChanged += autoReadBox_CheckedChanged;
            ButtonRV.Click += ButtonRV_Click;
            CapBoardBtn.Click += CapBoardBtn_Click;
            ErrLogBtn.Click += ErrLogBtn_Click;
            foreach (TextBox box in new[] { Balance_Timer_Cell1_TextBox, Balance_Timer_Cell2_TextBox, Balance_Timer_Cell3_TextBox, Balance_Timer_Cell4_TextBox, Balance_Timer_Cell5_TextBox, Balance_Timer_Cell6_TextBox, Balance_Timer_Cell7_TextBox, Balance_Timer_Cell8_TextBox, Balance_Timer_Cell9_TextBox, Balance_Timer_Cell10_TextBox, Balance_Timer_Cell11_TextBox, Balance_Timer_Cell12_TextBox })
            {
                box.LostFocus += Balance_Timer_TextBox_LostFocus;
                box.KeyPress += Balance_Timer_EnterPress;
                box.MouseUp += Balance_Timer_MouseUp;
            }
            Balance_Control_Manual_CheckBox.CheckedChanged += Balance_Control_Manual_CheckBox_CheckedChanged;
            Balance_Control_Timed_CheckBox.CheckedChanged += Balance_Control_Timed_CheckBox_CheckedChanged;
            Balance_Control_Manual_Write_Command_Button.Click += Balance_Control_Manual_Write_Command_Button_Click;
            Balance_Control_Manual_Execute_Button.Click += Balance_Control_Manual_Execute_Button_Click;
            Balance_Control_Manual_Suspend_Button.Click += Balance_Control_Manual_Suspend_Button_Click;
            Balance_Control_Manual_Read_Command_Button.Click += Balance_Control_Manual_Read_Command_Button_Click;
            Balance_Control_Manual_Read_Status_Button.Click += Balance_Control_Manual_Read_Status_Button_Click;
            Balance_Control_Timed_Write_Button.Click += Balance_Control_Timed_Write_Button_Click;
            Balance_Control_Timed_StartStop_Button.Click += Balance_Control_Timed_StartStop_Button_Click;
            Balance_Control_Timed_Reset_Button.Click += Balance_Control_Timed_Reset_Button_Click;
            vMaxBox.KeyPress += vMaxBox_Enter;
            vMaxBox.LostFocus += vMaxBox_LostFocus;
            vMinBox.KeyPress += vMinBox_Enter;
            vMinBox.LostFocus += vMinBox_LostFocus;
            Model_ComboBox.SelectedIndexChanged += Model_ComboBox_SelectedIndexChanged;
            CapDemo_ComboBox.SelectedIndexChanged += CapDemo_ComboBox_SelectedIndexChanged;
            Calibration_Data_Button.Click += Calibration_Data_Button_Click;
            Write_MfgData_Button.Click += Write_MfgData_Button_Click;
            Reset_Mfg_Data_Button.Click += Reset_Mfg_Data_Button_Click;
            Enter_Bootloader_Button.Click += Enter_Bootloader_Button_Click;
            Passive_Balancer_Test_IC1_Checkbox.CheckedChanged += Passive_Balancer_Test_IC1_Checkbox_CheckedChanged;
            Passive_Balancer_Test_IC2_Checkbox.CheckedChanged += Passive_Balancer_Test_IC2_Checkbox_CheckedChanged;
            Temperature_ADC_Test_IC1_Checkbox.CheckedChanged += Temperature_ADC_Test_IC1_Checkbox_CheckedChanged;
            Temperature_ADC_Test_IC2_Checkbox.CheckedChanged += Temperature_ADC_Test_IC2_Checkbox_CheckedChanged;
            Config_Demo_Button.Click += Config_Demo_Button_Click;
            Config_Save_Button.Click += Config_Save_Button_Click;
            Config_Load_Button.Click += Config_Load_Button_Click;
            Data_Log_CheckBox.CheckedChanged += LongLogBox_CheckedChanged;
            Data_Log_Interval_ComboBox.SelectedIndexChanged += LTlengthCombo_SelectedIndexChanged;
            Data_Log_Length_ComboBox.SelectedIndexChanged += LTlengthCombo_SelectedIndexChanged;
            Data_Log_Start_Button.Click += longTermStartBtn_Click;
            Data_Log_Stop_Button.Click += longTermStopBtn_Click;
            ComboBox1.SelectedIndexChanged += ComboBox1_SelectedIndexChanged;
            CheckBox2.CheckedChanged += CheckBox2_CheckedChanged;
            BulkWriteButton.Click += BulkWriteButton_Click;
            BulkReadButton.Click += BulkReadButton_Click;
            AutoReadDataTimer.Tick += AutoReadDataTimer_Tick;
            sendCommandTimer.Tick += sendCommandTimer_Tick;
            Data_Log_Timer.Tick += Data_Log_Timer_Tick;
            noteLabelTimer.Tick += noteLabelTimer_Tick;
            vMatchTimer.Tick += vMatchTimer_Tick;
            Mfg_PipeTimer.Tick += Mfg_PipeTimer_Tick;
            AutoBulkReadWorker.DoWork += AutoBulkReadWorker_DoWork;
            AutoBulkReadWorker.RunWorkerCompleted += AutoBulkReadWorker_RunWorkerCompleted;
            BulkReadWorker.DoWork += BulkReadWorker_DoWork;
            BulkReadWorker.RunWorkerCompleted += BulkReadWorker_RunWorkerCompleted;
            Mfg_PipeWorker.DoWork += Mfg_PipeWorker_DoWork;
            Mfg_PipeWorker.RunWorkerCompleted += Mfg_PipeWorker_RunWorkerCompleted;
            ResumeLayout(false);
        }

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
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 5:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 6:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, false };
                        break;
                    }

                case 7:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 8:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 9:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 10:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 11:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                case 12:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }

                default:
                    {
                        currentSelection = new bool[] {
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
                        enable_s = new bool[] { true, true };
                        break;
                    }
            }

            for (int k = 0; k <= 11; k++)
                cellPresent[selectedBoard, k] = currentSelection[k];
            for (int k = 0; k <= 1; k++)
                LTC3300s[selectedBoard, k].Enabled = enable_s[k];

            Board_Summary_Data[selectedBoard].Num_Cells = index + 1;

            fullCommand = "nW";
            shiftNum = 0U;

            fullCommand += selectedBoard.ToString("X2");

            for (int k = 11; k >= 0; k--)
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

            for (j = 0; j < numBoards; j++)
            {
                for (i = 0; i <= 11; i++)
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

            for (int i = 0; i <= 11; i++)
                Voltage_TextBoxes[i].Text = "";
            if (!autoReadBox.Checked)
            {
                Voltage_Update_Flag = true;

                txtBulkDataWrite.Text += "v";
            }

            for (int i = 0; i <= 11; i++)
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

            for (int i = 0; i <= 1; i++)
                LTC3300s[selectedBoard, i].Init(false, Balance_Control_Timed_CheckBox.Checked);

            txtBulkDataWrite.Text += LTC3300_Raw_Read(LTC3300.Command.Read_Balance) + LTC3300_Raw_Read(LTC3300.Command.Read_Status);

            if (Balance_Control_Timed_CheckBox.Checked)
            {
                txtBulkDataWrite.Text += "mR" + selectedBoard.ToString("X2");
            }

            for (int i = 0; i <= 1; i++)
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

                for (int i = 0; i <= 11; i++)
                    CellGrid.Rows[i].HeaderCell.Value = "   Cell " + Conversions.ToString(12 - i);
            }
        }

        private void manageCellGridColors()
        {
            int j, i;

            for (j = 0; j < numBoards; j++)
            {
                for (i = 0; i <= 11; i++)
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
                    Handle_Exception(ex);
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
                    Handle_Exception(ex);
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
                My.MyProject.Forms.SaveLogPopup.sendErrMsg("Data files could not be found, please locate the installation folder.");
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
            // the limits and flags stand at 84 to 91, where Config_Load_Button_Click reads them
            values = values.PadRight(84, '0');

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
            config = config.Remove(start_location, values.Length);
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
                Data_Log_Interval_TextBox.Text = Data_Log.DEFAULT_INTERVAL.ToString();
                Data_Log_Length_TextBox.Text = Data_Log.DEFAULT_LENGTH.ToString();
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
