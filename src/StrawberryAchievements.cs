/*
 * Counts gameplay events and turns them into per-achievement completion fractions that are kept
 * and saved locally. Achievements are declared first through nested BeginAchievement,
 * BeginConditionGroup, AddCondition, EndConditionGroup and EndAchievement calls. These calls fill
 * the achievements array and two lookup tables: event key to achievement ids, and achievement id
 * to array index. TrackEvent then bumps the stored counter for one event and param, evaluates
 * every condition group of each achievement listening for that key, and passes the resulting
 * fraction to UpdateProgress. LoadProgress must run before any tracked event, since it creates the
 * progress array that UpdateProgress searches and grows; SaveProgress writes that array back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class StrawberryAchievements : Manager<StrawberryAchievements>
{
	/// <summary>
	/// Values go into the upper 16 bits of event keys (Bake is 0, GatherCurrency 1 and so on), so
	/// reordering them changes the keys of counters already saved.
	/// </summary>
	public enum Event
	{
		Bake,
		GatherCurrency,
		TakePhoto,
		TakeBoost,
		BuyOutfit,
		JumpOnObstacle,
		MaxOutBoost,
		BuyPuppy,
	}
	
	/// <summary>
	/// AndOrSum adds up the conditions' counts and OrOrMax keeps the best single condition; a
	/// nonzero total threshold changes how each is scored in ProcessConditionGroup.
	/// </summary>
	public enum ConditionGroupType
	{
		AndOrSum,
		OrOrMax
	}
	
	public struct Condition
	{
		public Event evnt;
		/// <summary>
		/// Only the low 16 bits take part in the event key, so params that differ only above bit 15
		/// share one counter.
		/// </summary>
		public int param;
		public int threshold;
	}
	
	public struct ConditionGroup
	{
		public ConditionGroupType type;
		/// <summary>
		/// Zero means the group's target comes from its conditions' own thresholds; a positive
		/// value is a fixed target for the group's combined count.
		/// </summary>
		public int totalThreshold;
		
		public Condition[] conditions;
	}
	
	public struct Achievement
	{
		public string id;
		
		public ConditionGroup[] conditionGroups;
	}
	
	/// <summary>
	/// Last computed completion fraction for one achievement and whether it is marked as sent.
	/// </summary>
	private struct AchievementProgress
	{
		public string id;
		public float progress;
		public bool sent;
	}
	
	public static StrawberryAchievements Instance
	{
		get { return Manager<StrawberryAchievements>.Get(); }
	}
	
	// Datastructures;
	private Achievement[] achievements;
	
	// Mappings.
	private Dictionary<int, List<string>> achievIds = new Dictionary<int, List<string>>(); 
	/// <summary>
	/// Maps an achievement id to its index in achievements; Dictionary.Add throws on a duplicate,
	/// so each BeginAchievement id must be new.
	/// </summary>
	private Dictionary<string, int> achievIndices = new Dictionary<string, int>();
	
	// Persistent State.
	private const string kProgressCount = "apc";
	/// <summary>
	/// The entry index is appended to these keys, e.g. apid0, apv0 and aps0 for the first entry.
	/// </summary>
	private const string kProgressAchievementId = "apid";
	private const string kProgressAchievementValue = "apv";
	private const string kProgressAchievementSent = "aps";
	
	// Temporary state.
	private StringBuilder keysBuilder;
	/// <summary>
	/// Four-char buffer reused between calls; GetEventFourCC fills it and GetEventKey copies it
	/// into a string.
	/// </summary>
	private char[] fourcc;
	/// <summary>
	/// -1 means no achievement is open; BeginConditionGroup and AddCondition write into the
	/// achievement at this index.
	/// </summary>
	private int beginAchievIndex = -1;
	private int beginAchievGroupIndex;
	
	/// <summary>
	/// Null until LoadProgress runs; UpdateProgress appends entries in first-seen order, not in
	/// achievement order.
	/// </summary>
	AchievementProgress[] progress;

	/// <summary>
	/// Replaces the in-memory array with the saved entries, with missing keys falling back to an
	/// empty id, zero and unsent, then resends the unsent ones.
	/// </summary>
	public void LoadProgress()
	{
		int nAchievements = EncryptedPlayerPrefs.GetInt(kProgressCount, 0);
		progress = new AchievementProgress[nAchievements];
		for (int i = 0; i < nAchievements; i++) 
		{
			progress[i].id = EncryptedPlayerPrefs.GetString(kProgressAchievementId + i, String.Empty);
			progress[i].progress = EncryptedPlayerPrefs.GetFloat(kProgressAchievementValue + i, 0f);
			progress[i].sent = EncryptedPlayerPrefs.GetBool(kProgressAchievementSent + i, false);
		}
		
		ResendProgressNotAcknowledged();
	}
	
	public void SaveProgress()
	{
		if (progress == null) {
			return;
		}
		int nAchievements = progress.Length;
		EncryptedPlayerPrefs.SetInt(kProgressCount, nAchievements);
		for (int i = 0; i < nAchievements; ++i) 
		{
			EncryptedPlayerPrefs.SetString(kProgressAchievementId + i, progress[i].id);
			EncryptedPlayerPrefs.SetFloat(kProgressAchievementValue + i, progress[i].progress);
			EncryptedPlayerPrefs.SetBool(kProgressAchievementSent + i, progress[i].sent);
		}
	}
	
	/// <summary>
	/// Marks the entry sent only if the acknowledged value is at least the stored one, so a lower,
	/// older value cannot mark a newer one as sent.
	/// </summary>
	private void OnProgressSent(string id, float value)
	{
		int index = Array.FindIndex(progress, p => p.id == id);
		if (index > -1) 
		{
			if (progress[index].progress <= value)
			{ 
				progress[index].sent = true;
			}
		}
	}
	
	/// <summary>
	/// Acknowledges at once through OnProgressSent, so every entry passed here ends up marked sent.
	/// </summary>
	private void SendProgress(string id, float value)
	{
		OnProgressSent(id, value);
	}
	
	private void ResendProgressNotAcknowledged()
	{
		for(int i = 0, len = progress.Length; i < len; ++i)
		{
			if(progress[i].sent)
			{
				continue;
			}
			
			// It's guaranteed not to be stale, since we only modify progress when the value hasn't been sent, and that progress is accurate.
			SendProgress(progress[i].id, progress[i].progress);
		}
	}
	
	/// <summary>
	/// Stores a fraction only if it rises, or if it equals a value not yet sent. Example: with 0.5
	/// stored and sent, 0.4 is ignored, while 0.6 is stored, marked unsent, then sent.
	/// </summary>
	private void UpdateProgress(string id, float value)
	{
		int index = Array.FindIndex(progress, p => p.id == id);
		if (index > -1) 
		{
			float prevValue = progress[index].progress;
			if (value > prevValue || (value == prevValue && !progress[index].sent) )
			{ 
				progress[index].progress = value;
				progress[index].sent = false;
				SendProgress(id, value);
			}
		}
		else
		{
			// An unknown id gets a new entry; Array.Resize keeps the existing entries.
			index = progress.Length;
			Array.Resize(ref progress, index + 1);
			progress[index].id = id;
			progress[index].progress = value;
			progress[index].sent = false;
			
			SendProgress(id, value);
		}
	}
	
	/// <summary>
	/// Builds the four-char counter key used with EncryptedPlayerPrefs, reusing one StringBuilder
	/// and one char buffer.
	/// </summary>
	private string GetEventKey(Event evnt, int param)
	{
		if (keysBuilder == null)
		{
			keysBuilder = new StringBuilder();
		}
		
		keysBuilder.Length = 0;
		GetEventFourCC(evnt, param, ref fourcc);

		keysBuilder.Append(fourcc);

		return keysBuilder.ToString();
	}
	
	/// <summary>
	/// Packs the event into the upper 16 bits and param into the lower 16; e.g. TakePhoto (2) with
	/// param 5 gives 0x00020005, which is also the achievIds key.
	/// </summary>
	private int GetEventFourCC(Event evnt, int param)
	{
		return (((int)evnt & 0xFFFF) << 16) | (param & 0xFFFF);
	}

	private void GetEventFourCC(Event evnt, int param, ref char[] fourcc)
	{
		// We want native widths. E.g.'hi' = 0x68006900 and not 0x00680069	
		byte[] fourccBytes = BitConverter.GetBytes(GetEventFourCC(evnt, param));
		// Example: 0x00020005 gives bytes 05 00 02 00 on a little-endian machine, reversed to 00
		// 02 00 05, so the chars are the same on either byte order and saved keys stay stable.
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(fourccBytes);	
		}
		
		
		if (fourcc == null)
		{
			fourcc = new char[4];
		}
		
		fourcc[0] = (char)fourccBytes[0];
		fourcc[1] = (char)fourccBytes[1];
		fourcc[2] = (char)fourccBytes[2];
		fourcc[3] = (char)fourccBytes[3];
	}
		
	/// <summary>
	/// Adds this group's counter and target to the achievement's running totals and returns whether
	/// the tracked event should trigger an update; only the tracked condition uses evntCounter, the
	/// others read their stored counts.
	/// </summary>
	private bool ProcessConditionGroup(Event evnt, int param, int prevEvntCounter, int evntCounter, ConditionGroup group, ref int achievCounter, ref int achievTotal)
	{
		Condition[] conditions = group.conditions;
		// -1 means nothing counted yet: Max(0, …) turns it into 0 for sums, and in OrOrMax it lets
		// a first value of 0 still pass the greater-than test.
		int conditionCounter = -1;
		int conditionTotal = group.totalThreshold;

		// Stays -1 unless the tracked event is one of this group's conditions, and in that case
		// the method returns false.
		int conditionIndex = -1;
		
		bool forceUpdateAchievement = false;
		
		for (int i = 0, len = conditions.Length; i < len; ++i)
		{
			Condition condition = conditions[i];
			int conditionValue;
			if (evnt == condition.evnt && param == condition.param)
			{
				conditionIndex = i;
				conditionValue = evntCounter;
			}
			else
			{
				conditionValue = EncryptedPlayerPrefs.GetInt(GetEventKey(condition.evnt, condition.param), 0);
			}
			
			switch (group.type) 
			{
			case ConditionGroupType.AndOrSum: 
				if (group.totalThreshold == 0) {
					// Each condition counts only up to its own threshold and the thresholds add
					// up. Example: thresholds 3 and 5 with counts 2 and 7 give 2 + 5 = 7 of 8.
					conditionCounter = Mathf.Max(0, conditionCounter) + Mathf.Min(condition.threshold, conditionValue);
					conditionTotal += condition.threshold;
				} else {
					// With a fixed total, raw counts are summed and capped. Example: total 10 with
					// counts 6 and 7 gives 10 of 10.
					conditionCounter = Mathf.Min(conditionTotal,  Mathf.Max(0, conditionCounter) + conditionValue);
				}
				break;
			case ConditionGroupType.OrOrMax: // OrOrMax
				// Short circuit until we reach the goal!
				if (conditionCounter < conditionTotal) {
					if (group.totalThreshold == 0) {
						int progress = Mathf.Min(condition.threshold, conditionValue);
						// A higher capped value or a completed condition wins, and its threshold
						// becomes the target. Example: thresholds 10 and 2 with counts 5 and 2
						// give 5 of 10, then 2 of 2.
						if (progress == condition.threshold || progress > conditionCounter) {
							// Use the condition's own threshold as the denominator.
							conditionCounter = progress;
							conditionTotal = condition.threshold;
						}
					} else {
						// Flags an update only when the tracked event's count sets a new maximum
						// and was below the total before this increment.
						if (i == conditionIndex && conditionValue > conditionCounter && prevEvntCounter < conditionTotal) {
							forceUpdateAchievement = true;
						}
						conditionCounter = Mathf.Min(conditionTotal,  Mathf.Max(conditionCounter, conditionValue));
					}
				}
				
				break;
			}
		}
		
		// Subtracts the increment from the summed counter before comparing; e.g. total 10, counter
		// 7, increment 1 gives 6 < 10, so an AndOrSum group reports an update.
		bool progressHasIncreased = group.type == ConditionGroupType.AndOrSum && conditionCounter + (prevEvntCounter - evntCounter) < conditionTotal;
		forceUpdateAchievement |= progressHasIncreased;

		achievCounter += conditionCounter;
		achievTotal += conditionTotal;
		
		// For a derived target, the update fires only while the tracked condition had not reached
		// its own threshold before this increment.
		return conditionIndex > -1 && ((group.totalThreshold == 0 && prevEvntCounter < group.conditions[conditionIndex].threshold) 
								||	   (group.totalThreshold > 0 && forceUpdateAchievement));
	}
	
	
	/// <summary>
	/// Saves the new count before evaluating, so stored counters advance even for events no
	/// achievement listens to.
	/// </summary>
	public void TrackEvent(Event evnt, int param, int increment)
	{
		DALTETEC.Core.Asserts.Assert(increment > 0);
		
		string eventKey = GetEventKey(evnt, param);
		
		int prevEvntCounter = EncryptedPlayerPrefs.GetInt(eventKey, 0);
		int evntCounter = prevEvntCounter + increment;

		EncryptedPlayerPrefs.SetInt(eventKey, evntCounter);
		EncryptedPlayerPrefs.Save();
		
		List<string> achievementIds;
		// The list holds an achievement id once for each AddCondition call on this event key.
		if (achievIds.TryGetValue(GetEventFourCC(evnt, param), out achievementIds))
		{
			foreach (string achievementId in achievementIds)
			{
				int achievIndex;
				if (!achievIndices.TryGetValue(achievementId, out achievIndex))
				{
					DALTETEC.Core.Asserts.Assert(false);
					continue;
				}

				int achievCounter = 0;
				int achievTotal = 0;
				
				bool forceUpdateAchievement = false;
				
				ConditionGroup[] conditionGroups = achievements[achievIndex].conditionGroups;
				for (int i = 0, leni = conditionGroups.Length; i < leni; ++i)
				{
					ConditionGroup group = conditionGroups[i];
					
					forceUpdateAchievement |= ProcessConditionGroup(evnt, param, prevEvntCounter, evntCounter, group, ref achievCounter, ref achievTotal);
				}

				if (forceUpdateAchievement)
				{
					// The fraction spans all groups: summed counters over summed targets. Example:
					// groups at 7 of 8 and 4 of 4 give 11 / 12.
					float progress = (float)achievCounter / achievTotal;

					Debug.Log("Achievement \"" + achievementId + "\" percentage: " + progress);
					
					UpdateProgress(achievementId, progress);
				}
			}
		}
	}
	
	public void TrackEvent(Event evnt, int param)
	{
		TrackEvent(evnt, param, 1);
	}
	
	/// <summary>
	/// Expects the previous achievement to be closed by EndAchievement; appends the new one and
	/// opens it for BeginConditionGroup.
	/// </summary>
	public void BeginAchievement(string id)
	{
		DALTETEC.Core.Asserts.Assert(-1 == beginAchievIndex);
		
		if (achievements == null)
		{
			achievements = new Achievement[1];
		}
		else
		{
			Array.Resize(ref achievements, achievements.Length + 1);
		}
		
		beginAchievIndex = achievements.Length - 1;
		
		achievements[beginAchievIndex].id = id;
		achievements[beginAchievIndex].conditionGroups = null;

		achievIndices.Add(id, beginAchievIndex);
	}
	
	/// <summary>
	/// Appends a group to the open achievement and makes it the group that AddCondition fills.
	/// </summary>
	public void BeginConditionGroup(ConditionGroupType groupType, int totalThreshold)
	{
		DALTETEC.Core.Asserts.Assert(beginAchievIndex > -1);
		
		if (achievements[beginAchievIndex].conditionGroups == null)
		{
			achievements[beginAchievIndex].conditionGroups = new ConditionGroup[1];
		}
		else
		{
			Array.Resize(ref achievements[beginAchievIndex].conditionGroups, achievements[beginAchievIndex].conditionGroups.Length + 1);
		}
		
		beginAchievGroupIndex = achievements[beginAchievIndex].conditionGroups.Length - 1;
		
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].type = groupType;
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].totalThreshold = totalThreshold;
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions = null;
	}
	
	public void BeginConditionGroup(ConditionGroupType groupType)
	{
		BeginConditionGroup(groupType, 0);
	}

	/// <summary>
	/// Registers the open achievement under this event key so TrackEvent finds it, then appends the
	/// condition to the open group.
	/// </summary>
	public void AddCondition(Event evnt, int param, int threshold)
	{
		DALTETEC.Core.Asserts.Assert(beginAchievIndex > -1 && beginAchievGroupIndex > -1);
		
		List<string> achievementIds;
		int fourcc = GetEventFourCC(evnt, param);
		if (!achievIds.TryGetValue(fourcc, out achievementIds))
		{
			achievementIds = new List<string>();
			achievIds.Add(fourcc, achievementIds);
		}
		achievementIds.Add(achievements[beginAchievIndex].id);

		if (achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions == null)
		{
			achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions = new Condition[1];
		}
		else
		{
			Array.Resize(ref achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions, achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions.Length + 1);
		}
		
		// A zero threshold is accepted only in a group with a positive total threshold.
		DALTETEC.Core.Asserts.Assert(threshold > 0 || achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].totalThreshold > 0);
		
		int conditionIndex = (achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions.Length - 1);
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions[conditionIndex].evnt = evnt;
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions[conditionIndex].param = param;
		achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions[conditionIndex].threshold = threshold;
	}
	
	public void AddCondition(Event evnt, int param)
	{
		AddCondition(evnt, param, 0);
	}
	
	public void EndConditionGroup()
	{
		DALTETEC.Core.Asserts.Assert(achievements[beginAchievIndex].conditionGroups[beginAchievGroupIndex].conditions != null && beginAchievIndex > -1);
		
		// EndAchievement expects this to be -1, so each group must be closed before its
		// achievement.
		beginAchievGroupIndex = -1;
	}
	
	public void EndAchievement()
	{
		DALTETEC.Core.Asserts.Assert(beginAchievGroupIndex == -1 && beginAchievIndex > -1);
		
		beginAchievIndex = -1;
	}
	
	public void ShowAchievements()
	{
		// Achievements disabled for now
	}
	
	// Use this for initialization
	protected new void Awake ()
	{
		base.Awake();
	}
	
	void Start() 
	{
	}
}
