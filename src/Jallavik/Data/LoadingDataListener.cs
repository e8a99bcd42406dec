/*
 * Declares one callback for when loading data has completed.
 */
using UnityEngine;

namespace Jallavik.Data
{
	public interface LoadingDataListener {

		void OnCompleteLoadingData();
	}
}
