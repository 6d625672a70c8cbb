/*
 * Ties the turn input field to slot 7 of DbgEnv.S32sv: enabling shows that slot's value, and
 * finishing an edit passes the parsed integer back with "=".
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvForceFlag : MonoBehaviour
{
	public BhvForceFlag( )
	{
	}

	public void OnEnable( )
	{
		// Slot 7 here must match the slot OnEndEdit_VeldaniaTurn writes.
		gameObject.GetComponentInChild<InputField>( "BLK_SGRKターン数/INPT_Turn" ).text = DbgEnv.S32sv( 7, string.Empty ).ToString( );
	}

	public void OnEndEdit_VeldaniaTurn( InputField src )
	{
		DbgEnv.S32sv( 7, "=", int.Parse( src.text )  );
	}
}
