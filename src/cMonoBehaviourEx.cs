using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's base behaviour. Besides MonoBehaviour it is a subject and an observer at once:
/// a subject puts messages in m_pSubjectData and SendSubject hands them to every attached observer
/// through Notify(subject); the observer reads subject.SubjectData.
/// </summary>
public class cMonoBehaviourEx : MonoBehaviour
{
	/// <summary>
	/// Messages waiting for the next SendSubject; SendSubject empties it after sending.
	/// </summary>
	protected cSubjectData m_pSubjectData = new cSubjectData();

	private readonly List<cMonoBehaviourEx> m_Observers = new List<cMonoBehaviourEx>();

	/// <summary>
	/// The messages of this subject, read by observers while they are notified.
	/// </summary>
	public cSubjectData SubjectData
	{
		get { return m_pSubjectData; }
	}

	/// <summary>
	/// Adds an observer; one already attached, or null, is not added again.
	/// </summary>
	public void AttachObserver(cMonoBehaviourEx observer)
	{
		if (ReferenceEquals(observer, null) || m_Observers.Contains(observer))
		{
			return;
		}
		m_Observers.Add(observer);
	}

	public void ClearObserver()
	{
		m_Observers.Clear();
	}

	/// <summary>
	/// Notifies every attached observer that still exists, then empties m_pSubjectData. Observers
	/// stay attached. True when at least one observer was notified.
	/// </summary>
	protected bool SendSubject()
	{
		bool sent = false;
		// A copy, because an observer may attach or detach while it is notified.
		cMonoBehaviourEx[] observers = m_Observers.ToArray();
		foreach (cMonoBehaviourEx observer in observers)
		{
			// Unity's null check: a destroyed observer is skipped.
			if (observer == null)
			{
				continue;
			}
			observer.Notify(this);
			sent = true;
		}
		m_pSubjectData.Clear();
		return sent;
	}

	/// <summary>
	/// Called by a subject this object observes; subject.SubjectData holds the messages.
	/// Subclasses override it and end with base.Notify(subject).
	/// </summary>
	public virtual bool Notify(cMonoBehaviourEx subject)
	{
		return true;
	}

	/// <summary>
	/// Unity calls this when the object is destroyed; the observers are let go.
	/// </summary>
	protected virtual void OnDestroy()
	{
		ClearObserver();
	}
}
