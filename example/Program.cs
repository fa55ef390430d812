using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

// The start: plays the game on commands typed (or piped) one a line, until quit, the end of input, or the game quits.
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Boot();
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
			Host.Run(line);
		Host.Shutdown();
	}
}
