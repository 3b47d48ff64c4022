/// <summary>
/// Program entry point that only prints a loading message and exits.
/// </summary>
public sealed class ParserModule {
	private static void Main(string[] argv) {
		System.Console.WriteLine("loading boo stuff");
	}
	
	private ParserModule() {
	}
}
