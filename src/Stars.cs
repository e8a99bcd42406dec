/*
 * Shows a star rating by toggling two parallel sets of objects: yellow stars_ and black-rimmed
 * blackStars_. SetStar caps the count at 8, then the mode decides which set lights its first count
 * entries: only yellow, only black, both, or none. In Both mode, yellow fills the first count
 * slots and black fills the rest. Null entries are skipped with a log message.
 */
using UnityEngine;

/// <summary>
/// 星の数の表示
/// </summary>
public class Stars : MonoBehaviour {
	const int maxStar_ = 8;
	[SerializeField]
	private GameObject[] stars_;
	[SerializeField]
	private GameObject[] blackStars_;

	public enum Mode
	{
		None = 0, //1つもなし
		StarOnly = 1, //黄色のあり黒は無し
		BlackOnly = 2, //黒縁のあり黄色のなし
		Both = 3, //黄色に黒縁を重ねる作り
	}
	
	/// <summary>
	/// 星の数を表示したい数と作り方のparamの値を渡してあげるだけ
	/// </summary>
	/// <param name="count">Count.</param>
	/// <param name="mode">Mode.</param>
	public void SetStar(int count, Mode mode)
	{
		// Only the upper bound is capped; a count of zero or less lights none of the counted
		// stars.
		count = count > maxStar_ ? maxStar_ : count;
		// A mode value outside the four named ones matches no case and leaves the stars unchanged.
		switch(mode)
		{
		case Mode.StarOnly: SetStarOnly(count); break;
		case Mode.BlackOnly: SetBlackOnly(count); break;
		case Mode.Both: SetBoth(count); break;
		case Mode.None: SetNone(); break;
		}
	}

	/// <summary>
	/// 星なしの場合
	/// 記述量は増えるが、同一個所になにか操作するという事から2回openしそうになると安心面からこの作りにしてみる
	/// まあ多分openじゃなくて、阿合わせの必要な少ない関数内でする予定だけど…。
	/// </summary>
	private void SetNone()
	{
		// Turning every entry off in both sets hides the rating entirely.
		for (int i = 0; i < stars_.Length; ++i)
		{
			if(stars_[i] != null)
			{
				stars_[i].SetActive(false);
			}else
			{
				Debug.Log ("Starsnullってる");
			}
		}
		for (int i = 0; i < blackStars_.Length; ++i)
		{
			if(blackStars_[i] != null)
			{
				blackStars_[i].SetActive(false);
			}else
			{
				Debug.Log ("BlackStarsnullってる");
			}
		}
	}
	
	/// <summary>
	/// 黄色い星のみの場合
	/// </summary>
	/// <param name="count">Count.</param>
	private void SetStarOnly(int count)
	{
		for (int i = 0; i < stars_.Length; ++i)
		{
			if (stars_[i] != null) 
			{
				// Slot i is lit when i < count, so a count of 3 lights slots 0, 1 and 2.
				bool is_on = i < count ? true : false;
				stars_[i].SetActive(is_on);
			}else
			{
				Debug.Log ("Starsnullってる");
			}
		}
		for (int i = 0; i < blackStars_.Length; ++i)
		{
			if(blackStars_[i] != null)
			{
				// Black stars are turned off so they cannot show from an earlier mode.
				blackStars_[i].SetActive(false);
			}else
			{
				Debug.Log ("BlackStarsnullってる");
			}
		}
	}

	/// <summary>
	/// 黒縁の星のみの場合
	/// </summary>
	/// <param name="count">Count.</param>
	private void SetBlackOnly(int count)
	{
		for (int i = 0; i < stars_.Length; ++i)
		{
			if(stars_[i] != null)
			{
				// Yellow stars are turned off so only the black set remains visible.
				stars_[i].SetActive(false);
			}else
			{
				Debug.Log ("Starsnullってる");
			}
		}
		for (int i = 0; i < blackStars_.Length; ++i)
		{
			if(blackStars_[i] != null)
			{
				bool is_on = i < count ? true : false;
				blackStars_[i].SetActive(is_on);
			}else
			{
				Debug.Log ("BlackStarsnullってる");
			}
		}
	}
	
	/// <summary>
	/// 黄色と黒縁両方合わす場合
	/// 黒縁側を背面にあるようにしないといけない
	/// </summary>
	/// <param name="count">Count.</param>
	private void SetBoth(int count)
	{
		for (int i = 0; i < stars_.Length; ++i)
		{
			if (stars_[i] != null) 
			{
				bool is_on = i < count ? true : false;
				stars_[i].SetActive(is_on);
			}else
			{
				Debug.Log ("Starsnullってる");
			}
		}
		for (int i = 0; i < blackStars_.Length; ++i)
		{
			if(blackStars_[i] != null)
			{
				// This is the complement of the yellow test. With a count of 3 and 8 slots, yellow
				// 0 to 2 and black 3 to 7 are on, so each slot shows exactly one of the two.
				bool is_on = i >= count ? true : false;
				blackStars_[i].SetActive(is_on);
			}else
			{
				Debug.Log ("BlackStarsnullってる");
			}
		}
	}
}
