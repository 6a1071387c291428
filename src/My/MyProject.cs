/*
 * Keeps one lazily made instance of each form, reached through the Forms properties, so every part
 * of the program shares the same windows.
 */
namespace TellaLix.DemoBoards.DC2100A.My;

using global::System.Drawing;
using global::System.Windows.Forms;

/// <summary>
/// The project's default instances: one of each window, made anew once it has been disposed.
/// </summary>
internal static class MyProject
{
	public static readonly global::Microsoft.VisualBasic.Devices.Computer Computer = new global::Microsoft.VisualBasic.Devices.Computer();

	public static class Forms
	{
		private static D33001 d33001;
		private static DataInputPopup dataInputPopup;
		private static GraphData graphData;
		private static CapBoardPopup capBoardPopup;
		private static OVorUVPopup ovOrUVPopup;
		private static ErrLogPopup errLogPopup;
		private static SaveLogPopup saveLogPopup;

		/// <summary>
		/// A form shown with Show and then closed is disposed, so after GraphData is closed the
		/// next access builds a new one, with a new Signals group and unticked boxes.
		/// </summary>
		private static T Instance<T>(ref T form) where T : Form, new()
		{
			if (form == null || form.IsDisposed)
				form = new T();
			return form;
		}

		public static D33001 D33001 => Instance(ref d33001);
		public static DataInputPopup DataInputPopup => Instance(ref dataInputPopup);
		public static GraphData GraphData => Instance(ref graphData);
		public static CapBoardPopup CapBoardPopup => Instance(ref capBoardPopup);
		public static OVorUVPopup OVorUVPopup => Instance(ref ovOrUVPopup);
		public static ErrLogPopup ErrLogPopup => Instance(ref errLogPopup);
		public static SaveLogPopup SaveLogPopup => Instance(ref saveLogPopup);
	}
}
