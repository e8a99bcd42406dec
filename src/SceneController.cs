/*
 * Singleton that moves between scenes behind a full-screen black fade drawn in OnGUI. MoveScene
 * shows a cached root if there is one. Otherwise a coroutine loads the scene held back from
 * activation, fades out over half the interval, activates it and runs the callback. It then fades
 * in over the other half and destroys the old root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SceneController : Jallavik.Utils.SingletonMonoBehaviour<SceneController>
{
    public enum Scene
    {
        Title,
        Game,
        GameResult,
        Collections,
        Setting,
        None
    }
    
    private Scene _currentScene;
    
    private const int STAGE_NUM_BY_FACILITY = 20; // 施設ごとのステージ数
    
    private Dictionary<Scene, GameObject> _sceneCacheDictionary;

    Camera backgroundCamera;
    Texture2D blackTexture;
    float fadeAlpha = 0;
    bool isFading = false;
    void Awake()
    {
        // Scene enum values line up with SceneExt's name order, so the loaded scene's index casts
        // directly; an unknown name becomes None.
        _currentScene = (Scene)SceneExt.GetLastLoadedSceneIndex();
        _sceneCacheDictionary = new Dictionary<Scene, GameObject>();
        // Needs an object named BackgroundCamera with a Camera in the scene at wake.
        backgroundCamera = GameObject.Find("BackgroundCamera").GetComponent<Camera>();

        blackTexture = new Texture2D(32, 32, TextureFormat.RGB24, false);
        blackTexture.ReadPixels(new Rect (0, 0, 32, 32), 0, 0, false);
        blackTexture.SetPixel (0, 0, Color.white);
        blackTexture.Apply();
    }

    IEnumerator MoveSceneImpl (Scene destination, bool isAdditive, Action callback, Action DestroyOldScene, float interval) {
        AsyncOperation async;
        if (isAdditive) {
            async = Application.LoadLevelAdditiveAsync (destination.GetSceneName ());
        } else {
            async = Application.LoadLevelAsync (destination.GetSceneName ());
        }
        // Holds activation so the old scene stays visible while the fade-out runs.
        async.allowSceneActivation = false;

        isFading = true;
        float elapsedTime = 0f;
        // For example, an interval of 0.5 gives 0.25 s of fade-out and 0.25 s of fade-in.
        var duration = interval / 2;
        while (elapsedTime <= duration) {
            yield return null;
            // フェードアウト
            fadeAlpha = Mathf.Lerp (0f, 1f, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
        }

        if (destination == Scene.GameResult) { //ゲーム結果に行く時、次のシーンとのシームを目立たなく
            backgroundCamera.backgroundColor = Color.white;
        }
        // The loop's last alpha can fall just short of 1, so it is set exactly.
        fadeAlpha = 1f;
        yield return new WaitForEndOfFrame();

        async.allowSceneActivation = true;
        yield return async;

        if (callback != null) {
            callback ();
        }

        if (destination == Scene.GameResult) {
            backgroundCamera.backgroundColor = Color.black;
        }

        elapsedTime = 0f;
        while (elapsedTime <= duration) {
            yield return null;
            // フェードイン
            fadeAlpha = Mathf.Lerp (1f, 0f, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
        }
        fadeAlpha = 0f;

        yield return new WaitForEndOfFrame();
        isFading = false;
        // The old root is destroyed last, after the fade-in has ended.
        DestroyOldScene ();
    }


    private void OnGUI()
    {
        if (!isFading)
            return;
        // The black tint makes the drawn texture black, with fadeAlpha as its opacity.
        GUI.color = new Color(0, 0, 0, fadeAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
    }


    public void MoveScene(Scene current, GameObject root, Scene destination, float interval, bool isAdditive = false, Action callback = null) {
        // A cached destination is shown at once with no fade or load, and the callback and the
        // destroy run immediately.
        if (_sceneCacheDictionary.ContainsKey(destination)) {
            _sceneCacheDictionary[destination].SetActive(true);
            callback ();
            DestroyScene(current, root);
        } else {
            StartCoroutine (MoveSceneImpl (destination, isAdditive, callback, () => {
                DestroyScene (current, root);
            }, interval));
        }
    }
    
    private void DestroyScene(Scene scene, GameObject root)
    {
        Destroy (root);
    }
    
    public Scene GetCurrentScene()
    {
        return _currentScene;
    }

    public void SetSceneRoot(Scene scene, GameObject sceneRoot) {
    }
}
