/*
 * Holds the board's shared state and register-level helpers. Open and TryOpen take a process mutex
 * and open the USB link through FtdiChip. On first use they run DeviceInit, which configures the
 * FPGA, runs uda1345_Init and calibrates the ADC; Close releases the mutex again. The other
 * methods turn frequencies, gains and selections into values written with Fpga.FpgaWrite at the
 * addresses named in Fpga. filebuf and filesize are filled by OpenConfigFile or OpenFile and
 * consumed by Fpga.FpgaConfig and DataFlash.DfWriteConfig.
 */
using System;
using System.Windows.Forms;		//messagebox
using System.Diagnostics;		//stopwatch
using System.Runtime.InteropServices;	//Marshal
using System.Text;
using System.IO;				//seek(ファイル操作用)
using System.Threading;			//Thread.Sleep

using FTD2XX_NET;
using Telmevik;

//クラス名前空間：BoardAccess
//概要：APB3 ハードウエア操作用コマンド集
namespace APB_3
{
	public static partial class BoardAccess
	{
		/// <summary>
		/// Log sink used throughout this class and its nested classes; it must be assigned before
		/// the first call.
		/// </summary>
		public static MainForm mainf;

		/// <summary>
		/// Held from a successful TryOpen until Close. A Mutex is owned per thread, so the same
		/// thread can take it again and needs one Close per successful TryOpen. A release from a
		/// thread that does not own it throws, which Close catches.
		/// </summary>
		private static Mutex mutex_apb3 = new Mutex();
		/// <summary>
		/// isft232hopen is set and cleared by FtdiChip.FtOpen and FtClose. isconfigured is set by
		/// Fpga.FpgaConfig and cleared by CloseConnection; TryOpen skips DeviceInit while it is
		/// true.
		/// </summary>
		public static bool isft232hopen = false;
		public static bool isconfigured = false;

		//fpgaに関する変数
		public static double clockfreq = 100000000;	//周波数[Hz]
		/// <summary>
		/// nyquistfreq and ddsdeltaf (clockfreq/2^32, about 0.0233 Hz per step) are computed once
		/// at type initialization, so assigning clockfreq later updates neither.
		/// </summary>
		public static double nyquistfreq = clockfreq*0.5;	//ナイキスト周波数[Hz]

		/// <summary>
		/// Number of bytes MemoryRead(byte[]) reads, and the chunk size DfWriteConfig hands to each
		/// DfWrite call.
		/// </summary>
		public static int buffsize = 32768;
		public static int nFFT = 8192;

		//DDS
		public static double ddsdeltaf = clockfreq / Math.Pow(2, 32);

		//ADF4351
		public const double ADF4351_XTAL = 25.0e6;
		public const double ADF4351_VCOFMIN = 2.2e9;
		public const double ADF4351_VCOFMAX = 4.4e9;
		/// <summary>
		/// Denominator of the fractional part. With the 25 MHz reference, one FRAC step is
		/// 25e6/2048, about 12.2 kHz at the VCO, before the output divider.
		/// </summary>
		public const int ADF4351_MODULUS = 2048;	//ADF4351_MODULUS = 125e6/60e3;
		public const int ADF4351_RFPWR = 0;			//起動時のRF出力最小値
		public const int ADF4351_AUXPWR = -1;		//起動時のAUX出力OFF

		//バッファ
		public static Byte[] tmpbuf = new Byte[260];	//DataFlash.tmpbuf
		/// <summary>
		/// OpenConfigFile and OpenFile zero the whole buffer before loading. FpgaConfig sends
		/// filesize+1000 bytes, so the bytes past the file go out as zeros.
		/// </summary>
		public static Byte[] filebuf = new Byte[500000];	//File読み込み用
		public static int filesize = 0;					//File size

		//ストップウオッチ
		public static Stopwatch stopwatch = new Stopwatch();

		//ADC IO遅延値 (未設定: -1)
		public static int adccaldly = -1;

		//エラーコード
		public enum eApbErr { ErrTimeout = error.timeout, ErrOpenPort = error.usb_connect }


		// メソッド名：Open()
		// 概　　要：Apb3オープン
		public static bool Open()
		{
			// Any negative result counts as failure and is shown to the user; 0 means the board is
			// open and configured.
			int ret = TryOpen();
			if( ret < 0 ){
				error.ErrorMessageBox( ret );
				return false;
			}
			return true;
			
		}

