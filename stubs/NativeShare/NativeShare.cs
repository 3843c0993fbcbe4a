// Stand-in for the NativeShare plugin (the system share sheet): plain; prints the shared text.
using System;

public static class NativeShare
{
	public static void ShareText(string text, string imagePath)
	{
		Console.WriteLine("[Share] " + text);
	}
}
