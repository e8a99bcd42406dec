/*
 * Holds one user title and builds it from the JSON that UserTitleModel stores for an id.
 */
namespace Jallavik.Data{
using System.Collections.Generic;
using UnityEngine;

	public class UserTitleData
	{
		public UserTitleData(){
		}
		public int Id {
			get;
			set;
		}
		public int Level {
			get;
			set;
		}
		public string Title {
			get;
			set;
		}
		public string FilePath {
			get;
			set;
		}
		public int Point {
			get;
			set;
		}
		public static UserTitleData Create (int id)
		{
			// image_path fills FilePath, and the numbers go through Convert.ToInt32, so any
			// numeric form that MiniJSON returns is accepted.
			string data = UserTitleModel.GetOneData (id);
			Dictionary<string, object> jsonDic = MiniJSON.Json.Deserialize (data) as Dictionary<string, object>;

			return new UserTitleData(){
				Id = System.Convert.ToInt32(jsonDic["id"]),
				Level = System.Convert.ToInt32(jsonDic["level"]),
				Title = jsonDic["title"].ToString(),
				FilePath = jsonDic["image_path"].ToString(),
				Point = System.Convert.ToInt32(jsonDic["point"])
			};
		}

		public override string ToString ()
		{
			return string.Format ("[UserTitleData: Id={0}, Level={1}, Title={2}, FilePath={3}, Point={4}]", Id, Level, Title, FilePath, Point);
		}
	}
}
