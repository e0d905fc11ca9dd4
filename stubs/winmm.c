/* Stand-in for Windows' winmm.dll, which Linux lacks: Papilio.Open and Close ask for a 1 ms timer
   period, which needs nothing here, so both calls only report success (0). */
unsigned int timeBeginPeriod(unsigned int period) { return 0; }
unsigned int timeEndPeriod(unsigned int period) { return 0; }
