namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.Windows.Forms;
using global::Microsoft.VisualBasic.CompilerServices;

/// <summary>
/// The calibration data window: the capacities and the charge and discharge currents the selected
/// board keeps in its EEPROM, one row a cell with row 0 for cell 12. The main window adds the rows
/// and fills them; a user's edit marks the data to be written.
/// </summary>
internal partial class DataInputPopup : Form
{
	internal Label Board_Count_Label;
	internal Label Board_Selected_Number_Label;
	internal DataGridView DataGrid;
	internal DataGridViewTextBoxColumn Cap;
	internal DataGridViewTextBoxColumn Charge_Current;
	internal DataGridViewTextBoxColumn Discharge_Current;
	internal Button Write_Button;
	public bool Capacity_Changed;
	public bool Currents_Changed;

	public DataInputPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		ClientSize = new Size(472, 358);
		Name = "DataInputPopup";
		Text = "Calibration Data";
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		StartPosition = FormStartPosition.Manual;
		D33001.Add(new Label(), this, "", 5, 8, 60, 18, "Boards:");
		Board_Count_Label = D33001.Add(new Label(), this, "Board_Count_Label", 70, 8, 40, 18, "0");
		D33001.Add(new Label(), this, "", 130, 8, 60, 18, "Selected:");
		Board_Selected_Number_Label = D33001.Add(new Label(), this, "Board_Selected_Number_Label", 195, 8, 40, 18, "N/A");
		DataGrid = D33001.Add(new DataGridView(), this, "DataGrid", 5, 30, 462, 292);
		DataGrid.AllowUserToAddRows = false;
		DataGrid.AllowUserToDeleteRows = false;
		DataGrid.AllowUserToResizeRows = false;
		DataGrid.RowHeadersWidth = 85;
		// Columns in the order of D33001.Calibration_Column.
		Cap = new DataGridViewTextBoxColumn { Name = "Cap", HeaderText = "Capacity (Ah)", Width = 100, SortMode = DataGridViewColumnSortMode.NotSortable };
		Charge_Current = new DataGridViewTextBoxColumn { Name = "Charge_Current", HeaderText = "Charge Current (A)", Width = 130, SortMode = DataGridViewColumnSortMode.NotSortable };
		Discharge_Current = new DataGridViewTextBoxColumn { Name = "Discharge_Current", HeaderText = "Discharge Current (A)", Width = 140, SortMode = DataGridViewColumnSortMode.NotSortable };
		DataGrid.Columns.AddRange(new DataGridViewColumn[] { Cap, Charge_Current, Discharge_Current });
		Write_Button = D33001.Add(new Button(), this, "Write_Button", 5, 328, 100, 24, "Write");
		DataGrid.CellValueChanged += DataGrid_CellValueChanged;
		Write_Button.Click += Write_Button_Click;
		FormClosing += DataInputPopup_FormClosing;
		ResumeLayout(false);
	}

	// The main window keeps the rows, labels and header of this one window, so closing it hides it.
	private void DataInputPopup_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (e.CloseReason == CloseReason.UserClosing)
		{
			e.Cancel = true;
			Hide();
		}
	}

	// Only a user's edit marks the data as changed; the main window filling the grid does not.
	private void DataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		if (!DataGrid.IsCurrentCellInEditMode || e.RowIndex < 0)
			return;
		if (e.ColumnIndex == (int)D33001.Calibration_Column.Capacity)
			Capacity_Changed = true;
		else
		{
			Currents_Changed = true;
		}
	}

	private void Write_Button_Click(object sender, EventArgs e)
	{
		DataGrid.EndEdit();
		if (Capacity_Changed)
			Cal_Data_Capacity_Write();
		if (Currents_Changed)
			Cal_Data_Currents_Write();
	}

	/// <summary>
	/// Writes the capacities to the selected board in the layout of the g reply's item 0 (cell 1
	/// first, Ah or F x 128 as 4 hex) and reads them back.
	/// </summary>
	public void Cal_Data_Capacity_Write()
	{
		D33001 main = My.MyProject.Forms.D33001;
		string board = main.selectedBoard.ToString("X2");
		string item = ((int)D33001.EEPROM_Item_Type.Cap).ToString();
		string CommandToSend = "gW" + board + item;

		try
		{
			for (int cell = 0; cell <= 11; cell++)
			{
				float capacity = Conversions.ToSingle(DataGrid.Rows[11 - cell].Cells[(int)D33001.Calibration_Column.Capacity].Value);
				CommandToSend += ((int)Math.Max(0, Math.Min(0xFFFF, Math.Round(capacity * 128)))).ToString("X4");
			}
			CommandToSend += "gR" + board + item;

			main.txtBulkDataWrite.Text = CommandToSend;
			main.writeReadManager();
		}
		catch (Exception ex)
		{
			main.Handle_Exception(ex);
		}
	}

	/// <summary>
	/// Writes the currents to the selected board in the layout of the g reply's item 1 (cell 1
	/// first, charge then discharge, each a signed trim of 1/256 of the board's 6-cell average) and
	/// reads them back; in manufacturing mode the reply is then recorded in the manufacturing file.
	/// </summary>
	public void Cal_Data_Currents_Write()
	{
		D33001 main = My.MyProject.Forms.D33001;
		string board = main.selectedBoard.ToString("X2");
		string item = ((int)D33001.EEPROM_Item_Type.Currrent).ToString();
		string CommandToSend = "gW" + board + item;
		float charge_average = main.Board_ID_Data[main.selectedBoard].Average_Charge_Current_6Cell;
		float discharge_average = main.Board_ID_Data[main.selectedBoard].Average_Discharge_Current_6Cell;

		try
		{
			for (int cell = 0; cell <= 11; cell++)
			{
				DataGridViewRow row = DataGrid.Rows[11 - cell];
				CommandToSend += Current_Trim(row.Cells[(int)D33001.Calibration_Column.Charge_Currrent].Value, charge_average);
				CommandToSend += Current_Trim(row.Cells[(int)D33001.Calibration_Column.Discharge_Currrent].Value, discharge_average);
			}
			CommandToSend += "gR" + board + item;

			if (main.Mfg_Enabled)
				main.Cal_Pending = true;

			main.txtBulkDataWrite.Text = CommandToSend;
			main.writeReadManager();
		}
		catch (Exception ex)
		{
			main.Handle_Exception(ex);
		}
	}

	// A current as the signed byte the board stores: (current - average) * 256 / average, 2 hex.
	private static string Current_Trim(object current, float average)
	{
		double trim = Math.Round((Conversions.ToSingle(current) - average) * D33001.CURRENT_SCALE_FACTOR / average);
		return ((int)Math.Max(sbyte.MinValue, Math.Min(sbyte.MaxValue, trim)) & 0xFF).ToString("X2");
	}
}
