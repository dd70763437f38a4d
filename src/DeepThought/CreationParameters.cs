namespace DeepThought
{
	/// <summary>
	/// What generate hands to every neuron it makes: the owner given to generate, and the name the
	/// element gives the new neuron (so that a constructor can already read getName()).
	/// </summary>
	public class CreationParameters
	{
		public object owner;

		internal string name;

		public CreationParameters()
		{
		}

		internal CreationParameters(object owner, string name)
		{
			this.owner = owner;
			this.name = name;
		}
	}
}
