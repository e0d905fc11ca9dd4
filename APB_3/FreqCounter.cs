using System;
using System.Threading;

namespace APB_3
{
    class FreqCounter
    {
        public static int mescnt;
        public static int seqcnt;
        public static long cnt;

        //
        //  FreqCounter.Start
        //
        //  запустить измерение частоты в APB3
        //  измерение запутсается с пом FPGA-модуля freq_counter.vhd
        //
        //  PARAMETERS
        //      source - источник частоты (int)
        //      mescnt_ - кол-во измерений/прескалер
        //      seq - 0/1 - запустить измерение в однореж/последовательн режиме
        //
        public static void Start(int source, int mescnt_, int seq)
        {
            mescnt = mescnt_;
            // Mode word: source from bit 8 up, sequence flag at bit 6, mescnt in the low bits;
            // mescnt above 63 would overlap the flag.
            int mod = (source << 8) + (seq << 6) + mescnt;
            BoardAccess.Fpga.FpgaWrite(BoardAccess.Fpga.freqdet + 1, 2, mod);  // set counter mode
            BoardAccess.Fpga.FpgaWrite(BoardAccess.Fpga.freqdet, 1);       // start counter

            // in sequence mode read 1st counts
            if (seq == 1)
            {
                byte[] b = new byte[256];
                int tm = 100;
                do
                {
                    BoardAccess.Fpga.FpgaRead(BoardAccess.Fpga.freqdet, 11, b);
                    // Status value 2 in the low two bits means a sequence sample is ready, while
                    // Measure waits for 0, which marks the end of a single measurement.
                    if ((b[0] & 0x3) == 2)
                        break;
                    Thread.Sleep(100);
                }
                while (tm-- != 0);

                // catch timeout
                if (tm < 0)
                    return;

                // These saved values are the baseline that SeqMeasure subtracts from.
                seqcnt = b[1];
                cnt = 0;
                for (int i = 6; i > 2; i--)
                    cnt = (cnt << 8) + b[i];
           }
        }

        //
        //  FreqCounter.Start - overload to provide default last param
        //
        public static void Start (int source, int mescnt)
        {
            Start(source, mescnt, 0);
        }

        //
        //  FreqCounter.Start - overload to provide default 2 last params
        //
        public static void Start(int source)
        {
            Start(source, 0, 0);
        }

        //
        //  FreqCounter.Stop
        //
        //  остановить измерение частоты в APB3
        //  измерение запущено с пом FPGA-модуля freq_counter.vhd
        // 
        public static void Stop()
        {
            BoardAccess.Fpga.FpgaWrite(BoardAccess.Fpga.freqdet, 0);       // stop counter
        }

        //
        //  FreqCounter.Mescnt
        //
        //  вычислить необходимое mescnt для измерения частоты
        //  измерение запущено с пом FPGA-модуля freq_counter.vhd
        //
        public static int Mescnt(int source, double time)
        {
            // The probe measurement runs with prescaler 0, so Measure sees one input period per
            // count.
            Start(source);
            double f = Measure();
            if (f < 0)
                return (int)f;

            // 0.301 approximates log10(2), so n is about log2(time*f): the largest power of two of
            // input periods that fits in the wanted time, e.g. f=1000 Hz and time=1 s give n=9
            // (2^9=512 periods).
            int n = (int)(Math.Log10(time * f) / 0.301);
            // n is clamped to 0..23, the range this method hands back as a prescaler.
            if (n > 23) n = 23;
            if (n < 0) n = 0;

            return n;
        }

