using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class Name : cModelRotate
/// Summary    : 3Dモデルをロテートさせる関数
/// </summary>
public sealed
class cModelRotate : cMonoBehaviourEx
{
	#region Prototype Defines
	/// <summary>
	/// スワイプさせるコントロールの方向
	/// </summary>
	private enum DirectionType
	{
		Horizon,	// 水平方向
		Vertical,	// 垂直方向
	}
	#endregion


	#region Private Members
	/// <summary>
	/// スワイプ方向
	/// </summary>
	[SerializeField]
	private DirectionType		direction		= DirectionType.Horizon;
	/// <summary>
	/// スワイプスタートポイント
	/// </summary>
	private Vector2				swipePosition	= Vector2.zero;
	/// <summary>
	/// スワイプレンジ
	/// </summary>
	[SerializeField]
	private RectTransform		swipeRange		= null;
	/// <summary>
	/// スワイプ判定半径
	/// </summary>
	[SerializeField]
	private float				swipeRadius		= 0f;
	/// <summary>
	/// スワイプ判定時間
	/// </summary>
	[SerializeField]
	private float				swipeTime		= 0f;
	/// <summary>
	/// 操作対象の3Dモデルゲームオブジェクト
	/// </summary>
	[SerializeField]
	public GameObject			obj				= null;
	/// <summary>
	/// スワイプ時の速度
	/// </summary>
	[SerializeField]
	private float				swipeSpeed		= 0f;
	/// <summary>
	/// スワイプ終了時のブレーキの強さ
	/// </summary>
	[SerializeField]
	private float				brakeSpeed		= 0f;
	/// <summary>
	/// スワイプ開始フラグ
	/// </summary>
	private bool				isSwipeStart	= false;
	/// <summary>
	/// スワイプ中のオブジェクトの移動判定フラグ
	/// </summary>
	private bool				isMoveStart		= false;
	/// <summary>
	/// スワイプした後、ブレーキがかかりきるまでの間
	/// 回転していることを判別するフラグ
	/// </summary>
	private bool				isRotateStart	= false;
	/// <summary>
	/// 前フレームでのスワイプポイント
	/// </summary>
	private Vector2				beforePosition	= Vector2.zero;
	/// <summary>
	/// スワイプ判定時間に伴っての経過時間
	/// </summary>
	private float				swipeCurrentTime= 0f;
	/// <summary>
	/// オブジェクトにかかっている回転力
	/// </summary>
	private float				rotSpeed		= 0f;
	/// <summary>
	/// 選択中編成番号
	/// </summary>
	private int					m_DeckIdx		= 0;
	#endregion


	#region MonoBehaviour methods
	/// <summary>
	/// 毎フレームごとに一回処理される関数。
	/// </summary>
	private void Update()
	{
		// Swipe input is sampled every rendered frame, so no touch phase is skipped; the drag
		// follows each rendered frame.
		SwipeUpdate();
	}

	/// <summary>
	/// 物理ステップごとに処理される関数。
	/// </summary>
	private void FixedUpdate()
	{
		// The coasting spin advances per physics step, not per rendered frame.

		// Coasting runs only after a swipe that actually moved the model has ended; a tap with no
		// movement never sets this flag.
		if (isRotateStart)
		{
			RotateUpdate();
		}
	}

	#endregion


