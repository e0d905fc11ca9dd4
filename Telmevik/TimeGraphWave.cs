/*
 * Draws one row of a time graph into its own bitmap, using the bit field that mask selects from
 * the shared graph.wavedata samples. Disp later copies that bitmap onto the screen. Update first
 * derives shift and nbit from the mask. It then draws the background and a time grid aligned to
 * the graph's scroll and zoom. It renders the data as a one-bit trace, as a multi-bit bus with
 * value labels, or as an analog plot when radix is above 16. SetDsoPerdiv rescales the analog plot
 * around its centre, and Normal and Highlight recolour the row and redraw it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using APB_3;

namespace Telmevik
{
	public class TimeGraphWave
	{
		public TimeGraphForm graph;	 // graph parent
		public int Top=0; 		// wave y position
		public int Height=20;		// wave height
		public string name; 	// signal name
		public bool nameedited; // name edited?
		/// <summary>
		/// The scale text is 68 px wide at 96 dpi and scales with the display dpi.
		/// </summary>
		public int ScaleTextWidth=(int)(68*(MainForm.dpi/96)); // width of scale text
		public Bitmap bitmap = new Bitmap(1,1);		// drawing image
		public long mask; // signal mask
		int shift=0;
		int nbit=0;
		public SolidBrush brNameBG = new SolidBrush(Colors.NameNormalBG);
		public SolidBrush brWaveBG = new SolidBrush(Colors.WaveNormalBG);
		public Pen penWave = new Pen(Colors.getcolor());
		public SolidBrush brWaveValue = new SolidBrush(Colors.WaveValue);
		public int radix=2; //signal display format
		//   2..2bit, 8..8bit, 16..16bit, 17..unsigned, 18..signed, 
		//   19..float, 20..fixed-24p4, 21..analog (use only 8bits by a/d converter)
		public double gain=1;
		public int hokan=2; // interpolation

		// Analog parameters
		// dso_perdiv  : Volt/div
		// dso_perbit  : Volt/bit
		// dso_top     : overflow range
		// dso_ndiv    : number of div
		// dso_perdivtbl : perdiv selection table 
		public double dso_perdiv=32;
		public double dso_perbit=1;
		/// <summary>
		/// With dso_perdiv 32 and 8 divisions, the default range runs from 128 down to -128.
		/// </summary>
		public double dso_top=128;
		public int dso_ndiv=8;
		public double[] dso_perdivtbl = {1e7,5e6,2e6,1e6,5e5,2e5,1e5,5e4,2e4,1e4,5e3,2e3,1e3,5.12e2,2.56e2,128,64,32,16,8,4,2, 1 };
		/// <summary>
		/// Index 17 in dso_perdivtbl is 32, the same as the default dso_perdiv.
		/// </summary>
		public int dso_perdivindex=17;
		public int dso_averaging=1;
		public string comment="";

		// Constructer
		public TimeGraphWave(TimeGraphForm graph, long mask)
		{				
			this.graph=graph;
			this.mask=mask;
			SetVariables();
		}
		public TimeGraphWave(TimeGraphForm graph, long mask, int radix)
		{				
			this.radix=radix;
			this.graph=graph;
			this.mask=mask;
			SetVariables();
		}
		public TimeGraphWave(TimeGraphForm graph, long mask, int radix, int h)
		{				
			this.Height=h;
			this.radix=radix;
			this.graph=graph;
			this.mask=mask;
			SetVariables();
		}
		
		public void setname() 
		{
			if(!nameedited) {
				if(nbit==1)  {
					// For example, mask 0xF0 gives the name "D 7..4".
					name="D "+shift.ToString();
				}
				else {
					name="D "+(shift+nbit-1).ToString()+".."+shift.ToString();
				}
			}
		}

		// mask,shift,nbit的な変数設定
		void SetVariables()
		{
			long mask2=mask;
			shift=0;
			// The mask must be nonzero, because this loop only stops at a set bit. For mask 0x60,
			// shift is 5 and nbit is 2. nbit counts up to the highest set bit, so clear bits in
			// between are included.
			while((mask2&0x01)==0) { shift++; mask2>>=1; }
			nbit=0;
			while(mask2 != 0) { nbit++; mask2>>=1; }
			setname();
		}

        // Update
		public void Update()
		{
			SetVariables();
			
			// create bitmap area
			bitmap.Dispose();
			// The old bitmap is disposed first, and the new one matches the current graph width
			// minus 18 px.
			bitmap=new Bitmap(graph.GraphWidth-18,Height);
			Graphics gr = Graphics.FromImage(bitmap);
			Pen pwavescale = new Pen(Colors.WaveScale);
			Pen pwavesubscale = new Pen(Colors.WaveSubScale);
			pwavesubscale.DashStyle = DashStyle.Dot;

			// wave area
			using(SolidBrush brGraphBG=new SolidBrush(Colors.GraphBG)) gr.FillRectangle(brGraphBG,0,0,graph.GraphWidth-18,1);
			gr.FillRectangle(brWaveBG,0,1,graph.GraphWidth-18,Height-1);
			// The first grid line is placed so lines stay on division boundaries when the view
			// scrolls. For example, sttime=10, multi=3 and divpix=20 give an offset of 30, which
			// rounds down to 20, so p = wavex-10.
			int p=graph.wavex-(int)(graph.sttime*graph.multi)+(int)(graph.sttime*graph.multi/graph.divpix)*graph.divpix;
			while(p<graph.GraphWidth-18) {
				gr.DrawLine(pwavescale,p,1,p,Height);
				for(int i=1;i<graph.nsubdiv;i++) {
					int x2=p+i*graph.divpix/graph.nsubdiv;
					gr.DrawLine(pwavesubscale,x2,1,x2,Height);
				}
				p+=graph.divpix;
			}
			pwavescale.Dispose();
			pwavesubscale.Dispose();
			// The name column is filled after the grid, which covers any grid lines left of wavex.
			gr.FillRectangle(brNameBG,0,1,graph.wavex,Height-1);

			// name area
			gr.DrawString(name,Fonts.TGName,new SolidBrush(Colors.Name),2,(Height>16?5:0));
									
			// Every radix above 16, including unsigned, signed and float, uses the analog plot.
			if(radix>16) UpdateAnalog(gr);
			else if(nbit==1) UpdateDigital(gr);
			else UpdateDigitalNbit(gr);
			gr.Dispose();

		}

		// Draw Digital Signal
		void UpdateDigital(Graphics gr)
		{
			int x1=graph.wavex;
			int x2=x1;
			int y1=Height-1;
			int y2=y1;
			double x;
			ArrayList al=new ArrayList();
			// x starts one step back so the first increment lands on wavex.
			x=x2-graph.multi;
			for(int i=graph.sttime;i<graph.wavelength;i++) {
				x+=graph.multi;
				x2=(int)(x+0.5);
				if(x2>graph.GraphWidth-18) break;
				// Negative indices only move x forward, so a view scrolled before the data leaves
				// blank space.
				if(i<0) { x1=x2; continue; }
				// A zero bit is drawn at the bottom of the row and a one bit at y 5.
				y2=((graph.wavedata[i]&mask)>>shift)==0 ? Height-1:5;
				if(i==0 || i==graph.sttime) { x1=x2; y1=y2; continue;}
				// Points are added only on a change: a horizontal run at the old level, which
				// DrawLines then joins to the next point as a vertical edge.
				if(y1!=y2) {
					al.Add(new Point(x1,y1));
					al.Add(new Point(x2,y1));
					y1=y2;
					x1=x2;
				}
			}
			// The final run goes to the last x reached, which gives DrawLines at least two points.
			x2=(int)(x+0.5);
			al.Add(new Point(x1,y1));
			al.Add(new Point(x2,y1));
			Point[] pts = new Point[al.Count];
			for(int i=0;i<al.Count;i++) { pts[i]=(Point)al[i]; }
			gr.DrawLines(penWave,pts);
		}

		// Draw Digital N-bit signal
		void UpdateDigitalNbit(Graphics gr)
		{
			int x1=graph.wavex;
			int x2=x1;
			int y1=Height-1;
			double x;
			long last=0;
			long value=0;
			x=x2-graph.multi;
			for(int i=graph.sttime;i<graph.wavelength;i++) {
				x+=graph.multi;
				x2=(int)(x+0.5);
				if(x2>graph.GraphWidth-18) break;
				if(i<0) { x1=x2; continue; }
				value=(graph.wavedata[i]&mask)>>shift;
				if(i==0 || i==graph.sttime) { x1=x2; last=value; continue;}
				// A zero value is drawn as a baseline and any other value as a box with its number
				// in it.
				if(last!=value) {	// change
					if(last==0) {
						gr.DrawLine(penWave,x1,Height-1,x2,Height-1);
					}
					else {
						gr.DrawRectangle(penWave,x1,4,x2-x1,Height-5);
						string str=NumberFormat.Int2String((int)last,radix,nbit);
						// The label is drawn only when the box is wider than 6 px per character.
						if(x2-x1>str.Length*6) gr.DrawString(str,Fonts.TGWaveValue,brWaveValue,new RectangleF(x1,4,x2-x1+2,Height-5));
					}
					x1=x2;
					last=value;
				}
			}

			x2=(int)(x+0.5);
			if(last==0) {
				gr.DrawLine(penWave,x1,Height-1,x2,Height-1);
			}
			else {
				gr.DrawRectangle(penWave,x1,4,x2-x1,Height-5);
				string str=NumberFormat.Int2String((int)last,radix,nbit);
				if(x2-x1>str.Length*6) gr.DrawString(str,Fonts.TGWaveValue,brWaveValue,new RectangleF(x1,4,x2-x1+2,Height-5));
			}
		}

		// Draw Analog Signal
		void UpdateAnalog(Graphics gr)
		{
			try {
				// The scale is taken from the table again on every redraw, which keeps the centre
				// set by SetDsoPerdiv.
				SetDsoPerdiv(dso_perdivtbl[dso_perdivindex]);

				// draw y scale
				double div=(dso_top/dso_perdiv);
				int topdiv,gridy;
				// div is the number of divisions above zero. The 1e-6 stops a value like 3.9999999
				// from truncating to 3. With dso_top 128 and dso_perdiv 32, grid lines fall at
				// i*Height/8 with labels 128, 96 and so on down to -128.
				topdiv=(int)(div+1e-6);
				string st;
				for(int i=0;i<dso_ndiv+1;i++) {
					gridy=(int)(((div-topdiv+i))*Height/dso_ndiv);
					// Grid lines at the top border or at Height are skipped.
					if(gridy>1 && gridy<Height) {
						gr.DrawLine(new Pen(Colors.AnalogWaveScale),graph.wavex-3,gridy,graph.GraphWidth-18,gridy);
						st=NumberFormat.Double2String((topdiv-i)*dso_perdiv);
						gr.DrawString(st.PadLeft(9),Fonts.TGScale,(new SolidBrush(Colors.Name)),graph.wavex-ScaleTextWidth,gridy-7);
					}
				}

				
				double multi=graph.multi;
				int x1=graph.wavex;
				int y1=Height-4;
				double x;
				x=x1-multi;
				int j=graph.sttime;
				// When sttime is negative, x jumps ahead by the skipped steps and drawing starts
				// at sample 0.
				if(j<0) { x+=multi*-j; j=0; }
				ArrayList al=new ArrayList();
				for( ; j<graph.wavelength;j++) {
					x+=multi;
					x1=(int)(x+0.5);
					if(x1>graph.GraphWidth-18) break;
					// The value dso_top maps to y 0 and dso_top-ndiv*perdiv maps to Height. For
					// example, with Height 80, dso_top 128 and perdiv 32, a value of 0 lands at y
					// 40.
					y1=(int)(Height*(dso_top-AnalogData(j)*dso_perbit)/dso_perdiv/dso_ndiv);
					al.Add(new Point(x1,y1));
					// Each sample is drawn as a flat step multi pixels wide.
					al.Add(new Point(x1+(int)multi,y1));
				}
				if(al.Count!=0) {
					Point[] pts = new Point[al.Count];
					for(int i=0;i<al.Count;i++) { pts[i]=(Point)al[i]; }
					gr.DrawLines(penWave,pts);
				}
				gr.DrawString(comment,Fonts.TGCursor,new SolidBrush(Colors.Cursor),graph.wavex+10,4);
			}
			catch(Exception ex) {
				Papilio.mainf.LogPrint("\nTimeGraphWave.UpdateAnalog: e="+ex.Message);
			}
		} 

		double AnalogData(int i)
		{
			// Indices outside the data are clamped to the first or last sample.
			if(i<0) i=0;
			else if(i>=graph.wavelength) i=graph.wavelength-1;
			double a=0;
			if(dso_averaging>1) {
				// This averages up to dso_averaging samples ending at i. Near the start there are
				// fewer: with averaging 4 and i=1, samples 0 and 1 are added and divided by 2.
				int j=i-dso_averaging+1;
				if(j<0) j=0;
				double dat=0;
				// Signed and float values are two's complement. For nbit=8, n=256, so 200 becomes
				// -56.
				double n=1L<<nbit;
				while(j<=i) {
					dat=(graph.wavedata[j]&mask)>>shift;
					if((radix==18 || radix==19) && dat>=n/2) dat-=n;
					a+=dat;
					j++;
				}
				a/=Math.Min(i+1,dso_averaging);
			}
			else if(radix==18 || radix==19) {  // signed or float
				a=(graph.wavedata[i]&mask)>>shift;
				double n=1L<<nbit;
				if(a>=n/2) a-=n;		
			}
			else {
				a=(graph.wavedata[i]&mask)>>shift;
			}
			return a;
		}

		// 表示 x,yで指定された位置に表示する
		public void Disp(Graphics gr, int x, int y)
		{
			this.Top=y;
			gr.DrawImage(bitmap,x,y);
		}

		public void Normal()
		{
			brNameBG.Color=Colors.NameNormalBG;
			brWaveBG.Color=Colors.WaveNormalBG;
			Update();
		}

		public void Highlight()
		{
			// Rows with radix 19 are never highlighted.
			if(radix==19) return;
			brNameBG.Color=Colors.NameHighlightBG;
			brWaveBG.Color=Colors.WaveHighlightBG;
			Update();
		}
		
		public bool isInside(int px, int py)
		{
			// Only the vertical band is tested, and px is not used.
			if(py>=Top && py<=Top+Height) return true;
			return false;
		}

		// Analog パラメーター再設定
		public void SetDsoPerdiv(double perdiv)
		{
			// The centre is kept while the scale changes. With dso_top 128, ndiv 8 and perdiv 32
			// the centre is 0, so setting perdiv to 16 makes dso_top 64.
			double centre=dso_top-dso_ndiv*dso_perdiv/2;
			dso_perdiv=perdiv;
			dso_top=centre+dso_ndiv*dso_perdiv/2;
		}


	}
}
