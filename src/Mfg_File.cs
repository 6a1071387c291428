namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.IO;
using global::System.Linq;

/// <summary>
/// The manufacturing record of the boards made: a text file whose first line names the product,
/// then one line for each board written: serial number, model, cap demo, date, time and, after a
/// calibration, its 12 charge and 12 discharge currents.
/// </summary>
public class Mfg_File
{
	public string filename;

	private string record = "";

	public Mfg_File(string filename)
	{
		this.filename = filename;
	}

	public bool Is_Valid(string product)
	{
		return File.Exists(filename) && File.ReadLines(filename).FirstOrDefault() == product;
	}

	/// <summary>
	/// Checks out the serial number after the highest one in the file and starts its record.
	/// </summary>
	public string Start_New_Board(string model, string capDemo)
	{
		long last = 0;
		foreach (string line in File.ReadLines(filename).Skip(1))
		{
			Serial_Number sn = new Serial_Number(line.Split(',')[0]);
			if (sn.valid)
				last = Math.Max(last, long.Parse(sn.text));
		}
		string serial = (last + 1).ToString(new string('0', D33001.DC2100A_SERIAL_NUM_DEFAULT.Length));
		Restart_Old_Board(serial, model, capDemo);
		return serial;
	}

	public void Restart_Old_Board(string serial, string model, string capDemo)
	{
		record = $"{serial},{model},{capDemo},{DateTime.Now:MM/dd/yyyy},{DateTime.Now:HH:mm:ss}";
	}

	public void Add_Cal_Data(float[] charge_currents, float[] discharge_currents)
	{
		foreach (float current in charge_currents.Concat(discharge_currents))
			record += "," + current.ToString("0.000");
	}

	public void New_Line()
	{
		File.AppendAllText(filename, record + Environment.NewLine);
		record = "";
	}

	/// <summary>
	/// Ends a record that was started and not yet written; the file stays usable.
	/// </summary>
	public void Close()
	{
		if (record != "")
			New_Line();
	}
}
