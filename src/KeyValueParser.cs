/*
 * Splits '~'-separated key=value text into a SortedList; parts that do not split into exactly two
 * pieces are dropped, and duplicate keys throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

sealed class KeyValueParser
{
	public static SortedList ParseKeyValues(string value)
	{
		string[] parts = value.Split('~');
		SortedList result = new SortedList();

		foreach (string part in parts)
		{
			string[] linePart = part.Split('=');
			if (linePart.Length == 2)
			{
				result.Add(linePart[0], linePart[1]);
			}
		}
		return result;
	}
}
