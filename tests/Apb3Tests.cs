// APB-3 の各ジョブを FTDI のスタンドイン (stubs/FTD2XX_NET) の上で端から端まで試す
using System;
using System.IO;
using System.Linq;
using System.Threading;
using APB_3;
using FTD2XX_NET;
using Telmevik;
using Xunit;

public class Apb3Tests
{
	// 設定ファイル: 5 バイトのヘッダの後に 0xFF から始まるビットストリーム (計 5005 バイト)
	static readonly byte[] config = MakeConfig();
	const int head = 5;

	static byte[] MakeConfig()
	{
		byte[] b = new byte[5005];
		new Random(1).NextBytes(b);
		for (int i = 0; i < head; i++) b[i] = (byte)(i + 1);
		b[head] = 0xFF;
		return b;
	}

	// プログラムと同じく MainForm を作る。設定ファイルは一時ファイル (ダイアログを出さない)
	static MainForm NewForm()
	{
		MainForm form = new MainForm();
		form.configpath = Path.Combine(Path.GetTempPath(), "apb3tests.bit");
		File.WriteAllBytes(form.configpath, config);
		return form;
	}

	static string Log(MainForm form)
	{
		return form.Controls.Find("textBox_log", true)[0].Text;
	}

	static int Count(string log, string what)
	{
		return log.Split(new[] { what }, StringSplitOptions.None).Length - 1;
	}

	// Open は TryOpen の失敗をメッセージボックスで知らせ、テストが止まってしまうので、
	// TryOpen が 0 (開いてコンフィグ済み) を返すことを確かめる
	static void Open()
	{
		Assert.Equal(0, BoardAccess.TryOpen());
	}

	// ボードのレジスタ (リトルエンディアン)
	static long Reg(int adrs, int size)
	{
		byte[] b = new byte[8];
		Assert.Equal(size, BoardAccess.Fpga.FpgaRead(adrs, size, b));
		return BitConverter.ToInt64(b, 0);
	}

	static byte[] DfRead(int adrs, int size)
	{
		byte[] b = new byte[size];
		BoardAccess.DataFlash.DfRead(adrs, size, b);
		return b;
	}

	// FreqCounter は internal なのでリフレクションで呼ぶ
	static readonly Type freqcounter = typeof(BoardAccess).Assembly.GetType("APB_3.FreqCounter");

	static double Fc(string name, params object[] args)
	{
		object r = freqcounter.GetMethod(name, Array.ConvertAll(args, a => a.GetType())).Invoke(null, args);
		return r == null ? 0 : Convert.ToDouble(r);
	}

	static long FcField(string name)
	{
		return Convert.ToInt64(freqcounter.GetField(name).GetValue(null));
	}

	//------------------------------------------------------------
	// ジョブ

	[Fact]
	public void Open_configures_the_FPGA_once_and_again_after_CloseConnection()
	{
		MainForm form = NewForm();
		BoardAccess.CloseConnection();		// コンフィグされていない状態から

		Open();
		BoardAccess.Close();
		string log = Log(form);
		Assert.Contains("S.S.MAP configured", log);
		Assert.Contains("FPGA version=", log);
		Assert.Contains("IoDelayCal: dlytbl=F00F, dly = 80", log);
		Assert.Equal(0x80, BoardAccess.adccaldly);

		// コンフィグ済みなら開き直しても設定しない
		Open();
		BoardAccess.Close();
		Assert.Equal(1, Count(Log(form), "S.S.MAP configured"));

		// CloseConnection の後は次の Open がコンフィグと較正をやり直す
		BoardAccess.CloseConnection();
		Assert.Equal(-1, BoardAccess.adccaldly);
		Open();
		BoardAccess.Close();
		Assert.Equal(2, Count(Log(form), "S.S.MAP configured"));
		Assert.Equal(2, Count(Log(form), "IoDelayCal"));
		Assert.Equal(0x80, BoardAccess.adccaldly);
	}

