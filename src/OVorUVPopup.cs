namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.Windows.Forms;

/// <summary>
/// Tells that an action (balancing, charging, discharging) was suspended or refused because a
/// board is in over- or under-voltage.
/// </summary>
internal partial class OVorUVPopup : Form
{
	internal Label Message_Label;
	internal Button OK_Button;

	public OVorUVPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		ClientSize = new Size(360, 90);
		Name = "OVorUVPopup";
		Text = "OV/UV";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		ShowInTaskbar = false;
		Message_Label = new Label { Name = "Message_Label", Location = new Point(12, 12), Size = new Size(336, 36) };
		OK_Button = new Button { Name = "OK_Button", Text = "OK", Location = new Point(142, 56), Size = new Size(75, 24) };
		OK_Button.Click += OK_Button_Click;
		Controls.Add(Message_Label);
		Controls.Add(OK_Button);
		AcceptButton = OK_Button;
		ResumeLayout(false);
	}

	// The board is zero-based in the program and shown counted from 1.
	public void Set_Text(string action, string condition, int board, bool suspended)
	{
		Message_Label.Text = action + (suspended ? " suspended" : " refused") + " due to " + condition + " on board " + (board + 1).ToString() + ".";
	}

	private void OK_Button_Click(object sender, EventArgs e)
	{
		Close();
	}
}
