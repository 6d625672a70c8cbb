/// <summary>
/// A countdown advanced by hand: Set starts it, Update(deltaTime) moves it on and answers true on
/// the call that reaches the end. A reset or finished timer counts as completed.
/// </summary>
public class Timer
{
	private float m_Duration;
	private float m_Elapsed;

	/// <summary>
	/// Stops the timer; it then counts as completed until the next Set.
	/// </summary>
	public void Reset()
	{
		m_Duration = 0f;
		m_Elapsed = 0f;
	}

	/// <summary>
	/// Starts a countdown of duration seconds from now.
	/// </summary>
	public void Set(float duration)
	{
		m_Duration = duration;
		m_Elapsed = 0f;
	}

	/// <summary>
	/// Advances by delta seconds; true only on the call that completes the countdown.
	/// </summary>
	public bool Update(float delta)
	{
		if (HasCompleted()) { return false; }

		m_Elapsed += delta;
		if (m_Elapsed >= m_Duration)
		{
			m_Elapsed = m_Duration;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Advances by this frame's Time.deltaTime.
	/// </summary>
	public bool Update()
	{
		return Update(UnityEngine.Time.deltaTime);
	}

	/// <summary>
	/// Seconds left of the countdown; 0 when reset or finished.
	/// </summary>
	public float GetTime()
	{
		return m_Duration - m_Elapsed;
	}

	public bool HasCompleted()
	{
		return m_Elapsed >= m_Duration;
	}

	/// <summary>
	/// Elapsed part of the countdown, 0 to 1 (1 when there is no countdown).
	/// </summary>
	public float GetPercentageComplete()
	{
		if (m_Duration <= 0f) { return 1f; }
		return m_Elapsed / m_Duration;
	}
}
