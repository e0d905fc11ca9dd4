/*
 * Wraps the FTDI library object that carries all traffic to the board. FtOpen finds and opens the
 * board once and records that in isft232hopen. FtWrite and FtRead move raw bytes and report how
 * many went through, and the bit-mode helpers switch the pins for FpgaConfig. ftStatus is a shared
 * field overwritten by each call that stores it, so it reflects only the latest of those calls.
 */
using System;
using System.Windows.Forms;				//messagebox
using System.Diagnostics;				//stopwatch
using FTD2XX_NET;						//FT232H library

//クラス名前空間:FtdiChip
//概要:FT232H operation
namespace APB_3
{
    	public static partial class BoardAccess	//BoardAccessクラスのpartial実装
	{
		public static class FtdiChip
		{
			//APB-3 FTDI commands
			public const byte FtReadCmd = 0x5C;
			/// <summary>
			/// These command bytes open every FpgaRead and FpgaWrite frame.
			/// </summary>
			public const byte FtWriteCmd = 0x54;

			// FTDI class instance
			private static FTDI ftdi = new FTDI();

			//Status
			private static UInt32 ftdiDeviceCount = 0;
			private static FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

			//Driver version
			private static UInt32 DriverVersion = 0;
			private static UInt32 LibraryVersion = 0;

		        //FTDI function
		        public static bool FtOpen()
		        {
				// While the flag is set, further calls return true without touching the device;
				// FtClose is the only place that clears it.
				if( !isft232hopen ) {
					//get number of devices
					ftStatus = ftdi.GetNumberOfDevices( ref ftdiDeviceCount );
					if( ftStatus != FTDI.FT_STATUS.FT_OK || ftdiDeviceCount==0){
						mainf.LogPrint("\nApb3.Ft232h.FtOpen: ERROR  status=" + ftStatus.ToString()+ ",  FTDI_device_count=" + ftdiDeviceCount.ToString());
						return false;
					}
					//specify the queried number of connected devices
					FTDI.FT_DEVICE_INFO_NODE[] Devicelist = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

					//Get list of connected devices
					ftStatus = ftdi.GetDeviceList( Devicelist );

					for( uint i = 0; i < ftdiDeviceCount; i++ ){
						// Flags bit 0 set means the device is already open elsewhere, so it is
						// passed over.
						if( (Devicelist[i].Flags & 1) == 0 ){	//未使用
							string str = Devicelist[i].Description.ToString();
							// The description must start with "APB-3" and contain "Telmevik" later
							// in the string to be chosen.
							if( str.IndexOf("APB-3")==0 && str.IndexOf("Telmevik")>0 ){
								ftStatus = ftdi.OpenByLocation( Devicelist[i].LocId );
								if( ftStatus != FTDI.FT_STATUS.FT_OK ){
									mainf.LogPrint("\nApb3.Ft232h.FtOpen: ERROR  Failed to open device (" + ftStatus.ToString() + ")");
									return false;
								}
								// Reads and writes time out after 1000 ms, so FtRead and FtWrite
								// return short counts instead of blocking. The 2 ms latency
								// setting shortens the wait for small replies.
								ftdi.SetTimeouts( 1000, 1000 );
								ftdi.SetBaudRate( 3000000 );
								ftdi.SetLatency( 2 );
								isft232hopen = true;
								ftdi.GetDriverVersion( ref DriverVersion );
								ftdi.GetLibraryVersion( ref LibraryVersion );
								mainf.LogPrint( "\nApb3.Ft232h.FtOpen: DeviceIndex=" + i.ToString() + "  LocationID=" + Devicelist[i].LocId + "  Description="+str
											   +"\nDriverVersion=" + DriverVersion.ToString("X8") + "  LibraryVersion=" + LibraryVersion.ToString("X8") );
								return true;
							}
						}
					}
					mainf.LogPrint("\nApb3.Ft232h.FtOpen: ERROR  No APB-3 board is found");
					return false;
				}
				else {
					return true;
				}
		        }

			public static void FtClose()
			{
				//close
				ftdi.Close();
				isft232hopen = false;
				mainf.LogPrint("\nApb3.Ft232h.FtClose: Connection closed");

			}

			//デバッグ用
			public static string FtInfo()
			{
				string str = "\n";

				ftStatus = ftdi.GetNumberOfDevices( ref ftdiDeviceCount );
				if (ftStatus == FTDI.FT_STATUS.FT_OK && ftdiDeviceCount!=0) {
					// APB-3が検出されたなら
					str = str + "\nNumber of FTDI devices: " + ftdiDeviceCount.ToString();
				}
				else{
					str += "\nApb3.Ft232h.FtInfo: No FTDI device is detected";
					return str;
				}
				
				FTDI.FT_DEVICE_INFO_NODE[] Devicelist = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];		//specify the queried number of connected devices
				ftStatus = ftdi.GetDeviceList( Devicelist );	//Get list of connected devices
				