		// メソッド名：TryOpen()
		// 概　　要：Apb3 オープンを Try
		public static int TryOpen()
		{
			try
			{
				// Zero wait: if another thread holds the mutex, the call fails at once instead of
				// blocking.
				if (mutex_apb3.WaitOne(TimeSpan.Zero,false) == false ) {
					BoardAccess.mainf.LogPrint("\nApb3.TryOpen: ERROR  can't get mutex");
					return error.usb_mutex;
				}
				
				// Each failure after the mutex is taken releases it, so only a 0 result leaves it
				// held.
				if (FtdiChip.FtOpen() != true)
				{
					mutex_apb3.ReleaseMutex() ;
					return error.usb_connect;
				}
				if (isconfigured == false) {
					if( DeviceInit() != true ){
						isconfigured = false;
						mutex_apb3.ReleaseMutex() ;
						return error.fpga_config;
					}
				}
				return 0;
				
			}
			catch (Exception ex)
			{
				BoardAccess.mainf.LogPrint("\nApb3.Open: Exception ex="+ex.ToString());
				// Close releases the mutex and, if the device is open, purges its buffers.
				Close();
				return error.err;
			}
		}
		
		// メソッド名：Close()
		// 概　　要：Apb3 クローズ
		public static void Close()
		{
			try
			{
				// If this thread does not hold the mutex, the release throws; the catch logs it
				// and the purge is skipped.
				mutex_apb3.ReleaseMutex() ;
				if (isft232hopen == true) {
					FtdiChip.FtPurge();
				}
			}
			catch (Exception ex)
			{
				BoardAccess.mainf.LogPrint("\nApb3.Close: Exception ex="+ex.Message);
			}
		}
		
		// メソッド名：CloseConnection()
		// 概　　要：Configure modeに戻す
		public static void CloseConnection()
		{
			BoardAccess.mainf.LogPrint("\nApb3.CloseConnection:");

			// Clearing isconfigured and adccaldly makes the next TryOpen rerun DeviceInit,
			// including the FPGA configuration check and a fresh ADC delay scan.
			FtdiChip.FtClose();
			isconfigured = false;
			adccaldly = -1;
		}
		
		// メソッド名：OpenConfigFile()
		// 概　　要：Configファイルオープン
		public static void OpenConfigFile()
		{
			int i;
			
			for (i = 0; i < filebuf.Length; i++) {
				filebuf[i] = 0x00;
			}
			filesize = 0;
			
		      	// When the file at mainf.configpath exists, it is loaded without a dialog.
		      	// Otherwise a dialog is shown, and cancelling it leaves filesize at 0, which
		      	// callers test.
		      	if (File.Exists(mainf.configpath)) {
		      		using (FileStream rconfigfs = new System.IO.FileStream(mainf.configpath, System.IO.FileMode.Open )) {
			      		filesize = (int)rconfigfs.Length;
						mainf.LogPrint("\n" + mainf.configpath + "  size=" + filesize.ToString());
			      		rconfigfs.Read( filebuf, 0, filesize );
		      		}
		      		return;
		      	}
		      	
		      	
			OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
			
			dlg.InitialDirectory = mainf.curdir;
			dlg.Filter = "bitファイル(*.bit;*.bin)|*.bit;*.bin|すべてのファイル(*.*)|*.*";
			dlg.FilterIndex = 1;
			dlg.Title = "Fpga Config ファイルを選択してください";
			
			if( dlg.ShowDialog() == DialogResult.OK ){
				//選択した、Config File を ReadModeでOpen
				using (FileStream rconfigfs = new System.IO.FileStream( dlg.FileName, System.IO.FileMode.Open )) {
					filesize = (int)rconfigfs.Length;
					mainf.LogPrint("\n" + dlg.FileName + "  size=" + filesize.ToString());
					rconfigfs.Read( filebuf, 0, filesize );
				}
			}
		}
		
		// メソッド名：OpenFile()
		// 概　　要：Fileオープン (FileDialog付き)
    	// <param name="title">file dialog のタイトル</param>
    	// <param name="filter">filter</param>
		public static void OpenFile( String title, String filter)
		{
			int i;
			
			for (i = 0; i < filebuf.Length; i++) {
				filebuf[i] = 0x00;
			}
			
			OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
			
			dlg.InitialDirectory = "";
			dlg.Filter = filter;
			dlg.FilterIndex = 1;
			dlg.Title = title + " ファイルを選択してください";
			dlg.RestoreDirectory = true;
			// Reset before the dialog, so a cancelled dialog reports 0 bytes.
			filesize = 0;
			
			if( dlg.ShowDialog() == DialogResult.OK ){
				//選択したファイルを ReadModeでOpen
				using (FileStream rconfigfs = new System.IO.FileStream( dlg.FileName, System.IO.FileMode.Open )) {
					filesize = (int)rconfigfs.Length;
					mainf.LogPrint("\n" + dlg.FileName + "  size=" + filesize.ToString());
					rconfigfs.Read( filebuf, 0, filesize );
				}
			}
		}