	#region Private methods
	/// <summary>
	/// スワイプ更新
	/// </summary>
	private void SwipeUpdate()
	{
		if (swipeRange == null)
		{
			return;
		}

		/** スワイプ範囲と現在の座標を比較するため、スワイプ範囲のワークを取得する */
		Vector3[] rect = new Vector3[4];
		// Corners come back in the order bottom-left, top-left, top-right, bottom-right, so
		// rect[0].x and rect[2].x are the left and right edges. Only x is tested, so a touch
		// anywhere vertically inside that column starts a swipe.
		swipeRange.GetWorldCorners(rect);

		// Exactly one finger is required; with two or more touches the swipe state is left as it
		// is until a single touch remains.
		if (Input.touches.Length == 1)
		{
			/** タップ中の位置 */
			Touch touch = Input.touches[0];

			if (isSwipeStart == false && swipeRange.transform is RectTransform)
			{
				/** スワイプの開始 */
				if (touch.position.x >= rect[0].x && touch.position.x <= rect[2].x)
				{
					isSwipeStart			= true;
					isMoveStart				= false;
					swipePosition			= touch.position;
					beforePosition			= swipePosition;
					// Start time for the swipeTime delay; SwipeAction ignores movement until that
					// many seconds of real time have passed.
					swipeCurrentTime		= cRealTime.Time;
				}
			}
			else if (isSwipeStart == true
			&& touch.phase == TouchPhase.Ended)
			{
				/** スワイプの終了 */
				isSwipeStart				= false;

				if (isMoveStart == true)
				{
					isMoveStart				= false;
					// The model keeps coasting with the last rotSpeed and RotateUpdate slows it
					// down.
					isRotateStart			= true;
				}
			}
			else if (isSwipeStart == true
			&& touch.phase != TouchPhase.Began)
			{
				/** スワイプ動作開始 */
				SwipeAction(touch.position);
				// Stored after each move so the next step rotates by the change since the previous
				// sample, not since the start.
				beforePosition				= touch.position;
			}
		}
	}

	/// <summary>
	/// スワイプした際に行われる動作
	/// </summary>
	/// <param name="pos">タップした座標</param>
	private void SwipeAction(Vector2 pos)
	{
		// Moves that happen before swipeTime has passed are ignored completely, and beforePosition
		// is still updated, so that early motion is never turned into rotation.
		if (cRealTime.Time - swipeCurrentTime < swipeTime)
		{
			return;
		}

		float		finger				=
		0 == direction ? swipePosition.x : swipePosition.y;
		float		beforeFinger		=
		0 == direction ? beforePosition.x : beforePosition.y;
		float		afterFinger			=
		0 == direction ? pos.x : pos.y;

		// The drag distance from the start point on the chosen axis must exceed swipeRadius before
		// the model turns. Once crossed, the flag stays set until the finger is lifted.
		if (Mathf.Abs(afterFinger - finger) > swipeRadius)
		{
			isMoveStart					= true;
		}

		if (isMoveStart == true)
		{
			float	dist				= Mathf.Abs(afterFinger - beforeFinger);
			float	distV				= pos.y - beforePosition.y;
			float	distH				= pos.x - beforePosition.x;

			float	dirRad				= Mathf.Atan2(distH, distV);
			float	dirVec				= 180f / Mathf.PI * dirRad;
			// Atan2(x, y) measures the angle from straight up toward +x. Subtracting 45 and
			// wrapping gives, for a move straight right (90°), 45 (left turn); straight left
			// (−90°) gives 225 (right turn); straight down (180°) gives 135 (right turn).
			dirVec						= 360f + dirVec - 45f;
			dirVec						= dirVec % 360f;

			// The split lies on the diagonals, so up-right and up-left drags behave as right and
			// left drags. A vertical drag on the Vertical setting still gets its sign from this
			// angle.
			if (dirVec < 90f || dirVec >= 270f)
			{
				/** 左回り */
				rotSpeed				= -swipeSpeed * dist;
			}
			else if (dirVec < 270f)
			{
				/** 右回り */
				rotSpeed				=  swipeSpeed * dist;
			}

			obj.transform.AddLocalAngleY(rotSpeed);
		}
	}

	/// <summary>
	/// スワイプ終了後に発生する回転処理
	/// </summary>
	private void RotateUpdate()
	{
		obj.transform.AddLocalAngleY(rotSpeed);

		// Each step keeps (1 − brakeSpeed) of the speed. For example, 20 with brake 0.1 becomes
		// 18, then 16.2, and so on until it falls below 1. A brakeSpeed of 0 never stops, and 1 or
		// more stops or reverses at once.
		rotSpeed				-= (rotSpeed * brakeSpeed);
		if (Mathf.Abs(rotSpeed) < 1)
		{
			isRotateStart		= false;
		}
	}
	#endregion
}
