using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using APB_3;

namespace Telmevik
{
	/// <summary>
	/// メインウィンドウ：ログ表示と各機能のメニュー
	/// </summary>
	public class MainForm : Form
	{
		public static float dpi = 96f;		//画面の解像度 (グラフの文字幅に使う)
		public string curdir;				//起動時のフォルダ
		public string configpath;			//APB-3 FPGA コンフィグファイル

		private TextBox textBox_log;

		public MainForm()
		{
			Papilio.mainf = this;
			BoardAccess.mainf = this;
			curdir = Directory.GetCurrentDirectory();
			configpath = Path.Combine(curdir, "APB3.bit");

			Text = "Telmevik";
			ClientSize = new Size(800, 500);
			textBox_log = new TextBox();
			textBox_log.Name = "textBox_log";
			textBox_log.Multiline = true;
			textBox_log.ReadOnly = true;
			textBox_log.ScrollBars = ScrollBars.Vertical;
			textBox_log.Dock = DockStyle.Fill;
			textBox_log.Font = Fonts.Terminal;

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem measure = new ToolStripMenuItem("測定(&M)");
			measure.DropDownItems.Add("ロジックアナライザー", null, delegate { new LogianaView().Show(); });
			measure.DropDownItems.Add(new ToolStripSeparator());
			measure.DropDownItems.Add("APB-3 オープン", null, delegate { if (BoardAccess.Open()) BoardAccess.Close(); });
			measure.DropDownItems.Add("DataFlash にコンフィグ書き込み", null, delegate { BoardAccess.DataFlash.DfWriteConfig(); });
			measure.DropDownItems.Add("周波数カウンタ", null, FreqCounter_Click);
			ToolStripMenuItem connect = new ToolStripMenuItem("接続(&C)");
			connect.DropDownItems.Add("FTDI デバイス情報", null, delegate { LogPrint(BoardAccess.FtdiChip.FtInfo()); });
			connect.DropDownItems.Add("切断", null, delegate { BoardAccess.CloseConnection(); Papilio.CloseConnection(); });
			menu.Items.AddRange(new ToolStripItem[] { measure, connect });

			Controls.Add(textBox_log);
			Controls.Add(menu);
			MainMenuStrip = menu;

			// グラフのウィンドウより先に解像度を決める
			using (Graphics gr = CreateGraphics()) {
				dpi = gr.DpiX;
			}
			LogPrint("Telmevik  " + curdir);
		}

		//ログ表示 (測定スレッドからも呼ばれる)
		public void LogPrint(string str)
		{
			if (textBox_log.InvokeRequired) {
				textBox_log.BeginInvoke(new Action<string>(LogPrint), str);
				return;
			}
			textBox_log.AppendText(str.Replace("\n", "\r\n"));
		}

		public void LogPrint(string str, Stopwatch sw)
		{
			LogPrint(str + NumberFormat.Sw2Str(sw));
		}

		//周波数カウンタ：約1秒の測定
		private void FreqCounter_Click(object sender, EventArgs e)
		{
			if (!BoardAccess.Open()) return;
			int mescnt = FreqCounter.Mescnt(0, 1.0);
			if (mescnt >= 0) {
				FreqCounter.Start(0, mescnt);
				double f = FreqCounter.Measure();
				if (f >= 0) LogPrint("\n周波数 = " + NumberFormat.Double2String(f) + "Hz");
			}
			BoardAccess.Close();
		}
	}
}
