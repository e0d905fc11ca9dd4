/*
 * Brings the ADC up through the FPGA. AdcInit and AdcReInit write the thirteen reg/reginit pairs
 * through AdcRegWrite. AdcInit then always runs the delay scan in AdcIoDelayCal, while AdcReInit
 * reapplies the delay stored in adccaldly when one is known. Every register access is a short
 * series of FPGA writes at offsets from Fpga.adc1610. adccaldly is shared with BoardAccess, and -1
 * there means no delay has been found yet.
 */
using System.Windows.Forms;		//messagebox
using System.Diagnostics;		//stopwatch
using System.Runtime.InteropServices;	//Marshal
using System.IO;				//seek(ファイル操作用)
using System.Threading;			//Thread.Sleep

using FTD2XX_NET;

//クラス名前空間:Adc
//概要:AD1610Jの機能
namespace APB_3
{
	public static partial class BoardAccess	//BoardAccessクラスのpartial実装
	{
		public static class Adc1610
		{

			/// <summary>
			/// reg and reginit are parallel arrays: entry i of reginit is written to register
			/// reg[i], in array order, by AdcInit and AdcReInit.
			/// </summary>
			public static int[] reg=new int[13]{0x05,0x06,0x08,0x11,0x12,0x13,0x14,0x15,0x16,0x17,0x20,0x21,0x22};
			public static int[] reginit=new int[13]{0x00,0x01,0x0E,0x11,0x09,0x00,0x00,0xA5,0x5A,0x0F,0x0E,0x00,0x00};

			public static bool AdcInit()
			{
				for( int i = 0; i < 13; ++i ){
					AdcRegWrite( reg[i], reginit[i] );	//Fpga Register
				}
				
				if( !AdcIoDelayCal() ){
					return false;
				}
				return true;
			}

			//ADCの出力データを読み取れる遅延値をテストパターンで調べて設定する
			public static bool AdcIoDelayCal()
			{
				//診断開始
				adccaldly=-1;
				
				AdcRegWrite( 0x05, 0x00 );
				AdcRegWrite( 0x14, 0x07 );
				
				Fpga.FpgaWrite( Fpga.adc1610+4, 1, 0x01 );	//dlytbl reload
				Thread.Sleep(10);

				//dlytblの値を読みこむ
				int tmp = Fpga.FpgaRead( Fpga.adc1610+4, 2 );
				
				mainf.LogPrint("\n\nIoDelayCal: dlytbl=" + tmp.ToString("X4"));
				
				//評価
				int[] mindly={-1,0};	//最小遅延
				int[] maxrun={0,0};	//正解が並んで出てきた回数
				
				// flag indexes the current passing run (0 or 1). It advances when a 1 bit ends a
				// run, and a third run of passing delays aborts the scan.
				int flag=0;	//立っていない

				//遅延のサーチ
				for( int i = 0; i < 16; ++i ){
					//遅延は0～15
					if( (tmp&0x1) == 0 ){
						if( flag == 2 ){
							mainf.LogPrint("\n CAL ERROR: 遅延 OK 領域が3つ以上ある");
							AdcRegWrite( 0x14, 0x00 );
							return false;
						}
						if( maxrun[flag] == 0 ){
							mindly[flag] = i;
						}
						maxrun[flag]++;
					}
					else if(flag < 2 && maxrun[flag] != 0){
						flag++;
					}
					tmp >>= 1;
				}
				
				int run, dly;
				// The longer run wins and a tie picks the second run; dly is the run start in the
				// upper nibble plus run*8. Example: dlytbl 0xF807 has one run of 8 passing delays
				// starting at 3, so dly = (3<<4)+(8<<3) = 0x70.
				if( maxrun[0] > maxrun[1] ){
					run = maxrun[0];
					dly = (mindly[0] << 4) + (run << 3);
				}
				else{
					run = maxrun[1];
					dly = (mindly[1] << 4) + (run << 3);
				}
				mainf.LogPrint( ", dly = " + dly.ToString("X2"));
				
				//評価：遅延設定のOK領域が2以下の時
				if( run < 3 ){
					mainf.LogPrint("\n CAL ERROR: 遅延 OK の範囲が 2 以下");
					AdcRegWrite( 0x14, 0x00 );
					return false;
				}
				
				AdcIoDelaySetting( dly );

				// Each exit of this method, success or error, writes register 0x14 back to 0.
				AdcRegWrite( 0x14, 0x00 );
				return true;
			}
			
			//遅延値を保存してFPGAに設定する
			public static void AdcIoDelaySetting( int dly )
			{
				adccaldly = dly;
				AdcIoDelaySetting();
			}
			
			//保存した遅延値をFPGAに設定する
			public static void AdcIoDelaySetting()
			{
				Fpga.FpgaWrite( Fpga.adc1610+5, 1, adccaldly );
			}
			

			//レジスタ読み込み
			public static int AdcRegRead( int regadrs )
			{
				// Setting bit 7 of the address byte selects a read; the 0x01 strobe at the base
				// offset starts the transfer, and the result is read back from that same offset.
				Fpga.FpgaWrite( Fpga.adc1610+1, 1, 0x80 + regadrs );
				Fpga.FpgaWrite( Fpga.adc1610, 1, 0x01 );
				return Fpga.FpgaRead( Fpga.adc1610, 1 );
			}
			
			//レジスタ書き込み
			public static int AdcRegWrite( int regadrs, int data )
			{
				// The address goes to offset +1 and the data to +2, then 0x01 at the base offset
				// starts the transfer. -1 is returned only when the address write fails, otherwise
				// 0.
				if( Fpga.FpgaWrite( Fpga.adc1610+1, 1, regadrs ) < 0 ){
					return -1;
				}
				Fpga.FpgaWrite( Fpga.adc1610+2, 1, data );
				Fpga.FpgaWrite( Fpga.adc1610, 1, 0x01 );
				return 0;
			}

			
			//ADC再初期化
			public static int AdcReInit()
			{
				for( int i = 0; i < 13; ++i ){
					if( AdcRegWrite( reg[i], reginit[i] ) < 0 ){
						return -1;
					}
				}
				// A delay from an earlier calibration is reused. CloseConnection, or a scan that
				// failed, leaves it at -1 and forces a new scan.
				if( adccaldly < 0 ){
					if( !AdcIoDelayCal() ){
						return -1;
					}
				}
				else{
					AdcIoDelaySetting();
				}
				return 0;
			}
		}
	}
}
