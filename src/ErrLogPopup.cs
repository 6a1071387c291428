namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;

internal partial class ErrLogPopup : Form
{
}
