/*
 * Holds a frequency-response trace as raw (frequency, value) points and as a corrected copy for
 * display, plus a plain scale descriptor. Each added point goes into org and, after a linearly
 * interpolated calibration value and two offsets are subtracted, into wave at the same index.
 * ApplyRef rebuilds wave from org whenever the calibration or an offset changes. Successive sweeps
 * share one list and are told apart only by the frequency falling from one point to the next,
 * which the trace deletion and counting methods scan for. nsweep and the per-sweep pens in
 * wavecolor are kept separately from the point lists.
 */
using System;
using System.Collections;
using System.Drawing;
using Telmevik;

namespace APB_3{
    /// <summary>
    /// グラフのスケールを定義するクラス
    /// </summary>
    public class FreqResponseGraphScale {
        public double top;     // top of a scale
        public double perdiv = 10;
        public string name = "MAG";
        public string unit = "dB";
        public int pos;        // position of the scale in the display
        public bool visible = true;

        /// <summary>
        /// FreqResponseGraphScale クラスのコンストラクタ
        /// </summary>
        public FreqResponseGraphScale() { }

        /// <summary>
        /// FreqResponseGraphScale クラスのコンストラクタ
        /// </summary>
        /// <param name="top">量</param>
        /// <param name="perdiv">1区画のあたりの量</param>
        /// <param name="name">名前</param>
        /// <param name="unit">単位</param>
        /// <param name="pos">位置</param>
        public FreqResponseGraphScale(double top, double perdiv, string name, string unit, int pos) {
            this.top = top;
            this.perdiv = perdiv;
            this.name = name;
            this.unit = unit;
            this.pos = pos;
        }
    }

    /// <summary>
    /// 周波数応答のグラフをあらわすクラス
    /// </summary>
    public class FreqResponseGraphWave {
        /// <summary>
        /// Add never changes this count, so it is raised through IncNsweep and recomputed from the
        /// data by tracecount.
        /// </summary>
        public int nsweep;           // sweep count
        public double offset;        // offset
        public double offset_0db;    // offset for 0[dB] display
        public int scaleno;          // scale of enabled frequency
        public bool isphase;         // Is it enabled in phase?
        /// <summary>
        /// Raw points as added; wave is rebuilt from this list by ApplyRef, so both lists stay the
        /// same length and aligned by index.
        /// </summary>
        public ArrayList org = new ArrayList();
        public ArrayList Calibration = new ArrayList();  // soft cal
        public ArrayList wave = new ArrayList();
        public Pen pen = new Pen(Colors.getcolor());
        /// <summary>
        /// Pens for the sweeps, oldest first; SetColor writes the entry at nsweep - 1 and
        /// Del1stTrace removes the first.
        /// </summary>
        public ArrayList wavecolor = new ArrayList();
        public bool visible;

        public FreqResponseGraphWave() {
            visible = true;
        }

        public FreqResponseGraphWave(int scaleno) {
            visible = true;
            this.scaleno = scaleno;
        }

        public FreqResponseGraphWave(int scaleno, bool isphase) {
            visible = true;
            this.scaleno = scaleno;
            this.isphase = isphase;
        }

        /// <summary>
        /// Recomputes every corrected point from the raw data, so a new calibration or offset
        /// applies to all sweeps held, not only to points added later.
        /// </summary>
        public void ApplyRef() {
            wave.Clear();
            foreach (FreqResponseGraphData c in org) {
                Hosei(c.freq, c.data);
            }
        }

        public void Add(double freq, double data) {
            // 新しい周波数データをリストに追加
            org.Add(new FreqResponseGraphData(freq, data));

            // 校正を適用したデータを保存
            Hosei(freq, data);

            // マイナスの周波数のときは、ペンの色をリストに追加
            if (freq < 0) {
                // Only a point with a negative frequency appends a pen. It is a new pen built from
                // the current color, so a later change to pen does not alter this entry.
                wavecolor.Add(new Pen(pen.Color));
            }
        }

