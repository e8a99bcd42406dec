/*
 * Waits each frame until application data is ready, then asks the scene base class once to move to
 * the Title scene; the move is allowed only while that data is ready.
 */
using Jallavik.Sound;
using Jallavik.Utils;


namespace Jallavik.PreTitle
{
    public class PreTitleRoot : SceneRoot<PreTitleRoot>
    {
        private bool _isMoving = false;

        /// <summary>
        /// Starts the move to the title once application data is ready, once.
        /// </summary>
        private void Update()
        {
            if (_isMoving || !IsReadyApplicationData()) return;
            // Set before MoveScene so that later frames return early and the move is never
            // requested twice.
            _isMoving = true;
            MoveScene();
        }

        protected override SceneController.Scene GetCurrentScene()
        {
            return SceneController.Scene.None;
        }

        protected override bool CanMove(SceneController.Scene destination)
        {
            return IsReadyApplicationData();
        }

        protected override SceneController.Scene GetTargetScene()
        {
            return SceneController.Scene.Title;
        }
    }
}
