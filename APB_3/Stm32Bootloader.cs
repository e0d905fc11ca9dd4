/*
 * Talks to a bootloader through the FPGA's serial-port FIFO. Bytes are pushed to
 * Fpga.serialport_fifo in pieces that fit the free space, and pulled back according to the receive
 * count. Stm32_Start enables the port. Stm32_Cmd then sends a command byte with its complement and
 * waits for ACK through Stm32_WaitAck. Stm32_RxDiscard empties leftover received bytes.
 */
using System;
using System.Threading;			//Thread.Sleep

//クラス名前空間:Stm32Bootloader
//概要:FPGAのシリアルポート経由でSTM32ブートローダと通信する
namespace APB_3
{
	public static partial class BoardAccess	//BoardAccessクラスのpartial実装
	{
		public static class Stm32Bootloader
		{
			//bootloader commands
			public const int cmd_Get = 0x00;
			public const int cmd_GetVR = 0x01;
			public const int cmd_GetID = 0x02;
			public const int cmd_ReadMemory = 0x11;
			public const int cmd_Go = 0x21;
			public const int cmd_WriteMemory = 0x31;
			public const int cmd_Erase = 0x43;
			public const int cmd_ExtErase = 0x44;
			public const int cmd_WriteProtect = 0x63;
			public const int cmd_WriteUnProtect = 0x73;
			public const int cmd_ReadoutProtect = 0x82;
			public const int cmd_ReadoutUnProtect = 0x92;

			public const int ACK = 0x79;
			public const int NACK = 0x1F;

			/// <summary>
			/// Upper bound on one FIFO transfer, and the size of the temporary buffers below.
			/// </summary>
			public const int maxsize = 128;		//1回の転送サイズ上限
			/// <summary>
			/// Counts idle polls of about 1 ms each, and is reset whenever data arrives.
			/// </summary>
			public const int timeout = 1000;	//受信タイムアウト[回]

			//シリアルポート開始
			public static void Stm32_Start()
			{
				Fpga.FpgaWrite(Fpga.serialport, 1);
			}

			//シリアルポート停止
			public static void Stm32_Stop()
			{
				Fpga.FpgaWrite(Fpga.serialport, 0);
			}

			//送信 (FIFOの空きに合わせて分割)
			public static int Stm32_TxData(byte[] Wbuf, int size)
			{
				int txbytes = 0;
				int txcount = 0;
				byte[] tmp = new byte[maxsize];
				while( txbytes != size ){
					txcount = Fpga.FpgaRead(Fpga.serialport_txcount);
					// Free space is fifosize minus the current fill, capped by the bytes left and
					// by maxsize. For example, 300 bytes into an empty FIFO start with a 128-byte
					// piece. A full FIFO gives n = 0, and the loop keeps waiting with no time
					// limit.
					int n = Fpga.serialport_fifosize - txcount;
					if( n >= size - txbytes ){
						n = size - txbytes;
					}
					if( n > maxsize ){
						n = maxsize;
					}
					Buffer.BlockCopy( Wbuf, txbytes, tmp, 0, n );
					Fpga.FpgaWrite(Fpga.serialport_fifo, n, tmp);
					txbytes += n;
					Thread.Sleep(1);
				}
				return txbytes;
			}

			//送信 (上位バイトから)
			public static int Stm32_TxData(int data, int size)
			{
				byte[] Wbuf = new byte[4];
				// Most significant byte first, the same order as FtdiChip.FtWrite(int,int).
				switch( size ){
					case 1:
						Wbuf[0] = (byte)(data);
						break;
					case 2:
						Wbuf[0] = (byte)(data >> 8);
						Wbuf[1] = (byte)(data);
						break;
					case 3:
						Wbuf[0] = (byte)(data >> 16);
						Wbuf[1] = (byte)(data >> 8);
						Wbuf[2] = (byte)(data);
						break;
					default:
						Wbuf[0] = (byte)(data >> 24);
						Wbuf[1] = (byte)(data >> 16);
						Wbuf[2] = (byte)(data >> 8);
						Wbuf[3] = (byte)(data);
						break;
				}
				return Stm32_TxData( Wbuf, size );
			}

