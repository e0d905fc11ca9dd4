/*
 * Holds the board's serial port and shared session state, and builds signature, DDS,
 * capture-memory and CIC operations on the Fpga register calls. Open has to succeed before
 * register traffic. It shows the port dialog if the port is closed, takes a mutex without waiting
 * and raises the system timer resolution to 1 ms, and Close releases both. Read polls the port
 * every millisecond and closes the connection after about 100 polls with no data, so the next Open
 * asks for a port again. Other helpers list FTDI devices and load a chosen file into filebuf.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Windows;
using System.Diagnostics;
using FTD2XX_NET;
using APB_3;

namespace Telmevik
{
    public static partial class Papilio
    {
		public const int BaudRate=115200;
		public static MainForm mainf;

		private static Mutex mutex_papilio = new Mutex();
		public static double clockfreq=100e6;
		public static double nyquistfreq=50e6;
		public static int buffsize=16384;
		public static int nFFT=4096;
		/// <summary>
		/// This is the frequency step of one phase-increment unit for a 32-bit accumulator:
		/// 100e6/2^32 is about 0.0233 Hz.
		/// </summary>
		public static double ddsdeltaf=clockfreq/Math.Pow(2,32);
		public static byte[] tmpbuf=new byte[260];
		public static byte[] filebuf=new byte[500000];
		public static int filesize=0;
		public static Stopwatch sw=new Stopwatch();
		public static SerialPort port=new SerialPort();
		public static int LastSelectedIndex=-1;
		public static int insel_dds=0;
		public static int insel_logiana=0;
		public static int insel_fc=0;
		public static int insel_fir=0;
		public static int insel_amdet=0;
		public static int insel_dac=0;

		// common functions
		// times
		[DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
		internal static extern UInt32 timeBeginPeriod(UInt32 period);
		[DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
		internal static extern UInt32 timeEndPeriod(UInt32 period);

		// Open
		public static bool Open() {
			// A negative code from TryOpen is shown in an error box and the open fails.
			int ret=TryOpen();
			if(ret<0) {
				error.ErrorMessageBox(ret);
				return false;
			}
			// A 1 ms timer period keeps the Thread.Sleep(1) polls in Read close to one
			// millisecond. Close undoes it with timeEndPeriod.
			timeBeginPeriod(1);
			return true;
		}
		public static int TryOpen() {
			try {
				if(!port.IsOpen) {
					ComOpenForm form = new ComOpenForm();
					form.ShowDialog();
					// If the dialog closes with the port still shut, the caller gets usb_connect.
					if(!port.IsOpen) return error.usb_connect;
				}
				// The zero timeout makes this fail at once, rather than block, when the mutex is
				// held elsewhere.
				if(!mutex_papilio.WaitOne(TimeSpan.Zero,false)) {
					mainf.LogPrint("\nPapilio.TryOpen: ERROR  can't get mutex");
					return error.usb_mutex;
				}
				return 0;
			}
			catch(Exception ex) {
				mainf.LogPrint("\nPapilio.TryOpen: Exception ex="+ex.ToString());
				return error.err;
			}
		}
		// Close
		public static void Close() {
			try {
				// If ReleaseMutex throws, the catch logs it and timeEndPeriod is skipped.
				mutex_papilio.ReleaseMutex();
				timeEndPeriod(1);
			}
			catch(Exception ex) {
				mainf.LogPrint("\nPapilio.Close: Exception ex="+ex.Message);
			}
		}

        public static void CloseConnection()
        {
            mainf.LogPrint("\nPapilio.CloseConnection:");
            if (port.IsOpen)
            {
                mainf.LogPrint("\nClose " + port.PortName);
                port.Close();
            }
        }

		// Papilio Read/Write
		public static int Write(Byte[] WBuf, int Wbytes) {
			try {
			    port.Write(WBuf, 0, Wbytes);
				return 0;
			}
			catch(Exception ex) {
				mainf.LogPrint("\nPapilio.Write: ex="+ex.Message+"\n");
			}
			return -1;
		}
		// Readバッファサイズ=0だった場合は受信バッファに来ている分だけ返して待たない
		public static int Read(Byte[] RBuf, int Rbytes) {
			try {
				// pollsleft resets each time data arrives, so the timeout is about 100 ms of
				// silence, not a limit on the whole transfer.
				int pollsleft=100;
				int offset=0;
				if(Rbytes==0) Rbytes=port.BytesToRead;
				while(Rbytes!=0) {
					int readbytes=port.BytesToRead;
					if(readbytes>0) {
						// Reading no more than requested leaves any later bytes in the port buffer
						// for the next call.
						if(readbytes>Rbytes) readbytes=Rbytes;
						port.Read(RBuf, offset, readbytes);
						offset+=readbytes;
						Rbytes-=readbytes;
						pollsleft=100;
					}
					else {
						if(pollsleft--==0) {
							mainf.LogPrint("\nPapilio.Read: Timeout   offset="+offset.ToString());
							// Closing the port here makes the next TryOpen show the port dialog
							// again, because it checks port.IsOpen.
							CloseConnection();
							return error.timeout;
						}
					}
					Thread.Sleep(1);
				}
				return offset;
			}
			catch(Exception ex) {
				mainf.LogPrint("\nPapilio.Read: ex="+ex.Message+"\n");
			}
			return -1;
		}
		
		// FT devices info
		public static string FtInfo() {
			FTDI myFtdiDevice = new FTDI();
			uint numDevs=0;
            string mystr = "\n";
			FTDI.FT_STATUS ftstatus = myFtdiDevice.GetNumberOfDevices(ref numDevs);
			if(ftstatus==FTDI.FT_STATUS.FT_OK && numDevs>0) {
				mystr+="\nNumber of FTDI devices: "+numDevs.ToString();
			}
			else {
				mystr+="\nPapilio.FtInfo: No FTDI device is detected";
				return mystr;
			}
			// リストを取得
	        FTDI.FT_DEVICE_INFO_NODE[] myDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
		    ftstatus = myFtdiDevice.GetDeviceList(myDeviceList);
	   		if (ftstatus == FTDI.FT_STATUS.FT_OK) {
	     		for (uint i = 0; i < numDevs; i++)
	       		{
		            mystr+="\nDevice Index = " + i.ToString();
		            mystr+="\n  Flags: " + String.Format("{0:x}",myDeviceList[i].Flags);
		            // Flag bit 1 picks the 480 Mbps label and bit 0 picks the in-use label.
		            if((myDeviceList[i].Flags & 0x02)==0x02) mystr+=" ,480Mbps";
					else  mystr+=" ,12Mbps";
					if((myDeviceList[i].Flags & 0x01)==0x01) mystr+=" ,使用中";
					else  mystr+=" ,未使用";
					mystr+="\n  Type: " + myDeviceList[i].Type.ToString();
       				mystr+="\n  ID: " + myDeviceList[i].ID.ToString();
       				mystr+="\n  Location ID: " + myDeviceList[i].LocId.ToString();
       				mystr+="\n  Serial Number: " + myDeviceList[i].SerialNumber.ToString();
       				mystr+="\n  Description: " + myDeviceList[i].Description.ToString();
		        }
			}
			return mystr;
		}

		// ファイルを開いてfilebufに保存
		public static void OpenFile(string title, string filter) {
			// filebuffクリア
			for(int i=0;i<filebuf.Length;i++) filebuf[i]=0;

		    OpenFileDialog ofd = new OpenFileDialog();
		    ofd.InitialDirectory = "";
		    ofd.Filter = filter;
		    ofd.FilterIndex = 1;
		    ofd.Title = title+" ファイルを選択してください";
		    ofd.RestoreDirectory = true;	
			// filesize stays 0 when the dialog is cancelled, and filebuf stays zeroed.
			filesize=0;
			
		    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
 	     		using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open)) {
	 	     		filesize = (int)fs.Length;
					mainf.LogPrint("\n"+ofd.FileName+"  size="+filesize.ToString());
		            fs.Read(filebuf, 0, filesize);
				}
			}
		}
		
		// Papilioボードシグネチュア読み＆表示
		public static string FpgaSignature() {
			byte[] Buf = new byte[16];
			
			// シグネチュア読み
			// [5c][00][00][10][00]   5c 読み 0000 16ﾊﾞｲﾄ
			Papilio.Fpga.FpgaRead(Fpga.signature,16,Buf);
			// The first byte alone decides whether all 16 bytes are shown as text or as 32 hex
			// digits.
			if( Buf[0]>=32 && Buf[0]<=127) {  // キャラクタ表示可能ならforegroundに文字
				return System.Text.Encoding.ASCII.GetString(Buf);
			}
			else {  // キャラクタ表示不能ならbackgroundに数値で表示
				string st="";
				for(int i=0;i<16;i++) st+=Buf[i].ToString("X2");
				return st;
			}
		}
		
		// DDS0
		public static void SetDds0Frequency(double freq) {
			// The frequency is rounded to the nearest tuning word: 1 MHz gives 1e6/100e6*2^32 =
			// 42949672.96, and adding 0.5 truncates that to 42949673.
			int i=(int)(freq/clockfreq*Math.Pow(2,32)+0.5);
			Fpga.FpgaWrite(Fpga.dds0,4,i);
		}
		public static void SetDds0Frequency(int f) {
			Fpga.FpgaWrite(Fpga.dds0,4,f);
		}
		// DDS1
		public static void SetDds1Frequency(double freq) {
			int i=(int)(freq/clockfreq*Math.Pow(2,32)+0.5);
			Fpga.FpgaWrite(Fpga.dds1,4,i);
		}
		public static void SetDds1Frequency(int f) {
			Fpga.FpgaWrite(Fpga.dds1,4,f);
		}
		// DDS2
		public static void SetDds2Frequency(double freq) { // wave sin
			SetDds2Frequency(freq,0);
		}
		public static void SetDds2Frequency(double freq, int wave) {
			// Dividing by ddsdeltaf gives the same tuning word as the formula used for DDS0 and
			// DDS1.
			int i=(int)(freq/ddsdeltaf+0.5);
			Fpga.FpgaWrite(Fpga.dds2,4,i);
			// The waveform code goes in the byte at offset 4. The one-argument overload writes 0
			// there.
			Fpga.FpgaWrite(Fpga.dds2+4,1,wave);
		}
		// DDS3
		public static void SetDds3Frequency(double freq) { // wave sin phase 0
			SetDds3Frequency(freq,0,0);
		}
		public static void SetDds3Frequency(double freq, int wave) { // wave phase 0
			SetDds3Frequency(freq,wave,0);
		}
		public static void SetDds3Frequency(double freq, int wave, double phase) {
			int f=(int)(freq/ddsdeltaf+0.5);
			Fpga.FpgaWrite(Fpga.dds3,4,f);
			Fpga.FpgaWrite(Fpga.dds3+4,1,wave);
			// The phase is in degrees, scaled so 180 gives 2^15 = 32768 and 90 gives 16384, and
			// the fraction is truncated. It is written as 2 bytes at offset 5.
			int p=(int)(phase/180*Math.Pow(2,15));
			Fpga.FpgaWrite(Fpga.dds3+5,2,p);
		}
		// DDS setting
		public static void dds_setting(int n, int setting) {
			// Any n other than 1 to 3 returns without writing. The 4-byte write starts at offset
			// 4, so for DDS3 it also covers the phase bytes.
			int adr=0;
			switch(n) {
				case 1: adr=Fpga.dds1+4; break;
				case 2:	adr=Fpga.dds2+4; break;
				case 3:	adr=Fpga.dds3+4; break;
				default: return;
			}
			Papilio.Fpga.FpgaWrite(adr, 4, setting);
		}
		
		public static void MemwriteStart() {
			Papilio.Fpga.FpgaWrite(Fpga.memcontrol,1);
		}
		public static int MemwriteStatus() {
			return Papilio.Fpga.FpgaRead(Fpga.memcontrol, 1);
		}

		public static void MemwriteSetting(int sel) {
			MemwriteSetting(sel,0,0);
		}
		public static void MemwriteSetting(int sel, int endcount, int runmode) {
			// The fields are packed into one byte as sel<<3, endcount<<1 and runmode. For example
			// sel=2, endcount=1, runmode=1 gives 16+2+1 = 19, and only the low byte is sent.
			Papilio.Fpga.FpgaWrite(Fpga.memcontrol+1, (sel<<3)+(endcount<<1)+runmode);
		}

		public static int MemoryRead(byte[] RBuf) {
			// This reads the default buffsize of 16384 bytes from the memory window.
			return MemoryRead(buffsize,RBuf);
		}
		
		public static int MemoryRead(int RBytes, byte[] RBuf) {
			return Papilio.Fpga.FpgaRead(Fpga.memory,RBytes,RBuf);
		}
		
		public static int MemoryReadready(byte[] RBuf) {
			// It polls memcontrol bit 0 every millisecond until the bit clears, then reads the
			// buffer. There is no retry limit, and only a failed status read ends the loop early,
			// with -1.
			while(true) {
				int status=Papilio.Fpga.FpgaRead(Fpga.memcontrol, 1);
				if(status<0) return -1;
				if((status&1)==0) break;
				Thread.Sleep(1);
			}
			return MemoryRead(RBuf);
		}
		
		public static void CICWrite(int WData) {
			// This writes one byte. The other overload sends WBytes bytes of WData, low byte
			// first.
			Papilio.Fpga.FpgaWrite(Fpga.cic,WData);
		}
		public static void CICWrite(int WBytes, int WData) {
			Papilio.Fpga.FpgaWrite(Fpga.cic,WBytes,WData);
		}
    }
}
