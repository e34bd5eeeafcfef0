/*
 * Lazily creates one shared tracer whose output target is chosen by setting TraceMethod; a change
 * of target removes and closes the previous System.Diagnostics listener before registering the new
 * one. TraceMsg builds a line with an optional timestamp and calling-method prefix and sends it
 * through Trace only for the file and console targets. The instance starts with tracing off, so
 * TraceMethod must be set before any message is written.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using NationalInstruments.VeriStand;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Tools
{
    internal class ELNELIOTrace
    {
        public enum TraceType
        {
            // No output
            eNone,
            /// <summary>
            /// Selecting this value registers no listener, and TraceMsg builds the line but writes
            /// nothing.
            /// </summary>
            eDebug,
            // Output to a log file in c:\elnelio_dev\log.txt
            // using a System.Diagnostics.TextWriterTraceListener.
            eFileTrace,
            // Output to the stdout console 
            // stream (Console.WriteLine).
            eConsoleTraceStdOut,
            // Output to the stderr console 
            // stream (Console.Error.WriteLine)
            eConsoleTraceStdErr
        };

        public static ELNELIOTrace Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new ELNELIOTrace();
                }
                return instance;
            }
        }

        public TraceType TraceMethod
        {
            get
            {
                return this.traceMethod;
            }
            set
            {
                // Assigning the current value again does nothing, so an active listener is neither
                // closed nor recreated.
                if(value != TraceMethod)
                {
                    // Tear down the existing trace.
                    switch(traceMethod)
                    {
                        case TraceType.eFileTrace:
                        case TraceType.eConsoleTraceStdOut:
                        case TraceType.eConsoleTraceStdErr:
                            {
                                if(traceListener != null)
                                {
                                    Trace.Listeners.Remove(traceListener);
                                    traceListener.Close();
                                }
                            }
                            break;

                        default:
                            break;
                    }

                    // Setup the new tracing method.
                    switch(value)
                    {
                        case TraceType.eFileTrace:
                            traceListener = new TextWriterTraceListener(FileName);
                            Trace.Listeners.Add(traceListener);
                            break;

                        case TraceType.eConsoleTraceStdOut:
                            traceListener = new ConsoleTraceListener();
                            Trace.Listeners.Add(traceListener);
                            break;

                        case TraceType.eConsoleTraceStdErr:
                            // Passing true makes the console listener write to the standard error
                            // stream instead of standard output.
                            traceListener = new ConsoleTraceListener(true);
                            Trace.Listeners.Add(traceListener);
                            break;

                        case TraceType.eDebug:
                        default:
                            break;
                    }

                    // The field is updated only after setup, so the teardown switch above always
                    // sees the previous target.
                    traceMethod = value;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceMsg(string msg)
        {
            if(TraceMethod == TraceType.eNone)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            // With both prefixes on, a call from method Bar of class Foo with "x" yields
            // "[dd-MM-yyyy HH:mm:ss.fff] [Foo:Bar] x".
            if(AddTimestamp)
            {
                builder.Append('[');
                builder.Append(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"));
                builder.Append("] ");
            }

            if(AddCallerInfo)
            {
                builder.Append('[');
                // Frame 1 is the method that called TraceMsg; NoInlining on this method keeps
                // TraceMsg as its own frame so that index points at the real caller.
                System.Reflection.MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
                builder.Append(methodBase.DeclaringType.Name);
                builder.Append(':');
                builder.Append(methodBase.Name);
                builder.Append("] ");
            }

            builder.Append(msg);

            // Trace as needed.
            switch(traceMethod)
            {
                case TraceType.eFileTrace:
                case TraceType.eConsoleTraceStdOut:
                case TraceType.eConsoleTraceStdErr:
                    // Flushing after each line pushes it out at once, so a file or console shows
                    // it right away.
                    Trace.WriteLine(builder);
                    Trace.Flush();
                    break;

                default:
                    break;
            }
        }

        private ELNELIOTrace()
        {
            traceListener = null;
            // The field already defaults to eNone, so the setter sees no change here and adds no
            // listener.
            TraceMethod = TraceType.eNone;
            AddTimestamp = true;
            AddCallerInfo = true;
        }

        private bool AddTimestamp { get; set; }

        private bool AddCallerInfo { get; set; }

        private const string FileName = @"c:\elnelio_dev\log.txt";
        private static ELNELIOTrace instance;
        private TraceType traceMethod;
        private TraceListener traceListener;
    }
}
