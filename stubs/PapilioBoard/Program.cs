// Stand-in for the Papilio board on its serial line: socat joins a pseudo terminal to this
// program's stdin and stdout, and the frames that arrive are answered by a StandInBoard.
using System;
using System.IO;
using FTD2XX_NET;

static class Program
{
	static void Main()
	{
		Stream input = Console.OpenStandardInput();
		Stream output = Console.OpenStandardOutput();
		StandInBoard board = new StandInBoard();
		byte[] buf = new byte[0x10000];
		int n;
		while ((n = input.Read(buf, 0, buf.Length)) > 0) {
			byte[] answer = board.Transfer(buf, n);
			output.Write(answer, 0, answer.Length);
			output.Flush();
		}
	}
}
