// Stand-in for the Facebook SDK's AccessToken: the signed-in person's token.
namespace Facebook.Unity {

	/// <summary>
	/// The token of the signed-in user; CurrentAccessToken is null until a login.
	/// </summary>
	public class AccessToken {

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		internal AccessToken(string userId) {
			UserId = userId;
		}
	}
}
