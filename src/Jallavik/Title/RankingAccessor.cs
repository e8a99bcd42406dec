/*
 * Shows the player's rank as a number plus a rank suffix. Awake asks RankingWrapper to create an
 * account, and Start shows a placeholder until the ranking callback supplies a rank.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;
using Jallavik.Lobi.Ranking;
using System.Collections.Generic;

namespace Jallavik.Title
{
	public class RankingAccessor : BaseMonoBehaviour
	{

		private const string _textFooter = "位";
		[SerializeField]
		private Text _rankingText;

		void Awake(){ 
			RankingWrapper.TryCreateAccount ();
		}
		void Start () {
			SetRankingNum(-1);
			RankingWrapper.GetRanking((Dictionary<LobiRankingCallbackListener.RankingCallbackType, int> data) => {
				if(data != null && data.Count > 0) {
					Debug.Log ("@RankingAccessor score : " + data[LobiRankingCallbackListener.RankingCallbackType.Score] + "rank : " + data[LobiRankingCallbackListener.RankingCallbackType.Rank]);
					SetRankingNum(data[LobiRankingCallbackListener.RankingCallbackType.Rank]);
				}
			});
		}

		private void SetRankingNum(int value){
			// Zero, negative values and the initial -1 all show the dashed placeholder.
			if(value <= 0) {
				_rankingText.text = "---" + _textFooter;
				return;
			}
			// Groups thousands, so 12345 becomes 12,345 under a culture that uses commas.
			_rankingText.text = string.Format("{0:#,0}", value) + _textFooter;
		}
    }
}
