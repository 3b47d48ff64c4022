/*
 * Exception that reports itself when constructed: each constructor logs the message chain through
 * the "error" trace source, can show it in a message box, and breaks into an attached debugger.
 * The logged text starts with the file and line of the code that created the Error, followed by
 * the messages of this exception and all inner exceptions joined by collectAll. That text is also
 * kept in FullMessage.
 */
using System;
using OpenTK;
using OpenTK.Input;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Net.Mail;

namespace Talnetec.Core
{
    public class Error : Exception
    {
        static TraceSource console = Logger.get("error");
        /// <summary>
        /// Global switch; when true, each new Error also waits on a Windows Forms message box.
        /// </summary>
        public static bool ShowMessageBox = false;
        static string[] voorvoegsel = {"vieze", "vuile", "ranzige", "kanker", "tiefus", "gore"};
        static string[] ding = {"homo", "turk", "marokaan", "belg", "duitser", "poepzak"};
        Random r = new Random();

        public String FullMessage;

        public Error(Exception inner) : base("INNER: ", inner) { printErrors(this); postErrors(this); if (Debugger.IsAttached) Debugger.Break(); }
        public Error(String message) : base(message) { printErrors(this); postErrors(this); if (Debugger.IsAttached) Debugger.Break(); }

        private void postErrors(Exception e)
        {
        }

        private void printErrors(Exception e)
        {
            StackFrame callingFrame = new StackFrame(2, true);
          
            String msg = callingFrame.GetFileName() + ":" + callingFrame.GetFileLineNumber() +": " + collectAll(this);
            FullMessage = msg;
            // The background colour only tints the trace output if a listener writes to the
            // console.
            Console.BackgroundColor = ConsoleColor.DarkRed;
            console.TraceInformation("**************** " + voorvoegsel[r.Next(voorvoegsel.Length)] + " " + ding[r.Next(ding.Length)] + " ***************************************");
            console.TraceInformation(FullMessage);
            if (ShowMessageBox) System.Windows.Forms.MessageBox.Show(FullMessage);
            console.TraceInformation("**********************************************************************");
            Console.BackgroundColor = ConsoleColor.Black;
        }

        /// <summary>
        /// Transforms the combined exceptions into a string.
        /// </summary>
        private string collectAll(Exception e)
        {
            // Messages are joined with no separator; for Error(inner) this gives "INNER: "
            // followed straight by the inner message. Recursion stops at the first exception
            // without an inner one.
            String m = e.Message;
            if (e.InnerException != null)
                m += collectAll(e.InnerException);
            return m;
        }

        public void Mail()
        {
            MailMessage mess = new MailMessage();
        }
    }
}
