using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;


namespace Talnetec.Core.Log
{
	public class SysLog : Logger
	{
		ASCIIEncoding ascii = new ASCIIEncoding();
		
		private string machine = Dns.GetHostName() + " ";
		private string SysLogReceiver = "203.0.113.10";
		
		private Facility facilitiyId = Facility.Local0;
		
		#region Nested type: Facility
		
		public enum Facility
		{
		    Kern,                       /* kernel messages */
		    User,                       /* random user-level messages */
		    Mail,                       /* mail system */
		    Daemon,                     /* system daemons */
		    Auth,                       /* security/authorization messages */
		    Syslog,                     /* messages generated internally by syslogd */
		    LPR,                        /* line printer subsystem */
		    News,                       /* netnews subsystem */
		    UUCP,                       /* UUCP subsystem */
		    Cron,                       /* clock daemon */
		    AuthPriv,
		    FTP,
		    NTP,
		    Audit,
		    Audit2,
		    CRON2,
		    Local0,                     /* reserved for local use */
		    Local1,                     /* reserved for local use */
		    Local2,                     /* reserved for local use */
		    Local3,                     /* reserved for local use */
		    Local4,                     /* reserved for local use */
		    Local5,                     /* reserved for local use */
		    Local6,                     /* reserved for local use */
		    Local7,                      /* reserved for local use */
		};
	
		#endregion
		
       	public SysLog(string name) : base(name)
       	{}
		

		public override void WriteLine (string body)
		{
			writeLine(SeverityType.Informational, DateTime.Now, body);
			
		}
			   
	    public override void WriteLine(SeverityType severity, string body) 
	    {
	    	writeLine(severity, DateTime.Now, body);
        }
        
		private void writeLine(SeverityType severity, DateTime time, string body)
		{
			UdpClient c = new UdpClient(SysLogReceiver, 514);
			
			int pri  = (int)facilitiyId * 8 + (int)severity;
			
			string format_default = "<{0}>{1} {2} {3}[{4}]: {5}";
			
			string msg;
			msg = string.Format(format_default, pri.ToString(), time.ToString("MMM dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), machine, processName, pid, body);
			
			byte[] msgb = ascii.GetBytes(msg);
			
			c.Send(msgb, msgb.Length);
			
			c.Close();
		}
	}
}
