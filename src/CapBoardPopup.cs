namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;
using global::Microsoft.VisualBasic.PowerPacks;

internal partial class CapBoardPopup : Form
{
	internal CheckBox ChgBox = new CheckBox(), DchgBox = new CheckBox(), VMBox = new CheckBox(), Enable_CheckBox = new CheckBox();
	internal Button balStartBtn = new Button(), balStopBtn = new Button(), DataBtn = new Button();
	internal Label Stack_Voltage_Value_Label = new Label(), Average_Voltage_Value_Label = new Label(), timeRemainLabel = new Label(), nextStopLabel = new Label();
	internal RectangleShape RectangleShape1 = new RectangleShape(), RectangleShape13 = new RectangleShape();
	internal VScrollBar ScrollBar = new VScrollBar();
	public bool Opened;

	public void Update_GUI_Plot() { }
}
