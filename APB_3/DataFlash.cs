/*
 * Drives the flash memory behind the FPGA. Each command is built in the shared tmpbuf as an opcode
 * plus a 3-byte big-endian address and sent with DfWriteRead; reads fetch the reply with
 * DfBufRead. Program and erase steps begin with DfBusyWait and DfSetWEL, and erases also wait for
 * completion afterwards. DfWriteConfig combines these with BoardAccess.Open, OpenConfigFile and
 * Close to copy a configuration file into flash.
 */
using System;
using System.Windows.Forms;		//messagebox
using System.Diagnostics;		//stopwatch
using System.Runtime.InteropServices;	//Marshal
using System.IO;				//seek(ファイル操作用)
using System.Threading;			//Thread.Sleep

using FTD2XX_NET;

//クラス名前空間：DataFlash
//概要：Dataflashに関する機能
namespace APB_3
{
	public static partial class BoardAccess	//BoardAccessクラスのpartial実装
	{
		public static class DataFlash
		{
			
		//Dataflash コマンド
		private const byte opWREN = 0x06;
		private const byte opReadStatus = 0x05;
		private const byte opProtect = 0x01;
		private const byte opReadData = 0x03;
		private const byte opPageProgram = 0x02;
		private const byte opUnProtectSector = 0x39;
		private const byte opBlockErase4k = 0x20;
		private const byte opBlockErase32k = 0x52;
		private const byte opBlockErase64k = 0xD8;
		private const byte opChipErase = 0x60;
		private const byte opReadMID = 0x9F;

		//FPGA 転送コマンド
		private const byte opWriteRead = 0x44;
		private const byte opBufRead = 0x45;
		
		public static void DfRead( int dfadrs, int size, byte[] buf )
		{
			mainf.LogPrint("\nDf.Read dfadrs=" + dfadrs.ToString("X6") + " size=" + size.ToString("X6"));
			// Splits the request into chunks of at most 256 bytes, the payload tmpbuf holds after
			// the 4 command bytes; size 0 reads nothing.
			int rsize = size;
			int offset = 0;
			while( rsize != 0 ){
				//size制御
				size = rsize > 256 ? 256 : rsize;
				DfRead256( dfadrs, size, buf, offset );
				rsize -= size;
				dfadrs += size;
				offset += size;
			}
		}
		
		private static void DfRead256( int dfadrs, int size, byte[] buf, int offset )
		{
			tmpbuf[0] = opReadData;
			// Fills bytes 1-3 with address bits 23-16, 15-8 and 7-0 by shifting left after each
			// byte: 0x012345 gives 01 23 45.
			for ( int i = 1; i < 4; ++i ) {
				tmpbuf[i] = (byte)(dfadrs >> 16);
				dfadrs <<= 8;
			}
			DfWriteRead( 4 + size, tmpbuf );
			// The returned bytes line up with the bytes sent, so the first 4 (opcode and address)
			// are skipped when copying out.
			DfBufRead( 4 + size, tmpbuf );
			Buffer.BlockCopy( tmpbuf, 4, buf, offset, size );
		}
		
		public static int DfWrite( int dfadrs, int size, byte[] buf )
		{
			mainf.LogPrint("\nDf.Write dfadrs=" + dfadrs.ToString("X6") + " size=" + size.ToString("X6"));
			stopwatch.Restart();	//時間測定
			
			int rsize = size;
			int offset = 0;
			while( rsize != 0 ){
				// size制御
				if( (dfadrs & 0xFF) != 0 ){
					size = 0x100 - (dfadrs & 0xFF);
					if( size > rsize ) size = rsize;
				}
				else{
					size = rsize > 256 ? 256 : rsize;
				}
				if( DfWrite256( dfadrs, size, buf, offset ) != 0 ){
					return -1;
				}
				rsize -= size;
				dfadrs += size;
				offset += size;
			}
			return 0;
		}
		
