/*
 * ScriptableObject asset holding a serialized list of tip strings, one per row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cExcelData_Tips : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string tips;
	}

	public List<Param> param = new List<Param>();
	
}
