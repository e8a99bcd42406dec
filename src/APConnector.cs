/*
 * Wraps the AdstirVideoReward rewarded-video SDK as a single scene-wide instance that other code
 * reaches through the static IsReady and PlayMovie. Start registers the SDK callbacks and then
 * requests a video. The callbacks set _isReady, and they show this object again after Load has
 * hidden it. A finished video grants InsentiveScore through a total-score canvas. When the app
 * resumes, ReloadVideo polls Load every five seconds until a video is ready.
 */
using System.Collections;
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik.Sound;

public class APConnector : MonoBehaviour
{
    const string media = "MEDIA-PLACEHOLDER";
    const int spot = 1;
    AdstirVideoReward videoReward;
    private bool _isReady = false;
    private bool _isReloading = false;
    static bool nextSceneGo = false;
    /// <summary>
    /// Set by the first Awake; later instances leave it unchanged.
    /// </summary>
    static APConnector _instance;
    /// <summary>
    /// Bonus granted per completed video, read from master data in Awake with 2000 as the fallback.
    /// </summary>
    private int InsentiveScore { get; set; }

    public static bool IsReady
    {
        get
        {
            return (_instance != null && _instance._isReady);
        }
    }

    /// <summary>
    /// A duplicate removes only this component, not its GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
            Debug.LogError("ap connector destroyed");
        }
        InsentiveScore = DataController.GetPropertyFromMasterData(
            typeof(APConnector), () => InsentiveScore, 2000);
    }

    void Start()
    {
        gameObject.SetActive(false);
        // Callbacks are assigned before Load below so that its result reaches this instance.
        AdstirVideoReward.Init(media, new int[] { spot });
        AdstirVideoReward.OnLoad = OnLoad;
        AdstirVideoReward.OnFailToLoad = OnFailToLoad;
        AdstirVideoReward.OnComplete = OnComplete;
        AdstirVideoReward.OnCancel = OnCancel;
        AdstirVideoReward.OnClose = OnClose;
        Load();
    }

    /// <summary>
    /// Skipped while a video is loaded; the object stays hidden until OnLoad or OnFailToLoad
    /// reactivates it.
    /// </summary>
    public void Load()
    {
        if (!_isReady)
        {
            AdstirVideoReward.Load(spot);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Readiness is cleared before Show so a repeated call cannot show the same video again; when
    /// nothing is loaded the call does nothing.
    /// </summary>
    public static void PlayMovie()
    {
        if (_instance._isReady)
        {
            _instance._isReady = false;
            AdstirVideoReward.Show(spot);
        }
    }

    public void OnLoad(int spot)
    {
        Debug.Log("動画広告 Loaded.");
        _isReady = true;
        _isReloading = false;
        gameObject.SetActive(true);
    }

    public void OnFailToLoad(int spot)
    {
        Debug.Log("動画広告 Failed to load.");
        _isReady = false;
        gameObject.SetActive(true);
        // Load's hiding of this object ended ReloadVideo, so a failed retry starts it again.
        if (_isReloading)
        {
            StartCoroutine("ReloadVideo");
        }
    }

    public void OnComplete(int spot)
    {
        Debug.Log("動画広告 Rewarded");
        // Marks the ad button through its SetBadge handler, then opens a canvas that adds
        // InsentiveScore to the stored total score (default 0).
        GameObject.Find("ButtonCM(Clone)").SendMessage("SetBadge");
        TotalScoreRoot.CreateInstance(InsentiveScore, DataController.GetPropertyFromMasterData("GameResultRoot", "TotalScore", 0), () => {
        Debug.Log("totall score canvas closed @shareimageinsentive");
        });
        _isReady = false;
        
    }

    public void OnCancel(int spot)
    {
        Debug.Log("動画広告 Canceld.");
        _isReady = false;
    }

    public void OnClose(int spot)
    {
        Debug.Log("動画広告 Interstitial Closed.");
    }

    IEnumerator ReloadVideo()
    {
        // Flagging the loop lets OnFailToLoad restart it after a failed attempt.
        _isReloading = true;
        while (!_isReady)
        {
            yield return new WaitForSeconds(5f);
            Debug.Log("動画広告 Reload");
            Load();
        }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        //広告表示（ポーズ）するときにBGMが流れているといやなので、
        //とめる、始める処理を記載
        if(pauseStatus)
        {
            //止める
            SoundManager.Instance.StopBGM();
        }
        else
        {
            //スタート
            SoundManager.Instance.PlayBGM(BGMManager.BgmConst.Game);
            //動画の再ロード
            StartCoroutine("ReloadVideo");
        }
    }
}
