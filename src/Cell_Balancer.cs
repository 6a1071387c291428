/*
 * Backs one cell's balancing controls on a form: three radio buttons choose no action, discharge
 * or charge, two boxes show the chosen two-bit code, and others show the bits read back, a status
 * bit and an optional timer. The copy fields hold the last committed selection and timer. The
 * write-bit and timer boxes are shaded while the form differs from those copies, until
 * Write_Action_Set or Balance_Time_Set commits. Read values arrive through Set_Read_Action and
 * Set_Status, and the Update_*_GUI methods show bits that the caller has already encoded.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.Drawing;
using global::System.Windows.Forms;
using global::Microsoft.VisualBasic.CompilerServices;
using global::TellaLix.DemoBoards.DC2100A.My;

public class Cell_Balancer
{
	public enum Balance_Action
	{
		None,
		Discharge,
		Charge
	}

	/// <summary>
	/// Step that Balance_Time_Changed rounds the timer to. BALANCE_TIME_MAX is the upper clamp
	/// applied before rounding.
	/// </summary>
	public const float BALANCE_TIME_RESOLUTION = 0.25f;

	public const float BALANCE_TIME_MAX = 8191.75f;

	public const string BALANCE_TIME_FORMAT = "0.00";

	public const int BALANCE_COMMAND_SIZE = 2;

	public Color DISABLED_COLOR;

	public Color ENABLED_COLOR;

	public Color CHANGED_COLOR;

	private RadioButton none_radio_button;

	private RadioButton discharge_radio_button;

	private RadioButton charge_radio_button;

	private TextBox[] write_command_text_box;

	private TextBox[] read_command_text_box;

	private TextBox status_text_box;

	private TextBox balance_timer_text_box;

	/// <summary>
	/// Timer value last committed by Balance_Time_Set. The timer box is shaded CHANGED_COLOR while
	/// its rounded value differs from this.
	/// </summary>
	public float balance_time_copy;

	/// <summary>
	/// Selection last committed by Write_Action_Set or Set_Write_Action. Disable and a clearing
	/// Init reset it to None.
	/// </summary>
	public Balance_Action write_balance_action_copy;

	/// <summary>
	/// Action and status bit last read back through Set_Read_Action and Set_Status.
	/// Get_Combined_Balance_Action combines them.
	/// </summary>
	public Balance_Action read_balance_action_copy;

	public bool read_status_copy;

	/// <summary>
	/// Shared CheckedChanged handler. It arrives by ref, but the field keeps the delegate value as
	/// it was at construction.
	/// </summary>
	public EventHandler radio_button_eventhandler;

	public Cell_Balancer(int cell_num, TextBox balance_timer_text_box, RadioButton none_radio_button, RadioButton discharge_radio_button, RadioButton charge_radio_button, TextBox write_command_text_box_bit1, TextBox write_command_text_box_bit0, TextBox read_command_text_box_bit1, TextBox read_command_text_box_bit0, TextBox status_text_box, ref EventHandler radio_button_eventhandler)
	{
		DISABLED_COLOR = Color.Silver;
		ENABLED_COLOR = Color.White;
		CHANGED_COLOR = Color.LightGray;
		// Both arrays are indexed by bit position, so the bit0 box goes in index 0 and the bit1
		// box in index 1.
		write_command_text_box = new TextBox[3];
		read_command_text_box = new TextBox[3];
		this.balance_timer_text_box = balance_timer_text_box;
		this.none_radio_button = none_radio_button;
		this.discharge_radio_button = discharge_radio_button;
		this.charge_radio_button = charge_radio_button;
		write_command_text_box[0] = write_command_text_box_bit0;
		write_command_text_box[1] = write_command_text_box_bit1;
		read_command_text_box[0] = read_command_text_box_bit0;
		read_command_text_box[1] = read_command_text_box_bit1;
		this.status_text_box = status_text_box;
		this.radio_button_eventhandler = radio_button_eventhandler;
	}

	public void Init(bool Clear = true, bool Timed = false)
	{
		// The handler is detached so the Checked changes below don't raise it, and it is attached
		// again at the end. Repeated calls therefore leave it attached once.
		none_radio_button.CheckedChanged -= radio_button_eventhandler;
		discharge_radio_button.CheckedChanged -= radio_button_eventhandler;
		charge_radio_button.CheckedChanged -= radio_button_eventhandler;
		if (Clear)
		{
			balance_time_copy = 0f;
			write_balance_action_copy = Balance_Action.None;
			read_balance_action_copy = Balance_Action.None;
			read_status_copy = false;
			none_radio_button.Checked = true;
			discharge_radio_button.Checked = false;
			charge_radio_button.Checked = false;
			write_command_text_box[0].Text = "";
			write_command_text_box[1].Text = "";
			read_command_text_box[0].Text = "";
			read_command_text_box[1].Text = "";
			status_text_box.Text = "";
			if (Timed)
			{
				// In timed mode the cleared timer shows 0.00, the same format Balance_Time_Changed
				// writes. Otherwise the box is left blank.
				balance_timer_text_box.Text = "0.00";
			}
			else
			{
				balance_timer_text_box.Text = "";
			}
		}
		else
		{
			// Without clearing, the radios are set back to the committed selection so form and
			// copy agree again. Only the read-back, status and timer boxes are blanked.
			switch (write_balance_action_copy)
			{
			case Balance_Action.None:
				none_radio_button.Checked = true;
				break;
			case Balance_Action.Discharge:
				discharge_radio_button.Checked = true;
				break;
			case Balance_Action.Charge:
				charge_radio_button.Checked = true;
				break;
			}
			read_command_text_box[0].Text = "";
			read_command_text_box[1].Text = "";
			status_text_box.Text = "";
			balance_timer_text_box.Text = "";
		}
		none_radio_button.CheckedChanged += radio_button_eventhandler;
		discharge_radio_button.CheckedChanged += radio_button_eventhandler;
		charge_radio_button.CheckedChanged += radio_button_eventhandler;
	}

	public void Enable(bool Timed = false)
	{
		none_radio_button.Enabled = true;
		discharge_radio_button.Enabled = true;
		charge_radio_button.Enabled = true;
		write_command_text_box[0].BackColor = ENABLED_COLOR;
		write_command_text_box[1].BackColor = ENABLED_COLOR;
		read_command_text_box[0].BackColor = ENABLED_COLOR;
		read_command_text_box[1].BackColor = ENABLED_COLOR;
		status_text_box.BackColor = ENABLED_COLOR;
		// The timer box is editable only in timed mode.
		if (Timed)
		{
			balance_timer_text_box.Enabled = true;
			balance_timer_text_box.BackColor = ENABLED_COLOR;
		}
		else
		{
			balance_timer_text_box.Enabled = false;
			balance_timer_text_box.BackColor = DISABLED_COLOR;
		}
	}

	public void Disable()
	{
		none_radio_button.Enabled = false;
		discharge_radio_button.Enabled = false;
		charge_radio_button.Enabled = false;
		write_command_text_box[0].BackColor = DISABLED_COLOR;
		write_command_text_box[1].BackColor = DISABLED_COLOR;
		read_command_text_box[0].BackColor = DISABLED_COLOR;
		read_command_text_box[1].BackColor = DISABLED_COLOR;
		status_text_box.BackColor = DISABLED_COLOR;
		balance_timer_text_box.Enabled = false;
		balance_timer_text_box.BackColor = DISABLED_COLOR;
		// With the committed selection reset, Is_Write_Action_Set returns false after re-enabling
		// unless None is selected.
		write_balance_action_copy = Balance_Action.None;
	}

	public Balance_Action Get_Write_Action()
	{
		Balance_Action result;
		// None is checked first, then Discharge. If neither is checked the result is Charge, even
		// when no button is checked at all.
		if (none_radio_button.Checked)
		{
			result = Balance_Action.None;
		}
		else if (discharge_radio_button.Checked)
		{
			result = Balance_Action.Discharge;
		}
		else
		{
			result = Balance_Action.Charge;
		}
		return result;
	}

	/// <summary>
	/// bits is the two-bit code from LTC3300. For example, Discharge maps to Discharge_Nonsync,
	/// which is 2, so box 0 shows 0 and box 1 shows 1. Both boxes are shaded while the radios
	/// differ from the committed selection.
	/// </summary>
	public void Update_Write_Action_GUI(int bits)
	{
		write_command_text_box[0].Text = ((bits >> 0) & 1).ToString();
		write_command_text_box[1].Text = ((bits >> 1) & 1).ToString();
		if (write_balance_action_copy != Get_Write_Action())
		{
			write_command_text_box[0].BackColor = CHANGED_COLOR;
			write_command_text_box[1].BackColor = CHANGED_COLOR;
		}
		else
		{
			write_command_text_box[0].BackColor = ENABLED_COLOR;
			write_command_text_box[1].BackColor = ENABLED_COLOR;
		}
	}

	public bool Is_Write_Action_Set()
	{
		if (write_balance_action_copy == Get_Write_Action())
		{
			return true;
		}
		return false;
	}

	public void Write_Action_Set()
	{
		write_balance_action_copy = Get_Write_Action();
		write_command_text_box[0].BackColor = ENABLED_COLOR;
		write_command_text_box[1].BackColor = ENABLED_COLOR;
	}

	/// <summary>
	/// The shared handler stays attached, so a change of selection raises it before
	/// write_balance_action_copy is updated below.
	/// </summary>
	public void Set_Write_Action(Balance_Action balance_action)
	{
		switch (balance_action)
		{
		case Balance_Action.None:
			none_radio_button.Checked = true;
			break;
		case Balance_Action.Discharge:
			discharge_radio_button.Checked = true;
			break;
		case Balance_Action.Charge:
			charge_radio_button.Checked = true;
			break;
		}
		write_balance_action_copy = balance_action;
	}

	public void Set_Read_Action(Balance_Action balance_action)
	{
		read_balance_action_copy = balance_action;
	}

	public void Set_Status(bool status)
	{
		read_status_copy = status;
	}

	public void Update_Read_Action_GUI(int bits)
	{
		read_command_text_box[0].Text = ((bits >> 0) & 1).ToString();
		read_command_text_box[1].Text = ((bits >> 1) & 1).ToString();
	}

	public void Update_Status_GUI(int bits)
	{
		status_text_box.Text = ((bits >> 0) & 1).ToString();
	}

	public void Balance_Time_Changed()
	{
		float balance_time;
		try
		{
			balance_time = Conversions.ToSingle(balance_timer_text_box.Text);
			// Input is clamped before rounding, so 9000 becomes BALANCE_TIME_MAX and -3 becomes 0.
			if (balance_time > BALANCE_TIME_MAX)
			{
				balance_time = BALANCE_TIME_MAX;
			}
			else if (balance_time < 0f)
			{
				balance_time = 0f;
			}
			// Rounds to the nearest 0.25, with halves going up. For example, 1.37 leaves 0.12 and
			// becomes 1.25, while 1.40 leaves 0.15 and becomes 1.50.
			if (balance_time % BALANCE_TIME_RESOLUTION < 0.125f)
			{
				balance_time -= balance_time % BALANCE_TIME_RESOLUTION;
			}
			else
			{
				balance_time = balance_time - balance_time % BALANCE_TIME_RESOLUTION + BALANCE_TIME_RESOLUTION;
			}
		}
		catch (Exception ex)
		{
			// Text that doesn't convert is reported and replaced by 0, and that 0 is then written
			// back to the box.
			MyProject.Forms.D33001.Handle_Exception(ex);
			balance_time = 0f;
		}
		// The box is rewritten in the two-decimal format, so it shows the clamped and rounded
		// value.
		balance_timer_text_box.Text = balance_time.ToString(BALANCE_TIME_FORMAT);
		// A value equal to the stored copy is no change.
		if (balance_time_copy != balance_time)
		{
			balance_timer_text_box.BackColor = CHANGED_COLOR;
		}
		else
		{
			balance_timer_text_box.BackColor = ENABLED_COLOR;
		}
	}

	public float Get_Balance_Time()
	{
		return Conversions.ToSingle(balance_timer_text_box.Text);
	}

	/// <summary>
	/// Commits both the timer text and the current radio selection, so both shadings clear
	/// together.
	/// </summary>
	public void Balance_Time_Set()
	{
		balance_time_copy = Conversions.ToSingle(balance_timer_text_box.Text);
		balance_timer_text_box.BackColor = ENABLED_COLOR;
		Write_Action_Set();
	}

	public void Set_Balance_Time(float Timer)
	{
		balance_timer_text_box.Text = Timer.ToString(BALANCE_TIME_FORMAT);
	}

	public bool Is_Balance_Time_Set()
	{
		if (balance_time_copy == Conversions.ToSingle(balance_timer_text_box.Text))
		{
			return true;
		}
		return false;
	}

	public Balance_Action Get_Combined_Balance_Action()
	{
		// The read-back action counts only while the status bit read from the device is set.
		// Otherwise the result is None.
		if (read_status_copy)
		{
			return read_balance_action_copy;
		}
		return Balance_Action.None;
	}
}
