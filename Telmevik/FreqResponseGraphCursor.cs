/*
 * Pairs frequencies with real or complex values, and keeps a cursor marking one frequency on a
 * wave's sample list, drawn dotted normally and dashed when highlighted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;

namespace Telmevik {
	public class FreqResponseGraphData {
		public double freq;
		public double data;

		public FreqResponseGraphData(double freq, double data) {
			this.freq = freq; this.data = data;
		}
	}

	public class FreqResponseComplexData {
		public double freq;
		public Complex data;
		
		public FreqResponseComplexData(double freq, Complex data) {
			this.freq = freq; this.data = data;
		}
	}

	public class FreqResponseGraphCursor {
		public FreqResponseGraphWave wave;
		public double freq;
		public double data;
		public int pos;
		public bool visible = true;
		public string name = "";
		public Pen pen = new Pen(Colors.Cursor, 2);
		public SolidBrush bgbrush = new SolidBrush(Colors.CursorNameBG);
		public SolidBrush namebrush = new SolidBrush(Colors.CursorName);
		public int namewidth;

		public FreqResponseGraphCursor(FreqResponseGraphWave wave) {
			this.wave = wave;
			Normal();
		}

		public FreqResponseGraphCursor(FreqResponseGraphWave wave, double freq) {
			this.wave = wave;
			this.freq = freq;
			Normal();
		}

		public FreqResponseGraphCursor(FreqResponseGraphWave wave, string name) {
			this.wave = wave;
			this.name = name;
			Normal();
		}

		/// <summary>
		/// Recolors the existing pen and brushes in place; every constructor calls it, so a new
		/// cursor starts in this style.
		/// </summary>
		public void Normal() {
			pen.Color = Colors.Cursor;
			pen.DashStyle = DashStyle.Dot;
			bgbrush.Color = Colors.CursorNameBG;
			namebrush.Color = Colors.CursorName;
		}

		public void Highlight() {
			pen.Color = Colors.CursorHighlight;
			pen.DashStyle = DashStyle.Dash;
			bgbrush.Color = Colors.CursorHighlightNameBG;
			namebrush.Color = Colors.CursorHighlightName;
		}

		/// <summary>
		/// Re-snaps using the cursor's current frequency.
		/// </summary>
		public void SetFreqData() {
			SetFreqData(freq);
		}

		/// <summary>
		/// Scans backward from the last sample; after any sample above freq+0.001 appears, the next
		/// one at or below it is taken. With samples 100, 200, 300 and freq 250, 300 sets the flag
		/// and 200 is chosen. If nothing lies above the target, nothing changes; exceptions end the
		/// search silently.
		/// </summary>
		public void SetFreqData(double freq) {
			try {
				bool f = false;
				for (int c = wave.wave.Count - 1; c >= 0; c--) {
					FreqResponseGraphData v = (FreqResponseGraphData)wave.wave[c];
					if (v.freq > freq + 0.001) f = true;
					if (f && v.freq <= freq + 0.001) {
						this.freq = v.freq;
						this.data = v.data;
						break;
					}
				}
			} catch(Exception) {}
		}
	}
}
