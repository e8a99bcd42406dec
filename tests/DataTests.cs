// The data rules every job rests on: local values (encrypted or plain) in PlayerPrefs, the crypt and
// convert utilities, master data read back by level, score and id, and the local counts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Jallavik.Data;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DataTests
	{
		/// <summary>
		/// The properties are never set or read directly. Only the type and property names matter,
		/// and they form keys such as "Sample$Name".
		/// </summary>
		static class Sample { public static int Count { get; set; } public static float Speed { get; set; } public static bool On { get; set; } public static string Name { get; set; } }

		/// <summary>
		/// All values are saved in string form, either all encrypted or all plain.
		/// </summary>
		static void Save(bool encrypt, string count, string speed, string on, string name)
		{
			DataController.SavePropertyLocalData(typeof(Sample), () => Sample.Count, count, isEncrypt: encrypt);
			DataController.SavePropertyLocalData(typeof(Sample), () => Sample.Speed, speed, isEncrypt: encrypt);
			DataController.SavePropertyLocalData(typeof(Sample), () => Sample.On, on, isEncrypt: encrypt);
			DataController.SavePropertyLocalData(typeof(Sample), () => Sample.Name, name, isEncrypt: encrypt);
		}

		/// <summary>
		/// Each default comes back while nothing has been saved, so a round trip must change every
		/// value away from its default.
		/// </summary>
		static (int, float, bool, string) Read() => (
			DataController.GetPropertyFromMasterData(typeof(Sample), () => Sample.Count, -1),
			DataController.GetPropertyFromMasterData(typeof(Sample), () => Sample.Speed, -1f),
			DataController.GetPropertyFromMasterData(typeof(Sample), () => Sample.On, true),
			DataController.GetPropertyFromMasterData(typeof(Sample), () => Sample.Name, "none"));

		/// <summary>
		/// Reads the value under the encrypted form of the key and decrypts it. A missing entry
		/// reads as an empty string.
		/// </summary>
		static string Stored(string key) => ModelUtility.DecryptValue(PlayerPrefs.GetString(ModelUtility.EncryptKey(key)));

		[Theory, InlineData(true), InlineData(false)]
		public void LocalValuesRoundTrip(bool encrypt)
		{
			using var world = new TestWorld();
			Assert.Equal((-1, -1f, true, "none"), Read());
			// Saving first the opposite way and then this way checks that a save removes the copy
			// stored the other way.
			Save(!encrypt, "0", "0", "False", "old");   // saved the other way first: the latest save wins
			Save(encrypt, "42", "2.5", "False", "塩, ラーメン");
			// The restart makes the reads come from PlayerPrefs rather than anything kept in
			// memory.
			TestWorld.Restart();
			Assert.Equal((42, 2.5f, false, "塩, ラーメン"), Read());
			// Only one form of the key holds the value, so the plain and encrypted lookups are
			// each other's opposite.
			Assert.Equal(encrypt ? "" : "塩, ラーメン", PlayerPrefs.GetString("Sample$Name"));
			Assert.Equal(encrypt ? "塩, ラーメン" : "", Stored("Sample$Name"));
		}

		[Fact]
		public void GameDataCountersPlainReviewFlagEncrypted()
		{
			using var world = new TestWorld();
			var counters = new (string Name, Action<int> Set, Func<int> Get)[] {
				("GameStartCount", GameData.SetGameStartCount, GameData.GetGameStartCount),
				("GameClearCount", GameData.SetGameClearCount, GameData.GetGameClearCount),
				("GameOverCount", GameData.SetGameOverCount, GameData.GetGameOverCount),
				("LastShowPopupTargetCount", GameData.SetLastShowPopupTargetCount, GameData.GetLastShowPopupTargetCount) };
			foreach (var c in counters)
			{
				Assert.Equal(0, c.Get());
				c.Set(3);
				TestWorld.Restart();
				Assert.Equal(3, c.Get());
				// The counters are stored plain, as decimal strings under "GameData$" followed by
				// the name.
				Assert.Equal("3", PlayerPrefs.GetString("GameData$" + c.Name));
			}
			// With nothing stored, the first read gives true and writes "TRUE" under the encrypted
			// key only.
			Assert.True(GameData.GetIsReviewPopupShow());   // the first read saves TRUE
			Assert.Equal("TRUE", Stored("GameData$IsReviewPopupShow"));
			Assert.False(PlayerPrefs.HasKey("GameData$IsReviewPopupShow"));
			GameData.SetIsReviewPopupShow(false);
			TestWorld.Restart();
			Assert.False(GameData.GetIsReviewPopupShow());
		}

		[Fact]
		public void CryptUtilityAesAndDigests()
		{
			byte[] data = Encoding.UTF8.GetBytes("1,2015/01/02 イケ麺");
			string a = CryptUtility.Encrypt(data), b = CryptUtility.Encrypt(data);
			// Two encryptions of the same bytes differ because each one uses a new IV.
			Assert.NotEqual(a, b);   // a fresh IV each time
			Assert.Equal(data, CryptUtility.Decrypt(a));
			// Decrypt accepts either the base64 string or its raw bytes.
			Assert.Equal(data, CryptUtility.Decrypt(Convert.FromBase64String(b)));
			Assert.Empty(CryptUtility.Decrypt(""));   // nothing stored reads as nothing
			// the stored form: base64(IV + AES-128-CBC/PKCS7 under the key's bytes reversed)
			byte[] raw = Convert.FromBase64String(ModelUtility.EncryptValue("1,2015/01/02 イケ麺"));
			using var aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes("YOUR_ENCRYPT_KEY").Reverse().ToArray();
			Assert.Equal(data, aes.DecryptCbc(raw[16..], raw[..16]));
			// Both digests come out as lowercase hex strings.
			Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", CryptUtility.GetSha1Hash("abc"));
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CryptUtility.GetMD5(Encoding.UTF8.GetBytes("abc")));
			byte[] bytes = { 1, 2, 3 };
			Assert.Equal(new byte[] { 3, 2, 1 }, CryptUtility.ReverseBytes(bytes));
			// ReverseBytes returns a new array and leaves its argument as it was.
			Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
		}

		[Fact]
		public void ConvertUtilityConversions()
		{
			Assert.Equal("000aff", ConvertUtility.ConvertHexToString(new byte[] { 0x00, 0x0a, 0xff }));
			Assert.Equal(new byte[] { 0x00, 0x0a, 0xff }, ConvertUtility.ConvertStringToHex("000aff"));
			// An odd-length hex string drops its last digit, so "abc" gives only 0xab.
			Assert.Equal(new byte[] { 0xab }, ConvertUtility.ConvertStringToHex("abc"));
			// Ints and floats convert through BitConverter, which uses the machine's byte order,
			// and strings convert through UTF-8. A long is not supported and throws.
			Assert.Equal(BitConverter.GetBytes(7), ConvertUtility.ConvertByte(7));
			Assert.Equal(BitConverter.GetBytes(2.5f), ConvertUtility.ConvertByte(2.5f));
			Assert.Equal(Encoding.UTF8.GetBytes("麺"), ConvertUtility.ConvertByte("麺"));
			Assert.Throws<NotSupportedException>(() => ConvertUtility.ConvertByte(7L));
			Assert.Equal(("麺", ""), (ConvertUtility.ConvertByteToStringEncode(Encoding.UTF8.GetBytes("麺")), ConvertUtility.ConvertByteToStringEncode(null)));
			// Int and uint values pass through unchanged, while the string "5" gives 999999999.
			Assert.Equal((5, 5, 999999999), (ConvertUtility.ConvertCheckToUint(5), ConvertUtility.ConvertCheckToUint(5u), ConvertUtility.ConvertCheckToUint("5")));
			Assert.Equal(12, ConvertUtility.ConvertForceInt("12"));
			Assert.Equal("a\nb\nc", ConvertUtility.ConvertBRtoLineBreak("a<br>b<br>c"));
		}

		// One record shape serves the three tables; ids have gaps (food starts at 2).
		static string Rec(int id, int point) => $"{{\"id\":{id},\"level\":{id},\"point\":{point},\"name\":\"n{id}\",\"title\":\"t{id}\",\"subtitle\":\"s\",\"file_name\":\"f{id}\",\"file_path\":\"p{id}\",\"image_path\":\"i{id}\",\"thumbnail\":\"th\",\"ra-men_file_path\":\"r\"}}";

		/// <summary>Stores the master tables as a download does, then restarts (later starts read them back).</summary>
		static void LoadMaster()
		{
			var master = (Dictionary<string, object>)MiniJSON.Json.Deserialize(
				$"{{\"user-title\":[{Rec(1, 0)},{Rec(2, 100)},{Rec(5, 300)}],\"ikemen\":[{Rec(1, 100)},{Rec(3, 200)},{Rec(4, 300)}],\"food\":[{Rec(2, 0)},{Rec(4, 0)}]}}");
			FoodModel.SetData(master); UserTitleModel.SetData(master); IkemenModel.SetData(master);
			TestWorld.Restart();
		}

		[Theory]
		[InlineData(0, 1, 2, 1)]
		[InlineData(99, 1, 2, 1)]
		[InlineData(100, 2, 5, 3)]
		[InlineData(200, 2, 5, 4)]
		[InlineData(299, 2, 5, 4)]
		[InlineData(300, 5, 0, 4)]   // past the top: no next level, the last ikemen
		public void LevelsAndIkemenAtThresholds(int score, int level, int nextLevel, int ikemen)
		{
			using var world = new TestWorld();
			LoadMaster();
			// The current level is the last title whose point is at or below the score, for
			// example 299 gives id 2 and 300 gives id 5.
			Assert.Equal(level, UserTitleModel.GetCurrentLevelData(score).Id);
			// The next level is the first title whose point exceeds the score. Past the top it is
			// null, which the test reads as 0.
			Assert.Equal(nextLevel, UserTitleModel.GetNextLevelData(score)?.Id ?? 0);
			Assert.Equal(5, UserTitleModel.GetMaxLevelData().Id);
			// The ikemen is the first one whose point exceeds the score, falling back to the last.
			// A score of 100 passes ikemen 1's 100 and gives 3, and 300 gives 4 because nothing is
			// higher.
			Assert.Equal(ikemen, IkemenModel.GetIkemenDataFromHighScore(score).Id);
		}

		[Fact]
		public void MasterListsAndLocalCountsKeepFirstDate()
		{
			using var world = new TestWorld();
			LoadMaster();
			Assert.Equal(new[] { 1, 2, 5 }, UserTitleModel.GetAllUserTitleData().Select(d => d.Id));
			Assert.Equal(new[] { 1, 3, 4 }, IkemenModel.GetAllIkemenData().Select(d => d.Id));
			Assert.Equal(new[] { 2, 4 }, FoodModel.GetAllFoodData().Select(d => d.Id));
			// "f4" matches the file_name of food id 4. An unknown name gives -1.
			Assert.Equal((4, -1), (FoodModel.GetFoodIdxFromImagePath("f4"), FoodModel.GetFoodIdxFromImagePath("f9")));

			LocalFoodModel.SetData(); LocalIkemenModel.SetData();
			string today = DateTime.Today.ToString("yyyy/MM/dd");
			// SetData makes one local entry for each master id, with a count of 0 and the date
			// placeholder.
			Assert.Equal(new[] { (2, 0, "----/--/--"), (4, 0, "----/--/--") }, LocalFoodModel.GetAllLocalFoodData().Select(d => (d.Id, d.Count, d.Date)));
			Assert.Equal(new[] { 1, 3, 4 }, LocalIkemenModel.GetAllLocalIkemenData().Select(d => d.Id));
			// The first count sets the date to today.
			LocalFoodModel.IncOneData(4); LocalIkemenModel.IncGetCount(3);
			Assert.Equal((1, today), (LocalFoodModel.GetOneData(4).Count, LocalFoodModel.GetOneData(4).Date));
			Assert.Equal((1, today), (LocalIkemenModel.GetOneData(3).GetCount, LocalIkemenModel.GetOneData(3).Date));

			// a first count on an earlier day: the next count keeps that date, and a new download keeps the counts
			LocalFoodModel.SetOneData(4, "1,2015/01/02");
			PlayerPrefs.SetString(ModelUtility.EncryptKey("LOCAL_IKEMEN_DATA_KEY_3"), ModelUtility.EncryptValue("1,2015/01/02"));
			// A count added later keeps the earlier first date.
			LocalFoodModel.IncOneData(4); LocalIkemenModel.IncGetCount(3);
			// Reloading master data and rebuilding the local lists keeps the stored counts.
			LoadMaster(); LocalFoodModel.SetData(); LocalIkemenModel.SetData();
			Assert.Equal((2, "2015/01/02"), (LocalFoodModel.GetOneData(4).Count, LocalFoodModel.GetOneData(4).Date));
			Assert.Equal((2, "2015/01/02"), (LocalIkemenModel.GetOneData(3).GetCount, LocalIkemenModel.GetOneData(3).Date));

			// a download whose lists drop ids: only the new lists are read back
			var update = (Dictionary<string, object>)MiniJSON.Json.Deserialize(
				$"{{\"user-title\":[{Rec(2, 0)},{Rec(6, 100)}],\"ikemen\":[{Rec(3, 100)},{Rec(7, 200)}],\"food\":[{Rec(4, 0)},{Rec(5, 0)}]}}");
			// A new download replaces each table outright, so ids that are no longer listed drop
			// out.
			FoodModel.SetData(update); UserTitleModel.SetData(update); IkemenModel.SetData(update);
			Assert.Equal(new[] { 2, 6 }, UserTitleModel.GetAllUserTitleData().Select(d => d.Id));
			Assert.Equal(new[] { 3, 7 }, IkemenModel.GetAllIkemenData().Select(d => d.Id));
			Assert.Equal(new[] { 4, 5 }, FoodModel.GetAllFoodData().Select(d => d.Id));
		}
	}
}
