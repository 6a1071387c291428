namespace TellaLix.DemoBoards.DC2100A;

using global::System.Linq;

/// <summary>
/// A board's serial number: valid when it has the digits of the numbers the manufacturing file
/// checks out; the default serial number and "N/A" are not.
/// </summary>
public class Serial_Number
{
	public string text;

	public bool valid;

	public Serial_Number(string text)
	{
		this.text = text;
		valid = text.Length == D33001.DC2100A_SERIAL_NUM_DEFAULT.Length && text.All(char.IsDigit) && text != D33001.DC2100A_SERIAL_NUM_DEFAULT;
	}
}
