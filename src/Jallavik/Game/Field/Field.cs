/*
 * Builds the scrolling course at start-up and tracks the player's progress through it. Awake reads
 * the stage count and a debug stage ID, then fills _areaList by weighted random draw or with the
 * single debug stage. CreateStage then lays out backgrounds, area change objects, gimmicks and the
 * goal in vertical bands in this object's local space, so scrolling this transform moves them all
 * together. _areaList is filled once and then used by the layout, the stage name display and the
 * current-area lookup. IncCurrentAreaNum advances CurrentAreaNum, and Update calls GameClear
 * during play once that count passes AreaNum.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jallavik;
using Jallavik.Data;
using Jallavik.Utils;

namespace Jallavik.Game.Field
{
    /// <summary>
    /// Singleton; AutoMoveByScroll lets the scroll system move the whole course by shifting this
    /// one transform.
    /// </summary>
    public class Field : SingletonMonoBehaviour<Field>, AutoMover
    {
        /// <summary>
        /// Instantiated once per course in CreateStage and parented under the last area change
        /// object.
        /// </summary>
        [SerializeField] GameObject _goalPrefab;

        //ステージ数(読み込む総ステージ数)
        public int AreaNum { get; set; }

        //BG余白:ステージの上下の空きスペース
        float _bgBuffer = 30;
        //Area余白:ステージの上下の空きスペース
        float _areaHeightBuffer = 5;
        
        //エリア情報格納リスト
        List<AreaData> _areaList = new List<AreaData>();

        //通過ステージ数
        public int CurrentAreaNum { get; set; }

        //ゴールの位置
        Transform _goalPosition;

        //ギミック名
        readonly Dictionary<int, string> FILE_NAMES = new Dictionary<int, string>(){     
			{ 0,  String.Empty},
			{ 1,  "GimmickMayo" },
			{ 2,  "GimmickKusaya" },
			{ 3,  "GimmickHorizontalOnce" },
			{ 4,  "GimmickInago" },
			{ 5,  "GimmickVerticalOnce" },
			{ 6,  "GimmickVertical" },
			{ 7,  "GimmickUdon" },
			{ 8,  "GimmickNasu" },
			{ 16, "GimmickNothing" },
		};
        
        //デバッグで使用するエリアのID
        public int DebugAreaID { get; set; }
        

        void Awake()
        {
            _areaList.Clear();
            // AreaNum must be read before CreateAreaList, which draws that many stages.
            AreaNum = DataController.GetPropertyFromMasterData(typeof(Field), () => AreaNum, 3);

            CurrentAreaNum = 0;

            // A non-zero DebugAreaID makes CreateAreaList load only that one stage.
            DebugAreaID = DataController.GetPropertyFromMasterData(typeof(Field), () => DebugAreaID, 0);

            CreateAreaList();
            // The count follows the stages loaded: one with a debug ID, fewer when the master data
            // has fewer, so the names, the progress and the goal match the course.
            AreaNum = _areaList.Count;
            // CreateStage needs the finished _areaList and places the stages in list order at
            // increasing heights.
            CreateStage();
        }
        
        void Start()
        {

        }

	    void Update()
        {
            //ゴール判定
            if (CurrentAreaNum > AreaNum)
            {
                // CurrentAreaNum exceeds AreaNum only after AreaNum+1 calls to IncCurrentAreaNum.
                // That matches the area change objects CreateStage places: one per stage and one
                // under the goal. The status check keeps GameClear from being called outside play.
                if (GameController.Status == GameStatus.Play)
                {
                    GameController.GameClear();
                }
            }
        }

        //「ゲームで使用するステージの数」分のステージ情報リストを作成する
        void CreateAreaList()
        {
            //データベースからステージ情報を取得
            List<StageModelHeader> AreaDataList = DataController.GetAllAreaHeaders();

            //デバッグ時はIDでステージを決める
            if (DebugAreaID == 0)
            {
                //データベースから取得したステージ情報から、ゲームで使用するステージをランダムに「AreaNum」個選びだす
                List<int> randomIDs = GetRandomAreaID(AreaDataList);

                // Each ID is used as a one-based position in the header list, so header IDs must
                // run 1, 2, 3 in list order. The IDs arrive in draw order, so the course order is
                // random as well.
                foreach (int id in randomIDs)
                {
                    //選ばれたステージ情報を格納
                    AreaData areaData = AreaData.Create(AreaDataList[id-1]);

                    _areaList.Add(areaData);
                }
            }
            else
            {
                // The debug stage is also taken by one-based position; a DebugAreaID beyond the
                // header count throws ArgumentOutOfRangeException.
                AreaData areaData = AreaData.Create(AreaDataList[DebugAreaID-1]);

                _areaList.Add(areaData);
            }

        }

        //「ゲームで使用するステージの数」分の範囲内のランダムな数字のリストを出す
        List<int> GetRandomAreaID(List<StageModelHeader> AreaDataList)
        {
            //ステージIDとステージのレアリティをペアにしたDictionaryを作成
            Dictionary<int, int> areaProbabilityPairDic = new Dictionary<int, int>();
            //ゲームで使用するステージのID
            List<int> randomAreaIDList = new List<int>();
            // Sum of all weights; it shrinks as stages are drawn, so each roll covers only the
            // stages still available.
            int maxNum = 0;
            foreach (StageModelHeader stageData in AreaDataList)
            {
                int probability = (int)stageData.Probability; 
                // Duplicate header IDs make Add throw ArgumentException.
                areaProbabilityPairDic.Add((int)stageData.Id, probability);
                maxNum += probability;
            }

            //エリアのID決定
            for (int nIndex = 0; nIndex < AreaNum; nIndex++)
            {
                // The int overload of Range excludes its max, so the roll is 1..maxNum and each
                // entry is picked on a band as wide as its weight.
                int nRandomNum = UnityEngine.Random.Range(1, maxNum + 1);
                // Walks the weights in dictionary order, keeping a running total until it reaches
                // the roll. With weights {1:5, 2:3, 3:2}, maxNum is 10; a roll of 7 passes 5 and
                // stops at 8, picking ID 2. maxNum then drops to 7, and the next roll picks ID 1
                // on 1-5 or ID 3 on 6-7. A weight of 0 is never picked.
                int cumulativeWeight = 0;
                foreach (KeyValuePair<int, int> item in areaProbabilityPairDic)
                {
                    cumulativeWeight += item.Value;
                    if (nRandomNum <= cumulativeWeight)
                    {
                        randomAreaIDList.Add(item.Key);
                        maxNum -= item.Value;
                        // Removal makes the draw one without repeats; the break leaves the foreach
                        // before the enumerator advances, so the removal does not disturb the
                        // loop.
                        areaProbabilityPairDic.Remove(item.Key);
                        break;
                    }
                }
            }

            // When AreaNum exceeds the header count, maxNum reaches 0 and Range(1, 1) returns 1.
            // No entry then matches, so the list comes back shorter than AreaNum.
            return randomAreaIDList;
        }

        //ゴールの位置を返す
        public Vector3 GetGoalPosition(float elapsedTime)
        {
            // Predicts where the goal will be after elapsedTime, assuming the field keeps
            // scrolling straight down at the current ScrollSpeed. With speed 2 and 3 seconds, the
            // result is 6 units below the goal's present world position.
            float fowardSpeed = transform.parent.GetComponentInChildren<ScrollController>().GetParams().ScrollSpeed;
            return _goalPosition.position + Vector3.down * fowardSpeed * elapsedTime;
        }

        //ステージ作成
        public void CreateStage()
        {
            int nAreaNo = 0;            //ステージ数
            GameObject areaChgObj;      //エリアチェンジオブジェクト
            float distanceY = 0;        //高さオフセット

            //池のデフォルト背景生成
            GameObject obj = BackgroundCreater.CreateBackground(_bgBuffer * 2, Color.white);
            // The white base background is 60 tall (twice _bgBuffer) and is moved down 15 at z 2,
            // behind the stage backgrounds at z 1.
            obj.transform.localPosition += new Vector3(0, -_bgBuffer / 2, 2);
            // SetParent with worldPositionStays false keeps the local position just set, so the
            // offset counts from this object's origin.
            obj.transform.SetParent(transform, false);

            // Each stage takes a band AREA_TILES_NUM + 10 tall, with a 5-unit buffer above and
            // below, and stage n starts at n times that height. Its background sits 30 above the
            // band start, its area change object 15 above it and its gimmicks 5 above it. If
            // AREA_TILES_NUM were 20, bands would be 30 tall and the third stage would start at
            // 60.
            foreach(AreaData areaData in _areaList)
            {
                //縦オフセット算出
                distanceY = nAreaNo * (AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer);

                //ステージ色のBG生成
                obj = BackgroundCreater.CreateBackground(AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer, areaData.BgColor);
                obj.transform.localPosition += new Vector3(0, distanceY + _bgBuffer, 1);
                obj.transform.SetParent(transform, false);

                //エリア切り替え用オブジェクト生成
                areaChgObj = CreateAreaChangeObj();
                areaChgObj.transform.SetParent(transform, false);
                areaChgObj.transform.localPosition = new Vector3(2, distanceY + 3 * _areaHeightBuffer, 0);

                //ギミック生成
                foreach(GimmickParams gimmickParams in areaData.GimmickList)
                {
                    // Every gimmick in a stage uses that stage's ImagePath sprite.
                    var instance = generateGimmickInstance(gimmickParams.Type, areaData.ImagePath);
                    SetGimmickParams(instance, gimmickParams, distanceY);
                    // Parenting after the position is set keeps it relative to the field, so
                    // gimmicks scroll with the course.
                    instance.transform.SetParent(transform, false);
                }

                //ステージ数インクリメント
                nAreaNo++;
            }

            //余白生成
            distanceY = nAreaNo * (AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer);
            // Two white bands follow the last stage, at band indices nAreaNo and nAreaNo+1.
            obj = BackgroundCreater.CreateBackground(AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer, Color.white);
            obj.transform.localPosition += new Vector3(0, distanceY + _bgBuffer, 1);
            obj.transform.SetParent(transform, false);

            //余白生成
            distanceY = (nAreaNo+1) * (AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer);
            obj = BackgroundCreater.CreateBackground(AreaData.AREA_TILES_NUM + 2 * _areaHeightBuffer, Color.white);
            obj.transform.localPosition += new Vector3(0, distanceY + _bgBuffer, 1);
            obj.transform.SetParent(transform, false);

            //ゴール生成
            distanceY = nAreaNo * (AreaData.AREA_TILES_NUM + 3 * _areaHeightBuffer);
            // The goal height uses a stride of AREA_TILES_NUM + 15 per stage plus 20, not the band
            // stride. With 3 stages and AREA_TILES_NUM 20, that is 3*35 + 20 = 125.
            areaChgObj = CreateAreaChangeObj();
            areaChgObj.transform.SetParent(transform, false);
            areaChgObj.transform.localPosition = new Vector3(2, distanceY + 4 * _areaHeightBuffer, 0);

            GameObject goal = Instantiate(_goalPrefab);
            goal.transform.SetParent(areaChgObj.transform, false);
            // GetGoalPosition reads this transform, so it works only after CreateStage has run.
            _goalPosition = goal.transform;
        }

        //エリアチェンジオブジェクト生成
        GameObject CreateAreaChangeObj()
        {
            // The prefab is loaded on every call, and each stage and the goal get their own
            // instance.
            var prefab = Resources.Load ("Prefabs/Game/AreaChangeObj");
		    return Instantiate (prefab) as GameObject;
        }

        GimmickMotion generateGimmickInstance(GimmickType type, string imagePath)
        {
            GimmickMotion instance = null;
            // FILE_NAMES covers only the listed type values; any other value throws
            // KeyNotFoundException here, before the NONE check.
            var prefab = Resources.Load ("Prefabs/Game/" + FILE_NAMES[(int)type]);

            if(type != GimmickType.NONE)
            {
                //ギミックtypeからオブジェクト生成
                var obj = Instantiate (prefab) as GameObject;
                // The prefab must carry a GimmickMotion subclass, which decides how the gimmick
                // moves.
                instance = obj.GetComponent<GimmickMotion>();

                //画像をセット
                Sprite gimmickSprite = Resources.Load<Sprite>("Textures/Sugomen/" + imagePath);
                instance.gameObject.GetComponent<SpriteRenderer>().sprite = gimmickSprite;
                //Image判定用Colliderを生成
                instance.name = imagePath;
                PolygonCollider2D col = instance.gameObject.AddComponent<PolygonCollider2D>();
                // Sprite vertices are in local space, so the trigger follows the sprite's shape at
                // the object's scale. They are mesh vertices in no outline order: sorted by their
                // angle around the sprite's centre they make the path.
                Vector2 centre = gimmickSprite.bounds.center;
                col.points = gimmickSprite.vertices.OrderBy(v => Mathf.Atan2(v.y - centre.y, v.x - centre.x)).ToArray();
                col.isTrigger = true;
            }
            else
            {
                //ギミックtypeエラー
            }

            // For GimmickType.NONE nothing is instantiated and null is returned.
            return instance;
        }
                
        void SetGimmickParams(GimmickMotion instance, GimmickParams gimmickParams, float distanceY)
        {
            // Properties are set before the gimmick's Start runs, which the rotation motions rely
            // on for their start angle.
            instance.SetProperties(gimmickParams.Properties);

            // distanceY is passed by value, so adding the 5-unit buffer here leaves CreateStage's
            // value unchanged.
            distanceY += _areaHeightBuffer;
            instance.transform.localPosition = gimmickParams.Position + new Vector3(0, distanceY, 0);
        }

        //通過ステージ数を足す
        public void IncCurrentAreaNum()
        {
            CurrentAreaNum++;

            // A stage name is shown only for calls 1 to AreaNum, and the call at the goal changes
            // only the count. CurrentAreaNum 1 shows the name in _areaList[0].
            if (0 < CurrentAreaNum && CurrentAreaNum <= AreaNum)
            {
                SingletonMonoBehaviour<StageName>.Instance.SetText(_areaList[CurrentAreaNum-1].AreaName);
            }
        }

        //現在のステージIDを返す
        public int GetCurrentAreaId()
        {
            // Before the first area is entered CurrentAreaNum is 0, so the index is clamped to the
            // first stage.
            int index = Mathf.Max(0, CurrentAreaNum-1);
            return _areaList[index].AreaId;
        }
        
        public void AutoMoveByScroll(Vector3 vec)
        {
            // Subtracting moves the whole course against the scroll vector, carrying every child
            // built in CreateStage.
            transform.position -= vec;
        }

        void DebugDrawCollider()
        {
            //当たり判定の線を表示するためのLineRenderer
            var _linerenderer = GetComponent<LineRenderer>();

	        // Collects the polygon colliders under the object named Field(Clone), inactive ones
	        // included.
	        PolygonCollider2D[] Hitcolliders = GameObject.Find("Field(Clone)").GetComponentsInChildren<PolygonCollider2D>(true);
            
            int totalPoints = 0;
            int nbPoints = 0;
            
            _linerenderer.enabled = true;
            _linerenderer.SetWidth(0.01f, 0.01f);
            _linerenderer.useWorldSpace = true;
                      
            
            //衝突対象の多角形の数分繰り返し
            foreach(PolygonCollider2D col in Hitcolliders){
                
                //多角形の位置情報を取得
                Vector2[] targetpolygon = col.points;
                // The vertex count grows for each collider before its points are written, so all
                // polygons form one continuous line and the last point of one joins the first of
                // the next.
                totalPoints += targetpolygon.Length;
                
                Debug.Log("p : " + totalPoints);
                
                //LineRendererに頂点数を教える
                _linerenderer.SetVertexCount(totalPoints);
                
                //1個の多角形の頂点数分の多角形を所得して線を引く
                foreach (Vector2 p in targetpolygon)
                {
                    // Each local point is offset by the collider's world position only.
                    Vector3 worldp = col.transform.position + new Vector3(p.x, p.y, 0);
                    //LineRendererに位置情報を与える
                    _linerenderer.SetPosition(nbPoints, worldp);
                    nbPoints++;
                }
                
            }
            
        }
    }
}
