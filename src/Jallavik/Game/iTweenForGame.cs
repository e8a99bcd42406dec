/*
 * A small tweening system in which each tween is its own component, added to the target and
 * configured from a key/value Hashtable. A static entry point adds the component, and Setup copies
 * the timing and easing options. Update counts down the delay; TweenStart then reads start values
 * from the object as they are at that moment and stops running tweens of the same kind. Each
 * frame, Apply turns elapsed time into an eased ratio and writes scale, position, rotation, alpha
 * or a sent value. TweenComplete sends oncomplete and destroys the component; Stop and StopByName
 * destroy it without sending anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Jallavik.Game{
/// <summary>
/// ゲーム用の小さなiTween。
/// 1つのトゥイーンが1つのコンポーネントで、対象のGameObjectにAddComponentされ、
/// Updateで進み、終わったらoncompleteを送って自分を消す。
/// 引数はiTweenと同じくHash("key", value, ...)で渡す。
/// 使えるキー: time, delay, easetype, ignoretimescale, name, scale, position, x, y, z,
/// islocal, alpha, from, to, onupdate, onupdatetarget, oncomplete, oncompletetarget,
/// oncompleteparams
/// </summary>
public class iTweenForGame : MonoBehaviour {

		/// <summary>
		/// イージングの種類（ゲームで使っているものだけ）。
		/// 指定がない時はiTweenと同じくeaseOutExpoになる。
		/// </summary>
		public enum EaseType
		{
			/// <summary>
			/// Ease returns t unchanged for linear, and also for any value outside these names.
			/// </summary>
			linear,
			easeOutBack,
			easeOutQuart,
			easeInCirc,
			easeOutCirc,
		}

		/// <summary>
		/// トゥイーンの種類。同じ種類のトゥイーンが同じオブジェクトで動き出すと、
		/// 先に動いていた方は止まる（iTweenと同じ）。値のトゥイーンは止めない。
		/// </summary>
		private enum TweenType
		{
			Scale,
			Move,
			Fade,
			Value,
			Rotate,
			Shake,
		}

		// 指定がない時のデフォルト値（iTweenと同じ）
		private const float DEFAULT_TIME = 1.0f;
		private const float DEFAULT_DELAY = 0.0f;

		// ---- 引数 ----
		private TweenType _type;
		/// <summary>
		/// This is the caller's table, not a copy (ScaleFrom alone clones it). It is read again at
		/// start, on every frame for onupdate, and at the end for oncomplete, so changes the caller
		/// makes to it later take effect.
		/// </summary>
		private Hashtable _args;
		private string _name;
		private float _time;
		private float _delay;
		/// <summary>
		/// This flag is needed because EaseType has no member for the default easeOutExpo. Without
		/// it, an unset _easeType would read as linear, its zero value.
		/// </summary>
		private bool _hasEaseType;
		private EaseType _easeType;
		private bool _ignoreTimeScale;
		private bool _isLocal;

		// ---- 状態 ----
		private bool _isRunning = false;	// 遅延が終わって動いている
		private bool _isStopped = false;	// 止められた、または終わった
		/// <summary>
		/// Counts from the end of the delay, not from Launch.
		/// </summary>
		private float _elapsed = 0f;

		// Scale / Move
		private Vector3 _startVector;
		private Vector3 _endVector;

		// Rotate / Shake
		private Vector3 _startAngles;
		/// <summary>
		/// In degrees. For Shake it is the largest swing on each axis; for Rotate it is the total
		/// turn, after turns are multiplied by 360.
		/// </summary>
		private Vector3 _amount;

		// Fade
		private float _targetAlpha;
		private List<SpriteRenderer> _spriteRenderers = new List<SpriteRenderer>();
		/// <summary>
		/// These lists run in parallel with the renderer lists: each alpha is the start alpha of
		/// the object at the same index, captured in TweenStart.
		/// </summary>
		private List<float> _spriteRendererAlphas = new List<float>();
		private List<Renderer> _renderers = new List<Renderer>();
		private List<float> _rendererAlphas = new List<float>();
		private List<Graphic> _graphics = new List<Graphic>();
		private List<float> _graphicAlphas = new List<float>();

		// Value
		private float _from;
		private float _to;


		#region 引数

		/// <summary>
		/// "key", value, "key", value ... の並びからHashtableを作る。
		/// </summary>
		public static Hashtable Hash(params object[] args)
		{
			// An odd count would leave a key without a value, so the method throws before building
			// anything.
			if (args.Length % 2 != 0) {
				throw new ArgumentException("iTweenForGame.Hash: キーと値は対で渡すこと (" + args.Length + " 個)");
			}
			Hashtable hashTable = new Hashtable(args.Length / 2);
			for (int i = 0; i < args.Length; i += 2) {
				// Hashtable.Add throws ArgumentException on a repeated key, so each key may appear
				// only once.
				hashTable.Add(args[i], args[i + 1]);
			}
			return hashTable;
		}

		private static bool Has(Hashtable args, string key)
		{
			// A key that is present with a null value counts as absent, so passing null falls back
			// to the default.
			return args.ContainsKey(key) && args[key] != null;
		}

		// 数値はintやdoubleで渡されることもある ("z", -1 など)
		private static float GetFloat(Hashtable args, string key, float defaultValue)
		{
			if (!Has(args, key)) {
				return defaultValue;
			}
			// Convert.ToSingle accepts int, double or float alike. A value of a type it cannot
			// convert throws.
			return Convert.ToSingle(args[key]);
		}

		private static bool GetBool(Hashtable args, string key, bool defaultValue)
		{
			if (!Has(args, key)) {
				return defaultValue;
			}
			return Convert.ToBoolean(args[key]);
		}

		#endregion


		#region 公開メソッド

		/// <summary>
		/// 指定したスケール（"scale"）にすぐにして、元のスケールに戻していく。
		/// </summary>
		public static void ScaleFrom(GameObject target, Hashtable args)
		{
			// The scale is read before it is overwritten. The clone leaves the caller's table
			// unchanged while its scale becomes the target. Example: with localScale (1,1,1) and
			// scale (0,0,0), the object jumps to 0 now and grows back to 1 once the delay ends.
			Vector3 original = target.transform.localScale;
			if (Has(args, "scale")) {
				target.transform.localScale = (Vector3)args["scale"];
			}
			Hashtable launchArgs = (Hashtable)args.Clone();
			launchArgs["scale"] = original;
			Launch(target, TweenType.Scale, launchArgs);
		}

		/// <summary>
		/// ローカルスケールを"scale"にしていく。
		/// </summary>
		public static void ScaleTo(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Scale, args);
		}

		/// <summary>
		/// 位置を"position"（または"x","y","z"の軸ごと）にしていく。
		/// "islocal"がtrueならlocalPosition、でなければワールドのposition。
		/// </summary>
		public static void MoveTo(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Move, args);
		}

		/// <summary>
		/// 自分と子のレンダラー、UIのGraphicの色のアルファを"alpha"にしていく。
		/// </summary>
		public static void FadeTo(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Fade, args);
		}

		/// <summary>
		/// "from"から"to"まで値を変えて、毎フレーム"onupdate"の名前のメソッドに
		/// "onupdatetarget"（なければtarget）へSendMessageで今の値を送る。
		/// </summary>
		public static void ValueTo(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Value, args);
		}

		/// <summary>
		/// "x","y","z"の角度（度）だけランダムに揺らし、時間とともに揺れを小さくする。
		/// 終わったら元の回転に戻す。
		/// </summary>
		public static void ShakeRotation(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Shake, args);
		}

		/// <summary>
		/// "x","y","z"の回転数（1 = 360度）だけ自分の軸で回す。
		/// </summary>
		public static void RotateBy(GameObject target, Hashtable args)
		{
			Launch(target, TweenType.Rotate, args);
		}

		/// <summary>
		/// オブジェクトの全てのトゥイーンを止める（oncompleteは送らない）。
		/// </summary>
		public static void Stop(GameObject target)
		{
			foreach (iTweenForGame tween in target.GetComponents<iTweenForGame>()) {
				tween.Dispose();
			}
		}

		/// <summary>
		/// オブジェクトの"name"が一致するトゥイーンを止める（oncompleteは送らない）。
		/// </summary>
		public static void StopByName(GameObject target, string name)
		{
			foreach (iTweenForGame tween in target.GetComponents<iTweenForGame>()) {
				if (tween._name == name) {
					tween.Dispose();
				}
			}
		}

		#endregion


		private static void Launch(GameObject target, TweenType type, Hashtable args)
		{
			// Every call adds a new component, so several tweens can sit on one object until
			// TweenStart's conflict check removes older ones of the same type.
			iTweenForGame tween = target.AddComponent<iTweenForGame>();
			tween.Setup(type, args);
		}

		private void Setup(TweenType type, Hashtable args)
		{
			_type = type;
			_args = args;
			// The cast throws if name is not a string.
			_name = Has(args, "name") ? (string)args["name"] : null;
			_time = GetFloat(args, "time", DEFAULT_TIME);
			_delay = GetFloat(args, "delay", DEFAULT_DELAY);
			_hasEaseType = Has(args, "easetype");
			if (_hasEaseType) {
				_easeType = (EaseType)args["easetype"];
			}
			_ignoreTimeScale = GetBool(args, "ignoretimescale", false);
			_isLocal = GetBool(args, "islocal", false);
		}

		/// <summary>
		/// Delay example: with delay 0.5 and frames of 0.2, the delay falls to 0.3, then 0.1, then
		/// −0.1. That third frame starts the tween and advances it by only the 0.1 left over, so
		/// with time 1 it reaches a percentage of 0.1.
		/// </summary>
		void Update()
		{
			if (_isStopped) {
				return;
			}

			// With ignoretimescale, the tween keeps running while Time.timeScale is 0.
			float deltaTime = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

			if (!_isRunning) {
				// 遅延を待つ
				_delay -= deltaTime;
				if (_delay > 0f) {
					return;
				}
				// 遅延を超えた分だけ進める
				deltaTime = -_delay;
				TweenStart();
			}

			_elapsed += deltaTime;
			// A time of 0 or less finishes on the first running frame at the full value and avoids
			// a division by zero. Otherwise, for example, elapsed 0.25 with time 0.5 gives 0.5.
			float percentage = (_time > 0f) ? Mathf.Clamp01(_elapsed / _time) : 1f;
			Apply(percentage);

			// Apply runs first, so the final value is written before oncomplete is sent.
			if (percentage >= 1f) {
				TweenComplete();
			}
		}

		/// <summary>
		/// 遅延が終わった時点の値を開始値にする（遅延中に他のトゥイーンで変わった値から始める）。
		/// </summary>
		private void TweenStart()
		{
			_isRunning = true;
			// The check runs when the delay ends, not at Launch, so a delayed tween leaves a
			// running one alone until it actually starts.
			ConflictCheck();

			Transform trans = transform;
			switch (_type) {
			case TweenType.Scale:
				_startVector = trans.localScale;
				// Without scale, the end equals the start, and the tween holds still for its time.
				_endVector = Has(_args, "scale") ? (Vector3)_args["scale"] : _startVector;
				break;

			case TweenType.Move:
				_startVector = _isLocal ? trans.localPosition : trans.position;
				_endVector = Has(_args, "position") ? (Vector3)_args["position"] : _startVector;
				// Per-axis x, y and z override the matching component of position, or of the start
				// when position is absent. Example: start (1,2,3) with only y = 5 gives an end of
				// (1,5,3).
				_endVector = new Vector3(
					GetFloat(_args, "x", _endVector.x),
					GetFloat(_args, "y", _endVector.y),
					GetFloat(_args, "z", _endVector.z));
				break;

			case TweenType.Rotate:
			case TweenType.Shake:
				_startAngles = trans.localEulerAngles;
				_amount = new Vector3(GetFloat(_args, "x", 0f), GetFloat(_args, "y", 0f), GetFloat(_args, "z", 0f));
				if (_type == TweenType.Rotate) {
					// 回転数から角度へ
					_amount = _amount * 360f;
				}
				break;

			case TweenType.Fade:
				_targetAlpha = GetFloat(_args, "alpha", 0f);
				// With false, objects that are inactive at start are left out and are never faded,
				// even if they become active later.
				foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(false)) {
					SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
					if (spriteRenderer != null) {
						_spriteRenderers.Add(spriteRenderer);
						_spriteRendererAlphas.Add(spriteRenderer.color.a);
					}
					else {
						_renderers.Add(renderer);
						// Reading renderer.material gives this renderer its own material instance,
						// so other renderers sharing the material are not faded.
						_rendererAlphas.Add(renderer.material.color.a);
					}
				}
				foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>(false)) {
					_graphics.Add(graphic);
					_graphicAlphas.Add(graphic.color.a);
				}
				break;

			case TweenType.Value:
				_from = GetFloat(_args, "from", 0f);
				_to = GetFloat(_args, "to", 0f);
				break;
			}
		}

		/// <summary>
		/// 同じオブジェクトで同じ種類のトゥイーンが動いていたら、そちらを止める。
		/// </summary>
		private void ConflictCheck()
		{
			// Value tweens never stop others. Because every check compares equal types, they are
			// never stopped by others either.
			if (_type == TweenType.Value) {
				return;
			}
			foreach (iTweenForGame tween in GetComponents<iTweenForGame>()) {
				// Only tweens already past their delay are stopped. A same-type tween that is
				// still waiting keeps waiting, and it will stop this one when it starts.
				if (tween != this && tween._isRunning && !tween._isStopped && tween._type == _type) {
					tween.Dispose();
				}
			}
		}

		private void Apply(float percentage)
		{
			Transform trans = transform;
			switch (_type) {
			case TweenType.Scale:
				trans.localScale = LerpVector(_startVector, _endVector, Ease(percentage));
				break;

			case TweenType.Move:
				if (_isLocal) {
					trans.localPosition = LerpVector(_startVector, _endVector, Ease(percentage));
				}
				else {
					trans.position = LerpVector(_startVector, _endVector, Ease(percentage));
				}
				break;

			case TweenType.Rotate:
				// 自分の軸で回す
				trans.localEulerAngles = _startAngles + _amount * Ease(percentage);
				break;

			case TweenType.Shake:
				// Example: with x = 10 at percentage 0.25, diff is 0.75 and the x offset is random
				// within −7.5 to 7.5. It shrinks to nothing and is then reset exactly on the last
				// frame.
				if (percentage >= 1f) {
					// 元の回転に戻す
					trans.localEulerAngles = _startAngles;
				}
				else {
					// 揺れは時間とともに小さくなる（イージングは使わない）
					float diff = 1f - percentage;
					Vector3 shake = new Vector3(
						UnityEngine.Random.Range(-_amount.x * diff, _amount.x * diff),
						UnityEngine.Random.Range(-_amount.y * diff, _amount.y * diff),
						UnityEngine.Random.Range(-_amount.z * diff, _amount.z * diff));
					trans.localEulerAngles = _startAngles + shake;
				}
				break;

			case TweenType.Fade:
				ApplyAlpha(Ease(percentage));
				break;

			case TweenType.Value:
				// Example: from 0 to 100, linear, at percentage 0.3 gives 30.
				float value = _from + (_to - _from) * Ease(percentage);
				if (Has(_args, "onupdate")) {
					GameObject updateTarget = Has(_args, "onupdatetarget") ? (GameObject)_args["onupdatetarget"] : gameObject;
					// Unity's bool check skips the message when the target has been destroyed. A
					// value that is not a GameObject throws at the cast above.
					if (updateTarget) {
						updateTarget.SendMessage((string)_args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
					}
				}
				break;
			}
		}

		private void ApplyAlpha(float ratio)
		{
			for (int i = 0; i < _spriteRenderers.Count; i++) {
				SpriteRenderer spriteRenderer = _spriteRenderers[i];
				// Renderers destroyed since the start are skipped; keeping them in the list keeps
				// each index matched to its stored alpha.
				if (!spriteRenderer) {
					continue;
				}
				Color color = spriteRenderer.color;
				color.a = LerpFloat(_spriteRendererAlphas[i], _targetAlpha, ratio);
				spriteRenderer.color = color;
			}
			for (int i = 0; i < _renderers.Count; i++) {
				Renderer renderer = _renderers[i];
				if (!renderer) {
					continue;
				}
				Color color = renderer.material.color;
				color.a = LerpFloat(_rendererAlphas[i], _targetAlpha, ratio);
				renderer.material.color = color;
			}
			for (int i = 0; i < _graphics.Count; i++) {
				Graphic graphic = _graphics[i];
				if (!graphic) {
					continue;
				}
				Color color = graphic.color;
				color.a = LerpFloat(_graphicAlphas[i], _targetAlpha, ratio);
				graphic.color = color;
			}
		}

		/// <summary>
		/// 最後の値を当てた後：止めて、oncompleteを送って、自分を消す。
		/// </summary>
		private void TweenComplete()
		{
			_isRunning = false;
			_isStopped = true;
			// Once the component is disabled, Update stops being called even before Destroy takes
			// effect.
			enabled = false;
			// The finally block destroys the component even when a cast or the send throws.
			try {
				if (Has(_args, "oncomplete")) {
					GameObject completeTarget = Has(_args, "oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
					if (completeTarget) {
						object completeParams = Has(_args, "oncompleteparams") ? _args["oncompleteparams"] : null;
						// DontRequireReceiver means nothing happens if no method of that name
						// exists on the target.
						completeTarget.SendMessage((string)_args["oncomplete"], completeParams, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			finally {
				Destroy(this);
			}
		}

		/// <summary>
		/// 途中で止める。Destroyはフレームの最後なので、それまで動かないようにする。
		/// </summary>
		private void Dispose()
		{
			_isRunning = false;
			_isStopped = true;
			enabled = false;
			Destroy(this);
		}


		#region イージング

		private static Vector3 LerpVector(Vector3 start, Vector3 end, float ratio)
		{
			// easeOutBackは1を超えるのでクランプしない
			return start + (end - start) * ratio;
		}

		private static float LerpFloat(float start, float end, float ratio)
		{
			return start + (end - start) * ratio;
		}

		/// <summary>
		/// 0〜1の進み具合をイージングした割合にする。最後は必ず1（終わりの値ちょうど）。
		/// </summary>
		private float Ease(float t)
		{
			// The default curve would give 1 − 2^−10 ≈ 0.99902 at t = 1, so this check is what
			// makes the end value exact.
			if (t >= 1f) {
				return 1f;
			}
			if (!_hasEaseType) {
				// easeOutExpo（iTweenのデフォルト）
				return 1f - Mathf.Pow(2f, -10f * t);
			}
			switch (_easeType) {
			case EaseType.easeOutBack: {
				// Example: at t = 0.5, u = −0.5 and the result is 0.25 × 0.35079 + 1 ≈ 1.0877.
				// This is an overshoot past the end, which the unclamped lerp keeps.
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			}
			case EaseType.easeOutQuart: {
				float u = t - 1f;
				// Example: at t = 0.5, the result is 1 − 0.0625 = 0.9375.
				return 1f - u * u * u * u;
			}
			case EaseType.easeInCirc:
				// Example: at t = 0.5, the result is 1 − √0.75 ≈ 0.134.
				return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: {
				float u = t - 1f;
				return Mathf.Sqrt(1f - u * u);
			}
			case EaseType.linear:
			default:
				return t;
			}
		}

		#endregion
}
}
