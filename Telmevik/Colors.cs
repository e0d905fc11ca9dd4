using System.Drawing;
using System.Windows.Forms;

namespace Telmevik
{
	/// <summary>
	/// グラフ表示で使われる色の定義です。
	/// </summary>
	public static class Colors
	{
		//カーソル
		static public Color Cursor                = Color.Yellow;
		static public Color CursorName            = Color.Black;
		static public Color CursorNameBG          = Color.Yellow;
		static public Color CursorHighlight       = Color.Orange;
		static public Color CursorHighlightName   = Color.White;
		static public Color CursorHighlightNameBG = Color.OrangeRed;
		//波形
		static public Color Name            = Color.White;
		static public Color NameNormalBG    = Color.FromArgb(60, 60, 70);
		static public Color NameHighlightBG = Color.FromArgb(40, 70, 120);
		static public Color WaveNormalBG    = Color.Black;
		static public Color WaveHighlightBG = Color.FromArgb(20, 30, 60);
		static public Color WaveValue       = Color.White;
		static public Color WaveScale       = Color.FromArgb(80, 80, 80);
		static public Color WaveSubScale    = Color.FromArgb(50, 50, 50);
		static public Color AnalogWaveScale = Color.FromArgb(90, 90, 60);
		static public Color GraphBG         = Color.FromArgb(90, 90, 100);
		static public Color WavePosDrag     = Color.Red;
		//時間目盛
		static public Color TimeName = Color.White;
		static public Color TimeBG   = Color.FromArgb(40, 40, 50);
		static public Color TimeLine = Color.LightGray;
		static public Color TrgMark  = Color.Red;
		//測定ボタン
		static public Color MeasBtnExec = Color.Orange;
		static public Color MeasBtnNor  = Color.LightPink;

		//トレース色 (順番に割り当てる)
		static private Color[] tracecolors = { Color.Lime, Color.Cyan, Color.Yellow, Color.Magenta, Color.Orange, Color.DeepSkyBlue, Color.LightPink, Color.White };
		static private int ncolor = 0;

		static public Color getcolor()
		{
			Color c = tracecolors[ncolor % tracecolors.Length];
			ncolor++;
			return c;
		}

		//色選択ダイアログ。キャンセル時は元の色
		static public Color colordialog(Color color)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.Color = color;
			if (dlg.ShowDialog() == DialogResult.OK) {
				return dlg.Color;
			}
			return color;
		}
	}
}
