/*
 * Clones a source GameObject, adds cAutoDestroyMaterials to the clone and stores the clone in a
 * variable. It can then parent the clone and apply local rotation, scale, and either RectTransform
 * layout or local position. Each of these overrides is applied only when its field is set rather
 * than None. Activation comes last and covers either the clone alone or the clone and every
 * descendant. When removeOnExit is set, OnExit destroys the clone as the state is left.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_InstantiateGameObjct : FsmStateAction
	{
		[RequiredField]
		[Tooltip("コピー元")]
		public FsmGameObject gameObject;
		
		[Tooltip("コピーデータ")]
		public FsmGameObject storeObject;

		[Tooltip("コピー先")]
		public GameObject parent;

		[Tooltip("生成時の有効設定")]
		public bool	activate;

		[Tooltip("子階層有効設定")]
		public bool recursive;

		[Tooltip("ステート終了時の破棄設定")]
		public bool removeOnExit;

		[Tooltip("生成後のローカル回転")]
		public FsmVector3 rotate;
		[Tooltip("生成後のローカル縮尺")]
		public FsmVector3 scale;
		
		[ActionSection("Transform")]
		[Tooltip("生成後のローカル座標")]
		public FsmVector3 position;

		[ActionSection("RectTransform")]
		[Tooltip("最小アンカー")]
		public FsmVector2 anchorMin;
		[Tooltip("最大アンカー")]
		public FsmVector2 anchorMax;
		[Tooltip("生成後のアンカー座標")]
		public FsmVector2 anchoredPosition;
		[Tooltip("生成後のデルタサイズ")]
		public FsmVector2 sizeDelta;
		
		private GameObject m_CopyObject;

		public override void Reset()
		{
			gameObject = null;
			// UseVariable with no variable chosen makes these fields None, so a fresh action
			// leaves the clone's copied values untouched until a value or variable is given.
			storeObject = new FsmGameObject { UseVariable = true};
			parent = null;
			activate = true;
			recursive = false;
			removeOnExit = false;

			rotate			= new FsmVector3 { UseVariable = true };
			scale			= new FsmVector3 { UseVariable = true };
			position		= new FsmVector3 { UseVariable = true };

			anchorMin			= new FsmVector2 { UseVariable = true };
			anchorMax			= new FsmVector2 { UseVariable = true };
			anchoredPosition	= new FsmVector2 { UseVariable = true };
			sizeDelta			= new FsmVector2 { UseVariable = true };
		}
		
		public override void OnEnter()
		{
			GameObject go = gameObject.Value;
			if (go == null)
			{
				return;
			}
			m_CopyObject = Object.Instantiate(go);
			m_CopyObject.AddComponent<cAutoDestroyMaterials>();
			storeObject.Value = m_CopyObject;

			// The local values below are set after parenting, so they are measured against the new
			// parent.
			if(parent != null) {
				m_CopyObject.SafeSetParent(parent);
			}

			if(rotate != null && !rotate.IsNone) {
				m_CopyObject.SetLocalAngle(rotate.Value);
			}

			if(scale != null && !scale.IsNone) {
				m_CopyObject.SetLocalScale(scale.Value);
			}

			// The branch is chosen by the source's transform type. A UI clone gets anchors,
			// anchored position and size delta, and position is ignored; any other clone gets only
			// position.
			if(go.transform is RectTransform) {
				RectTransform rec = m_CopyObject.transform as RectTransform;
				if(anchorMin != null && !anchorMin.IsNone) {
					rec.anchorMin = anchorMin.Value;
				}

				if(anchorMax != null && !anchorMax.IsNone) {
					rec.anchorMax = anchorMax.Value;
				}

				if(anchoredPosition != null && !anchoredPosition.IsNone) {
					rec.anchoredPosition = anchoredPosition.Value;
				}
				
				if(sizeDelta != null && !sizeDelta.IsNone) {
					rec.sizeDelta = sizeDelta.Value;
				}
			}
			else {
				if(position != null && !position.IsNone) {
					m_CopyObject.SetLocalPosition(position.Value);
				}
			}

			// With recursive set, the flag goes to the clone and every descendant. Without it,
			// only the clone's own flag changes and its children keep the state copied from the
			// source.
			if(recursive) {
				SetActiveRecursively(m_CopyObject, activate);
			}
			else {
				m_CopyObject.SafeSetActivate(activate);
			}

			Finish();
		}

		public override void OnExit()
		{
			// The Unity null check skips Destroy when the clone has already been destroyed
			// elsewhere.
			if (removeOnExit && m_CopyObject)
			{
				Object.Destroy(m_CopyObject);
			}
		}

		/// <summary>
		/// Depth-first: each object is set before its direct children, which are reached by
		/// iterating its Transform.
		/// </summary>
		private void SetActiveRecursively(GameObject go, bool state)
		{
			go.SafeSetActivate(state);
			foreach(Transform child in go.transform) {
				SetActiveRecursively(child.gameObject, state);
			}
		}
	}
}
