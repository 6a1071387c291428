namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;

internal partial class OVorUVPopup : Form
{
	public void Set_Text(string action, string condition, int board, bool suspended) { }
}
