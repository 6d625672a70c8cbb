/*
 * Turns a single-finger swipe across a UI graphic into a one-slot rotation of five objects on five
 * fixed x slots, with a row of five train-name labels kept in step. Update polls touches through
 * SwipeUpdate, which records the start on Began and hands the Ended position to SwipeAction.
 * SwipeAction shifts the shared slot and name index arrays and raises move_left or move_right.
 * Update then slides all five objects a fixed step per frame until a full slot is covered. The
 * finishing step snaps every object to its new slot and rewrites the labels, and while either move
 * flag is set new swipes are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class cHomeSwipe : cMonoBehaviourEx
{
    public enum eObj
    {
        eOBJ1 = 0,
        eOBJ2,
        eOBJ3,
        eOBJ4,
        eOBJ5,
        eOBJ_MAX,
    };
 
    [SerializeField] private DirectionType direction;          //スワイプ方向
    [SerializeField] private Graphic swipeRange;                   //スワイプ範囲
    [SerializeField] private float swipeRadius;                    //スワイプ判定半径
    [SerializeField] private float swipeTime;                      //スワイプ判定時間

    [SerializeField] private GameObject obj1;                      //スワイプするオブジェクト
    [SerializeField] private GameObject obj2;                      //スワイプするオブジェクト
    [SerializeField] private GameObject obj3;                      //スワイプするオブジェクト
    [SerializeField] private GameObject obj4;                      //スワイプするオブジェクト
    [SerializeField] private GameObject obj5;                      //スワイプするオブジェクト

    [SerializeField] private GameObject trainName;                 //スワイプする列車名

    [SerializeField] private float swipeSpeed;                     //スワイプ速度

    /// <summary>
    /// Set on a Began inside the graphic's horizontal span and cleared only when a slide finishes,
    /// so SwipeAction runs on Ended only after such a start.
    /// </summary>
    private bool isSwipeStart = false;                  //スワイプ処理中フラグ
    private Vector2 swipePosition = Vector2.zero;       //スワイプ開始座標
    private float swipeCurrentTime;                     //スワイプ用タイマー

    /// <summary>
    /// Five slots 0.293 apart, centred on 0; the spacing equals MOVE_MAX, so one finished slide
    /// moves each object exactly one slot.
    /// </summary>
    private float[] obj_x = { -0.586f, -0.293f, 0.0f, 0.293f, 0.586f };        //オブジェクト配置座標

    //オブジェクト現在配置番号
    private int[] object_position_num = { (int)eObj.eOBJ1, (int)eObj.eOBJ2, (int)eObj.eOBJ3 ,(int)eObj.eOBJ4,(int)eObj.eOBJ5};

    //オブジェクト名称番号
    private int[] object_name_num = { (int)eObj.eOBJ1, (int)eObj.eOBJ2, (int)eObj.eOBJ3, (int)eObj.eOBJ4, (int)eObj.eOBJ5 };

    //オブジェクトが右移動してるか
    private bool move_left = false;

    //オブジェクトが左移動してるか
    private bool move_right = false;

    //動いてる距離
    private float move_count = 0;

    //最大移動距離
    private const float MOVE_MAX = 0.293f;      //= oneLineAllSizeWidth

    //電車名リスト
    private string[] train_name_list = { "117系", "221系", "500系", "223系", "321系" };

    //電車種類
    private string[] train_type = { "train_type_01", "train_type_01", "train_type_04", "train_type_03", "train_type_01" };


    /// <summary>
    /// Picks the axis along which SwipeAction measures the swipe length, and which angle bands
    /// count as the two swipe directions.
    /// </summary>
    private enum DirectionType:int 
    {
        Horizon,                    //水平方向
        Vertical                    //垂直方向
    }

    /// <summary>
    /// The swipe is read before the move flags, so a swipe that ends this frame also takes its
    /// first slide step this frame. The two flags are never both set, because SwipeAction returns
    /// early while either is raised.
    /// </summary>
    private void Update()
    {
        SwipeUpdate();

        if( move_left )
        {
            ObjectMoveLeft();
        }

        if( move_right )
        {
            ObjectMoveRight();
        }
    }

    //スワイプの更新処理
    private void SwipeUpdate()
    {
        if( swipeRange == null )
        {
            return;
        }

        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 and
        // index 2 give the left and right edges. Only x is compared below, so a touch above or
        // below the graphic but within its width still starts a swipe.
        Vector3[] worldCorners = new Vector3[4];
        (swipeRange.transform as RectTransform).GetWorldCorners(worldCorners);

        //1本指
        if ( Input.touches.Length == 1 )
        {

            //1フレーム間のタッチを取得
            Touch touch = Input.touches[0];
            // Only Began and Ended are acted on, and Moved and Stationary are ignored. With two or
            // more fingers down no phase is handled at all, so lifting one of two fingers triggers
            // nothing.
            switch ( touch.phase )
            {
                case TouchPhase.Began:

                    if( touch.position.x >= worldCorners[0].x)
                    {
                        if (touch.position.x <= worldCorners[2].x)
                        {
                            isSwipeStart = true;                            //スワイプ処理開始
                            swipePosition = touch.position;                 //スワイプ開始座標を記録
                            swipeCurrentTime = cRealTime.Time;              //スワイプタイマースタート
                        }

                    }

                   
                    break;

                case TouchPhase.Ended:

                    if (isSwipeStart)                                       //スワイプ処理中か否か
                    {
                        // SwipeAction compares this end position with the start saved on Began;
                        // only the total displacement counts, not the path between.
                        SwipeAction(touch.position);                        //スワイプ処理
                    }
                    
                    break;
            }
        }
    }

    //スワイプ処理
    private void SwipeAction(Vector2 pos)
    {
        //スライド中は何もしない
        if ( move_left || move_right )
        {
            // A swipe that ends mid-slide is dropped without touching the index arrays, so slides
            // never stack.
            return;
        }
        
        float swipe = ( int )direction == ( int )DirectionType.Horizon ? swipePosition.x : swipePosition.y;  //スワイプ方向によって、処理を場合分けする
        float dir = ( int )direction == ( int )DirectionType.Horizon ? pos.x : pos.y;                        //何度も出てくるのでここで変数に入れる
        float tmpSwipeRadius = Mathf.Abs( dir - swipe );                                                     //移動した大きさの絶対値


        // Only the displacement along the configured axis is tested. For Horizon with swipeRadius
        // 50, a swipe from x 100 to x 160 passes (60 > 50), while one from x 100 to x 140 does
        // nothing, whatever its vertical travel.
        if (tmpSwipeRadius > swipeRadius)                                                 //移動した大きさが判定半径より大きければ処理
        {
            //斜め左右移動をさせない為の方向判定
            float y = pos.y - swipePosition.y;
            // Atan2(x, y) gives 0 for straight up and 90 for straight right. Subtracting 45 maps a
            // rightward swipe (raw 45..135) to 0..90, a downward one to 90..180, a leftward one to
            // 180..270 and an upward one (raw -45..45) to 270..360. Horizon uses the right and left
            // bands, Vertical the up and down bands; other swipes are ignored.
            float x = pos.x - swipePosition.x;

            //移動量の角度を算出
            float angle = Mathf.Rad2Deg * Mathf.Atan2(x, y);

            //真横方向を基準の角度にする為、調整
            angle = (360 + angle - 45) % 360;

            // = 上方向から見た場合 =
            // 右方向は ( angle = 0 から 90 )
            // 下方向は ( angle = 90 から 270 )
            // 左方向は ( angle = 270 から 360 )
            if (( int )direction == ( int )DirectionType.Horizon ? angle < 90 : angle >= 270)
            {
                // Every object moves one slot up and its name index one down, both wrapping at
                // five. From the start values, slots {0,1,2,3,4} become {1,2,3,4,0} and names
                // {0,1,2,3,4} become {4,0,1,2,3}. Each slot index therefore stays i plus the net
                // number of shifts, and each name index i minus it, modulo five.
                for( int i = 0; i < ( int )eObj.eOBJ_MAX; i++ ) 
                {
                    object_name_num[i] -= 1;     //オブジェクトを左へ移動する名称番号

                    object_position_num[i] += 1; //オブジェクトを左へ移動する配置番号

                    //範囲外になったら最小値にリセット
                    if ( object_position_num[i] >= ( int )eObj.eOBJ_MAX )
                    {
                        // The object that was in the last slot goes to slot 0. It first slides one
                        // step past the last slot, then ObjectSetPosition moves it to the far left
                        // in one jump.
                        object_position_num[i] = ( int )eObj.eOBJ1;
                    }

                    //名称は範囲外になったら最大値にリセット
                    if (object_name_num[i] < 0 )
                    {
                        // Index -1 wraps to 4, keeping every name index within train_name_list.
                        object_name_num[i] = ( int )eObj.eOBJ5;
                    }
                }

                //オブジェクトを左へ移動開始
                move_left = true;

            }
            else if (( int )direction == ( int )DirectionType.Horizon ? (angle >= 180 && angle < 270) : (angle >= 90 && angle < 180))
            {

                // Mirror of the other branch: slots {0,1,2,3,4} become {4,0,1,2,3} and names
                // become {1,2,3,4,0}.
                for (int i = 0; i < (int)eObj.eOBJ_MAX; i++)
                {
                    object_name_num[i] += 1;     //オブジェクトを右へ移動する名称番号

                    object_position_num[i] -= 1; //オブジェクトを右へ移動する配置番号

                    //範囲外になったら最大値にリセット
                    if ( object_position_num[i] < 0 )
                    {
                        // The object leaving slot 0 wraps to slot 4, the far end of obj_x.
                        object_position_num[i] = ( int )eObj.eOBJ5;
                    }

                    //名称は範囲外になったら最小値にリセット
                    if ( object_name_num[i] >= (int)eObj.eOBJ_MAX )
                    {
                        // Index 5 wraps to 0.
                        object_name_num[i] = (int)eObj.eOBJ1;
                    }
                }

                //オブジェクトを右へ移動開始
                move_right = true;
            }

        }
    }

    /// <summary>
    /// オブジェクトの位置セット
    /// </summary>
    private void ObjectSetPosition()
    {
        // Only x is replaced, taken from obj_x at each object's slot index, while y and z are
        // kept. This removes the small overshoot of the per-frame slide and places the wrapped
        // object at the opposite end.
        obj1.transform.position = new Vector3( obj_x[object_position_num[( int )eObj.eOBJ1]], obj1.transform.position.y, obj1.transform.position.z );
        obj2.transform.position = new Vector3( obj_x[object_position_num[( int )eObj.eOBJ2]], obj2.transform.position.y, obj2.transform.position.z );
        obj3.transform.position = new Vector3( obj_x[object_position_num[( int )eObj.eOBJ3]], obj3.transform.position.y, obj3.transform.position.z );
        obj4.transform.position = new Vector3( obj_x[object_position_num[( int )eObj.eOBJ4]], obj4.transform.position.y, obj4.transform.position.z );
        obj5.transform.position = new Vector3( obj_x[object_position_num[( int )eObj.eOBJ5]], obj5.transform.position.y, obj5.transform.position.z );

    }

    //オブジェクト左へ移動
    private void ObjectMoveLeft()
    {
        //列車名非表示
        trainName.SetActive( false );

        //動いてる距離カウント
        move_count += 0.027f;
        
        //オブジェクト移動
         obj1.transform.position += new Vector3(0.027f, 0f, 0f);
         obj2.transform.position += new Vector3(0.027f, 0f, 0f);
         obj3.transform.position += new Vector3(0.027f, 0f, 0f);
         obj4.transform.position += new Vector3(0.027f, 0f, 0f);
         obj5.transform.position += new Vector3(0.027f, 0f, 0f);
        
        //移動した距離が最大値より大きくなったら、移動処理を止める
        if ( move_count >= MOVE_MAX )
        {
            // The step is a fixed 0.027 per frame and is not scaled by frame time, so a slide
            // always takes eleven frames. Ten steps reach 0.27, still below MOVE_MAX 0.293, and
            // the eleventh reaches 0.297, whose 0.004 overshoot ObjectSetPosition removes.
            // Clearing the flags here is what lets the next swipe through.
            move_count = 0;
            isSwipeStart = false;
            move_left = false;
            // Objects are snapped before the labels are rewritten, and SetTrainType shows the
            // label group again after the slide hid it.
            ObjectSetPosition();
            SetTrainType();
        }
    }

    //オブジェクト右へ移動
    private void ObjectMoveRight()
    {
        //列車名非表示
        trainName.SetActive( false );

        //動いてる距離カウント
        move_count += 0.027f;
        
        //オブジェクト移動
         obj1.transform.position -= new Vector3(0.027f, 0.0f, 0.0f);
         obj2.transform.position -= new Vector3(0.027f, 0.0f, 0.0f);
         obj3.transform.position -= new Vector3(0.027f, 0.0f, 0.0f);
         obj4.transform.position -= new Vector3(0.027f, 0.0f, 0.0f);
         obj5.transform.position -= new Vector3(0.027f, 0.0f, 0.0f);

        //移動した距離が最大値より大きくなったら、移動処理を止める
        if ( move_count >= MOVE_MAX )
        {
            // Same eleven-frame finish as the other direction. move_count is shared by both
            // directions, and the two slides never run together.
            move_count = 0;
            isSwipeStart = false;
            move_right = false;
            ObjectSetPosition();
            SetTrainType();
        }
    }

    //電車名セット
    private void SetTrainType()
    {
        // Each child path must exist under trainName, since Find returns null for a missing child
        // and the following gameObject access then throws.
        trainName.SetActive( true );
        GameObject TrainNameLeftLeft   = trainName.transform.Find( "TrainNameLeftLeft/TrainName" ).gameObject;
        GameObject TrainNameLeft       = trainName.transform.Find( "TrainNameLeft/TrainName" ).gameObject;
        GameObject TrainNameCenter     = trainName.transform.Find( "TrainNameCenter/TrainName" ).gameObject;
        GameObject TrainNameRight      = trainName.transform.Find( "TrainNameRight/TrainName" ).gameObject;
        GameObject TrainNameRightRight = trainName.transform.Find( "TrainNameRightRight/TrainName" ).gameObject;

        var TrainNameLeftLeft_text    = TrainNameLeftLeft.GetComponent<Text>();
        var TrainNameLeft_text        = TrainNameLeft.GetComponent<Text>();
        var TrainNameCenter_text      = TrainNameCenter.GetComponent<Text>();
        var TrainNameRight_text       = TrainNameRight.GetComponent<Text>();
        var TrainNameRightRight_text  = TrainNameRightRight.GetComponent<Text>();

        // The labels stay in place, and label k shows the name at object k's name index. After one
        // upward shift from the start order, the far-left label shows name 4 and the others names
        // 0 to 3, so the names move one label along with the objects.
        TrainNameLeftLeft_text.text   = train_name_list[object_name_num[( int )eObj.eOBJ1]];
        TrainNameLeft_text.text       = train_name_list[object_name_num[( int )eObj.eOBJ2]];
        TrainNameCenter_text.text     = train_name_list[object_name_num[( int )eObj.eOBJ3]];
        TrainNameRight_text.text      = train_name_list[object_name_num[( int )eObj.eOBJ4]];
        TrainNameRightRight_text.text = train_name_list[object_name_num[( int )eObj.eOBJ5]];

    }
}
