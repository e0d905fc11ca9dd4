/*
 * Drives the logic-analyser window LogianaView with xUnit facts on the test thread, which also
 * pumps its Windows Forms messages. Each test instance opens a MainForm and the view, and Until
 * polls while calling Application.DoEvents so that timers, modal dialogs and the measuring
 * thread's posted updates can run. Private fields, controls and menu items are reached by name
 * through reflection, and mouse input is raised by invoking Control's protected handlers. Tests
 * that need the board call StandIn.Open first. The nested PapilioCalls class calls Papilio's
 * register functions directly over the same kind of line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Telmevik;
using Xunit;

// The logic-analyser window as the program opens it (MainForm, then LogianaView.Show), on this
// thread, which pumps its messages; the Papilio stand-in answers on a pseudo terminal joined to it
// by socat, as run.sh does.
public class LogianaViewTests : IDisposable
{
	/// <summary>
	/// Lets the reflection lookups reach both private and public instance members.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// xUnit builds a new instance for each fact, so every test starts with a fresh main form,
	/// window and board.
	/// </summary>
	readonly MainForm mainf = new MainForm();
	readonly LogianaView view = new LogianaView();
	readonly StandIn board = new StandIn();

	public LogianaViewTests()
	{
		mainf.Show();
		view.Show();
		// The view must be shown before UpdatePaint, so that GraphTop and each row's Top are laid
		// out before any test reads them.
		Until(() => view.Visible);
		view.UpdatePaint();
	}

	public void Dispose()
	{
		// Closes the window before the main form, then tears down the board.
		view.Close();
		mainf.Close();
		board.Dispose();
	}

	// The Papilio stand-in on a pseudo terminal, and Papilio.port open on it.
	public class StandIn : IDisposable
	{
		/// <summary>
		/// Eight hex digits of a new GUID keep each instance's link path apart from others and from
		/// links left behind.
		/// </summary>
		readonly string link = "/tmp/logiana-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Process socat, holder;

		public void Open()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory, exe = Path.Combine(dir, "PapilioBoard.exe");
			// raw,echo=0 passes bytes through unchanged, and EXEC joins PapilioBoard.exe's stdin
			// and stdout to the pseudo terminal.
			socat = Start("socat", "PTY,link=" + link + ",raw,echo=0 \"EXEC:mono " + exe + "\"");
			// The link exists only once socat has made the pseudo terminal, so the port cannot be
			// opened before this.
			Until(() => File.Exists(link));
			// Holds the line open, so that a port the program closes can be opened again.
			holder = Start("bash", "-c \"exec sleep infinity 3<>" + link + "\"");
			Papilio.port.PortName = link;
			Papilio.port.BaudRate = Papilio.BaudRate;
			// The port is opened here, so tests without Open find Papilio.port closed.
			Papilio.port.Open();
		}

		static Process Start(string file, string args)
		{
			// UseShellExecute is false so the program is started directly and the Process can
			// later be killed.
			return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
		}

		public void Dispose()
		{
			// Closes the port first, then kills any process still running; the null checks cover
			// tests that never called Open.
			Papilio.CloseConnection();
			foreach (Process p in new[] { socat, holder }) {
				if (p != null && !p.HasExited) p.Kill();
			}
			File.Delete(link);
		}
	}

	/// <summary>
	/// Polls every 5 ms, pumping messages between polls, and throws TimeoutException after 20 s.
	/// </summary>
	static void Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done()) {
			if (sw.ElapsedMilliseconds > 20000) throw new TimeoutException();
			Application.DoEvents();
			Thread.Sleep(5);
		}
	}

	static object Get(object o, string name)
	{
		// Walks up the base types because GetField with these flags does not return private fields
		// declared by a base class. A name that no type declares ends in a NullReferenceException
		// once the walk passes object.
		for (Type t = o.GetType(); ; t = t.BaseType) {
			FieldInfo f = t.GetField(name, Any);
			if (f != null) return f.GetValue(o);
		}
	}

	// A form that is open now, found by its class name (dialogs open modally on any thread). Mono
	// shows a MessageBox as a MessageBoxForm (its text in msgbox_text) and a ColorDialog in a
	// DialogForm (the dialog in owner).
	static Form Open(string type)
	{
		try {
			// OpenForms can change while it is being enumerated; the exception then gives null,
			// and callers simply poll again.
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == type);
		}
		catch (InvalidOperationException) {
			return null;
		}
	}

	// Runs act on the dialog of that class once it shows modally on this thread (a timer ticks in
	// the dialog's message loop).
	static void WhenShown(string type, Action<Form> act)
	{
		// This timer ticks on this thread's message loop, which a modal dialog keeps running, so
		// act runs while the dialog is up. It must be set up before the click that opens the
		// dialog, because that click only returns once the dialog has closed.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
		timer.Tick += delegate {
			Form f = Open(type);
			if (f == null || !f.Visible) return;
			// Stops the timer before act, so act runs only once.
			timer.Stop();
			act(f);
		};
		timer.Start();
	}

	T Control<T>(string name) where T : Control
	{
		// Searches all nested controls; a missing name throws on [0].
		return (T)view.Controls.Find(name, true)[0];
	}

	ToolStripMenuItem Item(string name)
	{
		// Menu items are fields of the view, not controls, so they are read through Get.
		return (ToolStripMenuItem)Get(view, name);
	}

	List<TimeGraphWave> Waves
	{
		get { return ((ArrayList)Get(view, "wavelist")).Cast<TimeGraphWave>().ToList(); }
	}

	TimeGraphForm.TimeCursor Cursor(int n)
	{
		return (TimeGraphForm.TimeCursor)((ArrayList)Get(view, "curlist"))[n];
	}

	int Visible
	{
		// The width in pixels left for the traces: the graph's width less the name column wavex
		// and 18 more.
		get { return view.GraphWidth - view.wavex - 18; }
	}

	void Mouse(string on, MouseButtons button, int x, int y, int delta = 0)
	{
		// Calls the protected handler named by on, for example OnMouseDown, as a single click at
		// x, y.
		typeof(Control).GetMethod(on, Any).Invoke(view, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
	}

	// A right click on row n's name (or on its trace) opens the window's menu there.
	ToolStripItemCollection RightClick(int n, bool name = true)
	{
		TimeGraphWave w = Waves[n];
		int x = view.GraphLeft + (name ? 10 : view.wavex + 50);
		// The press and release at the row's middle tell the view which row and which column the
		// menu belongs to.
		Mouse("OnMouseDown", MouseButtons.Right, x, w.Top + w.Height / 2);
		Mouse("OnMouseUp", MouseButtons.Right, x, w.Top + w.Height / 2);
		// Showing and then closing the menu lets its opening handlers run, so the returned Items
		// are what the menu holds for that spot.
		view.ContextMenuStrip.Show(view, x, w.Top + w.Height / 2);
		view.ContextMenuStrip.Close();
		return view.ContextMenuStrip.Items;
	}

	// 測定 on the stand-in, until the measuring thread ends and the window has taken its updates.
	void Measure()
	{
		Control<Button>("button_startstop").PerformClick();
		// Tmeasure is null until the first click, so the wait needs both a thread and its end; the
		// DoEvents that follows runs the updates it posted.
		Until(() => Get(view, "Tmeasure") != null && !((Thread)Get(view, "Tmeasure")).IsAlive);
		Application.DoEvents();
	}

	[Fact]
	public void Window_opens_with_its_buttons_and_ten_rows_under_them()
	{
		Button minus = Control<Button>("button_minus");
		Assert.StartsWith("ロジックアナライザー ", view.Text);
		Assert.Equal(130, view.GraphLeft);
		Assert.Equal(minus.Location.X, view.GraphLeft);
		Assert.Equal(minus.Bottom + 5, view.GraphTop);
		Assert.Equal(Definitions.measure, Control<Button>("button_startstop").Text);
		Assert.Equal(new[] { "D 0", "D 1", "D 2", "D 3", "D 4", "D 5", "D 6", "D 7", "D 15..0", "D 31..16" },
			Waves.Select(w => w.name));
		// The rows are drawn one under the other below the time scale.
		int top = view.GraphTop + view.wavey;
		foreach (TimeGraphWave w in Waves) {
			Assert.Equal(top, w.Top);
			top += w.Height;
		}
		// wavey1 is the bottom of the last row.
		Assert.Equal(top, view.wavey1);
		Assert.Equal(new[] { "R: 0 ns", "M: 0 ns", "M-R: 0 ns" },
			new[] { "button_cursorref", "button_cursormes", "button_cursormesref" }.Select(n => Control<Button>(n).Text));
	}

	[Fact]
	public void Measure_arms_the_board_reads_the_counter_capture_and_gives_the_button_back()
	{
		board.Open();
		Button start = Control<Button>("button_startstop");
		List<string> states = new List<string>();
		EventHandler note = delegate {
			string s = start.Text + " " + start.BackColor.Name;
			if (states.LastOrDefault() != s) states.Add(s);
		};
		start.TextChanged += note;
		start.BackColorChanged += note;

		Measure();

		// The button's text and colour changes during one measurement, with repeated states
		// dropped by note.
		Assert.Equal(new[] { "測定 Orange", "読込中 Orange", "測定 Orange", "測定 LightPink" }, states);
		Assert.Contains("LogianaView.button_startstop_Click: measuring=False", mainf.Controls.Find("textBox_log", true)[0].Text);
		Assert.Equal(10e-9, view.clkperiod);
		// Each sample is 4 bytes, so the capture buffer holds buffsize / 4 samples.
		Assert.Equal(Papilio.buffsize / 4, view.wavelength);
		Assert.Equal(view.wavelength / 2, view.triggerpoint);
		// The board counts one a sample: D0 toggles every sample, D3 every 8, and the low 16-bit
		// row ramps by one. The window reads 4096 samples from the read pointer at 0x701, so the
		// count wraps within them.
		uint[] d = view.wavedata;
		// The board stores count n at sample n, so the first sample read equals the read pointer.
		Assert.Equal((uint)Papilio.Fpga.FpgaRead(0x701, 2), d[0]);
		for (int i = 1; i < view.wavelength; i++) {
			Assert.NotEqual(d[i - 1] & Waves[0].mask, d[i] & Waves[0].mask);
			Assert.Equal((d[i] & 7) == 0, (d[i - 1] & Waves[3].mask) != (d[i] & Waves[3].mask));
			Assert.Equal((d[i - 1] + 1) & 0xFFF, d[i] & Waves[8].mask);
			Assert.Equal(0u, d[i] & Waves[9].mask);
		}
		// It armed the board with the window's settings: pattern trigger, 10 ns, mask and match D0,
		// then position 中央 and mode トリガ.
		byte[] settings = new byte[10];
		// Reads ten bytes from 0x500 back from the board to check what the window wrote there.
		Papilio.Fpga.FpgaRead(0x500, 10, settings);
		Assert.Equal(new byte[] { 3, 0, 1, 0, 0, 0, 1, 0, 0, 0 }, settings);
		Assert.Equal(2 << 1 | 1, Papilio.Fpga.FpgaRead(0x701));
		// The measuring thread let the board go.
		Assert.Equal(0, Papilio.TryOpen());
		Papilio.Close();
	}

	[Fact]
	public void Measure_with_the_port_dialog_cancelled_shows_the_USB_error_and_leaves_the_button()
	{
		Assert.False(Papilio.port.IsOpen);
		Button start = Control<Button>("button_startstop");
		bool changed = false;
		start.TextChanged += delegate { changed = true; };
		start.BackColorChanged += delegate { changed = true; };

		start.PerformClick();
		// The measuring thread shows the port dialog, then, with no port open, error -11.
		Form dialog = null, box = null;
		// The measuring thread opens the port dialog, so the test waits for it and then presses
		// its Cancel button.
		Until(() => (dialog = Open("ComOpenForm")) != null && dialog.Visible);
		// BeginInvoke posts the click to the thread that owns the dialog, instead of calling it
		// from here.
		dialog.BeginInvoke((Action)(() => ((Button)dialog.CancelButton).PerformClick()));
		Until(() => (box = Open("MessageBoxForm")) != null && box.Visible);
		string caption = box.Text, text = (string)Get(box, "msgbox_text");
		box.BeginInvoke((Action)box.Close);
		Until(() => !((Thread)Get(view, "Tmeasure")).IsAlive);

		Assert.Equal("USBエラー", caption);
		Assert.StartsWith("USB 接続でエラーがおきました。", text);
		// With the port never opened, the start button must keep its text and colour.
		Assert.False(changed);
		Assert.Equal(Definitions.measure, start.Text);
		Assert.False(Papilio.port.IsOpen);
	}

	[Fact]
	public void Minus_plus_and_wheel_zoom_about_the_cursor_and_full_toggles_the_whole_capture()
	{
		// The window opens at 0.05 pixel a sample; the cursor is 150 pixels into the traces.
		double[] table = (double[])Get(view, "multitable");
		Assert.Equal(0.05, view.multi);
		// At 0.05 pixel a sample and sttime 0, time 3000 puts the cursor at 3000 × 0.05 = 150
		// pixels.
		view.curcursor.time = 3000;
		view.UpdatePaint();

		Control<Button>("button_plus").PerformClick();
		// The window starts at table index 1; plus moves it to index 2, and two minus presses move
		// it down to index 0.
		Assert.Equal(table[2], view.multi);
		// sttime is moved so that the cursor stays 150 pixels from the left of the traces.
		Assert.Equal(150, (view.curcursor.time - view.sttime) * view.multi);
		Control<Button>("button_minus").PerformClick();
		Control<Button>("button_minus").PerformClick();
		Assert.Equal(table[0], view.multi);
		Assert.Equal(150, (view.curcursor.time - view.sttime) * view.multi);
		// A wheel notch over the traces is one step; over the names it does nothing.
		Mouse("OnMouseWheel", MouseButtons.None, view.GraphLeft + view.wavex + 50, view.GraphTop + 100, 240);
		Assert.Equal(2, view.imulti);
		Mouse("OnMouseWheel", MouseButtons.None, view.GraphLeft + 50, view.GraphTop + 100, -120);
		Assert.Equal(2, view.imulti);

		int sttime = view.sttime;
		// The first press shows the whole capture from sample 0; the second restores the earlier
		// zoom and start.
		Control<Button>("button_full").PerformClick();
		Assert.Equal(0, view.sttime);
		Assert.True(view.wavelength * view.multi <= Visible);
		Control<Button>("button_full").PerformClick();
		Assert.Equal(2, view.imulti);
		Assert.Equal(sttime, view.sttime);
	}

	[Fact]
	public void R_and_M_buttons_and_menu_centre_their_cursor_and_M_R_zooms_to_show_both()
	{
		Cursor(0).time = 1000;
		Cursor(1).time = 3000;
		// The pixel at the middle of the trace area; ±1 allows for rounding.
		int centre = view.GraphLeft + view.wavex + Visible / 2;

		Control<Button>("button_cursormes").PerformClick();
		Assert.InRange(Cursor(1).cursorx, centre - 1, centre + 1);
		Control<Button>("button_cursorref").PerformClick();
		Assert.InRange(Cursor(0).cursorx, centre - 1, centre + 1);
		Item("ToolStripMenuItem_mescursor").PerformClick();
		Assert.InRange(Cursor(1).cursorx, centre - 1, centre + 1);

		Control<Button>("button_cursormesref").PerformClick();
		// The largest zoom of the table that fits the span, centred.
		Assert.True(2000 * view.multi < Visible);
		Assert.True(2000 * ((double[])Get(view, "multitable"))[view.imulti + 1] >= Visible);
		Assert.InRange((Cursor(0).cursorx + Cursor(1).cursorx) / 2, centre - 1, centre + 1);
	}

	[Fact]
	public void M_R_menu_switches_the_span_between_time_and_frequency()
	{
		Button mr = Control<Button>("button_cursormesref");
		ToolStripItem freqmode = mr.ContextMenuStrip.Items[0];
		Cursor(0).time = 10;
		Cursor(1).time = 40;
		view.UpdatePaint();
		// The cursors are 30 samples apart, shown as 600 ns.
		Assert.Equal("M-R: 600 ns", mr.Text);

		freqmode.PerformClick();
		// Frequency mode shows the reciprocal of the span: 1 / 600 ns ≈ 1.667 MHz. The item's text
		// flips to name the other mode.
		Assert.Equal("M-R: 1.667 MHz", mr.Text);
		Assert.Equal("時間表示", freqmode.Text);
		freqmode.PerformClick();
		Assert.Equal("M-R: 600 ns", mr.Text);
		Assert.Equal("周波数表示", freqmode.Text);
	}

	[Fact]
	public void Wave_menu_on_a_name_adds_a_bit_there_and_deletes_it()
	{
		// Over a trace the menu offers only span and cursor items; over a name it adds the row
		// items.
		Assert.Equal(new[] { "ToolStripMenuItem_fullspan", "ToolStripMenuItem_refcursor", "ToolStripMenuItem_mescursor" },
			RightClick(2, false).Cast<ToolStripItem>().Select(i => i.Name));
		Assert.Equal(new[] { "ToolStripMenuItem_addwave", "ToolStripMenuItem_analysis", "ToolStripMenuItem_wavecolor",
			"ToolStripMenuItem_property", "toolStripMenuItem_separater", "ToolStripMenuItem_deletewave" },
			RightClick(2).Cast<ToolStripItem>().Select(i => i.Name));
		Assert.Equal(2, Get(view, "cmenuWaveno"));

		// The new D 5 row goes in at row 2 and pushes the rows below it down, giving 11 rows.
		Item("d5ToolStripMenuItem").PerformClick();
		Assert.Equal(11, Waves.Count);
		Assert.Equal(1L << 5, Waves[2].mask);
		Assert.Equal("D 5", Waves[2].name);
		Assert.Equal(Waves[1].Top + Waves[1].Height, Waves[2].Top);

		// Row 3 now holds D 2, so D 2 is the row deleted.
		RightClick(3);
		Item("ToolStripMenuItem_deletewave").PerformClick();
		Assert.Equal(new[] { "D 0", "D 1", "D 5", "D 3" }, Waves.Take(4).Select(w => w.name));
	}

	[Fact]
	public void Colour_and_property_dialogs_change_the_wave_on_OK_and_leave_it_on_cancel()
	{
		TimeGraphWave w = Waves[1];
		Color colour = w.penWave.Color;
		RightClick(1);
		WhenShown("DialogForm", f => {
			ColorDialog cd = (ColorDialog)Get(f, "owner");
			cd.Color = Color.Red;
			((Button)Get(cd, "cancelButton")).PerformClick();
		});
		// Cancel leaves the wave's pen colour as it was.
		Item("ToolStripMenuItem_wavecolor").PerformClick();
		Assert.Equal(colour, w.penWave.Color);
		WhenShown("DialogForm", f => {
			ColorDialog cd = (ColorDialog)Get(f, "owner");
			cd.Color = Color.Red;
			((Button)Get(cd, "okButton")).PerformClick();
		});
		Item("ToolStripMenuItem_wavecolor").PerformClick();
		// Compared as ARGB values, since Color equality also compares names.
		Assert.Equal(Color.Red.ToArgb(), w.penWave.Color.ToArgb());

		WhenShown("TimeGraphWavePropertyForm", f => {
			f.Controls["textBox_name"].Text = "CLK";
			((Button)f.CancelButton).PerformClick();
		});
		Item("ToolStripMenuItem_property").PerformClick();
		Assert.Equal("D 1", w.name);
		WhenShown("TimeGraphWavePropertyForm", f => {
			f.Controls["textBox_name"].Text = "CLK";
			f.Controls["textBox_mask"].Text = "6";
			((ComboBox)f.Controls["comboBox_radix"]).SelectedIndex = 3;
			((NumericUpDown)f.Controls["numericUpDown_height"]).Value = 40;
			((Button)f.AcceptButton).PerformClick();
		});
		Item("ToolStripMenuItem_property").PerformClick();
		Assert.Equal("CLK", w.name);
		Assert.Equal(6L, w.mask);
		// Index 3 of the radix list gives radix 16, and the new height of 40 moves the next row
		// down by 40.
		Assert.Equal(16, w.radix);
		Assert.Equal(40, w.Height);
		Assert.Equal(w.Top + 40, Waves[2].Top);
	}

	[Fact]
	public void Dragging_a_name_moves_its_row_and_dragging_its_lower_edge_sets_its_height()
	{
		int x = view.GraphLeft + 10;
		Mouse("OnMouseDown", MouseButtons.Left, x, Waves[0].Top + 5);
		Mouse("OnMouseMove", MouseButtons.Left, x, Waves[3].Top + 5);
		Mouse("OnMouseUp", MouseButtons.Left, x, Waves[3].Top + 5);
		// D 0 is dropped on D 3's row and ends up just above D 3.
		Assert.Equal(new[] { "D 1", "D 2", "D 0", "D 3" }, Waves.Take(4).Select(w => w.name));

		TimeGraphWave d1 = Waves[0];
		// Grabbing 2 pixels above the row's lower edge and releasing at Top + 37 makes the height
		// 37 − 2 = 35.
		Mouse("OnMouseDown", MouseButtons.Left, x, d1.Top + d1.Height - 2);
		Mouse("OnMouseMove", MouseButtons.Left, x, d1.Top + 37);
		Mouse("OnMouseUp", MouseButtons.Left, x, d1.Top + 37);
		Assert.Equal(35, d1.Height);
		Assert.Equal(d1.Top + 35, Waves[1].Top);
		Assert.Equal("D 1", Waves[0].name);
		// the vertical scroll range follows the rows' new total height
		Assert.Equal(view.wavey + Waves.Sum(w => w.Height), view.wavey2);

		// A name dropped just below the last row goes to the end.
		Mouse("OnMouseDown", MouseButtons.Left, x, d1.Top + 5);
		Mouse("OnMouseMove", MouseButtons.Left, x, view.wavey1 + 5);
		Mouse("OnMouseUp", MouseButtons.Left, x, view.wavey1 + 5);
		Assert.Equal("D 1", Waves.Last().name);
	}

	[Fact]
	public void Analog_trace_starts_at_sample_0_when_the_view_starts_before_it()
	{
		TimeGraphWave w = Waves[8];
		// A colour no other pixel uses, so the search below can only find the trace.
		w.penWave.Color = Color.FromArgb(1, 2, 3);
		// Starts the view 100 pixels' worth of samples before sample 0, so sample 0 should be
		// drawn 100 pixels into the traces.
		view.sttime = -(int)(100 / view.multi);
		w.Update();
		int left = Enumerable.Range(0, w.bitmap.Width).First(x =>
			Enumerable.Range(0, w.bitmap.Height).Any(y => w.bitmap.GetPixel(x, y).ToArgb() == w.penWave.Color.ToArgb()));
		Assert.Equal(view.wavex + 100, left);
	}

	// All 32 bits of a sample set: signed and float read it as -1, unsigned as it is, averaged or not.
	[Theory]
	[InlineData(18, 1, -1)]
	[InlineData(18, 2, -1)]
	[InlineData(17, 2, 4294967295)]
	public void Analog_value_is_signed_only_for_signed_and_float_at_any_width(int radix, int averaging, double expected)
	{
		// A row masking all 32 bits, with samples 0 and 1 both set to all ones, so averaging over
		// either count gives the same value.
		TimeGraphWave w = new TimeGraphWave(view, 0xFFFFFFFFL, radix) { dso_averaging = averaging };
		view.wavedata[0] = view.wavedata[1] = 0xFFFFFFFF;
		Assert.Equal(expected, typeof(TimeGraphWave).GetMethod("AnalogData", Any).Invoke(w, new object[] { 1 }));
	}

	[Fact]
	public void Wave_analysis_of_D3_after_a_measurement_gives_its_period_pulse_widths_and_duty()
	{
		board.Open();
		Measure();
		string caption = null, text = null;
		RightClick(3);
		WhenShown("MessageBoxForm", f => {
			caption = f.Text;
			text = (string)Get(f, "msgbox_text");
			f.Close();
		});
		// The analysis box is modal, so its handler is set up with WhenShown before this click.
		Item("ToolStripMenuItem_analysis").PerformClick();

		Assert.Equal("波形解析 D 3", caption);
		// D3 toggles every 8 samples, so one period is 16 samples; at 10 ns a sample that is 160
		// ns, 6.25 MHz and two 80 ns halves.
		Assert.Equal(new[] { "周波数　　：　6.250 MHz", "周期　　　　：　 160 ns", "Ｈパルス幅　：　 80 ns",
			"Ｌパルス幅　：　 80 ns", "Ｄｕｔｙ　　　 ：　50 %" },
			text.Split('\n').Select(l => l.Trim('　')).Where(l => l != ""));
	}

	// Papilio's calls that the window does not use, on the same stand-in over the pty.
	public class PapilioCalls : IDisposable
	{
		/// <summary>
		/// These calls log through a main form, so each instance opens its own.
		/// </summary>
		readonly MainForm mainf = new MainForm();
		readonly StandIn board = new StandIn();

		public PapilioCalls()
		{
			board.Open();
		}

		public void Dispose()
		{
			board.Dispose();
			mainf.Close();
		}

		static long Read(int adrs, int size)
		{
			// Reads size bytes into a zeroed 8-byte buffer, so the little-endian long holds only
			// those bytes.
			byte[] b = new byte[8];
			Assert.Equal(size, Papilio.Fpga.FpgaRead(adrs, size, b));
			return BitConverter.ToInt64(b, 0);
		}

		[Fact]
		public void FpgaSignature_shows_a_printable_signature_as_text_and_any_other_in_hex()
		{
			Assert.Equal("StandIn FPGA 1.0", Papilio.FpgaSignature());
			Papilio.Fpga.FpgaWrite(0, 16, new byte[16]);
			// Sixteen zero bytes are not printable, so the signature comes back as 32 hex zeros.
			Assert.Equal(string.Concat(Enumerable.Repeat("00", 16)), Papilio.FpgaSignature());
		}

		[Fact]
		public void Dds_frequencies_and_settings_land_in_their_registers()
		{
			Papilio.SetDds0Frequency(1e6);
			Papilio.SetDds1Frequency(2e6);
			Papilio.SetDds2Frequency(1e6, 2);
			Papilio.SetDds3Frequency(3e6, 1, 90);
			Assert.Equal(42949673, Read(0x100, 4));
			// The expected words scale with frequency: 2e6 gives twice the word for 1e6, rounded.
			Assert.Equal(85899346, Read(0x108, 4));
			Assert.Equal(42949673 | 2L << 32, Read(0x110, 5));
			// Byte 4 holds the second argument and bytes 5 and 6 the phase: 90 of 360 degrees is a
			// quarter of 0x10000, so 0x4000.
			Assert.Equal(128849019 | 1L << 32 | 0x4000L << 40, Read(0x118, 7));
			Papilio.SetDds0Frequency(123456);
			Assert.Equal(123456, Read(0x100, 4));

			Papilio.dds_setting(1, 0x11223344);
			Papilio.dds_setting(2, 0x55);
			// Setting 0 with -1 leaves the word at 0x100 unchanged.
			Papilio.dds_setting(0, -1);
			Assert.Equal(0x11223344, Read(0x10c, 4));
			Assert.Equal(0x55, Read(0x114, 4));
			Assert.Equal(123456, Read(0x100, 4));
		}

		[Fact]
		public void MemwriteStart_captures_and_MemoryReadready_reads_the_samples_once_done()
		{
			byte[] buf = new byte[Papilio.buffsize];
			Papilio.MemwriteStart();
			// Once the capture is done, the whole buffer is read back and holds the counts 0, 1, 2
			// and so on in order.
			Assert.Equal(Papilio.buffsize, Papilio.MemoryReadready(buf));
			for (int n = 0; n < Papilio.buffsize / 4; n++) Assert.Equal(n, BitConverter.ToInt32(buf, n * 4));
		}

		[Fact]
		public void CICWrite_writes_one_byte_or_the_given_count()
		{
			Papilio.CICWrite(4, 0x01020304);
			// The one-byte form replaces only the low byte of the little-endian word at 0x200.
			Papilio.CICWrite(0x7F);
			Assert.Equal(0x0102037F, Read(0x200, 4));
		}

		[Fact]
		public void FtInfo_lists_the_stand_in_FTDI_device()
		{
			string info = Papilio.FtInfo();
			Assert.Contains("Number of FTDI devices: 1", info);
			Assert.Contains("Description: APB-3 Telmevik stand-in", info);
			// The device's flags mark it high speed, so the listing shows 480 Mbps.
			Assert.Contains(",480Mbps ,", info);
		}
	}
}