	[Fact]
	public void DfWriteConfig_writes_the_file_from_its_first_FF_protected_and_BlockErase4k_unprotects_one_block()
	{
		MainForm form = NewForm();
		Open();		// DfWriteConfig の Open は同じスレッドなので重ねて取れる
		try {
			Assert.True(BoardAccess.DataFlash.DfWriteConfig());
			int n = config.Length - head;
			Assert.Equal(config.Skip(head), DfRead(0, n));
			string id = BoardAccess.DataFlash.DfReadID();
			Assert.StartsWith("1F", id);
			Assert.EndsWith("(ATMEL)", id);

			// DfWriteConfig は最後に全体を保護する: 書き込みは効かない
			byte[] zeros = new byte[16];
			BoardAccess.DataFlash.DfWrite(0x100, 16, zeros);
			Assert.Equal(config.Skip(head + 0x100).Take(16), DfRead(0x100, 16));

			// 4k 消去は保護を外し、アドレスを含むブロックだけを 0xFF にする。その後は書ける
			Assert.Equal(0, BoardAccess.DataFlash.DfBlockErase4k(0x0800));
			Assert.Equal(Enumerable.Repeat((byte)0xFF, 0x1000), DfRead(0, 0x1000));
			Assert.Equal(config.Skip(head + 0x1000), DfRead(0x1000, n - 0x1000));
			BoardAccess.DataFlash.DfWrite(0x100, 16, zeros);
			Assert.Equal(zeros, DfRead(0x100, 16));

			// 書き込み中のフラッシュが次のページまでに空かなければ、書き込みは失敗になる
			Environment.SetEnvironmentVariable("STANDIN_DF_BUSY_MS", "2000");
			Assert.False(BoardAccess.DataFlash.DfWriteConfig());
			Assert.Contains("BusyWait: ERROR Timeout=100ms", Log(form));
		}
		finally {
			Environment.SetEnvironmentVariable("STANDIN_DF_BUSY_MS", null);
			BoardAccess.Close();
		}
	}

	[Fact]
	public void FreqCounter_measures_the_signal_once_and_in_sequence_with_and_without_update()
	{
		MainForm form = NewForm();
		Open();
		try {
			Environment.SetEnvironmentVariable("STANDIN_SIGNAL_HZ", "1000");
			Assert.Equal(6, (int)Fc("Mescnt", 0, 0.1));		// 2^6 周期 = 64 ms が 0.1 s に収まる最大
			Fc("Start", 0, 6);
			Assert.InRange(Fc("Measure"), 999.9, 1000.1);

			Environment.SetEnvironmentVariable("STANDIN_SIGNAL_HZ", "5000");
			Fc("Start", 0, 6);
			Assert.InRange(Fc("Measure"), 4999.5, 5000.5);

			// 連続測定 (2^6 周期 = 12.8 ms ごと): 更新なしは Start の基準を残し、更新ありは進める
			Fc("Start", 0, 6, 1);
			long seq0 = FcField("seqcnt"), cnt0 = FcField("cnt");
			Assert.InRange(Fc("SeqMeasure", false), 4999.5, 5000.5);
			Assert.Equal(seq0, FcField("seqcnt"));
			Assert.Equal(cnt0, FcField("cnt"));
			Assert.InRange(Fc("SeqMeasure", true), 4999.5, 5000.5);
			Assert.NotEqual(seq0, FcField("seqcnt"));
			Assert.NotEqual(cnt0, FcField("cnt"));
			Assert.InRange(Fc("SeqMeasure", true), 4999.5, 5000.5);
			Fc("Stop");
		}
		finally {
			Environment.SetEnvironmentVariable("STANDIN_SIGNAL_HZ", null);
			BoardAccess.Close();
		}
	}

