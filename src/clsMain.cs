namespace AU
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 应用程序的主入口点。
	/// </summary>
	public class clsMain
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Blocks until the frmMain window closes, then Main returns.
			Application.Run (new frmMain());
		}
	}
}