		private static int DfWrite256( int dfadrs, int size, byte[] buf, int offset )
		{
			// This method returns right after sending the page, so the previous page's program
			// completes here, before the next one starts.
			if( !DfBusyWait() ){
				return -1;
			}
			
			DfSetWEL();
			
			tmpbuf[0] = opPageProgram;
			for ( int i = 1; i < 4; ++i ) {
				tmpbuf[i] = (byte)(dfadrs >> 16);
				dfadrs <<= 8;
			}
			Buffer.BlockCopy( buf, offset, tmpbuf, 4, size );
			DfWriteRead( 4 + size, tmpbuf );
			return 0;
		}
		
		public static void DfUnProtectSector(int dfadrs)
		{
			mainf.LogPrint("\nDf.UnProtect dfadrs=" + dfadrs.ToString("X6"));
			
			DfSetWEL();
			
			tmpbuf[0] = opUnProtectSector;
			for ( int i = 1; i < 4; ++i ) {
				tmpbuf[i] = (byte)(dfadrs >> 16);
				dfadrs <<= 8;
			}
			DfWriteRead( 4, tmpbuf );
		}

		public static void DfUnProtectAll()
		{
			mainf.LogPrint("\nDf.UnProtectAll");
			
			if( !DfBusyWait() ){
				return;
			}
			DfSetWEL();
			
			byte[] cmd = new byte[2]{opProtect,0};
			DfWriteRead( 2, cmd );
		}

		public static void DfProtectAll()
		{
			mainf.LogPrint("\nDf.ProtectAll");
			
			if( !DfBusyWait() ){
				return;
			}
			DfSetWEL();
			
			byte[] cmd = new byte[2]{opProtect,0xFF};
			DfWriteRead( 2, cmd );
		}

		public static int DfBlockErase4k( int dfadrs )
		{
			mainf.LogPrint("\nDf.BlockErase4k dfadrs=" + dfadrs.ToString("X6"));
			return DfBlockErase( opBlockErase4k, dfadrs );
		}

		public static int DfBlockErase32k( int dfadrs )
		{
			mainf.LogPrint("\nDf.BlockErase32k dfadrs=" + dfadrs.ToString("X6"));
			return DfBlockErase( opBlockErase32k, dfadrs );
		}

		public static int DfBlockErase64k( int dfadrs )
		{
			mainf.LogPrint("\nDf.BlockErase64k dfadrs=" + dfadrs.ToString("X6"));
			return DfBlockErase( opBlockErase64k, dfadrs );
		}

		private static int DfBlockErase( byte op, int dfadrs )
		{
			//unProtect全部
			DfUnProtectAll();

			// A busy timeout before the erase returns -1 without sending it. After sending, up to
			// about 1000 polls of 1 ms allow the erase to finish.
			if( !DfBusyWait() ){
				return -1;
			}
			
			DfSetWEL();
			
			tmpbuf[0] = op;
			for ( int i = 1; i < 4; ++i ) {
				tmpbuf[i] = (byte)(dfadrs >> 16);
				dfadrs <<= 8;
			}
			DfWriteRead( 4, tmpbuf );
			
			if( !DfBusyWait(1000) ){
				return -1;
			}
			
			return 0;
		}
		
		public static int DfChipErase()
		{
			mainf.LogPrint("\nDf.ChipErase");
			
			//unProtect全部
			DfUnProtectAll();

			if( !DfBusyWait() ){
				return -1;
			}
			
			DfSetWEL();
			
			tmpbuf[0] = opChipErase;
			DfWriteRead( 1, tmpbuf );
			
			// Chip erase gets about 10 seconds of 1 ms polls before failing.
			if( !DfBusyWait(10000) ){
				return -1;
			}
			return 0;
		}
		
		public static string DfReadID()
		{
			mainf.LogPrint("\nDf.ReadID");

			tmpbuf[0] = opReadMID;
			DfWriteRead( 5, tmpbuf );
			DfBufRead( 5, tmpbuf );
			string str="";
			// Bytes 1-4, returned after the opcode, form the ID as 8 hex digits. A first ID byte
			// of 0x1F appends a label, and any other value appends " ???".
			for ( int i = 1; i < 5; ++i ) {
				str += tmpbuf[i].ToString("X2");
			}
			str += tmpbuf[1] == 0x1F ? " (ATMEL)" : " ???";
			return str;
		}
		
