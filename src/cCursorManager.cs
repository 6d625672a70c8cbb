using System.Collections.Generic;
using Library.DesignPattern;
using UnityEngine;

public class cCursorManager : cSingleton<cCursorManager>
{
	/// <summary>
	/// The e cursor state.
	/// </summary>
	public enum eCursorState
	{
		Enabled = 0,
		Disabled = 1,
		Hidden = 2
	}

	/// <summary>
	/// The e player id.
	/// </summary>
	public enum ePlayerID
	{
		Player1 = 0,
		Player2 = 1,
		Player3 = 2,
		Player4 = 3,
		PlayerMAX = 4
	}

    public bool SinglePlayerMode { get; set; }

    private int m_MaxPlayers;

    /// <summary>
    /// Indexed by controller ID, not by player, so it has ControllerMAX (5) slots and slot 0 is
    /// never reached through the controller map.
    /// </summary>
    private Vector2[] m_CachedCursorPos = new Vector2[(int)cControllerInputManager.eControllerID.ControllerMAX]; // IDはControllerIDのものを参照している
    private eCursorState[] m_CursorState = new eCursorState[(int)ePlayerID.PlayerMAX];

    /// <summary>
    /// Latched on a new OK press and cleared when read, so GetInputButtonOKTri fires once for each
    /// press.
    /// </summary>
    public bool[] m_InputOkTri = new bool[(int)ePlayerID.PlayerMAX];
    public bool[] m_InputOkTriHan = new bool[(int)ePlayerID.PlayerMAX];

	/// <summary>
	/// Each entry holds the controller a player reads from; several players may share one
	/// controller, and ControllerMAX means none.
	/// </summary>
	private cControllerInputManager.eControllerID[] m_ControllerMap = new cControllerInputManager.eControllerID[((int)ePlayerID.PlayerMAX)];
	
