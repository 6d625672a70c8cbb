/*
 * ScriptableObject asset mapping property keys to file names, which file() looks up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cExcelData_MasterFileName : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string property;
		public string file_name;
	}

	public List<Param>	param = new List<Param>();

	public string		file( string key )
	{
		// Linear search returns the first matching row; an unknown key gives an empty string, not
		// null.
		Param idx = param.Find(x => x.property == key );
		if( idx != null )
			return idx.file_name;
		return string.Empty;
	}
}
