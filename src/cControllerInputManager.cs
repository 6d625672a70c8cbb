using Library.DesignPattern;
using UnityEngine;

public class cControllerInputManager : cSingleton<cControllerInputManager>
{
	#region Private, protected fields:
	/// <summary>
	/// Kept separate from eControllerID, whose ControllerMAX is also 5.
	/// </summary>
	private const int CONTROLLER_MAX = 5;
	/// <summary>
	/// Every controller reports this same grey for both sides, whatever ID is passed.
	/// </summary>
	private readonly Color DEFAULT_CONTROLLER_COLOR = new Color(0.50980395f, 0.50980395f, 0.50980395f);
	#endregion

	/// <summary>
	/// The e controller id.
	/// </summary>
	public enum eControllerID
	{
		/// <summary>
		/// IDs start at 1, so the values run 1 to 4 and ControllerMAX is 5; arrays indexed by these
		/// IDs need ControllerMAX elements, with slot 0 unused.
		/// </summary>
		Controller1 = 1,
		Controller2,
		Controller3,
		Controller4,
		/// <summary>
		/// Also used as the "no controller" value: input queries for it return idle, and the cursor
		/// manager skips it when caching positions.
		/// </summary>
		ControllerMAX,
	};

	#region Public fields:
	/// <summary>
	/// The c controller colors.
	/// </summary>
	public struct ControllerColors
	{
		public Color LeftColor;
		public Color RightColor;
	}
	#endregion

	/// <summary>
	/// The m_ max controllers.
	/// </summary>
	private int 最大接続数;

	/// <summary>
	/// The m_ number of controllers.
	/// </summary>
	private int 現在の接続数;

	/// <summary>
	/// The enable_time_mode.
	/// </summary>
	private bool 時間計測モード;

	/// <summary>
	/// The m_duration_time.
	/// </summary>
	private float m_DurationTime;
	
	/// <summary>
	/// The remain_time.
	/// </summary>
	private const float remain_time = 5.0f;

	
	/// <summary>
	/// Only Controller1 is ever reported as connected; every other ID, ControllerMAX included,
	/// returns false whatever handheld_check is.
	/// </summary>
	public bool IsControllerOn(eControllerID controllerNumber, bool handheld_check = true)
	{
		
		// IsHandheldMode always returns false, so this branch never decides the result;
		// Controller1 is on either way.
		if (handheld_check)
		{
			if (controllerNumber == eControllerID.Controller1)
			{
				if (IsHandheldMode())
				{
					return true;
				}
			}
		}
		
		if (controllerNumber == eControllerID.Controller1)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The Start.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// The Update.
	/// </summary>
	private void Update()
    {
        // Reset every frame and never counted up again, so this value is always 0 after the first
        // Update.
        現在の接続数 = 0;
    }

	/// <summary>
	/// The call controller applet.
	/// MEMO:オリジナルの処理.
	/// </summary>
	public void CallControllerApplet()
	{
	
	}

	/// <summary>
	/// The call controller applet solo.
	/// </summary>
	public void CallControllerAppletSolo()
	{
	}

	/// <summary>
	/// The is handheld mode.
	/// </summary>
	/// <returns>The is handheld mode.</returns>
	public bool IsHandheldMode()
	{
		// Always false, so callers always take the docked path.
		bool isHandHeldMode = false;

		return isHandHeldMode;
	}

	/// <summary>
	/// The get input stick l.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input stick l.</returns>
	public Vector2 GetInputStickL(eControllerID controllerNumber)
	{
		// Always returns a zero vector; the ControllerMAX check returns the same value early.
		Vector2 inPutStick = new Vector2();

        inPutStick.x = 0.0f;
        inPutStick.y = 0.0f;
		
		// ControllerMAX is treated as "no controller" and reported as idle, matching every button
		// query below.
		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return Vector2.zero;
		}
		
		return inPutStick;
	}

	/// <summary>
	/// The get input button o k up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button o k up.</returns>
	public bool GetInputButtonOKUp(eControllerID controllerNumber)
	{
		// Every button query in this class returns false for any ID; the ControllerMAX check only
		// gives the same result early.
		bool isInputButtonOKUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonOKUp;
	}

	/// <summary>
	/// The get input button o k down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button o k down.</returns>
	public bool GetInputButtonOKDown(eControllerID controllerNumber)
	{
		bool isInputButtonOkDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}
		
