/*
 * Converts between numbers and display strings: parsers that return 0 instead of throwing, a
 * parser for SI suffixes, fixed-width integer formatting, and scaled text for doubles, frequencies
 * and times. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace APB_3
{
	/// <summary>
	/// 便利ツールのクラスです。
	/// 数値関係の変換と文字列の変換を主に列挙メソッドが用意されています。
	/// </summary>
	public class NumberFormat
	{
		/// <summary>
		/// 文字列を符号付き32ビット整数に変換します。
		/// 変換元とする数の表現形式を正しく変換先に反映します。(2進数、16進数など)
		/// </summary>
		/// <param name="s">変換元文字列</param>
		/// <param name="radix">数の表現形式 (2,8,10,16)</param>
		/// <returns>変換後の符号付き32ビット整数</returns>
		public static int ToInt32(string s, int radix)
		{
			// Any failure, including a radix other than 2, 8, 10 or 16, returns 0, so bad input
			// looks the same as "0".
			try
			{
				return Convert.ToInt32(s, radix);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// string から int への変換で、エラーの場合は 0 で返します
		/// </summary>
		/// <param name="s">変換元文字列</param>
		/// <returns>変換後の符号付き32ビット整数</returns>
		public static int ToInt32(string s)
		{
			try
			{
				return Convert.ToInt32(s);
			}
			catch
			{
				return 0;
			}
		}

		static public double ToDouble(string s)
		{
			if (s.Length == 0) return 0.0;

			try
			{
				return Convert.ToDouble(s);
			}
			catch
			{
				// The last character is read as a scale suffix: "4.7k" gives 4700, and an unknown
				// suffix keeps scale 1, so "12x" gives 12.
				string unit = s.Substring(s.Length - 1);
				double d;
				try
				{
					// If the rest still fails to parse, as when "k" alone leaves an empty string,
					// the result is 0.
					d = Convert.ToDouble(s.Remove(s.Length - 1, 1));
				}
				catch { return 0.0; }
				double scale = 1.0;
				switch (unit)
				{
					case "G": scale = 1.0E9; break;
					case "M": scale = 1.0E6; break;
					case "K": scale = 1000.0; break;
					case "k": scale = 1000.0; break;
					case "m": scale = 1.0E-3; break;
					case "u": scale = 1.0E-6; break;
					case "n": scale = 1.0E-9; break;
					case "p": scale = 1.0E-12; break;
				}
				return scale * d;
			}
		}


		static public int HexCharToValue(char c)
		{
			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}
			else if (c >= 'A' && c <= 'F')
			{
				return c - 'A' + 10;
			}
			else if (c >= 'a' && c <= 'f')
			{
				return c - 'a' + 10;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Radix 2, 8 and hex print the low nbit bits with leading zeros; radix 10 ignores nbit;
		/// radix 11 means signed decimal; any other radix falls to hex.
		/// </summary>
		static public string Int2String(int val, int radix, int nbit)
		{
			string s = "";

			switch (radix)
			{
				case 2:
					for (int i = 0; i < nbit; i++)
					{
						// Bits are prepended from the low end, so val 5 with nbit 4 gives "0101".
						if ((val & 1) != 0)
							s = "1" + s;
						else
							s = "0" + s;
						val >>= 1;
					}
					break;
				case 8:
					int n;
					// The digit count rounds up, so nbit 8 gives 3 digits and 255 becomes "377".
					for (int i = 0; i < (nbit + 2) / 3; i++)
					{
						n = val & 7;
						s = n + s;
						val >>= 3;
					}
					break;
				case 10:
					s = val.ToString();
					break;
				case 11:
					// Reads val as an nbit two's-complement number: nbit 8 and val 200 give m 256,
					// and since 200 ≥ 128 the text is "-56".
					int m = 1 << nbit;
					if (val >= m / 2)
						val -= m;
					s = val.ToString();
					break;
				default:
					for (int i = 0; i < (nbit + 3) / 4; i++)
					{
						s = (val & 15).ToString("X") + s;
						val >>= 4;
					}
					break;
			}

			return s;
		}


		//-9999.999〜9999.999Ｍ
		static public string Double2String_np(double d)
		{
			// No suffix is added, so 2500 and 2.5 both give "2.5".
			string s = (d < 0.0) ? "-" : "";
			if (d < 0) d = -d;

			if (d < 1000)
			{
				return s + d;
			}
			else if (d < 1e6)
			{
				return s + d / 1000;
			}
			else
			{
				return s + d / 1e6;
			}
		}

		//-999.999p～-999.999Ｍ＿ふつうの小数になおしたときの表記
		static public string Double2String(double d)
		{
			// Without this check, zero would reach the p branch and print "0p".
			if (d == 0.0)
			{
				return "0";
			}
			string s = (d < 0.0) ? "-" : "";
			if (d < 0) d = -d;

			// Each branch scales the magnitude into [1, 1000), except that everything below 1e-9
			// uses p and everything from 1e6 uses M; 0.0047 gives "4.7m".
			if (d < 1e-9)
			{
				return s + (d * 1e12).ToString("#0.###") + "p";
			}
			else if (d < 1e-6)
			{
				return s + (d * 1e9).ToString("#0.###") + "n";
			}
			else if (d < 1e-3)
			{
				return s + (d * 1e6).ToString("#0.###") + "u";
			}
			else if (d < 1e0)
			{
				return s + (d * 1000).ToString("#0.###") + "m";
			}
			else if (d < 1e3)
			{
				return s + d.ToString("#0.###");
			}
			else if (d < 1e6)
			{
				return s + (d / 1000).ToString("#0.###") + "k";
			}
			else
			{
				return s + (d / 1e6).ToString("#0.######") + "M";
			}
		}

		
		//-999.999p～-999.999Ｍ（整数部が３けたを越えないように指数でスケールする）
		static public string Double2String_0(double d)
		{
			// The 9.99 thresholds allow four integer digits, and rounding is to whole numbers:
			// 0.005 gives "5000u", 0.9995 gives "1" and 12345 gives "12k".
			if (d > -1e-13 && d < 1e-13)
			{
				return "0";
			}
			string s = (d < 0.0) ? "-" : "";
			if (d < 0) d = -d;

			if (d < 9.99e-9)
			{
				return s + (d * 1e12).ToString("#0") + "p";
			}
			else if (d < 9.99e-6)
			{
				return s + (d * 1e9).ToString("#0") + "n";
			}
			else if (d < 9.99e-3)
			{
				return s + (d * 1e6).ToString("#0") + "u";
			}
			else if (d < 0.999)
			{
				return s + (d * 1000).ToString("#0") + "m";
			}
			else if (d < 10000)
			{
				return s + d.ToString("#0");
			}
			else 
			{
				return s + (d / 1000).ToString("#0") + "k";
			}
		}

		//-999.999p～-999.999Ｍ（整数部が３けたを越えないように指数でスケールする）（小数部は小数点以下２けたまで）
		static public string Double2String_00(double d)
		{
			// Works like Double2String_0 but keeps up to two decimals and has no k step, so
			// 12345.678 gives "12345.68".
			if (d > -1e-13 && d < 1e-13)
			{
				return "0";
			}
			string s = (d < 0.0) ? "-" : "";
			if (d < 0) d = -d;

			if (d < 9.99e-9)
			{
				return s + (d * 1e12).ToString("#0.##") + "p";
			}
			else if (d < 9.99e-6)
			{
				return s + (d * 1e9).ToString("#0.##") + "n";
			}
			else if (d < 9.99e-3)
			{
				return s + (d * 1e6).ToString("#0.##") + "u";
			}
			else if (d < 0.999)
			{
				return s + (d * 1000).ToString("#0.##") + "m";
			}
			else 
			{
				return s + d.ToString("#0.##");
			}
		}

		//-999～-999.999Ｍ
		static public string Double2String_000(double d)
		{
			string s = (d < 0.0) ? "-" : "";
			if (d < 0) d = -d;

			if (d < 1e3)
			{
				return s + d.ToString("#0");
			}
			else if (d < 1e6)
			{
				return s + (d / 1000).ToString("#0.###") + "k";
			}
			else
			{
				return s + (d / 1e6).ToString("#0.######") + "M";
			}
		}

		static public string Freq2Str(double freq)
		{
			string s = (freq < 0.0) ? "-" : "";
			if (freq < 0) freq = -freq;

			if (freq < 1e3)
			{
				// The spaces in the pattern are literals placed between digit placeholders, so
				// 1500 gives "1. 500 KHz".
				return s + freq.ToString("#0. 0 Hz");
			}
			else if (freq < 1e6)
			{
				return s + (freq / 1e3).ToString("#0. 000 KHz");
			}
			else
			{
				return s + (freq / 1e6).ToString("#0. 000 000 MHz");
			}
		}

		static public string Time2FreqStr(double value, double clkperiod)
		{
			string u = "Ｈｚ";
			if (value < 0.0)
				value = -value;

			// value is taken as a period and inverted, and zero gives 0; 2e-6 gives about 500000,
			// shown as "500.000 kHz".
			if (value > 0.0)
				value = 1.0 / value;
			else
				value = 0.0;

			if (value >= 1.0e6)
			{
				value /= 1.0e6;
				u = "MHz";
			}
			else if (value >= 1.0e3)
			{
				value /= 1.0e3;
				u = "kHz";
			}

			return string.Format("{0:#,##0.000} {1}", value, u);
		}

		static public string Time2Str(double value, double clkperiod)
		{
			string u = "";
			// The unit follows clkperiod, not value: clkperiod 1e-8 with value 2.5e-6 gives "2,500
			// ns" where the group separator is a comma.
			if (clkperiod < 1.0e-6)
			{
				value *= 1.0E9;
				u = "ns";
			}
			else if (clkperiod < 1.0e-3)
			{
				value *= 1.0E6;
				u = "us";
			}
			else
			{
				value *= 1.0E3;
				u = "ms";
			}

			return string.Format("{0:#,##0} {1}", value, u);
		}

		static public string Sw2Str(Stopwatch sw)
		{
			// Ticks divided by Stopwatch.Frequency give seconds, which are then shown as
			// milliseconds.
			return ((double)sw.ElapsedTicks / Stopwatch.Frequency * 1000).ToString("#0.0") + "msec";
		}
	}
}
