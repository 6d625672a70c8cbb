/*
 * Keeps a serialized string-keyed table of Unity objects in an asset and returns entries by key,
 * optionally cast to a requested type. GetReAttachShaderGameObject also goes through every Graphic
 * and Renderer under the stored object and replaces each material's shader with the one
 * Shader.Find returns for the same name. It then returns the stored object itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オブジェクトのテーブル
/// </summary>
[System.Serializable]
public class ObjectTable : TableBase<string, Object, ObjectPair> { }

/// <summary>
/// obejctのペア
/// </summary>
[System.Serializable]
public class ObjectPair : KeyAndValue<string, Object> { }

/// <summary>
/// 常時使用するオブジェクトの持ち回りクラス
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Setting/LoadObject",fileName = "LoadObject")]
public class cLoadObject : ScriptableObject {

	///findキー＆値
	[SerializeField] private ObjectTable	m_ObjectList = new ObjectTable();

	/// <summary>
	/// 要素を取得
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>生成した要素</returns>
	public Object GetObject( string key ){
		if ( string.IsNullOrEmpty( key ) ) { return null; }
		return m_ObjectList.GetValue( key );
	}

	/// <summary>
	/// 要素を取得
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>生成した要素</returns>
	public Object GetObject<Type>( string key ) where Type : Object
	{
		if ( string.IsNullOrEmpty( key ) ) { return null; }

		// The as cast yields null when the stored object is not of the requested type, and the
		// declared return type stays Object.
		return ( m_ObjectList.GetValue( key ) as Type );
	}
	/// <summary>
	/// シェーダーを再アタッチしたオブジェクトを取得
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>再アタッチした要素</returns>
	public GameObject GetReAttachShaderGameObject( string key ){
		GameObject	data = (m_ObjectList.GetValue( key ) as GameObject);

		if ( data == null ) { return null; }

		// Passing true includes inactive children, so disabled parts get their shaders reassigned
		// as well.
		Graphic[]	graphic = (Graphic[])data.GetComponentsInChildren<Graphic>( true );
		if( graphic != null )
		{
			foreach( Graphic one in graphic )
			{
				if( one == null ){ continue; }
				if( one.material == null ){ continue; }
				
				one.material.shader = Shader.Find( one.material.shader.name );
			}
		}

		Renderer[]	render = (Renderer[])data.GetComponentsInChildren<Renderer>( true );
		if( render != null )
		{
			foreach( Renderer one in render )
			{
				// sharedMaterials is read so no per-renderer material copies are made; the shader
				// change lands on the shared materials.
				Material[]	anshader_material = one.sharedMaterials;
				if( anshader_material != null )
				{
					foreach( Material anshader in anshader_material )
					{
						if( anshader == null ){ continue; }
						
						anshader.shader = Shader.Find( anshader.shader.name );
					}
				}
			}
		}

		return data;
	}

	/// <summary>
	/// 辞書を取得
	/// </summary>
	public Dictionary<string, Object> GetDictionary(){ return m_ObjectList.GetTable(); }
}
