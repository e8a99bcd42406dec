/*
 * On Start, shows the player's total score against the next level's point target, plus the current
 * level, title and image, all taken through DataController. The total is read from
 * GameResultRoot.TotalScore, with 0 as the default.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;

public class UserTitleMain : BaseMonoBehaviour
{
	[SerializeField] private Text _userTitleText = null;
	[SerializeField] private Text _totalScoreText = null;
	[SerializeField] private Text _nextScoreText = null;
	[SerializeField] private Image _image = null;

	/*************************/
	/* BASE EVENT    　　    　　*/
	/*************************/
	public void Start()
	{
		int totalScore = DataController.GetPropertyFromMasterData ( 
			typeof(Jallavik.GameResult.GameResultRoot),
			() => Jallavik.GameResult.GameResultRoot.TotalScore, 0  
		);

		UserTitleData nextLevelData = DataController.GetNextLevelData( totalScore );

		// Past the top level there is no next level, so the max level's Point is shown as the
		// target instead.
		if (nextLevelData == null) {
			// nullの場合は最大レベルが選ばれている
			nextLevelData = DataController.GetMaxLevelData();
		}

		int nextScore = nextLevelData.Point;

		this._totalScoreText.text = totalScore.ToString();
		// Shown after the total, as in "1200 / 1500".
		this._nextScoreText.text = " / " + nextScore.ToString();

		UserTitleData currentData = DataController.GetCurrentLevelData();
		SetText (currentData.Level, currentData.Title);
		SetImage (currentData.FilePath);
	}

	/*************************/
	/* TEXT                  */
	/*************************/
	private void SetText( int level, string userTitle )
	{
		// Gives, for example, "Lv. 3" followed by two spaces and the title.
		this._userTitleText.text = "Lv. " + level + "  " + userTitle;
	}

	/*************************/
	/* IMAGE                 */
	/*************************/
	private void SetImage( string file_path )
	{
		string dir = "Textures/Don2/";
		Sprite sprite = Resources.Load<Sprite>(dir + file_path);

		this._image.sprite = sprite; 
	}
}
