/*
 * Runs matching tests against two FreqResponseGraphWave classes, one from Telmevik and one from
 * APB_3, and against the Telmevik cursor. Points go in through Add, and each sweep opens with a
 * point at frequency -1 that stores a pen of the current trace colour. The Telmevik class counts
 * sweeps inside Add, while for APB_3 the caller counts them with IncNsweep. The tests then read
 * the public lists org, wave, wavecolor and the calibration list after calibration, offsets, trace
 * deletion and recounting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Threading;
using Telmevik;
using Xunit;
using A = APB_3;
using T = Telmevik;

public class FreqResponseTests
{
	// Adds one Telmevik sweep: its start point (-1, 0), then freq/data pairs.
	static void Sweep(T.FreqResponseGraphWave w, params double[] fd)
	{
		w.Add(-1, 0);
		for (int i = 0; i < fd.Length; i += 2) w.Add(fd[i], fd[i + 1]);
	}

	/// <summary>
	/// Project the list's FreqResponseGraphData entries, in order, to their freq or data values so
	/// a whole list compares in one Assert.Equal.
	/// </summary>
	static double[] Freqs(ArrayList l) { return l.Cast<FreqResponseGraphData>().Select(p => p.freq).ToArray(); }
	static double[] Datas(ArrayList l) { return l.Cast<FreqResponseGraphData>().Select(p => p.data).ToArray(); }

	// Runs a call that scans sweeps on a thread, so a loop that never ends fails the run. Under
	// Mono a thread spinning there can neither be aborted nor let the test host exit, hence
	// FailFast in place of a failed assertion.
	static void Within(Action call)
	{
		Exception thrown = null;
		// The exception is kept and rethrown on the test thread after the join, since an exception
		// left unhandled on a worker thread ends the whole process instead of failing this test.
		Thread t = new Thread(() => { try { call(); } catch (Exception e) { thrown = e; } });
		t.IsBackground = true;
		t.Start();
		// Join returns false when the call is still running after 5000 ms.
		if (!t.Join(5000)) Environment.FailFast("the sweep scan did not return within 5 s");
		if (thrown != null) throw thrown;
	}

	[Fact]
	public void Telmevik_ConvertToCalibration_keeps_only_the_newest_of_three_sweeps()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		Sweep(w, 100, 1, 200, 1);
		Sweep(w, 100, 2, 200, 2);
		Sweep(w, 100, 5, 200, 7);

		Within(w.ConvertToCalibration);

		// The calibration is the newest sweep alone, its start point included: -1, 100 and 200 Hz
		// with data 0, 5 and 7.
		Assert.Equal(new double[] { -1, 100, 200 }, Freqs(w.CalibrationData));
		Assert.Equal(new double[] { 0, 5, 7 }, Datas(w.CalibrationData));
		// Every stored point has the calibration at its frequency subtracted: 1 at 100 Hz gives
		// 1-5 = -4, 2 at 200 Hz gives 2-7 = -5, and the newest sweep's own points give 0. Each
		// start point's 0 gives -5, as if the calibration below 100 Hz were held at 5.
		Assert.Equal(new double[] { -5, -4, -6, -5, -3, -5, -5, 0, 0 }, Datas(w.wave));

		// A count above the sweeps present takes the newest one present.
		w.nsweep++;
		Within(w.ConvertToCalibration);
		Assert.Equal(new double[] { -1, 100, 200 }, Freqs(w.CalibrationData));
	}

	// Three Telmevik sweeps, their pens red, green and blue, data 1, 2 and 3 at 100 and 200 Hz.
	static T.FreqResponseGraphWave Three()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		// Each colour is set before that sweep's start point, the point at which Add stores a pen
		// for the sweep.
		w.TracePen.Color = Color.Red; Sweep(w, 100, 1, 200, 1);
		w.TracePen.Color = Color.Green; Sweep(w, 100, 2, 200, 2);
		w.TracePen.Color = Color.Blue; Sweep(w, 100, 3, 200, 3);
		return w;
	}

	// Colours as ARGB, since a cloned pen's colour loses its name.
	static int[] Pens(ArrayList l) { return l.Cast<Pen>().Select(p => p.Color.ToArgb()).ToArray(); }
	static int[] Argb(params Color[] c) { return c.Select(x => x.ToArgb()).ToArray(); }

	[Fact]
	public void Telmevik_Add_starts_a_sweep_with_a_pen_of_the_trace_colour_at_negative_freq()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		w.TracePen.Color = Color.Red;
		w.Add(-1, 0);
		w.Add(100, 3);
		// The -1 Hz point alone raises nsweep to 1; org keeps the raw frequencies and wave the
		// data.
		Assert.Equal(1, w.nsweep);
		Assert.Equal(Argb(Color.Red), Pens(w.wavecolor));
		Assert.Equal(new double[] { -1, 100 }, Freqs(w.org));
		Assert.Equal(new double[] { 0, 3 }, Datas(w.wave));
	}

	// Calibration 2 at 100 Hz and 4 at 200 Hz: interpolated between, held flat past either end.
	[Theory]
	[InlineData(150, 7)]
	[InlineData(50, 8)]
	[InlineData(300, 6)]
	public void Telmevik_calibration_interpolates_between_points_and_holds_its_edges(double freq, double expected)
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		Sweep(w, 100, 2, 200, 4);
		w.ConvertToCalibration();
		// At 150 Hz the calibration is halfway, 3, so 10-3 = 7. At 50 Hz it holds 2, giving 8, so
		// the -1 Hz start point does not pull it toward 0. At 300 Hz it holds 4, giving 6.
		w.Add(freq, 10);
		Assert.Equal(expected, Datas(w.wave).Last(), 9);
	}

	[Theory]
	[InlineData(730, 10)]
	[InlineData(-550, 170)]
	[InlineData(180, 180)]
	public void Telmevik_phase_is_folded_into_plus_minus_180(double data, double expected)
	{
		// True as the second constructor argument makes the data phase in degrees: 730 folds by
		// 720 to 10, -550 by 720 to 170, and 180 stays 180 rather than turning into -180.
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave(0, true);
		w.Add(100, data);
		Assert.Equal(expected, Datas(w.wave)[0]);
	}

	[Fact]
	public void Telmevik_ConvertToCalibration_unwraps_phase_so_interpolation_crosses_180()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave(0, true);
		// -170 lies 20 degrees past 170 across the ±180 seam, so unwrapping turns it into 190; the
		// 300 Hz point then comes back to 170.
		Sweep(w, 100, 170, 200, -170, 300, 170);
		w.ConvertToCalibration();
		// With one sweep the whole of it, its start included, is the calibration.
		Assert.Equal(new double[] { 0, 170, 190, 170 }, Datas(w.CalibrationData));
		Assert.Equal(new double[] { 0, 170, 190, 170 }, Datas(w.org));
		w.Add(150, 180);
		// At 150 Hz the calibration is 180, halfway between 170 and 190, so the new point gives 0;
		// the start point's 0 less the held 170 gives -170.
		Assert.Equal(new double[] { -170, 0, 0, 0, 0 }, Datas(w.wave));
	}

	[Fact]
	public void Telmevik_offsets_are_subtracted_from_points_already_added()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		w.Add(100, 10);
		w.SetOffset(1);
		Assert.Equal(9, Datas(w.wave)[0]);
		w.SetOffset_0db(2);
		// Both offsets stay applied: 10-1-2 = 7.
		Assert.Equal(7, Datas(w.wave)[0]);
	}

	[Fact]
	public void Telmevik_DelOldTraces_keeps_all_for_negative_else_the_newest_ntrace()
	{
		T.FreqResponseGraphWave w = Three();
		w.DelOldTraces(-1);
		Assert.Equal(3, w.nsweep);
		Assert.Equal(9, w.wave.Count);
		w.DelOldTraces(1);
		Assert.Equal(1, w.nsweep);
		// Only the newest, blue sweep is left, in wave, org and wavecolor alike.
		Assert.Equal(new double[] { 0, 3, 3 }, Datas(w.wave));
		Assert.Equal(new double[] { 0, 3, 3 }, Datas(w.org));
		Assert.Equal(Argb(Color.Blue), Pens(w.wavecolor));
		w.DelOldTraces(0);
		Assert.Equal(0, w.nsweep);
		Assert.Empty(w.wave);
		Assert.Empty(w.wavecolor);
	}

	[Fact]
	public void Telmevik_DelLatestTrace_removes_the_newest_sweep_and_its_pen_down_to_none()
	{
		T.FreqResponseGraphWave w = Three();
		// Each call drops the newest sweep's three points from wave and org and its pen from
		// wavecolor.
		w.DelLatestTrace();
		Assert.Equal(2, w.nsweep);
		Assert.Equal(new double[] { 0, 1, 1, 0, 2, 2 }, Datas(w.wave));
		Assert.Equal(6, w.org.Count);
		Assert.Equal(Argb(Color.Red, Color.Green), Pens(w.wavecolor));
		w.DelLatestTrace();
		w.DelLatestTrace();
		Assert.Equal(0, w.nsweep);
		Assert.Empty(w.wave);
		Assert.Empty(w.wavecolor);
		// With nothing stored, an nsweep set by hand is reset to 0 rather than left at 2.
		w.nsweep = 2;
		w.DelLatestTrace();
		Assert.Equal(0, w.nsweep);
	}

	[Fact]
	public void Telmevik_tracecount_counts_falls_in_frequency_and_drops_the_oldest_extra_pens()
	{
		T.FreqResponseGraphWave w = Three();
		w.wavecolor.Insert(0, new Pen(Color.White));
		w.nsweep = 0;
		// tracecount recounts nsweep from the stored points and trims wavecolor from the front to
		// one pen per sweep, which drops the inserted white pen.
		w.tracecount();
		Assert.Equal(3, w.nsweep);
		Assert.Equal(Argb(Color.Red, Color.Green, Color.Blue), Pens(w.wavecolor));
		w.WaveClear();
		w.nsweep = 5;
		w.tracecount();
		Assert.Equal(0, w.nsweep);
	}

	[Fact]
	public void Telmevik_SetColor_recolours_only_the_newest_sweeps_pen()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		w.SetColor(Color.Red);
		Assert.Empty(w.wavecolor);
		// Sweep with no pairs stores only a start point, enough to open a sweep and give it a pen.
		Sweep(w);
		Sweep(w);
		w.SetColor(Color.Blue);
		Assert.Equal(Color.Blue, w.GetColor());
		Assert.Equal(Argb(Color.Red, Color.Blue), Pens(w.wavecolor));
		Assert.NotSame(w.TracePen, w.wavecolor[1]);
	}

	// Adds one APB_3 sweep; there the caller counts it with IncNsweep.
	static void Sweep(A.FreqResponseGraphWave w, params double[] fd)
	{
		w.Add(-1, 0);
		w.IncNsweep();
		for (int i = 0; i < fd.Length; i += 2) w.Add(fd[i], fd[i + 1]);
	}

	static A.FreqResponseGraphWave ThreeApb()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		w.pen.Color = Color.Red; Sweep(w, 100, 1, 200, 1);
		w.pen.Color = Color.Green; Sweep(w, 100, 2, 200, 2);
		w.pen.Color = Color.Blue; Sweep(w, 100, 3, 200, 3);
		return w;
	}

	[Fact]
	public void Apb3_ToCalibration_keeps_only_the_newest_of_three_sweeps()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		Sweep(w, 100, 1, 200, 1);
		Sweep(w, 100, 2, 200, 2);
		Sweep(w, 100, 5, 200, 7);

		Within(w.ToCalibration);

		Assert.Equal(new double[] { -1, 100, 200 }, Freqs(w.Calibration));
		Assert.Equal(new double[] { 0, 5, 7 }, Datas(w.Calibration));
		Assert.Equal(new double[] { -5, -4, -6, -5, -3, -5, -5, 0, 0 }, Datas(w.wave));

		// Counted before the next sweep's data: the newest sweep present is taken.
		w.IncNsweep();
		Within(w.ToCalibration);
		Assert.Equal(new double[] { -1, 100, 200 }, Freqs(w.Calibration));
	}

	[Fact]
	public void Apb3_Add_gives_a_negative_freq_a_pen_of_the_trace_colour_but_leaves_nsweep()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		w.pen.Color = Color.Red;
		w.Add(-1, 0);
		w.Add(100, 3);
		// Unlike the Telmevik Add, the -1 Hz point leaves nsweep at 0 and only adds the pen.
		Assert.Equal(0, w.nsweep);
		Assert.Equal(Argb(Color.Red), Pens(w.wavecolor));
		Assert.Equal(new double[] { -1, 100 }, Freqs(w.org));
		Assert.Equal(new double[] { 0, 3 }, Datas(w.wave));
	}

	[Theory]
	[InlineData(150, 7)]
	[InlineData(50, 8)]
	[InlineData(300, 6)]
	public void Apb3_calibration_interpolates_between_points_and_holds_its_edges(double freq, double expected)
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		Sweep(w, 100, 2, 200, 4);
		w.ToCalibration();
		// Same worked values as the Telmevik theory: 150 Hz interpolates to 3, while 50 and 300 Hz
		// hold the edge values 2 and 4.
		w.Add(freq, 10);
		Assert.Equal(expected, Datas(w.wave).Last(), 9);
	}

	[Theory]
	[InlineData(730, 10)]
	[InlineData(-550, 170)]
	[InlineData(180, 180)]
	public void Apb3_phase_is_folded_into_plus_minus_180(double data, double expected)
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave(0, true);
		w.Add(100, data);
		Assert.Equal(expected, Datas(w.wave)[0]);
	}

	[Fact]
	public void Apb3_ToCalibration_unwraps_phase_so_interpolation_crosses_180()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave(0, true);
		Sweep(w, 100, 170, 200, -170, 300, 170);
		w.ToCalibration();
		Assert.Equal(new double[] { 0, 170, 190, 170 }, Datas(w.Calibration));
		Assert.Equal(new double[] { 0, 170, 190, 170 }, Datas(w.org));
		w.Add(150, 180);
		Assert.Equal(new double[] { -170, 0, 0, 0, 0 }, Datas(w.wave));
	}

	[Fact]
	public void Apb3_offsets_are_subtracted_from_points_already_added()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		w.Add(100, 10);
		w.SetOffset(1);
		Assert.Equal(9, Datas(w.wave)[0]);
		w.SetOffset_0db(2);
		Assert.Equal(7, Datas(w.wave)[0]);
	}

	[Fact]
	public void Apb3_DelOldTraces_keeps_the_newest_ntrace()
	{
		A.FreqResponseGraphWave w = ThreeApb();
		w.DelOldTraces(1);
		Assert.Equal(1, w.nsweep);
		Assert.Equal(new double[] { 0, 3, 3 }, Datas(w.wave));
		Assert.Equal(new double[] { 0, 3, 3 }, Datas(w.org));
		Assert.Equal(Argb(Color.Blue), Pens(w.wavecolor));
		w.DelOldTraces(0);
		Assert.Equal(0, w.nsweep);
		Assert.Empty(w.wave);
		Assert.Empty(w.wavecolor);
	}

	[Fact]
	public void Apb3_DelLatestTrace_removes_the_newest_sweep_down_to_none()
	{
		A.FreqResponseGraphWave w = ThreeApb();
		w.DelLatestTrace();
		Assert.Equal(2, w.nsweep);
		Assert.Equal(new double[] { 0, 1, 1, 0, 2, 2 }, Datas(w.wave));
		Assert.Equal(6, w.org.Count);
		w.DelLatestTrace();
		w.DelLatestTrace();
		Assert.Equal(0, w.nsweep);
		Assert.Empty(w.wave);
		Assert.Empty(w.wavecolor);
		w.nsweep = 2;
		w.DelLatestTrace();
		Assert.Equal(0, w.nsweep);
	}

	[Fact]
	public void Apb3_tracecount_counts_falls_in_frequency_and_drops_the_oldest_extra_pens()
	{
		A.FreqResponseGraphWave w = ThreeApb();
		w.wavecolor.Insert(0, new Pen(Color.White));
		w.nsweep = 0;
		w.tracecount();
		Assert.Equal(3, w.nsweep);
		Assert.Equal(Argb(Color.Red, Color.Green, Color.Blue), Pens(w.wavecolor));
		w.WaveClear();
		w.nsweep = 5;
		w.tracecount();
		Assert.Equal(0, w.nsweep);
	}

	[Fact]
	public void Apb3_SetColor_recolours_only_the_newest_sweeps_pen()
	{
		A.FreqResponseGraphWave w = new A.FreqResponseGraphWave();
		w.SetColor(Color.Red);
		Assert.Empty(w.wavecolor);
		Sweep(w);
		Sweep(w);
		w.SetColor(Color.Blue);
		Assert.Equal(Color.Blue, w.GetColor());
		Assert.Equal(Argb(Color.Red, Color.Blue), Pens(w.wavecolor));
		Assert.NotSame(w.pen, w.wavecolor[1]);
	}

	// Two sweeps of 100, 200 and 300 Hz, data 1 to 3 and then 4 to 6.
	static T.FreqResponseGraphWave TwoPlain()
	{
		T.FreqResponseGraphWave w = new T.FreqResponseGraphWave();
		// k from 0 to 5 gives frequencies 100, 200, 300, 100, 200, 300 with data 1 to 6. There is
		// no -1 Hz start point, so the fall from 300 back to 100 Hz is the only boundary between
		// the two sweeps.
		for (int k = 0; k < 6; k++) w.Add(100 * (k % 3 + 1), k + 1);
		return w;
	}

	[Fact]
	public void Cursor_SetFreqData_takes_the_newest_sweeps_point_at_or_just_below_freq()
	{
		FreqResponseGraphCursor c = new FreqResponseGraphCursor(TwoPlain(), 250.0);
		// With no argument the cursor's own 250 Hz is used; the newest sweep's point at or below
		// it is 200 Hz with data 5, not the older sweep's 2.
		c.SetFreqData();
		Assert.Equal(200, c.freq);
		Assert.Equal(5, c.data);
		// 99.9995 Hz still lands on the 100 Hz point with data 4, so a frequency a hair under a
		// point counts as at it.
		c.SetFreqData(99.9995);
		Assert.Equal(100, c.freq);
		Assert.Equal(4, c.data);
	}

	// Above every point, below every point, and no wave (the exception is swallowed).
	[Theory]
	[InlineData(350, false)]
	[InlineData(50, false)]
	[InlineData(150, true)]
	public void Cursor_SetFreqData_leaves_freq_and_data_without_a_point_on_each_side(double freq, bool nowave)
	{
		FreqResponseGraphCursor c = new FreqResponseGraphCursor(nowave ? null : TwoPlain(), freq);
		// A marker value shows whether SetFreqData wrote data at all.
		c.data = -7;
		c.SetFreqData();
		Assert.Equal(freq, c.freq);
		Assert.Equal(-7, c.data);
	}
}
