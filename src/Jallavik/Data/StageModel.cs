/*
 * Saves stage layouts and area headers from master data into PlayerPrefs and reads them back.
 * SetMapTipData writes one encrypted header JSON for each "area-condition" entry, a JSON list of
 * those ids in their given order, and one encrypted layout string for each "area" entry.
 * GetAllAreaHeaders walks the saved id list to rebuild StageModelHeader objects. GetMapTipData
 * decrypts one layout and returns the objects of its second layer, also setting StageHeight, which
 * therefore reflects the last layout parsed.
 */
namespace Jallavik.Data{
    using System;
    using System.Collections.Generic;
    using MiniJSON;
    using Jallavik.Utils;
    using UnityEngine;

    public class StageModel
    {
        // ステージID参照時のヘッダー
        private const string HEAD_KEY_STAGE_ID = "STAGE_MODEL_KEY_";

        // エリアID Listのキー
        private const string KEY_STAGE_ID_LIST = "STAGE_MODEL_KEY_ID_LIST";

        // エリアヘッダー参照時のヘッダー
        private const string HEAD_KEY_STAGE_HEADER = "STAGE_MODEL_HEADER_KEY_";

        static StageModel mInstance;

        private StageModel(){}
        public static StageModel Instance{
            get{
                if (mInstance == null) {
                    mInstance = new StageModel();
                }
                return mInstance;
            }
        }

        public static float StageHeight{ get; private set; }

        // PlayerPrefsに保存
        public static void SetMapTipData(Dictionary<string, object> jsonDictionary){
            List<long> idList = new List<long>();
            // AREACondition
            foreach (var area in jsonDictionary["area-condition"] as List<object>){
                var areaCond = area as Dictionary<string, object>;
                long id = Convert.ToInt64(areaCond["id"]);
                SetPlayerPrefsHeaders(id, areaCond);
                idList.Add(id);
            }
            // The id list keeps the order of "area-condition", and that order becomes the order
            // GetAllAreaHeaders returns.
            SetPlayerPrefsIds(idList);

            // AREA
            foreach (var area in jsonDictionary["area"] as List<object>){
                var areaCond = area as Dictionary<string, object>;
                // This direct cast needs the parsed id to be a boxed long, whereas Convert.ToInt64
                // used for the condition ids accepts any numeric form.
                long id = (long)areaCond["id"];
                string data = areaCond["data"] as string;
                // The layout string is stored as given and is parsed only when GetMapTipData reads
                // it.
                SetPlayerPrefs(id, data);
            }
        }

        // jsonをパースしてリストに入れる
        private static List<Dictionary<string, object>> parseStage (string json)
        {
            Dictionary<string, object> ParentJson = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

			// Index 1 is the second layer; only its "objects" are returned, and all other layers
			// are ignored.
			var objectsJson = ((ParentJson["layers"] as List<object>)[1] as Dictionary<string, object>)["objects"];

            List<object> objectList = objectsJson as List<object>;
            List<Dictionary<string, object>> objectDictionaryList = new List<Dictionary<string, object>>();

            foreach (object obj in objectList){
                objectDictionaryList.Add(obj as Dictionary<string, object>);
            }
			StageHeight = Convert.ToSingle(ParentJson ["height"]);
            return objectDictionaryList;
        }

        // 指定の id の値をPlayerPrefsに保存
        private static string GetPlayerPrefsKey(long id)
        {
            // Stage ids share one prefix, so id 12 is stored under the encrypted form of
            // "STAGE_MODEL_KEY_12".
            return ModelUtility.EncryptKey(HEAD_KEY_STAGE_ID + Convert.ToString(id));
        }
        private static string GetPlayerPrefsValue(long id)
        {
            string v = PlayerPrefs.GetString(GetPlayerPrefsKey(id));
            return ModelUtility.DecryptValue(v);
        }
        private static void SetPlayerPrefs(long id, string data)
        {
            PlayerPrefs.SetString(GetPlayerPrefsKey(id), ModelUtility.EncryptValue(data));
        }

        /// <summary>
        /// Takes the id list as object so that MiniJSON can serialize it to a JSON array such as
        /// [3,1,2].
        /// </summary>
        private static void SetPlayerPrefsIds(object data)
        {
            string json = MiniJSON.Json.Serialize(data);
            PlayerPrefs.SetString(GetPlayerPrefsIdsKey(), ModelUtility.EncryptValue(json));
        }

        private static string GetPlayerPrefsIdsKey()
        {
            return ModelUtility.EncryptKey(KEY_STAGE_ID_LIST);
        }
        private static string GetPlayerPrefsIdsValue()
        {
            return ModelUtility.DecryptValue(PlayerPrefs.GetString(GetPlayerPrefsIdsKey()));
        }

        private static void SetPlayerPrefsHeaders(long id, object data)
        {
            string json = MiniJSON.Json.Serialize(data);
            PlayerPrefs.SetString(GetPlayerPrefsHeadersKey(id), ModelUtility.EncryptValue(json));
        }
        private static string GetPlayerPrefsHeadersKey(long id)
        {
            return ModelUtility.EncryptKey(HEAD_KEY_STAGE_HEADER + Convert.ToString(id));
        }
        private static string GetPlayerPrefsHeadersValue(long id)
        {
            return ModelUtility.DecryptValue(PlayerPrefs.GetString(GetPlayerPrefsHeadersKey(id)));
        }

        /// <summary>
        /// IDを元にステージ情報を取得
        /// </summary>
        public static List<Dictionary<string, object>> GetMapTipData(long id){
            return parseStage(GetPlayerPrefsValue(id));
        }

        /// <summary>
        /// エリア名の配列取得
        /// </summary>
        public static List<StageModelHeader> GetAllAreaHeaders()
        {
            // Ids come back from MiniJSON as boxed numbers, which is why Convert.ToInt64 is
            // applied before each header key is built.
            List<object> jsonList = MiniJSON.Json.Deserialize(GetPlayerPrefsIdsValue()) as List<object>;
            List<StageModelHeader> output = new List<StageModelHeader>();
            foreach (object json in jsonList)
            {
                var raw = GetPlayerPrefsHeadersValue(Convert.ToInt64(json));
                var header = MiniJSON.Json.Deserialize(raw) as Dictionary<string, object>;
                output.Add(new StageModelHeader(header));
            }
            return output;
        }

        /// <summary>
        /// Checks the layout key only, not the header key.
        /// </summary>
        public static bool IsExist(long id)
        {
            return PlayerPrefs.HasKey(GetPlayerPrefsKey(id));
        }

        #region デバッグ出力
        /// <summary>
        /// Decrypts and parses every stored header and layout, so its cost grows with all the map
        /// data.
        /// </summary>
        public override string ToString(){
            string debugTxt = string.Empty;
            foreach (StageModelHeader header in GetAllAreaHeaders())
            {
                debugTxt += "\t" + header + " : \n";
                foreach (Dictionary<string, object> tileData in GetMapTipData(header.Id)){
                    debugTxt += "\t\t{";
                    foreach (KeyValuePair<string, object> data in tileData){
                        debugTxt += data.Key + ":" + data.Value + ",";
                    }
                    debugTxt += "}\n";
                }
            }
            debugTxt += "\n";
            return string.Format("[StageModel: \n {0}]" , debugTxt);
        }
        #endregion
    }
}
