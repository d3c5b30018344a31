// Stand-in for the Facebook SDK's ILoginResult: the answer to a login.
namespace Facebook.Unity {

	/// <summary>
	/// The answer to a login; FB.IsLoggedIn and AccessToken.CurrentAccessToken tell its outcome.
	/// </summary>
	public interface ILoginResult : IResult {
	}
}
