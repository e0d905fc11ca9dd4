/*
 * Gives access to the FPGA register space over the USB link. FpgaRead and FpgaWrite frame each
 * access as a command byte, a 16-bit little-endian address and a length, at addresses named by the
 * constants below. FpgaConfig runs first, from DeviceInit. It downloads filebuf only when the FPGA
 * does not already report configured, and sets isconfigured from the pin state that follows.
 */
using System;
using System.Windows.Forms;		//messagebox
using System.Diagnostics;		//stopwatch
using System.Runtime.InteropServices;	//Marshal
using System.IO;				//seek(ファイル操作用)
using System.Threading;			//Thread.Sleep

using FTD2XX_NET;

//クラス名前空間:Fpga
//概要:FPGAの機能用クラス
namespace APB_3
{
	public static partial class BoardAccess	//BoardAccessクラスのpartial実装
	{
		public static class Fpga
		{
			//設定
			public const double clockfreq = 100000000.0;	//周波数[Hz]
			/// <summary>
			/// Upper limit for block transfers, and the payload size of the staging array in the
			/// byte[] FpgaWrite.
			/// </summary>
			public const int buffsize = 32768;
			
			//address
			public const int signature = 0x0000;	//16byte
			public const int adf4350 = 0x0020;
			public const int memory = 0x8000;	//32kbyte
			/// <summary>
			/// Several names share one address (dds and dds0, the fir and iir0 aliases, iir0_level
			/// and iir0_audiohi, the serialport and fifo sets), so they reach the same register.
			/// </summary>
			public const int dds = 0x0100;		//32bit
			public const int dds0 = 0x0100;		//32bit (dds0)
			public const int dds1 = 0x0108;		//32bit  (dds1)
			public const int dds2 = 0x0110;		//32bit
			public const int dds3 = 0x0118;		//32bit
			public const int cic = 0x0200;
			public const int adc1610 = 0x0300;
			public const int ad9707 = 0x0400;
			public const int logiana = 0x0500;
			public const int uda1345 = 0x0600;	
			public const int memcontrol = 0x0700;	//8bit
			public const int freqdet = 0x0800;	//32bit
			public const int demod = 0x0A00;	//8bit


			public const int oscilloscope = 0x0B00;
			public const int fft = 0x0D00;
			public const int fftram = 0x2000;
			public const int fir = 0x0E00;	//FIR setting register
			public const int fir_level1 = 0x0E00;
			public const int fir_level2 = 0x0E01;
			public const int fir_level3 = 0x0E02;
			public const int fir_cicgain = 0x0E00;
			public const int fir_fpolygain = 0x0E01;
			public const int fir_firgain = 0x0E02;
			public const int fir255coef = 0x6000;	//FIR setting coefficient
			
			//BiquadIIR filter
			public const int iir0 = 0x7000;
			public const int iir1 = 0x7200;
			public const int iir2 = 0x7400;
			public const int iir3 = 0x7600;
			
			public const int iir0_hpf = 0x7000;
			public const int iir0_lpf = 0x7020;
			public const int iir0_notch = 0x7140;
			public const int iir0_audiolo = 0x7160;
			public const int iir0_audiomid = 0x7180;
			public const int iir0_audiohi = 0x71A0;
			public const int iir0_noican = 0x71C0;
			public const int iir0_gain = 0x71E0; //時間軸フィルタのGain
			public const int iir0_level = 0x71A0; //フィルタ通過後のレベルを取り出す
			
			//汎用シリアルポート
			public const int serialport = 0x0F00;
			/// <summary>
			/// serialport and serialport_rxcount share an address: Stm32_Start and Stm32_Stop write
			/// to it, and reads return the receive count.
			/// </summary>
			public const int serialport_rxcount = 0x0F00;
			public const int serialport_txcount = 0x0F01;
			public const int serialport_fifo = 0x0F80;
			public const int serialport_fifosize = 255;

			public const int fifo = 0x0F00;
			public const int fifo_rxcount = 0x0F00;
			public const int fifo_txcount = 0x0F01;
			public const int fifo_pc = 0x0F80;

