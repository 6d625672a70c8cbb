/*
 * Extension methods for Unity objects, arrays and lists. The Safe methods return quietly on a null
 * or destroyed receiver and forward between GameObject and Component forms, so every path ends in
 * one null-checked call. The single-axis setters read the transform's struct value, change one
 * axis and write the whole value back. Most GameObject overloads forward to the matching method on
 * their transform, so both forms behave alike. DelayMethod only builds a coroutine for the caller
 * to start, and the sort helpers reorder the caller's own list or array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The project's extension methods: null-safe activation and parenting, and short setters for
/// transform values. A GameObject form works on its transform; a Component form (Transform,
/// RectTransform or any behaviour) works on the component's transform.
/// </summary>
public static class cExtensions
{
	#region 【アクティブ】
	/// <summary>
	/// SetActive (on by default) that does nothing on a null (or destroyed) object. With
	/// check_state the call is left out when the object is already in that state.
	/// </summary>
	public static void SafeSetActivate(this GameObject go, bool on = true, bool check_state = true)
	{
		// Unity's overloaded == also treats a destroyed object as null, so a stale reference is
		// skipped here instead of throwing.
		if (go == null) { return; }
		// The check uses activeSelf, the object's own flag, so an object switched on under an
		// inactive parent still counts as already on and is left alone.
		if (check_state && go.activeSelf == on) { return; }
		go.SetActive(on);
	}

	/// <summary>
	/// This forwards to the GameObject form, so the check_state rule is the same for components.
	/// </summary>
	public static void SafeSetActivate(this Component cmp, bool on = true, bool check_state = true)
	{
		// The check must come before .gameObject, which would throw on a null or destroyed
		// component.
		if (cmp == null) { return; }
		cmp.gameObject.SafeSetActivate(on, check_state);
	}
	#endregion

	#region 【親子付け】
	/// <summary>
	/// Parents child under parent (null parent: to the root); nothing when child is null. A UI
	/// object (RectTransform) keeps its local position, scale and rotation; any other keeps its
	/// world position.
	/// </summary>
	public static void SafeSetParent(this Component child, Component parent)
	{
		if (child == null) { return; }
		Transform self = child.transform;
		// A null parent passes a null target, which moves the child to the scene root.
		Transform target = (parent == null) ? null : parent.transform;
		if (self is RectTransform)
		{
			// With worldPositionStays false, the local position, rotation and scale are kept, so a
			// UI element sits at the same place relative to its new parent.
			self.SetParent(target, false);
		}
		else
		{
			// The one-argument SetParent keeps the world position, rotation and scale and
			// recomputes the local values. For example, a child at world (5,0,0) moved under a
			// parent at (2,0,0) gets local (3,0,0).
			self.SetParent(target);
		}
	}

	public static void SafeSetParent(this Component child, GameObject parent)
	{
		// The ternary yields a Transform, so this resolves to the Component-to-Component overload.
		// Passing a null child is fine because that overload makes the null check.
		child.SafeSetParent(parent == null ? null : parent.transform);
	}

	public static void SafeSetParent(this GameObject child, Component parent)
	{
		if (child == null) { return; }
		// This goes through the Component-to-Component overload, so the UI and world rules above
		// apply.
		child.transform.SafeSetParent(parent);
	}

	public static void SafeSetParent(this GameObject child, GameObject parent)
	{
		if (child == null) { return; }
		child.transform.SafeSetParent(parent == null ? null : parent.transform);
	}
	#endregion

	#region 【位置】
	/// <summary>
	/// The position setters write world-space transform.position. None of these short setters
	/// checks for null, so a null or destroyed receiver throws.
	/// </summary>
	public static void SetPosition(this Component cmp, Vector3 pos) { cmp.transform.position = pos; }
	public static void SetPosition(this Component cmp, float x, float y, float z) { cmp.transform.position = new Vector3(x, y, z); }
	public static void SetPosition(this GameObject go, Vector3 pos) { go.transform.position = pos; }
	public static void SetPosition(this GameObject go, float x, float y, float z) { go.transform.position = new Vector3(x, y, z); }

	/// <summary>
	/// Transform.position returns a Vector3 copy, so one axis is set by reading, changing and
	/// writing back. For example, (1,2,3) with x=9 becomes (9,2,3).
	/// </summary>
	public static void SetPositionX(this Component cmp, float x) { Vector3 v = cmp.transform.position; v.x = x; cmp.transform.position = v; }
	public static void SetPositionY(this Component cmp, float y) { Vector3 v = cmp.transform.position; v.y = y; cmp.transform.position = v; }
	public static void SetPositionZ(this Component cmp, float z) { Vector3 v = cmp.transform.position; v.z = z; cmp.transform.position = v; }
	/// <summary>
	/// This forwards to the Component form above.
	/// </summary>
	public static void SetPositionZ(this GameObject go, float z) { go.transform.SetPositionZ(z); }

	/// <summary>
	/// Adds a world-space offset. For example, (1,2,3) plus (0,0,5) gives (1,2,8).
	/// </summary>
	public static void AddPosition(this Component cmp, Vector3 add) { cmp.transform.position += add; }
	public static void AddPositionX(this Component cmp, float x) { cmp.transform.position += new Vector3(x, 0f, 0f); }
	public static void AddPositionZ(this Component cmp, float z) { cmp.transform.position += new Vector3(0f, 0f, z); }
	public static void AddPositionX(this GameObject go, float x) { go.transform.AddPositionX(x); }
	public static void AddPositionZ(this GameObject go, float z) { go.transform.AddPositionZ(z); }

	/// <summary>
	/// The local setters are relative to the parent, or to the world when there is no parent.
	/// </summary>
	public static void SetLocalPosition(this Component cmp, Vector3 pos) { cmp.transform.localPosition = pos; }
	public static void SetLocalPosition(this Component cmp, float x, float y, float z) { cmp.transform.localPosition = new Vector3(x, y, z); }
	public static void SetLocalPosition(this GameObject go, Vector3 pos) { go.transform.localPosition = pos; }
	public static void SetLocalPosition(this GameObject go, float x, float y, float z) { go.transform.localPosition = new Vector3(x, y, z); }
	public static void SetLocalPositionX(this GameObject go, float x) { go.transform.SetLocalPositionX(x); }
	/// <summary>
	/// The transform call resolves to the Component SetLocalPositionY below.
	/// </summary>
	public static void SetLocalPositionY(this GameObject go, float y) { go.transform.SetLocalPositionY(y); }
	public static void SetLocalPositionZ(this GameObject go, float z) { go.transform.SetLocalPositionZ(z); }
	public static void SetLocalPositionY(this Component cmp, float y) { cmp.transform.SetLocalPositionY(y); }

	/// <summary>
	/// Offsets the local position along one axis and leaves the other axes untouched.
	/// </summary>
	public static void AddLocalPositionX(this Component cmp, float x) { cmp.transform.localPosition += new Vector3(x, 0f, 0f); }
	public static void AddLocalPositionY(this Component cmp, float y) { cmp.transform.localPosition += new Vector3(0f, y, 0f); }
	public static void AddLocalPositionZ(this Component cmp, float z) { cmp.transform.localPosition += new Vector3(0f, 0f, z); }
	public static void AddLocalPositionZ(this GameObject go, float z) { go.transform.AddLocalPositionZ(z); }
	#endregion

	#region 【角度】(オイラー角, 度)
	/// <summary>
	/// Sets world rotation from Euler angles in degrees.
	/// </summary>
	public static void SetAngle(this Component cmp, Vector3 angle) { cmp.transform.eulerAngles = angle; }
	public static void SetAngle(this GameObject go, Vector3 angle) { go.transform.eulerAngles = angle; }
	/// <summary>
	/// Unity reads eulerAngles back from the stored rotation as values from 0 to 360, so the
	/// untouched axes are written back in that form and may differ from what was set earlier.
	/// </summary>
	public static void SetAngleX(this Component cmp, float x) { Vector3 v = cmp.transform.eulerAngles; v.x = x; cmp.transform.eulerAngles = v; }
	public static void SetAngleY(this Component cmp, float y) { Vector3 v = cmp.transform.eulerAngles; v.y = y; cmp.transform.eulerAngles = v; }
	public static void SetAngleY(this GameObject go, float y) { go.transform.SetAngleY(y); }
	public static void AddAngleY(this Component cmp, float y) { cmp.transform.eulerAngles += new Vector3(0f, y, 0f); }

	/// <summary>
	/// Sets Euler angles relative to the parent.
	/// </summary>
	public static void SetLocalAngle(this Component cmp, Vector3 angle) { cmp.transform.localEulerAngles = angle; }
	public static void SetLocalAngle(this GameObject go, Vector3 angle) { go.transform.localEulerAngles = angle; }
	public static void SetLocalAngle(this GameObject go, float x, float y, float z) { go.transform.localEulerAngles = new Vector3(x, y, z); }
	public static void SetLocalAngleX(this Component cmp, float x) { Vector3 v = cmp.transform.localEulerAngles; v.x = x; cmp.transform.localEulerAngles = v; }
	public static void SetLocalAngleY(this Component cmp, float y) { Vector3 v = cmp.transform.localEulerAngles; v.y = y; cmp.transform.localEulerAngles = v; }
	public static void SetLocalAngleZ(this Component cmp, float z) { Vector3 v = cmp.transform.localEulerAngles; v.z = z; cmp.transform.localEulerAngles = v; }
	public static void SetLocalAngleY(this GameObject go, float y) { go.transform.SetLocalAngleY(y); }

	/// <summary>
	/// Adds degrees to the read-back angles. For example, local (0,350,0) plus (0,20,0) writes
	/// (0,370,0), which Unity stores as the same rotation as 10 degrees.
	/// </summary>
	public static void AddLocalAngle(this Component cmp, Vector3 add) { cmp.transform.localEulerAngles += add; }
	public static void AddLocalAngle(this GameObject go, Vector3 add) { go.transform.AddLocalAngle(add); }
	public static void AddLocalAngleY(this Component cmp, float y) { cmp.transform.localEulerAngles += new Vector3(0f, y, 0f); }
	public static void AddLocalAngleY(this GameObject go, float y) { go.transform.AddLocalAngleY(y); }
	#endregion

	#region 【スケール】
	/// <summary>
	/// Sets local scale only, since world scale cannot be set directly on a Transform.
	/// </summary>
	public static void SetLocalScale(this Component cmp, Vector3 scale) { cmp.transform.localScale = scale; }
	/// <summary>
	/// A uniform scale puts the same value on all three axes. For example, 2 gives (2,2,2).
	/// </summary>
	public static void SetLocalScale(this Component cmp, float scale) { cmp.transform.localScale = new Vector3(scale, scale, scale); }
	public static void SetLocalScale(this Component cmp, float x, float y, float z) { cmp.transform.localScale = new Vector3(x, y, z); }
	public static void SetLocalScale(this GameObject go, Vector3 scale) { go.transform.localScale = scale; }
	/// <summary>
	/// This forwards to the uniform Component form.
	/// </summary>
	public static void SetLocalScale(this GameObject go, float scale) { go.transform.SetLocalScale(scale); }
	public static void SetLocalScale(this GameObject go, float x, float y, float z) { go.transform.localScale = new Vector3(x, y, z); }
	public static void SetLocalScaleX(this Component cmp, float x) { Vector3 v = cmp.transform.localScale; v.x = x; cmp.transform.localScale = v; }
	public static void SetLocalScaleX(this GameObject go, float x) { go.transform.SetLocalScaleX(x); }

	/// <summary>
	/// Adds add to each axis of the local scale.
	/// </summary>
	public static void AddLocalScale(this Component cmp, float add) { cmp.transform.localScale += new Vector3(add, add, add); }

	/// <summary>
	/// Multiplies the local scale axis by axis.
	/// </summary>
	public static void MulLocalScale(this GameObject go, Vector3 mul) { go.transform.localScale = Vector3.Scale(go.transform.localScale, mul); }
	#endregion

	#region 【RectTransform】
	/// <summary>
	/// anchoredPosition is the pivot's offset from its anchors, not a world position.
	/// </summary>
	public static void SetAnchoredPosition(this RectTransform rt, Vector2 pos) { rt.anchoredPosition = pos; }
	/// <summary>
	/// Vector2 is also a struct, so the value is copied, changed and written back as with the
	/// transform setters.
	/// </summary>
	public static void SetAnchoredPositionX(this RectTransform rt, float x) { Vector2 v = rt.anchoredPosition; v.x = x; rt.anchoredPosition = v; }
	public static void SetAnchoredPositionY(this RectTransform rt, float y) { Vector2 v = rt.anchoredPosition; v.y = y; rt.anchoredPosition = v; }
	public static void SetSizeDelta(this RectTransform rt, Vector2 size) { rt.sizeDelta = size; }
	public static void SetSizeDeltaY(this RectTransform rt, float y) { Vector2 v = rt.sizeDelta; v.y = y; rt.sizeDelta = v; }

	/// <summary>
	/// The GameObject forms do nothing when the object has no RectTransform.
	/// </summary>
	public static void SetAnchoredPosition(this GameObject go, Vector2 pos) { RectTransform rt = go.transform as RectTransform; if (rt != null) { rt.anchoredPosition = pos; } }
	/// <summary>
	/// This goes through the GameObject form, so an object without a RectTransform is also left
	/// unchanged here.
	/// </summary>
	public static void SetAnchoredPosition(this GameObject go, float x, float y) { go.SetAnchoredPosition(new Vector2(x, y)); }
	/// <summary>
	/// The as-cast yields null for a plain Transform, which skips the change.
	/// </summary>
	public static void SetSizeDeltaY(this GameObject go, float y) { RectTransform rt = go.transform as RectTransform; if (rt != null) { rt.SetSizeDeltaY(y); } }
	#endregion

	#region 【レイヤー】
	/// <summary>
	/// Puts the object and all its children (inactive ones too) on layer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer) { go.ChangeLayers(layer); }
	#endregion

	#region 【遅延実行】
	/// <summary>
	/// A coroutine (for StartCoroutine) that waits wait_time seconds and then calls action.
	/// </summary>
	public static IEnumerator DelayMethod(this MonoBehaviour mono, float wait_time, Action action)
	{
		// WaitForSeconds counts scaled game time, so Time.timeScale stretches or pauses the wait.
		// The mono parameter is not used, so the returned enumerator must be passed to
		// StartCoroutine before anything runs.
		yield return new WaitForSeconds(wait_time);
		// The action runs once after the wait. A null action throws a NullReferenceException at
		// this point, not when the coroutine is created.
		action();
	}

	/// <summary>
	/// The arguments are captured when DelayMethod is called, so a value-type argument is passed as
	/// it was at call time, not at fire time.
	/// </summary>
	public static IEnumerator DelayMethod<T>(this MonoBehaviour mono, float wait_time, Action<T> action, T t)
	{
		yield return new WaitForSeconds(wait_time);
		action(t);
	}

	/// <summary>
	/// This behaves like the one-argument form, with both arguments captured up front.
	/// </summary>
	public static IEnumerator DelayMethod<T1, T2>(this MonoBehaviour mono, float wait_time, Action<T1, T2> action, T1 t1, T2 t2)
	{
		yield return new WaitForSeconds(wait_time);
		action(t1, t2);
	}
	#endregion

	#region 【配列・リスト】
	/// <summary>
	/// Sets every element of the array to value (see ick.Ary.Fill).
	/// </summary>
	public static void Fill<T>(this T[] array, T value) { ick.Ary.Fill(array, value); }

	/// <summary>
	/// Sorts the list in place by key, smallest first; equal keys keep their order.
	/// </summary>
	public static void Sort<T, TKey>(this List<T> list, Func<T, TKey> key)
	{
		// OrderBy is deferred and stable, so ToArray must run before Clear. Otherwise the query
		// would read the already-emptied list. For example, keys 3,1,3 give 1,3,3, with the two 3s
		// in their old order.
		T[] sorted = list.OrderBy(key).ToArray();
		list.Clear();
		list.AddRange(sorted);
	}

	/// <summary>
	/// Sorts the array in place by key, largest first; equal keys keep their order.
	/// </summary>
	public static void OrderDescending<T, TKey>(this T[] array, Func<T, TKey> key)
	{
		T[] sorted = array.OrderByDescending(key).ToArray();
		// The sorted result is copied back into the same array, so every holder of this array sees
		// the new order. For example, keys 1,4,2 become 4,2,1.
		Array.Copy(sorted, array, sorted.Length);
	}
	#endregion
}