			public static int Stm32_TxData(int data)
			{
				return Stm32_TxData( data, 1 );
			}

			//受信 (タイムアウト時は受信済みバイト数の負数を返す)
			public static int Stm32_RxData(byte[] Rbuf, int size)
			{
				int time = timeout;
				int rxbytes = 0;
				int rxcount = 0;
				byte[] tmp = new byte[maxsize];
				while( rxbytes != size ){
					rxcount = Fpga.FpgaRead(Fpga.serialport_rxcount);
					if( rxcount > 0 ){
						// A count equal to the FIFO size is logged as an overflow, but reading
						// continues.
						if( rxcount == Fpga.serialport_fifosize ){
							mainf.LogPrint("\nStm32_RxData ERROR FIFO OVERFLOW size=" + size.ToString() + " rxBytes=" + rxbytes.ToString() + " rxcount=" + rxcount.ToString() + " time=" + time.ToString());
						}
						int n = rxcount >= size - rxbytes ? size - rxbytes : rxcount;
						if( n > maxsize ){
							n = maxsize;
						}
						Fpga.FpgaRead(Fpga.serialport_fifo, n, tmp);
						Buffer.BlockCopy( tmp, 0, Rbuf, rxbytes, n );
						rxbytes += n;
						time = timeout;
					}
					else{
						time--;
						if( time == 0 ){
							mainf.LogPrint("\nStm32_RxData ERROR TIMEOUT size=" + size.ToString() + " rxBytes=" + rxbytes.ToString() + " rxcount=" + rxcount.ToString() + " time=" + time.ToString());
							// On timeout, the bytes already received are returned as a negative
							// count, so receiving nothing gives 0.
							return -rxbytes;
						}
					}
					Thread.Sleep(1);
				}
				return rxbytes;
			}

			//受信 (上位バイトから数値に変換)
			public static int Stm32_RxData(int size)
			{
				// Rbuf holds 3 bytes, so size must be 1 to 3. Bytes combine big-endian (01 02
				// gives 0x0102), and a read result of 0 or less becomes error.timeout.
				byte[] Rbuf = new byte[3];
				int ret = Stm32_RxData( Rbuf, size );
				if( ret <= 0 ){
					return error.timeout;
				}
				int data = 0;
				for( int i = 0; i < size; i++ ){
					data = (data << 8) + Rbuf[i];
				}
				return data;
			}

			public static int Stm32_RxData()
			{
				return Stm32_RxData( 1 );
			}

			//受信FIFOの残りデータを捨てる
			public static int Stm32_RxDiscard()
			{
				byte[] tmp = new byte[maxsize];
				int rxcount = Fpga.FpgaRead(Fpga.serialport_rxcount);
				if( rxcount != 0 ){
					mainf.LogPrint("\nStm32_RxDiscard rxcount=" + rxcount.ToString());
				}
				int rsize = rxcount;
				// rxcount is read once, so bytes arriving during the drain stay in the FIFO.
				while( rsize != 0 ){
					int n = rsize < maxsize ? rsize : maxsize;
					Fpga.FpgaRead(Fpga.serialport_fifo, n, tmp);
					rsize -= n;
				}
				return rxcount;
			}

			//コマンド送信 (コマンド + 反転コマンド) してACKを待つ
			public static bool Stm32_Cmd(int cmd)
			{
				// Command byte followed by its complement: 0x11 becomes 0x1111 ^ 0xFF = 0x11EE,
				// sent as 11 EE.
				cmd = ((cmd << 8) + cmd) ^ 0xFF;
				Stm32_TxData( cmd, 2 );
				return Stm32_WaitAck() == 0;
			}

			public static int Stm32_WaitAck()
			{
				int rx = Stm32_RxData();
				// A negative value from Stm32_RxData is reported as a timeout; any received byte
				// other than ACK, NACK included, gives -1.
				if( rx < 0 ){
					mainf.LogPrint("\nStm32_WaitAck ERROR TIMOUT");
					return error.timeout;
				}
				if( rx != ACK ){
					mainf.LogPrint("\nStm32_WaitAck ERROR RX=" + rx.ToString("X2"));
					return -1;
				}
				return 0;
			}
		}
	}
}
