/*
 * Writes CSV rows of every board's cell voltages and temperatures, read from the D33001 form, to a
 * file. Update_Size fixes the interval, the length and the datapoint count, and returns a size
 * estimate. Start takes the earliest current timestamp as time zero, overwrites the file with a
 * two-row header, writes the first row and sets logging. Each later Add_Data call appends one row
 * with times relative to that start. Stop_Log only clears the flag.
 */
namespace TellaLix.DemoBoards.DC2100A;

using global::System;
using global::System.IO;
using global::TellaLix.DemoBoards.DC2100A.My;

public class Data_Log
{
	public const int DEFAULT_INTERVAL = 1;

	public const int DEFAULT_LENGTH = 30;

	public const int HEADER_SIZE = 100;

	public const string VOLTAGE_FORMAT = "0.0000";

	public const string TEMPERATURE_FORMAT = "0000";

	public const int TIMEDATE = 20;

	public int interval;

	public int length;

	public bool logging;

	public string filename;

	public long num_datapoints;

	public int datapoint_count;

	private float timestamp_start;

	public Data_Log()
	{
		interval = DEFAULT_INTERVAL;
		length = DEFAULT_LENGTH;
		logging = false;
	}

	public long Update_Size(int interval, int length)
	{
		this.interval = interval;
		this.length = length;
		// The datapoint count is length / interval, rounded. With the defaults, 30 / 1 gives 30.
		// An interval of 0 gives infinity, and the checked cast throws.
		num_datapoints = checked((int)Math.Round((double)length / (double)interval));
		long size = HEADER_SIZE;
		// Per board and datapoint, the estimate is 240 characters, plus 12 voltages of 6
		// characters and 12 temperatures of 4. For example, one board over 30 points gives 100 +
		// 7200 + 2160 + 1440 = 10900.
		size = checked(size + 240 * MyProject.Forms.D33001.numBoards * num_datapoints);
		size = checked(size + VOLTAGE_FORMAT.Length * 12 * MyProject.Forms.D33001.numBoards * num_datapoints);
		size = checked(size + TEMPERATURE_FORMAT.Length * 12 * MyProject.Forms.D33001.numBoards * num_datapoints);
		return size;
	}

	public void Start()
	{
		// The start is the smallest voltage or temperature timestamp over all boards, so the
		// earliest reading at start logs as time 0.
		float start_time = MyProject.Forms.D33001.voltage_timestamp[0].time;
		for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
		{
			start_time = Math.Min(start_time, MyProject.Forms.D33001.voltage_timestamp[board].time);
			start_time = Math.Min(start_time, MyProject.Forms.D33001.temperature_timestamp[board].time);
		}
		timestamp_start = start_time;
		datapoint_count = 0;
		// The header comes first because new StreamWriter(filename) replaces any existing file.
		// The first data row is then appended at once.
		Create_Header();
		Add_Data();
		logging = true;
	}

	public void Start(string filename, int interval, int length)
	{
		this.filename = filename;
		Update_Size(interval, length);
		Start();
	}

	public void Stop_Log()
	{
		logging = false;
	}

	public void Create_Header()
	{
		try
		{
			StreamWriter streamWriter = new StreamWriter(filename);
			streamWriter.WriteLine(filename);
			streamWriter.WriteLine("Date Started:," + $"{DateTime.Now:MM/dd/yyyy}");
			streamWriter.WriteLine("Time Started:," + $"{DateTime.Now:HH:mm}");
			int interval_value = interval;
			string unit = "";
			// Get_Time_From_Seconds receives the value and unit by ref, and what it leaves in them
			// is written as the two cells.
			MyProject.Forms.D33001.Get_Time_From_Seconds(ref interval_value, ref unit);
			streamWriter.WriteLine("Logging Interval:," + interval_value + "," + unit);
			// The length is computed from the datapoints still to come. Start zeroes
			// datapoint_count first, so here it equals num_datapoints times interval.
			long log_length = (num_datapoints - datapoint_count) * interval;
			string length_unit = "";
			int length_value = checked((int)log_length);
			MyProject.Forms.D33001.Get_Time_From_Seconds(ref length_value, ref length_unit);
			streamWriter.WriteLine("Logging Length:," + length_value + "," + length_unit);
			streamWriter.Write("Datapoint,");
			string text;
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				for (int cell = 0; cell <= 11; cell++)
				{
					// Each label is written twice because every channel has a time column and a
					// value column, matching the unit row below and the rows from Add_Data.
					text = "Board " + (board + 1) + "Cell " + (cell + 1) + ",";
					streamWriter.Write(text);
					streamWriter.Write(text);
				}
			}
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				for (int sensor = 0; sensor <= 11; sensor++)
				{
					text = "Board " + (board + 1) + "Temp " + (sensor + 1) + ",";
					streamWriter.Write(text);
					streamWriter.Write(text);
				}
			}
			streamWriter.WriteLine("");
			streamWriter.Write("Number,");
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				text = "time (s),Voltage (V),";
				for (int cell = 0; cell <= 11; cell++)
				{
					streamWriter.Write(text);
				}
			}
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				text = "time (s),Temp (°C),";
				for (int sensor = 0; sensor <= 11; sensor++)
				{
					streamWriter.Write(text);
				}
			}
			streamWriter.WriteLine("");
			streamWriter.Flush();
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			MyProject.Forms.D33001.Handle_Exception(ex);
		}
	}

	public void Add_Data()
	{
		try
		{
			MyProject.Forms.D33001.DebugInt++;
			StreamWriter streamWriter = File.AppendText(filename);
			// The count is incremented before writing, so the first row is number 1.
			datapoint_count++;
			streamWriter.Write(datapoint_count + ",");
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				for (int cell = 0; cell <= 11; cell++)
				{
					// All twelve cells of a board share that board's voltage timestamp, shifted by
					// timestamp_start.
					float time = MyProject.Forms.D33001.voltage_timestamp[board].time - timestamp_start;
					string text = time + ",";
					// Stored voltages are raw values, scaled here by D33001.VOLTAGE_RESOLUTION.
					float voltage = MyProject.Forms.D33001.Voltages[board, cell] * D33001.VOLTAGE_RESOLUTION;
					streamWriter.Write(text + voltage.ToString(VOLTAGE_FORMAT) + ",");
				}
			}
			for (int board = 0; board < MyProject.Forms.D33001.numBoards; board++)
			{
				for (int sensor = 0; sensor <= 11; sensor++)
				{
					float time = MyProject.Forms.D33001.temperature_timestamp[board].time - timestamp_start;
					string text = time + ",";
					text = text + MyProject.Forms.D33001.Temperatures[board, sensor].ToString(TEMPERATURE_FORMAT) + ",";
					streamWriter.Write(text);
				}
			}
			streamWriter.WriteLine("");
			streamWriter.Flush();
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			MyProject.Forms.D33001.Handle_Exception(ex);
		}
	}
}
