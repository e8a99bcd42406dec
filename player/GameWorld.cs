// Builds the world that the Unity player would load: the master-data server stand-in, the scenes and
// prefabs that the game's code looks up, and the first scene. Tests build theirs through it too.
using System;
using StandIns;
using UnityEngine;

namespace Player
{
	public sealed class GameWorld : IDisposable
	{
		MasterDataServer _server;
		public int Port => _server?.Port ?? 0;

		/// <summary>Fresh world: registrations, the server (or none, as if it were down), then "PreTitle".</summary>
		public static GameWorld Start(bool server, int port = 0)
		{
			Scheduler.Reset();
			PlayerPrefs.Unload();
			var world = new GameWorld();
			if (server)
			{
				world._server = MasterDataServer.Start(DataFolder(), port);
				Settings.HostMap["data.example"] = "127.0.0.1:" + world.Port;
			}
			else Settings.HostMap["data.example"] = "127.0.0.1:9";
			Register();
			Scheduler.LoadScene("PreTitle");
			return world;
		}

		/// <summary>data/ beside the repository's folders, found upwards from here or the program.</summary>
		static string DataFolder()
		{
			foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
				for (var dir = new System.IO.DirectoryInfo(start); dir != null; dir = dir.Parent)
					if (System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "data", "json", "game-master.json")))
						return System.IO.Path.Combine(dir.FullName, "data");
			throw new InvalidOperationException("data/json/game-master.json not found");
		}

		/// <summary>Saves PlayerPrefs, as the player does at quit, and stops the server.</summary>
		public void Dispose()
		{
			PlayerPrefs.Save();
			_server?.Stop();
		}

		static void Register()
		{
			Scenes.Register(DataFolder());
		}
	}
}
