/*
 * The start: registers the scenes, loads the first (splash, or the one named on the command line),
 * then runs frames of 1/60 s as the typed commands on standard input ask, one a line.
 */
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Host.Load(args.Length > 0 ? args[0] : "splash");
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Commands.Execute(line))
				return;
		Commands.Execute("quit");
	}
}
