// The start: does the Unity player's part. It starts the master-data stand-in server, registers the
// scenes and prefabs, loads "PreTitle", then reads commands from standard input, one a line, and
// prints every Debug line.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		const string Usage = "usage: Player [--data DIR] [--port N] [--version V] [--no-server]";

		public static int Main(string[] args)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			int port = int.TryParse(Environment.GetEnvironmentVariable("GAME_MASTER_PORT"), out int p) ? p : 0;
			bool server = true;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": Settings.DataFolder = args[++i]; break;
					case "--port": port = int.Parse(args[++i]); break;
					case "--version": Settings.Version = args[++i]; break;
					case "--no-server": server = false; break;
					default: Console.Error.WriteLine(Usage); return 2;
				}
			}
			Application.logMessageReceived += (condition, stackTrace, type) =>
				Console.WriteLine((type == LogType.Log ? "" : type.ToString().ToUpperInvariant() + ": ") + condition
					+ (type == LogType.Exception ? "\n" + stackTrace : ""));
			using GameWorld world = GameWorld.Start(server, port);
			Console.WriteLine("master data: " + (server ? "http://127.0.0.1:" + world.Port + "/json/" : "no server"));
			Console.WriteLine("data folder: " + Settings.DataFolder);
			var commands = new Commands(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				commands.Run(line);
			}
			return 0;
		}
	}
}