				if (ftStatus == FTDI.FT_STATUS.FT_OK) {
					for( uint i = 0; i<ftdiDeviceCount; i++ )
					{
						//Getting FTDI device information
						str = str + "\nDevice Index = " + i.ToString();
						
						//device type
						str = str + "\n  Flags: " + string.Format("{0:x}", Devicelist[i].Flags);
						// Bit 1 marks a high-speed connection and bit 0 an open device, the same
						// bit FtOpen tests.
						if((Devicelist[i].Flags & 0x2) == 0){
							str += " ,12Mbps";
						}else{
							str += " ,480Mbps";
						}
						if((Devicelist[i].Flags & 0x1) == 0){
							str += " ,未使用";
						}else{
							str += " ,使用中";
						}
						
						str = str + "\n  Type: " + Devicelist[i].Type.ToString();
						str = str + "\n  ID: " + Devicelist[i].ID.ToString();
						str = str + "\n  Location ID: " + Devicelist[i].LocId.ToString();
						str = str + "\n  Serial Number: " + Devicelist[i].SerialNumber.ToString();
						str = str + "\n  Description: " + Devicelist[i].Description.ToString();
					}
				}
				return str;
			}

			//write without protocol
			public static int FtWrite(byte[] Wbuf, int size)
			{
				uint numBytesWritten = 0;
				//
				ftStatus = ftdi.Write( Wbuf, size, ref numBytesWritten );

				// A failure is only logged; the byte count is still returned, and callers compare
				// it with what they asked for.
				if( ftStatus != FTDI.FT_STATUS.FT_OK || numBytesWritten!=size ){
					mainf.LogPrint("\nApb3.Ft232h.FtWrite: ERROR  ftStatus=" + ftStatus.ToString() + "  BytesWritten=" + numBytesWritten.ToString() + " (" + size.ToString() + ")");
				}
				return (int)numBytesWritten;
			}
			
			// write with write protocol
			public static int FtWrite(int data, int size)
			{
				byte[] Wbuf = new byte[4];
				// Bytes go out most significant first, unlike Fpga.FpgaWrite: 0x1234 with size 2
				// sends 12 34. Any size other than 1 to 3 fills all four bytes.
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
				return FtWrite( Wbuf, size);
			}

			public static int FtWrite(int data)
			{
				return FtWrite( data, 1);
			}


			
			//read without protocol
			public static int FtRead(byte[] Rbuf, int size)
			{
				uint numBytesRead = 0;

				// Returns after size bytes or at the 1000 ms read timeout, whichever comes first.
				// A short count is logged and returned as is.
				ftStatus = ftdi.Read( Rbuf, (UInt32)size, ref numBytesRead );
				
				if(ftStatus != FTDI.FT_STATUS.FT_OK || numBytesRead!=size){
					mainf.LogPrint("\nApb3.Ft232h.FtRead: ERROR  ftStatus=" + ftStatus.ToString() + "  BytesRead=" + numBytesRead.ToString() + " (" + size.ToString() + ")");
				}
				return ((int)numBytesRead);

			}

			//bitbang 1:out 0:in
			//Async mode
			public static void FtAsyncBitBang(byte mask)
			{
				// mask bits set to 1 make those pins outputs. In the helpers here, mode 0x01 is
				// asynchronous bit-bang, 0x04 synchronous, 0x20 CBUS, and 0x00 resets to the
				// normal mode.
				ftStatus = ftdi.SetBitMode(mask, 0x01);
			}

			//Sync mode
			public static void FtSyncBitBang(byte mask)
			{
				ftdi.SetBitMode(mask, 0x04);
			}

			//CBUS mode
			public static void FtCbusBitBang(byte mask)
			{
				ftdi.SetBitMode(mask, 0x20);
			}

			//BitMOdeReset
			public static void FtBitModeReset()
			{
				ftdi.SetBitMode(0xFF, 0x00);
			}

			//bitBang Read
			public static byte FtGetBit()
			{
				byte data=0;
				// Returns the current pin levels; FpgaConfig tests bit 0x04 of this value.
				ftdi.GetPinStates(ref data);
				return data;
			}

			//Purge
			public static void FtPurge()
			{
				// Drops anything still queued in both directions, so a later exchange does not
				// pick up stale bytes.
				ftdi.Purge( FTDI.FT_PURGE.FT_PURGE_RX+FTDI.FT_PURGE.FT_PURGE_TX );
			}

			//SetBaudrate
			public static void FtSetBaudRate(int baudrate)
			{
				ftdi.SetBaudRate( (UInt32)baudrate );
			}



		}
	}
}
