/*
 * Defines the base logger that concrete loggers extend. GetLogger creates an instance of the type
 * named in the configuration and passes the name to its constructor, and the base write methods
 * throw until a subclass overrides them. It also builds a message prefix with the logger name,
 * optional time and thread id, and the caller's method, file and line, and it offers a static
 * event raised through DoGeneralWroteEvent.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Talnetec.Core.Log
{
    public class WroteEventArgs
    {
		public string wrote;
    	public WroteEventArgs(string output) {
    		wrote = output;
    	}
    }
	
	public class Logger
	{
		public string Name;
	    
		public bool LogPid = false;
		public bool LogTime = false;
		
		public static event WroteEventHandler GeneralWroteEvent;
		public delegate void WroteEventHandler(object sender, WroteEventArgs e);
		/// <summary>
		/// Removing before adding keeps exactly one dummy handler however many loggers are built,
		/// so GeneralWroteEvent is never null when DoGeneralWroteEvent raises it.
		/// </summary>
		public Logger(string name) {
			GeneralWroteEvent -= new WroteEventHandler(dummy);
			GeneralWroteEvent += new WroteEventHandler(dummy);
			Name = name;
		}
		
		static void dummy(object sender, WroteEventArgs e) {}
		
	    protected string processName
	    {
	    	get {
	    		return
	    			Path.GetFileNameWithoutExtension(
	    				Process.GetCurrentProcess().MainModule.FileName
	    				);
	    	}
	    }
	    
	    protected int pid
	    {
	    	get {
	    		return System.Diagnostics.Process.GetCurrentProcess().Id;
	    	}
	    }
	    
		/// <summary>
		/// Values run from 0 to 7, from most to least severe, so they can be used as numbers.
		/// </summary>
		public enum SeverityType
		{
		    Emergency = 0,      /* Emergency, untill now known as LOG_PANIC */
		    Alert,              /* Alert */
		    Critical,           /* Critical */
		    Error,              /* Error, untill now known as LOG_ERR */ 
		    Warning,            /* Warning */
		    Notice,             /* Notice */
		    Informational,      /* Informational, this is what you get back most of the time */
		    Debug               /* Debug */
		};

		public static Logger GetLogger(string name)
		{
			object[] args = new object[] { name };
			// The configured type must derive from Logger and have a constructor that takes one
			// string.
			return (Logger)Activator.CreateInstance(Configuration.get().Logger, args);
		}
		
		public virtual void WriteLine(string body) 
		{ 
			throw new Error("writeline is not implemented");
		}
		public virtual void Write(string body) 
		{ 
			throw new Error("writeline is not implemented");
	   	}
		public virtual void WriteLine(string format, params object[] o) 
		{ 
			throw new Error("writeline is not implemented");
		}
	    public virtual void WriteLine(SeverityType severity, string body) 
	    { 
			throw new Error("writeline is not implemented");
        }
        
        /// <summary>
        /// Routes through the severity overload, so a subclass has to override that overload for
        /// this to work.
        /// </summary>
        public void Error(string s)
		{
			WriteLine(SeverityType.Error, s);
		}

		
		protected string prefix {
			get{
				
				string s;
				s  = "[" + Name + "]\t";
				s += LogTime ? DateTime.Now.ToString() + " " : "";
				// LogPid adds "p" followed by the managed thread id, for example p5.
				s += LogPid ? "p" + Thread.CurrentThread.ManagedThreadId + " " : "";
				
			    // Frame 2 skips this getter and the method that reads it and names that method's
			    // caller. This only holds when prefix is read directly inside the method the
			    // caller invoked.
			    StackFrame sf = new StackFrame(2, true);
			    s += sf.GetMethod().ToString() + " ";
			    s += Path.GetFileNameWithoutExtension( sf.GetFileName() ) + " ";
			    s += sf.GetFileLineNumber() + " ";
	   			return s; 
			}
		}
		
		
		
		protected void DoGeneralWroteEvent(string message)
		{
			GeneralWroteEvent(this, new WroteEventArgs(message));
		}
	}
}
