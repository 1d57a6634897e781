/*
 * A serializable record of one market deal's item, its quantities and its value, with a copy
 * constructor that copies every public instance field from another record by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class BuyingData
{
	public string name;
	public int id;
	public GameObject dealObject;
	public bool isValueConstant;
	public bool isSold;
	public bool isSkillSold;
	public int skillValue;
	public int amount;
	public int amountWanted;
	public int value;
	[HideInInspector]
	public Sprite iconToDisplay;
	public int amountBonus;
	[HideInInspector]
	public MarcketType type = MarcketType.None;
	[HideInInspector]
	public int percentageValue = 100;

	public BuyingData()
	{
	}

	public BuyingData(BuyingData data)
	{
		FieldInfo[] fields = GetType().GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			// Reference fields such as dealObject and iconToDisplay end up pointing at the same
			// objects as the source.
			fieldInfo.SetValue(this, fieldInfo.GetValue(data));
		}
	}
}
