/*
 * Keeps the signal check boxes and the chart's series in step through Signals. A user's tick goes
 * through Get_Signal, which reads the box's name as a signal and puts the selected board on it,
 * and then to Add_Signal or Remove_Signal. Update_GUI_CheckBoxes goes the other way, from the
 * graphed signals to the boxes. Code that sets boxes itself raises Updating_CheckBoxes first, so
 * the handler does not act on those changes.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Collections.Generic;
using global::System.Drawing;
using global::System.Windows.Forms;
using global::System.Windows.Forms.DataVisualization.Charting;
using global::Microsoft.VisualBasic.PowerPacks;

/// <summary>
/// Plots the signals checked for the selected board (cells, temperatures, board and stack
/// summaries) through one Graphed_Signal_Group, and saves them to a CSV file.
/// </summary>
internal partial class GraphData : Form
{
	internal Chart Chart1;
	internal Label Board_Count_Label;
	internal Label Board_Selected_Number_Label;
	internal CheckBox Enable_CheckBox;
	internal Button Save_CSV_Button;
	internal RectangleShape RectangleShape1;
	internal VScrollBar ScrollBar;
	/// <summary>
	/// These labels are made when the fields are set up because InitializeComponent gathers them
	/// into arrays before placing them, and a field that was still null would put null in the
	/// array.
	/// </summary>
	internal Label Stack_Summary_Sum_Label = new Label(), Stack_Summary_Average_Label = new Label(), Stack_Summary_Min_Cell_Voltage_Label = new Label(), Stack_Summary_Max_Cell_Voltage_Label = new Label(), Stack_Summary_Min_Temperature_Label = new Label(), Stack_Summary_Max_Temperature_Label = new Label();
	internal Label Board_Summary_Sum_Label = new Label(), Board_Summary_Average_Label = new Label(), Board_Summary_Min_Cell_Voltage_Label = new Label(), Board_Summary_Max_Cell_Voltage_Label = new Label(), Board_Summary_Min_Temperature_Label = new Label(), Board_Summary_Max_Temperature_Label = new Label();
	// One box per signal; each Name is read back by Graphed_Signal_Group.Get_Signal_Type_From_Name.
	internal List<CheckBox> Signal_CheckBoxes = new List<CheckBox>();
	internal Graphed_Signal_Group Signals;
	public bool Opened;
	private bool Updating_CheckBoxes;

	public GraphData()
	{
		InitializeComponent();
		// one slot for every box of a board
		Signals = new Graphed_Signal_Group(Signal_CheckBoxes.Count, Chart1);
	}

	private CheckBox Add_Signal_CheckBox(string name, int x, int y, string text)
	{
		var box = D33001.Add(new CheckBox(), this, name, x, y, 85, 20, text);
		box.CheckedChanged += Signal_CheckBox_CheckedChanged;
		Signal_CheckBoxes.Add(box);
		return box;
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		ClientSize = new Size(915, 625);
		Name = "GraphData";
		StartPosition = FormStartPosition.Manual;
		Text = "Graph Data";
		D33001.Add(new Label(), this, "", 10, 12, 50, 18, "Boards:");
		Board_Count_Label = D33001.Add(new Label(), this, "Board_Count_Label", 60, 12, 40, 18, "0");
		D33001.Add(new Label(), this, "", 110, 12, 95, 18, "Selected Board:");
		Board_Selected_Number_Label = D33001.Add(new Label(), this, "Board_Selected_Number_Label", 205, 12, 40, 18, "N/A");
		Enable_CheckBox = D33001.Add(new CheckBox(), this, "Enable_CheckBox", 260, 10, 130, 20, "Read Data");
		Save_CSV_Button = D33001.Add(new Button(), this, "Save_CSV_Button", 400, 8, 100, 24, "Save CSV");
		Chart1 = D33001.Add(new Chart(), this, "Chart1", 5, 45, 600, 575);
		D33001.Add(new Label(), this, "", 615, 45, 75, 18, "Cells");
		D33001.Add(new Label(), this, "", 700, 45, 75, 18, "Temps");
		for (int n = 1; n <= 12; n++)
		{
			Add_Signal_CheckBox("Cell_" + n.ToString() + "_CheckBox", 615, 44 + n * 22, "Cell " + n.ToString());
			Add_Signal_CheckBox("Temp_" + n.ToString() + "_CheckBox", 700, 44 + n * 22, "Temp " + n.ToString());
		}

		D33001.Add(new Label(), this, "", 615, 340, 145, 18, "Board Summary");
		D33001.Add(new Label(), this, "", 765, 340, 145, 18, "Stack Summary");
		// in Summary_Signal_SubType order
		string[] names = { "Sum_Cells", "Ave_Cell", "Max_Cell", "Min_Cell", "Max_Temp", "Min_Temp" };
		string[] texts = { "Sum", "Average", "Max Cell", "Min Cell", "Max Temp", "Min Temp" };
		string[] label_names = { "Sum", "Average", "Max_Cell_Voltage", "Min_Cell_Voltage", "Max_Temperature", "Min_Temperature" };
		Label[] board_labels = { Board_Summary_Sum_Label, Board_Summary_Average_Label, Board_Summary_Max_Cell_Voltage_Label, Board_Summary_Min_Cell_Voltage_Label, Board_Summary_Max_Temperature_Label, Board_Summary_Min_Temperature_Label };
		Label[] stack_labels = { Stack_Summary_Sum_Label, Stack_Summary_Average_Label, Stack_Summary_Max_Cell_Voltage_Label, Stack_Summary_Min_Cell_Voltage_Label, Stack_Summary_Max_Temperature_Label, Stack_Summary_Min_Temperature_Label };
		for (int n = 0; n <= 5; n++)
		{
			Add_Signal_CheckBox("Board_Summary_" + names[n] + "_CheckBox", 615, 362 + n * 24, texts[n]);
			D33001.Add(board_labels[n], this, "Board_Summary_" + label_names[n] + "_Label", 700, 364 + n * 24, 60, 18, "");
			Add_Signal_CheckBox("Stack_Summary_" + names[n] + "_CheckBox", 765, 362 + n * 24, texts[n]);
			D33001.Add(stack_labels[n], this, "Stack_Summary_" + label_names[n] + "_Label", 850, 364 + n * 24, 60, 18, "");
		}

		ScrollBar = D33001.Add(new VScrollBar(), this, "ScrollBar", 0, 0, 17, 625);
		ScrollBar.Dock = DockStyle.Right;
		// added last, so it lies behind the board labels
		RectangleShape1 = D33001.Add(new RectangleShape(), this, "RectangleShape1", 0, 0, 510, 40);
		Load += GraphData_Load;
		FormClosed += GraphData_FormClosed;
		Save_CSV_Button.Click += Save_CSV_Button_Click;
		ResumeLayout(false);
	}

	private void GraphData_Load(object sender, EventArgs e)
	{
		Opened = true;
		Update_GUI_CheckBoxes();
	}

	private void GraphData_FormClosed(object sender, FormClosedEventArgs e)
	{
		Opened = false;
	}

	// Stack summaries belong to no board and are kept as board 0; the others are the selected board's.
	private bool Get_Signal(CheckBox box, ref Graphed_Signal.Signal_Type type, ref int board_num, ref int other_num)
	{
		bool found = Signals.Get_Signal_Type_From_Name(box.Name, ref type, ref board_num, ref other_num);
		// The board read from the name is replaced, so one set of boxes serves whichever board is
		// selected.
		board_num = type == Graphed_Signal.Signal_Type.Stack_Summary ? 0 : My.MyProject.Forms.D33001.selectedBoard;
		return found;
	}

	private void Signal_CheckBox_CheckedChanged(object sender, EventArgs e)
	{
		if (Updating_CheckBoxes)
			return;
		var box = (CheckBox)sender;
		var type = Graphed_Signal.Signal_Type.Unassigned;
		int board_num = 0, other_num = 0;
		if (!Get_Signal(box, ref type, ref board_num, ref other_num))
			return;

		if (box.Checked)
		{
			// temperatures are plotted against the secondary axis
			bool summary = type == Graphed_Signal.Signal_Type.Stack_Summary | type == Graphed_Signal.Signal_Type.Board_Summary;
			// This relies on Max_Temp and Min_Temp being the last summary subtypes, in the order
			// the names array in InitializeComponent lists them.
			bool secondary_y_axis = type == Graphed_Signal.Signal_Type.Temperature | (summary & other_num >= (int)Graphed_Signal.Summary_Signal_SubType.Max_Temp);
			if (!Signals.Add_Signal(type, board_num, other_num, secondary_y_axis))
			{
				// The group refused the signal, so the tick is undone with the flag raised;
				// without the flag the handler would run again and call Remove_Signal for a signal
				// that was never added.
				Updating_CheckBoxes = true;
				box.Checked = false;
				Updating_CheckBoxes = false;
			}
		}
		else
			Signals.Remove_Signal(type, board_num, other_num);

		Chart1.Invalidate();
	}

	public void Update_GUI_Plot()
	{
		Signals.Update_Data_Points();
		Signals.Update_GUI();
		Chart1.Invalidate();
	}

	public void Update_GUI_CheckBoxes()
	{
		Updating_CheckBoxes = true;
		foreach (CheckBox box in Signal_CheckBoxes)
		{
			var type = Graphed_Signal.Signal_Type.Unassigned;
			int board_num = 0, other_num = 0;
			Get_Signal(box, ref type, ref board_num, ref other_num);
			bool graphed = false;
			foreach (Graphed_Signal signal in Signals.Graphed_Signals)
				graphed |= signal.type == type & signal.board_num == board_num & signal.other_num == other_num;
			box.Checked = graphed;
		}

		Updating_CheckBoxes = false;
	}

	public void Reset()
	{
		// The group is emptied first and the boxes are then cleared with the flag raised, so no
		// Remove_Signal runs for each box.
		Signals.Reset();
		Updating_CheckBoxes = true;
		foreach (CheckBox box in Signal_CheckBoxes)
			box.Checked = false;
		Updating_CheckBoxes = false;
		Chart1.Invalidate();
	}

	private void Save_CSV_Button_Click(object sender, EventArgs e)
	{
		using var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*", DefaultExt = "csv" };
		if (dialog.ShowDialog() == DialogResult.OK)
			Signals.Output_CSV(dialog.FileName);
	}
}