		//----------------------------------------------------
		//デバイスinit
		public static bool DeviceInit()
		{
			// The later steps all act through FPGA register writes, so they run only after
			// FpgaConfig succeeds.
			if (Fpga.FpgaConfig() != true) return false;
			mainf.LogPrint("\nFPGA version=" + FpgaSignature());
			
			uda1345_Init();
			
			// Up to 10 attempts. Each pass rewrites every ADC register and rescans the delay, and
			// the first success ends the loop.
			for (int i = 0; i < 10; i++) {
				if (Adc1610.AdcInit()) return true;
			}
			return false;
			
		}

		//----------------------------------------------------
		//FPGA version
		public static string FpgaSignature()
		{
			byte[] Rbuf = new byte[16];
			
			Fpga.FpgaRead(Fpga.signature,16,Rbuf);
			
			// A first byte outside 32..127 is taken as non-text, and all 16 bytes come back as 32
			// hex digits. Otherwise all 16 bytes are decoded as ASCII, including any padding.
			if( Rbuf[0] < 32 || Rbuf[0] > 127 ){
					string str = "";
					for ( int i = 0; i < 16; ++i ) {
						str += Rbuf[i].ToString("X2");
					}
					return str;
			}
			else{
				return Encoding.ASCII.GetString(Rbuf);
			}
		}

		//------------------------------------------------------
		//DDS信号本体の周波数設定
		public static void SetDds0Frequency( double freq )
		{
			// Phase increment = freq/clockfreq*2^32, rounded. Example: 1 MHz at a 100 MHz clock
			// gives 0.01*4294967296 = 42949672.96, written as 42949673.
			int fdds = (int)((freq / clockfreq) * Math.Pow(2,32) + 0.5);
			Fpga.FpgaWrite(Fpga.dds0, 4, fdds);
		}
		public static void dds0( int f )
		{
			Fpga.FpgaWrite(Fpga.dds0, 4, f);
		}

		//DDS演算周波数設定
		public static void SetDds1Frequency( double freq )
		{
			int fdds = (int)((freq / clockfreq) * Math.Pow(2,32) + 0.5);
			Fpga.FpgaWrite(Fpga.dds1, 4, fdds);
		}
		public static void dds1( int f )
		{
			Fpga.FpgaWrite(Fpga.dds1, 4, f);
		}

		//9707DA信号本体の周波数設定
		public static void dds2( double freq )
		{
			SetDds2Frequency( freq, 0 );
		}
		public static void SetDds2Frequency( double freq, int wave )
		{
			// Same rounding as SetDds0Frequency, expressed through ddsdeltaf. The wave selector
			// goes in the byte right after the 4-byte increment.
			int fdds = (int)(freq / ddsdeltaf + 0.5);
			Fpga.FpgaWrite(Fpga.dds2, 4, fdds);
			Fpga.FpgaWrite(Fpga.dds2+4, 1, wave);
		}

		//cordic本体の周波数設定
		public static void dds3( double freq )
		{
			SetDds3Frequency( freq, 0, 0.0 );
		}
		public static void dds3( double freq, int wave )
		{
			SetDds3Frequency( freq, wave, 0.0 );
		}
		//freq[Hz],wave,phase[deg]
		public static void SetDds3Frequency( double freq, int wave, double phase )
		{
			int fwave;
			int ddsphase;

			fwave = (int)(freq / ddsdeltaf + 0.5);
			Fpga.FpgaWrite(Fpga.dds3, 4, fwave);
			Fpga.FpgaWrite(Fpga.dds3+4, 1, wave);
			// 180 degrees maps to 32768, so 90 gives 16384. Only the low 16 bits are written at
			// +5, so -90 becomes 0xC000.
			ddsphase = (int)(phase / 180.0 * 32768.0);
			Fpga.FpgaWrite(Fpga.dds3+5, 2, ddsphase);
		}

