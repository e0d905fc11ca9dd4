// Stand-in for FTDI's FTD2XX_NET driver, which needs the USB device: it lists one free APB-3
// board and hands what is written to it to a StandInBoard in this process.
using System;
using System.Collections.Generic;

namespace FTD2XX_NET
{
	public class FTDI
	{
		public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED }

		public class FT_PURGE
		{
			public const UInt32 FT_PURGE_RX = 1;
			public const UInt32 FT_PURGE_TX = 2;
		}

		public class FT_DEVICE_INFO_NODE
		{
			public UInt32 Flags;
			public string Type;
			public UInt32 ID;
			public UInt32 LocId;
			public string SerialNumber;
			public string Description;
		}

		// One device, shared by every instance as the driver shares the USB bus.
		private const UInt32 location = 0x11;
		private static readonly StandInBoard board = new StandInBoard();
		private static readonly Queue<byte> answer = new Queue<byte>();
		private static bool opened;
		private static bool bitbang;

		public FT_STATUS GetNumberOfDevices(ref UInt32 count)
		{
			count = 1;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] list)
		{
			// Flags: bit 1 high speed, bit 0 opened.
			list[0] = new FT_DEVICE_INFO_NODE {
				Flags = opened ? 3u : 2u, Type = "FT_DEVICE_232H", ID = 0x04036014, LocId = location,
				SerialNumber = "SI000001", Description = "APB-3 Telmevik stand-in" };
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS OpenByLocation(UInt32 locid)
		{
			if (locid != location) return FT_STATUS.FT_DEVICE_NOT_FOUND;
			opened = true;
			bitbang = false;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS Close()
		{
			opened = false;
			answer.Clear();
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS SetTimeouts(UInt32 read, UInt32 write) { return FT_STATUS.FT_OK; }
		public FT_STATUS SetBaudRate(UInt32 baudrate) { return FT_STATUS.FT_OK; }
		public FT_STATUS SetLatency(byte latency) { return FT_STATUS.FT_OK; }

		public FT_STATUS GetDriverVersion(ref UInt32 version)
		{
			version = 0x00020000;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS GetLibraryVersion(ref UInt32 version)
		{
			version = 0x00030000;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS Write(byte[] buf, int size, ref UInt32 written)
		{
			written = 0;
			if (!opened) return FT_STATUS.FT_DEVICE_NOT_OPENED;
			// In asynchronous bit-bang mode the bytes clock the FPGA's configuration in.
			if (bitbang) board.Done = true;
			else foreach (byte b in board.Transfer(buf, size)) answer.Enqueue(b);
			written = (UInt32)size;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS Read(byte[] buf, UInt32 size, ref UInt32 read)
		{
			read = 0;
			if (!opened) return FT_STATUS.FT_DEVICE_NOT_OPENED;
			while (read < size && answer.Count > 0) buf[read++] = answer.Dequeue();
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS SetBitMode(byte mask, byte mode)
		{
			bitbang = mode == 0x01;
			// CBUS bit-bang: PROGRAM (AD3) driven low clears the configuration.
			if (mode == 0x20 && (mask & 0x88) == 0x80) board.Done = false;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS GetPinStates(ref byte pins)
		{
			pins = (byte)(board.Done ? 0x04 : 0x00);
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS Purge(UInt32 mask)
		{
			if ((mask & FT_PURGE.FT_PURGE_RX) != 0) answer.Clear();
			return FT_STATUS.FT_OK;
		}
	}
}
