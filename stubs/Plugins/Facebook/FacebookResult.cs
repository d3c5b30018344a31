// Stand-in for the Facebook SDK's result objects: the JSON text of one answer.

namespace Facebook.Unity {

	/// <summary>
	/// One answer of the stand-in service, handed to login and invite callbacks.
	/// </summary>
	internal class FacebookResult : ILoginResult, IAppRequestResult {

		public string RawResult { get; private set; }

		public FacebookResult(string rawResult) {
			RawResult = rawResult;
		}
	}
}
