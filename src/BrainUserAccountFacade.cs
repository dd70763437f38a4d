using UnityEngine;

using DeepThought;

using SignIn;

/// <summary>
/// The player's account: signs in through the account service and tells the screens when it has.
/// </summary>
public class BrainUserAccountFacade : Neuron
{
	//members
	private ESignedIn _signedIn = ESignedIn.NOT_SIGNED_IN;
	private bool _hasRunInit;

	//accessors
	public bool isSignedIn { get { return _signedIn == ESignedIn.SIGNED_IN; } }

	//required facade constructor
	public BrainUserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<BrainUserAccountFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch (messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		//a session the service still holds
		_signedIn = SignInService.IsSignedIn ? ESignedIn.SIGNED_IN : ESignedIn.NOT_SIGNED_IN;
	}

	public void signIn()
	{
		//already signed in, or a request still waiting for its answer
		if (_signedIn != ESignedIn.NOT_SIGNED_IN)
			return;

		_signedIn = ESignedIn.PENDING;
		SignInService.RequestSignIn(onSignInAnswer);
	}

	private void onSignInAnswer(bool isSuccess)
	{
		if (!isSuccess)
		{
			_signedIn = ESignedIn.NOT_SIGNED_IN;
			Debug.LogWarning("BrainUserAccountFacade: sign-in failed");
			return;
		}

		_signedIn = ESignedIn.SIGNED_IN;
		ScreenManagerBase.NotifySignInSuccess();
	}
}
