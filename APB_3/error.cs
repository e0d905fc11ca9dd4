/*
 * Maps the application's negative error codes to short messages and to warning dialogs. Codes are
 * grouped by tens: general codes near zero, USB in the -10s, FPGA in the -20s, DF in the -30s and
 * operation errors at -40. ErrorMessageBox shows a detailed dialog for some codes and otherwise
 * falls back to GetErrorMessage. A new code with no case in either switch shows the
 * undefined-error text.
 */
using System.Windows.Forms;

namespace APB_3
{
	/// <summary>
	/// アプリケーションでのエラーコードメッセージ文字列を定義したクラスです。
	/// </summary>
	public class error
	{
		//ErrorNo
		public const int noerr								= 0;
		public const int err								= -1;
		public const int invalid							= -2;
		public const int MeasurementNotExecuted				= -3;
		public const int mes_interrupt						= -4;
		public const int timeout							= -5;

		public const int usb_err							= -10;
		public const int usb_connect						= -11;
		public const int usb_invalid						= -12;
		public const int usb_timeout						= -13;
		public const int usb_readerr						= -14;
		public const int usb_writeerr						= -15;
		public const int usb_mutex							= -16;
		public const int usb_disconnect         			= -17;

		public const int fpga_err							= -20;
		public const int fpga_config						= -21;
		public const int fpga_readerr						= -22;
		public const int fpga_writeerr						= -23;

		public const int df_err								= -30;
		public const int df_write							= -31;

		public const int op_err								= -40;


		/// <summary>
		/// Each short message starts with "E:" and ends with a newline; msg_usb_disconnect has the
		/// same text as msg_usb_err.
		/// </summary>
		public const string msg_err							= "E:エラー\n";
		public const string msg_invalid						= "E:不正な値\n";
		public const string msg_mes_noexec					= "E:実行できません\n";
		public const string msg_mes_interrupt				= "E:測定が中断されました\n";

		public const string msg_usb_err						= "E:ＵＳＢ　エラー\n";
		public const string msg_usb_connect					= "E:ＵＳＢ　接続エラー\n";
		public const string msg_usb_invalid					= "E:ＵＳＢ　不正\n";
		public const string msg_usb_timeout					= "E:ＵＳＢ　タイムアウト\n";
		public const string msg_usb_readerr					= "E:ＵＳＢ　読み込みエラー\n";
		public const string msg_usb_writeerr				= "E:ＵＳＢ　書き込みエラー\n";
		public const string msg_usb_mutex					= "E:ＵＳＢ　ＭＵＴＥＸ取得エラー\n";
		public const string msg_usb_disconnect				= "E:ＵＳＢ　エラー\n";

		public const string msg_fpga_err					= "E:ＦＰＧＡ　エラー\n";
		public const string msg_fpga_config					= "E:ＦＰＧＡ　コンフィグエラー\n";

		public const string msg_df_err						= "E:ＤＦ　エラー\n";
		public const string msg_dfwrite_err					= "E:ＤＦ　書き込みエラー\n";

		public const string msg_op_err						= "E:操作エラー\n";


		//エラー番号からエラー表示文字列を変換するメソッドです。
		public static string GetErrorMessage(int errno)
		{
			// -5 (timeout), -22 and -23 have no case and give the undefined-error text. 0 also
			// falls to default.
			switch (errno)
			{
				// Each code returns its constant directly, and ErrorMessageBox uses this result as
				// the dialog text for codes that have no dialog of their own.
				case err: return msg_err;
				case invalid: return msg_invalid;
				case MeasurementNotExecuted: return msg_mes_noexec;
				case mes_interrupt: return msg_mes_interrupt;

				case usb_err: return msg_usb_err;
				case usb_connect: return msg_usb_connect;
				case usb_invalid: return msg_usb_invalid;
				case usb_timeout: return msg_usb_timeout;
				case usb_readerr: return msg_usb_readerr;
				case usb_writeerr: return msg_usb_writeerr;
				case usb_mutex: return msg_usb_mutex;
				// usb_disconnect returns msg_usb_err, which has the same text as
				// msg_usb_disconnect.
				case usb_disconnect: return msg_usb_err;

				case fpga_err: return msg_fpga_err;
				case fpga_config: return msg_fpga_config;

				case df_err: return msg_df_err;
				case df_write: return msg_dfwrite_err;

				case op_err: return msg_op_err;

				// Unlike the defined messages, this text has no trailing newline.
				default: return "E:未定義エラー";
			}

		}

		/// <summary>
		/// 与えられたエラー番号に該当した表現でメッセージボックスを表示します。
		/// いくつかの種類のエラーにはアプリケーション特有のメッセージが出力されます。それ以外のエラーは GetErrorMessage 関数で出力された汎用的な文字列が使われます。
		/// </summary>
		/// <param name="errno">エラー番号</param>
		/// <returns>中断確認で「はい」が選ばれた場合は true 、それ以外は false 。</returns>
		public static bool ErrorMessageBox(int errno)
		{
			string title = "";
			string s = "";

			// Only mes_interrupt shows Yes and No buttons, so it is the only code that can return
			// true. Every OK-only dialog returns OK, which never equals Yes, so those cases return
			// false.
			switch (errno)
			{
				case timeout: title = "タイムアウト";
					s = "測定がタイムアウトしました。\r\r" +
						"信号との接続を確認してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);

				case MeasurementNotExecuted: title = "実行エラー";
					// This dialog speaks of start and stop frequencies, while GetErrorMessage
					// gives a general cannot-execute text for the same code.
					s = "start 周波数は stop 周波数より低くないといけません。\r\r" +
						"start 周波数もしくは stop 周波数を修正してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);

				case mes_interrupt: title = "測定中断";
					s = "現在、測定中ですが中断しますか？";
					// true means the user answered Yes to the question of whether to interrupt the
					// measurement now running.
					return (MessageBox.Show(s, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes);
				
				case usb_disconnect: title = "通信エラー";
					s = "APB-3 基板との通信でエラーがおきました。\r\r" +
						"PCとの USB 接続や APB-3 基板の電源を確認してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);
				
				case usb_connect: title = "USBエラー";
					s = "USB 接続でエラーがおきました。\r\r" +
						"PCとの USB 接続や APB-3 基板の電源を確認してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);

				case usb_mutex: title = "新たな測定実行エラー";
					s = "他の測定を実行中のため新たな測定を開始できません。\r\r" +
						"他のウィンドウでの測定を終了してから再度実行してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);

				case df_write: title = "データフラッシュ書き込みエラー";
					s = "データフラッシュへの書き込みでエラーがおきました。\r\r" +
						"USB 接続、電源などを確認の上、再度実行してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);
				// op_err shows the message with an empty title.
				case op_err: title = "";
					s = "現在測定中のためこの操作はできません。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);

				// fpga_config gets a detailed dialog, while fpga_err falls to the default case.
				case fpga_config: title = "ＦＰＧＡエラー";
					s = "ＦＰＧＡのコンフィグでエラーが起きました。\r\r" +
						"USB 接続、電源などを確認の上、再度実行してください。";
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);
				// Every other code, including noerr, usb_err and fpga_err, shows its short
				// message, "E:" prefix included, under the title "エラー".
				default:
					title = "エラー";
					s = error.GetErrorMessage(errno);
					return (MessageBox.Show(s, title, MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.Yes);
			}
		}
	}
}
