/*
 * Measures the time between successive trace calls and writes each interval to
 * System.Diagnostics.Trace. Each start call closes the open interval and logs its milliseconds,
 * the accumulated time, the message given when that interval began, and the method, file and line
 * of a stack frame. It then opens a new interval. Enabled gates everything, and
 * TraceOnlySaveChangesAndExecuteCommand selects which of the two start methods is active. All
 * state is static, so every caller in the process shares one trace.
 */
using System;
using System.Diagnostics;

namespace Fennetix.Common.Core
{
    /// <summary>
    /// Marquita para tomar tiempos en la aplicacion
    /// </summary>
    public class LoggingElapsedTime
    {
        /// <summary>
        /// Null while no interval is open, so the first start call logs nothing and only opens an
        /// interval.
        /// </summary>
        public static Stopwatch stopW = null;

        public static TimeSpan TimeAccumulated;
        public static string PreviousMessage = String.Empty;

        public static bool Enabled { get; set; } = false;
        public static bool TraceOnlySaveChangesAndExecuteCommand { get; set; } = false;

        private static void BaseStartTrace(string message)
        {
            if (stopW != null)
            {
                //Solo si ya fue activada apropiadamente
                stopW.Stop();
                TimeAccumulated = TimeAccumulated.Add(stopW.Elapsed);

                StackFrame stackframe = new StackTrace(true).GetFrame(1);

                string filename = stackframe.GetFileName();
                if (!String.IsNullOrEmpty(filename))
                {
                    // Keeps the path from its last backslash onward, which drops the directories.
                    int lastSeparator = filename.LastIndexOf("\\");
                    if (lastSeparator >= 0)
                        filename = filename.Substring(lastSeparator, filename.Length - lastSeparator);
                }

                Trace.WriteLine(String.Format("ms: {0}, accumulated s: {1}, {2}, in Method: {3}, file: {4}, lineNumber: {5}",
                                              stopW.ElapsedMilliseconds, TimeAccumulated.Seconds, PreviousMessage,
                                              stackframe.GetMethod().Name, filename, stackframe.GetFileLineNumber()));
            }
            // The message labels the interval that starts here and is printed only when the next
            // call closes it.
            stopW = Stopwatch.StartNew();
            PreviousMessage = message;
        }

        public static void StartTrace(string message = "[empty message]")
        {
            if (!Enabled) return;

            if (TraceOnlySaveChangesAndExecuteCommand) return;


            BaseStartTrace(message);
        }


        public static void StartTraceADONET(string message = "[empty message]")
        {
            if (!Enabled) return;

            if (!TraceOnlySaveChangesAndExecuteCommand) return;

            BaseStartTrace(message);
        }

        /// <summary>
        /// Closes the last interval through whichever start method is active, then discards the
        /// stopwatch that call created and resets the totals. The next start call therefore begins
        /// a fresh trace. continueTrace only suppresses the closing banner.
        /// </summary>
        public static void FinalizeTrace(bool continueTrace = false)
        {
            if (!Enabled) return;

            if (!TraceOnlySaveChangesAndExecuteCommand)
                StartTrace();
            else
                StartTraceADONET();

            stopW.Stop();
            stopW = null;

            if (!continueTrace)
            {
                Trace.WriteLine("");
                Trace.WriteLine("***Traza finalizada**");
                Trace.WriteLine("");
            }
            TimeAccumulated = new TimeSpan();
            PreviousMessage = null;
        }
    }
}
