/*
 * Central access point for master data and saved data. LoadVersion fetches the initial response
 * and asks VersionGetter whether a new master download is needed. If it is, Load hands the parsed
 * JSON to each model class, records the app version and notifies each LoadingDataListener that
 * FindObjectsOfInterface returns. The remaining static methods pass through to those models.
 * Parameter access turns a class and member name into a ParameterModel key in PlayerPrefs, so
 * every accessor reads what earlier loads and saves left there.
 */
namespace Jallavik.Data
{
    using Jallavik.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Reflection;
    using System.Linq.Expressions;
    using System.IO;
    using Jallavik.GameResult;
    using UnityEngine.SceneManagement;

    public class DataController : SingletonMonoBehaviour<DataController>
    {
        public DataController()
        {
        }

        /// <summary>
        /// The callback runs on every path: after a full Load, directly when no download is needed,
        /// and directly when the initial response is empty.
        /// </summary>
        public static void LoadVersion(Action callbackLoadMasterData)
        {
            DataGetterFromMaster.GetInitialData((json) =>
            {
                // An empty response skips the version check entirely, and the game continues with
                // whatever PlayerPrefs already holds.
                if (json != string.Empty)
                {
                    Dictionary<string, object> jsonDictionary = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

                    // True means master data must be downloaded again; VersionGetter makes that
                    // decision from the parsed response.
                    bool checkingResult = VersionGetter.CheckVersionAndMasterDataFlag(jsonDictionary);
                    Debug.Log("GET MASTER DATA FLAG : " + checkingResult);
                    if (checkingResult == true)
                    {
                        // Load notifies the listeners itself and invokes the callback last, so
                        // nothing more is done here.
                        Load(callbackLoadMasterData);
                    }
                    else
                    {
                        // On this branch the callback runs before listeners are told that loading
                        // is complete, which is the reverse of the order in Load.
                        callbackLoadMasterData();
                        
                        List<LoadingDataListener> listeners = FindObjectsOfInterface<LoadingDataListener>();
                        foreach (LoadingDataListener listener in listeners)
                        {
                            listener.OnCompleteLoadingData();
                        }
                    }
                }
                else
                {
                    // Listeners get no completion call on this path, so a LoadingCanvas is not
                    // destroyed from here.
                    callbackLoadMasterData();
                }
            });
        }

        /// <summary>
        /// Downloads the full master data and hands the one parsed dictionary to each model in
        /// turn.
        /// </summary>
        private static void Load(Action callback)
        {
            DataGetterFromMaster.GetData((json) =>
            {
                if (json != string.Empty)
                {
                    Debug.Log(new {json});

                    Dictionary<string, object> jsonDictionary = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                    // マップパーツ情報
                    StageModel.SetMapTipData(jsonDictionary);
                    // パラメータ情報
                    ParameterModel.SetParameterData(jsonDictionary);

                    FoodModel.SetData(jsonDictionary);
                    UserTitleModel.SetData(jsonDictionary);
                    IkemenModel.SetData(jsonDictionary);

                    // The local models run after the master models because
                    // LocalIkemenModel.SetData builds its records from
                    // IkemenModel.GetAllIkemenData. Reversing the order would seed the local
                    // entries from the previously stored Ikemen list.
                    LocalFoodModel.SetData();
                    LocalIkemenModel.SetData();

                    // データ取得に成功した場合、最新バージョンを保存する
                    string appVersion = VersionGetter.GetAppVersion();
                    Debug.Log("complete saved (app version : " + appVersion + ")");
                    OptionData.SetAppVersionToLocalData(appVersion);

                    Debug.Log("Loading Data Completed!\n " + DataController.Instance);

                    // Listeners such as LoadingCanvas are notified before the caller's callback
                    // runs.
                    List<LoadingDataListener> listeners = FindObjectsOfInterface<LoadingDataListener>();
                    foreach (LoadingDataListener listener in listeners)
                    {
                        listener.OnCompleteLoadingData();
                    }

                    callback();
                }
                else
                {
                    Debug.LogError("Loading Error");
                    // Goes on with the data stored before, as when the version check gets no answer.
                    callback();
                }
            });
        }

    #region ステージ情報
        /// <summary>
        ///  マップタイル配置情報取得処理 
        /// </summary>
        public static List<Dictionary<string, object>> GetObjectData(long id)
        {
            return StageModel.GetMapTipData(id);
        }
        /// <summary>
        /// エリア名の配列取得
        /// </summary>
        public static List<StageModelHeader> GetAllAreaHeaders()
        {
            return StageModel.GetAllAreaHeaders();
        }
    #endregion

    #region パラメータ取得
        /// <summary>
        /// Reads the member name out of the lambda's expression tree without evaluating the lambda;
        /// for () =&gt; OptionData.BGMVolume the result is "BGMVolume".
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> property) 
        {
            MemberExpression propertyExpression = property.Body as MemberExpression;
            if (null == propertyExpression)
            {
                Debug.LogError("MemberExpression へのキャスト失敗");
            }
            return propertyExpression.Member.Name;
        }

