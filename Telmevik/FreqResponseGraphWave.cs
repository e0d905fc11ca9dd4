using System;
using System.Drawing;
using System.Collections;

namespace Telmevik {
	/// <summary>
	/// 周波数特性グラフの，波形を格納するクラス
	/// </summary>
	public class FreqResponseGraphWave {
		public ArrayList org = new ArrayList();		//補正元のデータを格納。Add(double freq, double data)用
		public ArrayList CalibrationData = new ArrayList();		//補正値を格納 ({double freq, double data})
		public int nsweep;
		public Pen TracePen = new Pen(Colors.getcolor());
		public ArrayList wavecolor = new ArrayList();
		public double offset;
		public double offset_0db;
		public int scaleno;
		public bool isphase;	//位相かどうかのbool 
		public bool visible = true;
		public ArrayList wave = new ArrayList();	//Hosei()で補正後の値を格納

		public FreqResponseGraphWave() {
		}

		/// <summary>
		/// scalenoを指定して生成する
		/// </summary>
		/// <param name="scaleno">scaleno</param>
		public FreqResponseGraphWave(int scaleno) {
			this.scaleno = scaleno;
		}

		/// <summary>
		/// scalenoと位相かどうかを指定して生成する
		/// </summary>
		/// <param name="scaleno">scaleno</param>
		/// <param name="isphase">位相かどうか</param>
		public FreqResponseGraphWave(int scaleno, bool isphase) {
			this.scaleno = scaleno;
			this.isphase = isphase;
		}

		/// <summary>
		/// orgから補正後の値をwaveに計算し直す
		/// </summary>
		public void ApplyRef() {
			wave.Clear();
			foreach (FreqResponseGraphData data in org)
				Hosei(data.freq, data.data);
		}

		/// <summary>
		/// データを追加する。freqが負なら新しいトレースの開始。
		/// </summary>
		/// <param name="freq">周波数。</param>
		/// <param name="data">周波数特性グラフならdb。位相ならdeg.</param>
		public void Add(double freq , double data) {
			org.Add(new FreqResponseGraphData(freq, data));
			Hosei(freq,data);

			if(freq < 0){
				wavecolor.Add(new Pen(TracePen.Color));
				nsweep++;
			}
		}

		/// <summary>
		/// 補正する。周波数と，波形の値を入れておく。waveに，補正した値を入れて格納．
		/// </summary>
		/// <param name="freq">周波数</param>
		/// <param name="data">周波数特性グラフならdb.位相ならdeg.</param>
		private void Hosei(double freq,double data){
			double corrected;
			double minusfreq = -1;	//マイナスにしておく
			double minusdata = 0;
			double plusfreq  = -1;
			double plusdata  = 0;
		//calから，freqを挟む補正値を探す
			foreach (FreqResponseGraphData data2 in CalibrationData) {
				// Calibration points must be sorted by ascending frequency: the last point at or
				// below freq becomes the lower neighbour, and the loop stops at the second point
				// above freq.
				if(data2.freq <= freq) {	//calに格納されているマイナス側の周波数と値
					minusfreq = data2.freq;
					minusdata = data2.data;
				}
				else {	//calに格納されているプラス側の周波数と値
					if (plusfreq < 0){
						plusfreq = data2.freq;
						plusdata = data2.data;
					}
					else break;
				}
			}

		//補正値の範囲より上の周波数の場合
			if (minusfreq > 0 && plusfreq < 0) {
				plusfreq = 9.999e+09;
				plusdata = minusdata;
			}
				
		//補正値の範囲より下の周波数の場合
			else if (minusfreq < 0 && plusfreq != 0) {
				minusfreq = 0;
				minusdata = plusdata;
			}

		//値を補正する
			corrected = 
				data
				- (plusdata - minusdata) / (plusfreq - minusfreq) * (freq - minusfreq) - minusdata - offset - offset_0db;

		//位相の場合の処理
			if (isphase) {
				// Phase is folded into [-180, 180]; for example, 370 becomes 10 and -190 becomes
				// 170.
				for (;corrected > 180;corrected -= 360); 		//deg loop 180 sashihiku 
				for (;corrected < -180;corrected += 360);  		//deg loop 180 tasu
			}
				wave.Add(new FreqResponseGraphData(freq,corrected));
		}

		/// <summary>
		/// ntrace本を残して古いトレースを削除する
		/// </summary>
		/// <param name="ntrace">maxtrace</param>
		public void DelOldTraces(int ntrace) {
			if (ntrace >= 0) {
				// Drops whole sweeps from the front until at most ntrace remain. A negative ntrace
				// keeps everything.
				while (ntrace < nsweep)
					Del1stTrace();
				GC.Collect();
			}

		}

		/// <summary>
		/// メモリ削減のため。古いトレースを削除する
		/// </summary>
		public void Del1stTrace(){
			if (wave.Count == 0) { nsweep = 0; return; }
			int i = 1;
			// A sweep ends where frequency falls, so i becomes the index where the next sweep
			// starts.
			double lastfreq = ((FreqResponseGraphData)wave[0]).freq;

			while(i < wave.Count) {
				double nfreq = ((FreqResponseGraphData)wave[i]).freq;
				if (lastfreq > nfreq) break;
				lastfreq = nfreq;
				i++;
			}

			// If no fall in frequency was found, the whole buffer was one sweep, so the count
			// becomes zero.
			if (i == wave.Count) nsweep = 0;
			else                 nsweep--;

	//消すっ!
			wave.RemoveRange  (0,i);
			// org and wave stay index-aligned, so both lose the same range.
			org.RemoveRange   (0,i);
			wavecolor.RemoveAt(0);
		}

