namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.IO;

/// <summary>
/// The error log: a text file in the program's folder with one line for each error, giving its
/// date, time, code, message and data.
/// </summary>
public class Error_File
{
	public enum Error_Code
	{
		Exception,
		Test,
		USB_Dropped,
		USB_Parse,
		USB_Invalid_Board_Address,
		USB_EEPROM_Index,
		OVorUV,
		LTC6804_Failed_CFG_Write,
		LTC6804_CRC,
		LTC3300_CRC
	}

	public string filename;

	private StreamWriter writer;

	public Error_File(string filename)
	{
		this.filename = filename;
		writer = new StreamWriter(new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
		writer.AutoFlush = true;
	}

	public void Add(Error_Code code, string message, string data)
	{
		lock (this)
		{
			writer.WriteLine($"{DateTime.Now:MM/dd/yyyy},{DateTime.Now:HH:mm:ss},{code},{message},{data}");
		}
	}

	public void Close()
	{
		lock (this)
		{
			writer.Close();
		}
	}
}
