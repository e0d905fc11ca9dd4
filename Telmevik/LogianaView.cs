/*
 * Runs a capture window for bit-level signals. The start button copies the combo-box choices into
 * fields, works out the trigger point and the sample count, and starts a background thread. That
 * thread opens the board, writes the settings to FPGA registers, arms the capture and polls its
 * status every 100 ms. When the capture ends on its own, it reads the buffer and unpacks it into
 * wavedata. Control updates and the final repaint go to the UI thread through BeginInvoke, and the
 * fields measuring and newtriggerpoint are shared by both threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using APB_3;

namespace Telmevik
{
    /// <summary>
    /// ロジアナクラス
    /// </summary>
    public partial class LogianaView : TimeGraphForm
    {
        /// <summary>
        /// Parameterless delegate that wraps the code handed to BeginInvoke, so it runs on the UI
        /// thread.
        /// </summary>
        private delegate void DelegateType();

        private MainForm mainf;
        private Thread Tmeasure;                //測定スレッド
        /// <summary>
        /// Set to true by the measuring thread only after the board is armed. It is cleared by a
        /// second start click, by a failed status read, or when the thread ends.
        /// </summary>
        private bool measuring;                 //計測中
        private int aqdbl;                      //2入力で取り込み(aq=0にて） 0:1入力で取込、1:2入力で取込
        private int aq;                         //0:サンプル取込 1:外部クロックでサンプル取込
        private int inputsel;                   //入力ピンセレクト 0:ポート直結 1:PMOD信号利用
        private int samplingtime;               //サンプリング速度
        private int samplingwidth;              //取り込み幅
        private int samplingmode;               //サンプリングモード
        private int triggerpos;                 //表示位置->datatriggerpoint(fpga値)
        private int triggermode;                //トリガモード
        private int triggermask;                //トリガマスク
        private int triggermatch;               //トリガマッチ
        /// <summary>
        /// Computed on the UI thread when a run starts, in sample units of the chosen width. It is
        /// copied into triggerpoint on the UI thread only after a successful read, so a stopped run
        /// leaves the displayed trigger point unchanged.
        /// </summary>
        private int newtriggerpoint = -1;

        /// <summary>
        /// Static, so it counts every instance of this class. Each new window gets the next number
        /// in its title.
        /// </summary>
        private static int wn = 0;

        //コンストラクタ
        public LogianaView()
        {
            // Takes the main form from Papilio so that log lines from this window go to one shared
            // log.
            mainf = Papilio.mainf;
            InitializeComponent();
            // The graph area is placed from the button row, starting at the minus button's left
            // edge and 5 pixels below it.
            GraphLeft = button_minus.Location.X;
            GraphTop = button_minus.Location.Y + button_minus.Size.Height + 5;
            wn++;
            Text = "ロジックアナライザー " + wn.ToString();

            comboBox_samplingtime.Items.AddRange(Definitions.samplingtimestrtbl);
            comboBox_samplingmode.Items.AddRange(Definitions.samplingmodestrtbl);
            comboBox_triggerpos.Items.AddRange(Definitions.triggerposstrtbl);
            comboBox_triggermode.Items.AddRange(Definitions.triggermodestrtbl);
            comboBox_triggersource.Items.AddRange(Definitions.triggersourcestrtbl);
            // These starting indices pick the first entry of each table, except sampling mode 1,
            // trigger position 2 and trigger mode 3.
            comboBox_samplingtime.SelectedIndex = 0;
            comboBox_samplingmode.SelectedIndex = 1;
            comboBox_triggerpos.SelectedIndex = 2;
            comboBox_triggermode.SelectedIndex = 3;
            comboBox_triggersource.SelectedIndex = 0;

            //カーソルの初期化。
            curlist.Add(new TimeCursor(this, "R", 0));
            // The cursor order matters: curlist[0] is read as R and curlist[1] as M by the
            // buttons, menu items and cursor text below.
            curlist.Add(new TimeCursor(this, "M", 1));
            curcursor = (TimeCursor)curlist[0];
            CursorHighlight(curcursor);

            //波形リストの初期化。
            initwave();
            //デフォルトの波形。
            int i;
            // Adds eight single-bit waves with masks 1, 2, 4, … 128.
            for (i = 0; i < 8; i++)
            {
                wavelist.Add(new TimeGraphWave(this, 1 << i, 2));
            }
            // The two bus waves cover the low and high 16 bits. The long cast keeps 65535 << 16 at
            // 0xFFFF0000 instead of overflowing int.
            wavelist.Add(new TimeGraphWave(this, 65535, 18, 100));
            wavelist.Add(new TimeGraphWave(this, (long)65535 << 16, 18, 100));

            WaveRefresh();
            Multi(1);
            ReSize();
        }


        //測定開始ボタン
        private void button_startstop_Click(object sender, EventArgs e)
        {
            // Logs the flag before the click is handled, so the log shows whether the click starts
            // or stops a run.
            mainf.LogPrint("\nLogianaView.button_startstop_Click: measuring=" + measuring.ToString());
            // A second click only clears the flag. The running thread sees this in StartAq and
            // skips reading the data. A click before the board is armed starts no second thread.
            if (measuring || (Tmeasure != null && Tmeasure.IsAlive))
            {
                measuring = false;
                return;
            }

            samplingtime = comboBox_samplingtime.SelectedIndex;
            // Table index 16 turns on the aq bit written to the board. It also switches the cursor
            // labels from times to plain sample counts.
            aq = samplingtime == 16 ? 1 : 0;
            samplingmode = comboBox_samplingmode.SelectedIndex;
            triggerpos = comboBox_triggerpos.SelectedIndex;
            triggermode = comboBox_triggermode.SelectedIndex;
            int trigindex = comboBox_triggersource.SelectedIndex;
            // Exactly one bit is set, taken from the source index, and the match value is the same
            // mask. Index 3 gives mask and match 8.
            triggermask = 1 << trigindex;
            triggermatch = triggermask;
            // Positions are in 32-bit words, and buffsize / 4 is the word count. With a buffsize
            // of 4096 (1024 words), indices 0 to 3 give 8, 128, 512 and 896.
            switch (triggerpos)
            {
                case 0:
                    newtriggerpoint = 8;
                    break;
                case 1:
                    newtriggerpoint = (Papilio.buffsize / 4) / 8;
                    break;
                case 2:
                    newtriggerpoint = (Papilio.buffsize / 4) / 2;
                    break;
                case 3:
                    newtriggerpoint = (Papilio.buffsize / 4) * 7 / 8;
                    break;
            }  

            //取り込み幅が異なる場合の、取り込み量の調整。１６bit表示なら2倍、8bit表示なら4倍。
            wavelength = (Papilio.buffsize / 4);
            // In ReadData one word unpacks to 1, 2 or 4 samples, so the point and the length are
            // scaled to match. With 1024 words and index 2, width 1 gives 1025 of 2048 samples,
            // and width 2 gives 2053 of 4096.
            switch (samplingwidth)
            {
                case 0:
                    newtriggerpoint = newtriggerpoint / 1;
                    break;
                case 1:
                    newtriggerpoint = newtriggerpoint * 2 + 1;
                    wavelength *= 2;
                    break;
                case 2:
                    newtriggerpoint = newtriggerpoint * 4 + 5;
                    wavelength *= 4;
                    break;
            }

            // The per-sample period used by the cursor labels is taken from the same index as the
            // clock selector written in tMeasure.
            clkperiod = Definitions.samplingtimetbl[samplingtime];
            //測定スレッド起動。ウィンドウが閉じられて BeginInvoke できなくなったら、デバイスを閉じて終わる
            Tmeasure = new Thread(delegate()
            {
                try { tMeasure(); }
                catch (InvalidOperationException) { Papilio.Close(); }
            });
            // As a background thread it does not keep the process alive after the last window
            // closes.
            Tmeasure.IsBackground = true;
            Tmeasure.Start();
        }

        //マイナスボタン
        private void button_minus_Click(object sender, EventArgs e)
        {
            // Zooms out by one step; the plus handler does the reverse. Each then repaints.
            MultiCursorFix(imulti - 1);
            UpdatePaint();
        }

        //プラスボタン
        private void button_plus_Click(object sender, EventArgs e)
        {
            MultiCursorFix(imulti + 1);
            UpdatePaint();
        }

        //全体ボタン
        private void button_full_Click(object sender, EventArgs e)
        {
            MagFull();
        }

        //Rカーソルボタン
        private void button_cursorref_Click(object sender, EventArgs e)
        {
            movetoCursor((TimeCursor)curlist[0]);
        }

        //Mカーソルボタン
        private void button_cursormes_Click(object sender, EventArgs e)
        {
            movetoCursor((TimeCursor)curlist[1]);
        }

        //M-Rボタン
        private void button_cursormesref_Click(object sender, EventArgs e)
        {
            int posr = ((TimeCursor)curlist[0]).time;
            int posm = ((TimeCursor)curlist[1]).time;
            // Zooms so that the span between the R and M cursor times fills the view.
            ZoomBetween(posr, posm);
            UpdatePaint();
        }

        //右クリックのコンテキストメニューのオープン
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The menu is rebuilt on each opening. It shows wave items only when no modifier key
            // is held and the click lands on a wave's label column, left of GraphLeft + wavex.
            // Otherwise it shows the view items.
            contextMenuStrip1.Items.Clear();
            int wavesel = ClickedWave(mousex, mousey);
            if (ModifierKeys == 0)
            {
                if (wavesel >= 0)
                {
                    // The wave index is kept for the item handlers, which run after the menu
                    // closes.
                    cmenuWaveno = wavesel;
                    if (mousex < GraphLeft + wavex)
                    {
                        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { ToolStripMenuItem_addwave, ToolStripMenuItem_analysis, ToolStripMenuItem_wavecolor, ToolStripMenuItem_property, toolStripMenuItem_separater, ToolStripMenuItem_deletewave });
                        return;
                    }
                }
            }
            //波形ラベル以外
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { ToolStripMenuItem_fullspan, ToolStripMenuItem_refcursor, ToolStripMenuItem_mescursor });
        }

        //色替え
        private void ToolStripMenuItem_wavecolor_Click(object sender, EventArgs e)
        {
            WaveColor(cmenuWaveno);
        }

        //波形追加
        private void ToolStripMenuItem_addwave_Click(object sender, EventArgs e)
        {
            // The d0 to d31 items sit in bit order, so the position of the clicked item is the bit
            // number. The long shift keeps bit 31 at 0x80000000, a positive value.
            int bit = ToolStripMenuItem_addwave.DropDownItems.IndexOf((ToolStripMenuItem)sender);
            mainf.LogPrint("\nLogianaView.ToolStripMenuItem_addwave_Click; " + bit.ToString());
            WaveInsert(cmenuWaveno, new TimeGraphWave(this, (long)1 << bit));
        }

        //プロパティ
        private void ToolStripMenuItem_property_Click(object sender, EventArgs e)
        {
            // The dialog edits the chosen wave and blocks until it closes. The list and the graph
            // are refreshed only afterwards.
            TimeGraphWavePropertyForm propertyform = new TimeGraphWavePropertyForm((TimeGraphWave)wavelist[cmenuWaveno]);
            propertyform.ShowDialog();
            WaveRefresh();
            UpdatePaint();
        }

        //波形削除
        private void ToolStripMenuItem_deletewave_Click(object sender, EventArgs e)
        {
            WaveDelete(cmenuWaveno);
        }

        //全体を表示
        private void ToolStripMenuItem_fullspan_Click(object sender, EventArgs e)
        {
            MagFull();
        }

        //カーソルRに移動
        private void ToolStripMenuItem_refcursor_Click(object sender, EventArgs e)
        {
            // Centres the view on cursor R by subtracting half the visible sample span. With
            // GraphWidth 818, wavex 100 and multi 2, the span is 350; a cursor at 1000 gives
            // sttime 825.
            sttime = ((TimeCursor)curlist[0]).time - (int)(((GraphWidth - wavex - 18) / multi) / 2d);
            UpdatePaint();
        }

        //カーソルMに移動
        private void ToolStripMenuItem_mescursor_Click(object sender, EventArgs e)
        {
            // Same centring as for cursor R, applied to cursor M.
            sttime = ((TimeCursor)curlist[1]).time - (int)(((GraphWidth - wavex - 18) / multi) / 2d);
            UpdatePaint();
        }

        //ボタン時間表示の切替
        bool isDispTime = true;
        private void ToolStripMenuItem_freqmode_Click(object sender, EventArgs e)
        {
            if (isDispTime)
            {
                // The item text names the mode the next click will switch to, not the current
                // mode.
                ToolStripMenuItem_freqmode.Text = "時間表示";
                isDispTime = false;
            }
            else
            {
                ToolStripMenuItem_freqmode.Text = "周波数表示";
                isDispTime = true;
            }
            UpdateBtnCursorText();
        }

        //周波数計を追加
        private void ToolStripMenuItem_analysis_Click(object sender, EventArgs e)
        {
            WaveAnalysis((TimeGraphWave)wavelist[cmenuWaveno]);
        }

        //周波数計
        private void ToolStripMenuItem_freqc_Click(object sender, EventArgs e)
        {

        }

        //測定スレッド
        private void tMeasure()
        {
            // Created before the board is opened. It later runs on the UI thread, so triggerpoint
            // and the repaint are touched only there.
            DelegateType invtriggerpoint = delegate() { triggerpoint = newtriggerpoint; UpdatePaint(); };
            // If the board cannot be opened the thread returns at once, and measuring is never
            // set.
            if (Papilio.Open() == false)
            {
                return;
            }
            //測定条件設定
            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.logiana,
                inputsel << 4 | samplingwidth << 2 | triggermode
            );
            // The mode bits are packed into one register. Width 1 with trigger mode 3 and inputsel
            // 0 gives 1 << 2 | 3 = 7.
            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.logiana + 1,
                aq << 6 | aqdbl << 5 | Definitions.clkseltbl[samplingtime]
            );

            // Mask and match are written as 4-byte values. This is why their register offsets, 2
            // and 6, are four apart.
            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.logiana + 2,
                4,
                triggermask);
            
            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.logiana + 6,
                4,
                triggermatch);

            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.memcontrol + 1,
                triggerpos << 1 | samplingmode);

            // Writing 1 to the control register is the last write. All settings must be in place
            // before it.
            Papilio.Fpga.FpgaWrite(
                Papilio.Fpga.memcontrol,
                1);
            // measuring becomes true only after the board is armed; a click that arrives earlier
            // is ignored.
            measuring = true;
            btnStartText(Definitions.measure, Colors.MeasBtnExec);
            //状態モニタ。
            StartAq();

            // The data is read only if the capture ended on its own. A user stop or a failed
            // status read both leave measuring false.
            if (measuring)
            {
                //データ読み込み
                btnStartText(Definitions.reading, Colors.MeasBtnExec);
                // The data goes to the graph only when the whole buffer was received.
                if (ReadData() == 0)
                    //グラフ作成
                    this.BeginInvoke(invtriggerpoint);
            }
            // It is cleared whatever the outcome, so the next click starts a new run.
            measuring = false;
            btnStartText(Definitions.measure, Colors.MeasBtnNor);
            // The board is closed at the end of every run, and each run opens it again.
            Papilio.Close();
        }

        //取り込み状態の監視
        private void StartAq()
        {
            int data;

            while (true)
            {
                // Bit 0 stays set while armed. Bits 2, 1 and 0 are tested in that order, so the
                // highest set bit decides the button text.
                data = Papilio.Fpga.FpgaRead(
                    Papilio.Fpga.memcontrol);
                // A negative value is treated as a failed read. measuring is cleared so tMeasure
                // skips reading the data.
                if (data < 0)
                {
                    measuring = false;
                    return;
                }
                if ((data & 1) == 0)
                {        //Arm解除->完了
                    return;
                }
                if ((data & 4) != 0)
                {
                    btnStartText(Definitions.trgd, Colors.MeasBtnExec);
                }
                else if ((data & 2) != 0)
                {
                    btnStartText(Definitions.wait, Colors.MeasBtnExec);
                }
                else if ((data & 1) != 0)
                {
                    btnStartText(Definitions.pre, Colors.MeasBtnExec);
                }
                // The flag is checked after the status update, so a stop click ends polling within
                // one 100 ms sleep.
                if (measuring == false)
                {
                    return;
                }
                Thread.Sleep(100);
            }
        }

        //データ読み込み
        private int ReadData()
        {
            int rp;
            // The buffer is read in one call and must arrive complete. Any shorter count is
            // reported as a USB read error.
            byte[] buff = new byte[Papilio.buffsize];

            //データリード
            rp = Papilio.Fpga.FpgaRead(
                Papilio.Fpga.memcontrol + 1,
                2
            );
            //受信
            if (Papilio.Fpga.FpgaRead(
                Papilio.Fpga.memory,
                Papilio.buffsize,
                buff) != Papilio.buffsize)
            {
                error.ErrorMessageBox(error.usb_readerr);
                mainf.LogPrint("\nLogianaView.ReadData: USB Read Error");
                return error.usb_readerr;
            }
            uint data;
            for (int i = 0; i < Papilio.buffsize / 4; rp++, i++)
            {
                // The mask wraps only when buffsize / 4 is a power of two. With 1024 words, rp
                // 1024 becomes 0.
                rp &= Papilio.buffsize / 4 - 1;
                // The four bytes are joined with the lowest byte first.
                data = ((UInt32)buff[rp * 4 + 0]) |
                    ((UInt32)buff[rp * 4 + 1] << 8) |
                    ((UInt32)buff[rp * 4 + 2] << 16) |
                    ((UInt32)buff[rp * 4 + 3] << 24);
                switch (samplingwidth)
                {
                    case 0:
                        wavedata[i] = data;
                        break;
                    case 1:
                        // The low half comes first. 0x12345678 gives 0x5678 and then 0x1234.
                        wavedata[i * 2 + 0] = (data & 0xffff);
                        wavedata[i * 2 + 1] = ((data >> 16) & 0xffff);
                        break;
                    case 2:
                        // The lowest byte comes first. 0x12345678 gives 0x78, 0x56, 0x34 and 0x12.
                        wavedata[i * 4 + 0] = (data & 0xff);
                        wavedata[i * 4 + 1] = ((data >> 8) & 0xff);
                        wavedata[i * 4 + 2] = ((data >> 16) & 0xff);
                        wavedata[i * 4 + 3] = ((data >> 24) & 0xff);
                        break;
                }
            }

            return 0;
        }

        //測定ボタンのテキストと色をセットする。
        public void btnStartText(string str, Color clr)
        {
            // The method runs on the measuring thread, so control updates are marshalled to the UI
            // thread. BeginInvoke does not wait, so a window closed meanwhile cannot hold the thread.
            this.BeginInvoke(new DelegateType(delegate() { 
                button_startstop.Text = str; 
                button_startstop.BackColor = clr; 
            }));
        }

        public override void ViewPaintAll()
        {
            // A full repaint also refreshes the three cursor button labels, so they follow cursor
            // moves and zoom.
            UpdateBtnCursorText();
        }

        public void UpdateBtnCursorText()
        {
            double r;
            double m;
            double d;
            // With aq 0, cursor positions are sample counts times clkperiod and are formatted as
            // times. With aq 1, the raw counts are shown.
            if (aq == 0)
            {
                r = ((TimeCursor)curlist[0]).time * clkperiod;
                m = ((TimeCursor)curlist[1]).time * clkperiod;
                d = m - r;
                button_cursorref.Text = "R: " + NumberFormat.Time2Str(r, clkperiod);
                button_cursormes.Text = "M: " + NumberFormat.Time2Str(m, clkperiod);
                if (isDispTime)
                {
                    button_cursormesref.Text = "M-R: " + NumberFormat.Time2Str(d, clkperiod);
                }
                else
                {
                    button_cursormesref.Text = "M-R: " + NumberFormat.Time2FreqStr(d, clkperiod);
                }
            }
            else
            {
                r = ((TimeCursor)curlist[0]).time;
                m = ((TimeCursor)curlist[1]).time;
                d = m - r;
                button_cursorref.Text = "R: " + r.ToString();
                button_cursormes.Text = "M: " + m.ToString();
                if (isDispTime)
                {
                    button_cursormesref.Text = "M-R: " + d.ToString();
                }
                else
                {
                    // 1 / d is floating-point division, so equal cursors give infinity instead of
                    // an exception.
                    button_cursormesref.Text = "M-R: " + (1 / d).ToString("E3");
                }
            }
        }

        private void initwave()
        {
            // Clears only the first wavelength entries. The rest are filled by the next capture.
            for (int i = 0; i < wavelength; i++)
            {
                wavedata[i] = 0;
            }
        }

        private void LogianaView_Load(object sender, EventArgs e)
        {

        }

        private void comboBox_triggersource_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

    }
}