    /// <summary>
    /// The cache cursor pos.
    /// </summary>
    /// <param name="pad">Pad.</param>
    /// <param name="pos">Position.</param>
    public void CacheCursorPos(ePlayerID pad, Vector2 pos)
    {
        // Players that share a controller share one cached position, so a write here moves every
        // player on that controller.
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)pad];
        if (controller != cControllerInputManager.eControllerID.ControllerMAX)
        {
            this.m_CachedCursorPos[(int)controller] = pos;
        }
    }

    /// <summary>
    /// The get cached cursor pos.
    /// </summary>
    /// <returns>The cached cursor pos.</returns>
    /// <param name="pad">Pad.</param>
    public Vector2 GetCachedCursorPos(ePlayerID pad)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)pad];
        if (controller != cControllerInputManager.eControllerID.ControllerMAX)
        {
            return this.m_CachedCursorPos[(int)controller];
        }
        // A player with no controller gets the screen centre and nothing is stored for them.
        return new Vector2(Screen.width / 2, Screen.height / 2);
    }

    /// <summary>
    /// The get cursor state.
    /// </summary>
    /// <returns>The cursor state.</returns>
    /// <param name="playerID">Player identifier.</param>
    public eCursorState GetCursorState(ePlayerID playerID)
    {
        // In single player mode the stored states are ignored: Player1 is always Enabled and the
        // others read as Hidden.
        if (this.SinglePlayerMode)
            return (playerID == ePlayerID.Player1) ? eCursorState.Enabled : eCursorState.Hidden;
        // SetCursorState still writes in single player mode; the value shows once SinglePlayerMode
        // is turned off.
        return this.m_CursorState[(int)playerID];
    }

    /// <summary>
    /// The set cursor state.
    /// </summary>
    /// <param name="playerID">Player identifier.</param>
    /// <param name="state">State.</param>
    public void SetCursorState(ePlayerID playerID, eCursorState state)
    {
        this.m_CursorState[(int)playerID] = state;
    }

    /// <summary>
    /// The get player identifier.
    /// </summary>
    /// <returns>The player identifier.</returns>
    public ePlayerID GetPlayerID()
    {
        // Reads the raw state array and ignores SinglePlayerMode; if none is Enabled it falls back
        // to Player1.
        for (int i = 0; i < this.m_CursorState.Length; i++)
        {
            if (this.m_CursorState[i] == eCursorState.Enabled)
                return (ePlayerID)i;
        }
        return ePlayerID.Player1;
    }

    /// <summary>
    /// The get controller.
    /// </summary>
    /// <returns>The controller.</returns>
    /// <param name="playerID">Player identifier.</param>
	public cControllerInputManager.eControllerID GetController(ePlayerID playerID)
	{
		return this.m_ControllerMap[(int)playerID];
	}

    /// <summary>
    /// The set controller.
    /// </summary>
    /// <param name="playerID">Player identifier.</param>
    /// <param name="controller">Controller.</param>
	public void SetController(ePlayerID playerID, cControllerInputManager.eControllerID controller)
	{
		this.m_ControllerMap[(int)playerID] = controller;
	}

    /// <summary>
    /// The set max players.
    /// </summary>
    /// <param name="i">The index.</param>
    public void SetMaxPlayers(int i)
    {
        // No range check: ActivateFirstCursors and GetPlayersForController index the controller
        // map up to this value, so anything above 4 throws.
        this.m_MaxPlayers = i;
    }

    /// <summary>
    /// The Start.
    /// </summary>
    private void Start()
    {
        // The loop uses player indices 0 to 3 on the controller-indexed cache, so slot 4, which
        // Controller4 maps to, stays at (0,0) until it is written.
        for (int i = 0; i < (int)ePlayerID.PlayerMAX; ++i)
        {
            Vector2 vector2 = new Vector2(Screen.width / 2, Screen.height / 2);
            this.m_CachedCursorPos[i] = vector2;

            if (i != (int)ePlayerID.Player1)
            {
                // Moves the point by a quarter of the screen width: odd indices go right, even
                // ones left. On 1920x1080, index 1 gets x = 960 + 480 = 1440.
                this.m_CachedCursorPos[i].x += vector2.x / 2 * ((i % 2 * 2) - 1);
                // Indices 0 and 1 go up, 2 and 3 go down, each by a quarter of the height. On
                // 1080, index 2 gets y = 540 - 270 = 270.
                this.m_CachedCursorPos[i].y -= vector2.y / 2 * ((i / 2 * 2) - 1);
            }

			// All players start on Controller1 and Hidden; single player mode then makes only
			// Player1 show.
			this.m_ControllerMap[i] = cControllerInputManager.eControllerID.Controller1;
			this.m_CursorState[i] = eCursorState.Hidden;
		}

        this.SinglePlayerMode = true;
    }

    /// <summary>
    /// The get input button o k.
    /// </summary>
    /// <returns>The input button o k.</returns>
    /// <param name="playerID">Player identifier.</param>
    public bool GetInputButtonOK(ePlayerID playerID)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
        bool para = cControllerInputManager.Instance.GetInputButtonOK(controller);

        // Detects a rising edge by comparing with the previous frame's value; this only works if
        // the method is called every frame for that player.
        if (para && this.m_InputOkTriHan[(int)playerID] == false)
        {
            this.m_InputOkTri[(int)playerID] = true;
        }

        // Stored after the edge check so the next call compares against this frame's state.
        this.m_InputOkTriHan[(int)playerID] = para;

        return para;
    }

    /// <summary>
    /// The get input button o k tri.
    /// </summary>
    /// <returns>The input button o k tri.</returns>
    /// <param name="playerID">Player identifier.</param>
    public bool GetInputButtonOKTri(ePlayerID playerID)
    {
        bool para = this.m_InputOkTri[(int)playerID];

        // Reading clears the latch, so only the first caller after a press sees true.
        this.m_InputOkTri[(int)playerID] = false;

        return para;
    }

    /// <summary>
    /// The get input button o k up.
    /// </summary>
    /// <returns>The input button o k up.</returns>
    /// <param name="playerID">Player identifier.</param>
    public bool GetInputButtonOKUp(ePlayerID playerID)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
        return cControllerInputManager.Instance.GetInputButtonOKUp(controller);
    }

    /// <summary>
    /// The get input button o k down.
    /// </summary>
    /// <returns>The input button o k down.</returns>
    /// <param name="playerID">Player identifier.</param>
    public bool GetInputButtonOKDown(ePlayerID playerID)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
        return cControllerInputManager.Instance.GetInputButtonOKDown(controller);
    }

    /// <summary>
    /// The get input stick l.
    /// </summary>
    /// <returns>The input stick l.</returns>
    /// <param name="playerID">Player identifier.</param>
    public Vector3 GetInputStickL(ePlayerID playerID)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
        // The 2D stick value is widened to Vector3 with z = 0.
        return cControllerInputManager.Instance.GetInputStickL(controller);
    }

    /// <summary>
    /// The get input button cancel.
    /// </summary>
    /// <returns>The input button cancel.</returns>
    /// <param name="playerID">Player identifier.</param>
    public bool GetInputButtonCancel(ePlayerID playerID)
    {
        cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
        return cControllerInputManager.Instance.GetInputButtonCancel(controller);
    }

    /// <summary>
    /// The get input button cancel up.
    /// </summary>
    /// <returns>The input button cancel up.</returns>
    /// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonCancelUp(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonCancelUp(controller);
	}

	// MEMO:オリジナルの処理.
	public bool GetInputButtonCancelDown(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonCancelDown(controller);
	}

	/// <summary>
	/// The get input button x.
	/// </summary>
	/// <returns>The input button x.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonX(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonX(controller);
	}

	/// <summary>
	/// The get input button x up.
	/// </summary>
	/// <returns>The input button x up.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonXUp(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonXUp(controller);
	}

	/// <summary>
	/// The get input button x down.
	/// </summary>
	/// <returns>The input button x down.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonXDown(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonXDown(controller);
	}

	/// <summary>
	/// The get input button y.
	/// </summary>
	/// <returns>The input button y.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonY(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonY(controller);
	}

	/// <summary>
	/// The get input button y up.
	/// </summary>
	/// <returns>The input button y up.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonYUp(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonYUp(controller);
	}

	/// <summary>
	/// The get input button y down.
	/// </summary>
	/// <returns>The input button y down.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonYDown(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonYDown(controller);
	}

	/// <summary>
	/// The get input button l.
	/// </summary>
	/// <returns>The input button l.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonL(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonL(controller);
	}

	/// <summary>
	/// The get input button l up.
	/// </summary>
	/// <returns>The input button l up.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonLUp(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonLUp(controller);
	}

	/// <summary>
	/// The get input button l down.
	/// </summary>
	/// <returns>The input button l down.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonLDown(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonLDown(controller);
	}

	/// <summary>
	/// The get input button r.
	/// </summary>
	/// <returns>The input button r.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonR(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonR(controller);
	}

	/// <summary>
	/// The get input button r up.
	/// </summary>
	/// <returns>The input button r up.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonRUp(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonRUp(controller);
	}

	/// <summary>
	/// The get input button r down.
	/// </summary>
	/// <returns>The input button r down.</returns>
	/// <param name="playerID">Player identifier.</param>
	public bool GetInputButtonRDown(ePlayerID playerID)
	{
		cControllerInputManager.eControllerID controller = this.m_ControllerMap[(int)playerID];
		return cControllerInputManager.Instance.GetInputButtonRDown(controller);
	}

    /// <summary>
    /// The reset controller map.
    /// </summary>
	public void ResetControllerMap()
	{
		// Stays true when no controller other than the first is on; in that case every player
		// shares Controller1.
		bool flag = true;

		// 1P以外にコントローラーがあるか
		for ( int controller = ((int)cControllerInputManager.eControllerID.Controller2) ; controller < ((int)cControllerInputManager.eControllerID.ControllerMAX) ; ++controller )
		{
			if ( cControllerInputManager.Instance.IsControllerOn((cControllerInputManager.eControllerID)controller, true) )
			{
				flag = false;
				break;
			}
		}

		if ( flag )
		{ // 1Pに片寄らせる場合

            for (int i = 0; i < (int)ePlayerID.PlayerMAX; ++i)
            {
				this.m_ControllerMap[i] = cControllerInputManager.eControllerID.Controller1;
			}
		}
		else
		{ // 振り分ける場合

			cControllerInputManager.eControllerID controller = cControllerInputManager.eControllerID.Controller1;

            for (int i = 0; i < (int)ePlayerID.PlayerMAX; ++i)
            {
				// Skips controllers that are off; each player takes the next connected ID after
				// the one the previous player took.
				for ( ; (int)controller < ((int)cControllerInputManager.eControllerID.ControllerMAX) && !( cControllerInputManager.Instance.IsControllerOn(controller, true) ) ; controller = (cControllerInputManager.eControllerID)(controller + 1))
				{
					continue;
                }

				// The loop stops at ControllerMAX, but the increment below can push the value past
				// it, so it is capped to keep the "no controller" meaning.
				if (controller > cControllerInputManager.eControllerID.ControllerMAX)
				{
					controller = cControllerInputManager.eControllerID.ControllerMAX;
				}

				this.m_ControllerMap[i] = controller;
				// Moving on by one keeps two players from getting the same controller in this
				// path.
				controller = (cControllerInputManager.eControllerID)(((int)controller) + 1);
			}
		}
	}

    /// <summary>
    /// The activate first cursors.
    /// </summary>
	public void ActivateFirstCursors()
	{
		// Every cursor is hidden first, so players that do not match below stay hidden.
		for ( int i = 0 ; i < ((int)ePlayerID.PlayerMAX) ; ++i )
		{
			m_CursorState[i] = eCursorState.Hidden;
		}

		// Controller values from 0 are tried, but only IDs that IsControllerOn reports, currently
		// just Controller1, can enable a cursor.
		for ( int controller = 0 ; controller < ((int)cControllerInputManager.eControllerID.ControllerMAX) ; ++controller )
		{
			for ( int i = 0 ; i < m_MaxPlayers ; i++ )
			{
				if ( this.m_ControllerMap[i] == ((cControllerInputManager.eControllerID)controller) &&
					cControllerInputManager.Instance.IsControllerOn((cControllerInputManager.eControllerID)controller, true) )
				{
					this.m_CursorState[i] = eCursorState.Enabled;
					// Only the first player mapped to each connected controller is enabled; later
					// players sharing it stay hidden.
					break;
				}
			}
		}
    }

    /// <summary>
    /// The activate player1 only.
    /// </summary>
    public void ActivatePlayer1Only()
    {
        // Player1 stays as ActivateFirstCursors left it; if its controller was off it stays
        // hidden.
        this.ActivateFirstCursors();

        for (int i = (int)ePlayerID.Player2; i < (int)ePlayerID.PlayerMAX; ++i)
        {
            ePlayerID playerID = (ePlayerID)i;

            // 1P以外をテストして、1Pだけにする
            if (this.m_CursorState[i] == eCursorState.Enabled)
            {
                this.SetCursorState(playerID, eCursorState.Disabled);
            }
        }
    }

    /// <summary>
    /// The get players for controller.
    /// </summary>
    /// <returns>The players for controller.</returns>
    /// <param name="controller">Controller.</param>
	public List<ePlayerID> GetPlayersForController(cControllerInputManager.eControllerID controller)
	{
		List<ePlayerID> list = new List<ePlayerID>();

		// Only players below m_MaxPlayers are checked, so with the default of 0 the list is always
		// empty.
		for ( int i = 0 ; i < this.m_MaxPlayers ; ++i )
		{
			if ( this.m_ControllerMap[i] == controller )
			{
				list.Add( (ePlayerID)i );
			}
		}

		return list;
	}

    /// <summary>
    /// The player controller check.
    /// </summary>
    /// <returns><c>true</c>, if controller check was playered, <c>false</c> otherwise.</returns>
    /// <param name="player_id">Player identifier.</param>
    public bool PlayerControllerCheck(ePlayerID player_id)
    {
        cControllerInputManager.eControllerID controllerId = this.m_ControllerMap[(int)player_id];
        // Falls back to Controller1 whenever the mapped controller is off; the handheld check is
        // on by default.
        if (cControllerInputManager.Instance.IsControllerOn(controllerId) == false)
        {
            cControllerInputManager.eControllerID id = cControllerInputManager.eControllerID.Controller1;
            this.m_ControllerMap[(int)player_id] = id;
            // True means the mapping was changed, so the caller can react to a controller that
            // went away.
            return true;
        }
        return false;
    }
}
