/*
 * Decodes one text reply from the DC2100A board over USB into the form's state and controls. The
 * first character picks the reply type. Each branch reads fixed-width hex fields from offset 1,
 * stores the values in per-board arrays or summary structures, and refreshes the controls when the
 * board is the selected one. Two reply types, "k" and "g", have a length that depends on their own
 * header, so the method can report that more characters are needed. Any branch that sets success
 * to false makes the method log the buffer and report it as consumed.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace TellaLix
{
	namespace DemoBoards
	{
		namespace DC2100A
		{
			internal partial class D33001
			{
				/// <summary>
				/// Returns true when the reply was handled or rejected, and false when buffer holds
				/// fewer characters than the reply needs. On entry, length is the base length
				/// expected for this reply type. The "k" and "g" branches increase it by the size
				/// of their variable part. On a parse failure it is set to 1. Parse errors inside a
				/// branch are caught, passed to Handle_Exception and counted as a failed reply.
				/// </summary>
				private bool USB_Process_Response(ref string buffer, ref int length)
				{
					// Board index taken from the reply, counting from zero. The replies that carry
					// one check it against 10 before using it as an array index.
					int board = 0;
					uint timestamp = 0;
					// m starts at 0. The "k" branch relies on this, because when the register code
					// is rejected, m stays 0 and its register loops do nothing.
					int i, j, n, m = 0;
					// complete only turns false in the "k" and "g" branches, and only when the
					// buffer is shorter than their extended length.
					bool success = true, complete = true;

					// Only the first character is examined. The comparisons are ordinal and
					// case-sensitive, so "v" (values) and "V" (OV/UV) are different replies.
					string head = buffer.Substring(0, 1);

					if (Operators.CompareString(head, "H", false) == 0) // Hello
					{
						// The last character of the expected length is left out of the comparison.
						// Only the first length - 1 characters must match the hello string.
						if (Operators.CompareString(buffer.Substring(0, length - 1), HELLOSTRING.Substring(0, length - 1), false) != 0) success = false; // verify response
					}

					else if (Operators.CompareString(head, "D", false) == 0) // Device ID
					{
						// The device ID is checked in two parts, and the character at index
						// DC2100A_MODEL_NUM_DEFAULT.Length - 1 is skipped. For example, with a
						// model length of 7, characters 0 to 5 and then 7 up to length - 1 must
						// match the ID string.
						string model = buffer.Substring(0, DC2100A_MODEL_NUM_DEFAULT.Length - 1);
						string model_idstring = DC2100A_IDSTRING.Substring(0, DC2100A_MODEL_NUM_DEFAULT.Length - 1);
						if (Operators.CompareString(model, model_idstring, false) != 0) success = false;

						model = buffer.Substring(DC2100A_MODEL_NUM_DEFAULT.Length, length - DC2100A_MODEL_NUM_DEFAULT.Length);
						model_idstring = DC2100A_IDSTRING.Substring(DC2100A_MODEL_NUM_DEFAULT.Length, length - DC2100A_MODEL_NUM_DEFAULT.Length);
						if (Operators.CompareString(model, model_idstring, false) != 0) success = false;
					}

					else if (Operators.CompareString(head, "N", false) == 0) // NACK
					{
						// A NACK counts as handled only when it matches the default parser string
						// exactly over length characters.
						if (Operators.CompareString(buffer.Substring(0, length), USB_PARSER_DEFAULT_STRING, false) != 0) success = false;
					}

					else if (Operators.CompareString(head, "o", false) == 0) // Generic error data
					{
						try
						{
							int[] data = new int[12];

							i = 1;
							// Layout: one 2-hex-digit error code, then twelve 2-hex-digit data
							// bytes, at offsets 1, 3, 5 and so on up to 25.
							int error_code = int.Parse(buffer.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + 2;
							for (m = 0; m <= 11; m++)
							{
								data[m] = int.Parse(buffer.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + 2;
							}

							string message = "";
							// The first byte gives the error kind. Each case decodes the same 12
							// following bytes in its own layout.
							switch ((FW_ERROR_CODE)error_code)
							{
								case FW_ERROR_CODE.LTC6804_crc:
									message = "Board " + (data[0] + 1).ToString();
									// The command is built from two bytes, high byte first. For
									// example, data[1] = 0x12 and data[2] = 0x34 give "1234".
									message = message + ", Command: " + ((data[1] << 8) + data[2]).ToString("X4");
									message += ", Bytes: ";
									for (n = 3; n <= 11; n++) message = message + data[n].ToString("X2") + ", ";
									Error_File.Add(Error_File.Error_Code.LTC6804_CRC, message, "");
									break;
								case FW_ERROR_CODE.LTC3300_crc:
									message = "Board " + (data[0] + 1).ToString();
									message = message + ", IC: " + data[1].ToString();
									message += ", Bytes: ";
									for (n = 2; n <= 11; n++) message = message + data[n].ToString("X2") + ", ";
									Error_File.Add(Error_File.Error_Code.LTC3300_CRC, message, "");
									break;
								case FW_ERROR_CODE.LTC6804_failed_cfg_write:
									// Unlike the other cases, the board byte is masked with
									// CURRENT_SCALE_MAX before the 1 is added for display.
									message = "Board " + ((data[0] & CURRENT_SCALE_MAX) + 1).ToString();
									// Four 16-bit values are formed from big-endian byte pairs
									// 1-2, 3-4, 5-6 and 7-8. Byte pairs 9 to 11 are not shown.
									message = message + ", Test_Value_VUV: " + ((data[1] << 8) + data[2]).ToString();
									message = message + " : " + ((data[3] << 8) + data[4]).ToString();
									message = message + ", Test_Value_VOV: " + ((data[5] << 8) + data[6]).ToString();
									message = message + " : " + ((data[7] << 8) + data[8]).ToString();
									Error_File.Add(Error_File.Error_Code.LTC6804_Failed_CFG_Write, message, "");
									break;

								default:
									message = "Bytes: ";
									// Error codes not listed above are logged under the Test code,
									// with all twelve bytes in decimal instead of hex.
									for (n = 0; n <= 11; n++) message = message + data[n].ToString() + ", ";
									Error_File.Add(Error_File.Error_Code.Test, message, "");
									break;
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "V", false) == 0) // OVorUV
					{
						try
						{
							string message = "";
							string warn = "";

							// This reads the system OV/UV flag through board. The following parse
							// overwrites board with the address taken from the reply.
							bool Special_OVorUV = Get_SystemOVorUV(ref board);

							i = 1;
							j = 2;
							// Layout: 2-hex-digit board, then 3-hex-digit OV and UV values, in
							// that order.
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 3;
								int testCount_OV = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;
								j = 3;
								int testCount_UV = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								// A reply is acted on only when either count differs from the
								// stored value. Repeating the same counts changes nothing and logs
								// nothing.
								if ((UV_Flags[board] != testCount_UV) | (OV_Flags[board] != testCount_OV))
								{
									UV_Flags[board] = testCount_UV;
									OV_Flags[board] = testCount_OV;
									if (board == selectedBoard) manageBatteryImages();

									// new OV/UV condition
									message = Get_OVUV_Condition_String(board);

									// When the system-wide flag is set, no activity is stopped.
									// The condition is still logged below.
									if (!Special_OVorUV)
									{
										// warn gathers the names of the stopped activities, joined
										// by "/". For example, balancing plus charging on an OV
										// condition gives "Balancing/Charging".
										if (isBalancing)
										{
											stopBalancing(false, false);
											if (Operators.CompareString(warn, "", false) != 0) warn = warn + "/";
											warn = warn + "Balancing";
										}

										// Charging is stopped only for an OV condition, and
										// discharging below only for a UV condition. Each one
										// writes "pN" into the bulk-write box, sends it through
										// writeReadManager and clears the matching check box and
										// flag.
										if ((OV_Flags[board] != 0) & capBoardChg)
										{
											if (Operators.CompareString(warn, "", false) != 0) warn = warn + "/";
											warn = warn + "Charging";
											txtBulkDataWrite.Text = "pN";
											writeReadManager();

											My.MyProject.Forms.CapBoardPopup.ChgBox.Checked = false;
											capBoardChg = false;
										}

										if ((UV_Flags[board] != 0) & capBoardDchg)
										{
											if (Operators.CompareString(warn, "", false) != 0) warn = warn + "/";
											warn = warn + "Discharging";
											txtBulkDataWrite.Text = "pN";
											writeReadManager();

											My.MyProject.Forms.CapBoardPopup.DchgBox.Checked = false;
											capBoardDchg = false;
										}

										if (Operators.CompareString(warn, "", false) != 0) NoteLabel.Text = warn + " suspended due to " + message + ".";

										if (Operators.CompareString(warn, "", false) != 0)
										{
											// When the popup is already showing, it is not updated
											// again. The note label above is still rewritten.
											if (!My.MyProject.Forms.OVorUVPopup.Visible)
											{
												My.MyProject.Forms.OVorUVPopup.Set_Text(warn, message, board, true);
												My.MyProject.Forms.OVorUVPopup.Show();
											}
										}
									}

									// An empty condition string is logged as a return from OV/UV.
									if (Operators.CompareString(message, "", false) != 0)
									{
										Error_File.Add(Error_File.Error_Code.OVorUV, "Board " + (board + 1).ToString() + " " + message, buffer);
									}
									else
									{
										Error_File.Add(Error_File.Error_Code.OVorUV, "Board " + (board + 1).ToString() + " returned from OV/UV", buffer);
									}
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "s", false) == 0) // Status
					{
						try
						{
							int newBoards = 0;
							int[] addresses = new int[10];

							i = 1;
							j = 2;
							// Layout: 2-hex-digit board count, ten 2-hex-digit board addresses
							// (offsets 3 to 22), then the 4-hex-digit minimum at offset 23 and
							// maximum at offset 27, each scaled by VOLTAGE_RESOLUTION.
							newBoards = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							j = 2;
							for (n = 0; n <= 9; n++)
							{
								addresses[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;
							}

							j = 4;
							float vmini = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) * VOLTAGE_RESOLUTION;
							i = i + j;
							float vmaxi = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) * VOLTAGE_RESOLUTION;
							i = i + j;

							// The address table is filled from addresses. Moving i here has no
							// effect, because the offset is not read again.
							for (n = 0; n <= 9; n++)
							{
								board_address_table[n] = addresses[n];
								i = i + j;
							}

							vMin = vmini;
							vMax = vmaxi;

							// A count of 0 is shown as one board but leaves boards_powered
							// unchanged. Any non-zero count sets boards_powered.
							if (newBoards == 0)
							{
								newBoards = 1;
							}

							else
							{
								boards_powered = true;
							}

							// The tree and grid are rebuilt only when the count changes. numBoards
							// is reset and counted up again, so addNode and addGridColumn see the
							// running count.
							if (newBoards != numBoards)
							{
								numBoards = 0;
								TreeView1.Nodes.Clear();
								CellGrid.Columns.Clear();

								for (n = 0; n <= newBoards - 1; n++)
								{
									numBoards = numBoards + 1;
									addNode();
									addGridColumn();
								}

								selectedBoard = 0;
								// The cell index is set outside 0 to 11, so the next selection is
								// always treated as a change.
								selectedCell = 12; // not a battery index to force update
								selectedIC = 1;

								TreeView1.SelectedNode = TreeView1.Nodes[0];

								Board_Count_Label.Text = numBoards.ToString();
								My.MyProject.Forms.DataInputPopup.Board_Count_Label.Text = Board_Count_Label.Text;
								My.MyProject.Forms.GraphData.Board_Count_Label.Text = Board_Count_Label.Text;

								// Builds one batch of requests. For example, with 2 boards the
								// text starts "vtOR00gR000gR001OR01gR010gR011V00MR00", followed by
								// the two LTC3300 read commands for the selected board. It is then
								// sent with a single writeReadManager call.
								txtBulkDataWrite.Text = "vt";

								for (n = 0; n <= numBoards - 1; n++)
								{
									txtBulkDataWrite.Text = txtBulkDataWrite.Text + "OR" + n.ToString("X2");
									txtBulkDataWrite.Text = txtBulkDataWrite.Text + "gR" + n.ToString("X2") + "0";
									txtBulkDataWrite.Text = txtBulkDataWrite.Text + "gR" + n.ToString("X2") + "1";
								}

								txtBulkDataWrite.Text = txtBulkDataWrite.Text + "V" + selectedBoard.ToString("X2");
								txtBulkDataWrite.Text = txtBulkDataWrite.Text + "MR" + selectedBoard.ToString("X2");
								txtBulkDataWrite.Text = txtBulkDataWrite.Text + LTC3300_Raw_Read(LTC3300.Command.Read_Balance);
								txtBulkDataWrite.Text = txtBulkDataWrite.Text + LTC3300_Raw_Read(LTC3300.Command.Read_Status);

								writeReadManager();

								autoReadCounter = 0;
							}

							// A box that has focus is not overwritten, so a value the user is
							// typing is kept.
							if (!vMaxBox.Focused) vMaxBox.Text = vMax.ToString("0.000");
							if (!vMinBox.Focused) vMinBox.Text = vMin.ToString("0.000");

							Enable_MfgControlsAndIndicators();
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of status

					else if (Operators.CompareString(head, "O", false) == 0) // Initial board status
					{
						try
						{
							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								Board_ID_Data_Structure id_data = new Board_ID_Data_Structure();
								string capDemo;

								j = DC2100A_MODEL_NUM_DEFAULT.Length;
								id_data.Model = buffer.Substring(i, j);
								i = i + j;

								j = 1;
								capDemo = buffer.Substring(i, j);
								i = i + j;
								if (Operators.CompareString(capDemo, "T", false) == 0) id_data.Cap_Demo = true;
								else if (Operators.CompareString(capDemo, "F", false) == 0) id_data.Cap_Demo = false;
								else id_data.Cap_Demo = true;

								j = DC2100A_SERIAL_NUM_DEFAULT.Length;
								id_data.Serial_Number = buffer.Substring(i, j);
								i = i + j;

								j = 4;
								id_data.Average_Charge_Current_12Cell = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) / 1000f;
								i = i + j;

								j = 4;
								id_data.Average_Discharge_Current_12Cell = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) / 1000f;
								i = i + j;

								j = 4;
								id_data.Average_Charge_Current_6Cell = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) / 1000f;
								i = i + j;

								j = 4;
								id_data.Average_Discharge_Current_6Cell = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) / 1000f;
								i = i + j;

								j = APP_FW_STRING_DEFAULT.Length;
								id_data.FW_Rev = buffer.Substring(i, j);
								i = i + j;

								Board_ID_Data[board] = id_data;

								if ((board == 0) & !id_data.Cap_Demo)
								{
									capBoardDchg = false;
									My.MyProject.Forms.CapBoardPopup.DchgBox.Checked = false;
									capBoardChg = false;
									My.MyProject.Forms.CapBoardPopup.ChgBox.Checked = false;
								}

								if (board == selectedBoard) GUI_Refresh_Board_ID_Data();
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of initial board status

					else if (Operators.CompareString(head, "v", false) == 0) // VALUES
					{
						try
						{
							int[] data = new int[12];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 8;
								// Layout: 2-hex-digit board, 8-hex-digit unsigned timestamp, then
								// twelve 4-hex-digit raw cell readings.
								timestamp = uint.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								j = 4;

								for (n = 0; n <= 11; n++)
								{
									data[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
									i = i + j;
								}

								int vmax = 0;
								// 65535 is the largest value a 4-hex-digit field can hold, so the
								// first present cell replaces it. With no present cells, the
								// board's minimum stays at 65535 and its maximum at 0.
								int vmin = 65535;
								int vsum = 0;
								int cellCount = 0;

								for (n = 0; n <= 11; n++)
								{
									// All twelve raw readings are stored. Only cells marked
									// present by the "n" reply count toward the board's maximum,
									// minimum and sum.
									Voltages[board, n] = data[n];

									if (cellPresent[board, n])
									{
										if (Voltages[board, n] > vmax) vmax = Voltages[board, n];
										if (Voltages[board, n] < vmin) vmin = Voltages[board, n];
										vsum = vsum + Voltages[board, n];
									}
								}

								Board_Summary_Data[board].Volt_Max = vmax;
								Board_Summary_Data[board].Volt_Min = vmin;
								Board_Summary_Data[board].Volt_Sum = vsum;
								// This is a rounded integer average. For example, a sum of 100
								// over Num_Cells 6 gives (100 + 3) / 6 = 17. Num_Cells comes from
								// the "n" reply. When it is 0, the division throws and the catch
								// below marks the reply as failed.
								Board_Summary_Data[board].Volt_Average = checked(vsum + (Board_Summary_Data[board].Num_Cells / 2)) / Board_Summary_Data[board].Num_Cells;

								// Compute Stack Values
								vmax = 0;
								// The stack totals combine the summary last stored for each of the
								// numBoards boards, not only the board in this reply.
								vmin = 786420;
								vsum = 0;
								cellCount = 0;

								for (n = 0; n <= numBoards - 1; n++)
								{
									if (Board_Summary_Data[n].Volt_Max > vmax) vmax = Board_Summary_Data[n].Volt_Max;
									if (Board_Summary_Data[n].Volt_Min < vmin) vmin = Board_Summary_Data[n].Volt_Min;

									cellCount = checked(cellCount + Board_Summary_Data[n].Num_Cells);
									vsum = checked(vsum + Board_Summary_Data[n].Volt_Sum);
								}

								Stack_Summary_Data.Volt_Max = vmax;
								Stack_Summary_Data.Volt_Min = vmin;
								Stack_Summary_Data.Volt_Sum = vsum;
								// This uses the same rounded average over the cell count of all
								// boards.
								Stack_Summary_Data.Volt_Average = checked(vsum + (cellCount / 2)) / cellCount;

								// Set timestamp

								voltage_timestamp[board].Update(timestamp);

								// The grid is written only for boards that have a column. The
								// board < numBoards check keeps a reply for a board beyond the
								// current count from touching the grid.
								for (j = 0; j <= 11; j++)
								{
									if (board < numBoards)
									{
										try
										{
											if (cellPresent[board, j])
											{
												// Grid rows run in reverse, so cell 0 is the bottom
												// row (11 - j).
												CellGrid.Rows[11 - j].Cells[board].Value = (Voltages[board, j] * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT);
											}
											else
											{
												// An absent cell shows the format string itself, as
												// a placeholder in its grid cell.
												CellGrid.Rows[11 - j].Cells[board].Value = VOLTAGE_FORMAT;
											}
										}
										catch (Exception exc)
										{
											Handle_Exception(exc);
										}
									}
								}

								if (selectedBoard == board)
								{
									// The text boxes are refreshed on every reply while auto-read
									// is on. Otherwise they are refreshed once per
									// Voltage_Update_Flag, which is cleared here.
									if (autoReadBox.Checked | Voltage_Update_Flag)
									{
										Voltage_Update_Flag = false;
										for (n = 0; n <= 11; n++)
										{
											if (cellPresent[selectedBoard, n])
											{
												Voltage_TextBoxes[n].Text = (Voltages[board, n] * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT);
											}
											else
											{
												Voltage_TextBoxes[n].Text = VOLTAGE_FORMAT;
											}
										}

										manageBatteryImages();
									}

									// update distributions
									if (My.MyProject.Forms.GraphData.Opened)
									{
										My.MyProject.Forms.GraphData.Stack_Summary_Sum_Label.Text = (Stack_Summary_Data.Volt_Sum * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Stack_Summary_Average_Label.Text = (Stack_Summary_Data.Volt_Average * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Stack_Summary_Min_Cell_Voltage_Label.Text = (Stack_Summary_Data.Volt_Min * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Stack_Summary_Max_Cell_Voltage_Label.Text = (Stack_Summary_Data.Volt_Max * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Board_Summary_Sum_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Sum * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Board_Summary_Average_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Average * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Board_Summary_Min_Cell_Voltage_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Min * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
										My.MyProject.Forms.GraphData.Board_Summary_Max_Cell_Voltage_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Max * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + "V";
									}

									if (My.MyProject.Forms.CapBoardPopup.Opened)
									{
										My.MyProject.Forms.CapBoardPopup.Update_GUI_Plot();
										My.MyProject.Forms.CapBoardPopup.Stack_Voltage_Value_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Sum * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + " V";
										My.MyProject.Forms.CapBoardPopup.Average_Voltage_Value_Label.Text = (Board_Summary_Data[selectedBoard].Volt_Average * VOLTAGE_RESOLUTION).ToString(VOLTAGE_FORMAT) + " V";
									}
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "t", false) == 0) // TEMPS
					{
						try
						{
							int[] data = new int[12];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 8;
								// Layout: 2-hex-digit board, 8-hex-digit timestamp, then twelve
								// 4-hex-digit temperatures.
								timestamp = uint.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								j = 4;
								for (n = 0; n <= 11; n++)
								{
									data[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
									// Each field is read as a signed 16-bit value. For example,
									// 0xFFF6 = 65526 becomes 65526 - 65536 = -10.
									if (data[n] >= 32768.0) data[n] = data[n] - 65536;
									i = i + j;
								}
							}

							// The limits start reversed, so the first reading replaces both of
							// them.
							int tempMax = TEMPERATURE_MIN;
							int tempMin = TEMPERATURE_MAX;

							for (n = 0; n <= 11; n++)
							{
								Temperatures[board, n] = data[n];
								if (Temperatures[board, n] > tempMax) tempMax = Temperatures[board, n];
								if (Temperatures[board, n] < tempMin) tempMin = Temperatures[board, n];
							}

							Board_Summary_Data[board].Temp_Max = tempMax;
							Board_Summary_Data[board].Temp_Min = tempMin;

							tempMax = TEMPERATURE_MIN;
							tempMin = TEMPERATURE_MAX;

							for (n = 0; n <= (numBoards - 1); n++)
							{
								if (Board_Summary_Data[n].Temp_Max > tempMax) tempMax = Board_Summary_Data[n].Temp_Max;
								if (Board_Summary_Data[n].Temp_Min < tempMin) tempMin = Board_Summary_Data[n].Temp_Min;
							}

							Stack_Summary_Data.Temp_Max = tempMax;
							Stack_Summary_Data.Temp_Min = tempMin;

							// Set timestamp
							temperature_timestamp[board].Update(timestamp);

							if (selectedBoard == board)
							{
								if (autoReadBox.Checked | Temperature_Update_Flag)
								{
									Temperature_Update_Flag = false;

									// While an IC's ADC test box is checked, its six boxes are
									// left for the raw values from the "l" reply. Cells 0 to 5
									// belong to IC1 and cells 6 to 11 to IC2.
									if (!Temperature_ADC_Test_IC1_Checkbox.Checked)
									{
										for (j = 0; j <= 5; j++)
										{
											Temperature_TextBoxes[j].Text = Temperatures[board, j].ToString() + "°C";
										}
									}

									if (!Temperature_ADC_Test_IC2_Checkbox.Checked)
									{
										for (j = 6; j <= 11; j++)
										{
											Temperature_TextBoxes[j].Text = Temperatures[board, j].ToString() + "°C";
										}
									}
								}

								if (My.MyProject.Forms.GraphData.Opened)
								{
									My.MyProject.Forms.GraphData.Stack_Summary_Min_Temperature_Label.Text = Stack_Summary_Data.Temp_Min.ToString() + "°C";
									My.MyProject.Forms.GraphData.Stack_Summary_Max_Temperature_Label.Text = Stack_Summary_Data.Temp_Max.ToString() + "°C";
									My.MyProject.Forms.GraphData.Board_Summary_Min_Temperature_Label.Text = Board_Summary_Data[selectedBoard].Temp_Min.ToString() + "°C";
									My.MyProject.Forms.GraphData.Board_Summary_Max_Temperature_Label.Text = Board_Summary_Data[selectedBoard].Temp_Max.ToString() + "°C";
								}
							}

							// The graph is replotted only when the last board's temperatures
							// arrive, so it runs once per full pass over the boards.
							if ((board == (numBoards - 1)) & My.MyProject.Forms.GraphData.Opened)
							{
								My.MyProject.Forms.GraphData.Update_GUI_Plot();

							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of TEMPS

					else if (Operators.CompareString(head, "M", false) == 0) // Passive Balance Direct
					{
						try
						{
							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 4;
								// A 12-bit mask with one bit per cell, cell 0 in bit 0.
								int balancers = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								Passive_Balancers[board] = balancers;

								if (selectedBoard == board)
								{
									// 0x3F covers bits 0 to 5 (cells 0 to 5) and 0xFC0 covers bits
									// 6 to 11 (cells 6 to 11). A box is checked when any of its
									// cells is set.
									if ((Passive_Balancers[selectedBoard] & 0x3F) != 0) Passive_Balancer_Test_IC1_Checkbox.Checked = true; else Passive_Balancer_Test_IC1_Checkbox.Checked = false;
									if ((Passive_Balancers[selectedBoard] & 0xFC0) != 0) Passive_Balancer_Test_IC2_Checkbox.Checked = true; else Passive_Balancer_Test_IC2_Checkbox.Checked = false;
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of PASSIVE BALANCERS


					else if (Operators.CompareString(head, "n", false) == 0) // Initial Cell Configuration
					{
						try
						{
							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 4;
								// Bit m of the 4-hex-digit map marks cell m as present, and n
								// counts the set bits. For example, 0x003F sets cells 0 to 5 and
								// gives n = 6. 0x0FFF gives 12.
								int cellMap = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								n = 0;

								for (m = 0; m <= 11; m++)
								{
									if ((cellMap & 1) == 0) cellPresent[board, m] = false;
									else
									{
										cellPresent[board, m] = true;
										n = n + 1;
									}

									cellMap = cellMap >> 1;
								}

								LTC3300s[board, 0].Enabled = true;
								// Six or fewer present cells leave the second LTC3300 disabled.
								// The first one is always enabled.
								if (n <= 6) LTC3300s[board, 1].Enabled = false;
								else LTC3300s[board, 1].Enabled = true;

								// Num_Cells sets the divisor for the voltage averages in the "v"
								// reply, so this reply has to arrive before those averages can be
								// computed.
								Board_Summary_Data[board].Num_Cells = n;

								if (selectedBoard == board)
								{
									manageNodes();
									manageCellGridColors();
									manageBatteryImages();
									Enable_BalancingControlsAndIndicators();
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of initial cell configuration


					else if (Operators.CompareString(head, "l", false) == 0) // Data Update Responses
					{
						try
						{
							int[] adc_values = new int[12];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 4;
								for (n = 0; n <= 11; n++)
								{
									// Layout: 2-hex-digit board, then twelve 4-hex-digit raw ADC
									// values. Each value is shown as an unscaled number, and only
									// in the boxes whose IC test box is checked, which is the
									// opposite of the "t" reply.
									adc_values[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
									i = i + j;
								}

								if (selectedBoard == board)
								{
									if (Temperature_ADC_Test_IC1_Checkbox.Checked)
									{
										for (n = 0; n <= 5; n++)
										{
											Temperature_TextBoxes[n].Text = adc_values[n].ToString();
										}
									}

									if (Temperature_ADC_Test_IC2_Checkbox.Checked)
									{
										for (n = 6; n <= 11; n++)
										{
											Temperature_TextBoxes[n].Text = adc_values[n].ToString();
										}
									}
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "k", false) == 0) // Register Read Responses
					{
						try
						{
							int[] registers = new int[2];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								j = 1;
								// Header: 2-hex-digit board, 1-hex-digit count, then a 2-hex-digit
								// register code. Only the status and balance read codes are
								// accepted. Any other code fails the reply.
								int count = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;
								j = 2;
								int reg = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								if ((reg != ((int)LTC3300.Command.Read_Status)) & (reg != ((int)LTC3300.Command.Read_Balance)))
								{
									success = false;
								}
								else
								{
									// The "k" reply grows with the count digit, so the expected
									// length is extended here. When the buffer is shorter than
									// that, complete stays false and nothing is parsed yet.
									length = length + ((count - 1) * 2);
									// m is the number of 4-hex-digit register words that follow.
									// Integer division makes count 3 give m 1 and count 5 give m 2. registers
									// holds only two entries, so m must stay at 2 or below.
									m = (count - 1) / 2;
									if (buffer.Length < length) complete = false;
									else
									{
										for (n = 0; n <= (m - 1); n++)
										{
											j = 4;
											registers[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
											i = i + j;
										}
									}
								}

								// Every register loop here is guarded by complete, so an
								// incomplete buffer leaves the LTC3300 objects and the GUI
								// unchanged until more data arrives.
								for (n = 0; complete & (n <= (m - 1)); n++)
								{
									// Entry n goes to LTC3300 number n on this board.
									LTC3300s[board, n].Set_Read_Register((LTC3300.Command)reg, registers[n]);
								}

								if (complete & (board == selectedBoard))
								{
									for (n = 0; n <= (m - 1); n++)
									{
										LTC3300s[board, n].Update_Register_GUI((LTC3300.Command)reg);
									}

									manageBatteryImages();
								}
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "m", false) == 0) // Cell Balance Register
					{
						try
						{
							Cell_Balancer.Balance_Action[] actions = new Cell_Balancer.Balance_Action[12];
							float[] times = new float[12];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board >= 10)
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}

							else
							{
								int balance_word;
								j = 4;
								for (m = 0; m <= 11; m++)
								{
									// Each 4-hex-digit word stores the direction in bit 15 and the
									// time in bits 0 to 14, in quarter seconds. For example,
									// 0x8010 gives Discharge for 16 × 0.25 = 4.0 s, 0x0010 gives
									// Charge for 4.0 s, and 0 gives None.
									balance_word = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
									if (balance_word == 0) actions[m] = Cell_Balancer.Balance_Action.None;
									else if ((balance_word & 0x8000) == 0) actions[m] = Cell_Balancer.Balance_Action.Charge;
									else actions[m] = Cell_Balancer.Balance_Action.Discharge;
									times[m] = (balance_word & 0x7FFF) * 0.25f;
									i = i + j;

								}

								j = 4;
								// After the twelve cell words (offsets 3 to 50) come the maximum
								// time, its board, the minimum time and its board. The times are 4
								// hex digits in quarter seconds and the boards are 2 hex digits.
								float max_time = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) * 0.25f;
								i = i + j;
								j = 2;
								byte max_board = Convert.ToByte(buffer.Substring(i, j), 16);
								i = i + j;

								j = 4;
								float min_time = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) * 0.25f;
								i = i + j;
								j = 2;
								byte min_board = Convert.ToByte(buffer.Substring(i, j), 16);
								i = i + j;

								for (n = 0; n <= 11; n++)
								{
									// Actions and times are stored for all twelve cells first.
									// Balance_Time_Set runs only after the overall minimum and
									// maximum are updated.
									Cell_Balancers[board, n].Set_Write_Action(actions[n]);
									Cell_Balancers[board, n].Set_Balance_Time(times[n]);
								}

								Min_Balance_Time_Value = min_time;
								Min_Balance_Time_Board = min_board;
								Max_Balance_Time_Value = max_time;
								Max_Balance_Time_Board = max_board;

								for (n = 0; n <= 11; n++)
								{
									Cell_Balancers[board, n].Balance_Time_Set();
								}

								manageBatteryImages();

								// The maximum time is split into whole hours, minutes and seconds,
								// using SEC_PER_HR for the hour part.
								string time_text = Strings.Format(Math.Floor(Max_Balance_Time_Value / SEC_PER_HR), "0") + ":" + Strings.Format(Math.Floor((Max_Balance_Time_Value % SEC_PER_HR) / 60f), "00") + ":" + Strings.Format(Math.Floor(Max_Balance_Time_Value % 60f), "00") + " Total";

								Balance_Control_Time_Remaining_Value_Label.Text = time_text;
								My.MyProject.Forms.CapBoardPopup.timeRemainLabel.Text = time_text;

								// For example, a minimum of 12.5 s on board index 2 gives "12.50 s
								// , ( board 3)". A zero minimum gives "0.00 s" with no board.
								if (Min_Balance_Time_Value != 0) time_text = Min_Balance_Time_Value.ToString("0.00") + " s , ( board " + (Min_Balance_Time_Board + 1) + ")"; else time_text = (0).ToString("##0.00") + " s";
								Balance_Control_Next_Stop_Value_Label.Text = time_text;
								My.MyProject.Forms.CapBoardPopup.nextStopLabel.Text = time_text;

								// Timed balancing is stopped once the firmware reports no time
								// remaining on any cell.
								if ((Max_Balance_Time_Value == 0)&isTimedBalancing) stopBalancing(false, true);
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "j", false) == 0) // Update External Data
					{
						try
						{
							// This reply type is always reported as failed, so it is logged and
							// counted as consumed.
							success = false;
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}

					else if (Operators.CompareString(head, "g", false) == 0) // Eeprom Data
					{
						try
						{
							// Values are decoded into a temporary structure. EEPROM_Data is
							// updated only after the whole item has been read.
							EEPROM_Data_Structure temp_eeprom = new EEPROM_Data_Structure();
							temp_eeprom.Capacity = new float[12];
							temp_eeprom.Charge_Currents = new float[12];
							temp_eeprom.Discharge_Currents = new float[12];

							i = 1;
							j = 2;
							board = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
							i = i + j;

							if (board < 10)
							{
								j = 1;
								// The 1-hex-digit item number chooses the payload. 0 means
								// capacities and 1 means charge and discharge trims. For other
								// numbers the length is not extended.
								int item = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
								i = i + j;

								if (item == 0)
								{
									// Twelve capacities of 4 hex digits each add 48 characters.
									// Each raw value is divided by 128, so 0x0100 = 256 gives 2.0.
									length = length + 12 * 4;
									if (buffer.Length < length) complete = false;

									else
									{
										for (n = 0; n <= 11; n++)
										{
											j = 4;
											temp_eeprom.Capacity[n] = int.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier) / 128f;
											i = i + j;
										}
									}
								}
								else if (item == 1)
								{
									// Twelve pairs of 2-hex-digit trims also add 48 characters.
									length = length + 12 * 4;
									if (buffer.Length < length) complete = false;
									else
									{
										for (n = 0; n <= 11; n++)
										{
											j = 2;
											// The hex trim is read as a signed byte, so "FF" gives
											// -1. It scales the board's 6-cell average current:
											// current = average + average × trim /
											// CURRENT_SCALE_FACTOR.
											sbyte trim = sbyte.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
											float current = Board_ID_Data[board].Average_Charge_Current_6Cell + (Board_ID_Data[board].Average_Charge_Current_6Cell * trim / CURRENT_SCALE_FACTOR);
											temp_eeprom.Charge_Currents[n] = current;
											i = i + j;

											trim = sbyte.Parse(buffer.Substring(i, j), System.Globalization.NumberStyles.AllowHexSpecifier);
											current = Board_ID_Data[board].Average_Discharge_Current_6Cell + (Board_ID_Data[board].Average_Discharge_Current_6Cell * trim / CURRENT_SCALE_FACTOR);
											temp_eeprom.Discharge_Currents[n] = current;
											i = i + j;
										}
									}
								}

								// An incomplete buffer leaves the stored data alone. The
								// calibration refresh below still runs for the selected board.
								if (!complete)
								{
								}
								else if (item == 0)
								{
									My.MyProject.Forms.DataInputPopup.Capacity_Changed = false;
									for (n = 0; n <= 11; n++)
									{
										EEPROM_Data[board].Capacity[n] = temp_eeprom.Capacity[n];
									}
								}
								else if (item == 1)
								{
									My.MyProject.Forms.DataInputPopup.Currents_Changed = false;
									for (n = 0; n <= 11; n++)
									{
										EEPROM_Data[board].Charge_Currents[n] = temp_eeprom.Charge_Currents[n];
										EEPROM_Data[board].Discharge_Currents[n] = temp_eeprom.Discharge_Currents[n];
									}

									// A pending calibration is written to the manufacturing file
									// once, and Cal_Pending is then cleared so that later item-1
									// replies do not write it again.
									if (Mfg_Enabled & Cal_Pending)
									{
										Mfg_File.Restart_Old_Board(SN_TextBox.Text, Mfg_Model, Mfg_Cap_Demo);
										Mfg_File.Add_Cal_Data(temp_eeprom.Charge_Currents, temp_eeprom.Discharge_Currents);
										Mfg_File.New_Line();
										Cal_Pending = false;
									}
								}
								else
								{
									success = false;
									Error_File.Add(Error_File.Error_Code.USB_EEPROM_Index, "Board " + (board + 1).ToString() + "Item " + (item + 1).ToString(), buffer);
								}

								if (board == selectedBoard) GUI_Refresh_Calibration_Data();
							}
							else
							{
								Error_File.Add(Error_File.Error_Code.USB_Invalid_Board_Address, "Board " + (board + 1).ToString(), buffer);
								success = false;
							}
						}

						catch (Exception exc)
						{
							Handle_Exception(exc);
							success = false;
						}
					}
					// end of EEPROM data

					if (!success)
					{
						// Every failure, whether from a bad check, a bad board or a caught
						// exception, ends here. The whole buffer is logged, and the reply is
						// reported as complete with a length of 1.
						Error_File.Add(Error_File.Error_Code.USB_Parse, "Unrecognized response received from DC2100A", buffer);
						complete = true;
						length = 1;
					}

					return complete;
				}
			}
		}
	}
}
