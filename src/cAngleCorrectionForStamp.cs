using UnityEngine;

/// <summary>
/// スタンプ回転位置調整
/// </summary>
/// <description>
/// GameObject -> Player ( 車回転制御 )
/// 						 -> UI_Sign ( 内容 Plane )	<- 本スクリプトを適用するゲームオブジェクト
///							-> TextMesh ( テキストメッシュ )
/// 
/// 車の回転がUISignにも引き継がれるため、
/// 親の回転を引き継ぐ必要がある。
/// バッファに現在の回転を記憶し、差分を動的に反映する。
/// </description>
public class cAngleCorrectionForStamp : cMonoBehaviourEx
{
	/// <summary> プレイヤー親オブジェクト </summary>
	private GameObject 
		m_ParentPlayerObj;
	
	/// <summary> 現在のY軸回転角度 </summary>
	private float 
		mRotAt;

	
	// 初期化処理
	void Start()
	{
		// Assumes the layout sign -> player -> vehicle root, so the vehicle is the grandparent.
		m_ParentPlayerObj = transform.parent.parent.gameObject;
	}

    void LateUpdate()
    {
		// 自身の上方向を回転軸にする
        Vector3 vec = transform.TransformDirection(Vector3.up);
        // Applies only the change in the vehicle's Y angle since the last frame, which cancels its
        // turn so the sign keeps its heading.
        transform.RotateAround(m_ParentPlayerObj.transform.position , vec , -(m_ParentPlayerObj.transform.localEulerAngles.y - mRotAt));
		mRotAt = m_ParentPlayerObj.transform.localEulerAngles.y;
    }
}
