/*
 * ScriptableObject asset holding rows of unicode, utf8 and utf16 code strings in a serialized
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cExcelData_EmojiCode : ScriptableObject
{
	[Serializable]
	public class Param
	{
        public string unicode;
        public string utf8;
        public string utf16;
	}

	public List<Param> param = new List<Param>();

}
