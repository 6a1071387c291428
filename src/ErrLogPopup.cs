namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.IO;
using global::System.Windows.Forms;

/// <summary>
/// The error log window: each time it is shown or brought forward it reads the error file anew, up to
/// its newest line.
/// </summary>
internal partial class ErrLogPopup : Form
{
	internal TextBox Error_Log_TextBox;

	public ErrLogPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		ClientSize = new Size(760, 320);
		Name = "ErrLogPopup";
		Text = "Error Log";
		Error_Log_TextBox = new TextBox { Name = "Error_Log_TextBox", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
		Controls.Add(Error_Log_TextBox);
		VisibleChanged += ErrLogPopup_VisibleChanged;
	}

	// ErrLogBtn_Click brings the open window forward with Select().
	protected override void Select(bool directed, bool forward)
	{
		base.Select(directed, forward);
		ErrLogPopup_VisibleChanged(this, EventArgs.Empty);
	}

	private void ErrLogPopup_VisibleChanged(object sender, EventArgs e)
	{
		Error_File error_File = My.MyProject.Forms.D33001.Error_File;
		if (!Visible || error_File == null) return;
		using (StreamReader reader = new StreamReader(new FileStream(error_File.filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			Error_Log_TextBox.Text = reader.ReadToEnd();
		Error_Log_TextBox.SelectionStart = Error_Log_TextBox.TextLength;
		Error_Log_TextBox.ScrollToCaret();
	}
}