	[Fact]
	public void Settings_put_their_bytes_in_the_board_and_adf4351_gives_the_produced_frequency()
	{
		MainForm form = NewForm();
		Open();
		try {
			// 位相増分 = f/100 MHz*2^32 を丸めたもの
			BoardAccess.SetDds0Frequency(1e6);
			BoardAccess.SetDds1Frequency(2e6);
			BoardAccess.SetDds2Frequency(3e6, 2);
			BoardAccess.SetDds3Frequency(1e6, 1, 90.0);
			Assert.Equal(42949673, Reg(BoardAccess.Fpga.dds0, 4));
			Assert.Equal(85899346, Reg(BoardAccess.Fpga.dds1, 4));
			Assert.Equal(128849019, Reg(BoardAccess.Fpga.dds2, 4));
			Assert.Equal(2, Reg(BoardAccess.Fpga.dds2 + 4, 1));
			Assert.Equal(42949673, Reg(BoardAccess.Fpga.dds3, 4));
			Assert.Equal(1, Reg(BoardAccess.Fpga.dds3 + 4, 1));
			Assert.Equal(16384, Reg(BoardAccess.Fpga.dds3 + 5, 2));		// 90 度
			BoardAccess.dds_setting(1, 0x0A0B0C0D);
			Assert.Equal(0x0A0B0C0D, Reg(BoardAccess.Fpga.dds1 + 4, 4));

			BoardAccess.uda1345_Init();
			BoardAccess.uda1345_OutSelect(1, 2);
			Assert.Equal(0xC32112, Reg(BoardAccess.Fpga.uda1345, 3));
			BoardAccess.demod_setting(3, 4);
			Assert.Equal(0x34, Reg(BoardAccess.Fpga.demod, 1));
			Assert.Equal(5, BoardAccess.demod_readlevel());		// sqrt(3*3+4*4)
			BoardAccess.CICWrite(2, 0x1234);
			Assert.Equal(0x1234, Reg(BoardAccess.Fpga.cic, 2));
			BoardAccess.ad9707Write(2, 0x0ABC);
			Assert.Equal(0x0ABC, Reg(BoardAccess.Fpga.ad9707, 2));
			BoardAccess.MemwriteSetting(2, 1, 1);
			Assert.Equal(0x13, Reg(BoardAccess.Fpga.memcontrol + 1, 1));

			// 100 MHz: VCO 3.2 GHz (2^5 倍), INT=128, FRAC=0; レジスタ 0 を最後に書く
			Assert.Equal(100e6, BoardAccess.adf4351_setting(100e6));
			Assert.Equal(128 << 15, Reg(BoardAccess.Fpga.adf4350, 4));
			Assert.Equal(0, BoardAccess.adf4351_setting(4.5e9));	// VCO の上限より上
			Assert.Equal(0, BoardAccess.adf4351_setting(30e6));		// 2^6 倍しても 2.2 GHz に届かない
		}
		finally {
			BoardAccess.Close();
		}
	}

	[Fact]
	public void Stm32_command_gets_ACK_a_bad_pair_NACK_discard_empties_and_Stop_silences()
	{
		MainForm form = NewForm();
		Open();
		try {
			BoardAccess.Stm32Bootloader.Stm32_Start();
			Assert.True(BoardAccess.Stm32Bootloader.Stm32_Cmd(BoardAccess.Stm32Bootloader.cmd_Get));
			BoardAccess.Stm32Bootloader.Stm32_TxData(0x1111, 2);		// 補数になっていない組
			Assert.Equal(-1, BoardAccess.Stm32Bootloader.Stm32_WaitAck());
			Assert.Contains("Stm32_WaitAck ERROR RX=1F", Log(form));

			// 答えを読まずに 2 コマンド送ると、RxDiscard が 2 バイト捨てる
			BoardAccess.Stm32Bootloader.Stm32_TxData(new byte[] { 0x02, 0xFD, 0x31, 0xCE }, 4);
			Assert.Equal(2, BoardAccess.Stm32Bootloader.Stm32_RxDiscard());
			Assert.Equal(0, BoardAccess.Fpga.FpgaRead(BoardAccess.Fpga.serialport_rxcount));

			// 止めたポートには答えが来ない: 約 1 秒でタイムアウト
			BoardAccess.Stm32Bootloader.Stm32_Stop();
			Assert.False(BoardAccess.Stm32Bootloader.Stm32_Cmd(BoardAccess.Stm32Bootloader.cmd_Get));
			Assert.Contains("Stm32_WaitAck ERROR TIMOUT", Log(form));
		}
		finally {
			BoardAccess.Close();
		}
	}

	[Fact]
	public void MemwriteStart_then_MemoryReadready_reads_the_captured_32bit_counter()
	{
		MainForm form = NewForm();
		Open();
		try {
			byte[] buf = Enumerable.Repeat((byte)0xEE, BoardAccess.buffsize).ToArray();
			BoardAccess.Fpga.FpgaWrite(BoardAccess.Fpga.memory, buf.Length, buf);		// 前の中身を消しておく
			BoardAccess.MemwriteStart();
			Array.Clear(buf, 0, buf.Length);
			Assert.Equal(buf.Length, BoardAccess.MemoryReadready(buf));
			for (int n = 0; n < buf.Length / 4; n++) {
				Assert.Equal(n, BitConverter.ToInt32(buf, n * 4));
			}
		}
		finally {
			BoardAccess.Close();
		}
	}

