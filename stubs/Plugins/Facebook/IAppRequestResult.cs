// Stand-in for the Facebook SDK's IAppRequestResult: the answer to an invite (app request).
namespace Facebook.Unity {

	/// <summary>
	/// The answer to an invite; RawResult holds "to" with the invited friends' ids, or "cancelled".
	/// </summary>
	public interface IAppRequestResult : IResult {
	}
}
