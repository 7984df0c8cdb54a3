/*
 * Extension methods that read typed values out of loosely typed collections whose entries are
 * parsed from their text. The dictionary readers share one pattern: look up the key, parse the
 * text, and only on success write through the ref argument and return true, so a caller's default
 * survives a missing or malformed entry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public static class Extensions
{
	/// <summary>
	/// Uses int.Parse, so a non-numeric or null element throws instead of being skipped.
	/// </summary>
	public static List<int> FromStringToIntList(this ArrayList arrayList)
	{
		List<int> intList = new List<int>(arrayList.Count);
		for (int i = 0; i < arrayList.Count; i++)
		{
			int iteminstArrayValue = int.Parse(arrayList[i].ToString());
			intList.Add(iteminstArrayValue);
		}
		
		return intList;
	}

	public static bool GetStringValue (this IDictionary dictionaryData, string key, ref string valueString)
	{
		bool dataRetrieved = false;
		if ( dictionaryData.Contains(key) )
		{
			valueString = dictionaryData[key].ToString();
			dataRetrieved = true;
		}
		return dataRetrieved;
	}
	
	/// <summary>
	/// Any integer other than 0 reads as true, so "2" gives true, while text like "true" fails
	/// int.TryParse and leaves valueBool unchanged.
	/// </summary>
	public static bool GetBoolValue (this IDictionary dictionaryData, string key, ref bool valueBool)
	{
		int valueInt = 0;
		bool dataRetrieved = false;
		if ( dictionaryData.Contains(key) && int.TryParse(dictionaryData[key].ToString(), out valueInt) )
		{
			valueBool = (valueInt==0)?false:true;
			dataRetrieved = true;
		}
		return dataRetrieved;
	}
	
	public static bool GetIntValue (this IDictionary dictionaryData, string key, ref int valueInt)
	{
		int temp = 0;
		bool dataRetrieved = false;
		if ( dictionaryData.Contains(key) && int.TryParse(dictionaryData[key].ToString(), out temp) )
		{	
			valueInt = temp;
			dataRetrieved = true;
		}
		return dataRetrieved;
	}
	
	public static bool GetFloatValue (this IDictionary dictionaryData, string key, ref float valueFloat)
	{
		float temp = 0;
		bool dataRetrieved = false;
		// float.TryParse uses the current culture's number format.
		if ( dictionaryData.Contains(key) && float.TryParse(dictionaryData[key].ToString(), out temp) )
		{	
			valueFloat = temp;
			dataRetrieved = true;
		}
		return dataRetrieved;
	}
	
	/// <summary>
	/// Needs an ArrayList of at least two entries and ignores any extras. Anything else returns
	/// false without writing.
	/// </summary>
	public static bool GetFloatVector2Value (this IDictionary dictionaryData, string key, ref Vector2 valueVector2)
	{
		Vector2 temp = new Vector2();
		bool dataRetrieved = false;
		if ( dictionaryData.Contains(key) )
		{
			ArrayList vector2Array = dictionaryData[key] as ArrayList;
			if (vector2Array==null || vector2Array.Count<2)
				return dataRetrieved;
			if ( float.TryParse(vector2Array[0].ToString(), out temp.x) && float.TryParse(vector2Array[1].ToString(), out temp.y) )
			{
				valueVector2 = temp;
				dataRetrieved = true;
			}
		}
		return dataRetrieved;
	}

	/// <summary>
	/// Both entries have to parse as integers, so "1.5" fails, and the parsed ints are stored as
	/// floats.
	/// </summary>
	public static bool GetIntVector2Value (this IDictionary dictionaryData, string key, ref Vector2 valueVector2)
	{
		Vector2 temp = new Vector2();
		int tempx=0;
		int tempy=0;
		bool dataRetrieved = false;
		if ( dictionaryData.Contains(key) )
		{
			ArrayList vector2Array = dictionaryData[key] as ArrayList;
			if (vector2Array==null || vector2Array.Count<2)
				return dataRetrieved;
			if ( int.TryParse(vector2Array[0].ToString(), out tempx) && int.TryParse(vector2Array[1].ToString(), out tempy) )
			{	
				temp.x=tempx;
				temp.y=tempy;	
				valueVector2 = temp;
				dataRetrieved = true;
			}
		}
		return dataRetrieved;
	}
}
