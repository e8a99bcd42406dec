// Each test's own world: a fresh data folder, PlayerPrefs read anew, the engine reset. On Dispose the
// test fails on a logged exception it did not declare with ExpectException, or on a declared one that
// never came.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public sealed class TestWorld : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		public readonly List<(LogType Type, string Text)> Log = new();
		readonly List<string> _expected = new();
		Player.GameWorld _game;

		public TestWorld()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;   // as the player sets it
			Directory.CreateDirectory(Folder);
			Settings.DataFolder = Folder;
			PlayerPrefs.Unload();
			Scheduler.Reset();
			Application.logMessageReceived += OnLog;
		}

		void OnLog(string condition, string stackTrace, LogType type) =>
			Log.Add((type, type == LogType.Exception ? condition + "\n" + stackTrace : condition));

		public void ExpectException(string fragment) => _expected.Add(fragment);

		/// <summary>The whole game as the player starts it (server, registrations, "PreTitle"); ended with this world.</summary>
		public Player.GameWorld StartGame() => _game = Player.GameWorld.Start(server: true);

		/// <summary>Saves and forgets PlayerPrefs, so the next read comes from the file, as after a restart.</summary>
		public static void Restart() { PlayerPrefs.Save(); PlayerPrefs.Unload(); }

		public void Dispose()
		{
			_game?.Dispose();
			Application.logMessageReceived -= OnLog;
			Scheduler.Reset();
			PlayerPrefs.Unload();
			try { Directory.Delete(Folder, true); } catch (IOException) { }
			var exceptions = Log.Where(l => l.Type == LogType.Exception).Select(l => l.Text).ToList();
			var unexpected = exceptions.Where(e => !_expected.Any(e.Contains)).ToList();
			var missing = _expected.Where(f => !exceptions.Any(e => e.Contains(f))).ToList();
			Assert.True(unexpected.Count == 0, "unexpected exception logged:\n" + string.Join("\n", unexpected));
			Assert.True(missing.Count == 0, "expected exception not logged: " + string.Join(", ", missing));
		}
	}
}
