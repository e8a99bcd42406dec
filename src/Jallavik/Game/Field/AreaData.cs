/*
 * Builds an area's description from a stage header. The id, food image path, name and background
 * color come straight from the header. The gimmick list is built from the object records
 * DataController returns for that id. Each record's gid, name, properties, width, height, x and y
 * entries become one GimmickParams, with x and y divided by the tile size and mapped into field
 * coordinates.
 */
using Jallavik.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jallavik.Game.Field
{
    /// <summary>
    /// エリアのギミック情報にアクセスできるクラス
    /// </summary>
    public class AreaData
    {
        const float TILE_SIZE = 30f;
        const float POSITION_X_OFFSET = -4f;
        const float POSITION_X_SCALE = 2f;

        public static float AREA_TILES_NUM = 40f;

        public int AreaId { get; set; }
        public string ImagePath { get; set; }
        public string AreaName { get; set; }
		public Color BgColor { get; set; }

        public List<GimmickParams> GimmickList = new List<GimmickParams>();

        public static AreaData Create(StageModelHeader areaData)
        {
            var area = new AreaData();
            area.AreaId = (int)areaData.Id;
            area.ImagePath = DataController.GetFoodImagePath(areaData.FilePathIdx);
            area.AreaName = areaData.Name;
			area.BgColor = areaData.BackgroundColor;

            var gimmicksData = DataController.GetObjectData(area.AreaId);

            //ギミック情報の加工
            foreach (var data in gimmicksData)
            {
                GimmickParams gimmick = new GimmickParams();

				gimmick.Type = (GimmickType)Convert.ToInt32(data["gid"]);

				gimmick.Name = data["name"].ToString().Equals(string.Empty) ? "default" : data["name"].ToString();
				// The "as" cast leaves Properties null when the entry is not a string-keyed object
				// dictionary.
				gimmick.Properties = data["properties"] as Dictionary<string, object>;

                gimmick.Width = Convert.ToSingle(data["width"]);
                gimmick.Height = Convert.ToSingle(data["height"]);

				// For example, x 120 and y 300 give ((-4 + 120/30) * 2, 40 - 300/30) = (0, 30). Y
				// is flipped, so larger record y values sit lower, counted down from
				// AREA_TILES_NUM.
				gimmick.Position = new Vector3(
					(POSITION_X_OFFSET + Convert.ToSingle(data["x"]) / TILE_SIZE) * POSITION_X_SCALE,
					AREA_TILES_NUM - Convert.ToSingle(data["y"]) / TILE_SIZE,
					0f
				);

                area.GimmickList.Add(gimmick);
            }

            return area;
        }
    }
}
