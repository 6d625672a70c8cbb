/*
 * Moves a map object along a diagonal in response to a one-finger swipe. Each frame, SwipeUpdate
 * starts a swipe when the touch lies within the horizontal span of swipeRange. On a later frame
 * whose touch phase is not Began, SwipeUpdate passes the current position to SwipeAction.
 * SwipeAction ignores moves no longer than swipeRadius on the axis chosen by direction. It
 * classifies the remaining moves by angle and shifts obj by swipeSpeed while obj stays inside
 * fixed x and z limits.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class cHomeMapSwipe : cMonoBehaviourEx {
    enum DirectionType
    {
        Horizon = 0,
        Vertical
    }
    [SerializeField]
    private DirectionType direction;
    private Vector2 swipePosition = Vector2.zero;
    [SerializeField]
    private Graphic swipeRange;
    [SerializeField]
    private float swipeRadius;
    [SerializeField]
    private float swipeTime;
    [SerializeField]
    private GameObject obj;
    [SerializeField]
    private float swipeSpeed;
    private bool isSwipeStart;
    private float swipeCurrentTime;
    private int m_DeckIdx;
    private void Update()
    {
        SwipeUpdate();
    }

    // スワイプ処理
    private void SwipeUpdate()
    {
        if (swipeRange == null || swipeRange.transform == null)
            return;

        // World corners come back as bottom-left, top-left, top-right, bottom-right, so indices 0
        // and 2 bound the x range; y is not checked.
        Vector3[] rangeArray = new Vector3[4];
        (swipeRange.transform as RectTransform).GetWorldCorners(rangeArray);

        // With zero or several touches nothing changes, so a started swipe stays pending until a
        // single touch appears again.
        if (Input.touches.Length == 1)
        {
            Touch _touch = Input.touches[0];
            if (!isSwipeStart && swipeRange.transform is RectTransform)
            {
                if (_touch.position.x >= rangeArray[0].x &&
                    _touch.position.x <= rangeArray[2].x)
                {
                    isSwipeStart = true;
                    swipePosition = _touch.position;
                    swipeCurrentTime = cRealTime.Time;
                }
            }
            else if (isSwipeStart)
            {
                // The swipe ends on the first following frame whose phase is not Began, not when
                // the finger lifts.
                if (_touch.phase != TouchPhase.Began)
                {
                    SwipeAction(_touch.position);
                    isSwipeStart = false;
                }
            }
        }

    }

    // スワイプアクションを行なう
    private void SwipeAction(Vector2 pos)
    {
        // タッチ開始地点から終了地点にスワイプした量を算出
        float from = direction == DirectionType.Horizon ? swipePosition.x : swipePosition.y;
        float to = direction == DirectionType.Horizon ? pos.x : pos.y;

        float deltaPos = Mathf.Abs(to - from);

        if (deltaPos > swipeRadius)
        {
            // 左、上、右、下判定
            float deltaY = pos.y - swipePosition.y;
            float deltaX = pos.x - swipePosition.x;

            // Atan2(deltaX, deltaY) measures the angle clockwise from straight up. After the
            // 45-degree shift, right gives 45 (first branch), down 135 and left 225 (second
            // branch), and up gives 315, which matches neither branch and leaves obj in place.
            var swipeType = Mathf.Atan2(deltaX, deltaY) * Mathf.Rad2Deg;
            swipeType = (360 + swipeType - 45) % 360;
            if (swipeType < 90)
            {
                //プレハブの位置調整
                if (obj.transform.position.x <= 4.34f && obj.transform.position.z >= 6.47f)
                {
                    obj.transform.AddPositionX(swipeSpeed);
                    obj.transform.AddPositionZ(-swipeSpeed);
                }
                else
                {
                    // Outside the limits, obj's world x and z are passed to the local-position
                    // setters and the swipe is dropped.
                    TransformExt.SetLocalPositionX(obj.transform, obj.transform.position.x);
                    TransformExt.SetLocalPositionZ(obj.transform, obj.transform.position.z);
                    return;
                }


            }
            else if (swipeType < 270)
            {

                // The mirror of the first branch: obj moves toward -x and +z while x is at least
                // 2.94 and z at most 7.87.
                if (obj.transform.position.x >= 2.94f && obj.transform.position.z <= 7.87f)
                {
                    obj.transform.AddPositionX(-swipeSpeed);
                    obj.transform.AddPositionZ(swipeSpeed);
                }
                else
                {
                    TransformExt.SetLocalPositionX(obj.transform, obj.transform.position.x);
                    TransformExt.SetLocalPositionZ(obj.transform, obj.transform.position.z);
                    return;
                }
            }

        }


    }




}
