/*
 * Checks NumberFormat's parsing and formatting: integer and double parsing that falls back to 0,
 * hex digit values, fixed-width radix output, the unit-prefix formatters and the frequency and
 * time strings. Each test's instance switches the thread to the invariant culture and Dispose puts
 * the earlier one back, so decimal points and group separators are fixed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using APB_3;
using Xunit;

// NumberFormat formats with the current culture; these run under the invariant one.
public class NumberFormatTests : IDisposable
{
	/// <summary>
	/// The field initializer runs before the constructor body, so this captures the culture in
	/// place before the switch.
	/// </summary>
	readonly CultureInfo was = Thread.CurrentThread.CurrentCulture;

	public NumberFormatTests() { Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; }

	public void Dispose() { Thread.CurrentThread.CurrentCulture = was; }

	[Theory]
	[InlineData("ff", 16, 255)]
	[InlineData("12", 2, 0)]
	public void ToInt32_with_radix_gives_0_for_text_it_cannot_read(string s, int radix, int expected)
	{
		// '2' is no binary digit, so "12" in radix 2 gives 0.
		Assert.Equal(expected, NumberFormat.ToInt32(s, radix));
	}

	[Theory]
	[InlineData("123", 123)]
	[InlineData("12a", 0)]
	public void ToInt32_gives_0_for_text_it_cannot_read(string s, int expected)
	{
		Assert.Equal(expected, NumberFormat.ToInt32(s));
	}

	/// <summary>
	/// The last character picks the scale: G, M, K or k scale up by thousands, and m, u, n and p
	/// scale down. Any other trailing letter is dropped, so 12x gives 12, and text that still
	/// cannot be read gives 0.
	/// </summary>
	[Theory]
	[InlineData("", 0)]
	[InlineData("1.5", 1.5)]
	[InlineData("2G", 2e9)]
	[InlineData("2M", 2e6)]
	[InlineData("2K", 2e3)]
	[InlineData("4.7k", 4.7e3)]
	[InlineData("3m", 3e-3)]
	[InlineData("3u", 3e-6)]
	[InlineData("3n", 3e-9)]
	[InlineData("3p", 3e-12)]
	[InlineData("12x", 12)]
	[InlineData("abc", 0)]
	public void ToDouble_reads_a_trailing_unit_prefix_and_gives_0_for_other_text(string s, double expected)
	{
		double d = NumberFormat.ToDouble(s);
		// The tolerance is relative to expected, so the empty and abc cases must come out exactly
		// 0.
		Assert.True(Math.Abs(d - expected) <= 1e-12 * Math.Abs(expected), s + " gave " + d);
	}

	[Fact]
	public void ToDouble_throws_on_null()
	{
		Assert.Throws<NullReferenceException>(() => NumberFormat.ToDouble(null));
	}

	[Theory]
	[InlineData('7', 7)]
	[InlineData('B', 11)]
	[InlineData('b', 11)]
	[InlineData('g', 0)]
	public void HexCharToValue(char c, int expected)
	{
		Assert.Equal(expected, NumberFormat.HexCharToValue(c));
	}

	/// <summary>
	/// 21 is 10101, and 4 digits keep the low 0101. Radix 11 prints an nbit two's-complement value
	/// in decimal, so 200 in 8 bits is 200-256 = -56 while 100 stays 100.
	/// </summary>
	[Theory]
	[InlineData(21, 2, 4, "0101")]
	[InlineData(255, 8, 8, "377")]
	[InlineData(-5, 10, 8, "-5")]
	[InlineData(200, 11, 8, "-56")]
	[InlineData(100, 11, 8, "100")]
	[InlineData(0x2AB, 16, 10, "2AB")]
	public void Int2String_gives_nbit_wide_digits_and_reads_radix_11_as_twos_complement(int val, int radix, int nbit, string expected)
	{
		Assert.Equal(expected, NumberFormat.Int2String(val, radix, nbit));
	}

	[Theory]
	[InlineData(500, "500")]
	[InlineData(-1500, "-1.5")]
	[InlineData(2.5e6, "2.5")]
	public void Double2String_np_scales_without_a_prefix(double d, string expected)
	{
		Assert.Equal(expected, NumberFormat.Double2String_np(d));
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(4.7e-12, "4.7p")]
	[InlineData(4.7e-9, "4.7n")]
	[InlineData(4.7e-6, "4.7u")]
	[InlineData(-0.0047, "-4.7m")]
	[InlineData(4.7, "4.7")]
	[InlineData(4700, "4.7k")]
	[InlineData(1234567.8, "1.234568M")]
	public void Double2String_scales_to_a_prefix(double d, string expected)
	{
		Assert.Equal(expected, NumberFormat.Double2String(d));
	}

	/// <summary>
	/// Results are whole numbers in the chosen unit, e.g. 1.5e-9 as 1500p and 12345 as 12k; 5e-14
	/// is 0.05p and gives 0.
	/// </summary>
	[Theory]
	[InlineData(5e-14, "0")]
	[InlineData(1.5e-9, "1500p")]
	[InlineData(9.995e-9, "10n")]
	[InlineData(0.005, "5000u")]
	[InlineData(-0.5, "-500m")]
	[InlineData(1234.4, "1234")]
	[InlineData(12345, "12k")]
	public void Double2String_0_scales_to_whole_numbers(double d, string expected)
	{
		Assert.Equal(expected, NumberFormat.Double2String_0(d));
	}

	/// <summary>
	/// Up to two decimals and no k step, so 12345.678 stays as 12345.68.
	/// </summary>
	[Theory]
	[InlineData(-5e-14, "0")]
	[InlineData(1.2345e-9, "1234.5p")]
	[InlineData(2.5e-8, "25n")]
	[InlineData(0.005, "5000u")]
	[InlineData(-0.5, "-500m")]
	[InlineData(12345.678, "12345.68")]
	public void Double2String_00_scales_to_two_decimals_with_no_k(double d, string expected)
	{
		Assert.Equal(expected, NumberFormat.Double2String_00(d));
	}

	[Theory]
	[InlineData(999.4, "999")]
	[InlineData(-1500, "-1.5k")]
	[InlineData(1234567.8, "1.234568M")]
	public void Double2String_000(double d, string expected)
	{
		Assert.Equal(expected, NumberFormat.Double2String_000(d));
	}

	[Theory]
	[InlineData(-123.45, "-123. 5 Hz")]
	[InlineData(12345.6, "12. 346 KHz")]
	[InlineData(1234567, "1. 234 567 MHz")]
	public void Freq2Str(double freq, string expected)
	{
		Assert.Equal(expected, NumberFormat.Freq2Str(freq));
	}

	/// <summary>
	/// The result is the reciprocal of the period with its sign dropped: 0.002 s gives 500 Hz and
	/// 1e-10 s gives 10,000 MHz.
	/// </summary>
	[Theory]
	[InlineData(0, "0.000 Ｈｚ")]
	[InlineData(-0.002, "500.000 Ｈｚ")]
	[InlineData(2e-6, "500.000 kHz")]
	[InlineData(1e-10, "10,000.000 MHz")]
	public void Time2FreqStr_shows_the_frequency_of_a_period(double value, string expected)
	{
		Assert.Equal(expected, NumberFormat.Time2FreqStr(value, 1e-8));
	}

	/// <summary>
	/// The clock period picks ns, us or ms, and the value shows as a grouped count of that unit,
	/// e.g. 1.5e-6 s as 1,500 ns.
	/// </summary>
	[Theory]
	[InlineData(1.5e-6, 10e-9, "1,500 ns")]
	[InlineData(2e-3, 1e-6, "2,000 us")]
	[InlineData(2, 1e-3, "2,000 ms")]
	public void Time2Str_takes_its_unit_from_the_clock_period(double value, double clkperiod, string expected)
	{
		Assert.Equal(expected, NumberFormat.Time2Str(value, clkperiod));
	}

	[Fact]
	public void Sw2Str()
	{
		// A stopwatch that was never started reads zero elapsed time.
		Assert.Equal("0.0msec", NumberFormat.Sw2Str(new Stopwatch()));
	}
}
