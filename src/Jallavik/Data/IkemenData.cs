/*
 * Builds one IkemenData from a stored record's JSON via IkemenModel.GetOneData. id and point go
 * through Convert.ToInt32 and the rest through ToString, so a missing key throws
 * KeyNotFoundException and a null value throws on ToString.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Jallavik.Data
{
	public class IkemenData
	{
		public int Id{ get; set;}
		public string Name{ get; set;}
		public string Subtitle{ get; set;}
		public string FilePath{ get; set;}
		public string ThumbNail{ get; set;}
		public int Point{ get; set;}

		public static IkemenData Create( int id )
		{
			string oneData = IkemenModel.GetOneData(id);
			
			Dictionary<string, object> jsonDic = Json.Deserialize( oneData ) as Dictionary<string, object>;
			
			var ikemenData = new IkemenData {
				Id = Convert.ToInt32( jsonDic["id"] ),
				Name = jsonDic["name"].ToString(),
				Subtitle = jsonDic["subtitle"].ToString(),
				FilePath = jsonDic["file_path"].ToString(),
				ThumbNail = jsonDic["thumbnail"].ToString(),
				Point = Convert.ToInt32( jsonDic["point"] ),
			};
			
			return ikemenData;
		}

		public override string ToString ()
		{
			// Joins Id, Name, FilePath, ThumbNail and Point into one line of text.
			return "[IkemenModel: Id = " + Id + ", Name = " + Name + ", FilePath = " + FilePath + ", Thumbnail = " + ThumbNail + ", Point = " + Point;
		}
	}
}
