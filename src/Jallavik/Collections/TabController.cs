/*
 * Switches a three-tab collection screen. Start looks up the scroll view, three content panels,
 * three tab images and a tab background by GameObject name, then hides the center and right panels
 * so the left one shows first. Each click handler swaps the background sprite for its tab,
 * activates only its own panel and makes that panel the ScrollRect's content, so scrolling always
 * moves the visible panel.
 */
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.Collections
{
	public class TabController : SingletonMonoBehaviour<TabController>
	{
		/// <summary>
		/// Resources path prefix; the click handlers append tab_menu_01 to tab_menu_03 to it, so
		/// those sprites must sit under a Resources folder at this path.
		/// </summary>
		private const string BASE_DIR = "Textures/Collections/";

		private ScrollRect _scrollRect;

		private RectTransform _contentLeft;
		private RectTransform _contentCenter;
		private RectTransform _contentRight;

		private Image _tabLeft;
		private Image _tabCenter;
		private Image _tabRight;

		private Image _tabBg;

		private Color _activeColor = new Color (1.0f, 0.0f, 0.0f);
		private Color _notActiveColor = new Color (0.5f, 0.0f, 0.0f);

		private void Start ()
		{
			// スクロールビュー取得
			_scrollRect = GameObject.Find ("ScrollView").GetComponent<ScrollRect> ();

			// Content 取得
			_contentLeft = GameObject.Find ("ContentLeft").GetComponent<RectTransform> ();
			_contentCenter = GameObject.Find ("ContentCenter").GetComponent<RectTransform> ();
			_contentRight = GameObject.Find ("ContentRight").GetComponent<RectTransform> ();

			_tabLeft = GameObject.Find ("TabLeft").GetComponent<Image> ();
			_tabCenter = GameObject.Find ("TabCenter").GetComponent<Image> ();
			_tabRight = GameObject.Find ("TabRight").GetComponent<Image> ();

			_tabBg = GameObject.Find ("TabBg").GetComponent<Image> ();

			// Deactivation comes after every Find call because GameObject.Find returns only active
			// objects and could not locate these panels once they are hidden.
			_contentCenter.gameObject.SetActive(false);
			_contentRight.gameObject.SetActive(false);
		}

		public void OnClickedTabLeft()
		{
			_tabBg.sprite = Resources.Load<Sprite> (BASE_DIR+"tab_menu_01");

			_contentLeft.gameObject.SetActive (true);
			_contentCenter.gameObject.SetActive (false);
			_contentRight.gameObject.SetActive (false);

			_scrollRect.content = _contentLeft;
		}

		public void OnClickedTabCenter()
		{
			_tabBg.sprite = Resources.Load<Sprite> (BASE_DIR+"tab_menu_02");

			_contentLeft.gameObject.SetActive (false);
			_contentCenter.gameObject.SetActive (true);
			_contentRight.gameObject.SetActive (false);

			_scrollRect.content = _contentCenter;
		}

		public void OnClickedTabRight()
		{
			_tabBg.sprite = Resources.Load<Sprite> (BASE_DIR+"tab_menu_03");

			_contentLeft.gameObject.SetActive (false);
			_contentCenter.gameObject.SetActive (false);
			_contentRight.gameObject.SetActive (true);

			_scrollRect.content = _contentRight;
		}
	}
}