		return isInputButtonOkDown;
	}

	/// <summary>
	/// The get input button o k.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button o k.</returns>
	public bool GetInputButtonOK(eControllerID controllerNumber)
	{
		bool isInputButtonOk = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonOk;
	}

	/// <summary>
	/// The get input button cancel.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button cancel.</returns>
	public bool GetInputButtonCancel(eControllerID controllerNumber)
	{
		bool isInputButtonCancel = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonCancel;
	}

	/// <summary>
	/// The get input button cancel up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button cancel up.</returns>
	public bool GetInputButtonCancelUp(eControllerID controllerNumber)
	{
		bool isInputButtonCancelUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonCancelUp;
	}

	/// <summary>
	/// MEMO:オリジナルの処理.
	/// The get input button cancel down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button cancel down.</returns>
	public bool GetInputButtonCancelDown(eControllerID controllerNumber)
	{
		bool isInputButtonCancelDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonCancelDown;
	}

	/// <summary>
	/// The get input button x.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button x.</returns>
	public bool GetInputButtonX(eControllerID controllerNumber)
	{
		bool isInputButtonX = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonX;
	}

	/// <summary>
	/// The get input button x up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button x up.</returns>
	public bool GetInputButtonXUp(eControllerID controllerNumber)
	{
		bool isInputButtonXUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonXUp;
	}

	/// <summary>
	/// The get input button x down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button x down.</returns>
	public bool GetInputButtonXDown(eControllerID controllerNumber)
	{
		bool isInputButtonXDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonXDown;
	}

	/// <summary>
	/// The get input button y.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button y.</returns>
	public bool GetInputButtonY(eControllerID controllerNumber)
	{
		bool isInputButtonY = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonY;
	}

	/// <summary>
	/// The get input button y up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button y up.</returns>
	public bool GetInputButtonYUp(eControllerID controllerNumber)
	{
		bool isInputButtonYUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonYUp;
	}

	/// <summary>
	/// The get input button y down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button y down.</returns>
	public bool GetInputButtonYDown(eControllerID controllerNumber)
	{
		bool isInputButtonYDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonYDown;
	}

	/// <summary>
	/// The get input button l down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button l down.</returns>
	public bool GetInputButtonLDown(eControllerID controllerNumber)
	{
		bool isInputButtonLDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonLDown;
	}

	/// <summary>
	/// The get input button l up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button l up.</returns>
	public bool GetInputButtonLUp(eControllerID controllerNumber)
	{
		bool isInputButtonLUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonLUp;
	}

	/// <summary>
	/// The get input button l.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button l.</returns>
	public bool GetInputButtonL(eControllerID controllerNumber)
	{
		bool isInputButtonL = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonL;
	}

	/// <summary>
	/// The get input button r down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button r down.</returns>
	public bool GetInputButtonRDown(eControllerID controllerNumber)
	{
		bool isInputButtonRDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonRDown;
	}

	/// <summary>
	/// The get input button r up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button r up.</returns>
	public bool GetInputButtonRUp(eControllerID controllerNumber)
	{
		bool isInputButtonRUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonRUp;
	}

	/// <summary>
	/// The get input button r.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button r.</returns>
	public bool GetInputButtonR(eControllerID controllerNumber)
	{
		bool isInputButtonR = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonR;
	}

	/// <summary>
	/// The get input button up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button up.</returns>
	public bool GetInputButtonUp(eControllerID controllerNumber)
	{
		bool isInputButtonUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonUp;
	}

	/// <summary>
	/// The get input button up up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button up up.</returns>
	public bool GetInputButtonUpUp(eControllerID controllerNumber)
	{
		bool isInputButtonUPUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonUPUp;
	}

	/// <summary>
	/// The get input button up down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button up down.</returns>
	public bool GetInputButtonUpDown(eControllerID controllerNumber)
	{
		bool isInputButtonUpDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonUpDown;
	}


	/// <summary>
	/// The get input button right.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button right.</returns>
	public bool GetInputButtonRight(eControllerID controllerNumber)
	{
		bool isInputButtonRight = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonRight;
	}

	/// <summary>
	/// The get input button right up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button right up.</returns>
	public bool GetInputButtonRightUp(eControllerID controllerNumber)
	{
		// The names use the R-button wording, but this is the Right direction query and is
		// separate from GetInputButtonRUp.
		bool isInputButtonRUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonRUp;
	}

	/// <summary>
	/// The get input button right down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button right down.</returns>
	public bool GetInputButtonRightDown(eControllerID controllerNumber)
	{
		bool isInputButtonRDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonRDown;
	}


	/// <summary>
	/// The get input button down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button down.</returns>
	public bool GetInputButtonDown(eControllerID controllerNumber)
	{
		bool isInputButtonDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonDown;
	}

	/// <summary>
	/// The get input button down up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button down up.</returns>
	public bool GetInputButtonDownUp(eControllerID controllerNumber)
	{
		// The names use the Up wording, but this reads the Down direction release and is a
		// separate query.
		bool isInputButtonUPUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonUPUp;
	}

	/// <summary>
	/// The get input button down down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button down down.</returns>
	public bool GetInputButtonDownDown(eControllerID controllerNumber)
	{
		bool isInputButtonUPUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonUPUp;
	}

	/// <summary>
	/// The get input button left.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button left.</returns>
	public bool GetInputButtonLeft(eControllerID controllerNumber)
	{
		bool isInputButtonLeft = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonLeft;
	}

	/// <summary>
	/// The get input button left up.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button left up.</returns>
	public bool GetInputButtonLeftUp(eControllerID controllerNumber)
	{
		// The names use the L-button wording, but this is the Left direction query.
		bool isInputButtonLUp = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonLUp;
	}

	/// <summary>
	/// The get input button left down.
	/// </summary>
	/// <param name="controllerNumber">Controller number.</param>
	/// <returns>The input button left down.</returns>
	public bool GetInputButtonLeftDown(eControllerID controllerNumber)
	{
		bool isInputButtonLDown = false;

		if (controllerNumber == eControllerID.ControllerMAX)
		{
			return false;
		}

		return isInputButtonLDown;
	}

	/// <summary>
	/// The get controller colors.
	/// </summary>
	/// <returns>The controller colors.</returns>
	/// <param name="controller">Controller.</param>
	public ControllerColors GetControllerColors(eControllerID controller)
	{
		// One grey is returned for every controller, including ControllerMAX.
		return new ControllerColors
		{
			LeftColor = DEFAULT_CONTROLLER_COLOR,
			RightColor = DEFAULT_CONTROLLER_COLOR,
		};
	}
}
