// Stand-in for Unity Ads' ShowOptions: the callback told how the shown ad ended.
namespace UnityEngine.Advertisements {
	/// <summary>
	/// Options for Advertisement.Show.
	/// </summary>
	public class ShowOptions {
		public System.Action<ShowResult> resultCallback;
	}
}
