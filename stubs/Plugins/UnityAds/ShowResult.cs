// Stand-in for Unity Ads' ShowResult: how a shown ad ended.
namespace UnityEngine.Advertisements {
	/// <summary>
	/// Finished: watched to the end; Skipped: closed before the end; Failed: nothing could be shown.
	/// </summary>
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}
}
