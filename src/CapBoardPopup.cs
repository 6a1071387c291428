namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.Windows.Forms;
using global::System.Windows.Forms.DataVisualization.Charting;
using global::Microsoft.VisualBasic.PowerPacks;

/// <summary>
/// The supercap demo window, opened by the main window's CapBoardBtn when board 0 is a capacitor
/// demo. The main window fills its labels and reads its boxes; its buttons call back into the
/// main window.
/// </summary>
internal partial class CapBoardPopup : Form
{
	internal Chart Chart1;
	internal CheckBox ChgBox, DchgBox, VMBox, Enable_CheckBox;
	internal Button balStartBtn, balStopBtn, DataBtn;
	internal Label Stack_Voltage_Value_Label, Average_Voltage_Value_Label, timeRemainLabel, nextStopLabel;
	internal RectangleShape RectangleShape1, RectangleShape13;
	internal VScrollBar ScrollBar;
	public bool Opened;
	Graphed_Signal_Group Cell_Signals;

	public CapBoardPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		ClientSize = new Size(780, 420);
		Name = "CapBoardPopup";
		Text = "Supercap Demo";
		StartPosition = FormStartPosition.Manual;
		D33001.Add(new Label(), this, "", 10, 10, 110, 18, "Stack Voltage:");
		Stack_Voltage_Value_Label = D33001.Add(new Label(), this, "Stack_Voltage_Value_Label", 120, 10, 90, 18, "0.0000 V");
		D33001.Add(new Label(), this, "", 10, 32, 110, 18, "Average Voltage:");
		Average_Voltage_Value_Label = D33001.Add(new Label(), this, "Average_Voltage_Value_Label", 120, 32, 90, 18, "0.0000 V");
		D33001.Add(new Label(), this, "", 10, 54, 110, 18, "Time Remaining:");
		timeRemainLabel = D33001.Add(new Label(), this, "timeRemainLabel", 10, 74, 200, 18, "");
		D33001.Add(new Label(), this, "", 10, 96, 110, 18, "Next Stop:");
		nextStopLabel = D33001.Add(new Label(), this, "nextStopLabel", 10, 116, 200, 18, "");
		Enable_CheckBox = D33001.Add(new CheckBox(), this, "Enable_CheckBox", 10, 145, 200, 20, "Enable Updates");
		ChgBox = D33001.Add(new CheckBox(), this, "ChgBox", 10, 170, 200, 20, "Charge");
		DchgBox = D33001.Add(new CheckBox(), this, "DchgBox", 10, 192, 200, 20, "Discharge");
		VMBox = D33001.Add(new CheckBox(), this, "VMBox", 10, 214, 200, 20, "Voltage Matching");
		balStartBtn = D33001.Add(new Button(), this, "balStartBtn", 10, 245, 95, 24, "Start");
		balStopBtn = D33001.Add(new Button(), this, "balStopBtn", 115, 245, 95, 24, "Stop");
		balStopBtn.Enabled = false;
		DataBtn = D33001.Add(new Button(), this, "DataBtn", 10, 275, 200, 24, "Calibration Data");
		Chart1 = D33001.Add(new Chart(), this, "Chart1", 225, 5, 530, 410);
		ScrollBar = D33001.Add(new VScrollBar(), this, "ScrollBar", 760, 0, 20, 420);
		RectangleShape13 = D33001.Add(new RectangleShape(), this, "RectangleShape13", 0, 0, 220, 420);
		RectangleShape1 = D33001.Add(new RectangleShape(), this, "RectangleShape1", 0, 0, 780, 420);
		Cell_Signals = new Graphed_Signal_Group(12, Chart1);
		ChgBox.Click += ChgBox_Click;
		DchgBox.Click += ChgBox_Click;
		balStartBtn.Click += balStartBtn_Click;
		balStopBtn.Click += balStopBtn_Click;
		DataBtn.Click += DataBtn_Click;
		VisibleChanged += CapBoardPopup_VisibleChanged;
		FormClosing += CapBoardPopup_FormClosing;
		ResumeLayout(false);
	}

	private void CapBoardPopup_VisibleChanged(object sender, EventArgs e)
	{
		Opened = Visible;
	}

	// Closing only hides the window, so the boxes and buttons keep the state the main window set.
	private void CapBoardPopup_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (e.CloseReason == CloseReason.UserClosing)
		{
			e.Cancel = true;
			Hide();
		}
	}

	// Charge and discharge are one at a time: checking one unchecks the other, and the board is
	// told the one left ("pC", "pD") or neither ("pN").
	private void ChgBox_Click(object sender, EventArgs e)
	{
		D33001 main = My.MyProject.Forms.D33001;
		if (((CheckBox)sender).Checked)
			(sender == ChgBox ? DchgBox : ChgBox).Checked = false;
		main.capBoardChg = ChgBox.Checked;
		main.capBoardDchg = DchgBox.Checked;
		main.txtBulkDataWrite.Text = ChgBox.Checked ? "pC" : DchgBox.Checked ? "pD" : "pN";
		main.writeReadManager();
	}

	// As the main window's Start, which it enables only in timed mode: the balance times are
	// blank otherwise.
	private void balStartBtn_Click(object sender, EventArgs e)
	{
		if (My.MyProject.Forms.D33001.Balance_Control_Timed_CheckBox.Checked)
			My.MyProject.Forms.D33001.startBalancing();
	}

	private void balStopBtn_Click(object sender, EventArgs e)
	{
		My.MyProject.Forms.D33001.stopBalancing(true, false);
	}

	private void DataBtn_Click(object sender, EventArgs e)
	{
		My.MyProject.Forms.D33001.Open_Calibration_Data_Window();
	}

	/// <summary>
	/// Takes one sample of the selected board's twelve cell voltages and redraws the chart. The
	/// cells are (re)assigned whenever the selected board is not the one plotted.
	/// </summary>
	public void Update_GUI_Plot()
	{
		int board = My.MyProject.Forms.D33001.selectedBoard;
		if (Cell_Signals.Graphed_Signals[0].type == Graphed_Signal.Signal_Type.Unassigned | Cell_Signals.Graphed_Signals[0].board_num != board)
		{
			Cell_Signals.Reset();
			for (int cell = 0; cell <= 11; cell++)
				Cell_Signals.Add_Signal(Graphed_Signal.Signal_Type.Cell_Voltage, board, cell);
		}

		Cell_Signals.Update_Data_Points();
		Cell_Signals.Update_GUI();
		Chart1.Invalidate();
	}
}
