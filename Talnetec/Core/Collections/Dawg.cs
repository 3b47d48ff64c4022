namespace Talnetec.Core.Collections
{	
	/// <summary>
	/// Wrapper to a DAWG as a whole.
	/// </summary>
	public class Dawg
	{
		DawgNode root = new DawgNode("Root");
		
		public DawgNode Root{
			get{return root;}
		}

		public Dawg ()
		{
		}
	}
}
