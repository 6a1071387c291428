/*
 * A small window that shows a given message until OK closes it.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.Windows.Forms;

/// <summary>
/// A message window: sendErrMsg shows the message it is given.
/// </summary>
internal partial class SaveLogPopup : Form
{
	internal Label Message_Label;
	internal Button OK_Button;

	public SaveLogPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		ClientSize = new Size(400, 100);
		Name = "SaveLogPopup";
		Text = "DC2100A";
		Message_Label = new Label { Name = "Message_Label", Location = new Point(10, 10), Size = new Size(380, 50) };
		OK_Button = new Button { Name = "OK_Button", Location = new Point(160, 65), Size = new Size(80, 24), Text = "OK" };
		Controls.Add(Message_Label);
		Controls.Add(OK_Button);
		AcceptButton = OK_Button;
		OK_Button.Click += OK_Button_Click;
	}

	public void sendErrMsg(string message)
	{
		Message_Label.Text = message;
		// Show is not modal, so sendErrMsg returns at once.
		Show();
	}

	private void OK_Button_Click(object sender, EventArgs e)
	{
		Close();
	}
}
