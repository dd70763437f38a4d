/*
 * Neuron subclass for achievement definitions that only carries a back-reference to its
 * Achievement, set by the Achievement constructor, and hands messages straight to the base
 * handling.
 */
using DeepThought;

public class AchievementNode : Neuron 
{
	Achievement _achievementRef;
	
	public AchievementNode(Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters) 
	{
	}
	
	#region accessors
	public Achievement AchievementReference
	{
		get{return _achievementRef;}
		set{_achievementRef = value;}
	}
	
	#endregion
	
	#region deepthought event callbacks
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
    }
	#endregion 
}