		//WEL = Write Enable Latch
		private static void DfSetWEL()
		{
			tmpbuf[0] = opWREN;
			DfWriteRead( 1, tmpbuf );
		}
		
		//Busy状態かどうかチェック
		private static bool DfBusyWait()
		{
			return DfBusyWait( 100 );
		}
		
		private static bool DfBusyWait( int timeout )
		{
			int timeout0 = timeout;
			// Polls status bit 0 with 1 ms sleeps. The counter is tested after each sleep, so a
			// timeout of 100 allows 101 sleeps before giving up.
			while( DfIsBusy() ){
				Thread.Sleep(1);
				if( timeout-- == 0 ){
					mainf.LogPrint("\nBusyWait: ERROR Timeout=" + timeout0.ToString() + "ms");
					return false;
				}
			}
			return true;
		}
		
		private static bool DfIsBusy()
		{
			byte status = DfReadStatus();
			return (status & 0x01) == 0x01;
		}
		
		private static byte DfReadStatus()
		{
			tmpbuf[0] = opReadStatus;
			// Two-byte exchange: the status arrives in the byte clocked with the dummy sent after
			// the opcode.
			DfWriteRead( 2, tmpbuf );
			DfBufRead( 2, tmpbuf );
			return tmpbuf[1];
		}
		
		//実行
		private static int DfWriteRead( int size, byte[] buf )
		{
			// Frame is opWriteRead, a 16-bit little-endian length, then the payload. The returned
			// FtWrite count includes the 3 header bytes.
			byte[] Wbuf = new byte[ 3 + size ];
			Wbuf[0] = opWriteRead;
			Wbuf[1] = (byte)size;
			Wbuf[2] = (byte)(size >> 8);
			Buffer.BlockCopy( buf, 0, Wbuf, 3, size );
			return FtdiChip.FtWrite( Wbuf, 3 + size );
		}
		
		private static int DfBufRead( int size, byte[] buf )
		{
			// Requests size bytes, which callers use as the reply to the preceding DfWriteRead;
			// returns how many actually arrived.
			byte[] Wbuf = new byte[]{ opBufRead, (byte)size, (byte)(size >> 8)};
			
			FtdiChip.FtWrite( Wbuf, 3 );
			
			return FtdiChip.FtRead( buf, size );
		}

		//configファイルを読み込んでDataflashに書き込む
		public static bool DfWriteConfig()
		{
			mainf.LogPrint("\n\nApb3.DfWriteConfig:");

			// After a successful Open, every path ends with Close; a failed Open returns false
			// directly.
			if( Open() ){
			//configファイルを読み込む
			OpenConfigFile();
			
			if( filesize!=0 ){
			int i;
			// Finds the first 0xFF in the first 256 bytes. Writing starts at that byte, so
			// anything before it is left out, and a file without one is rejected. Example: first
			// 0xFF at 0x60 means file bytes from 0x60 go to flash address 0.
			for (i=0; i<256; i++){
				if ( filebuf[i]==0xFF ){
					break;
				}
			}
			if (i==256) {
				mainf.LogPrint("ERROR   Invalid config file");
				Close();
				return false;
			}

			int size1, rsize, dfadrs;
			//basicパラメータを設定
			rsize= filesize - i;
			dfadrs=0;
			byte[] buf = new byte[buffsize];

			//WriteOperation
			if( DfChipErase() != 0 ){
				Close();
				return false;
			}
			DfUnProtectAll();
			while(rsize!= 0){
				// Takes up to buffsize bytes per pass; DfWrite then splits each pass into
				// page-sized programs.
				size1 = rsize>=buffsize ? buffsize : rsize ;
				Buffer.BlockCopy( filebuf, i, buf, 0, size1 );

				if( DfWrite( dfadrs, size1, buf ) != 0 ){
					Close();
					return false;
				}
				rsize-=size1;
				i+=size1;
				dfadrs+=size1;
				
			}
			mainf.LogPrint("\nDone");
			DfProtectAll();
			}
			else{
				mainf.LogPrint("ERROR  OpenFile failed");
				Close();
				return false;
			}
			Close();
			return true;
			}
			else return false;
			
		}
		}//DataFlash
	}
}
