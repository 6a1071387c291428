/*
 * Models one balancer chip serving six Cell_Balancer rows. It packs their selections into a 16-bit
 * write command and decodes 16-bit read registers. Each register holds 12 data bits above a 4-bit
 * check from calculateCRC, with cell 0 in the highest pair. Update_Write_Command_GUI fills the bit
 * and check boxes that Get_Write_Command later parses, so it must run first. Set_Read_Register
 * verifies and stores a read, and Update_Register_GUI then shows it; check mismatches and unknown
 * commands go to the error file.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System.Windows.Forms;
using global::TellaLix.DemoBoards.DC2100A.My;

public class LTC3300
{
	public enum Command
	{
		Write_Balance = 169,
		Read_Balance = 170,
		Read_Status = 172,
		Execute = 175,
		Suspend = 174
	}

	/// <summary>
	/// Two-bit codes per cell. Discharge_Sync has no Cell_Balancer action and converts to None.
	/// </summary>
	public enum Balance_Command
	{
		None,
		Discharge_Sync,
		Discharge_Nonsync,
		Charge
	}

	public const int NUM_CELLS = 6;

	public const int CRC_SIZE = 4;

	public const int BALANCE_COMMAND_SIZE = 16;

	public const int STATUS_UNUSED_SIZE = 3;

	public bool Enabled;

	private int ic_num;

	private Cell_Balancer[] balancer;

	private TextBox[] write_command_crc_text_box;

	private TextBox[] read_command_crc_text_box;

	private TextBox[] read_status_crc_text_box;

	private TextBox cells_not_ov_text_box;

	private TextBox stack_not_ov_text_box;

	private TextBox temp_ok_text_box;

	private TextBox[] unused_text_box;

	private int balance_crc;

	private int status_crc;

	private bool cells_not_ov;

	private bool stack_not_ov;

	private bool temp_ok;

	private bool[] unused;

	/// <summary>
	/// ltc_status_crc_text_box needs at least six boxes, in this order: cells_not_ov, stack_not_ov,
	/// temp_ok, then the three unused-bit boxes.
	/// </summary>
	public LTC3300(int ic_num, Cell_Balancer[] balancer, TextBox[] write_command_crc_text_box, TextBox[] read_command_crc_text_box, TextBox[] read_status_crc_text_box, TextBox[] ltc_status_crc_text_box)
	{
		this.balancer = new Cell_Balancer[7];
		this.write_command_crc_text_box = new TextBox[5];
		this.read_command_crc_text_box = new TextBox[5];
		this.read_status_crc_text_box = new TextBox[5];
		unused_text_box = new TextBox[4];
		unused = new bool[4];
		Enabled = true;
		this.ic_num = ic_num;
		this.balancer = balancer;
		this.write_command_crc_text_box = write_command_crc_text_box;
		this.read_command_crc_text_box = read_command_crc_text_box;
		this.read_status_crc_text_box = read_status_crc_text_box;
		cells_not_ov_text_box = ltc_status_crc_text_box[0];
		stack_not_ov_text_box = ltc_status_crc_text_box[1];
		temp_ok_text_box = ltc_status_crc_text_box[2];
		unused_text_box[0] = ltc_status_crc_text_box[3];
		unused_text_box[1] = ltc_status_crc_text_box[4];
		unused_text_box[2] = ltc_status_crc_text_box[5];
	}

	/// <summary>
	/// Passes the mode to each of the six rows. Without clearing, the write bits and check are
	/// recomputed from the restored selections.
	/// </summary>
	public void Init(bool Clear = true, bool Timed = false)
	{
		for (int i = 0; i <= 5; i++)
		{
			balancer[i].Init(Clear, Timed);
		}
		if (Clear)
		{
			for (int j = 0; j <= 3; j++)
			{
				write_command_crc_text_box[j].Text = "";
			}
		}
		else
		{
			Update_Write_Command_GUI();
		}
	}

	private Cell_Balancer.Balance_Action Convert_Balance_Command_To_Balance_Action(Balance_Command balance_command)
	{
		Cell_Balancer.Balance_Action result = default(Cell_Balancer.Balance_Action);
		if (balance_command == Balance_Command.None)
		{
			result = Cell_Balancer.Balance_Action.None;
		}
		else
		{
			// Discharge_Sync matches no case and keeps the default, None.
			switch (balance_command)
			{
			case Balance_Command.Discharge_Nonsync:
				result = Cell_Balancer.Balance_Action.Discharge;
				break;
			case Balance_Command.Charge:
				result = Cell_Balancer.Balance_Action.Charge;
				break;
			}
		}
		return result;
	}

	private Balance_Command Convert_Balance_Action_To_Balance_Command(Cell_Balancer.Balance_Action balance_action)
	{
		Balance_Command result = default(Balance_Command);
		if (balance_action == Cell_Balancer.Balance_Action.None)
		{
			result = Balance_Command.None;
		}
		else
		{
			switch (balance_action)
			{
			case Cell_Balancer.Balance_Action.Discharge:
				result = Balance_Command.Discharge_Nonsync;
				break;
			case Cell_Balancer.Balance_Action.Charge:
				result = Balance_Command.Charge;
				break;
			}
		}
		return result;
	}

	public bool Is_Write_Command_Set()
	{
		// Returns true only when every row's radios match that row's committed selection.
		for (int i = 0; i <= 5; i++)
		{
			if (!balancer[i].Is_Write_Action_Set())
			{
				return false;
			}
		}
		return true;
	}

	public string Get_Write_Command()
	{
		// Six cells of two bits each give 12 bits, with cell 0 highest; cell 0 Charge (3) with the
		// rest None gives 0xC00. The four check boxes are then appended with box 3 most
		// significant, and the 16 bits are returned as four hex digits. int.Parse throws on an
		// empty box, such as one left by a clearing Init.
		int command = 0;
		for (int i = 0; i <= 5; i++)
		{
			command <<= 2;
			command += (int)Convert_Balance_Action_To_Balance_Command(balancer[i].Get_Write_Action());
		}
		for (int i = 3; i >= 0; i--)
		{
			command <<= 1;
			command = checked(command + int.Parse(write_command_crc_text_box[i].Text));
		}
		return command.ToString("X4");
	}

	public bool Get_Error()
	{
		// An error is any of the three status flags being false. Before the first status read all
		// three are false, so this returns true.
		return !(cells_not_ov & stack_not_ov & temp_ok);
	}

	public void Set_Read_Register(Command command, int register)
	{
		// The low nibble is the received check and the upper 12 bits are the data it covers. On a
		// mismatch, nothing is stored.
		int crc = register & 0xF;
		int calculated_crc = calculateCRC(register >> 4);
		if (crc != calculated_crc)
		{
			MyProject.Forms.D33001.Error_File.Add(Error_File.Error_Code.LTC3300_CRC, $"{register:X4} : calculated CRC ={calculated_crc:X2}", "");
		}
		else if (command == Command.Read_Balance)
		{
			balance_crc = crc;
			register >>= 4;
			// Once the check is shifted out, the lowest pair belongs to cell 5, so cells are taken
			// from 5 down to 0, mirroring Get_Write_Command.
			for (int cell = 5; cell >= 0; cell--)
			{
				Balance_Command balance_command = (Balance_Command)(register & 3);
				balancer[cell].Set_Read_Action(Convert_Balance_Command_To_Balance_Action(balance_command));
				register >>= 2;
			}
		}
		else if (command == Command.Read_Status)
		{
			status_crc = crc;
			register >>= 4;
			// From the low end after the check, the layout is three unused bits, temp_ok,
			// stack_not_ov, cells_not_ov, then six cell status bits with cell 5 lowest.
			for (int bit = 0; bit <= 2; bit++)
			{
				if ((register & 1) != 0)
				{
					unused[bit] = true;
				}
				else
				{
					unused[bit] = false;
				}
				register >>= 1;
			}
			if ((register & 1) != 0)
			{
				temp_ok = true;
			}
			else
			{
				temp_ok = false;
			}
			register >>= 1;
			if ((register & 1) != 0)
			{
				stack_not_ov = true;
			}
			else
			{
				stack_not_ov = false;
			}
			register >>= 1;
			if ((register & 1) != 0)
			{
				cells_not_ov = true;
			}
			else
			{
				cells_not_ov = false;
			}
			register >>= 1;
			for (int cell = 5; cell >= 0; cell--)
			{
				if ((register & 1) != 0)
				{
					balancer[cell].Set_Status(status: true);
				}
				else
				{
					balancer[cell].Set_Status(status: false);
				}
				register >>= 1;
			}
		}
		else
		{
			MyProject.Forms.D33001.Error_File.Add(Error_File.Error_Code.LTC3300_CRC, $"Unknown command = {command:X2}", "");
		}
	}

	public void Update_Register_GUI(Command command)
	{
		if (command == Command.Read_Balance)
		{
			for (int i = 0; i <= 5; i++)
			{
				Balance_Command balance_command = Convert_Balance_Action_To_Balance_Command(balancer[i].read_balance_action_copy);
				balancer[i].Update_Read_Action_GUI((int)balance_command);
			}
			for (int i = 0; i <= 3; i++)
			{
				// Box i shows bit i, so box 3 holds the most significant check bit.
				read_command_crc_text_box[i].Text = (balance_crc >> i & 1).ToString();
			}
		}
		else if (command == Command.Read_Status)
		{
			for (int i = 0; i <= 5; i++)
			{
				// A set flag passes -1, whose lowest bit is 1, so the box shows 1.
				balancer[i].Update_Status_GUI(-(balancer[i].read_status_copy ? 1 : 0));
			}
			if (cells_not_ov)
			{
				cells_not_ov_text_box.Text = "1";
			}
			else
			{
				cells_not_ov_text_box.Text = "0";
			}
			if (stack_not_ov)
			{
				stack_not_ov_text_box.Text = "1";
			}
			else
			{
				stack_not_ov_text_box.Text = "0";
			}
			if (temp_ok)
			{
				temp_ok_text_box.Text = "1";
			}
			else
			{
				temp_ok_text_box.Text = "0";
			}
			for (int i = 0; i <= 2; i++)
			{
				if (unused[i])
				{
					unused_text_box[i].Text = "1";
				}
				else
				{
					unused_text_box[i].Text = "0";
				}
			}
			for (int i = 0; i <= 3; i++)
			{
				read_status_crc_text_box[i].Text = (status_crc >> i & 1).ToString();
			}
		}
		else
		{
			MyProject.Forms.D33001.Error_File.Add(Error_File.Error_Code.LTC3300_CRC, $"Unknown command = {command:X2}", "");
		}
	}

	public void Update_Write_Command_GUI()
	{
		for (int i = 0; i <= 5; i++)
		{
			Balance_Command balance_command = Convert_Balance_Action_To_Balance_Command(balancer[i].Get_Write_Action());
			balancer[i].Update_Write_Action_GUI((int)balance_command);
		}
		// Uses the same 12-bit packing as Get_Write_Command, so the check written below is the one
		// Get_Write_Command appends.
		int command = 0;
		for (int i = 0; i <= 5; i++)
		{
			command <<= 2;
			command += (int)Convert_Balance_Action_To_Balance_Command(balancer[i].Get_Write_Action());
		}
		int crc = calculateCRC(command);
		for (int i = 0; i <= 3; i++)
		{
			write_command_crc_text_box[i].Text = (crc >> i & 1).ToString();
		}
	}

	/// <summary>
	/// Starts from bits 11 to 7 of the data. In each of 12 steps it XORs the polynomial when bit 11
	/// is set, shifts left, and brings the next lower data bit in at bit 7. Bits 11 to 8 are then
	/// shifted down and inverted as 15 minus them. Input bits above 11 are ignored.
	/// </summary>
	private int calculateCRC(int balance_command)
	{
		int remainder = 0;
		int data = balance_command;
		int polynomial = 2432;
		remainder = data & 0xF80;
		for (int i = 1; i <= 12; i++)
		{
			if (remainder >= 2048)
			{
				remainder ^= polynomial;
			}
			remainder <<= 1;
			remainder |= (data << i) & 0x80;
		}
		remainder >>= 8;
		return (15 - remainder) & 0xF;
	}
}
