/*
 * Neuron subclass for requirement definitions that forwards changes and "valueChanged" messages to
 * its AchievementRequirement, which must be assigned before either arrives.
 */
using DeepThought;

public class RequirementNode : Neuron 
{
	AchievementRequirement _requirementRef;
	
	public RequirementNode(Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters) 
	{
	}
	
	#region accessors
	public AchievementRequirement RequirementReference
	{
		get{return _requirementRef;}
		set{_requirementRef = value;}
	}

	#endregion
	
	#region deepthought event callbacks
	public override bool onChange(string path)
	{
		// The requirement is told before the base change handling runs.
		_requirementRef.OnSelfNeuronChanged(this);
		return base.onChange(path);
	}
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		string msgName = messageItem.getName();
		switch(msgName) 
		{
    		case "valueChanged":
			// The "reference" child resolves to the watched neuron; a true result marks this node
			// complete, and nothing here sets it back to false.
			bool reqComplete = _requirementRef.OnNeuronChanged(messageItem.getChild("reference").getValue().getNeuron());
			if (reqComplete)
				Boolean = true;
			break;
		}
    }
    #endregion 
}
