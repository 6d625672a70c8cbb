/*
 * Writes values into one named variable of a PlayMaker FSM. Each SendX method looks up
 * m_VariableName on m_Target on every call and returns silently when there is no target or no
 * variable is found. Otherwise it casts the variable with `as` to the Fsm type that matches the
 * method and sets its Value. The caller must choose the method that matches the variable's type,
 * because a mismatched cast yields null and the assignment then throws.
 */
using UnityEngine;

/// <summary>
/// PlayMakerへ値の受け渡しを行います
/// </summary>
[AddComponentMenu( "Scripts/Behaviour/PlayMakerHelper/PlayMaker Sender" ) ]
public sealed class cPlayMakerSender : cMonoBehaviourEx {

	[SerializeField,Tooltip("変数操作対象")]
	private PlayMakerFSM	m_Target;
	[SerializeField,Tooltip("変数名")]
	private	string			m_VariableName;

	private HutongGames.PlayMaker.NamedVariable Variable{
		get{
			// Unity's object test also treats a destroyed FSM as missing.
			if( ! m_Target ){
				return null;
			}
			// The lookup runs on every send, so changing m_VariableName takes effect on the next
			// call.
			return m_Target.FsmVariables.GetVariable( m_VariableName );
		}
	}
	
	/// <summary>
	/// For example, SendFloat needs the variable to be an FsmFloat.
	/// </summary>
	public void SendFloat( float value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmFloat ).Value = value;
	}
	
	public void SendInteger( int value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmInt ).Value = value;
	}
	
	public void SendBoolean( bool value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmBool ).Value = value;
	}
	
	public void SendGameObject( GameObject value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmGameObject ).Value = value;
	}
	
	public void SendString( string value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmString ).Value = value;
	}
	
	public void SendVector2( Vector2 value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmVector2 ).Value = value;
	}
	
	public void SendVector3( Vector3 value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmVector3 ).Value = value;
	}

	public void SendColor( Color value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmColor ).Value = value;
	}
	
	public void SendRect( Rect value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmRect ).Value = value;
	}

	public void SendMaterial( Material value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmMaterial ).Value = value;
	}
	
	public void SendTexture( Texture value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmTexture ).Value = value;
	}
	
	public void SendQuaternion( Quaternion value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmQuaternion ).Value = value;
	}
	
	/// <summary>
	/// Object here is UnityEngine.Object, which FsmObject holds.
	/// </summary>
	public void SendObject( Object value ){
		var v = Variable;
		if( v == null ){ return; }
		( v as HutongGames.PlayMaker.FsmObject ).Value = value;
	}
}
