/*
 * Destroys its own game object when it is told that data loading has completed.
 */
namespace Jallavik.Data{
	using UnityEngine;
	using Jallavik.Utils;

	public class LoadingCanvas : BaseMonoBehaviour, LoadingDataListener
	{
		public void OnCompleteLoadingData ()
		{
			Destroy(gameObject);
		}
	}
}
