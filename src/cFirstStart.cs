#if (!NX_PRODUCTION) || DEVELOPMENT_BUILD
#define NX_DEBUG_OUTPUT
#endif // (!NX_PRODUCTION) || DEVELOPMENT_BUILD

#define ENABLE_ADD_PAUSE_STACK_WHEN_CALL_SET_PAUSE_FRAME

using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/FirstStart")]
public class cFirstStart : cMonoBehaviourEx
{
	//=========================================================================
	// SerializeField
	//=========================================================================
	[SerializeField]
    private GameObject m_Cursor = null;																		// カーソル.

	private const int m_avatar_max = 16;																	// 総アバター数.

	//=========================================================================
	// メソッド
	//=========================================================================

	//--------------------------------------------------------------------------
	// アバター選択の初期確認.
	//--------------------------------------------------------------------------
	public void AvatarSelectCheck()
	{
		// カーソルの座標変更.
        m_Cursor.transform.position = this.transform.position;

		// ロードしたアバターの顔.
		for ( int i=0; i<m_avatar_max; i++ )
		{
			if( this.name == "Avatar" + ( i+1 ) ){
				cSystem.PrefMgr.UserData.Basic.AvatarFace = i + 1;
                cSystem.PrefMgr.UserData.Basic.AvatarHead = i + 1;
				break;
			}
		}
	}
}
