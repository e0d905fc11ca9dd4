/*
 * A Windows Forms window that draws a stack of sampled waveforms against a scrollable, zoomable
 * time axis, with a time-scale strip above the waves and named cursors drawn over them. Mouse,
 * wheel and scroll bar handlers change shared state: the start sample sttime, the zoom index
 * imulti and factor multi, the first visible wave wavebegin, the drag flags and curcursor. They
 * then call UpdateAll, which recomputes wave layout, tick spacing and scroll bar ranges, and
 * PaintAll, which draws the scale bitmap, the waves, the background below them and the cursors
 * straight onto the form. WaveRefresh must run after the wave list or a wave height changes, so
 * that waven, wavey2 and the vertical scroll range match the list. The nested TimeScale renders
 * ticks into an offscreen bitmap, and TimeCursor draws one cursor and hit-tests it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using System.Management;
using APB_3;

namespace Telmevik
{
	// logic analyzer graph

	public class TimeGraphForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		// public
		public MainForm mainf;

		// protected

		// コンテキストメニュー
		protected int cmenuWaveno;
		protected MenuItem menuWavecolor;
		protected MenuItem menuDel;
		protected MenuItem menuMagfull;
		protected MenuItem menuGotoref;
		protected MenuItem menuGotomes;

		// 時間目盛
		protected TimeScale timescale;

		// カーソル
		public TimeCursor curcursor;

		/// <summary>
		/// Last pointer position in client pixels, stored by every mouse handler; the drag helpers
		/// take no arguments and read these instead.
		/// </summary>
		protected int mousex;
		protected int mousey;

		// ドラッグ
		private bool timescaledragging = false;
		/// <summary>
		/// Drag modes are set in graphMouseDown, tested in a fixed order in graphMouseMove and
		/// cleared in graphMouseUp.
		/// </summary>
		private bool cursordragging = false;
		private bool wavewidthdragging = false;
		private bool dsoposdragging = false;
		private bool waveposdragging = false;
		/// <summary>
		/// Wave grabbed in graphMouseDown; the DSO offset drag and the height drag act on it.
		/// </summary>
		private TimeGraphWave dragwave;
		/// <summary>
		/// Index of the grabbed wave; graphMouseUp compares it with the wave under the pointer to
		/// decide whether a reorder happens.
		/// </summary>
		private int dragwaveno;
		/// <summary>
		/// Y of the previous move during a DSO drag, so each move applies only the change since the
		/// last one.
		/// </summary>
		private int dragmousey;
		/// <summary>
		/// PaintAll starts drawing at this index and ClickedWave starts searching from it, so waves
		/// above it can neither be seen nor hit.
		/// </summary>
		private int wavebegin = 0;  // 波形の描画開始位置(上にスクロールしたとき)
		/// <summary>
		/// Cached copy of wavelist.Count, refreshed only by WaveRefresh.
		/// </summary>
		protected int waven;		// 波形単位の表示数
		/// <summary>
		/// Absolute client y just below the last drawn wave, written by PaintAll; cursor lines end
		/// here and the reorder drag treats pointers below it as "after the last wave".
		/// </summary>
		public int wavey1;		// 波形(グラフ)式の最下部の位置
		/// <summary>
		/// Sum of wavey and every wave height, without GraphTop; with heights 40, 40 and 100 and
		/// wavey 30 it is 210.
		/// </summary>
		public int wavey2;		// 波形式の最下部の位置、スクロールバーの最大値

		// 時間軸の設定値
		public int sttime;	// 表示スタート時刻（時刻）
		/// <summary>
		/// Start sample saved by MagFull before it switches to the full view, so the next call can
		/// go back.
		/// </summary>
		public int prevsttime;	// 直前の時刻

		// 波形バッファ
		public uint[] wavedata = new uint[Papilio.buffsize/4*4];
		/// <summary>
		/// Number of samples; sttime and cursor times are kept below this.
		/// </summary>
		public int wavelength = Papilio.buffsize;

		// 描画位置、大きさ

		public double clkperiod = 2.0/Papilio.clockfreq;
		/// <summary>
		/// Graph origin and size in client pixels; ReSize recomputes width and height from the
		/// client size, and 18 pixels on the right and bottom are left for the scroll bars.
		/// </summary>
		public int GraphLeft = 130;
		public int GraphTop = 32;
		public int GraphWidth = 300;
		public int GraphHeight = 200;

		// 波形リスト 
		protected ArrayList wavelist	= new ArrayList();	// 波形
		/// <summary>
		/// TimeCursor objects; each is drawn by PaintAll and hit-tested on mouse down.
		/// </summary>
		protected ArrayList curlist	= new ArrayList();	// カーソル

		// トリガ位置
		public int triggerpoint=-10000;

		// 波形の位置変更
		private int dragwavey=-1;
		
		/// <summary>
		/// Width of the wave name column, scaled from 100 pixels at 96 dpi, so 150 pixels at 144
		/// dpi; waveform drawing starts this far right of GraphLeft.
		/// </summary>
		public int wavex = (int) (100f * (MainForm.dpi/96f));	// 波形名の表示幅
		/// <summary>
		/// Height of the time-scale band; it is also the TimeScale height and the minimum of the
		/// vertical scroll bar.
		/// </summary>
		public int wavey = 30;	// 波形グラフ上部の空き幅

		// サンプリング倍率::倍率
		private double	[] multitable = {0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50};
		/// <summary>
		/// Index into multitable; index 5 gives 1.0, that is one pixel per sample.
		/// </summary>
		public int imulti = 5;		// 表示倍率のインデックス
		/// <summary>
		/// The zoom index MagFull chose for the full view, or -1; MagFull restores the old view
		/// only while imulti still equals it.
		/// </summary>
		private int imultifull = -1;

		/// <summary>
		/// Pixels per sample; the sample under x is (x-GraphLeft-wavex)/multi + sttime.
		/// </summary>
		public double multi = 1.0;	// 表示倍率	1:1
		public int previmulti = 4;	// fill All 前の倍率
		
		// time scaleline spacing 10,20,50,100,200,500 us
		private	int		iscale = 5;
		/// <summary>
		/// These tick values are filled in by Multi from TimeScale.scaletbl whenever the zoom
		/// changes.
		/// </summary>
		public	int		divpix = 100;	// 目盛線の間隔dot
		public	int		subdivpix = 20;	// 補助目盛線の間隔dot
		public	int		nsubdiv = 4;	// 補助目盛線間隔
		public	int		divtime = 100;	// 目盛線の間隔時刻
		public	string	timeunit = "";	// 目盛線の時刻単位 "ns", "us"
		public	string	subdiv = "";	// 補助目盛線の時刻

		/// <summary>
		/// Index of the highlighted wave or -1; WaveNormal resets the wave and this field together.
		/// </summary>
		public int Highlight  = -1;		// PluralGraphの棒線・波形のハイライト表示番号

		/// <summary>
		/// timescale is created before anything else because UpdateAll, reached from the resize and
		/// scroll paths, calls timescale.Update.
		/// </summary>
		public TimeGraphForm()
		{
			// The scale band is given height wavey, so it exactly fills the gap PaintAll leaves
			// above the first wave.
			timescale 	= new TimeScale(this, wavey);		// y
	
			InitializeComponent();

			// 描画領域の作成
			AddHScrollBar();
			// These placements are provisional; ReSize moves both bars next to the graph area once
			// the client size is known.
			AddVScrollBar();

			// The wheel event is wired here, outside the designer method.
			MouseWheel += new System.Windows.Forms.MouseEventHandler(MouseWheelHandler);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Location = new System.Drawing.Point(737, 530);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(80, 20);
			this.hScrollBar1.TabIndex = 5;
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Location = new System.Drawing.Point(964, 359);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(20, 80);
			this.vScrollBar1.TabIndex = 6;
			// 
			// TimeGraphForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.SlateGray;
			this.ClientSize = new System.Drawing.Size(1003, 566);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.hScrollBar1);
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.MinimumSize = new System.Drawing.Size(622, 325);
			this.Name = "TimeGraphForm";
			this.Text = "TimeGraphForm";
			this.SizeChanged += new System.EventHandler(this.graphSizeChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.graphPaint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.graphMouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.graphMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.graphMouseUp);
			this.ResumeLayout(false);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The horizontal scroll value is a sample number from 0 to wavelength, matching sttime.
		/// </summary>
		protected void AddHScrollBar()
		{
			hScrollBar1.Location = new System.Drawing.Point(0, GraphHeight-18);
			hScrollBar1.Size = new System.Drawing.Size(GraphWidth-18, 18);
			hScrollBar1.Minimum = 0;
			hScrollBar1.Maximum = wavelength;
			hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBarScrollHandler);
		}

		/// <summary>
		/// The vertical scroll value is in pixels, starting at wavey; the minimum and maximum are
		/// equal until WaveRefresh raises the maximum to wavey2.
		/// </summary>
		protected void AddVScrollBar()
		{
			vScrollBar1.Location = new System.Drawing.Point(GraphWidth-18, 0);
			vScrollBar1.Size = new System.Drawing.Size(18, GraphHeight-18);
			vScrollBar1.Minimum = wavey;
			vScrollBar1.Maximum = wavey;
			vScrollBar1.SmallChange = 20;
			// One page is the visible graph height minus the horizontal bar and a 20-pixel margin.
			vScrollBar1.LargeChange = GraphHeight-18-20;
			vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBarScrollHandler);
		}

		/// <summary>
		/// Ignores e.Graphics; PaintAll draws through its own CreateGraphics surface.
		/// </summary>
		protected void graphPaint(object Sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintAll();
		}

		/// <summary>
		/// NewValue is an absolute start sample, but setStartTime takes a delta, so the difference
		/// is passed; for sttime 100 and NewValue 150 the delta is 50. ThumbPosition does nothing
		/// because ThumbTrack has already applied the move.
		/// </summary>
		protected void hScrollBarScrollHandler(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			switch (e.Type)
			{
			case ScrollEventType.SmallDecrement:
			case ScrollEventType.SmallIncrement:
			case ScrollEventType.LargeDecrement:
			case ScrollEventType.LargeIncrement:
			case ScrollEventType.ThumbTrack:
				setStartTime(e.NewValue-sttime);
				UpdatePaint();
				break;
			case ScrollEventType.ThumbPosition:
				break;
			}
		}

		/// <summary>
		/// Turns vertical scrolling into a first-visible wave index, because waves have different
		/// heights.
		/// </summary>
		protected void vScrollBarScrollHandler(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			int wavebegin0 = wavebegin;

			switch (e.Type)
			{
			// Arrow clicks move exactly one wave, not SmallChange pixels.
			case ScrollEventType.SmallDecrement:
				wavebegin -= 1;
				break;
			case ScrollEventType.SmallIncrement:
				wavebegin += 1;
				break;
			case ScrollEventType.LargeDecrement:
			case ScrollEventType.LargeIncrement:
			case ScrollEventType.ThumbTrack:
				// Walks the heights from wavey until the running bottom passes NewValue. With
				// wavey 30 and heights 30 and 40, NewValue 50 gives wave 0 (bottom 60) and
				// NewValue 70 gives wave 1 (bottom 100).
				int y = wavey;
				int i;
				for (i = 0; i < waven; i++)
				{
					y += ((TimeGraphWave) wavelist[i]).Height;
					if (y > e.NewValue) break;
				}
				wavebegin = i;
				// When the page reaches past the maximum, one more wave is skipped so that the
				// tail of the list can come into view.
				if ((e.NewValue + vScrollBar1.LargeChange) > vScrollBar1.Maximum)
				{
					wavebegin += 1;
				}
				break;
			}

			switch (e.Type)
			{
			case ScrollEventType.SmallDecrement:
			case ScrollEventType.SmallIncrement:
			case ScrollEventType.LargeDecrement:
			case ScrollEventType.LargeIncrement:
			case ScrollEventType.ThumbTrack:
				// Clamps the index to 0..waven-1 before use.
				wavebegin = wavebegin < 0 ? 0 : wavebegin;
				wavebegin = wavebegin >= waven ? waven-1 : wavebegin;
				// Repaints only when the first visible wave actually changed.
				if (wavebegin0 != wavebegin)
				{
					PaintAll();
				}
				break;
			case ScrollEventType.ThumbPosition:
				break;
			}
		}

		/// <summary>
		/// Each wheel notch reports a Delta of 120. Over the name column of an oscilloscope-style
		/// wave (radix 17 or more) it steps that wave's per-division table; over the plot it zooms
		/// the time axis.
		/// </summary>
		protected void MouseWheelHandler(object sender, MouseEventArgs e)
		{
			mousex = e.X;
			mousey = e.Y;
			if (mousex < GraphLeft || mousey < GraphTop) return;

			int wavenox = ClickedWave(mousex, mousey);

			// オシロ式の波形の場合、ズームインアウト
			if (wavenox >= 0 && mousex < GraphLeft+wavex)
			{
				TimeGraphWave wave = (TimeGraphWave) wavelist[wavenox];
				if (wave.radix >= 17)
				{
					int perdivindex = wave.dso_perdivindex;
					// One notch moves the per-division index by one step, and the result is kept
					// inside dso_perdivtbl.
					if (e.Delta >= 120) perdivindex += 1;
					if (e.Delta <= -120) perdivindex -= 1;
					if (perdivindex >= wave.dso_perdivtbl.Length) perdivindex -= 1;
					if (perdivindex < 0) perdivindex = 0;

					wave.dso_perdivindex = perdivindex;

					UpdatePaint();
					return;
				}
			}

			// 時間軸のズームインアウト
			if (mousex > GraphLeft+wavex)
			{
				// A Delta of 240 raises the zoom index by 2; MultiCursorFix clamps it through
				// Multi and keeps the current cursor in place.
				int newimulti = imulti + e.Delta / 120;
				MultiCursorFix(newimulti);
				UpdatePaint();
			}
		}

		/// <summary>
		/// Reads curcursor without a null test, so a cursor must be current before clicks reach the
		/// plot.
		/// </summary>
		protected void graphMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Focus();

			mousex = e.X;
			mousey = e.Y;
			if (mousex < GraphLeft || mousey < GraphTop) return;

			int wavenox = ClickedWave(mousex, mousey);
			// Sample under the pointer, rounded: with GraphLeft 130, wavex 100, x 330, multi 2 and
			// sttime 1000 it is 100/2+0.5 truncated to 50, giving 1050.
			int time = (int) ((mousex-GraphLeft-wavex)/multi + 0.5) + sttime;

			// 時間軸上でクリック
			if (mousey < GraphTop+wavey)
			{
				// カーソルボタンがクリックされたか
				if (e.Button == MouseButtons.Left)
				{
					// A click on a cursor label in the scale band makes that cursor current, jumps
					// it to the pointer and starts dragging it.
					foreach (TimeCursor cursor in curlist)
					{
						if (cursor.isOnCursor(mousex, mousey))
						{
							curcursor = cursor;
							curcursor.time = time;
							CursorHighlight(curcursor);
							cursordragging = true;
							SetCursorInArea();
							UpdatePaint();
							return;
						}
					}
				}
				// Other clicks in the band only clamp the cursors and redraw.
				SetCursorInArea();
				UpdatePaint();
				return;
			}

			// 波形グラフ上でクリックされた
			if (wavenox >= 0)
			{
				if (mousex > GraphLeft+wavex)	// カーソル位置でクリックされた
				{
					// 波形式がクリックされている
					if (Math.Abs(mousex - curcursor.cursorx ) < 10)
					{
						// Clicking within 10 pixels of the current cursor on the wave that is
						// already highlighted changes nothing but a redraw.
						if (Highlight == wavenox)
						{
							SetCursorInArea();
							UpdatePaint();
							return;
						}

						// Otherwise that wave becomes the only highlighted one, and the current
						// cursor starts dragging from the pointer.
						WaveNormal();
						((TimeGraphWave) wavelist[wavenox]).Highlight();
						Highlight = wavenox;
						curcursor.time = time;
						cursordragging = true;
					}
					else
					{
						// A left click elsewhere on a wave highlights it. If the pointer is inside
						// several cursors' hit areas, the last one in curlist becomes current;
						// that cursor then jumps to the pointer and is dragged.
						if (e.Button == MouseButtons.Left)
						{
							WaveNormal();
							((TimeGraphWave) wavelist[wavenox]).Highlight();
							Highlight = wavenox;
						
							// カーソルボタンがクリックされた
							foreach (TimeCursor cursor in curlist)
							{
								if (cursor.isOnCursor(mousex, mousey))
								{
									curcursor = cursor;
									CursorHighlight(curcursor);
								}
							}
							curcursor.time = time;
							cursordragging = true;
						}
					}
				}
				else	// 波形名称でクリックされた
				{
					// A press on the name column picks the drag mode by where it lands inside the
					// wave's cell.
					if (e.Button == MouseButtons.Left)
					{
						// 波形式をドラッグ
						dragwave = (TimeGraphWave)wavelist[wavenox];
						dragwaveno = wavenox;

						WaveNormal();
						dragwave.Highlight();
						Highlight = wavenox;
						UpdatePaint();

						// マウスの受付属性のカーソル位置に移動
						if (mousey > dragwave.Top + dragwave.Height - 8)	// 波形幅変更
						{
							// The bottom 8 pixels of the cell start a height change.
							wavewidthdragging = true;
							this.Cursor = Cursors.HSplit;
						}
						else if (dragwave.radix >= 17 && mousex < GraphLeft+wavex)		// DSO表示のとき
						{
							// On an oscilloscope-style wave, vertical motion shifts its display
							// offset instead of reordering.
							dsoposdragging = true;
							dragmousey = mousey;
						}
						else
						{
							// Otherwise the wave is being moved to another position and an
							// insertion marker is shown.
							waveposdragging = true;
							// 波形の挿入位置を表示
							showWavePosCursor(wavex, dragwave.Top);
						}
						// Returns early; UpdatePaint has already run above, and SetCursorInArea is
						// not needed for a drag.
						return;
					}
				}
			}
			else
			{
				// A click that hits no wave clears the highlight.
				WaveNormal();
			}

			SetCursorInArea();
			UpdatePaint();
		}

		/// <summary>
		/// Only one drag mode is served per move, in the order reorder, DSO offset, height, cursor.
		/// </summary>
		protected void graphMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mousex = e.X;
			mousey = e.Y;

			// 波形の位置移動
			if (waveposdragging)
			{
				dispWavePosDragging();
				return;
			}

			// DSOのドラッグ
			if (dsoposdragging)
			{
				dispDsoPosDragging();
				return;
			}

			// 波形高さの変更
			if (wavewidthdragging)
			{
				dispWaveWidthDragging();
				return;
			}

			// カーソルドラッグ
			int time = (int) ((mousex-GraphLeft-wavex)/multi + 0.5) + sttime;
			// Redraws only when the sample under the pointer changes, so moves smaller than one
			// sample cost nothing.
			if (cursordragging || timescaledragging)
			{
				if (time != curcursor.time)
				{
					curcursor.time = time;
					SetCursorInArea();
					PaintAll();
				}
			}
		}

		/// <summary>
		/// Ends whichever drag is active; only the reorder drag uses the wave under the pointer.
		/// </summary>
		protected void graphMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mousex = e.X;
			mousey = e.Y;

			// カーソルクリック
			int wavenox = ClickedWave(mousex, mousey);

			// 波形幅変更
			if (wavewidthdragging)
			{
				wavewidthdragging = false;
				this.Cursor = Cursors.Default;
				// A height change moves every lower wave and the scroll range, so WaveRefresh runs
				// before the repaint.
				WaveRefresh();
				PaintAll();
				return;
			}

			// DSO位置変更
			if (dsoposdragging)
			{
				dsoposdragging = false;
				PaintAll();
				return;
			}

			// 波形挿入位置
			if (waveposdragging)
			{
				waveposdragging = false;
				// A reorder happens only when the drop is on the name column and on a different
				// wave.
				if (wavenox != dragwaveno &&  mousex < GraphLeft+wavex)
				{
					// 波形の挿入位置に移動
					int wavenoto = wavenox;
					if (wavenox < 0)
					{
						// A drop outside every wave goes after the last wave when it is below
						// wavey1, and to the front otherwise.
						wavenoto = mousey > wavey1 ? waven : 0;
					}
					WaveMove(dragwaveno, wavenoto);
				}
				PaintAll();
				return;
			}

			// カーソルのドラッグ
			if (cursordragging)
			{
				// Releasing a cursor drag needs no repaint, since each move has already drawn it.
				cursordragging = false;
				return;
			}

			// 時間軸ドラッグ
			if (timescaledragging)
			{
				timescaledragging = false;
			}
		}

		// 波形挿入位置
		private void dispWavePosDragging()
		{
			// Marker y is the top of the wave under the pointer, or the bottom of the last wave
			// once the pointer is below wavey1; a pointer between or above waves maps to the first
			// wave.
			int wavenox = ClickedWave(mousex, mousey);
			int y;
			if (mousey > wavey1)
			{
				y = ((TimeGraphWave) wavelist[waven-1]).Top 
					+ ((TimeGraphWave) wavelist[waven-1]).Height;
			}
			else
			{
				if (wavenox < 0) wavenox = 0;

				y = ((TimeGraphWave) wavelist[wavenox]).Top;
			}

			// カーソルの形の変更
			if (y != dragwavey)
			{
				// PaintAll erases the previous marker, because the marker is not part of the
				// normal drawing, and then the new one is drawn on top.
				PaintAll();

				showWavePosCursor(wavex, y);

				// Remembers the marker y so that moves within the same target do not redraw.
				dragwavey = y;
			}
		}

		/// <summary>
		/// Draws an I-beam marker: a horizontal line `width` pixels long at y with 10-pixel
		/// vertical ticks at both ends. It stays on screen only until the next PaintAll.
		/// </summary>
		private void showWavePosCursor(int width, int y)
		{
			Graphics gr = this.CreateGraphics();

			Pen cursorpen = new Pen(Colors.WavePosDrag, 2);
			gr.DrawLine(cursorpen, GraphLeft+1, y-5, GraphLeft+1, y+5);
			gr.DrawLine(cursorpen, GraphLeft,   y,   GraphLeft+width, y);
			gr.DrawLine(cursorpen, GraphLeft+width-1, y-5, GraphLeft+width-1, y+5);

			cursorpen.Dispose();
			gr.Dispose();
		}

		// DSOのドラッグ表示
		private void dispDsoPosDragging()
		{
			// Converts the pixel change to display units by scaling with
			// dso_perdiv*dso_ndiv/Height, the span of the wave's divisions over its pixel height;
			// the expression is evaluated left to right before multiplying by the change.
			if (mousey != dragmousey)
			{
				int changey = mousey - dragmousey;
				dragmousey = mousey;
				dragwave.dso_top += dragwave.dso_perdiv * dragwave.dso_ndiv / dragwave.Height * changey;
				dragwave.Update();
				PaintAll();
			}
		}

		/// <summary>
		/// Height follows the pointer, measured from the wave top, with snapping.
		/// </summary>
		private void dispWaveWidthDragging()
		{
			int wavetop = dragwave.Top;

			int dragheight = mousey - wavetop;
			// Snapping is to even numbers below 20, to multiples of 5 below 50 and to multiples of
			// 16 above; drags of 13, 37 and 77 pixels give 12, 35 and 64.
			int height = (dragheight < 20) ? dragheight/2*2 : (dragheight < 50) ? dragheight/5*5 : dragheight/16*16;

			// Oscilloscope-style waves are kept between 32 and 1000 pixels, others between 12 and
			// 256; a drag above the wave top gives the minimum.
			if (dragwave.radix >= 17)
			{
				if (height < 32) height = 32;
				if (height > 1000) height = 1000;
			}
			else
			{
				if (height < 12) height = 12;
				if (height > 256) height = 256;
			}

			// カーソルの形の変更
			if (dragwave.Height != height)
			{
				dragwave.Height = height;
				dragwave.Update();
				PaintAll();
			}
		}

		/// <summary>
		/// Recomputes the graph size from the client area and re-lays out the bars.
		/// </summary>
		public void ReSize()
		{
			GraphWidth = ClientSize.Width-GraphLeft;
			GraphHeight = ClientSize.Height-GraphTop;

			// A window too small for any graph area keeps its old bar layout and skips the update.
			if (GraphWidth <= 0 || GraphHeight <= 0) return;

			hScrollBar1.Location = new System.Drawing.Point(GraphLeft, GraphTop+GraphHeight-18);
			hScrollBar1.Size = new System.Drawing.Size(GraphWidth-18, 18);
			vScrollBar1.Location = new System.Drawing.Point(GraphLeft+GraphWidth-18, GraphTop);
			vScrollBar1.Size = new System.Drawing.Size(18, GraphHeight-18);
			vScrollBar1.LargeChange = GraphHeight-18-20;

			// Tick spacing, the scale bitmap width and the scroll ranges all depend on GraphWidth,
			// so everything is recomputed.
			UpdateAll();
		}

		protected void graphSizeChanged(object sender, System.EventArgs e)
		{
			ReSize();
		}

		/// <summary>
		/// Setting Size raises SizeChanged, which leads to ReSize.
		/// </summary>
		protected void sizechange(int x, int y, int gw, int gh)
		{
			this.Location = new System.Drawing.Point(x, y);
			this.Size = new System.Drawing.Size(gw, gh);
		}

		/// <summary>
		/// Moves the start sample by dtime and clamps it at 0. A step that would reach wavelength-1
		/// or beyond is undone entirely: with wavelength 1000, sttime 990 and dtime 20 it stays
		/// 990.
		/// </summary>
		private void setStartTime(int dtime)
		{
			sttime += dtime;
			if (sttime < 0) sttime = 0;
			if (sttime >= wavelength-1) sttime -= dtime;
		}

		// 波形配列をグラフ表示
		public void UpdatePaint()
		{
			// Layout must be updated first, because PaintAll blits the scale bitmap that UpdateAll
			// rebuilds.
			UpdateAll();	// gw, vScrollの描画
			PaintAll();		// 波形の描画
		}

		/// <summary>
		/// Multi must run before timescale.Update, because the scale reads divpix, divtime,
		/// timeunit and subdiv, which Multi sets.
		/// </summary>
		public void UpdateAll()
		{
			try{
			foreach (TimeGraphWave wave in wavelist)
			{
				wave.Update();
			}

			Multi(imulti);
			// 目盛表示
			timescale.Update();

			// スクロールバーの調整
			hScrollBar1.Maximum = wavelength;
			hScrollBar1.Value = sttime > 0 ? sttime : 0;
			// One small scroll step is one major tick converted to samples.
			hScrollBar1.SmallChange = (int) (divpix / multi + 0.5);
			// One page is the visible plot width in samples: a GraphWidth of 800, wavex 100 and
			// multi 2 give (800-100-18)/2 = 341.
			int largechange = (int) ((GraphWidth-wavex-18) / multi);
			if (largechange < 1)
				largechange = 1;
			hScrollBar1.LargeChange = largechange;

			}
			catch (Exception exp)
			{
				// Failures during layout are logged instead of thrown, and the rest of the update
				// is skipped.
				Papilio.mainf.LogPrint("\nTimeGraphForm.UpdateAll: e=" + exp.Message);
			}
		}
		
		/// <summary>
		/// Draws straight onto the form rather than into the paint event's surface, so handlers can
		/// redraw at any moment.
		/// </summary>
		public void PaintAll()
		{
			Graphics gr = this.CreateGraphics();

			timescale.Disp(gr);

			// Visible waves are stacked from just below the scale band, starting at wavebegin.
			int y = GraphTop+wavey;
			for (int i = wavebegin; i < waven; i++)
			{
				((TimeGraphWave) wavelist[i]).Disp(gr, GraphLeft, y);
				y += ((TimeGraphWave) wavelist[i]).Height;
			}

			// 波形より下を白くする
			using (SolidBrush brGraphBG = new SolidBrush(Colors.GraphBG)) gr.FillRectangle(brGraphBG, GraphLeft, y, GraphWidth-18, GraphHeight);
			// The wave area ends here; cursor lines use it as their lower end.
			wavey1 = y;

			foreach (TimeCursor cursor in curlist)
			{
				cursor.Disp(gr, cursor.time);
			}
			// Scroll value is wavey plus the heights of the waves scrolled off, the same pixel
			// units vScrollBarScrollHandler converts back into an index.
			int line = wavey;
			for (int i = 0; i < wavebegin; i++)
			{
				line += ((TimeGraphWave) wavelist[i]).Height;
			}
			vScrollBar1.Value = line;

			// Subclasses draw their extra content after the base drawing.
			ViewPaintAll();

			gr.Dispose();
		}

		public virtual void ViewPaintAll()
		{
		}

		// 倍率変更が起こった時に、可及的にカーソルが表示画面に残るようにスクロールを位置を変える
		public void MultiCursorFix(int imulti)
		{
			// Keeps the current cursor at the same screen x across a zoom. With cursor 600, sttime
			// 500 and multi 1, the cursor sits at x 100; at multi 2 this gives cursxo 50 and
			// sttime 550, so the cursor is again at (600-550)*2 = 100.
			double oldmulti = multi;

			double cursorx = (curcursor.time - sttime)*oldmulti;
			Multi(imulti);
			// If the cursor is off screen, only the zoom changes and sttime stays.
			if (cursorx > 0 && cursorx < GraphWidth-18)
			{
				int cursxo = (int) (cursorx / multi);
				sttime = curcursor.time - cursxo;

			}
		}

		/// <summary>
		/// Clamps the index into multitable, so callers may pass any integer.
		/// </summary>
		public void Multi(int imulti)
		{
			if (imulti < 0) imulti = 0;
			if (imulti > multitable.Length-1) imulti = multitable.Length-1;
			this.imulti = imulti;
			multi = multitable[imulti];

			// 目盛間隔
			// 1時刻で10ドット＝50m秒　と考える
			int i;
			// ticktime is seconds per pixel. The loop relies on scaletbl being in ascending order
			// and picks the first interval longer than 50 pixels, falling back to the last entry.
			double ticktime = clkperiod/multi;
			for (i = 0; i < TimeScale.scaletbl.Length-1; i++)
			{
				if (ticktime * 50 < TimeScale.scaletbl[i].time) break;
			}
			iscale = i;
			// Worked case: clkperiod 1e-6 and multi 1 give 50e-6; 50us is not strictly greater, so
			// 100us is chosen, with divpix 100, divtime 100 and unit "us".
			divpix	  = (int) ( TimeScale.scaletbl[i].time/ticktime + 0.5);
			nsubdiv   =         TimeScale.scaletbl[i].nsubdiv;
			divtime   =         TimeScale.scaletbl[i].div;
			timeunit  =         TimeScale.scaletbl[i].unit;
			subdiv    =         TimeScale.scaletbl[i].subdiv;
		}
	
		//-----------
		//　機能
		//-----------

		public void moveCursorCenter(TimeCursor cur)
		{
			// TimeCursor.Disp assigns the time it is given, so this moves the cursor to the sample
			// at the middle of the visible plot before clamping and redrawing.
			Graphics gr = this.CreateGraphics();
			cur.Disp(gr, (int) (sttime+(GraphWidth-wavex-18 ) / multi/2)) ;
			SetCursorInArea();
			gr.Dispose();
			UpdatePaint();
		}

		// 指定した区間を表示する
		public void ZoomBetween(int time0, int time1)
		{
			// Chooses the largest table zoom below the one that would exactly fit the interval,
			// falling back to index 0. With a 682-pixel plot and the interval 0..1000, the exact
			// fit is 0.682, so 0.5 is chosen; equal times make the exact fit infinite and pick the
			// largest entry.
			int dtime = Math.Abs(time0-time1);
			double multi1 = (GraphWidth-wavex-18 )/(double) dtime;

			int i;
			for (i = multitable.Length-1; i > 0; i--)
			{
				if (multitable[i] < multi1) break;
			}

			sttime = time0 < time1 ? time0 : time1;
			// Centers the interval in the view. The example above gives sttime = 0 - (1364-1000)/2
			// = -182, which may be negative.
			sttime -= (int) ((GraphWidth-wavex-18)/ multitable[i] -dtime)/2;

			Multi(i);
		}

		/// <summary>
		/// Scrolls by one major tick expressed in samples.
		/// </summary>
		public void MoveLeft()
		{
			setStartTime( (int) -(divpix / multi + 0.5));
		}

		public void MoveRight()
		{
			setStartTime( (int) (divpix / multi + 0.5));
		}

		/// <summary>
		/// Toggles between the full-record view and the view saved before it.
		/// </summary>
		public void MagFull()
		{
			// 全体表示をトグルする
			if (imultifull == imulti)
			{
				sttime = prevsttime;
				Multi(previmulti);
			}
			else
			{
				prevsttime = sttime;
				previmulti = imulti;
				ZoomBetween(0, wavelength);
				imultifull = imulti;

				// The full view always starts at sample 0, overriding the centering done by
				// ZoomBetween.
				sttime = 0;
			}

			UpdatePaint();
		}


		public void movetoCursor(TimeCursor cur)
		{
			// Places the cursor in the middle of the visible plot width.
			sttime = cur.time - (int) ((GraphWidth-wavex-18 ) / multi/2);
			UpdatePaint();
		}

		//-----------
		//　表示有無
		//-----------

		// カーソル表示/非表示

		public void SetCursorInArea()
		{
			// カーソルの表示画面可能性
			foreach (TimeCursor cur in curlist)
			{
				// Keeps each cursor inside 0..wavelength-1.
				if (cur.time < 0)
				{
					cur.time = 0;
				}
				if (cur.time >= wavelength)
				{
					cur.time = wavelength-1;
				}
			}
		}

		// カーソルのハイライト表示
		public void CursorHighlight(TimeCursor c)
		{
			// Leaves exactly the given cursor highlighted among those in curlist.
			c.Highlight();

			foreach (TimeCursor cur in curlist)
			{
				if (cur != c) cur.Normal();
			}
		}

		//-----------
		//　波形関係
		//-----------
		
		// 波形挿入
		public void WaveInsert(int waveno, TimeGraphWave newwave)
		{
			// The list is first redrawn without any highlight; after the insert, the layout is
			// refreshed so that waven and the scroll range include the new wave. ArrayList.Insert
			// accepts waveno equal to Count, which appends.
			WaveNormal();
			WaveRefresh();
			UpdatePaint();

			wavelist.Insert(waveno, newwave);
			WaveRefresh();
			UpdatePaint();
		}

		// 波形色変更
		public void WaveColor(int waveno)
		{
			// The pen color is replaced by the result of the color dialog, which starts from the
			// current color.
			TimeGraphWave wave = (TimeGraphWave) wavelist[waveno];
			wave.penWave.Color = Colors.colordialog(wave.penWave.Color);
			UpdatePaint();
		}

		public void WaveNormal()		// 波形標準表示
		{
			if (Highlight >= 0)
			{
				((TimeGraphWave) wavelist[Highlight]).Normal();
			}
			Highlight = -1;
		}

		/// <summary>
		/// Inserts a second reference at the target and then removes the original, whose index
		/// moved by one if it lay after the target. Moving 3 to 1 in A B C D gives A D B C; moving
		/// 0 to 2 gives B A C D.
		/// </summary>
		public void WaveMove(int wavenofrom, int wavenoto)		// 波形移動
		{
			WaveNormal();
			
			wavelist.Insert(wavenoto,wavelist[wavenofrom]);
			if (wavenofrom > wavenoto)
			{
				wavelist.RemoveAt(wavenofrom+1);
			}
			else
			{
				wavelist.RemoveAt(wavenofrom);
			}

			WaveRefresh();
			UpdatePaint();
		}

		public void WaveDelete(int waveno)			// 波形削除
		{
			// The last remaining wave cannot be deleted.
			if (waven == 1) return;

			WaveNormal();
			wavelist.RemoveAt(waveno);
			WaveRefresh();
			UpdatePaint();
		}

		/// <summary>
		/// Returns the index of the visible wave containing the point, or -1 when the point is left
		/// of the graph, over the vertical scroll bar or on no wave.
		/// </summary>
		public int ClickedWave(int mousex, int mousey)
		{
			if (mousex > GraphLeft+GraphWidth-18) return (-1);
			if (mousex < GraphLeft) return (-1);

			for (int i = wavebegin; i < waven; i++)
			{
				if (((TimeGraphWave) wavelist[i]).isInside(mousex,mousey)) return(i);
			}
			return (-1);
		}

		// 波形を追加して位置を計算する
		public	void	WaveRefresh()
		{
			// Recounts the waves, sums their heights into wavey2 and lets each wave refresh its
			// name; with wavey 30 and heights 40, 40 and 100, wavey2 is 210.
			int yy = wavey;
			waven = wavelist.Count;
			foreach (TimeGraphWave wave in wavelist)
			{
				yy += wave.Height;
				wave.setname();
			}

			wavey2 = yy;

			vScrollBar1.Maximum = wavey2;
		}

		/// <summary>
		/// Swaps two waves and moves the highlight to the second index; indexes outside 0..waven-1
		/// are ignored.
		/// </summary>
		private void WaveSwap(int waveno1, int waveno2)
		{
			if (waveno1>=0 && waveno1 < waven && waveno2 >= 0 && waveno2 < waven)
			{
				((TimeGraphWave) wavelist[waveno1]).Normal();
				TimeGraphWave wave = ((TimeGraphWave) wavelist[waveno1]);
				wavelist[waveno1] = wavelist[waveno2];
				wavelist[waveno2] = wave;
				((TimeGraphWave) wavelist[waveno2]).Highlight();

				WaveRefresh();
				UpdatePaint();
			}
		}

		// 波形を解析
		protected void WaveAnalysis(TimeGraphWave wave)
		{
			// H→Lの周期
			long mask = wave.mask;
			// Measures the average high and low pulse widths of the masked bit, where dtime counts
			// samples since the last edge. A width is added only when an edge of the opposite kind
			// came before, and the count at the last level is reduced by one at the end, so
			// partial pulses at either end are excluded. For 0 0 1 1 1 0 0 1 1 the high width is 3
			// and the low width is 2.
			long sig0 = wavedata[0] & mask;
			double ttimeh = 0;
			double ttimel = 0;
			double dtime = 0;
			int ncountl = 0;
			int ncounth = 0;
			
			for (int i = 1; i < wavelength; i++)
			{
				dtime += 1;
				long sig = wavedata[i] & mask;
				if (sig != sig0)
				{
					if (sig == 0)
					{
						if (ncounth != 0) ttimeh += dtime;
						ncountl += 1;
					}
					else
					{
						if (ncountl != 0) ttimel += dtime;
						ncounth += 1;
					}
					dtime = 0;
				}
				sig0 = sig;
			}

			if (sig0 == 0)
			{
				ncountl -= 1;
			}
			else
			{
				ncounth -= 1;
			}
			
			// 結果表示
			double htime = 0;
			double ltime = 0;
			{
				double timet = 0;
				double timed = 0;
				string unit = "";

				if (ncounth > 0)
				{
					htime = ttimeh / ncounth * clkperiod;
				}

				if (ncountl > 0)
				{
					ltime = ttimel / ncountl * clkperiod;
				}

				// Period and duty need at least one complete pulse of each level; otherwise they
				// stay 0.
				if (ncountl > 0 && ncounth > 0)
				{
					timet = ltime+htime;
					timed = htime / timet * 100;
				}

				// The frequency string is built before the unit scaling below, so it receives
				// seconds.
				string freqstr = "　周波数　　：　" + NumberFormat.Time2FreqStr(timet, 1) + "　\n";
				string timetstr = "";
				string timehstr = "";
				string timelstr = "";
				string timedstr = "";

				// The display unit follows the sample period, not the measured period: any
				// clkperiod below 1e-6 shows ns.
				if (clkperiod < 0.000001)
				{
					timet *= 1000000000;
					htime *= 1000000000;
					ltime *= 1000000000;
					unit = "ns";
				}
				else if (clkperiod < 0.001)
				{
					timet *= 1000000;
					htime *= 1000000;
					ltime *= 1000000;
					unit = "us";
				}
				else
				{
					timet *= 1000;
					htime *= 1000;
					ltime *= 1000;
					unit = "ms";
				}

				timetstr = "　周期　　　　：　" + timet.ToString("# ##0.##") + " " + unit + "　\n";
				timehstr = "　Ｈパルス幅　：　" + htime.ToString("# ##0.##") + " " + unit + "　\n";
				timelstr = "　Ｌパルス幅　：　" + ltime.ToString("# ##0.##") + " " + unit + "　\n";
				timedstr = "　Ｄｕｔｙ　　　 ：　" + timed.ToString("####0") + " %　\n";
				
				MessageBox.Show(freqstr + timetstr + timehstr
					+ timelstr + timedstr,
					"波形解析 " + wave.name);
			}
		}

		private void TimeGraphForm_Click(object sender, System.EventArgs e)
		{
			this.Focus();
		}

		//-----------------------
		// 時間スケールクラス
		//-----------------------

		public class TimeScale
		{
			/// <summary>
			/// Back-reference to the form, whose geometry and tick fields drive the drawing.
			/// </summary>
			private TimeGraphForm			graph;
			/// <summary>
			/// Prerendered scale strip, rebuilt by Update and blitted by Disp; the 1x1 bitmap
			/// created in the constructor lets Update always dispose the previous one.
			/// </summary>
			private Bitmap                  bitmap;

			private Brush 			timefontcolor = new SolidBrush( Colors.TimeName );		// 目盛の文字の色
			private Brush 			timescalebgcolor = new SolidBrush( Colors.TimeBG );		// 目盛の背景色
			private Pen				timescalecolor = new Pen(Colors.TimeLine);	// 目盛線の色
			private Pen				trgmarkcolor    	 = new Pen(Colors.TrgMark);	// トリガマークの色
			private Brush 			trgfontcolor = new SolidBrush( Colors.TrgMark );		// トリガ時刻表示の色

			private int				h;			// 自身の高さ

			/// <summary>
			/// One choice of major tick spacing: label step, unit, interval in seconds and
			/// subdivision text.
			/// </summary>
			public class LogianaScaleDiv
			{
				public int		div		;		// 目盛の値
				public string	unit	;	// 単位 "ns", "us", ""
				public double	time	; 	// 目盛線間隔　時間
				public int		nsubdiv	;	// 補助目盛数
				public string	subdiv	;	// 補助目盛線 時間値 文字列

				public LogianaScaleDiv(
					int div, 
					string unit,
					double time,
					int nsubdiv,
					string subdiv)
				{
					this.div		= div;		// 目盛の値
					this.unit		= unit;		// 単位 "ns", "us", ""
					this.time		= time; 	// 目盛線間隔　時間
					this.nsubdiv	= nsubdiv;	// 補助目盛数
					this.subdiv		= subdiv;	// 補助目盛線 時間値 文字列
				}
			};

			/// <summary>
			/// Entries are in ascending order of interval, as Multi's search requires.
			/// </summary>
			public static	LogianaScaleDiv [] scaletbl = new LogianaScaleDiv [] {
				new LogianaScaleDiv	( 10, "ns", 10E-9, 2, "5ns"),
				new LogianaScaleDiv	( 20, "ns", 20E-9, 4, "5ns"),	
				new LogianaScaleDiv	( 50, "ns", 50E-9, 5, "10ns"),
				new LogianaScaleDiv	(100, "ns",100E-9, 5, "20ns"),
				new LogianaScaleDiv	(200, "ns",200E-9, 4, "50ns"),
				new LogianaScaleDiv	(500, "ns",500E-9, 5, "100ns"),
				new LogianaScaleDiv	( 1, "us",1E-6   , 5, "0.2us"),
				new LogianaScaleDiv	( 2, "us", 2E-6  , 4, "0.5us"),
				new LogianaScaleDiv	( 5, "us", 5E-6  , 5, "1us"),
				new LogianaScaleDiv	( 10, "us",  10E-6 , 5, "2us"),
				new LogianaScaleDiv	( 20, "us",  20E-6 , 4, "5us"),
				new LogianaScaleDiv	( 50, "us",  50E-6 , 5, "10us"),
				new LogianaScaleDiv	(100, "us",  100E-6, 5, "20us"),
				new LogianaScaleDiv	(200, "us",  200E-6, 4, "50us"),
				new LogianaScaleDiv	(500, "us",  500E-6, 5, "100us"),
				new LogianaScaleDiv	(  1, "ms",  1E-3  , 5, "0.2ms"),
				new LogianaScaleDiv	(  2, "ms",  2E-3  , 4, "0.5ms"),
				new LogianaScaleDiv	(  5, "ms",  5E-3  , 5, "1ms"),
				new LogianaScaleDiv	( 10, "ms",  10E-3 , 5, "2ms"),
				new LogianaScaleDiv	( 20, "ms",  20E-3 , 4, "5ms"),
				new LogianaScaleDiv	( 50, "ms",  50E-3 , 5, "10ms"),
				new LogianaScaleDiv	(100, "ms",  100E-3, 5, "20ms"),
				new LogianaScaleDiv	(200, "ms",  200E-3, 4, "50ms"),
				new LogianaScaleDiv	(500, "ms",  500E-3, 5, "100ms"),
				new LogianaScaleDiv	(  1, "s",   1.0   , 5, "0.2s"),
				new LogianaScaleDiv	(  2, "s",   2.0   , 4, "0.5s"),
				new LogianaScaleDiv	(  5, "s",   5.0   , 5, "1s")
			};

			public TimeScale(TimeGraphForm graph, int h)
			{
				this.graph    = graph;

				this.h = h;

				bitmap = new Bitmap(1,1);      // ダミー
			}

			/// <summary>
			/// Rebuilds the bitmap at the current plot width, so it must run after Multi and after
			/// any resize.
			/// </summary>
			public void Update()
			{
				// ビットマップ作成
				bitmap.Dispose();
				bitmap = new Bitmap(graph.GraphWidth-18, h);

				Graphics tsgr = System.Drawing.Graphics.FromImage(bitmap);

				// 背景の描画
				tsgr.FillRectangle(timescalebgcolor, 0, 0, graph.GraphWidth-18, h);
				// The first tick is the next multiple of divpix at or after the scroll offset
				// sttime*multi, with 0.9999 approximating a ceiling. For sttime 130, multi 1,
				// divpix 100 and divtime 100 it lands at wavex+70 with the label 200.
				int tpix;
				int htime;

				// 目盛の表示
				tpix = graph.wavex - (int) (graph.sttime*graph.multi) 
					+ (int) (graph.sttime*graph.multi/graph.divpix + 0.9999) * graph.divpix;
				htime = (int) (graph.sttime*graph.multi/graph.divpix + 0.9999) * graph.divtime;
				while (tpix < graph.GraphWidth-18)
				{
					tsgr.DrawLine(   timescalecolor, tpix, h-5,     tpix, h);

					tsgr.DrawString( htime + graph.timeunit, Fonts.TGTime, timefontcolor,  tpix-8,     h-18);

					tpix += graph.divpix;
					htime += graph.divtime;
				}

				// トリガ位置のマーク
				{
					// Trigger mark x. The initial -10000 trigger point falls left of wavex for any
					// non-negative sttime, so no mark is drawn then.
					int x = (int) ((graph.triggerpoint - graph.sttime)*graph.multi) + graph.wavex;
					if (x >= graph.wavex && x <= graph.GraphWidth)
					{
						tsgr.DrawLine(trgmarkcolor, x, 15, x, h);
						tsgr.DrawString("T", Fonts.TGTime, trgfontcolor, x-5, 0);
					}
				}

				// 目盛り/div
				tsgr.DrawString( graph.subdiv + "/div", Fonts.TGTime, timefontcolor,  10, h-18);
				tsgr.Dispose();
			}

			/// <summary>
			/// Pastes the prerendered strip at the graph origin.
			/// </summary>
			public void Disp(Graphics gr)
			{
				gr.DrawImage(bitmap, graph.GraphLeft, graph.GraphTop);
			}
			
			/// <summary>
			/// True anywhere right of GraphLeft and above the bottom of the band; there is no upper
			/// bound on y.
			/// </summary>
			public bool isOnTimeScale(int x1, int y1)
			{
				return (x1 >= graph.GraphLeft && y1 <= graph.GraphTop+h);
			}
		}

		//-----------------
		// カーソルクラス
		//-----------------
		
		public class TimeCursor
		{
			public TimeGraphForm	graph;       // グラフも親クラス

			public string	name;
			/// <summary>
			/// isOnCursor splits the band at GraphTop+15 to match these two label rows.
			/// </summary>
			public int 		pos;		// 0 上
										// 1 下

			public int		time;
			/// <summary>
			/// Screen x from the last Disp; hit tests and graphMouseDown read it, so it reflects
			/// the last drawing.
			/// </summary>
			public int		cursorx;

			/// <summary>
			/// Normal and Highlight change these objects' colors in place, and the pen style
			/// switches between dotted and dashed.
			/// </summary>
			public Pen          	cursorpen         = new Pen(Colors.Cursor, 2);
			public SolidBrush		cursornamebgbrush = new SolidBrush( Colors.CursorNameBG );	// カーソル名の背景
			public SolidBrush		cursornamebrush   = new SolidBrush( Colors.CursorName   );


			public TimeCursor(TimeGraphForm graph, string name, int pos)
			{
				this.graph     = graph;

				this.name      = name;
				this.pos      = pos;

				Normal();
			}
		
			public void Normal()
			{
				cursorpen.Color = Colors.Cursor;
				cursorpen.DashStyle = DashStyle.Dot;//Normal = Dot
				cursornamebgbrush.Color	   = Colors.CursorNameBG;
				cursornamebrush.Color	   = Colors.CursorName;
			}

			public void Highlight()
			{
				cursorpen.Color = Colors.CursorHighlight;
				cursorpen.DashStyle = DashStyle.Dash;
				cursornamebgbrush.Color	   = Colors.CursorHighlightNameBG;
				cursornamebrush.Color	   = Colors.CursorHighlightName;
			}

			/// <summary>
			/// Stores the time first, so a cursor scrolled out of view still moves. With time 1050,
			/// sttime 1000 and multi 2, it draws 100 pixels right of GraphLeft+wavex; it is not
			/// drawn left of sttime or under the scroll bar.
			/// </summary>
			public void Disp(Graphics gr, int time)
			{
				this.time = time;

				if (time >= graph.sttime)
				{
				cursorx = (int) ((time-graph.sttime)*graph.multi + 0.5) + graph.GraphLeft + graph.wavex;
				if (cursorx < graph.GraphLeft+graph.GraphWidth-18)
				{
					gr.DrawLine(cursorpen, cursorx, graph.GraphTop+graph.wavey, cursorx, graph.wavey1);

					// The label shows the time in ns: a time of 1050 with a clkperiod of 1e-8
					// reads 10500.
					string text = name + " : " + (time*graph.clkperiod*1000000000).ToString();
					// The label width is estimated at 7 pixels per character plus 6, and the label
					// is centered on the line.
					int length = 7*text.Length + 6;

					{
						int y = pos == 0 ?     graph.GraphTop+2
							:                  graph.GraphTop+graph.wavey-15;
	
						gr.FillRectangle(cursornamebgbrush, cursorx - length/2 , y, length, 13);
						gr.DrawString( text, Fonts.TGCursor, cursornamebrush, cursorx - length/2 , y);
					}
				}
				}
			}

			/// <summary>
			/// Hit areas: the top row of the band for pos 0, the lower row for pos 1, and below the
			/// band a strip from 8 pixels left to 9 pixels right of cursorx.
			/// </summary>
			public bool isOnCursor(int x1, int y1)
			{
				if (y1 <= graph.GraphTop) return false;

				if (pos == 0 && y1 < graph.GraphTop+15) return true;
				if (pos == 1 && y1 >= graph.GraphTop+15 &&y1 <= graph.GraphTop+graph.wavey) return true;
				if (y1 >= graph.GraphTop+graph.wavey && x1 >= cursorx-8 && x1 <= cursorx + 9) return true;

				return false;
			}
		}


	}
}
