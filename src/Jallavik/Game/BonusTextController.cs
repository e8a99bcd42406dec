/*
 * Shows a bonus label for one of three levels. Execute plays the level's sound, spawns the label
 * prefab above the given point at 80% scale, and spawns a canvas prefab whose score text reads
 * "+score" and follows the label. Both pop in from zero scale. When the label's pop ends,
 * OnCompleteCreate starts a 1 s fade and rise on the label and a fade on the score text. The label
 * destroys itself only after both its fade and its move have reported completion, and
 * ResourcesLoad must run first because it supplies the canvas prefab.
 */
using Jallavik.Sound;
using Jallavik.Utils;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace Jallavik.Game
{
    public class BonusTextController : BaseMonoBehaviour
    {
        public enum TextType
        {
            Hot,
            VeryHot,
            HotHotHoooot
        }

        /// <summary>
        /// Holds a prefab's resource path and two offsets: ShownPosition places the label relative
        /// to the given point, and ScorePosition is handed to the score text as its offset from the
        /// label.
        /// </summary>
        private class BonusPrefabInfo
        {
            string _path;
            BonusTextController _prefab;

            public BonusTextController Prefab
            {
                // Loaded from Resources on first access and cached for later calls.
                get { return _prefab == null ? _prefab = Resources.Load<BonusTextController>(_path) : _prefab; }
            }

            public Vector3 ScorePosition { get; private set; }

            public Vector3 ShownPosition { get; private set; }

            public BonusPrefabInfo(string path, Vector3 scorePosition, Vector3 shownPosition)
            {
                _path = path;
                ScorePosition = scorePosition;
                ShownPosition = shownPosition;
            }
        }
        private const string PREFAB_DIR = "Prefabs/Game/";

        private const float UP_SHOWN_POSITION = 2f;

        private const float UP_SCORE_POSITION = -1f;

        private const float EFFECT_TIME = 1f;

        /// <summary>
        /// All three levels share the same offsets: the label is shown 2 units above the point, and
        /// the score offset is 1 unit down.
        /// </summary>
        private static readonly Dictionary<TextType, BonusPrefabInfo> _prefabInfoDict
        = new Dictionary<TextType, BonusPrefabInfo>()
        {
            { TextType.Hot, new BonusPrefabInfo(PREFAB_DIR + "Ef_Lv1", Vector3.up * UP_SCORE_POSITION, Vector3.up * UP_SHOWN_POSITION) },
            { TextType.VeryHot, new BonusPrefabInfo(PREFAB_DIR + "Ef_Lv2", Vector3.up * UP_SCORE_POSITION, Vector3.up * UP_SHOWN_POSITION) },
            { TextType.HotHotHoooot, new BonusPrefabInfo(PREFAB_DIR + "Ef_Lv3", Vector3.up * UP_SCORE_POSITION, Vector3.up * UP_SHOWN_POSITION) }
        };

        static GameObject _worldCanvasPrefab;

        /// <summary>
        /// Must run before Execute, since _worldCanvasPrefab is assigned only here. Each prefab is
        /// loaded and one instance is built and destroyed (the labels after 0.1 s), so this work is
        /// done before the first bonus rather than during it.
        /// </summary>
        public static void ResourcesLoad()
        {
            _worldCanvasPrefab = Resources.Load<GameObject>(PREFAB_DIR + "WorldCanvas");
            var canvas = GameObject.Instantiate(_worldCanvasPrefab);
            GameObject.Destroy(canvas);

            foreach (KeyValuePair<TextType, BonusPrefabInfo> info in _prefabInfoDict)
            {
                var prefab = info.Value.Prefab;
                var clon = GameObject.Instantiate(prefab);
                GameObject.Destroy(clon.gameObject, 0.1f);
            }
        }

        /// <summary>
        /// With parentPosition (1, 0, 0) the label appears at (1, 2, 0), and the score text tracks
        /// it one unit lower. The canvas is parented to GameRoot, not to the label.
        /// </summary>
        public static BonusTextController Execute(TextType type, int score, Vector3 parentPosition)
        {
            PlaySEByType(type);

            var info = _prefabInfoDict[type];
            var controller = GameObject.Instantiate(info.Prefab);
            controller.transform.position = parentPosition + info.ShownPosition;
            controller.transform.localScale *= 0.8f;

            var worldCanvas = GameObject.Instantiate(_worldCanvasPrefab);
            worldCanvas.transform.SetParent(GameRoot.Instance.transform);

            var effectScore = worldCanvas.GetComponentInChildren<EffectScore>();
            effectScore.SetTracingTarget(controller.transform, info.ScorePosition, 1.05f);
            effectScore.GetComponent<Text>().text = "+" + score;

            // Only the label's pop-in carries the completion callback, and it passes the score
            // object along so that OnCompleteCreate can fade it.
            iTweenForGame.ScaleFrom(controller.gameObject, iTweenForGame.Hash("time", 0.05f, "scale", Vector3.zero,
                            "oncomplete", "OnCompleteCreate",
                            "oncompletetarget", controller.gameObject,
                            "oncompleteparams", effectScore.gameObject
                            ));
            iTweenForGame.ScaleFrom(effectScore.gameObject, iTweenForGame.Hash("time", 0.05f, "scale", Vector3.zero));

            return controller;
        }

        /// <summary>
        /// Receives the score object from the pop-in tween. The fade and the move are separate
        /// tweens, and each has its own completion callback.
        /// </summary>
        void OnCompleteCreate(GameObject score)
        {
            iTweenForGame.FadeTo(gameObject, iTweenForGame.Hash("time", EFFECT_TIME, "alpha", 0f, "easetype", iTweenForGame.EaseType.linear,
                        "oncomplete", "OnCompleteFadeTo", "oncompletetarget", this.gameObject));
            // Passes a value that falls linearly from 1 to 0 over 1 s to ChagneAlpha on the score
            // object on every update.
            iTweenForGame.ValueTo(score, iTweenForGame.Hash("from", 1f, "to", 0f, "onupdate", "ChagneAlpha", "onupdatetarget", score, "time", 1f, "easetype", iTweenForGame.EaseType.linear));

            // The target is fixed from the position at this moment: one unit up, easing out.
            iTweenForGame.MoveTo(gameObject, iTweenForGame.Hash("time", EFFECT_TIME,
                           "position", this.transform.position + Vector3.up * 1f,
                           "easetype", iTweenForGame.EaseType.easeOutQuart, "oncomplete", "OnCompleteMoveTo", "oncompletetarget", this.gameObject));
        }

        /// <summary>
        /// The fade and the move finish separately. Each callback sets its flag and destroys the
        /// label only if the other has already finished, so destruction happens once, whichever
        /// ends last.
        /// </summary>
        bool _isCompletedMoveTo = false;

        void OnCompleteMoveTo()
        {
            _isCompletedMoveTo = true;
            if (_isCompletedFadeTo)
            {
                OnCompleteAllITween();
            }
        }

        bool _isCompletedFadeTo = false;
        void OnCompleteFadeTo()
        {
            _isCompletedFadeTo = true;
            if (_isCompletedMoveTo)
            {
                OnCompleteAllITween();
            }
        }

        void OnCompleteAllITween()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Also called first in Execute. A value outside the three types plays nothing.
        /// </summary>
        public static void PlaySEByType(TextType type)
        {
            switch (type)
            {
                case TextType.Hot:
                    SoundManager.Instance.PlaySE(SEManager.SeConst.Hot);
                    break;

                case TextType.VeryHot:
                    SoundManager.Instance.PlaySE(SEManager.SeConst.VeryHot);
                    break;

                case TextType.HotHotHoooot:
                    SoundManager.Instance.PlaySE(SEManager.SeConst.HotHotHot);
                    break;
            }
        }
    }
}
