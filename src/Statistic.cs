using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One statistic of the player: its value merges new values by its rule and is kept in PlayerPrefs,
/// so that it survives a restart.
/// </summary>
public class Statistic
{
	public string name;
	public List<string> tags = new List<string>();

	private readonly EStatisticsRule _rule;
	private readonly string _storageKey;
	private float _value;
	//true once the statistic holds a value of its own (not its default)
	private bool _isDirty;

	public float StatValue { get { return _value; } }

	public Statistic(string name, List<string> tags, EStatisticsRule rule, float defaultValue)
	{
		this.name = name;
		this.tags = tags;
		_rule = rule;

		//the first tag is the group the statistic is kept under
		_storageKey = "Statistics/" + (tags.Count > 0 ? tags[0] : string.Empty) + "/" + name;

		_isDirty = PlayerPrefs.HasKey(_storageKey);
		_value = _isDirty ? PlayerPrefs.GetFloat(_storageKey) : defaultValue;
	}

	public void modifyStat(float value)
	{
		switch (_rule)
		{
			case EStatisticsRule.OVERRIDE_ALWAYS: _value = value; break;
			case EStatisticsRule.INCREMENT: _value += value; break;
			case EStatisticsRule.KEEP_HIGHEST: _value = _isDirty ? Mathf.Max(_value, value) : value; break;
			case EStatisticsRule.KEEP_LOWEST: _value = _isDirty ? Mathf.Min(_value, value) : value; break;
			case EStatisticsRule.MULTIPLY: _value *= value; break;
			//a value once set is kept: only a statistic still at its default takes the new one
			case EStatisticsRule.KEEP_IF_DIRTY: if (!_isDirty) _value = value; break;
			//no rule, no change
			case EStatisticsRule.NO_RULE: return;
		}

		_isDirty = true;
		PlayerPrefs.SetFloat(_storageKey, _value);
	}
}
