/*
 * Exception type that, on construction, prints its message to the console between two star rules,
 * preceded by two words picked at random from fixed lists, so the output appears even if the
 * exception is later caught.
 */
using System;
using System.Net.Mail;

namespace Talnetec.Core
{
	public class Error : Exception
	{
		private string[] voorvoegsel;
		private string[] ding;
		
		public Error(string message) : base(message) {
			
			voorvoegsel = new string[] {"vieze", "vuile", "ranzige", "kanker", "tiefus", "gore"};
			ding = new string[] {"homo", "turk", "marokaan", "belg", "duitser"};
			Random rand = new Random();
			
			Console.WriteLine("**********************************************************************");
			Console.WriteLine("* " + voorvoegsel[ rand.Next( voorvoegsel.Length ) ] + " " + ding[ rand.Next( ding.Length ) ] + ": " + message);
			Console.WriteLine("**********************************************************************");
		}
		
		public void Mail() {
			MailMessage mail = new MailMessage();
		}
	}
}
