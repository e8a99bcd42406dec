/*
 * Charges a bonus while any Gimmick-layer collider stays inside a circle around this object.
 * Update polls for overlap each frame: a new touch starts the ring coroutine, and losing the touch
 * (or reaching Level Three in auto mode) starts a short delayed check that pays the bonus for the
 * level reached. GetLevel turns elapsed touch time, minus untouched gaps, into a level. That level
 * drives the ring spawn intervals, the colours, the points and the label shown. Ending a charge
 * stops the coroutine, replaces it with a fresh iterator, and finishes or fades the remaining
 * rings.
 */
using Jallavik.Data;
using Jallavik.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jallavik.Game
{
    public class ChargeCircle : BaseMonoBehaviour
    {
        /// <summary>
        /// Seconds StartLightCircleEffect waits after a touch starts before spawning its first
        /// ring.
        /// </summary>
        private const float DELAY_START_LIGHT_CIRCLE_EFFECT = 0.5f;

        //プレイヤーが円の中でいる時間の限界値（ボーナスレベル）
        //前にある整数よりも大きく、後の整数よりも小さい
        //レベル０では０ポイントになるため、bonusPoint分の空きを確保しなければいけない
        private int[] bonusPoint;
        private GameObject _playerSprite;
        private Quaternion _playerSpriteDefaultRotation;
        private Vector3 _playerDefaultScale;
        /// <summary>
        /// Game time when the current touch began, from which GetLevel measures the charge. It is
        /// serialized, but Update overwrites it at each new touch.
        /// </summary>
        [SerializeField]
        private float _collisionStartTime;
        /// <summary>
        /// Untouched seconds accrued while the effect waits between rings. GetLevel subtracts this
        /// value so gaps do not count as charge, and it is reset each time the effect starts.
        /// </summary>
        private float _ignoreTimeForLevel;

        [SerializeField]
        [Header("チャージするエリアに表示するサークル")]
        private SpriteRenderer _mockCirclePrefab;
        /// <summary>
        /// Instance of _mockCirclePrefab parented to this object and recoloured by level. It stays
        /// null when no prefab is set.
        /// </summary>
        private SpriteRenderer _mockCircle;

        /// <summary>
        /// Start()でStartCoroutineしたメソッド（エフェクトのCoroutine）が走っていたら真を返す
        /// </summary>
        private bool _isExecutingCoroutine;

        /// <summary>
        /// 非同期処理のなかで常にオブジェクト（円および繭）とのOnTriggerStay2Dが発生しているかどうかを保持する
        /// 最新のUpdateで発生していたら真を返す
        /// </summary>
        private bool _isExistTouchObjectInThisFrame;

        /// <summary>
        /// ボーナスを判定するスレッドがHotBonusのときに走っている
        /// （ボーナスを取ろうとしているから、ボーナス判定をめちゃくちゃ早くするために遅延させずにさっさとボーナス判定させる）
        /// </summary>
        private bool _isExecutingTryExecBonusWithDelay;

        [SerializeField]
        [Header("チャージ時に表示されるサークル")]
        private SpriteRenderer _lightCirclePrefab;
        /// <summary>
        /// Iterator for StartLightCircleEffect. An iterator cannot be rerun, so
        /// StopLightCircleEffect replaces it with a fresh one after each stop.
        /// </summary>
        private IEnumerator _effectCoroutine;
        /// <summary>
        /// Rings still shrinking. Each ring removes itself from this list when its tween ends.
        /// </summary>
        private List<SpriteRenderer> _lightCircles = new List<SpriteRenderer>();



        /// <summary>
        /// Values double as offsets and name suffixes: bonusPoint and TextType are indexed by level
        /// minus one, while GetColor and GetEffectBonusStars append the member name, such as "Two",
        /// to master-data keys.
        /// </summary>
        enum Level
        {
            NoTouch = -1, // タッチしていない状態
            TouchStart = 0, // タッチを開始した直後レベル1から制度をよくするために遅延させる時間
            One = 1,
            Two = 2,
            Three = 3
        }

        private float LevelOneTime { get; set; }

        private float LevelTwoTime { get; set; }

        private float LevelThreeTime { get; set; }
        private int LevelOneBonusPoint { get; set; }
        private int LevelTwoBonusPoint { get; set; }
        private int LevelThreeBonusPoint { get; set; }
        private float DelayCheckBonus { get; set; }
        private bool IsAutoBonusMode { get; set; }

        /// <summary>
        /// Reads tuning values from master data, falling back to the given defaults. ColliderRadius
        /// must be set before the area circle is scaled below. bonusPoint holds the points for
        /// levels One to Three in order, with defaults 3, 5 and 10.
        /// </summary>
        void Awake()
        {
            ColliderRadius = DataController.GetPropertyFromMasterData<float>(typeof(ChargeCircle), () => ColliderRadius, 2.5f);
            LevelOneTime = DataController.GetPropertyFromMasterData<float>(typeof(ChargeCircle), () => LevelOneTime, 1);
            LevelTwoTime = DataController.GetPropertyFromMasterData<float>(typeof(ChargeCircle), () => LevelTwoTime, 2);
            LevelThreeTime = DataController.GetPropertyFromMasterData<float>(typeof(ChargeCircle), () => LevelThreeTime, 3);
            LevelOneBonusPoint = DataController.GetPropertyFromMasterData<int>(typeof(ChargeCircle), () => LevelOneBonusPoint, 3);
            LevelTwoBonusPoint = DataController.GetPropertyFromMasterData<int>(typeof(ChargeCircle), () => LevelTwoBonusPoint, 5);
            LevelThreeBonusPoint = DataController.GetPropertyFromMasterData<int>(typeof(ChargeCircle), () => LevelThreeBonusPoint, 10);
            DelayCheckBonus = DataController.GetPropertyFromMasterData<float>(typeof(ChargeCircle), () => DelayCheckBonus, 0.25f);
            IsAutoBonusMode = DataController.GetPropertyFromMasterData<bool>(typeof(ChargeCircle), () => IsAutoBonusMode, true);
            bonusPoint = new int[] { LevelOneBonusPoint, LevelTwoBonusPoint, LevelThreeBonusPoint };

            _playerSprite = transform.GetComponentInChildren<SpriteRenderer>().gameObject;
            _playerSpriteDefaultRotation = transform.rotation;
            _playerDefaultScale = _playerSprite.transform.localScale;

            if (_mockCirclePrefab)
            { //既にprefabが登録されているリソース(WallSampleCircle)を実行した時、ＭＯＣＫ用prefabがnullになるのを防ぐため

                _mockCircle = Instantiate<SpriteRenderer>(_mockCirclePrefab);
                _mockCircle.transform.SetParent(transform, false);
                // Scaled by ColliderRadius times 3.7, the same factor ExecLightCircleEffect uses,
                // so rings start at the area circle's size.
                _mockCircle.transform.localScale *= ColliderRadius * 3.7f;

                _mockCircle.color = GetColor(false, (int)Level.NoTouch);
            }
        }

        /// <summary>
        /// Only builds the iterator. Update starts it when something first touches the area.
        /// </summary>
        void Start()
        {
            _effectCoroutine = StartLightCircleEffect();
        }


        /// <summary>
        /// Reads the level before StopLightCircleEffect, which ends the rings for that same level.
        /// It then clears _isExecutingCoroutine so the next touch in Update starts a new charge.
        /// Only levels One to Three pay; NoTouch or TouchStart ends the charge with nothing and
        /// returns false.
        /// </summary>
        private bool TryExecBonus()
        {
            int level = GetLevel();
            StopLightCircleEffect();

            _isExecutingCoroutine = false;

            if (0 < level)
            {
                ExecBonus(level);
            }

            return 0 < level;
        }
        /// <summary>
        /// Charge time is now minus touch start minus untouched time, compared strictly from the
        /// top level down. With defaults 1, 2 and 3: 2.5 s gives Two, exactly 1 s gives TouchStart,
        /// and 0 or less gives NoTouch.
        /// </summary>
        private int GetLevel()
        {
            int level = (int)Level.NoTouch;
            float time = GameTimeController.Time - _collisionStartTime - _ignoreTimeForLevel;

            if (LevelThreeTime < time) level = (int)Level.Three;
            else if (LevelTwoTime < time) level = (int)Level.Two;
            else if (LevelOneTime < time) level = (int)Level.One;
            else if (0 < time) level = (int)Level.TouchStart;

            return level;
        }

        /// <summary>
        /// Returns the seconds from the previous level to the given one, so callers pass GetLevel()
        /// + 1. With defaults, levels 1, 2 and 3 each give 1 s, and level 4 (asked once Three is
        /// reached) repeats the Three interval. Any other value logs an error and returns -1.
        /// </summary>
        private float GetChargeTime(int level)
        {//+1して呼び出さなければいけない
            if (level == ((int)Level.One))
                return LevelOneTime - 0.5f + 0.5f;
            if (level == ((int)Level.Two))
                return LevelTwoTime - LevelOneTime;
            if (level == ((int)Level.Three))
                return LevelThreeTime - LevelTwoTime;
            if (level == ((int)Level.Three + 1))//レベル3到達後の呼び出し
                return LevelThreeTime - LevelTwoTime;//前ステップと同じ時間を使う
            Debug.LogError("存在しないlevelです：" + level);
            return -1;
        }

        /// <summary>
        /// Builds a key such as "NumEffectBonusStarsTwo", with a default of 5 stars.
        /// </summary>
        private int GetEffectBonusStars(int level)
        {
            string propertyName = "NumEffectBonusStars" + (Level)level;
            return DataController.GetPropertyFromMasterData<int>("ChargeCircle", propertyName, 5);
        }

        /// <summary>
        /// Called only with levels 1 to 3. With defaults, level 2 pays bonusPoint[1] = 5 and shows
        /// VeryHot, the second TextType value. The star effect is parented here so it moves with
        /// the circle.
        /// </summary>
        private void ExecBonus(int level)
        {
            int bonus = bonusPoint[level - 1];
            GameController.SuccessBonus(bonus);

            var effectGo = ChargeEffect.ExecChargeEffect(transform.position, GetEffectBonusStars(level));
            effectGo.transform.SetParent(transform, true);

            ScaleEffect(level);

            BonusTextController.Execute((BonusTextController.TextType)Enum.GetValues(typeof(BonusTextController.TextType)).GetValue(level - 1),
                       bonus, transform.position);
        }

        /// <summary>
        /// プレイヤーのスプライトをスケールさせるiTweenアクションを加える。
        /// あくまで対象は円を当てている時のスケーリング
        /// </summary>
        /// <param name="level">スケーリングの大きさを求めるためにチャージのレベルを受け取る</param>
        private void ScaleEffect(int level)
        {
            // Stops any running tween on the sprite and restores the rotation captured in Awake,
            // so a bonus during an earlier pulse starts from the same pose.
            iTweenForGame.Stop(_playerSprite);
            _playerSprite.transform.rotation = _playerSpriteDefaultRotation;

            iTweenForGame.RotateBy(_playerSprite, iTweenForGame.Hash("z", -1, "time", 0.3f));

            // Grows to twice the default scale over 0.15 s, then the delayed tween shrinks it back
            // over the next 0.15 s, matching the 0.3 s spin.
            iTweenForGame.ScaleTo(_playerSprite, iTweenForGame.Hash("time", 0.15f, "scale", _playerDefaultScale * 2f, "easetype", iTweenForGame.EaseType.easeInCirc));
            iTweenForGame.ScaleTo(_playerSprite, iTweenForGame.Hash("time", 0.15f, "scale", _playerDefaultScale, "delay", 0.15f, "easetype", iTweenForGame.EaseType.easeOutCirc));

        }

        // Update is called once per frame
        void Update()
        {
            // The ring coroutine reads this flag instead of querying physics itself.
            _isExistTouchObjectInThisFrame = IsExistTouchObject();

            // There are three states. When idle, a touch starts a charge. When charging and the
            // touch is lost (or auto mode has reached Three), the delayed check starts once. When
            // charging and touched again while the check waits, the check is cancelled so the
            // charge continues.
            if (!_isExecutingCoroutine)
            {
                if (_isExistTouchObjectInThisFrame)
                {
                    _collisionStartTime = GameTimeController.Time;
                    StartCoroutine(_effectCoroutine);
                    _isExecutingCoroutine = true;
                }

            }
            else if (!_isExistTouchObjectInThisFrame || (IsAutoBonusMode && GetLevel() == (int)Level.Three))
            {
                // 同時に動かしていないので動かすようにする
                if (!_isExecutingTryExecBonusWithDelay)
                {
                    // Started by name because StopCoroutine(string) stops only coroutines started
                    // that way. The coroutine sets its flag before its first yield, so the flag is
                    // already true when this call returns.
                    StartCoroutine("TryExecBonusWithDelay");
                }
            }
            else if (_isExecutingTryExecBonusWithDelay) // ボーナスを取ろうとしてるのでさっさとボーナスを判定
            {
                // 遅延していた Coroutine を中止する
                StopCoroutine("TryExecBonusWithDelay");
                _isExecutingTryExecBonusWithDelay = false;
            }

            // The area colour follows the current level only while something is touching.
            if (_isExistTouchObjectInThisFrame)
            {
                Color col = GetColorArea();
                _mockCircle.color = col;
            }
        }


        /// <summary>
        /// タップを離したときの余韻を楽しみたいために、少し遅延をさせた上でのボーナス判定を行うために使用
        /// </summary>
        private IEnumerator TryExecBonusWithDelay()
        {
            var startTime = GameTimeController.Time;

            // 遅延を行う
            _isExecutingTryExecBonusWithDelay = true;
            // Waits up to DelayCheckBonus seconds (default 0.25) but stops early once Three is
            // reached. If the touch returns meanwhile, Update stops this coroutine before
            // TryExecBonus runs.
            while (GetLevel() < (int)Level.Three && (GameTimeController.Time - startTime) < DelayCheckBonus)
            {
                yield return null;
            }

            TryExecBonus();
            _isExecutingTryExecBonusWithDelay = false;
        }

        private float ColliderRadius { get; set; }


        /// <summary>
        /// Returns true when any collider on the "Gimmick" layer overlaps a circle of radius
        /// ColliderRadius (default 2.5) around this object.
        /// </summary>
        private bool IsExistTouchObject()
        {
            int layerMask = 1 << LayerMask.NameToLayer("Gimmick");

            Collider2D col = Physics2D.OverlapCircle(transform.position, ColliderRadius, layerMask);

            if (col != null)
            {
                return true;
            }
            else return false;
        }


        /// <summary>
        /// After a 0.5 s wait, spawns a ring, then waits until both the next level's charge time
        /// has passed and something is touching. Frames without a touch add their time to
        /// _ignoreTimeForLevel, so a 0.3 s gap makes GetLevel read 0.3 s less. Runs until
        /// StopLightCircleEffect stops it.
        /// </summary>
        IEnumerator StartLightCircleEffect()
        {
            float previousCreatedTime = GameTimeController.Time;
            _ignoreTimeForLevel = 0;
            while (GameTimeController.Time - previousCreatedTime < DELAY_START_LIGHT_CIRCLE_EFFECT)
            {
                yield return null;
            }

            while (true)
            {
                ExecLightCircleEffect();
                previousCreatedTime = GameTimeController.Time;

                // The spawn interval equals the time to the next level, so each ring finishes
                // shrinking as that level is reached.
                float nextInterval = GetChargeTime(GetLevel() + 1);
                while (!_isExistTouchObjectInThisFrame || (GameTimeController.Time - previousCreatedTime) < nextInterval)
                {
                    if (!_isExistTouchObjectInThisFrame)
                    {
                        _ignoreTimeForLevel += GameTimeController.DeltaTime;
                    }

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Stops the effect, prepares a fresh iterator for the next touch, then ends the existing
        /// rings according to the current level.
        /// </summary>
        private void StopLightCircleEffect()
        {
            StopCoroutine(_effectCoroutine);
            _effectCoroutine = StartLightCircleEffect();
            OnEndCircleEffect(GetLevel());
        }

        /// <summary>
        /// The key is built as prefix + "Color" + level name, for example "AreaColorTwo". With no
        /// entry, it falls back to a white-to-red blend by level / 3 at half alpha: Two gives two
        /// thirds red, Three full red, and NoTouch's -1/3 clamps to white.
        /// </summary>
        private Color GetColor(bool isCircle, int level)
        {
            string prefix = isCircle ? "Circle" : "Area";
            string propertyName = prefix + "Color" + (Level)level;
            string colorText = DataController.GetPropertyFromMasterData<string>("ChargeCircle", propertyName, string.Empty);

            if (colorText == null || colorText.Equals(string.Empty))
            {
                Color col = Color.Lerp(Color.white, Color.red, level / 3f);
                col.a = 0.5f;
                return col;
            }
            else
            {
                return DataPaser.ParseColor(colorText);
            }
        }

        private Color GetColorCircle()
        {
            return GetColor(true, GetLevel());
        }

        private Color GetColorArea()
        {
            return GetColor(false, GetLevel());
        }

        /// <summary>
        /// A ring's colour is fixed at creation from the level at that moment.
        /// </summary>
        private SpriteRenderer CreateCircleEffect()
        {
            SpriteRenderer sr = Instantiate(_lightCirclePrefab);
            sr.color = GetColorCircle();
            sr.transform.SetParent(transform, false);
            return sr;
        }

        /// <summary>
        /// 円状に縮小した後に消える
        /// </summary>
        private void ExecLightCircleEffect()
        {
            // Shrinks from the area circle's size to zero over the time to the next level. The
            // tween name lets OnEndCircleEffect stop it, and on completion the ring leaves
            // _lightCircles and is destroyed.
            float time = GetChargeTime(GetLevel() + 1);

            SpriteRenderer sr = CreateCircleEffect();
            sr.transform.localScale *= ColliderRadius * 3.7f;
            _lightCircles.Add(sr);
            iTweenForGame.ScaleTo(sr.gameObject, iTweenForGame.Hash("name", "ExecLightCircleEffect", "scale", Vector3.one * 0f, "time", time,
                "oncompletetarget", this.gameObject, "oncompleteparams", sr,
                "oncomplete", "OnCompleteLightCircleScaleAction", "easetype", iTweenForGame.EaseType.linear
                ));
        }

        void OnCompleteLightCircleScaleAction(SpriteRenderer obj)
        {
            RemoveFromCircles(obj);
            GameObject.Destroy(obj.gameObject);
        }

        void RemoveFromCircles(SpriteRenderer obj)
        {
            _lightCircles.Remove(obj);
        }

        void OnCompleteLightCircleFadeAction(GameObject obj)
        {
            Destroy(obj);
        }

        /// <summary>
        /// On a bonus, every shrinking ring is finished at once. One new ring then grows from zero
        /// to 5.4 times scale over 0.5 s while fading over the same 0.5 s, and is destroyed when
        /// the growth ends. Meanwhile the area returns to the NoTouch colour over 0.2 s.
        /// </summary>
        void OnEndCircleEffect(int level)
        {
            Vector3 damageRatio = Vector3.one * 3 * 1.8f;
            if (level > 0)
            {//ボーナスの時
                //前回のLightCircleを最後の大きさにアニメートする
                for (int i = (_lightCircles.Count - 1); 0 <= i; i--)
                {
                    var circle = _lightCircles[i];

                    //前回のcircleを無理矢理更新
                    iTweenForGame.StopByName(circle.gameObject, "ExecLightCircleEffect");
                    OnCompleteLightCircleScaleAction(circle);
                }
                //ボーナス時は一番最後はフェードアウトもあるけど、タップして終わらない限りは大きくなっていき、大きさだけ行き着く。
                SpriteRenderer circleEffectGo = CreateCircleEffect();
                StartCoroutine(FadeOutCircle(circleEffectGo, 0.5f));
                StartCoroutine(AreaColorTo(this._mockCircle, GetColor(false, (int)Level.NoTouch), 0.2f));

                circleEffectGo.gameObject.transform.localScale = Vector3.one * 0;
                iTweenForGame.ScaleTo(circleEffectGo.gameObject, iTweenForGame.Hash("name", "ExecLightCircleEffect", "scale", damageRatio, "time", 0.5f,
                    "oncompletetarget", this.gameObject, "oncompleteparams", circleEffectGo.gameObject,
                    "oncomplete", "OnCompleteLightCircleFadeAction", "easetype", iTweenForGame.EaseType.linear));
            }
            else
            {//ボーナスしてない時はチャージを円が終わる前にブレイクした場合
                // Without a bonus, rings only fade over 0.2 s. They stay in _lightCircles and keep
                // shrinking until their own tween destroys them.
                for (int i = (_lightCircles.Count - 1); 0 <= i; i--)
                {
                    var circle = _lightCircles[i];
                    StartCoroutine(FadeOutCircle(circle, 0.2f));
                    StartCoroutine(AreaColorTo(this._mockCircle, GetColor(false, (int)Level.NoTouch), 0.2f));
                }
            }
        }

        /// <summary>
        /// Blends from the starting colour to the target over the given seconds of game time.
        /// Color.Lerp clamps, so the last frame, whose ratio is 1 or more, sets the target exactly.
        /// </summary>
        private IEnumerator AreaColorTo(SpriteRenderer circle, Color to, float time)
        {
            var startTime = GameTimeController.Time;
            float elapsedRatio = (GameTimeController.Time - startTime) / time;
            Color originColor = circle.color;

            while (elapsedRatio < 1f)
            {
                elapsedRatio = (GameTimeController.Time - startTime) / time;
                Color col = Color.Lerp(originColor, to, elapsedRatio);
                circle.color = col;
                yield return null;
            }
        }

        /// <summary>
        /// Lowers alpha from its starting value by the elapsed ratio and keeps the current RGB each
        /// frame. A starting alpha of 0.5 becomes 0.25 halfway through.
        /// </summary>
        private IEnumerator FadeOutCircle(SpriteRenderer circle, float time)
        {
            var startTime = GameTimeController.Time;
            float elapsedRatio = (GameTimeController.Time - startTime) / time;
            // The ring's own colour fades, as AreaColorTo does; its material would be copied for
            // each ring and never freed.
            Color originColor = circle.color;

            while (elapsedRatio < 1f)
            {
                // Unity's null check catches a ring removed by its own tween before the fade
                // finished.
                if (circle == null)
                {
                    yield break;
                }

                elapsedRatio = (GameTimeController.Time - startTime) / time;
                Color col = circle.color;
                col.a = (1f - elapsedRatio) * originColor.a;
                circle.color = col;
                yield return null;
            }
        }
    }
}
