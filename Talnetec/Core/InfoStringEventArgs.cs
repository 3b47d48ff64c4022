/*
 * Event data holding one info message string, which stays settable after construction.
 */
using System;

namespace Talnetec.Core
{
	public class InfoStringEventArgs : EventArgs
	{
		string info;
		public InfoStringEventArgs(String info)
		{
			Info = info;
		}

		public String Info
		{
			get { return info; }
			set { info = value; }
		}
	}
}
