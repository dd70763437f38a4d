// Stand-in for the account service the game signs in through: no network, no accounts. A sign-in
// request is answered at once with success, and the service then stays signed in for the rest of
// the process.
using System;

namespace SignIn
{
	public static class SignInService
	{
		private static bool _isSignedIn;

		public static bool IsSignedIn { get { return _isSignedIn; } }

		// Answers the request through the callback: true when signed in.
		public static void RequestSignIn(Action<bool> onAnswer)
		{
			_isSignedIn = true;

			if (onAnswer != null)
				onAnswer(true);
		}
	}
}
