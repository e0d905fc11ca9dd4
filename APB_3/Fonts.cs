/*
 * Holds the fonts used to draw on-screen text as static fields. They are created once, when the
 * class is first used, and shared by everything that reads them, so disposing one affects every
 * use.
 */
using System.Drawing;

namespace APB_3
{
	/// <summary>
	/// 表示文字列で使われるフォントの定義です。
	/// </summary>
	public class Fonts
	{
		//フォント
		static public Font   TGName = new Font("Courier", 8);//チャンネル文字
		/// <summary>
		/// Only the scale font uses Courier New; the rest use Courier, with sizes in points.
		/// </summary>
		static public Font  TGScale = new Font("Courier New",8);//Ｇ周期スケール文字
		static public Font TGCursor = new Font("Courier", 8);//Ｇカーソル文字
		static public Font TGWaveValue = new Font("Courier", 7);//Ｇ波形値の文字
		static public Font TGTime   = new Font("Courier", 8);//Ｇ時刻
		static public Font FRGnormal= new Font("Courier", 9);//ＦＲＧ周波数
		static public Font FRGmid = new Font("Courier", 7);//ＦＲＧ周波数
		static public Font FRGsmall = new Font("Courier", 6);//ＦＲＧ周波数
		static public Font FRGcursor= new Font("Courier", 8);//ＦＲＧ周期
		static public Font Terminal = new Font("Courier", 8);//TERMINAL
		static public Font FreqC    = new Font("Courier", 18);//FrequencyCounter
	}
}