        /// <summary>
        /// 校正を行うための処理を行うメソッド
        /// </summary>
        /// <param name="freq">量</param>
        /// <param name="data">データ</param>
        private void Hosei(double freq, double data) {
            // After the scan, x1/m1 hold the last calibration point at or below freq and x2/m2 the
            // first point above it, with -1 meaning not found. The scan expects Calibration in
            // ascending frequency and stops when a second point above freq is reached.
            double z;
            double x1 = -1, m1 = 0;
            double x2 = -1, m2 = 0;
            foreach (FreqResponseGraphData freqGraph in Calibration) {
                if (freqGraph.freq <= freq) {
                    x1 = freqGraph.freq;
                    m1 = freqGraph.data;
                } else {
                    if (!(x2 < 0)) {
                        break;
                    }
                    x2 = freqGraph.freq;
                    m2 = freqGraph.data;
                }
            }
            // Outside the calibration range the correction is held flat: above the last point the
            // lower value is used out to 9.999E9, and below the first point the upper value is
            // used from 0. With an empty Calibration both stay -1, m1 and m2 stay 0, and the
            // correction is 0.
            if (x1 > 0 && x2 < 0) {
                x2 = 9.999E9;
                m2 = m1;
            } else if (x1 < 0 && x2 != 0) {
                x1 = 0;
                m1 = m2;
            }
            // Example: calibration (100, 2) and (200, 4) with freq 150 and data 10 gives 10 -
            // (0.02 * 50 + 2) = 7 before the offsets are subtracted.
            z = data - ((m2 - m1) / (x2 - x1) * (freq - x1) + m1) - offset - offset_0db;
            // Phase results are folded into -180..180 in steps of 360, so 370 becomes 10 and -200
            // becomes 160.
            if (isphase) {
                while (z > 180) {
                    z -= 360;
                }
                while(z < -180) {
                    z += 360;
                }
            }
            wave.Add(new FreqResponseGraphData(freq, z));
        }

        public void DelOldTraces(int ntrace) {
            // Each Del1stTrace call either lowers nsweep by one or sets it to zero, so the loop
            // drops the oldest sweeps until at most ntrace remain.
            while (ntrace < nsweep) {
                Del1stTrace();
            }
            System.GC.Collect();
        }

        public void Del1stTrace() {
            // not have wave
            if (wave.Count == 0) {
                nsweep = 0;
                return;
            }

            // A sweep ends where the frequency falls. For frequencies 10, 20, 30, 10, 20 the scan
            // stops at n = 3, and the first three points are removed from both lists.
            int n = 1;
            double current_freq = ((FreqResponseGraphData)wave[0]).freq;
            for (; n < wave.Count; n++) {
                double freq = ((FreqResponseGraphData)wave[n]).freq;
                if (current_freq > freq) break;
                current_freq = freq;
            }
            // If no fall is found, the whole list is one sweep and is removed completely.
            if (n == wave.Count) nsweep = 0;
            else nsweep--;
            wave.RemoveRange(0, n);
            org.RemoveRange(0, n);
            // Expects wavecolor to hold at least one pen, since RemoveAt(0) throws on an empty
            // list.
            wavecolor.RemoveAt(0);
        }

        public void DelLatestTrace() {
            // not have wave
            if (wave.Count == 0 || nsweep == 0) {
                nsweep = 0;
                return;
            }

            // end when have one sweep
            if (nsweep == 1) {
                WaveClear();
                return;
            }

            // count is the number of the sweep that index n lies in, and the loop stops at the
            // first point of sweep number nsweep. For frequencies 10, 20, 10, 20, 10, 20 and
            // nsweep 3 it stops at n = 4, and two points are removed. If fewer sweeps are found, n
            // reaches wave.Count, nothing is removed, and nsweep still drops by one.
            int count = 1, n = 1;
            double current_freq = ((FreqResponseGraphData)wave[0]).freq;
            for (; n < wave.Count; n++) {
                double freq = ((FreqResponseGraphData)wave[n]).freq;
                if (current_freq > freq) {
                    count++;
                    if (count == nsweep) {
                        break;
                    }
                }
                current_freq = freq;
            }
            int remove_count = wave.Count - n;
            
            wave.RemoveRange(n, remove_count);
            org.RemoveRange(n, remove_count);
            // wavecolor is not shortened here; tracecount later removes surplus pens from the
            // front.
            nsweep--;
        }

