namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;

internal partial class DataInputPopup : Form
{
	internal Label Board_Count_Label = new Label();
	internal Label Board_Selected_Number_Label = new Label();
	internal DataGridView DataGrid = new DataGridView();
	internal DataGridViewTextBoxColumn Cap = new DataGridViewTextBoxColumn();
	public bool Capacity_Changed;
	public bool Currents_Changed;

	public DataInputPopup()
	{
		DataGrid.Columns.Add(Cap);
		DataGrid.AllowUserToAddRows = false;
	}

	public void Cal_Data_Capacity_Write() { }
	public void Cal_Data_Currents_Write() { }
}
