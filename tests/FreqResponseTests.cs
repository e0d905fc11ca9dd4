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

	static double[] Freqs(ArrayList l) { return l.Cast<FreqResponseGraphData>().Select(p => p.freq).ToArray(); }
	static double[] Datas(ArrayList l) { return l.Cast<FreqResponseGraphData>().Select(p => p.data).ToArray(); }

	// Runs a call that scans sweeps on a thread, so a loop that never ends fails the test.
	static void Within(Action call)
	{
		Exception thrown = null;
		Thread t = new Thread(() => { try { call(); } catch (Exception e) { thrown = e; } });
		t.IsBackground = true;
		t.Start();
		Assert.True(t.Join(5000), "the call did not return within 5 s");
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

		Assert.Equal(new double[] { -1, 100, 200 }, Freqs(w.CalibrationData));
		Assert.Equal(new double[] { 0, 5, 7 }, Datas(w.CalibrationData));
		Assert.Equal(new double[] { -5, -4, -6, -5, -3, -5, -5, 0, 0 }, Datas(w.wave));
	}
}
