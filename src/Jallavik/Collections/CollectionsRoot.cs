/*
 * Scene root of the collections screen: it allows every move, reports Collections as the current
 * scene, and returns the destination stored by MoveScene as the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;
using Jallavik.Sound;

namespace Jallavik.Collections
{
    public class CollectionsRoot : SceneRoot<CollectionsRoot>
    {
        private SceneController.Scene _destinationScene = SceneController.Scene.None;
        private const string backButtonPath_ = "ListCanvas(Clone)/BackButton";
        /// <summary>
        /// Stores the destination before calling the base move, because GetTargetScene reads it
        /// back from _destinationScene.
        /// </summary>
        private void MoveScene(SceneController.Scene destination, System.Action callback = null)
        {
            _destinationScene = destination;
            SceneRoot<CollectionsRoot>.MoveScene(false, callback, 0.5f);
        }
        protected override bool CanMove(SceneController.Scene destination)
        {
            return true;
        }

        protected override SceneController.Scene GetCurrentScene()
        {
            return SceneController.Scene.Collections;
        }

        protected override SceneController.Scene GetTargetScene()
        {
            return _destinationScene;
        }

        // ボタンが連打できないようにしている(ボタン遷移が連打された時)
        public static void OnClickedTitleButton()
        {
            // The back button is looked up under this root by its instantiated name, with the
            // (Clone) suffix, and is disabled before the move starts.
            var obj = SingletonMonoBehaviour<CollectionsRoot>.Instance.transform.Find(backButtonPath_).gameObject;
            if(obj != null)
            {
                var button = obj.GetComponent<Button>();
                button.enabled = false;
            }
            SingletonMonoBehaviour<CollectionsRoot>.Instance.MoveScene(SceneController.Scene.Title);
        }
    }
}
