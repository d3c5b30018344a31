// Stand-in for the Facebook SDK's IResult: what every answer of the service carries.
namespace Facebook.Unity {

	/// <summary>
	/// An answer of the Facebook service; RawResult is its JSON text.
	/// </summary>
	public interface IResult {
		string RawResult { get; }
	}
}
