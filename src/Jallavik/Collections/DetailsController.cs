/*
 * Shows the detail view for a collected ikemen or food and lets a horizontal swipe step to
 * neighbouring collected entries. A click stores the list entry in _item and fills the name,
 * subtitle, full image, count, date and stars from DataController. It then activates the canvas
 * and takes a screenshot one frame later. Update runs the swipe logic only while the canvas is
 * active. A finished drag longer than the threshold calls MoveTo, which refills the same fields
 * from the next collected sibling. Start must have found the canvas and its child widgets before
 * any click arrives.
 */
using System.Collections;
using Jallavik.Data;
using Jallavik.Sound;
using Jallavik.Share;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jallavik.Collections
{
    public class DetailsController : SingletonMonoBehaviour<DetailsController>
    {
        /// <summary>
        /// Serialized, but Start replaces it with the scene object named DetailsCanvas(Clone).
        /// </summary>
        [SerializeField]
        GameObject _detailCanvas = default;
        Text _name;
        Text _subtitle;
        Image _image;
        Text _dateText;
        Text _eatCountText;
        Stars _stars;
        [SerializeField]
        public GameObject _sharePanel = default;

        /// <summary>
        /// Swipe state: the horizontal movement summed over the current drag, and the pointer
        /// position from the previous frame.
        /// </summary>
        float _totalDeltaX = 0f;
        bool _isDragging = false;
        float _moveDistance = 0f;
        /// <summary>
        /// A drag must move more than 50 pixels horizontally in total to count as a swipe.
        /// </summary>
        float _moveThreshold = 50f;
        Vector3 _tappedPosition = Vector3.zero;
        /// <summary>
        /// The list item whose details are showing; a swipe moves to its collected neighbours.
        /// </summary>
        GameObject _item;

        public void OnClickedDetailsIkemenItem(Object obj)
        {
            _item = obj as GameObject;
            SetDetailsIkemenInfo(obj);
            _detailCanvas.SetActive(true);
            StartCoroutine(ScreenShot());
        }

        public void OnClickedDetailsFoodItem(Object obj)
        {
            _item = obj as GameObject;
            SetDetailsFoodInfo(obj);
            _detailCanvas.SetActive(true);
            StartCoroutine(ScreenShot());
        }

        /// <summary>
        /// Only shows the canvas, leaving the previous contents and _item as they were.
        /// </summary>
        public void OnClickedDetailsFoodItem()
        {
            _detailCanvas.SetActive(true);
        }

        public void OnClickedDetailsBackButton()
        {
            _detailCanvas.SetActive(false);
        }

        public void OnClickedDetailsShareButton()
        {
            StartCoroutine(CreateSharePanel());
        }

        /// <summary>
        /// Waits one frame, then adds a new share panel instance under the detail canvas.
        /// </summary>
        IEnumerator CreateSharePanel()
        {
            yield return null;
            GameObject panel = Instantiate(_sharePanel);
            panel.transform.SetParent(_detailCanvas.transform, false);
        }

        /// <summary>
        /// Waits one frame, so the capture comes after the frame in which the details were set.
        /// </summary>
        IEnumerator ScreenShot()
        {
            yield return null;
            SNSConnector.TakeScreenShot();
        }

        void Awake()
        {
        }

        void Start()
        {
            _detailCanvas = GameObject.Find("DetailsCanvas(Clone)");
            _name = _detailCanvas.transform.Find("DetailContents/BottomPopup/Name").GetComponent<Text>();
            _subtitle = _detailCanvas.transform.Find("DetailContents/BottomPopup/Subtitle").GetComponent<Text>();
            _image = _detailCanvas.transform.FindChild("DetailContents/MainImage").GetComponent<Image>();
            _dateText = _detailCanvas.transform.FindChild("DetailContents/BottomPopup/DateText").GetComponent<Text>();
            _eatCountText = _detailCanvas.transform.FindChild("DetailContents/BottomPopup/EatCountText").GetComponent<Text>();
            _stars = _detailCanvas.transform.FindChild("DetailContents/BottomPopup/Stars").GetComponent<Stars>();
            // Hidden last, because GameObject.Find above only finds active objects, so the canvas
            // must still be active when Start runs.
            _detailCanvas.SetActive(false);
        }

        private void SetDetailsIkemenInfo(Object obj)
        {
            GameObject item = obj as GameObject;
            int id = item.GetComponent<IkemenItem>().Id;
            IkemenData ikemenData = DataController.GetOneIkemenData(id);
            LocalIkemenData localData = DataController.GetOneLocalIkemenData(id);
            _name.text = ikemenData.Name;
            _subtitle.text = ikemenData.Subtitle;
            // Loads the full-size image from Textures/Ikemen rather than the thumbnail folder the
            // list uses; the Id also serves as the star count.
            Sprite sprite = Resources.Load<Sprite>("Textures/Ikemen/" + ikemenData.FilePath);
            _image.sprite = sprite;
            _eatCountText.text = localData.GetCount.ToString() + " 回";
            _dateText.text = localData.Date;
            _stars.SetStar(ikemenData.Id, Stars.Mode.Both);
        }
        private void SetDetailsFoodInfo(Object obj)
        {
            GameObject item = obj as GameObject;
            int id = item.GetComponent<FoodItem>().Id;
            FoodData foodData = DataController.GetOneFoodData(id);
            LocalFoodData localData = DataController.GetOneLocalFoodData(id);
            _name.text = foodData.Name;
            _subtitle.text = foodData.Subtitle;
            Sprite sprite = Resources.Load<Sprite>("Textures/Sugomen/" + foodData.RamenFilePath);
            _image.sprite = sprite;
            _eatCountText.text = localData.Count + " 回";
            _dateText.text = localData.Date;
            // Foods pass 0 stars with mode None to the shared Stars widget.
            _stars.SetStar(0, Stars.Mode.None);
        }

        void Update()
        {
            if (!_detailCanvas.activeSelf)
            {
                return;
            }

            // Release is handled before press, and on the release frame _isDragging is already
            // false, so that frame's movement is not added.
            if (Input.GetMouseButtonUp(0))
            {
                _isDragging = false;
                if (Mathf.Abs(_totalDeltaX) > _moveThreshold)
                {
                    MoveContent();
                }
                _totalDeltaX = 0f;
            }

            if (Input.GetMouseButtonDown(0) && !_isDragging)
            {
                _isDragging = true;
                _tappedPosition = Input.mousePosition;
            }

            // On the press frame the delta is 0, since the position was just stored. For example,
            // a drag from x 300 to 240 sums to -60, which is more than 50 in size, so the release
            // calls MoveLeft.
            if (_isDragging)
            {
                var currentPosition = Input.mousePosition;
                float deltaX = currentPosition.x - _tappedPosition.x;
                _totalDeltaX += deltaX;
                _tappedPosition = currentPosition;
            }
        }

        private void MoveContent()
        {
            // A positive total means the finger moved right, which shows the previous entry.
            if (_totalDeltaX > 0)
            {
                MoveRight();
            }
            else
            {
                MoveLeft();
            }
        }

        /// <summary>
        /// The finger moving left shows the next collected item of the list.
        /// </summary>
        private void MoveLeft()
        {
            MoveTo(1);
        }

        private void MoveRight()
        {
            MoveTo(-1);
        }

        /// <summary>
        /// Steps through the list past the placeholders; at either end nothing changes.
        /// </summary>
        private void MoveTo(int step)
        {
            Transform list = _item.transform.parent;
            // For example, from sibling 2 with step 1, a placeholder at 3 with count 0 is skipped
            // and the collected entry at 4 is shown; _item then becomes that entry.
            for (int i = _item.transform.GetSiblingIndex() + step; i >= 0 && i < list.childCount; i += step)
            {
                GameObject item = list.GetChild(i).gameObject;
                IkemenItem ikemen = item.GetComponent<IkemenItem>();
                FoodItem food = item.GetComponent<FoodItem>();
                if (ikemen != null && DataController.GetOneLocalIkemenData(ikemen.Id).GetCount > 0)
                {
                    SetDetailsIkemenInfo(item);
                }
                else if (food != null && DataController.GetOneLocalFoodData(food.Id).Count > 0)
                {
                    SetDetailsFoodInfo(item);
                }
                else
                {
                    continue;
                }
                _item = item;
                StartCoroutine(ScreenShot());
                return;
            }
        }
    }
}