		//DDS 初期設定
		//n : dds番号選択 / setting : SaCounter,SaMode
		public static void dds_setting( int n, int setting)
		{
			int addr;
			// Only n = 1 to 3 are handled; any other n writes nothing. The 4-byte write starts at
			// +4, the same byte the frequency setters use for the wave selector, and for dds3 it
			// also covers the phase bytes at +5.
			switch (n) {
					case 1:
						addr = Fpga.dds1+4;
						Fpga.FpgaWrite(addr, 4, setting);
						break;
					case 2:
						addr = Fpga.dds2+4;
						Fpga.FpgaWrite(addr, 4, setting);
						break;
					case 3:
						addr = Fpga.dds3+4;
						Fpga.FpgaWrite(addr, 4, setting);
						break;
					default:
						break;
			}
		}

		//AdcData memory
		public static void MemwriteStart()
		{
			// The two-argument FpgaWrite takes data, not a size, so this writes the single value 1
			// to memcontrol.
			Fpga.FpgaWrite(Fpga.memcontrol, 1);
		}

		public static int MemwriteStatus()
		{
			return Fpga.FpgaRead(Fpga.memcontrol, 1);
			
		}

		public static void MemwriteSetting( int sel)
		{
			MemwriteSetting( sel, 0, 0 );
		}

		public static void MemwriteSetting( int sel, int endcount, int runmode)
		{
			// Packs one byte: sel shifted left 3, endcount shifted left 1 and runmode in bit 0.
			// For example, sel=2, endcount=1, runmode=1 gives 16+2+1 = 0x13.
			Fpga.FpgaWrite(Fpga.memcontrol+1, ((sel<<3)+(endcount<<1)+runmode));
		}
		
		
		//data1(adc.time data) MemoryRead
		public static int MemoryRead(byte[] RBuf)
		{
			return MemoryRead(buffsize, RBuf);
		}

		//data1(adc.time data) MemoryRead	読み込むバイト数に任意の値を設定したときのメソッド
		public static int MemoryRead(int RBytes, byte[] RBuf)
		{
			return Fpga.FpgaRead(Fpga.memory, RBytes, RBuf);
		}

		//data1(adc.time data) MemoryRead ready Wait
		public static int MemoryReadready( byte[] RBuf)
		{
			// Polls bit 0 of memcontrol about once per millisecond until it clears. There is no
			// time limit; only a failed (negative) read ends the wait, with -1.
			while (true){
				int ret=Fpga.FpgaRead(Fpga.memcontrol, 1);
				if (ret < 0) return -1;
				if ((ret & 1) == 0) break;
				Thread.Sleep(1);
			}
			// Reads buffsize bytes, so RBuf must hold at least that many.
			return MemoryRead(RBuf);
		}

		//DA Write(AD9707)
		public static void ad9707Write(int WData)
		{
			Fpga.FpgaWrite(Fpga.ad9707, WData);
		}

		//DA Write(AD9707)
		public static void ad9707Write(int WBytes,int WData)
		{
			Fpga.FpgaWrite(Fpga.ad9707, WBytes, WData);
		}

		//CIC ratio setting
		public static void CICWrite(int WData)
		{
			Fpga.FpgaWrite(Fpga.cic, WData);

		}

		//CIC ratio setting
		public static void CICWrite(int WBytes,int WData)
		{
			Fpga.FpgaWrite(Fpga.cic, WBytes, WData);

		}

		//uda1345
		public static void uda1345_Init()
		{
			// Fixed sequence with 10 ms pauses between writes.
			Fpga.FpgaWrite(Fpga.uda1345+1, 0x21);
			Thread.Sleep(10);
			Fpga.FpgaWrite(Fpga.uda1345+2, 0x00);		//L3 Add
			Thread.Sleep(10);
			Fpga.FpgaWrite(Fpga.uda1345+2, 0x80);		//L3 Add
			Thread.Sleep(10);
			Fpga.FpgaWrite(Fpga.uda1345+2, 0xC3);		//L3 Data
		}

		//uda1345 output setting
		public static void uda1345_OutSelect(int lch ,int rch)
		{
			
			// lch fills the upper nibble and rch the lower: lch=2, rch=3 writes 0x23.
			Fpga.FpgaWrite(Fpga.uda1345, (lch<<4) + rch);
		}

		public static void demod_setting(int gain ,int sel)
		{
			
			Fpga.FpgaWrite(Fpga.demod, (gain<<4) + sel);
		}

