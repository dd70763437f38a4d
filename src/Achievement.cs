/*
 * Wraps one achievement definition neuron and its saved value neuron, and decides completion from
 * a list of requirements. ReEvaluateRequirements reads each requirement's HasCompleted and
 * Progress and combines them by the master rule into a completed flag and a 0..1 progress scalar.
 * It writes the flag into the value neuron and notifies the achievements facade, and on the first
 * completion it stamps the time and issues the rewards. ValueNode must be assigned before
 * HasCompleted, GetCompletedTimestamp or ReEvaluateRequirements are used, because each reads it
 * without a null check.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class Achievement
{
	private List<string> _tags = new List<string>();
	/// <summary>
	/// Progress from the last ReEvaluateRequirements; several rules only set it on completion, so
	/// it can keep an older value.
	/// </summary>
	private float _completedScalar = 0;
	DeepThought.Neuron _definitionNode;
	DeepThought.Neuron _valueNode;
	List<AchievementRequirement> _requirements = new List<AchievementRequirement>();
	List<AchievementReward> _rewards = new List<AchievementReward>();
	/// <summary>
	/// Compared with the count of completed requirements by every non-DEFAULT rule; it is a float,
	/// so EQUALS only matches whole numbers.
	/// </summary>
	float _masterRuleValue;
	AchievementRequirement.ERequirementRule _masterRequirementRule;

	string _key;
	string _category;

	////
	#region CONSTRUCTORS
	////
	public Achievement(DeepThought.Neuron definitionNode)
	{
		// The definition node must be an AchievementNode, otherwise the as cast gives null and the
		// back-reference assignment throws.
		_key = definitionNode.getName();
		_definitionNode = definitionNode;
		(_definitionNode as AchievementNode).AchievementReference = this;
	}

	#endregion

	////
	#region PROPERTIES
	////
	public string Category { 
		get { return _category; } 
		set { _category = value; } 
	}

	public string Key {
		get { return _key; }
	}

	/// <summary>
	/// Name returns the key as well; no separate display name is stored.
	/// </summary>
	public string Name {
		get { return _key; }
	}

	public List<AchievementRequirement> Requirements {
		get { return _requirements; }
	}

	public List<AchievementReward> Rewards{
		get{return _rewards;}
	}

	public float MasterRuleValue {
		get { return _masterRuleValue; }
	 	set { _masterRuleValue = value; }
	}

	public AchievementRequirement.ERequirementRule MasterRequirementRule {
		get { return _masterRequirementRule; }
		set { _masterRequirementRule = value; }
	}

	public float Progress {
		get { return _completedScalar; }
	}

	/// <summary>
	/// Reads the saved value neuron, so it reflects the last written state rather than a fresh
	/// evaluation.
	/// </summary>
	public bool HasCompleted {
		get { return _valueNode.Boolean; }
	}

	public List<string> Tags
	{
		set { _tags = value; }
		get { return _tags; }
	}

	public DeepThought.Neuron DefinitionNode
	{
		get { return _definitionNode; }
	}

	public DeepThought.Neuron ValueNode
	{
		get { return _valueNode; }
		set { _valueNode = value; }
	}

	public System.DateTime GetCompletedTimestamp
	{
		get
		{
			// The stamp is DateTime.ToBinary text written at first completion; a missing child or
			// unparsable text gives DateTime.MinValue.
			var timestampNeuron = _valueNode.tryGetChild("completedTimestamp");
			if (timestampNeuron != null)
			{
				long raw;
				bool success = long.TryParse(timestampNeuron.Text, out raw);
				return success ? System.DateTime.FromBinary(raw) : System.DateTime.MinValue;
			}
			return System.DateTime.MinValue;
		}
	}

	#endregion

	////
	#region METHODS
	////

	public bool HasTag(string tag)
	{
		return _tags.Contains(tag);
	}

	public DeepThought.Neuron GetFriendAchievementNode(string friendName)
	{
		DeepThought.Neuron root = Facades<AchievementsFacade>.Instance.getRoot();
		// For example facade path "achievements", friend "friendA", category "combat" and key
		// "firstKill" give "achievements/friends/friendA/combat/firstKill"; tryGetNeuron gives
		// null when nothing is there.
		string path = Facades<AchievementsFacade>.Instance.getPath() + "/friends/" + friendName + "/" + _category + "/" + _key;
		DeepThought.Neuron node = root.tryGetNeuron(path);
		return node;
	}

	public bool HasFriendCompleted(string friendName)
	{
		// A missing friend node counts as not completed; when it exists the lookup runs twice.
		return GetFriendAchievementNode(friendName) != null && GetFriendAchievementNode(friendName).Boolean;
	}

	public void ReEvaluateRequirements()
	{
		ReEvaluateRequirements(false);
	}

	public void ReEvaluateRequirements(bool fromSave)
	{
		// Once completed, ordinary calls stop here, so completion is never undone; a call with
		// fromSave runs on to notify listeners again with fromSave set.
		if (_valueNode.Boolean && !fromSave)
			return;

		bool completed = true;
		// Captured before anything is written, so the timestamp and rewards below only happen on
		// the change to completed.
		bool wasCompleted = _valueNode.Boolean;
		
		// DEFAULT needs every requirement complete, and progress is their mean, e.g. progresses 1,
		// 0.5 and 0 give 0.5; with no requirements the loop is skipped, completed stays true and
		// progress is left unchanged.
		if (_masterRequirementRule == AchievementRequirement.ERequirementRule.DEFAULT)
		{
			//let's get out default completion scalar out
			float comScalar = 0;
			
			//if we've more than one requirement, all these need to be completed for us to go as well
			foreach(AchievementRequirement req in _requirements)
			{
				if (!req.HasCompleted)
				{
					completed = false;
				}
				comScalar += req.Progress;
			}

			if (_requirements.Count > 0)
			{
				_completedScalar = comScalar/_requirements.Count;
			}
		}
		else
		{
			int numCompleted = 0;

			//count the completed requirements
			foreach(AchievementRequirement req in _requirements)
			{
				if (req.HasCompleted)
				{
					numCompleted ++;
				}
			}

			if (_masterRequirementRule == AchievementRequirement.ERequirementRule.EQUALS)
			{
				completed = numCompleted == _masterRuleValue;
				if(completed)
				{
					_completedScalar = 1;
				}
			}
			else if (_masterRequirementRule == AchievementRequirement.ERequirementRule.NOT_EQUALS)
			{
				completed = numCompleted != _masterRuleValue;
				if(completed)
				{
					_completedScalar = 1;
				}
			}
			else if (_masterRequirementRule == AchievementRequirement.ERequirementRule.GREATER_THAN)
			{
				completed = (numCompleted > _masterRuleValue);
				// Partial progress is the completed count over value + 1, the first count that
				// passes: value 2 with one done gives 1/3, with three done gives 1.
				if (_masterRuleValue > 0)
					_completedScalar = Mathf.Clamp01((float)numCompleted / (_masterRuleValue + 1));
				else if(completed)
					_completedScalar = 1;
			}
			else if (_masterRequirementRule == AchievementRequirement.ERequirementRule.LESS_THAN)
			{
				completed = (numCompleted < _masterRuleValue);
				if(completed)
					_completedScalar = 1;
			}
			else if (_masterRequirementRule == AchievementRequirement.ERequirementRule.GREATER_THAN_OR_EQUALS)
			{
				completed = (numCompleted >= _masterRuleValue);
				// e.g. value 4 with two done gives 0.5; zero is handled apart so it is never
				// divided by and jumps to 1 when met.
				if (_masterRuleValue != 0)
					_completedScalar = Mathf.Clamp01((float)numCompleted / _masterRuleValue);
				else if(completed)
					_completedScalar = 1;
			}
			else if (_masterRequirementRule == AchievementRequirement.ERequirementRule.LESS_THAN_OR_EQUALS)
			{
				completed = (numCompleted <= _masterRuleValue);
				if(completed)
				{
					_completedScalar = 1;
				}
			}
			else
			{
				// An unknown rule leaves the achievement incomplete and progress unchanged.
				completed = false;
				// error, unknown
			}
		}

		if (completed)
		{
			// Saved into the value neuron so HasCompleted and the early return above see it.
			_valueNode.Boolean = true;
			Facades<AchievementsFacade>.Instance.NotifyObjectsOfAchievement(this, true, fromSave);
			if (AchievementsFacade.UsesTimestamps && !wasCompleted)
			{
				var timestampNeuron = _valueNode.getChild("completedTimestamp", true);
				timestampNeuron.Text = System.DateTime.Now.ToBinary().ToString();
			}

			foreach (AchievementReward reward in _rewards)
			{
				// Rewards are only issued on the change to completed, so a re-run from a save does
				// not grant them again.
				if (!wasCompleted) reward.IssueReward();
			}

		}
		else
		{
			// Listeners are also told on every evaluation that does not complete.
			Facades<AchievementsFacade>.Instance.NotifyObjectsOfAchievement(this, false, fromSave);
		}
	}

	public AchievementRequirement GetRequirement(string key)
	{
		foreach(AchievementRequirement req in _requirements)
		{
			// Matches on the requirement neuron's name; the first match wins and null means no
			// match.
			if ((string)req.RequirementNeuronReference.getName() == key)
			{
				return req;
			}
		}

		return null;
	}

	public void SetRequirements(List<AchievementRequirement> reqs)
	{
		// The list is kept, not copied, and each requirement gets a back-reference to this
		// achievement.
		_requirements = reqs;
		foreach(AchievementRequirement req in _requirements)
		{
			req.AchievementReference = this;
		}
	}

	public void SetupRewards()
	{
		// Each child of "rewards" becomes one reward: its text is the value, child "rule" picks
		// how it applies (missing or INVALID falls back to SET with a warning) and child
		// "location" is required, else the reward is logged and dropped; each call appends to the
		// existing list.
		Neuron rewardList = _definitionNode.tryGetChild("rewards");
		if (rewardList != null)
		{
			List<Neuron> rewardNeurons = new List<Neuron>();
			rewardList.getChildren(rewardNeurons);
			foreach (Neuron reward in rewardNeurons)
			{
				AchievementReward r = new AchievementReward();

				r.SourceNeuron = reward;
				Neuron rule = reward.tryGetChild("rule");
				if (rule == null)
				{
					Debug.LogWarning("No reward rule found for reward '" + reward.getName() + "' in '" + _definitionNode.getName() + "' achievement. Defaulting rule to SET.");
					r.Rule = AchievementReward.ERewardRule.SET;
				}
				else
				{
					r.Rule = AchievementReward.StringToRule(rule.Text);
					if (r.Rule == AchievementReward.ERewardRule.INVALID)
					{
						Debug.LogWarning("Invalid reward rule found for reward '" + reward.getName() + "' in '" + _definitionNode.getName() + "' achievement. Defaulting rule to SET.");
						r.Rule = AchievementReward.ERewardRule.SET;
					}
				}
				r.RewardValue = reward.Text;
				Neuron rewardLocation = reward.tryGetChild("location");
				if (rewardLocation == null)
				{
					Debug.LogWarning("Invalid reward '" + reward.getName() + "' in '" + _definitionNode.getName() + "' achievement. No reward location was specified. Ignoring reward");
				}
				else
				{
					r.AchievementReference = this;
					r.Location = rewardLocation.Text;
					_rewards.Add(r);
				}
			}
		}
	}

	#endregion 
}
