/*
 * Builds the player's statistics once, on the initialise message, and looks them up by name and
 * tag. Each child of the statistics property is a group, and each of that group's children becomes
 * a Statistic. The group's name is that Statistic's first tag, followed by any extra tags, then
 * its rule and default. Lookups scan the list in data order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

/// <summary>
/// The player's statistics. In the data each group's name is the first tag of its statistics;
/// a statistic's "tags" property (comma separated) adds more.
/// </summary>
public class StatisticsFacade : Neuron
{
	//members
	private readonly List<Statistic> _statistics = new List<Statistic>();
	/// <summary>
	/// Guards against a second initialise adding every statistic again.
	/// </summary>
	private bool _hasRunInit;

	//required facade constructor
	public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<StatisticsFacade>.Register(this);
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

		Neuron groups = VerifyProperty("statistics", string.Empty);

		for (int i = 0; i < groups.numChildren; i++)
		{
			Neuron group = groups.getChild(i);

			for (int j = 0; j < group.numChildren; j++)
				_statistics.Add(createStatistic(group.getName(), group.getChild(j)));
		}
	}

	private static Statistic createStatistic(string groupTag, Neuron node)
	{
		List<string> tags = new List<string>();
		// The group tag goes first because Statistic builds its storage key from tags[0].
		tags.Add(groupTag);

		Neuron moreTags = node.tryGetChild("tags");
		if (moreTags != null && moreTags.Text != null)
		{
			foreach (string tag in moreTags.Text.Split(','))
			{
				string trimmed = tag.Trim();
				// Blank and repeated tags are skipped: in group levels, "wave, ,wave" gives levels
				// and wave.
				if (trimmed.Length > 0 && !tags.Contains(trimmed))
					tags.Add(trimmed);
			}
		}

		EStatisticsRule rule = EStatisticsRule.NO_RULE;
		Neuron ruleNode = node.tryGetChild("rule");
		// A missing rule stays NO_RULE, under which modifyStat changes nothing. TryParse is
		// case-sensitive and overwrites rule when it fails, hence the reset below.
		if (ruleNode != null && !Enum.TryParse<EStatisticsRule>(ruleNode.Text, out rule))
		{
			Debug.LogWarning("StatisticsFacade: statistic '" + node.getName() + "' has an unknown rule '" + ruleNode.Text + "'");
			rule = EStatisticsRule.NO_RULE;
		}

		float defaultValue = 0f;
		Neuron defaultNode = node.tryGetChild("default");
		// Read with the invariant culture, so a dot is the decimal separator on any device; an
		// unparsable default leaves 0.
		if (defaultNode != null)
			float.TryParse(defaultNode.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out defaultValue);

		return new Statistic(node.getName(), tags, rule, defaultValue);
	}

	//the local player is the current player
	public Statistic getStatisticForCurrentPlayer(string tag, string name)
	{
		for (int i = 0; i < _statistics.Count; i++)
		{
			// The first match in data order wins, so a name repeated under the same tag finds only
			// the first.
			if (_statistics[i].name == name && _statistics[i].tags.Contains(tag))
				return _statistics[i];
		}

		Debug.LogWarning(string.Format("StatisticsFacade: no statistic '{0}' tagged '{1}'", name, tag));
		return null;
	}

	//a new list, in the order of the data
	public List<Statistic> getStatisticsWithTag(string tag)
	{
		List<Statistic> result = new List<Statistic>();

		for (int i = 0; i < _statistics.Count; i++)
		{
			if (_statistics[i].tags.Contains(tag))
				result.Add(_statistics[i]);
		}

		return result;
	}
}
