/*
 * Hands out named TraceSources that all write to two shared listeners. One prints colored,
 * timestamped lines with the thread id to the console. The other counts writes and raises an event
 * with the running count, which drives progress displays. Sources are cached per key, so repeated
 * requests share one instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Talnetec.Core
{
    public static class Logger
    {
        public static ColorConsoleTraceListener cctl = new ColorConsoleTraceListener();
        public static ProgressTraceListener ptl = new ProgressTraceListener();
        private static Dictionary<string, TraceSource> values = new Dictionary<string, TraceSource>();

        /// <summary>
        /// Creates the source for a key on first request under the lock, with all levels enabled,
        /// and returns the cached one afterwards.
        /// </summary>
        public static TraceSource @get(String key)
        {
            var c = new TraceSource(key, SourceLevels.All);
            c.Listeners.Add(Trace.Listeners[0]);
            lock (values)
            {
                if (!values.ContainsKey(key))
                {
                    TraceSource ts = new TraceSource(key, SourceLevels.All);
					ts.Listeners.Add(cctl);
                    ts.Listeners.Add(ptl);
                    values[key] = ts;
                }
                return values[key];
            }
        }
        public class ColorConsoleTraceListener : ConsoleTraceListener
        {
            private readonly Dictionary<TraceEventType, ConsoleColor> eventColor = new Dictionary<TraceEventType, ConsoleColor>();

            public ColorConsoleTraceListener()
            {
                eventColor.Add(TraceEventType.Verbose, ConsoleColor.DarkGray);
                eventColor.Add(TraceEventType.Information, ConsoleColor.Gray);
                eventColor.Add(TraceEventType.Warning, ConsoleColor.DarkYellow);
                eventColor.Add(TraceEventType.Error, ConsoleColor.Yellow);
                eventColor.Add(TraceEventType.Critical, ConsoleColor.Red);
                eventColor.Add(TraceEventType.Start, ConsoleColor.DarkCyan);
                eventColor.Add(TraceEventType.Stop, ConsoleColor.DarkCyan);
            }

            /// <summary>
            /// Routes a plain message through the format overload with "{0}", so braces inside the
            /// message are not read as placeholders.
            /// </summary>
            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id,string message)
            {
                TraceEvent(eventCache, source, eventType, id, "{0}", message);
            }

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
            {
                // Critical and Error have the lowest TraceEventType values, so only those two
                // beep.
                if (eventType <= TraceEventType.Error)
                {
                    Console.Beep();
                }
                // The current console color is saved and restored after writing, so the event's
                // color does not leak into later output.
                ConsoleColor defaultColor = Console.ForegroundColor;
                Console.ForegroundColor = getEventColor(eventType, defaultColor);
                string mtid = String.Format("mtid: {0} ", Thread.CurrentThread.ManagedThreadId);
                // The timestamp is folded into the source name and the managed thread id into the
                // format, so each line shows when and on which thread it was logged.
                base.TraceEvent(eventCache, DateTime.Now + " - " + source, eventType, id, mtid + format, args);
                Console.ForegroundColor = defaultColor;
            }

            /// <summary>
            /// Event types without an entry, such as Resume or Transfer, keep the current console
            /// color.
            /// </summary>
            private ConsoleColor getEventColor(TraceEventType eventType, ConsoleColor defaultColor)
            {
                if (!eventColor.ContainsKey(eventType))
                {
                    return defaultColor;
                }
                return eventColor[eventType];
            }
        }
        /// <summary>
        /// Counts each Write and WriteLine call; one trace event may produce several such calls, so
        /// the count can grow faster than the number of events.
        /// </summary>
        public class ProgressTraceListener : TraceListener
        {
            int nrEvents = 0;

            public event EventHandler<ProgressEventArgs> OnIncreased;

            public int NrEvents
            {
                get { return nrEvents; }
            }

            public override void Write(string message)
            {
                lock (this)
                {
                    nrEvents++;

                }
                raiseOnIncreased();
            }

            public override void WriteLine(string message)
            {
                lock (this)
                {
                    nrEvents++;

                }
                raiseOnIncreased();
            }

            private void raiseOnIncreased()
            {
                if (OnIncreased != null)
                {
                    OnIncreased(this, new ProgressEventArgs(nrEvents));
                }
            }

            public class ProgressEventArgs : EventArgs
            {
                private int value;

                public int Value
                {
                    get { return value; }
                }

                public ProgressEventArgs(int value)
                {
                    this.value = value;
                }
            }
        }
    }
}
