using UnityEngine;
/// <summary>
/// Implementers are notified each time the app comes back from a share, whether it succeeded or
/// not.
/// </summary>
public interface SNSCallbackInterface {
	
	/// <summary>
	/// SNS から再開されるたびに、Callback が呼ばれます。
	/// </summary>
	/// <param name="isComplete">If set to <c>true</c> is complete.</param>
	void OnResumeFromShare(bool isComplete);

}
