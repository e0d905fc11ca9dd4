/*
 * Reads and writes FPGA registers and buffer memory over the board's serial link. Each request is
 * a command byte, then a 16-bit address and a 16-bit length, both low byte first, and a write adds
 * its data bytes after that. The int overloads pack or unpack up to four little-endian bytes and
 * hand off to the byte-array overloads. Those overloads send through Papilio.Write and collect the
 * reply with Papilio.Read. An oversized request returns -2 and an I/O failure returns -1.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace Telmevik
{
    public static partial class Papilio
    {
        public static class Fpga
        {
			public const double clockfreq=100e6;
			public const int buffsize=16384;

			public const int signature=0;
			//output
			public const int inputselect=48;
			public const int dds=256;
			public const int dds0=256;
			public const int dds1=264;
			public const int dds2=272;
			public const int dds3=280;
			public const int cic=512;
			public const int logiana=1280; 
			public const int memcontrol=1792;
			public const int fir255coef=24576;

			public const int memory=32768; // FPGA internal buffer memory
			
			
			// read ----------
			public static int FpgaRead(int fpgaadrs) {
                return FpgaRead(fpgaadrs, 1);
			}
            public static int FpgaRead(int fpgaadrs, int size) {
                if (size > 3) return -2;
				byte[] buf = new byte[4];
				int result = FpgaRead(fpgaadrs, size, buf);
				if (result < 0) return result;
				int data = 0;
				// Bytes are read back as little-endian, so for size 2 with buf {0x34,0x12} the
				// loop gives 0x12 first and then 0x1234.
				for (int i = size - 1; i >= 0; i--) {
					data <<= 8;
					data += buf[i];
				}
				return data;
			}
			// Papilio read
			public static int FpgaRead(int fpgaadrs, int size, byte[] buf) {
				if(size>memory) return -2;
				try {
					// Send address
					byte[] WBuf = new Byte[5];
					WBuf[0]=0x5c;  // ReadFPGA
					WBuf[1]=(byte)fpgaadrs;
					WBuf[2]=(byte)(fpgaadrs>>8);
					WBuf[3]=(byte)size;
					WBuf[4]=(byte)(size>>8);
					Papilio.Write(WBuf,5);
					// Read from papilio
					int RBytes=Papilio.Read(buf,size);
					// The result is the byte count on success. A short count or an error code from
					// Read comes back as -1.
					if(RBytes==size) return RBytes;
					return -1;
				}
				catch(Exception ex) {
					mainf.LogPrint("\nFpga.Read: e="+ex.Message);
				}
				return -1;
			}
			
			// write ----------
			public static int FpgaWrite(int fpgaadrs, int data) {
				return FpgaWrite(fpgaadrs, 1, data);
			}
            public static int FpgaWrite(int fpgaadrs, int size, int data) {
                if (size > 4) return -2;
                byte[] d = new byte[4];
				// All four bytes are packed low byte first, so 0x12345678 becomes 78 56 34 12.
				// Only the first size bytes are sent.
				for (int i = 0; i < 4; i++) {
					d[i] = (byte)data;
					data >>= 8;
				} 
				return FpgaWrite(fpgaadrs, size, d);
			}
			// Papilio write
			public static int FpgaWrite(int fpgaadrs, int size, byte[] buf) {
				if(size>memory) return -2;
				try {
					// send address & write data
					byte[] WBuf = new byte[memory+5]; // cmd+adr(16)+length(16)+data
					WBuf[0]=0x54;  // WriteFPGA
					WBuf[1]=(byte)fpgaadrs;
					WBuf[2]=(byte)(fpgaadrs>>8);
					WBuf[3]=(byte)size;
					WBuf[4]=(byte)(size>>8);
					Buffer.BlockCopy(buf,0,WBuf,5,size);
					// This returns Papilio.Write's status, 0 or -1, not the byte count that
					// FpgaRead returns.
					return Papilio.Write(WBuf,5+size);
				}
				catch(Exception ex) {
					mainf.LogPrint("\nFpga.Write: e="+ex.Message);
				}
				return -1;
			}
        }
    }
}