        public void tracecount() {
            nsweep = 0;
            if (wave.Count == 0) {
                return;
            }
            // The sweep count is one plus the number of frequency falls in wave.
            nsweep = 1;
            int n = 1;
            double current_freq = ((FreqResponseGraphData)wave[0]).freq;
            for (; n < wave.Count; n++) {
                double freq = ((FreqResponseGraphData)wave[n]).freq;
                if (current_freq > freq) {
                    nsweep++;
                }
                current_freq = freq;
            }
            // Surplus pens are dropped from the oldest end, leaving at most one per counted sweep.
            while (wavecolor.Count > nsweep) {
                wavecolor.RemoveAt(0);
            }
        }

        public void WaveClear() {
            wave.Clear();
            org.Clear();
            nsweep = 0;
            wavecolor.Clear();
            // Forces a full garbage collection, up to generation 2.
            System.GC.Collect(2);
        }

        public void CalClear() {
            Calibration.Clear();
            ApplyRef();
        }

        public void ToCalibration() {
            Calibration = (ArrayList)(org.Clone());
            // With no raw data the method returns before ApplyRef, so wave keeps its previous
            // contents.
            if (Calibration.Count == 0)
                return;
            // start stays 0 when nsweep is 1 or less, so the whole list is kept as the reference.
            int i = 1, start = 0;
            double current_freq = ((FreqResponseGraphData)Calibration[0]).freq;

            // skip to the start of the last sweep (the last one present, if nsweep counts more)
            for (int n = nsweep; n > 1 && i < Calibration.Count; ) {
                for (; i < Calibration.Count; i++) {
                    double freq = ((FreqResponseGraphData)Calibration[i]).freq;
                    if (current_freq > freq) {
                        n--;
                        current_freq = freq;
                        start = i;
                        break;
                    }
                    current_freq = freq;
                }
            }
            Calibration.RemoveRange(0, start);

            // phase-delay compensation
            if (isphase) {
                // Unwraps the phase: each step between raw neighbours is folded into -180..180 and
                // added to the already unwrapped previous value. Raw 170 then -170 becomes 170
                // then 190, so Hosei interpolates without a jump of 360.
                double data = ((FreqResponseGraphData)Calibration[0]).data;
                for (int n = 1; n < Calibration.Count; n++) {
                    double deg = ((FreqResponseGraphData)Calibration[n]).data - data;
                    // Keeps the raw value before the element is overwritten, so the next step is
                    // measured between raw values.
                    data = ((FreqResponseGraphData)Calibration[n]).data;
                    // phase wrap around
                    if (deg < -180)
                        deg += 360;
                    else if (deg > 180)
                        deg -= 360;
                    ((FreqResponseGraphData)Calibration[n]).data = ((FreqResponseGraphData)Calibration[n - 1]).data + deg;
                }
            }
            ApplyRef();
        }

        /// <summary>
        /// offsetを設定するメソッド。
        /// </summary>
        /// <param name="offset"></param>
        public void SetOffset(double offset) {
            // ApplyRef rebuilds wave so the new offset applies to every held point.
            this.offset = offset;
            ApplyRef();
        }

        /// <summary>
        /// offset_0dbを設定するメソッド
        /// </summary>
        /// <param name="offset_0db"></param>
        public void SetOffset_0db(double offset_0db) {
            this.offset_0db = offset_0db;
            ApplyRef();
        }

        /// <summary>
        /// 色を設定するメソッド
        /// </summary>
        /// <param name="color">設定色</param>
        public void SetColor(Color color) {
            pen.Color = color;
            if (nsweep != 0) {
                // Replaces the pen of the latest sweep with a clone of the current pen. wavecolor
                // needs at least nsweep entries, or the indexer throws.
                wavecolor[nsweep - 1] = pen.Clone();
            }
        }

        /// <summary>
        /// penの色を取得するメソッド
        /// </summary>
        /// <returns>penの色</returns>
        public Color GetColor() {
            return pen.Color;
        }

        /// <summary>
        /// nsweepを1増やすメソッド
        /// </summary>
        public void IncNsweep() {
            nsweep++;
        }

        /// <summary>
        /// nsweepを取得するメソッド
        /// </summary>
        /// <returns></returns>
        public int GetNsweep() {
            return nsweep;
        }


    }
}
