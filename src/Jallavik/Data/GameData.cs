/*
 * Reads and writes game counters and review-popup settings by handing DataController the GameData
 * type, a lambda naming one of these properties, and either a default value or a string to save.
 * Getters go through GetPropertyFromMasterData and setters through SavePropertyLocalData. Only the
 * review flag is saved with isEncrypt true, and each count is saved as its decimal string.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace Jallavik.Data
{
	/// <summary>
	/// Game data.
	/// </summary>
	public static class GameData
	{
		public static string IsReviewPopupShow { get; set; }	// TRUE, FALSE, NONE
		public static int GameStartCount { get; set; }
		public static int GameClearCount { get; set; }
		public static int GameOverCount { get; set; }
		public static int LastShowPopupTargetCount { get; set; }
		public static int ReviewShowInterval { get; set; }
		public static string ReviewText { get; set; }

		/// <summary>
		/// Maps the stored string to a bool. The default "NONE" stores "TRUE" and returns true,
		/// "FALSE" returns false, and anything else, including "TRUE", returns true.
		/// </summary>
		public static bool GetIsReviewPopupShow()
		{
			string isReviewPopupShow = DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => IsReviewPopupShow, "NONE"
			);
				
			if (isReviewPopupShow == "NONE") {
				// Writing the flag here means later calls find "TRUE" instead of the default.
				SetIsReviewPopupShow(true);
				return true;
			}
			
			if (isReviewPopupShow == "FALSE") {
				return false;
			}
			
			return true;
		}

		public static int GetGameStartCount()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => GameStartCount , 0);
		}

		public static int GetGameClearCount()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => GameClearCount , 0);
		}

		public static int GetGameOverCount()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => GameOverCount , 0);
		}

		public static int GetReviewShowInterval()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => ReviewShowInterval, 0 );
		}

		public static int GetLastShowPopupTargetCount()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => LastShowPopupTargetCount , 0);
		}

		public static string GetReviewText()
		{
			return DataController.GetPropertyFromMasterData ( 
				typeof(GameData), () => ReviewText , "レビューしてイケ麺ポイントゲット！");
		}


		public static void SetIsReviewPopupShow( bool isReviewShow )
		{
			// The value written is TRUE or FALSE, matching the checks in GetIsReviewPopupShow.
			string dataStr = isReviewShow ? "TRUE" : "FALSE";

			DataController.SavePropertyLocalData (
				typeof(GameData),
				() => IsReviewPopupShow,
				dataStr ,
				isEncrypt : true
			);

		}

		public static void SetGameStartCount( int startCount )
		{
			DataController.SavePropertyLocalData ( 
				typeof(GameData),
				() => GameStartCount, 
				startCount.ToString(), 
				isEncrypt : false
			);
		}

		public static void SetGameClearCount( int clearCount )
		{
			DataController.SavePropertyLocalData ( 
				typeof(GameData),
				() => GameClearCount, 
				clearCount.ToString(), 
				isEncrypt : false
			);
		}

		public static void SetGameOverCount( int overCount )
		{
			DataController.SavePropertyLocalData ( 
				typeof(GameData),
				() => GameOverCount, 
				overCount.ToString(), 
				isEncrypt : false
			);
		}

		public static void SetLastShowPopupTargetCount( int targetCount )
		{
			DataController.SavePropertyLocalData ( 
				typeof(GameData),
				() => LastShowPopupTargetCount, 
				targetCount.ToString(), 
				isEncrypt : false
			);
		}
	}
}
