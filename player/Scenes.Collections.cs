// The scene "Collections" and its item prefabs: the ikemen, food and title lists under three tabs, the
// details canvas (with the share panel) and the back button to the title.
using System.Linq;
using Jallavik.Collections;
using Jallavik.Share;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		// An item's button calls its listener with the item itself, as a persistent call with an object
		// argument does; bound to the listener, the call follows Instantiate to the clone.
		static void OpenIkemen(this DetailEventListener item) => item.OnClickedIkemenItem(item.gameObject);
		static void OpenFood(this DetailEventListener item) => item.OnClickedFoodItem(item.gameObject);

		/// <summary>
		/// Each item prefab has a filled variant and a None variant, and each is registered by
		/// path; the list and details canvases and the scene itself follow.
		/// </summary>
		static partial void RegisterCollections()
		{
			Prefab("Prefabs/Collections/IkemenItem", () =>
			{
				// _stars gets the Stars object's GameObject, not the component that StarRows
				// returns.
				GameObject item = ItemButton("IkemenItem", out DetailEventListener on);
				item.GetComponent<Button>().onClick.AddListener(on.OpenIkemen);
				Add<IkemenItem>(item, "_image", Image("Image", item.transform), "_text", Text("Name", item.transform), "_stars", StarRows(item.transform).gameObject);
				return item;
			});
			// The None variant has no button, no name text and a fixed placeholder image.
			Prefab("Prefabs/Collections/IkemenItemNone", () =>
			{
				GameObject item = Ui("IkemenItemNone");
				Add<IkemenItem>(item, "_image", Image("Image", item.transform, "Collections/ikemen_none"), "_stars", StarRows(item.transform).gameObject);
				return item;
			});
			Prefab("Prefabs/Collections/FoodItem", () =>
			{
				GameObject item = ItemButton("FoodItem", out DetailEventListener on);
				item.GetComponent<Button>().onClick.AddListener(on.OpenFood);
				Add<FoodItem>(item, "_number", Text("Number", item.transform), "_image", Image("Image", item.transform), "_text", Text("Name", item.transform));
				return item;
			});
			Prefab("Prefabs/Collections/FoodItemNone", () =>
			{
				GameObject item = Ui("FoodItemNone");
				Add<FoodItem>(item, "_number", Text("Number", item.transform), "_image", Image("Image", item.transform, "Collections/food_none"));
				return item;
			});
			Prefab("Prefabs/Collections/UserTitleBlock", () => Ui("UserTitleBlock"));
			// foreach gives each pass its own side variable, so each lambda builds with its own
			// Left or Right.
			foreach (string side in new[] { "Left", "Right" })
			{
				Prefab("Prefabs/Collections/UserTitleBlock" + side, () =>
				{
					GameObject half = Ui("UserTitleBlock" + side);
					Add<UserTitleHalfBlock>(half, "_image", Image("Image", half.transform), "_titleText", Text("Title", half.transform), "_levelText", Text("Level", half.transform));
					return half;
				});
				Prefab("Prefabs/Collections/UserTitleBlock" + side + "None", () =>
				{
					GameObject half = Ui("UserTitleBlock" + side + "None");
					// The None halves get only an image, with no UserTitleHalfBlock.
					Image("Image", half.transform, "Collections/title_none");
					return half;
				});
			}
			// These are built once, when the scene is registered, and every load of the scene
			// reuses them. share copies _sharePanel at this moment, so it holds the panel only if
			// RegisterGameResult has already run.
			GameObject list = Scheduler.Prefab(ListCanvas), details = Scheduler.Prefab(DetailsCanvas), share = _sharePanel;
			Scheduler.RegisterScene("Collections", () =>
			{
				GameObject root = Go("CollectionsRoot");
				Add<CollectionsRoot>(root);
				// PrefabGetter gets empty child and object lists, and both canvases as its UI
				// objects.
				Add<PrefabGetter>(root, "childObjects", new Transform[0], "objects", new GameObject[0], "childUIObjects", new[] { list, details });
				// Made in this order, the tab controller starts last: the lists are filled before it hides two.
				GameObject controllers = Go("Controllers", root.transform);
				Add<CollectionsController>(controllers);
				Add<DetailsController>(controllers, "_sharePanel", share);
				Add<TabController>(controllers);
				// The two callback listeners are root objects outside CollectionsRoot, each with
				// _name set to its own object name.
				foreach (string name in new[] { "TwitterCallbackListener", "FacebookCallbackListener" })
					Add<SNSCallbackListener>(Go(name), "_name", name);
			});
		}

		static GameObject ItemButton(string name, out DetailEventListener on)
		{
			// The Image, the Button and the listener share one object; the listener is handed back
			// so the caller can bind the click to it.
			GameObject item = Ui(name);
			Add<Image>(item);
			Add<Button>(item);
			on = Add<DetailEventListener>(item);
			return item;
		}

		/// <summary>Eight yellow stars over eight black-rimmed ones.</summary>
		static global::Stars StarRows(Transform parent)
		{
			// Row makes eight images named like BlackStar1 to BlackStar8, all using the one sprite
			// Collections/BlackStar. The black row is made first, so the yellow row comes later in
			// sibling order and is drawn on top.
			GameObject stars = Ui("Stars", parent);
			GameObject[] Row(string name) => Enumerable.Range(1, 8).Select(i => Image(name + i, stars.transform, "Collections/" + name).gameObject).ToArray();
			GameObject[] black = Row("BlackStar");
			return Add<global::Stars>(stars, "blackStars_", black, "stars_", Row("Star"));
		}

		static GameObject ListCanvas()
		{
			GameObject canvas = Canvas("ListCanvas").gameObject;
			Button("BackButton", canvas.transform, Add<ButtonEventListener>(canvas).OnClickedTitleButton);
			GameObject view = Ui("ScrollView", canvas.transform);
			RectTransform left = (RectTransform)Ui("ContentLeft", view.transform).transform;
			Ui("ContentCenter", view.transform);
			Ui("ContentRight", view.transform);
			// Only ContentLeft starts as the ScrollRect's content.
			Add<ScrollRect>(view, "content", left);
			Image("TabBg", canvas.transform, "Collections/tab_menu_01");
			// Each tab is a button with its own ScrollTab, and on picks which handler of that
			// ScrollTab the click calls.
			void Tab(string name, System.Func<ScrollTab, UnityEngine.Events.UnityAction> on)
			{
				Button tab = Button(name, canvas.transform);
				tab.onClick.AddListener(on(Add<ScrollTab>(tab.gameObject)));
			}
			Tab("TabLeft", t => t.OnClickedTabLeft);
			Tab("TabCenter", t => t.OnClickedTabCenter);
			Tab("TabRight", t => t.OnClickedTabRight);
			return canvas;
		}

		static GameObject DetailsCanvas()
		{
			GameObject canvas = Canvas("DetailsCanvas").gameObject;
			// This listener on the canvas handles the back and share buttons; each item's own
			// listener handles opening the details.
			var on = Add<DetailEventListener>(canvas);
			GameObject contents = Ui("DetailContents", canvas.transform);
			Image("MainImage", contents.transform);
			GameObject popup = Ui("BottomPopup", contents.transform);
			foreach (string name in new[] { "Name", "Subtitle", "DateText", "EatCountText" }) Text(name, popup.transform);
			StarRows(popup.transform);
			Button("ButtonBack", canvas.transform, on.OnClickedBackButton);
			GameObject badge = Image("CheckBadge", null, "Collections/check_badge").gameObject;   // a prefab of its own
			Add<CheckBadgeSetter>(Button("ButtonShareImage(Clone)", canvas.transform, on.OnClickedSharePhotoButton).gameObject, "badgePrefab", badge);
			return canvas;
		}
	}
}