	//------------------------------------------------------------
	// 規則

	static bool DelayCal(string dlytbl)
	{
		Environment.SetEnvironmentVariable("STANDIN_DLYTBL", dlytbl);
		return BoardAccess.Adc1610.AdcIoDelayCal();
	}

	[Fact]
	public void AdcIoDelayCal_sets_the_wider_OK_window_and_rejects_three_windows_or_a_run_under_3()
	{
		// dlytbl: ビット n が 1 なら遅延 n で読み違える
		MainForm form = NewForm();
		Open();
		try {
			Assert.False(DelayCal("8421"));		// OK 1-4, 6-9, 11-14
			Assert.Contains("遅延 OK 領域が3つ以上ある", Log(form));
			Assert.Equal(-1, BoardAccess.adccaldly);

			Assert.False(DelayCal("FFF9"));		// OK 1-2
			Assert.Contains("遅延 OK の範囲が 2 以下", Log(form));
			Assert.Equal(-1, BoardAccess.adccaldly);

			// 広い方の窓: dly = (開始 << 4) + (幅 << 3)。ボードの遅延レジスタにも入る
			Assert.True(DelayCal("01C7"));		// OK 3-5 と 9-15
			Assert.Equal((9 << 4) + (7 << 3), BoardAccess.adccaldly);
			Assert.True(DelayCal("8101"));		// OK 1-7 と 9-14: 2 つ目の窓の後の NG は 3 つ目ではない
			Assert.Equal((1 << 4) + (7 << 3), BoardAccess.adccaldly);
			Assert.True(DelayCal("F00F"));		// OK 4-11 だけ
			Assert.Equal((4 << 4) + (8 << 3), BoardAccess.adccaldly);
			Assert.Equal(0x80, Reg(BoardAccess.Fpga.adc1610 + 5, 1));
		}
		finally {
			Environment.SetEnvironmentVariable("STANDIN_DLYTBL", null);
			BoardAccess.Close();
		}
	}

	[Fact]
	public void TryOpen_returns_minus16_while_held_minus11_when_the_device_is_open_elsewhere_minus21_without_a_bitstream()
	{
		MainForm form = NewForm();
		Open();
		int other = 0;
		Thread thread = new Thread(() => other = BoardAccess.TryOpen());
		thread.Start();
		thread.Join();
		BoardAccess.Close();
		Assert.Equal(-16, other);

		// 別のプログラムが FTDI デバイスを開いている
		BoardAccess.CloseConnection();
		FTDI elsewhere = new FTDI();
		elsewhere.OpenByLocation(0x11);
		int ret = BoardAccess.TryOpen();
		elsewhere.Close();
		Assert.Equal(-11, ret);
		Assert.Contains("No APB-3 board is found", Log(form));

		// 空の設定ファイルでは FPGA がコンフィグされない
		File.WriteAllBytes(form.configpath, new byte[0]);
		Assert.Equal(-21, BoardAccess.TryOpen());
		Assert.Contains("ERROR: FpgaConfig failed", Log(form));
		Assert.False(BoardAccess.isconfigured);

		// どの失敗でも mutex は返されている
		File.WriteAllBytes(form.configpath, config);
		Open();
		BoardAccess.Close();
	}

	[Fact]
	public void FreqCounter_Measure_gives_ErrTimeout_past_about_2s_and_ErrOpenPort_when_closed()
	{
		MainForm form = NewForm();
		Open();
		try {
			Environment.SetEnvironmentVariable("STANDIN_SIGNAL_HZ", "10");
			Fc("Start", 0, 5);		// 2^5 周期 = 3.2 s
			Assert.Equal((int)BoardAccess.eApbErr.ErrTimeout, Fc("Measure"));
			Assert.Contains("FreqCounter.Measure: timeout", Log(form));
			Fc("Stop");
		}
		finally {
			Environment.SetEnvironmentVariable("STANDIN_SIGNAL_HZ", null);
			BoardAccess.Close();
		}
		BoardAccess.CloseConnection();
		Assert.Equal((int)BoardAccess.eApbErr.ErrOpenPort, Fc("Measure"));
	}
}