			// メソッド名：FpgaConfig()
			// 概　　要：FPGAにコンフィグデータをダウンロード
			public static bool FpgaConfig()
			{
				// Cleared first, so an early return when FtOpen fails leaves it false.
				isconfigured  = false;

				mainf.LogPrint("\n\nFpga.FpgaConfig");
				
				if (FtdiChip.FtOpen() == false)
				{
					return false;
				}
				
				//configure pin:  AD7:SELECT, AD6:INITB, AD5:RDWRB, AD3:PROGRAM
				FtdiChip.FtCbusBitBang(0x88);	//初期化に使っている信号のIOピンを出力に設定
				Thread.Sleep(1);
				
				//configure reset
				FtdiChip.FtCbusBitBang(0x80);	//AD3(PROGRAM)をHigh-Low-Highで操作
				// PROGRAM goes low and back high in 1 ms steps, then 500 ms pass before the pins
				// are sampled.
				Thread.Sleep(1);
				FtdiChip.FtCbusBitBang(0x88);
				Thread.Sleep(1);
				
				Thread.Sleep(500);
				byte data = FtdiChip.FtGetBit();
				
				//config
				//既にコンフィグされている場合フローを抜けておく
				if ((data & 0x04)==0x04){
					mainf.LogPrint("\n M.SPI configured");
				}
				else{
					OpenConfigFile();
					
					if ( filesize != 0 ){
						stopwatch.Restart();							//タイマースタート
						// All eight pins become outputs in asynchronous bit-bang mode, and the
						// file bytes go straight out. filesize+1000 bytes are sent; the extra
						// bytes are the zeroed tail of filebuf.
						FtdiChip.FtAsyncBitBang(0xFF);
						FtdiChip.FtWrite(filebuf, (filesize+1000));
						mainf.LogPrint("\n S.S.MAP configured  実行時間=",stopwatch);
					}
					else{
						mainf.LogPrint("\n ERROR: OpenFile failed");
					}
				}
				
				//UserMode()
				FtdiChip.FtCbusBitBang(0x88);
				
				//Confirm DONE
				data = FtdiChip.FtGetBit();
				// Only this final pin check sets isconfigured, so a failed download or a cancelled
				// file dialog leaves it false.
				if ((data & 0x04)==0x00){
					mainf.LogPrint("\n ERROR: FpgaConfig failed");
				}
				else{
					isconfigured = true;
				}
				
				// Closing clears isft232hopen, so FtOpen searches the devices again and the caller
				// gets an open handle whatever the result.
				FtdiChip.FtClose();
				FtdiChip.FtOpen();
				return isconfigured;
			}

			//FPGA Read
			public static int FpgaRead(int fpgaadrs)
			{
				return FpgaRead(fpgaadrs, 1);
			}
                
			// automatic increment mode
			public static int FpgaRead(int fpgaadrs, int size)
			{
				//size check
				if (size > 3) {
					return -2;
				}

				int i;
				byte[] bytearray = new byte[4];
				//address write
				byte[] buff = new byte[5]{FtdiChip.FtReadCmd,(byte)fpgaadrs, (byte)(fpgaadrs >> 8), (byte)size,0x00};
				FtdiChip.FtWrite(buff,5);
				//byte data read
				if( FtdiChip.FtRead(bytearray,size)==size){
					int rxdata=0;
					// Bytes arrive low byte first and are assembled from the last one down: 0x34,
					// 0x12 gives 0x1234.
					for (i = size-1; i >= 0; i--) {
							rxdata <<= 8;
	    				rxdata += bytearray[i];
					}
					
					return rxdata;
					
					
				}
				else {
						return -1;
				}
			}
                
			// automatic increment mode
			public static int FpgaRead(int fpgaadrs, int size, byte[] buf)
			{
				//size check
				if (size > buffsize) {
					return -2;
				}

				try
				{
					//address write
					byte[] buff = new byte[5]{FtdiChip.FtReadCmd,(byte)fpgaadrs, (byte)(fpgaadrs >> 8), (byte)size, (byte)(size >> 8)};
					FtdiChip.FtWrite(buff,5);
					int recv=FtdiChip.FtRead(buf,size);
					// Returns size on a full read, and -1 on a short read or an exception.
					return recv == size ? recv : -1;
					
				}
				catch (Exception ex)
				{
					mainf.LogPrint("\nFpga.Read: e="+ex.Message);
					return -1;

				}

			}

			//FPGA Write
			public static int FpgaWrite(int fpgaadrs, int data)
			{
				return FpgaWrite(fpgaadrs, 1, data);
			}
			
			//automatic increment mode
			public static int FpgaWrite(int fpgaadrs, int size, int data)
			{	//size <= 4

				if (size > 4) {
					return -2;
				}
				
				try
				{
					//address write
					byte[] buff = new byte[0x107];
					buff[0] = FtdiChip.FtWriteCmd;
					buff[1] = (byte)fpgaadrs;
					buff[2] = (byte)(fpgaadrs >> 8);
					buff[3] = (byte)size;
					buff[4] = 0x00;
					
					int i;
					// data is stored low byte first, and only 5+size bytes are sent: size 2 with
					// 0x12345678 sends 78 56.
					for ( i=0; i<4; i++){
						buff[i+5] = (byte)data;
						data >>= 8;
					}
					// FtWrite's count includes the 5 header bytes, which are subtracted before the
					// comparison with size.
					int xsize=FtdiChip.FtWrite(buff,(5+size))-5;
					return xsize == size ? xsize : -1;
					
				}
				catch (Exception ex)
				{
					mainf.LogPrint("\nFpga.Write: e="+ex.Message);
					return -1;

				}
			}
			
			//automatic increment mode
			public static int FpgaWrite(int fpgaadrs, int size, byte[] buf)
			{
				if (size > buffsize) {
					return -2;
				}
				
				try
				{
					//address write
					byte[] buff = new byte[4+1+buffsize];
					buff[0] = FtdiChip.FtWriteCmd;
					buff[1] = (byte)fpgaadrs;
					buff[2] = (byte)(fpgaadrs >> 8);
					buff[3] = (byte)size;
					buff[4] = (byte)(size >> 8);
					// The staging array is always 5+buffsize bytes long, but only 5+size bytes are
					// sent.
					Buffer.BlockCopy( buf, 0, buff, 5, size );
					int xsize = FtdiChip.FtWrite(buff,(5+size))-5;
					return xsize == size ? xsize : -1;
				}
				catch (Exception ex)
				{
					mainf.LogPrint("\nFpga.Write: e="+ex.Message);
					return -1;
				}
			}
		}
	}
}
