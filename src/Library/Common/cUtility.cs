/*
 * Collects static helpers used across the game: scroll easing, vector interpolation, Transform
 * hierarchy searches by name or component, type lookup by name, aspect-aware coordinate
 * conversion, array resizing, hashing, colour parsing and random strings. The network-error checks
 * read notification entries from a connection manager's SubjectData. For each error type they
 * build a general-purpose popup on the current scene and wire its buttons to retry, to clear the
 * pending requests of cSystem.ServerMgr and cSystem.ConnectMgr, or to fire an FSM transition. The
 * session-error, master-update and app-update popups carry a UniqueKey so that repeated
 * notifications do not stack duplicate popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Library.Common {
	/// <summary>
	/// Has no instance state; every member is static, so the members are called on the class and
	/// share only the two popup keys and the scroll frame constant.
	/// </summary>
	public class cUtility {
		/// <summary>
		/// スクロールのベーススピード
		/// </summary>
		public static readonly int SCROLL_BASE_FRAME		= 30;
		/// <summary>
		/// Stored as a popup's UniqueKey when the session-expired popup opens, and checked through
		/// IsShowingPopup so a second session error is ignored while the first popup is still
		/// showing.
		/// </summary>
		public static readonly string POPUP_SESSION_ERROR_KEY	= "POPUP_SESSION_ERROR";
		/// <summary>
		/// Shared by the master-update and app-update popups, so while either one is showing, a
		/// notification of the other kind does not open another.
		/// </summary>
		public static readonly string POPUP_UPGRADE_ERROR_KEY	= "POPUP_UPGRADE_ERROR";

		/// <summary>
		/// スクロールの移動量を取得
		/// </summary>
		/// <returns>スクロールの移動量</returns>
		/// <param name="baseSpeed">スクロールのベースとなる速さ</param>
		public static Vector3 GetScrollMove( Vector3 baseSpeed, int time ) {
			// Only time values from 0 to SCROLL_BASE_FRAME move the scroll; anything outside that
			// range gives no movement.
			if( time < 0 ) {
				return Vector3.zero;
			}
			if( time > SCROLL_BASE_FRAME ) {
				return Vector3.zero;
			}
			// Maps time 0..30 onto 90°..180°, so sin falls from 1 to 0 as an ease-out: time 0
			// gives 90° and full baseSpeed, time 15 gives 135° and about 0.707 of it, and time 30
			// gives 180° and about zero.
			float radian	= ( ( ( ( float )time / ( float )SCROLL_BASE_FRAME ) * 90.0f ) + 90.0f ) * Mathf.Deg2Rad;
			return new Vector3( baseSpeed.x * Mathf.Sin( radian ), baseSpeed.y * Mathf.Sin( radian ), baseSpeed.z * Mathf.Sin( radian ) );
		}

		/// <summary>
		/// 階層付きの名前を取得
		/// </summary>
		/// <returns>階層付きの名前</returns>
		/// <param name="obj">対象オブジェクト</param>
		public static string GetHierarchyName( Component obj ) {
			// Delegates to the GameObject overload, so a component's path is the path of the
			// object it is attached to.
			return GetHierarchyName( obj.gameObject );
		}

		/// <summary>
		/// 階層付きの名前を取得
		/// </summary>
		/// <returns>階層付きの名前</returns>
		/// <param name="obj">対象オブジェクト</param>
		public static string GetHierarchyName( GameObject obj ) {
			// Recurses up to the root and joins names with "/", so a Button under Panel under
			// Canvas yields "Canvas/Panel/Button"; a null object gives an empty string.
			if( obj == null ) {
				return string.Empty;
			}
			if( obj.transform.parent == null ) {
				return obj.name;
			}
			return GetHierarchyName( obj.transform.parent.gameObject ) + "/" + obj.name;
		}

		/// <summary>
		/// Vector3の線形補間
		/// </summary>
		/// <returns>Vector3にて求められた値</returns>
		/// <param name="from">起点となる座標</param>
		/// <param name="to">終点となる座標</param>
		/// <param name="amount">係数</param>
		public static Vector3 LerpVector3( Vector3 from, Vector3 to, float amount ) {
			// The amount is clamped to 0..1 before each axis is interpolated, so from (0,0,0) to
			// (10,20,0) with 1.5 gives (10,20,0) and with -1 gives the start point.
			Vector3 vret	= from;
			amount			= Mathf.Clamp01( amount );
			vret.x			= Mathf.Lerp( from.x, to.x, amount );
			vret.y			= Mathf.Lerp( from.y, to.y, amount );
			vret.z			= Mathf.Lerp( from.z, to.z, amount );
			return vret;
		}

		/// <summary>
		/// 子オブジェクトの探索
		/// </summary>
		/// <param name="obj">親のオブジェクト</param>
		/// <param name="path">対象の名前、"/"区切りに子階層の名前を指定する</param>
		public static Transform GetChild( Transform obj, string path ) {
			// 最終階層 かつ 名前一致はそのままリターン
			if( path.IndexOf( "/" ) == -1 && obj.name.Equals( path ) ) {
				// Only the final path segment is compared with a name. Each level strips one
				// leading segment up to the first "/" without checking it, and once no "/" remains
				// a non-matching node keeps the same name and searches deeper. So "A/B" finds the
				// first node named B at depth one or more below obj, depth-first in child order. A
				// path with no "/" can also match obj itself.
				return obj;
			}
			// "/"区切りで最初の文字を取り除いていく
			path	= path.Remove( 0, path.IndexOf( "/" ) + 1 );
			// 子の数だけループ
			for( var i = 0; i < obj.childCount; i ++ ) {
				// 対象を取得した場合は返す
				Transform result	= GetChild( obj.GetChild( i ), path );
				// The first non-null result from any child ends the search, so earlier children
				// win over later ones.
				if( result != null ) {
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// 子オブジェクトの探索(子孫階層全て)
		/// </summary>
		/// <param name="obj">親のオブジェクト</param>
		/// <param name="name">対象の名前</param>
		/// <param name="need_component">必須とするスクリプト名群</param>
		public static Transform[] GetChildren( Transform obj, string name, params string[] need_component ) {
			// Gathers every match in the subtree, including obj itself, in pre-order: a node is
			// listed before its descendants, and its children's results follow in child order.
			List<Transform> result	= new List<Transform>();
			if( obj.name.Equals( name ) ) {
				// With no component names given, a name match alone is enough.
				if( need_component != null && need_component.Length > 0 ) {
					// 指定したコンポーネントを全て持っているか確認
					for( var i = 0; i < need_component.Length; i ++ ) {
						// Components are looked up by type name string, so a single missing one
						// stops the loop before the last index is reached and the node is not
						// added.
						if( obj.GetComponent( need_component[ i ] ) == null ) {
							break;
						}
						else if( i == need_component.Length - 1 ) {
							// Reached only when every earlier name was found, which is why the add
							// happens on the last index.
							result.Add( obj );
						}
					}
				}
				else {
					// An empty params array, or null when passed explicitly, skips the component
					// check.
					result.Add( obj );
				}
			}
			// 子供階層から対象名称のTransformを探索
			for( var i = 0; i < obj.childCount; i ++ ) {
				// Recursion returns an empty array rather than null, so an empty result adds
				// nothing.
				Transform[] __result	= GetChildren( obj.GetChild( i ), name, need_component );
				if( __result != null && __result.Length > 0 ) {
					result.AddRange( __result );
				}
			}
			// Returns an empty array, never null, when nothing matches.
			return result.ToArray();
		}

		/// <summary>
		/// 親のゲームオブジェクトを取得する
		/// </summary>
		/// <param name="obj">開始階層となる Transform</param>
		/// <param name="parent_name">取得したい親の名前</param>
		/// <param name="must_have_script_name">取得したい親オブジェクトに必ず必要なスクリプト名群</param>
		public static Transform GetParent( Transform obj, string parent_name, params string[] must_have_script_name ) {
			// A null start gives null rather than an empty search.
			if( obj == null ) {
				return null;
			}
			// The search starts at the parent, so obj itself is never returned even if it matches.
			Transform parent	= obj.parent;
			while( true ) {
				if( parent == null ) {
					return null;
				}
				else {
					bool is_have_all_script	= true;
					// The nearest ancestor whose name matches and that has every listed component
					// is returned; with no component names, the first ancestor with the matching
					// name is returned.
					if( parent.name == parent_name ) {
						// The params array is read without a null check, so the component names
						// must be omitted or given as an array, not passed as null.
						for( var i = 0; i < must_have_script_name.Length; i ++ ) {
							if( parent.GetComponent( must_have_script_name[ i ] ) == null ) {
								is_have_all_script	= false;
								break;
							}
						}
						if( is_have_all_script ) {
							return parent;
						}
					}
				}
				// Climbs one level per pass until a match is returned or the root's null parent
				// ends the loop with null.
				parent	= parent.parent;
			}
		}

		/// <summary>
		/// 指定したスクリプトを持つ親のゲームオブジェクトを取得する
		/// </summary>
		/// <param name="obj">開始階層となる Transform</param>
		/// <param name="must_have_script_name">取得したい親オブジェクトに必ず必要なスクリプト名群</param>
		public static Transform GetParentByScript( Transform obj, params string[] must_have_script_name ) {
			// A null start gives null.
			if( obj == null ) {
				return null;
			}
			// Like GetParent but without a name test, and obj itself is skipped as well.
			Transform parent	= obj.parent;
			while( true ) {
				if( parent == null ) {
					return null;
				}
				else {
					bool is_have_all_script	= true;
					// If no component names are given, every ancestor passes, so the immediate
					// parent is returned.
					for( var i = 0; i < must_have_script_name.Length; i ++ ) {
						if( parent.GetComponent( must_have_script_name[ i ] ) == null ) {
							is_have_all_script	= false;
							break;
						}
					}
					// The first ancestor holding all listed components wins, so a nearer ancestor
					// shadows any farther one.
					if( is_have_all_script ) {
						return parent;
					}
				}
				parent	= parent.parent;
			}
		}

		/// <summary>
		/// 指定したスクリプトを持つ親のゲームオブジェクトを全て取得する
		/// </summary>
		/// <param name="obj">開始階層となる Transform</param>
		/// <param name="must_have_script_name">取得したい親オブジェクトに必ず必要なスクリプト名群</param>
		public static Transform[] GetParentsByScript( Transform obj, params string[] must_have_script_name ) {
			// Returns null for a null start but an empty array when no ancestor qualifies, so
			// callers must handle both.
			if( obj == null ) {
				return null;
			}
			// Walks every ancestor to the root instead of stopping at the first match.
			Transform parent		= obj.parent;
			List<Transform> result	= new List<Transform>();
			while( true ) {
				if( parent == null ) {
					break;
				}
				else {
					bool is_have_all_script	= true;
					for( var i = 0; i < must_have_script_name.Length; i ++ ) {
						if( parent.GetComponent( must_have_script_name[ i ] ) == null ) {
							is_have_all_script	= false;
							break;
						}
					}
					// Results are ordered from the nearest ancestor outward to the root.
					if( is_have_all_script ) {
						result.Add( parent );
					}
				}
				parent	= parent.parent;
			}
			// With no component names, the result is the whole ancestor chain.
			return result.ToArray();
		}

		/// <summary>
		/// Transform 以下にあるシェーダ名が一致するマテリアル取得
		/// </summary>
		/// <returns>対象のマテリアルを取得</returns>
		/// <param name="shader_name">取得したいマテリアルのシェーダ名</param>
		public static Material[] GetMaterialByShaderNameInChildren( Transform obj, string shader_name ) {
			// A null root gives null; a root with nothing matching gives an empty array.
			if( obj == null ) {
				return null;
			}
			List<Material> result	= new List<Material>();
			// Objects without a Renderer contribute nothing themselves, but their children are
			// still searched.
			Renderer ren			= obj.GetComponent<Renderer>();
			if( ren != null ) {
				// Renderer.materials hands back per-renderer material instances rather than the
				// shared assets, so changes made to the returned materials affect only these
				// renderers.
				Material[] mats		= ren.materials;
				if( mats != null ) {
					for( var i = 0; i < mats.Length; i ++ ) {
						if( mats[ i ].shader.name.Equals( shader_name ) ) {
							result.Add( mats[ i ] );
						}
					}
				}
			}
			// Matches from the object come first, then each child's subtree in child order; the
			// shader name must match exactly.
			for( var i = 0; i < obj.childCount; i ++ ) {
				// 対象を取得した場合は返す
				Material[] objs	= GetMaterialByShaderNameInChildren( obj.GetChild( i ), shader_name );
				if( objs != null && objs.Length > 0 ) {
					result.AddRange( objs );
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// 文字列から該当する型を取得
		/// </summary>
		/// <returns>文字列が示す型</returns>
		/// <param name="name">文字列</param>
		public static Type GetTypeFromName( string name ) {
			// Returns the first type whose full name or assembly-qualified name equals the input
			// exactly, or null when none does.
			System.Func< IEnumerable<Type>, Type > func_factory	= delegate( IEnumerable<Type> t )
			{
				foreach( var type in t ) {
					if( string.Equals( type.FullName, name ) || string.Equals( type.AssemblyQualifiedName, name ) ) {
						return type;
					}
				}
				return null;
			};

			// Builds a single list of every type in every assembly loaded in the current
			// AppDomain, so every call scans them all again.
			System.Func<IList<Type>> func_check		= delegate()
			{
				// Assembly.GetTypes throws if an assembly's types cannot be loaded, and that
				// exception propagates out of the lookup.
				Assembly[] assemblies				= AppDomain.CurrentDomain.GetAssemblies();
				List<Type> allTypes					= new List<Type>();
				for( var i = 0; i < assemblies.Length; i ++ ) {
					allTypes.AddRange( assemblies[ i ].GetTypes() );
				}
				return allTypes;
			};

			// Collects all types first and then searches, so the order of the loaded assemblies
			// decides which type wins when two share a full name.
			return func_factory( func_check() );
		}

		/// <summary>
		/// 高さを固定して座標変換
		/// </summary>
		/// <returns>アスペクト比を考慮した座標</returns>
		/// <param name="target">対象となるベクトル</param>
		/// <param name="height">アスペクト比を求める高さ</param>
		public static Vector3 ConvertAspectFromHeight( Vector3 target, float height ) {
			// A zero width or height in the aspect ratio returns the zero vector, which avoids
			// dividing by zero.
			Size aspect	= cSystem.GetAspect();
			// The result is a plain zero vector, so z is lost in that case.
			if( aspect.h == 0 || aspect.w == 0 ) {
				return Vector3.zero;
			}
			var screen_size		= cSystem.GetScreenSize();
			// Normalises x against half the screen width and scales by half the visible width at
			// this height. With aspect 16:9, height 10 and a 1920 screen, x 960 gives 1 × (5/9 ×
			// 16) ≈ 8.89.
			target.x			= ( target.x / ( screen_size.w * 0.5f ) ) * ( ( height  * 0.5f / ( float )aspect.h ) * ( float )aspect.w );
			// y is normalised against half the screen height and scaled by half the given height,
			// so y 540 on a 1080 screen with height 10 gives 5; z passes through unchanged.
			target.y			= ( target.y / ( screen_size.h * 0.5f ) ) * ( height  * 0.5f );
			return target;
		}
		/// <summary>
		/// 幅を固定して座標変換
		/// </summary>
		/// <returns>アスペクト比を考慮した座標</returns>
		/// <param name="target">対象となるベクトル</param>
		/// <param name="width">アスペクト比を求める幅</param>
		public static Vector3 ConvertAspectFromWidth( Vector3 target, float width ) {
			// Uses the same zero-aspect guard as the height variant.
			Size aspect	= cSystem.GetAspect();
			if( aspect.h == 0 || aspect.w == 0 ) {
				return Vector3.zero;
			}
			// Here x is divided by the full Screen.width and not by half of it. On a 1920 screen,
			// x 960 with width 16 gives 8.
			target.x			= ( target.x / ( float )Screen.width  ) * width;
			// y is scaled by the height implied by the width and aspect, so on a 1080 screen y 540
			// with width 16 and aspect 16:9 gives 0.5 × 16 / 16 × 9 = 4.5.
			target.y			= ( target.y / ( float )Screen.height ) * width / ( float )aspect.w * ( float )aspect.h;
			return target;
		}

		/// <summary>
		/// 配列の長さを固定
		/// 長さ以内の既存要素は残し、超える要素は切り捨て、足りない要素は既定値
		/// </summary>
		public static void FixedArray<T>( ref T[] data, int len ) {
			// A null array becomes a new array of len default values; an array already of length
			// len is left as the same instance.
			if( data == null ) {
				data	= new T[ len ];
			}
			else if( data != null && data.Length != len ) {
				// Copies the first min(old length, len) elements, so [1,2,3] resized to 5 gives
				// [1,2,3,0,0] and resized to 2 gives [1,2].
				T[] temp	= new T[ len ];
				for( int i = 0; i < len; i ++ ) {
					if( i <= data.Length - 1 ) {
						temp[ i ]	= data[ i ];
					}
				}
				// The caller's variable is replaced with a new array, while any other reference to
				// the old array still sees the old contents; a negative len throws when the array
				// is allocated.
				data	= new T[ len ];
				for( int i = 0; i < len; i ++ ) {
					data[ i ]	= temp[ i ];
				}
			}
		}

		/// <summary>
		/// Passes each listener in calls to act in order, for example a button's
		/// onClick.AddListener, so several listeners can be registered in one call; a null act or a
		/// null array does nothing.
		/// </summary>
		public static void SetUnityAction( UnityAction<UnityAction> act, params UnityAction[] calls ) {
			if( act == null || calls == null ) {
				return;
			}

			// Null entries are skipped rather than passed on to act.
			foreach( var call in calls ) {
				if( call == null ) {
					continue;
				}
				else {
					act( call );
				}
			}
		}

		static private void ReattachRendererShader_Sub( Renderer[] rens ) {
		}
		static public void ReattachRendererShader( GameObject go, bool include_child = true, bool check_active = true ) {
		}
		static public void ReattachRendererShader( Component cmp, bool include_child = true, bool check_active = true ) {
		}

		static private void ReattachGraphicShader_Sub( Graphic[] gs ) {
		}
		static public void ReattachGraphicShader( GameObject go, bool include_child = true, bool check_active = true ) {
		}
		static public void ReattachGraphicShader( Component cmp, bool include_child = true, bool check_active = true ) {
		}

		/// <summary>
		/// アセットバンドル通信エラーの通知を確認し、ポップアップを表示する
		/// </summary>
		/// <param name="subject">Subject.</param>
		public static bool CheckNotifyAssetBundleConnectError( cMonoBehaviourEx subject ) {
			// Builds the connection-error popup: hides the connecting indicator, then shows a
			// caption, the given body, a retry button on the left and a return-to-title button on
			// the right.
			UnityAction<string, UnityAction> connect_error_fnc	= delegate( string body_message, UnityAction retry_fnc )
			{
				cSystem.SceneCtrl.Scene.InvisibleConnect();
				cPopup popup_general_purpose	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
				if( popup_general_purpose ) {
					popup_general_purpose.IsManualHeightChange	= false;
					popup_general_purpose.PopType				= cPopup.ePopType.ScaleTV;
					popup_general_purpose.ActivateCaption( true );
					popup_general_purpose.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_error_caption" ) );
					popup_general_purpose.ActivateBody( true );
					popup_general_purpose.SetBodyMessage( body_message );

					popup_general_purpose.SetVisibleLeftButton( true );
					// The title button is hidden when the previous scene was "Logo", so the only
					// choice left is to retry.
					popup_general_purpose.SetVisibleRightButton( !cSystem.SceneCtrl.PrevSceneName.Equals( "Logo" ) );
					popup_general_purpose.SetVisibleCloseButton( false );
					popup_general_purpose.ClearLeftButtonEvent();
					popup_general_purpose.ClearRightButtonEvent();
					popup_general_purpose.ClearCloseButtonEvent();

					popup_general_purpose.SetLeftButtonMessage( cSystem.LocalizeMgr.Localize( "button_retry" ) );
					popup_general_purpose.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

					// Buttons are cleared first and then set, so a reused popup does not keep
					// handlers from an earlier use.
					popup_general_purpose.SetLeftButtonEvent( retry_fnc );
					popup_general_purpose.SetRightButtonEvent( delegate()
					{
						// ネットワーク系のリクエストは全て消えるはず
						cSystem.ServerMgr.ClearRequest();
						// Clears both request queues and unpauses the network before the
						// "TO_TITLE" transition, so that nothing pending carries over.
						cSystem.ConnectMgr.ClearRequest();
						cSystem.ConnectMgr.PauseNetwork	= false;
						cSystem.SceneCtrl.Scene.TransitionFSM( "TO_TITLE" );
					} );
					popup_general_purpose.Open();
				}
			};

			// Matches the connection-error popup except for the ScaleFade animation and the
			// timeout caption.
			UnityAction<string, UnityAction> timeout_error_fnc	= delegate( string body_message, UnityAction retry_fnc )
			{
				cSystem.SceneCtrl.Scene.InvisibleConnect();
				cPopup popup_general_purpose	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
				if( popup_general_purpose ) {
					popup_general_purpose.IsManualHeightChange	= false;
					popup_general_purpose.PopType				= cPopup.ePopType.ScaleFade;
					popup_general_purpose.ActivateCaption( true );
					popup_general_purpose.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_timeout_caption" ) );
					popup_general_purpose.ActivateBody( true );
					popup_general_purpose.SetBodyMessage( body_message );

					popup_general_purpose.SetVisibleLeftButton( true );
					popup_general_purpose.SetVisibleRightButton( !cSystem.SceneCtrl.PrevSceneName.Equals( "Logo" ) );
					popup_general_purpose.SetVisibleCloseButton( false );
					popup_general_purpose.ClearLeftButtonEvent();
					popup_general_purpose.ClearRightButtonEvent();
					popup_general_purpose.ClearCloseButtonEvent();

					popup_general_purpose.SetLeftButtonMessage( cSystem.LocalizeMgr.Localize( "button_retry" ) );
					popup_general_purpose.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

					popup_general_purpose.SetLeftButtonEvent( retry_fnc );
					popup_general_purpose.SetRightButtonEvent( delegate()
					{
						// ネットワーク系のリクエストは全て消えるはず
						cSystem.ServerMgr.ClearRequest();
						cSystem.ConnectMgr.ClearRequest();
						cSystem.ConnectMgr.PauseNetwork	= false;
						cSystem.SceneCtrl.Scene.TransitionFSM( "TO_TITLE" );
					} );
					popup_general_purpose.Open();
				}
			};

			// Acts only on a cAssetBundleManager that has notification data; for any other subject
			// this check returns true and does nothing.
			if( subject && subject.SubjectData != null && subject is cAssetBundleManager ) {
				// Entries are scanned in order, and the first connection error or timeout opens a
				// popup and ends the scan.
				for( int i = 0; i < subject.SubjectData.Count(); i ++ ) {
					switch( subject.SubjectData[ i ].Command ) {
					case cnxDefine.eSendType.ConnectError:
						connect_error_fnc.Invoke( cSystem.LocalizeMgr.Localize( "popup_network_error_body" ), new UnityAction( cSystem.AssetBundleMgr.RetryLastConnect ) );
						// Returns false once a popup has been requested, even when
						// CreateGeneralPurposePopup gave nothing to show, so callers stop their
						// own handling.
						return false;

					case cnxDefine.eSendType.ConnectTimeOut:
						timeout_error_fnc.Invoke( cSystem.LocalizeMgr.Localize( "popup_network_timeout_body" ), new UnityAction( cSystem.AssetBundleMgr.RetryLastConnect ) );
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Handles server notifications for a cServerConnectManager subject. Every branch falls
		/// through to the final return, so the result is always true and every entry in SubjectData
		/// is processed, which can open several popups.
		/// </summary>
		public static bool CheckNotifyServerConnectError( cMonoBehaviourEx subject, cFade fade_object = null, bool is_maintenance = false ) {
			// Same layout as the asset-bundle version, but the title button fires "SERVER_ERROR"
			// instead of "TO_TITLE".
			UnityAction<string, UnityAction> connect_error_fnc	= delegate( string body_message, UnityAction retry_fnc )
			{
				cSystem.SceneCtrl.Scene.InvisibleConnect();
				cPopup popup_general_purpose	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
				if( popup_general_purpose ) {
					popup_general_purpose.IsManualHeightChange	= false;
					popup_general_purpose.PopType				= cPopup.ePopType.ScaleTV;
					popup_general_purpose.ActivateCaption( true );
					popup_general_purpose.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_error_caption" ) );
					popup_general_purpose.ActivateBody( true );
					popup_general_purpose.SetBodyMessage( body_message );

					popup_general_purpose.SetVisibleLeftButton( true );
					popup_general_purpose.SetVisibleRightButton( !cSystem.SceneCtrl.PrevSceneName.Equals( "Logo" ) );
					popup_general_purpose.SetVisibleCloseButton( false );
					popup_general_purpose.ClearLeftButtonEvent();
					popup_general_purpose.ClearRightButtonEvent();
					popup_general_purpose.ClearCloseButtonEvent();

					popup_general_purpose.SetLeftButtonMessage( cSystem.LocalizeMgr.Localize( "button_retry" ) );
					popup_general_purpose.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

					popup_general_purpose.SetLeftButtonEvent( retry_fnc );
					popup_general_purpose.SetRightButtonEvent( delegate()
					{
						// ネットワーク系のリクエストは全て消えるはず
						cSystem.ServerMgr.ClearRequest();
						cSystem.ConnectMgr.ClearRequest();
						cSystem.ConnectMgr.PauseNetwork	= false;
						cSystem.SceneCtrl.Scene.TransitionFSM( "SERVER_ERROR" );
					} );
					popup_general_purpose.Open();
				}
			};

			// The timeout variant, with a ScaleFade animation and the timeout caption, also routed
			// to "SERVER_ERROR".
			UnityAction<string, UnityAction> timeout_error_fnc	= delegate( string body_message, UnityAction retry_fnc )
			{
				cSystem.SceneCtrl.Scene.InvisibleConnect();
				cPopup popup_general_purpose	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
				if( popup_general_purpose ) {
					popup_general_purpose.IsManualHeightChange	= false;
					popup_general_purpose.PopType				= cPopup.ePopType.ScaleFade;
					popup_general_purpose.ActivateCaption( true );
					popup_general_purpose.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_timeout_caption" ) );
					popup_general_purpose.ActivateBody( true );
					popup_general_purpose.SetBodyMessage( body_message );

					popup_general_purpose.SetVisibleLeftButton( true );
					popup_general_purpose.SetVisibleRightButton( !cSystem.SceneCtrl.PrevSceneName.Equals( "Logo" ) );
					popup_general_purpose.SetVisibleCloseButton( false );
					popup_general_purpose.ClearLeftButtonEvent();
					popup_general_purpose.ClearRightButtonEvent();
					popup_general_purpose.ClearCloseButtonEvent();

					popup_general_purpose.SetLeftButtonMessage( cSystem.LocalizeMgr.Localize( "button_retry" ) );
					popup_general_purpose.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

					popup_general_purpose.SetLeftButtonEvent( retry_fnc );
					popup_general_purpose.SetRightButtonEvent( delegate()
					{
						// ネットワーク系のリクエストは全て消えるはず
						cSystem.ServerMgr.ClearRequest();
						cSystem.ConnectMgr.ClearRequest();
						cSystem.ConnectMgr.PauseNetwork	= false;
						cSystem.SceneCtrl.Scene.TransitionFSM( "SERVER_ERROR" );
					} );
					popup_general_purpose.Open();
				}
			};

			// Any other subject type skips all handling and still returns true.
			if( subject && subject.SubjectData != null && subject is cServerConnectManager ) {
				for( int i = 0; i < subject.SubjectData.Count(); i ++ ) {
					switch( subject.SubjectData[ i ].Command ) {
					case cnxDefine.eSendType.ConnectError:
						// Argument[2] is used as the body text when it is a string; otherwise the
						// localized default body is shown.
						if( subject.SubjectData[ i ].Argument[ 2 ] != null && subject.SubjectData[ i ].Argument[ 2 ] is string ) {
							connect_error_fnc.Invoke( subject.SubjectData[ i ].Argument[ 2 ] as string, new UnityAction(cSystem.ServerMgr.RetryLastConnect) );
						}
						else {
							connect_error_fnc.Invoke( cSystem.LocalizeMgr.Localize( "popup_network_error_body" ), new UnityAction(cSystem.ServerMgr.RetryLastConnect) );
						}
						break;

					case cnxDefine.eSendType.ConnectTimeOut:
						if( subject.SubjectData[ i ].Argument[ 2 ] != null && subject.SubjectData[ i ].Argument[ 2 ] is string ) {
							timeout_error_fnc.Invoke( subject.SubjectData[ i ].Argument[ 2 ] as string, new UnityAction(cSystem.ServerMgr.RetryLastConnect) );
						}
						else {
							timeout_error_fnc.Invoke( cSystem.LocalizeMgr.Localize( "popup_network_timeout_body" ), new UnityAction(cSystem.ServerMgr.RetryLastConnect) );
						}
						break;

					case cnxDefine.eSendType.ServerError:
						cSystem.SceneCtrl.Scene.InvisibleConnect();
						// int.TryParse sets its out value to 0 when parsing fails, so the -1
						// starting values do not last. A missing or non-numeric setting makes that
						// code compare as 0.
						int __value_int_maintenance	= -1;
						int __value_int_session		= -1;
						int.TryParse( cSystem.GlobalDefine.GetValue( "MAINTENANCE_SERVER_CODE" ), out __value_int_maintenance );
						int.TryParse( cSystem.GlobalDefine.GetValue( "SESSION_ERROR_CODE" ), out __value_int_session );

						// Argument[3] is unboxed straight to int and must hold a boxed int. If the
						// maintenance and session codes are equal, the maintenance branch wins.
						if( ( int )subject.SubjectData[ i ].Argument[ 3 ] == __value_int_maintenance ) {
							// When the caller is already handling maintenance, the code is
							// ignored, so the Maintenance scene is not loaded again.
							if( !is_maintenance ) {
								UnityAction func_go_maintenance	= delegate()
								{
									if( cSystem.SceneCtrl ) {
										cSystem.SceneCtrl.LoadLevel("Maintenance", true);
									}
									else {
										SceneManager.LoadScene( "Maintenance" );
									}
								};
								
								// The message in Argument[1] is stored globally before the scene
								// change, so it is available to the Maintenance scene.
								cSystem.MaintenanceText	= subject.SubjectData[ i ].Argument[ 1 ] as string;

								// When a fade object is given, the screen fades to black over 0.1
								// seconds and the scene loads once the fade-out completes; earlier
								// fade-out handlers are cleared so only this one runs.
								if( fade_object ) {
									fade_object.FadeColor		= Color.black;
									fade_object._fTime			= 0.1f;
									fade_object.Delay			= 0.0f;
									fade_object.EaseType		= iTween.EaseType.linear;
									fade_object.ClearFadeOutCompleteEvent();
									fade_object.AttachFadeOutCompleteEvent( func_go_maintenance );
									fade_object.FadeOut();
								}
								else {
									// Without a fade object, the scene loads at once, through
									// SceneCtrl when it exists and otherwise through SceneManager.
									func_go_maintenance();
								}
							}
						}
						else if( ( int )subject.SubjectData[ i ].Argument[ 3 ] == __value_int_session ) {
							cSystem.SceneCtrl.Scene.InvisibleConnect();
							// The IsShowingPopup check is what keeps repeated session errors in
							// one batch from stacking popups.
							if( cSystem.SceneCtrl.Scene.IsShowingPopup( POPUP_SESSION_ERROR_KEY ) ) {
								// 何もしない
							}
							else {
								cPopup popup_upgrade	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
								if( popup_upgrade ) {
									popup_upgrade.IsManualHeightChange	= false;
									popup_upgrade.PopType				= cPopup.ePopType.ScaleFade;
									popup_upgrade.ActivateCaption( true );
									popup_upgrade.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_update_caption" ) );
									popup_upgrade.ActivateBody( true );
									popup_upgrade.SetBodyMessage( "セッションが切れました\n再ログインします" );

									popup_upgrade.SetVisibleLeftButton( false );
									popup_upgrade.SetVisibleRightButton( true );
									popup_upgrade.SetVisibleCloseButton( false );
									popup_upgrade.ClearLeftButtonEvent();
									popup_upgrade.ClearRightButtonEvent();
									popup_upgrade.ClearCloseButtonEvent();

									popup_upgrade.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

									popup_upgrade.SetRightButtonEvent( delegate()
									{
										// ネットワーク系のリクエストは全て消えるはず
										cSystem.ServerMgr.ClearRequest();
										cSystem.ConnectMgr.ClearRequest();
										cSystem.ConnectMgr.PauseNetwork	= false;
										cSystem.SceneCtrl.Scene.TransitionFSM( "SERVER_ERROR" );
									} );
									// The key is set before Open so that later IsShowingPopup
									// checks can find this popup.
									popup_upgrade.UniqueKey	= POPUP_SESSION_ERROR_KEY;
									popup_upgrade.Open();
								}
							}
						}
						else {
							// Any other server error shows the server's message from Argument[1]
							// with a single OK button.
							cPopup popup_general_purpose	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
							if( popup_general_purpose ) {
								popup_general_purpose.IsManualHeightChange	= false;
								popup_general_purpose.PopType				= cPopup.ePopType.ScaleFade;
								popup_general_purpose.ActivateCaption( true );
								popup_general_purpose.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_error_caption" ) );
								popup_general_purpose.ActivateBody( true );
								popup_general_purpose.SetBodyMessage( subject.SubjectData[ i ].Argument[ 1 ] as string );

								popup_general_purpose.SetVisibleLeftButton( false );
								popup_general_purpose.SetVisibleRightButton( true );
								popup_general_purpose.SetVisibleCloseButton( false );
								popup_general_purpose.ClearLeftButtonEvent();
								popup_general_purpose.ClearRightButtonEvent();
								popup_general_purpose.ClearCloseButtonEvent();

								popup_general_purpose.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_ok" ) );

								popup_general_purpose.SetRightButtonEvent( delegate()
								{
									// ネットワーク系のリクエストは全て消えるはず
									cSystem.ServerMgr.ClearRequest();
									// Unlike the other handlers, only the server manager's queue
									// is cleared here, and the transition is "BACK" rather than
									// "SERVER_ERROR".
									cSystem.ConnectMgr.PauseNetwork	= false;
									cSystem.SceneCtrl.Scene.TransitionFSM( "BACK" );
								} );
								popup_general_purpose.Open();
							}
						}
						break;

					case cnxDefine.eSendType.MasterUpdate:
						cSystem.SceneCtrl.Scene.InvisibleConnect();
						// The master-update popup is skipped while an update popup of either kind
						// is already showing.
						if( cSystem.SceneCtrl.Scene.IsShowingPopup( POPUP_UPGRADE_ERROR_KEY ) ) {
							// 何もしない
						}
						else {
							cPopup popup_upgrade	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
							if( popup_upgrade ) {
								popup_upgrade.IsManualHeightChange	= false;
								popup_upgrade.PopType				= cPopup.ePopType.ScaleFade;
								popup_upgrade.ActivateCaption( true );
								popup_upgrade.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_update_caption" ) );
								popup_upgrade.ActivateBody( true );
								popup_upgrade.SetBodyMessage( cSystem.LocalizeMgr.Localize( "popup_network_update_body" ) );

								popup_upgrade.SetVisibleLeftButton( false );
								popup_upgrade.SetVisibleRightButton( true );
								popup_upgrade.SetVisibleCloseButton( false );
								popup_upgrade.ClearLeftButtonEvent();
								popup_upgrade.ClearRightButtonEvent();
								popup_upgrade.ClearCloseButtonEvent();

								popup_upgrade.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

								popup_upgrade.SetRightButtonEvent( delegate()
								{
									// ネットワーク系のリクエストは全て消えるはず
									cSystem.ServerMgr.ClearRequest();
									cSystem.ConnectMgr.ClearRequest();
									cSystem.ConnectMgr.PauseNetwork	= false;
									cSystem.SceneCtrl.Scene.TransitionFSM( "SERVER_ERROR" );
									// Besides going to "SERVER_ERROR", the button clears
									// IsFinishedInit in the saved preferences, which the
									// app-update button does not do.
									cSystem.PrefMgr.SaveData.IsFinishedInit = false;
								} );
								popup_upgrade.UniqueKey	= POPUP_UPGRADE_ERROR_KEY;
								popup_upgrade.Open();
							}
						}
						break;

					case cnxDefine.eSendType.AppUpdate:
						cSystem.SceneCtrl.Scene.InvisibleConnect();
						// Uses the same key and layout as the master-update popup, so only one
						// update popup is shown at a time.
						if( cSystem.SceneCtrl.Scene.IsShowingPopup( POPUP_UPGRADE_ERROR_KEY ) ) {
							// 何もしない
						}
						else {
							cPopup popup_upgrade	= cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
							if( popup_upgrade ) {
								popup_upgrade.IsManualHeightChange	= false;
								popup_upgrade.PopType				= cPopup.ePopType.ScaleFade;
								popup_upgrade.ActivateCaption( true );
								popup_upgrade.SetCaptionMessage( cSystem.LocalizeMgr.Localize( "popup_network_update_caption" ) );
								popup_upgrade.ActivateBody( true );
								popup_upgrade.SetBodyMessage( cSystem.LocalizeMgr.Localize( "popup_network_update_body" ) );

								popup_upgrade.SetVisibleLeftButton( false );
								popup_upgrade.SetVisibleRightButton( true );
								popup_upgrade.SetVisibleCloseButton( false );
								popup_upgrade.ClearLeftButtonEvent();
								popup_upgrade.ClearRightButtonEvent();
								popup_upgrade.ClearCloseButtonEvent();

								popup_upgrade.SetRightButtonMessage( cSystem.LocalizeMgr.Localize( "button_title" ) );

								popup_upgrade.SetRightButtonEvent( delegate()
								{
									// ネットワーク系のリクエストは全て消えるはず
									cSystem.ServerMgr.ClearRequest();
									cSystem.ConnectMgr.ClearRequest();
									cSystem.ConnectMgr.PauseNetwork	= false;
									cSystem.SceneCtrl.Scene.TransitionFSM( "SERVER_ERROR" );
								} );
								popup_upgrade.UniqueKey	= POPUP_UPGRADE_ERROR_KEY;
								popup_upgrade.Open();
							}
						}
						break;
					default:break;
					}
				}
			}
			// Reached on every path, which is why CheckNotifyConnectError's result rests on the
			// asset-bundle check alone.
			return true;
		}

		/// <summary>
		/// 通信エラーの通知を確認し、ポップアップを表示する
		/// </summary>
		/// <param name="subject">Subject.</param>
		/// <param name="fade_object">Fade object.</param>
		/// <param name="is_maintenance">If set to <c>true</c> is maintenance.</param>
		public static bool CheckNotifyConnectError( cMonoBehaviourEx subject, cFade fade_object = null, bool is_maintenance = false ) {
			// The asset-bundle check runs first; when it raised a popup, the server check is
			// skipped and false is returned.
			if( !CheckNotifyAssetBundleConnectError( subject ) ) {
				return false;
			}
			// Each check tests the subject's type itself, so the subject can be passed to both
			// without further checks here.
			if( !CheckNotifyServerConnectError( subject, fade_object, is_maintenance ) ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// HMAC-SHA256化
		/// </summary>
		/// <returns>HMAC-SHA256化された値</returns>
		/// <param name="data">HMAC-SHA256化するデータ</param>
		public static string GetHashSHA256( byte[] data ) {
			// The HMAC key is the UTF-8 encoding of cnxDefine.SHA256_KEY, so the result depends on
			// that key as well as on the data.
			byte[] __key	= Encoding.UTF8.GetBytes( cnxDefine.SHA256_KEY );
			using( var __sha256 = new HMACSHA256( __key ) ) {
				byte[] __hash = __sha256.ComputeHash( data );
				var __sb = new StringBuilder();
				foreach( byte b in __hash ) {
					// Each byte becomes two uppercase hex digits, for example 0x0A gives "0A", so
					// the 32-byte MAC becomes a 64-character string.
					__sb.AppendFormat( "{0:X2}", b );
				}
				return __sb.ToString();
			}
		}

		/// <summary>
		/// グレーアウトシェーダを使用して、GrayScaleに変更する。
		/// </summary>
		/// <param name="image">変更対象になるImageコンポーネント。</param>
		/// <param name="gray">trueの場合にグレーアウトする。</param>
		public static void SetGrayscale( Image image, bool gray ) {
			// Passing false sets the material to null, which removes the override so the Image
			// uses its default material; if the resource fails to load, the result looks the same.
			image.material = ( gray ) ? Resources.Load<Material>("Material/2D/Grayscale/2D_Grayscale_Transparent") : null;
		}

		/// <summary>
		/// hex8桁 を Colorに変換（FF0000FF = 赤 / FFFFFFFF = 白 / 000000FF = 黒 / 0000007F = 黒半透明）
		/// </summary>
		/// <param name="hex">末尾 2字は透明度、 0x と # は無視される</param>
		/// <returns>変換した色</returns>
		public static Color HexToColor( string hex ) {
			// "0x" and "#" are removed wherever they appear in the string, not only at the start.
			hex = hex.Replace( "0x", string.Empty );
			hex = hex.Replace( "#", string.Empty );
			byte a = 255;
			byte r = byte.Parse( hex.Substring( 0, 2 ), NumberStyles.HexNumber );
			byte g = byte.Parse( hex.Substring( 2, 2 ), NumberStyles.HexNumber );
			byte b = byte.Parse( hex.Substring( 4, 2 ), NumberStyles.HexNumber );
			// At least six hex digits are needed or Substring throws, and a non-hex pair makes
			// byte.Parse throw. Alpha is read only when exactly eight digits remain and stays 255
			// otherwise, so "#FF8000" gives r 255, g 128, b 0, a 255.
			if( hex.Length == 8 )
				a = byte.Parse( hex.Substring( 6, 2 ), NumberStyles.HexNumber);
			// Color32 holds channels as 0..255 and the conversion scales them to 0..1, so 128
			// becomes about 0.502.
			return (Color)new Color32( r, g, b, a );
		}

		/// <summary>
		/// 英数が指定桁数のランダムな文字列を生成する。
		/// </summary>
		/// <returns>生成した文字列</returns>
		/// <param name="length">文字数</param>
		public static string RandomString (int length) {
			// A length of zero or less gives an empty string.
			string result = "";
			for (var i = 0; i < length; i++) {
				// Random.Range with int arguments excludes the maximum, so each index falls in
				// 0..61 and every one of the 62 letters and digits can be chosen; the sequence
				// follows UnityEngine.Random's global state.
				result += "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789" [UnityEngine.Random.Range (0, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Length)];
			}
			return result;
		}
	}
}
