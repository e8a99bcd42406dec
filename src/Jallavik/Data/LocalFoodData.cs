/*
 * Holds one food's local count and date string, filled from a "count,date" record by
 * LocalFoodModel.GetOneData.
 */
namespace Jallavik.Data
{
	public class LocalFoodData
	{
		public int Id{ get; set;}
		public int Count{ get; set;}
		public string Date{ get; set;}

		public override string ToString ()
		{
			return string.Format ("[LocalFoodData: Id={0}, Count={1}, Date={2}]", Id, Count, Date);
		}
	}
}