		public static int demod_readlevel()
		{
			int level=Fpga.FpgaRead(Fpga.demod);
			
			if (level < 0) return level;
			
			// Treats the two nibbles of the level byte as two components and returns their rounded
			// length: 0x34 gives sqrt(3*3+4*4) = 5. A negative read is passed through unchanged.
			return (int)(Math.Sqrt((((level&0xF0)>>4)*((level&0xF0)>>4)) + ((level&0x0F)*(level&0x0F))) + 0.5);
		}
		//------------------------------------------------------
		//ADF4351
		public static double adf4351_setting( double freq )
		{
			return adf4351_setting( freq, ADF4351_MODULUS, 0, ADF4351_AUXPWR );
		}
		public static double adf4351_setting( double freq, int modulus )
		{
			return adf4351_setting( freq, modulus, 0, ADF4351_AUXPWR );
		}
		public static double adf4351_setting( double freq, int modulus, int rfpwr )
		{
			return adf4351_setting( freq, modulus, rfpwr, ADF4351_AUXPWR );
		}
		public static double adf4351_setting( double freq, int modulus, int rfpwr, int auxpwr )
		{
			// Above ADF4351_VCOFMAX it returns 0 without writing anything.
			if( freq > ADF4351_VCOFMAX ){
				return 0;
			}
			double fo=freq;		//fo : VCO frequency
			int div2=0;
			// Doubles the target until it reaches the VCO range, and div2 becomes the output
			// divider exponent. A seventh doubling returns 0, so the lowest usable freq is
			// 2.2e9/64 = 34.375 MHz.
			while( fo < ADF4351_VCOFMIN ){
				fo *= 2.0;
				div2++;
				if( div2 > 6 ){
					return 0;
				}
			}
			// Splits fo/ADF4351_XTAL into INT and FRAC. Example 145 MHz: four doublings give fo =
			// 2.32 GHz and div2 = 4, so intnum = 92. The 20 MHz remainder gives fracnum =
			// 20e6*2048/25e6 = 1638.4, rounded to 1638.
			int intnum = (int)(fo / ADF4351_XTAL);
			int fracnum = (int)(((fo - intnum*ADF4351_XTAL) * modulus / ADF4351_XTAL) + 0.5);
			// A negative auxpwr turns the auxiliary output off and is then written as 0 in its
			// power field.
			int auxen = auxpwr < 0 ? 0 : 1;		//AUX出力 ON/OFF
			auxpwr = auxpwr >= 0 ? auxpwr : 0;
			int f0, f1, f2, f3, f4, f5;

			//Register 0
			f0 = 0;
			// Each word's low 3 bits hold its register index (0 to 5); the other fixed fields are
			// written as given.
			f0 += (intnum << 15);	//INT
			f0 += (fracnum << 3);	//FRAC

			//Register 1
			f1 = 1;
			f1 += (1 << 27);
			f1 += (1 << 15);
			f1 += (modulus << 3);			//MOD

			//Register 2
			f2 = 2;
			f2 += (3 << 27);
			f2 += (1 << 14);
			f2 += (15 << 9);
			f2 += (1 << 6);

			//Register 3
			f3 = 3;
			f3 += (10 << 3);

			//Register 4
			f4 = 4;
			f4 += (1 << 23);
			f4 += (div2 << 20);			//output divider
			f4 += (200 << 12);
			f4 += (auxen << 8);			//AuxOut
			f4 += (auxpwr << 6);		//AuxPower
			f4 += (1 << 5);
			f4 += (rfpwr << 3);			//RFPower

			//Register 5
			f5 = 5;
			f5 += (1 << 22);
			
			// Sent from register 5 down to 0, so register 0, which holds INT and FRAC, goes last.
			Fpga.FpgaWrite(Fpga.adf4350, 4, f5);
			Fpga.FpgaWrite(Fpga.adf4350, 4, f4);
			Fpga.FpgaWrite(Fpga.adf4350, 4, f3);
			Fpga.FpgaWrite(Fpga.adf4350, 4, f2);
			Fpga.FpgaWrite(Fpga.adf4350, 4, f1);
			Fpga.FpgaWrite(Fpga.adf4350, 4, f0);
			
			
			Thread.Sleep(1);
			
			
			// Returns the frequency actually set. For the 145 MHz example, (92 + 1638/2048) * 25e6
			// / 16 = 144999694.8 Hz.
			double voutfreq = ( intnum + (double)fracnum / modulus ) * ADF4351_XTAL / ( Math.Pow( 2, div2 ) );
			return voutfreq;
		}

	}
}
