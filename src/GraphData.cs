namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;
using global::Microsoft.VisualBasic.PowerPacks;

internal partial class GraphData : Form
{
	internal Label Board_Count_Label = new Label();
	internal Label Board_Selected_Number_Label = new Label();
	internal CheckBox Enable_CheckBox = new CheckBox();
	internal RectangleShape RectangleShape1 = new RectangleShape();
	internal VScrollBar ScrollBar = new VScrollBar();
	internal Label Stack_Summary_Sum_Label = new Label(), Stack_Summary_Average_Label = new Label(), Stack_Summary_Min_Cell_Voltage_Label = new Label(), Stack_Summary_Max_Cell_Voltage_Label = new Label(), Stack_Summary_Min_Temperature_Label = new Label(), Stack_Summary_Max_Temperature_Label = new Label();
	internal Label Board_Summary_Sum_Label = new Label(), Board_Summary_Average_Label = new Label(), Board_Summary_Min_Cell_Voltage_Label = new Label(), Board_Summary_Max_Cell_Voltage_Label = new Label(), Board_Summary_Min_Temperature_Label = new Label(), Board_Summary_Max_Temperature_Label = new Label();
	public bool Opened;

	public void Reset() { }
	public void Update_GUI_Plot() { }
	public void Update_GUI_CheckBoxes() { }
}
