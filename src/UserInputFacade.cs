using UnityEngine;

using DeepThought;

/// <summary>
/// The player's keys: movement from the arrow keys or WASD, fire from the key the data names.
/// </summary>
public class UserInputFacade : DeepThought.Neuron
{
	private KeyCode _fireKey = KeyCode.Space;

	//required facade constructor
	public UserInputFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<UserInputFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch(messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		string fireKey = VerifyProperty("fireKey", _fireKey.ToString()).Text;
		_fireKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), fireKey.Trim(), true);
	}

	/// <summary>
	/// x: right (+) or left (-); z: up (+) or down (-). Its length is at most 1.
	/// </summary>
	public Vector3 movementVector
	{
		get
		{
			Vector3 movement = new Vector3(
				axis(KeyCode.RightArrow, KeyCode.D) - axis(KeyCode.LeftArrow, KeyCode.A),
				0,
				axis(KeyCode.UpArrow, KeyCode.W) - axis(KeyCode.DownArrow, KeyCode.S));

			return (movement.magnitude > 1)? movement.normalized : movement;
		}
	}

	public bool fire
	{
		get { return Input.GetKey(_fireKey); }
	}

	private static float axis(KeyCode key, KeyCode alternative)
	{
		return (Input.GetKey(key) || Input.GetKey(alternative))? 1 : 0;
	}
}