		/// <summary>
		/// 最新のトレースを削除する
		/// </summary>
		public void DelLatestTrace() {
			int i = 1;
			int j = 1;
			int delnum = 0;
			if (wave.Count == 0 || nsweep == 0) { nsweep = 0; return; }
			if (nsweep == 1) { WaveClear(); return; }
			double lastfreq = ((FreqResponseGraphData)wave[0]).freq;
			// Finds j, the first index of the last sweep, by counting nsweep-1 falls in frequency.
			while(j < wave.Count) {
				double nfreq = ((FreqResponseGraphData)wave[j]).freq;
				if (lastfreq > nfreq) {
					i++;
					// Stops at the fall that starts sweep number nsweep.
					if (i == nsweep) break;
				}
				lastfreq = nfreq;
				j++;
			}

			delnum = wave.Count - j;
			wave.RemoveRange(j,delnum);
			org.RemoveRange (j,delnum);
			wavecolor.RemoveAt(nsweep-1);
			nsweep--;
		}

		/// <summary>
		/// trace数を数える
		/// </summary>
		public void tracecount() {
			nsweep = 0;
			if (wave.Count == 0) return;
			nsweep = 1;
			int i = 1;
			double lastfreq = ((FreqResponseGraphData)wave[0]).freq;
			while(i < wave.Count) {
				double nfreq = ((FreqResponseGraphData)wave[i]).freq;
				if (lastfreq > nfreq) 
					nsweep++;
				lastfreq = nfreq;
				i++;
			}
			// Keeps wavecolor no longer than the sweep count by dropping the oldest pens.
			while (wavecolor.Count > nsweep)
				wavecolor.RemoveAt(0);
		}	//メソッド tracecount() おしまい

		/// <summary>
		/// 波形をクリアする
		/// </summary>
		public void WaveClear() {
			wave.Clear();
			org.Clear();
			nsweep = 0;
			wavecolor.Clear();
			GC.Collect(2);
		}

		/// <summary>
		/// 補正値をクリアする
		/// </summary>
		public void CalClear() {
			CalibrationData.Clear();
			ApplyRef();
		}

		/// <summary>
		/// 現在の波形を補正値にする
		/// </summary>
		public void ConvertToCalibration() {
			CalibrationData = (ArrayList)org.Clone();	//orgをcalにコピー
			// Copies references to the same points, so the phase unwrapping below also changes
			// entries in org.
			if (CalibrationData.Count == 0) return;
			int i = 1, start = 0;
			double lastfreq = ((FreqResponseGraphData)CalibrationData[0]).freq;

			int tmpnsweep = nsweep;
			// Skips forward to the start of the newest sweep so that only that sweep becomes the
			// calibration (the newest one present, if nsweep counts more).
			while(tmpnsweep > 1) {
				if (i < CalibrationData.Count) {
					double nfreq = ((FreqResponseGraphData)CalibrationData[i]).freq;
					if (lastfreq > nfreq) {	//周波数が戻った時
						tmpnsweep--;
						lastfreq = nfreq;
						start = i;
					}else{
						lastfreq = nfreq;
						i++;
					}
				}
				else break;
			}

			// Everything before index start belongs to older sweeps.
			CalibrationData.RemoveRange(0,start);
			
	//位相の場合は値が連続になるようにする
			if (isphase) {
				// Unwraps phase so that steps between neighbours stay within ±180, keeping
				// interpolation continuous. For example, 170 followed by -170 becomes 190.
				double ld = ((FreqResponseGraphData)CalibrationData[0]).data;
				for (int j=1;j<CalibrationData.Count;j++) {
					double d = ((FreqResponseGraphData)CalibrationData[j]).data - ld;
					ld = ((FreqResponseGraphData)CalibrationData[j]).data;
					if(d < -180) d += 360.0;
					else if (d> 180) d -= 360.0;
					((FreqResponseGraphData)CalibrationData[j]).data = ((FreqResponseGraphData)CalibrationData[j-1]).data + d;
				}
			}
			// Recomputes wave against the new calibration.
			ApplyRef();
		}	//メソッド　ConvertToCalibration() おしまい


	/// <summary>
	/// オフセットの量を設定する
	/// </summary>
	/// <param name="offset"></param>
		public void SetOffset(double offset) {
			this.offset = offset;
			ApplyRef();
		}

		/// <summary>
		/// 0dBのオフセットの量を設定する
		/// </summary>
		/// <param name="offset_0db"></param>
		public void SetOffset_0db(double offset_0db) {
			this.offset_0db = offset_0db;
			ApplyRef();
		}
		
		/// <summary>
		/// 色を設定する
		/// </summary>
		/// <param name="color"></param>
		public void SetColor(Color color) {
			TracePen.Color = color;
			// Only the newest sweep's pen takes the new colour; older sweeps keep theirs.
			if (nsweep != 0) wavecolor[nsweep-1] = TracePen.Clone();
		}

		 /// <summary>
		/// 色を取得する
		/// </summary>
		/// <returns></returns>
		 public Color GetColor() {return TracePen.Color;}
	
		/// <summary>
		/// スイープ数を加算する
		/// </summary>
		public void IncNsweep() {
			nsweep++;
		}

		/// <summary>
		/// スイープ数を返す
		/// </summary>
		/// <returns></returns>
		public int GetNsweep() {
			return nsweep;
		}
	} //クラス FreqResponseGraphWave おしまい
}	//名前空間 Telmevik おしまい