        //
        //  FreqCounter.Measure
        //
        //  измерить частоту в APB3
        //  измерение запущено с пом FPGA-модуля freq_counter.vhd
        //
        //  RETURN
        //      >=0 - frep in Hz
        //      <0 - error code
        //
        public static double Measure()
        {
            double f = -1;

            // read & wait for end of measurement
            byte[] b = new byte[256];
            int tm = 40;
            do
            {
                if (BoardAccess.Fpga.FpgaRead(BoardAccess.Fpga.freqdet, 11, b) < 0)
                    return (int)BoardAccess.eApbErr.ErrOpenPort;
                if ((b[0] & 0x3) == 0)
                    break;
                Thread.Sleep(50);
            }
            while (tm-- != 0);

            // catch timeout
            if (tm < 0)
            {
                BoardAccess.mainf.LogPrint("\nFreqCounter.Measure: timeout");
                return (int)BoardAccess.eApbErr.ErrTimeout;
            }

            // b[3:6] - stop counter
            long stop = 0;
            for (int i = 6; i > 2; i--)
                stop = (stop << 8) + b[i];
            // b[7:10] - start counter
            long start = 0;
            for (int i = 10; i > 6; i--)
                start = (start << 8) + b[i];

            long dif = stop - start;
            // The tick counter is 32 bits and may wrap between start and stop; adding 2^32
            // restores the true gap, e.g. start=0xFFFFFF00, stop=0x100 gives 0x200.
            if (dif < 0) dif += 0x100000000;   //add 2^32

            //  BoardAccess.clockfreq == clock of FPGA-module freq_counter == BusClk, in Hz
            //  Math.Pow(2, mscnt) == part between stop and start measurements
            //  dif == time between measurements
            f = BoardAccess.clockfreq / dif * Math.Pow(2, mescnt);

            BoardAccess.mainf.LogPrint("\nstop=" + stop.ToString() + "  start=" + start.ToString());
            BoardAccess.mainf.LogPrint("\nmescnt=" + mescnt.ToString() + "  diff=" + dif.ToString() + "  freq=" + f.ToString());
           
            return f;
        }

        //
        //  FreqCounter.SeqMeasure
        //
        //  сделать последовательное измерение частоты в APB3
        //  измерение запущено с пом FPGA-модуля freq_counter.vhd
        //
        //  PARAMETERS
        //      update - re-write seqcnt and cnt
        //  RETURN
        //      >=0 - frep in Hz
        //      <0 - error code
        //
        public static double SeqMeasure(bool update)
        {
            int tm = 40;
            while (true)
            {
                // read & test end of measurement
                byte[] b = new byte[32];
                if (BoardAccess.Fpga.FpgaRead(BoardAccess.Fpga.freqdet, 32, b) < 0)
                    return (int)BoardAccess.eApbErr.ErrOpenPort;
                if ((b[0] & 0x3) == 2)
                {
                    // successfull completion
                    int seq1 = b[1];
                    int seq2 = b[17];
                    long cnt1 = 0;
                    for (int i = 6; i > 2; i--)
                        cnt1 = (cnt1 << 8) + b[i];
                    long cnt2 = 0;
                    for (int i = 22; i > 18; i--)
                        cnt2 = (cnt2 << 8) + b[i];

                    // The sample is accepted only if the sequence number has advanced and both
                    // copies in the 32-byte read agree, which keeps a record that changed mid-read
                    // from being used.
                    if (seq1 != seqcnt && seq1 == seq2 && cnt1 == cnt2)
                    {
                        long dif = cnt1 - cnt;
                        if (dif < 0) dif += 0x100000000;   //add 2^32

                        // The sequence number is one byte and wraps; seqdif counts how many
                        // 2^mescnt blocks passed since the baseline.
                        int seqdif = seq1 - seqcnt;
                        if (seqdif < 0)  seqdif += 0x100;    //add 2^8


                        //  BoardAccess.clockfreq == clock of FPGA-module freq_counter == BusClk, in Hz
                        //  Math.Pow(2, mscnt) == part between stop and start measurements
                        //  dif == time between measurements
                        double f = BoardAccess.clockfreq / dif * Math.Pow(2, mescnt) * seqdif;
                        BoardAccess.mainf.LogPrint("\nfreq=" + f.ToString() + "  cnt1=" + cnt1 + "  cnt=" + cnt + "  seqcnt1=" + seq1 + "  seqcnt=" + seqcnt);
                        // Without update the baseline stays fixed, so later calls average over the
                        // whole span since Start.
                        if (update)
                        {
                            seqcnt = seq1;
                            cnt = cnt1;
                        }

                        return f;
                    }
                }

                // wait & test for timeout
                if (tm == 0)
                    return (int)BoardAccess.eApbErr.ErrTimeout;
                tm--;
                Thread.Sleep(50);
            }
        }
    }
}
