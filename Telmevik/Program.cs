using System;
using System.Windows.Forms;

namespace Telmevik
{

	static class Program {
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			// This must run before any window is created.
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}	//クラス Program おしまい
}	//名前空間 Telmevik おしまい
