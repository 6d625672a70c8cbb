/*
 * ScriptableObject asset holding rows keyed by property, each with jp and us text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cExcelData_Localize : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string property;
		public string jp;
		public string us;
	}

	public List<Param> param = new List<Param>();
	
}
