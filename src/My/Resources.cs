namespace TellaLix.DemoBoards.DC2100A.My.Resources;

using global::System.Drawing;

/// <summary>
/// The battery pictures. The pictures themselves are missing: each is a blank placeholder.
/// </summary>
internal static class Resources
{
	public static readonly Bitmap battery_off = new Bitmap(20, 36);
	public static readonly Bitmap batteryreddown = new Bitmap(20, 36);
	public static readonly Bitmap batteryredup = new Bitmap(20, 36);
	public static readonly Bitmap batterybluedownlight = new Bitmap(20, 36);
	public static readonly Bitmap batteryblueup = new Bitmap(20, 36);
	public static readonly Bitmap batterygreen = new Bitmap(20, 36);
}
