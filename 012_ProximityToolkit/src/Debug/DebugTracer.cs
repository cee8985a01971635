using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;

namespace ProximityToolkit.Debug
{
    /// <summary>
    /// A simple debug trace utility.
    /// The DEBUG compilation symbol must be defined or all trace statements will be null calls.
    /// </summary>
    public class DebugTracer
    {
        /// <summary>
        /// Starts a tracer.
        /// </summary>
        /// <param name="name">The name of the tracer.</param>
        [Conditional("DEBUG")]
        [Description("Starts a tracer.")]
        public static void Start(string name)
        {
            // Starting a tracer that already exists empties its buffer instead of adding a second
            // entry.
            if (trace.ContainsKey(name))
            {
                trace[name] = "";
                return;
            }
            
            trace.Add(name, "");
        }

        /// <summary>
        /// Stops a tracer.
        /// </summary>
        /// <param name="name">The name of the tracer.</param>
        [Conditional("DEBUG")]
        [Description("Stops a tracer.")]
        public static void Stop(string name, bool showbuffer)
        {
            // Stopping always discards the buffer, even when it is not shown.
            if (showbuffer && trace.ContainsKey(name))
            {
                Console.WriteLine(trace[name]);
            }
            trace.Remove(name);
        }

        /// <summary>
        /// Gets whether a tracer is running.
        /// </summary>
        /// <param name="name">The name of the tracer.</param>
        /// <returns>True if the named tracer is running, false otherwise.</returns>
        [Description("Gets whether a tracer is running.")]
        public static bool IsTracing(string name)
        {
            // Not marked Conditional, so this query compiles in every build; without DEBUG, Start
            // is never called and this always returns false.
            return trace.ContainsKey(name);
        }

        /// <summary>
        /// Gets a trace buffer.
        /// </summary>
        /// <param name="name">The name of the tracer.</param>
        /// <returns>The contents of the trace buffer.</returns>
        [Description("Gets a trace buffer.")]
        public static string GetTrace(string name)
        {
            if (trace.ContainsKey(name))
            {
                return trace[name];
            }
            return "";
        }

        /// <summary>
        /// Causes a trace output.
        /// </summary>
        /// <param name="name">The name of the tracer.</param>
        /// <param name="message">The output message.</param>
        /// <param name="show">Whether or not to display the message.</param>
        [Conditional("DEBUG")]
        [Description("Causes a trace output.")]
        public static void Trace(string name, string message, bool show)
        {
            // Messages for a tracer that was never started are dropped silently.
            if (trace.ContainsKey(name))
            {
                trace[name] += message + "\n";
                if (show)
                {
                    Console.WriteLine(name.ToUpper() + ": " + message);
                }
            }
        }

        /// <summary>
        /// Shared static state with no locking; tracing from several threads at once can corrupt
        /// the dictionary.
        /// </summary>
        private static Dictionary<string, string> trace = new Dictionary<string,string>();
    }
}
