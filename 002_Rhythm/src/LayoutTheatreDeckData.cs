/*
 * Holds one theatre layout: a stage, wall, floor and chair id plus twelve interior slots. It is
 * filled from a TheatreDeckData, either the player's own set or the friend set. The ids index the
 * item lists in the UserStatus singleton. GetSkillBonus turns those items into per-effect and
 * per-series bonus arrays. GetSkillBonusText turns them into a display string and marks entries
 * that differ from the previous call, using effectSklHash as the memory between calls.
 */
using UnityEngine;
using System.Collections;

public class LayoutTheatreDeckData
{
	public int stageId;
	public int wallId;
	public int floorId;
	public int chairId;
	/// <summary>
	/// Twelve interior slots; -1 marks an empty slot, and every bonus loop skips it.
	/// </summary>
	public int[] interiorId;
	/// <summary>
	/// Maps each packed skill key to its SKL_TEXT_INFO as of the last GetSkillBonusText call; it
	/// stays null until that method first runs, and while null no entry is marked as new.
	/// </summary>
	public Hashtable effectSklHash;
	public LayoutTheatreDeckData()
	{
		stageId = 0;
		wallId = 0;
		floorId = 0;
		chairId = 0;
		interiorId = new int[12];
		for (int i = 0; i < interiorId.Length; i++)
		{
			interiorId[i] = -1;
		}
	}
	/// <summary>
	/// The interior array is assigned by reference, so this object and deck_ share one array until
	/// Copy or Clone makes a new one.
	/// </summary>
	public void Setting(TheatreDeckData deck_, bool isFriend_)
	{
		if (deck_ != null)
		{
			if (isFriend_ == false)
			{
				stageId = deck_.stageIdx;
				wallId = deck_.wallIdx;
				floorId = deck_.floorIdx;
				chairId = deck_.chairIdx;
				interiorId = deck_.interiorIdx;
			}
			else
			{
				stageId = deck_.friendStageIdx;
				wallId = deck_.friendWallIdx;
				floorId = deck_.friendFloorIdx;
				chairId = deck_.friendChairIdx;
				interiorId = deck_.friendInteriorIdx;
			}
			Debug.Log("Layout Target Deck : ");
			Debug.Log("stage = " + deck_.stageIdx);
			Debug.Log("wall = " + deck_.wallIdx);
			Debug.Log("floor = " + deck_.floorIdx);
			Debug.Log("chair = " + deck_.chairIdx);
		}
		else
		{
			Debug.LogError("TheatreDeckData is null.");
		}
	}
	/// <summary>
	/// The interior array is copied element by element, but effectSklHash is shared with the clone,
	/// not duplicated.
	/// </summary>
	public LayoutTheatreDeckData Clone()
	{
		LayoutTheatreDeckData data = new LayoutTheatreDeckData();
		data.stageId = this.stageId;
		data.wallId = this.wallId;
		data.floorId = this.floorId;
		data.chairId = this.chairId;
		data.interiorId = new int[this.interiorId.Length];
		for (int i = 0; i < this.interiorId.Length; i++)
		{
			data.interiorId[i] = this.interiorId[i];
		}
		data.effectSklHash = this.effectSklHash;
		return data;
	}
	/// <summary>
	/// data_ must not be null; the same copy rules as Clone apply.
	/// </summary>
	public void Copy(LayoutTheatreDeckData data_)
	{
		stageId = data_.stageId;
		wallId = data_.wallId;
		floorId = data_.floorId;
		chairId = data_.chairId;
		interiorId = new int[data_.interiorId.Length];
		for (int i = 0; i < data_.interiorId.Length; i++)
		{
			interiorId[i] = data_.interiorId[i];
		}
		effectSklHash = data_.effectSklHash;
	}
	/// <summary>
	/// Returns 255 skill slots indexed by effectId, each the sum of effectBonus over all placed
	/// items with a skill. It also returns series slots, of which only indices 0 to 3 can receive a
	/// bonus.
	/// </summary>
	public TheatreDeckData.SkillBonus GetSkillBonus()
	{
		TheatreDeckData.SkillBonus data = new TheatreDeckData.SkillBonus();
		// Counts placed items per seriesId, so every seriesId here must be below 4.
		int[] seriesNum = new int[4];
		// skill bonus is 0% with default.
		data.series = new float[255];
		data.skill =  new float[255];

		AvatarData tmpData = Singleton<UserStatus>.GetInstance().stageList[stageId];
		if(tmpData.skillName != null)
		{
			data.skill[(int)tmpData.effectId] += tmpData.effectBonus;
		}
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().wallList[wallId];
		if(tmpData.skillName != null)
		{
			data.skill[(int)tmpData.effectId] += tmpData.effectBonus;
		}
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().floorList[floorId];
		if(tmpData.skillName != null)
		{
			data.skill[(int)tmpData.effectId] += tmpData.effectBonus;
		}
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().chairList[chairId];
		if(tmpData.skillName != null)
		{
			data.skill[(int)tmpData.effectId] += tmpData.effectBonus;
		}
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		// Interior items add to the skill sums and to the series counts just like the four fixed
		// pieces.
		for(int i = 0; i < interiorId.Length; i++)
		{
			if(interiorId[i] == -1)
			{
				continue;
			}
			
			tmpData = Singleton<UserStatus>.GetInstance().interiorList[interiorId[i]];
			if(tmpData.skillName != null)
			{
				data.skill[(int)tmpData.effectId] += tmpData.effectBonus;
			}
			if(tmpData.seriesName != null)
			{
				seriesNum[(int)tmpData.seriesId]++;
			}
		}

		if(Singleton<UserStatus>.GetInstance().seriesDataList != null)
		{
			for(int i = 0; i < 4; i++)
			{
				AvatarSeriesData sData = Singleton<UserStatus>.GetInstance().seriesDataList[i];
				// The bonus needs an exact match, not a minimum: with a required num of 3, four
				// items of one series get nothing.
				if(seriesNum[i] == sData.num)
				{
					data.series[i] += sData.bonus;
				}
			}
		}
		return data;
	}
	/// <summary>
	/// Text and strength of one skill line; value is what decides which text a key keeps.
	/// </summary>
	private class SKL_TEXT_INFO
	{
		public string text;
		public int value;
	}
	/// <summary>
	/// For each key it keeps only the text with the highest value, so two items with the same type
	/// and target show once. A new placeholder starts at value 0, so only a positive value replaces
	/// it.
	/// </summary>
	private void SetHashSkillInfo(Hashtable hash_,AvatarData data_,bool isSeries_ = false)
	{
		if(isSeries_ == false)
		{
			if(data_.skillText == null)
			{
				return;
			}
			// Packs type into the low 16 bits and target into the high 16 bits, e.g. type 3 with
			// target 1 gives key 0x00010003.
			int hashKey = (int)((data_.skillType & 0xFFFF) | ((data_.skillTarget << 16) & 0xFFFF0000));
			if(hash_.ContainsKey(hashKey) == false)
			{
				hash_.Add(hashKey,new SKL_TEXT_INFO());
			}
			if((hash_[hashKey] as SKL_TEXT_INFO).value < data_.skillValue)			
			{
				SKL_TEXT_INFO tmp = new SKL_TEXT_INFO();
				tmp.text = data_.skillText;
				tmp.value = data_.skillValue;
				hash_[hashKey] = tmp;
			}
		}
		else
		{
			int hashKey = (int)((data_.seriesType & 0xFFFF) | ((data_.seriesTarget << 16) & 0xFFFF0000));
			if(hash_.ContainsKey(hashKey) == false)
			{
				hash_.Add(hashKey,new SKL_TEXT_INFO());
			}
			if((hash_[hashKey] as SKL_TEXT_INFO).value < data_.seriesValue)			
			{
				SKL_TEXT_INFO tmp = new SKL_TEXT_INFO();
				tmp.text = data_.seriesText;
				tmp.value = data_.seriesValue;
				hash_[hashKey] = tmp;
			}
		}
	}
	/// <summary>
	/// Gathers skill lines from the stage, wall, floor, chair and interiors, plus one series line,
	/// and joins their texts with a full-width space.
	/// </summary>
	public string GetSkillBonusText()
	{
		string str = string.Empty;
		AvatarData tmpData;
		AvatarData seriesBonusData = null;
		// Sized 255 so any seriesId fits; only the four fixed pieces are counted, not interiors.
		int[] seriesNum = new int[255];

		Hashtable tmpSkill = new Hashtable();
		
		
		tmpData = Singleton<UserStatus>.GetInstance().stageList[stageId];
		SetHashSkillInfo(tmpSkill,tmpData,false);
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
			// Only the stage is kept as the source of the series text, so the series line appears
			// only when the stage itself has a series.
			seriesBonusData = tmpData;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().wallList[wallId];
		SetHashSkillInfo(tmpSkill,tmpData,false);
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().floorList[floorId];
		SetHashSkillInfo(tmpSkill,tmpData,false);
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		tmpData = Singleton<UserStatus>.GetInstance().chairList[chairId];
		SetHashSkillInfo(tmpSkill,tmpData,false);
		if(tmpData.seriesName != null)
		{
			seriesNum[(int)tmpData.seriesId]++;
		}
		
		for(int i = 0; i < interiorId.Length; i++)
		{
			if(interiorId[i] == -1)
			{
				continue;
			}
			
			tmpData = Singleton<UserStatus>.GetInstance().interiorList[interiorId[i]];
			SetHashSkillInfo(tmpSkill,tmpData,false);
		}
		if(seriesBonusData != null)
		{
			for(int i = 0; i < seriesNum.Length; i++)
			{
				// A count of 4 means the stage, wall, floor and chair all share one series.
				if(seriesNum[i] == 4)
				{
					SetHashSkillInfo(tmpSkill,seriesBonusData,true);
					break;
				}
			}
		}
		// The texts come out in the Hashtable's enumeration order, not the order the items were
		// read.
		if(effectSklHash == null)
		{
			foreach(int key in tmpSkill.Keys)
			{
				SKL_TEXT_INFO data = tmpSkill[key] as SKL_TEXT_INFO;
				str += data.text + "　";
			}
		}
		else
		{
			foreach(int key in tmpSkill.Keys)
			{
				SKL_TEXT_INFO data = tmpSkill[key] as SKL_TEXT_INFO;
				string prefix = string.Empty;
				// An entry is marked new when its key is absent from the previous result or its
				// value changed; the prefix is an orange colour tag in NGUI label markup.
				if(effectSklHash.ContainsKey(key))
				{
					SKL_TEXT_INFO oldData = effectSklHash[key] as SKL_TEXT_INFO;
					if(oldData.value != data.value)
					{
						prefix = "[FFa500]【NEW】[-]";
					}
				}
				else
				{
					prefix = "[FFa500]【NEW】[-]";
				}
				str += prefix + data.text + "　";
			}
		}
		// Replacing the memory here means a second call with the same layout adds no prefixes.
		effectSklHash = tmpSkill;
		
		return str;
	}
}
