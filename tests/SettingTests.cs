// Settings and sound: the volume sliders applied, saved and restored at the next start, close to the
// title; the BGM manager's fades, duck and track changes; MusicTest's keys.
using System.IO;
using Jallavik.Data;
using Jallavik.Sound;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Bgm = Jallavik.Sound.BGMManager.BgmConst;

namespace Tests
{
	public class SettingTests
	{
		static readonly Player.Commands Do = new Player.Commands(TextWriter.Null);
		static AudioSource Source(string manager) => GameObject.Find("NoDestroyRoot(Clone)/" + manager).GetComponent<AudioSource>();
		static (float, float) Sliders() => (GameObject.Find("BGMSlider").GetComponent<Slider>().value, GameObject.Find("SESlider").GetComponent<Slider>().value);
		static (float, float) Volumes() => (Source("BGMManager").volume, Source("SEManager").volume);
		static void Frames(int n) { for (int i = 0; i < n; i++) Scheduler.Step(); }

		[Fact]
		public void SlidersAppliedSavedRestoredAndCloseToTitle()
		{
			using var world = new TestWorld();
			Player.GameWorld game = world.StartGame();
			Scheduler.Run(3);
			Do.Tap("Setting");
			Scheduler.Run(2);
			Assert.Equal((1f, 1f), Sliders());   // nothing saved: full volume
			Do.Run("slide BGMSlider 0.3");
			Do.Run("slide SESlider 0.6");
			Assert.Equal((0.3f, 0.6f), Volumes());
			Assert.Equal(3000000, DataController.GetPropertyFromMasterData(typeof(OptionData), () => OptionData.BGMVolume, 0));
			Do.Tap("CloseButton");
			Assert.Equal("se_commonbtn", Source("SEManager").lastOneShot.name);
			Assert.Null(GameObject.Find("SettingRoot"));
			Scheduler.Run(2);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("TitleRoot/Canvas/Panel(Clone)/Setting"));

			game.Dispose();   // quit, then start again on the same data
			world.StartGame();
			Scheduler.Run(3);
			Assert.Equal((0.3f, 0.6f), Volumes());
			Do.Tap("Setting");
			Scheduler.Run(2);
			Assert.Equal((0.3f, 0.6f), Sliders());
		}

		[Fact]
		public void BgmFadesDuckAndSameClipKept()
		{
			using var world = new TestWorld();
			world.StartGame();
			Scheduler.Run(3);
			SoundManager sound = SoundManager.Instance;
			AudioSource bgm = Source("BGMManager");
			Assert.Equal(("bgm_title", true, true), (bgm.clip.name, bgm.isPlaying, bgm.loop));
			bgm.time = 5;
			sound.PlayBGM(Bgm.Title);
			Assert.Equal(5, bgm.time);   // the same clip goes on

			sound.SetBGMVolume(0.5f);
			sound.BGMFadeOut(Bgm.Game);
			Frames(10);
			Assert.Equal(0.28f, bgm.volume, 3);   // 0.02 a frame
			Assert.Equal("bgm_title", bgm.clip.name);
			Scheduler.Run(1);
			Assert.Equal(("bgm_game", 0.5f, 0f), (bgm.clip.name, bgm.volume, bgm.time));   // the next track at the old volume

			sound.BGMFadeIn(Bgm.Title, 0.7f);
			Assert.Equal(("bgm_title", 0.02f), (bgm.clip.name, bgm.volume));
			Frames(10);
			Assert.Equal(0.22f, bgm.volume, 3);
			Scheduler.Run(1);
			Assert.Equal(0.7f, bgm.volume);
			sound.BGMFadeIn(Bgm.Title, 0.1f);   // the current track: no fade
			sound.BGMFadeOut(Bgm.Title);
			Assert.Equal(0.7f, bgm.volume);

			sound.BGMHalfDown();
			Assert.Equal(0.28f, bgm.volume, 3);
			sound.PlayBGM(Bgm.Title);
			Assert.Equal(0.7f, bgm.volume);
			sound.BGMHalfDown();
			sound.SetBGMVolume(0.8f);   // a volume set ends the half-down
			sound.PlayBGM(Bgm.Game);
			Assert.Equal(0.8f, bgm.volume);

			sound.BGMFadeOut();   // no next track: the music stops at its volume, and may fade in again
			Scheduler.Run(1);
			Assert.Equal((false, 0.8f), (bgm.isPlaying, bgm.volume));
			sound.BGMFadeIn(Bgm.Game, 0.5f);
			Assert.True(bgm.isPlaying);
		}

		[Fact]
		public void MusicTestKeysPlaySoundsAndFades()
		{
			using var world = new TestWorld();
			world.StartGame();
			Scheduler.Run(3);
			new GameObject("MusicTest").AddComponent<MusicTest>();
			AudioSource se = Source("SEManager"), bgm = Source("BGMManager");
			foreach (var (key, clip) in new[] { ("Q", "se_commonbtn"), ("W", "se_result_failed"), ("E", "se_lvup"), ("R", "se_result_success") })
			{
				Do.Run("key " + key);
				Assert.Equal(clip, se.lastOneShot.name);
			}
			Do.Run("key U");
			Assert.Equal("bgm_game", bgm.clip.name);
			Do.Run("key Y");
			Assert.Equal("bgm_title", bgm.clip.name);
			Do.Run("key I");   // fade out to the game music
			Assert.True(bgm.volume < 1);
			Scheduler.Run(1);
			Assert.Equal(("bgm_game", 1f), (bgm.clip.name, bgm.volume));
			Do.Run("key O");   // fade in the title music to 1
			Assert.Equal("bgm_title", bgm.clip.name);
			Assert.True(bgm.volume < 0.1f);
			Scheduler.Run(1);
			Assert.Equal(1f, bgm.volume);
		}
	}
}