        /// <summary>
        /// パラメータを取得
        /// </summary>
		public static T GetPropertyFromMasterData<T>(Type clazz, Expression<Func<T>> property, T defaultValue) 
        {
            // The key is the simple class name plus the member name, so typeof(OptionData) with ()
            // => OptionData.BGMVolume looks up OptionData and BGMVolume. A missing entry yields
            // defaultValue, but an entry that exists and fails to parse yields default(T) from
            // ParameterModel.GetProperty instead.
            if (IsExistProperty<T>(clazz, property))
            {
                string propertyName = GetPropertyName<T>(property);
                return ParameterModel.GetProperty<T>(clazz.Name, propertyName);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// String form of the lookup for callers that have no type or lambda; the fallback rules
        /// are the same as in the overload above.
        /// </summary>
        public static T GetPropertyFromMasterData<T>(string clazz, string property, T defaultValue)
        {
            if (IsExistProperty<T>(clazz, property))
            {
                return ParameterModel.GetProperty<T>(clazz, property);
            }
            else
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// プロパティを更新
        /// </summary>
		public static void SavePropertyLocalData<T>(Type clazz, Expression<Func<T>> property, string value, bool saveDiskFlag = false, bool isEncrypt = true) 
        {
            // Only the member name is taken from the lambda; the value written is the string
            // passed in, not the property's current value.
            string propertyName = GetPropertyName<T>(property);
            SavePropertyLocalData(clazz.Name, propertyName, value, saveDiskFlag, isEncrypt);
        }

        public static void SavePropertyLocalData(string clazz, string property, string value, bool saveDiskFlag = false, bool isEncrypt = true)
        {
            ParameterModel.SetParameterData(clazz, property, value, isEncrypt);
            // Without saveDiskFlag, the write stays in PlayerPrefs until SaveDiskManualy or a
            // later PlayerPrefs.Save flushes it.
            if (saveDiskFlag) SaveDiskManualy();
        }

        /// <summary>
        /// プロパティファイルをディスクに保存（処理重いッぽいので、ゲーム終了時など変更を反映するタイミング以外では呼び出さないように）
        /// </summary>
        public static void SaveDiskManualy()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// プロパティが存在するかチェック
        /// </summary>
		public static bool IsExistProperty<PT>(Type clazz, Expression<Func<PT>> property) 
        {
            string propertyName = GetPropertyName<PT>(property);
            return ParameterModel.IsExist(clazz.Name, propertyName);
        }

        public static bool IsExistProperty<PT>(string clazz, string property)
        {
            return ParameterModel.IsExist(clazz, property);
        }
    #endregion

    #region 食べ物情報
        public static List<FoodData> GetAllFoodData()
        {
            return FoodModel.GetAllFoodData();
        }

        /// <summary>
        /// Builds a fresh FoodData from the id on each call; GetFoodImagePath below does the same
        /// just to read FilePath.
        /// </summary>
        public static FoodData GetOneFoodData(int id)
        {
            return FoodData.Create(id);
        }

        /// <summary>
        /// IDから画像Pathを取得
        /// </summary>
        public static string GetFoodImagePath(int id)
        {
            return FoodData.Create(id).FilePath;
        }

        public static int GetFoodIdxFromImagePath(string imagePath)
        {
            return FoodModel.GetFoodIdxFromImagePath(imagePath);
        }
    #endregion

    #region ユーザーレベル情報
        public static List<UserTitleData> GetAllUserTitleData()
        {
            return UserTitleModel.GetAllUserTitleData();
        }

        /// <summary>
        /// 合計スコアを元に、現在のユーザーレベルを取得
        /// </summary>
        public static UserTitleData GetCurrentLevelData()
        {
            // The total score is read from the parameter entry for GameResultRoot and TotalScore,
            // and defaults to 0 when nothing is saved.
            int totalScore = GetPropertyFromMasterData(typeof(GameResultRoot), () => GameResultRoot.TotalScore, 0);
            return UserTitleModel.GetCurrentLevelData(totalScore);
        }

        /// <summary>
        /// 合計スコアを元に、次のユーザーレベルを取得
        /// </summary>
        public static UserTitleData GetNextLevelData(int totalScore)
        {
            return UserTitleModel.GetNextLevelData(totalScore);
        }

        /// <summary>
        /// 最高のユーザーレベルを取得
        /// </summary>
        public static UserTitleData GetMaxLevelData()
        {
            return UserTitleModel.GetMaxLevelData();
        }
    #endregion

    #region イケメンマップ情報
        public static List<IkemenData> GetAllIkemenData()
        {
            return IkemenModel.GetAllIkemenData();
        }
        public static IkemenData GetOneIkemenData(int id)
        {
            return IkemenData.Create(id);
        }
        public static IkemenData GetIkemenDataFromHighScore(int highScore)
        {
            return IkemenModel.GetIkemenDataFromHighScore(highScore);
        }
    #endregion

    #region ローカル食べ物情報
        public static List<LocalFoodData> GetAllLocalFoodData()
        {
            return LocalFoodModel.GetAllLocalFoodData();
        }
        public static LocalFoodData GetOneLocalFoodData(int id)
        {
            return LocalFoodModel.GetOneData(id);
        }
        public static void SetOneLocalFoodData(int id, string dataStr)
        {
            LocalFoodModel.SetOneData(id, dataStr);
        }
        public static void IncCountOfLocalFoodData(int id)
        {
            LocalFoodModel.IncOneData(id);
        }
    #endregion

    #region ローカルイケメンマップ情報
        public static List<LocalIkemenData> GetAllLocalIkemenData()
        {
            return LocalIkemenModel.GetAllLocalIkemenData();
        }
        public static LocalIkemenData GetOneLocalIkemenData(int id)
        {
            return LocalIkemenModel.GetOneData(id);
        }
        public static void IncHitCountLocalIkemenData(int id)
        {
            LocalIkemenModel.IncGetCount(id);
        }
        #endregion


    #region デバッグ出力
        /// <summary>
        /// Formatting StageModel.Instance runs StageModel.ToString, which decrypts and parses every
        /// stored area layout.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                    "[DataController data => \n stage : {0}\n] " 
                    , StageModel.Instance);
        }

        /// <summary>
        /// Flushes PlayerPrefs, so writes made without saveDiskFlag reach the disk.
        /// </summary>
        private void OnApplicationPause()
        {
            PlayerPrefs.Save();
        }

    #endregion
    }
}
