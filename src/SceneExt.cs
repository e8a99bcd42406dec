/*
 * Maps SceneController.Scene values to scene names by array position, and finds the index of the
 * currently loaded scene by its name.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

internal static class SceneExt
{
    private const int ERROR_INDEX = -1;

    private static readonly string[] _sceneNames =
    {
        "Title", "Game", "GameResult", "Collections", "Setting"
    };

    /// <summary>
    /// シーンの名前を取得します
    /// </summary>
    public static string GetSceneName(this SceneController.Scene scene)
    {
        // Only the five named scenes have entries; None indexes past the array and throws.
        return _sceneNames[(int)scene];
    }


    /// <summary>
    /// 最後に呼ばれたシーンを取得
    /// </summary>
    public static int GetLastLoadedSceneIndex()
    {
        var loadedSceneName = Application.loadedLevelName;
        for (var i = 0; i < _sceneNames.GetLength(0); i++)
            if (loadedSceneName.Equals(_sceneNames[i]))
                return i;
        return (int)SceneController.Scene.None;
    }
}
