// Stand-in for the FPGA boards, which are devices these machines lack: a 64 KiB register space
// that answers the frames of the APB-3 (behind FTDI's chip) and the Papilio (behind a serial
// port), with a memory capture, the APB-3's DataFlash, frequency counter and STM32 boot loader.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace FTD2XX_NET
{
	public class StandInBoard
	{
		public bool Done;		// FPGA configured (DONE pin)

		private readonly byte[] mem = new byte[0x10000];
		private readonly List<byte> pending = new List<byte>();

		public StandInBoard()
		{
			Encoding.ASCII.GetBytes("StandIn FPGA 1.0").CopyTo(mem, 0);	// signature at 0x0000
		}

		// Takes bytes as they arrive and returns the answers of the frames they complete:
		// 0x54 write and 0x5C read (16-bit address and length), 0x44 SPI out and 0x45 SPI answer
		// (16-bit length), all little-endian.
		public byte[] Transfer(byte[] data, int count)
		{
			for (int i = 0; i < count; i++) pending.Add(data[i]);
			List<byte> answer = new List<byte>();
			while (pending.Count > 0) {
				int cmd = pending[0];
				int head = cmd == 0x54 || cmd == 0x5C ? 5 : cmd == 0x44 || cmd == 0x45 ? 3 : 1;
				if (head == 1) { pending.RemoveAt(0); continue; }
				if (pending.Count < head) break;
				int adrs = pending[1] | pending[2] << 8;
				int len = head == 5 ? pending[3] | pending[4] << 8 : adrs;
				int body = cmd == 0x54 || cmd == 0x44 ? len : 0;
				if (pending.Count < head + body) break;
				byte[] b = pending.GetRange(head, body).ToArray();
				pending.RemoveRange(0, head + body);
				switch (cmd) {
					case 0x54: for (int i = 0; i < len; i++) Write((adrs + i) & 0xFFFF, b[i]); break;
					case 0x5C: for (int i = 0; i < len; i++) answer.Add(Read((adrs + i) & 0xFFFF)); break;
					case 0x44: spianswer = Spi(b); break;
					case 0x45: for (int i = 0; i < len; i++) answer.Add(i < spianswer.Length ? spianswer[i] : (byte)0xFF); break;
				}
			}
			return answer.ToArray();
		}

		private void Write(int adrs, byte data)
		{
			mem[adrs] = data;
			if (adrs == 0x0700 && (data & 1) != 0) Capture();
			else if (adrs == 0x0304 && (data & 1) != 0) DelayTable();
			else if (adrs == 0x0800) StartCounter(data);
			else if (adrs == 0x0F00) serialon = data != 0;
			else if (adrs >= 0x0F80 && adrs < 0x1000 && serialon) Bootloader(data);
		}

		private byte Read(int adrs)
		{
			if (adrs == 0x0800) UpdateCounter();
			if (adrs == 0x0F00) return (byte)Math.Min(rxfifo.Count, 255);
			if (adrs == 0x0F01) return 0;	// the transmit FIFO empties at once
			if (adrs >= 0x0F80 && adrs < 0x1000) return rxfifo.Count > 0 ? rxfifo.Dequeue() : (byte)0;
			return mem[adrs];
		}

		// memcontrol: a counter on the inputs, one count a sample, fills the memory at 0x8000
		// with 32-bit samples; then the capture is done.
		private void Capture()
		{
			for (int n = 0; n < 0x2000; n++) {
				BitConverter.GetBytes(n).CopyTo(mem, 0x8000 + n * 4);
			}
			mem[0x0700] &= 0xFE;
		}

		// ADC delay table: writing 1 to 0x304 tries the 16 input delays on the ADC's test pattern
		// and puts the result in 0x304-0x305, bit n set when delay n reads wrong. The ADC's window
		// is STANDIN_DLYTBL (hex, default F00F: delays 4 to 11 read right).
		private void DelayTable()
		{
			string tbl = Environment.GetEnvironmentVariable("STANDIN_DLYTBL");
			int t = tbl == null ? 0xF00F : int.Parse(tbl, NumberStyles.HexNumber);
			mem[0x0304] = (byte)t;
			mem[0x0305] = (byte)(t >> 8);
		}

		//---------------------------------------------------------------
		// Frequency counter at 0x800: a 32-bit tick counter at 100 MHz times 2^mescnt periods of
		// a test signal whose frequency is STANDIN_SIGNAL_HZ (default 1000 Hz).
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private bool counting;
		private int countmode;
		private double started, period;

		private void StartCounter(byte data)
		{
			counting = (data & 1) != 0;
			countmode = mem[0x0801];
			started = clock.Elapsed.TotalSeconds;
			string hz = Environment.GetEnvironmentVariable("STANDIN_SIGNAL_HZ");
			period = 1.0 / (hz == null ? 1000.0 : double.Parse(hz, CultureInfo.InvariantCulture));
		}

		// Status in bits 0-1 of 0x800: 1 measuring, 0 a single measurement done, 2 a sequence
		// sample ready. Single: stop count at 0x803, start count at 0x807. Sequence: a sample every
		// 2^mescnt periods, its number at 0x801 and its count at 0x803, the start count at 0x807;
		// 0x810-0x81F repeat 0x800-0x80F.
		private void UpdateCounter()
		{
			if (!counting) return;
			double now = clock.Elapsed.TotalSeconds;
			double first = Math.Ceiling(started / period) * period;	// first edge of the signal
			double span = period * Math.Pow(2, countmode & 0x3F);
			if ((countmode & 0x40) == 0) {
				mem[0x0800] = (byte)(now < first + span ? 1 : 0);
				if (mem[0x0800] == 0) {
					SetCount(0x0803, first + span);
					SetCount(0x0807, first);
				}
			}
			else {
				mem[0x0800] = (byte)(now < first + span ? 1 : 2);
				if (mem[0x0800] == 2) {
					long n = (long)((now - first) / span);
					mem[0x0801] = (byte)n;
					SetCount(0x0803, first + n * span);
					SetCount(0x0807, first);
				}
			}
			Buffer.BlockCopy(mem, 0x0800, mem, 0x0810, 16);
		}

		private void SetCount(int adrs, double time)
		{
			BitConverter.GetBytes((uint)(long)Math.Round(time * 100e6)).CopyTo(mem, adrs);
		}

		//---------------------------------------------------------------
		// Serial port at 0x0F00 with an STM32 boot loader behind it: a command byte and its
		// complement get ACK (0x79), any other pair NACK (0x1F).
		private bool serialon;
		private readonly Queue<byte> rxfifo = new Queue<byte>();
		private int command = -1;

		private void Bootloader(byte data)
		{
			if (command < 0) {
				command = data;
				return;
			}
			rxfifo.Enqueue((byte)(data == (command ^ 0xFF) ? 0x79 : 0x1F));
			command = -1;
		}

		//---------------------------------------------------------------
		// DataFlash: a 4 MiB SPI flash; every byte out gets a byte back. A program or erase keeps
		// it busy for STANDIN_DF_BUSY_MS (default 0), and while busy it answers only its status.
		private readonly byte[] flash = Erased(0x400000);
		private byte[] spianswer = new byte[0];
		private bool wel, protect;
		private double busyuntil;

		private static byte[] Erased(int size)
		{
			byte[] b = new byte[size];
			for (int i = 0; i < size; i++) b[i] = 0xFF;
			return b;
		}

		private byte[] Spi(byte[] o)
		{
			byte[] a = new byte[o.Length];
			if (o.Length == 0) return a;
			bool busy = clock.Elapsed.TotalMilliseconds < busyuntil;
			if (busy && o[0] != 0x05) return a;
			int adrs = o.Length >= 4 ? (o[1] << 16 | o[2] << 8 | o[3]) & (flash.Length - 1) : 0;
			bool writable = wel && !protect;
			int erase = 0;
			switch (o[0]) {
				case 0x06: wel = true; return a;
				case 0x05: for (int i = 1; i < a.Length; i++) a[i] = (byte)((wel ? 0x02 : 0x00) | (busy ? 0x01 : 0x00)); return a;
				case 0x01: if (wel && o.Length > 1) protect = o[1] != 0; break;
				case 0x39: if (wel) protect = false; break;
				case 0x03: for (int i = 4; i < a.Length; i++) a[i] = flash[(adrs + i - 4) & (flash.Length - 1)]; return a;
				case 0x02:
					// Programming clears bits only and wraps within the 256-byte page.
					for (int i = 4; writable && i < o.Length; i++) flash[(adrs & ~0xFF) | ((adrs + i - 4) & 0xFF)] &= o[i];
					break;
				case 0x20: erase = 0x1000; break;
				case 0x52: erase = 0x8000; break;
				case 0xD8: erase = 0x10000; break;
				case 0x60: erase = flash.Length; break;
				case 0x9F: Buffer.BlockCopy(new byte[] { 0x1F, 0x47, 0x01, 0x00 }, 0, a, 1, Math.Min(4, a.Length - 1)); return a;
			}
			for (int i = adrs & -erase; writable && erase != 0 && i < (adrs & -erase) + erase; i++) flash[i] = 0xFF;
			string ms = Environment.GetEnvironmentVariable("STANDIN_DF_BUSY_MS");
			if (writable && (o[0] == 0x02 || erase != 0) && ms != null) busyuntil = clock.Elapsed.TotalMilliseconds + int.Parse(ms);
			wel = false;
			return a;
		}
	}
}
