/*
 * Plain holder for an Id, a GetCount number and a Date string.
 */
namespace Jallavik.Data
{
	public class LocalIkemenData
	{
		public int Id{ get; set;}
		public int GetCount{ get; set;}
		public string Date{ get; set;}
	}
}
