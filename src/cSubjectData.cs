using System.Collections.Generic;
using Library.Common;

/// <summary>
/// The messages a subject (cMonoBehaviourEx) hands to its observers with SendSubject: a list of
/// commands, each with its arguments.
/// </summary>
public sealed class cSubjectData
{
	/// <summary>
	/// One message: what happened (Command) and its values (Argument).
	/// </summary>
	public sealed class cData
	{
		public cnxDefine.eSendType Command { get; private set; }
		public object[] Argument { get; private set; }

		public cData(cnxDefine.eSendType command, object[] argument)
		{
			Command = command;
			Argument = argument;
		}
	}

	private readonly List<cData> m_List = new List<cData>();

	public cData this[int index]
	{
		get { return m_List[index]; }
	}

	public int Count()
	{
		return m_List.Count;
	}

	public void Add(cnxDefine.eSendType command, params object[] argument)
	{
		m_List.Add(new cData(command, argument));
	}

	public void Clear()
	{
		m_List.Clear();
	}
}
