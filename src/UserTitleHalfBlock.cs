/*
 * Fills one title block from outside. SetLevel writes "Lv. " plus the level, SetTitle writes the
 * title text, and SetImage loads a sprite from Resources under Textures/Don2/.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;

public class UserTitleHalfBlock : BaseMonoBehaviour
{
	[SerializeField] private Text _levelText = null;
	[SerializeField] private Text _titleText = null;
	[SerializeField] private Image _image = null;

	/*************************/
	/* LEVEL                 */
	/*************************/
	public void SetLevel( int level )
	{
		this._levelText.text = "Lv. " + level;
	}

	/*************************/
	/* TITLE                 */
	/*************************/
	public void SetTitle( string title )
	{
		this._titleText.text = title;
	}

	/*************************/
	/* IMAGE                 */
	/*************************/
	public void SetImage( string file_path )
	{
		string dir = "Textures/Don2/";
		// Resources.Load returns null when no sprite exists at that path, which leaves the image
		// without a sprite.
		Sprite sprite = Resources.Load<Sprite>(dir + file_path);
		
		this._image.GetComponent<Image>().sprite = sprite; 
	}
}
