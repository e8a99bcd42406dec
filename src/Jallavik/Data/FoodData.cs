/*
 * Builds one FoodData by reading a stored record's JSON through FoodModel.GetOneData and copying
 * its fields. A missing key throws KeyNotFoundException, and a null value throws on ToString.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Jallavik.Data
{
	public class FoodData
	{
		public int Id{ get; set;}
		public string Name{ get; set;}
		public string FilePath{ get; set;}
		public string RamenFilePath{ get; set;}
		public string Thumbnail{ get; set;}
		public string Subtitle{ get; set;}

		public static FoodData Create( int id )
		{
			string oneData = FoodModel.GetOneData(id);
			
			Dictionary<string, object> jsonDic = Json.Deserialize( oneData ) as Dictionary<string, object>;
			
			// The JSON key ra-men_file_path feeds RamenFilePath and file_name feeds FilePath;
			// Convert.ToInt32 takes whatever numeric type the parser gives for id.
			var foodData = new FoodData {
				Id = Convert.ToInt32( jsonDic["id"] ),
				Name = jsonDic["name"].ToString(),
				FilePath = jsonDic["file_name"].ToString(),
				Thumbnail = jsonDic["thumbnail"].ToString(),
				RamenFilePath = jsonDic["ra-men_file_path"].ToString(),
				Subtitle = jsonDic["subtitle"].ToString(),
			};

			return foodData;
		}
	}
}
