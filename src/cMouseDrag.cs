/*
 * Lets a placed map object be picked up by a long press and then moved on a square grid, either by
 * mouse drag or by a cached cursor position. It also tracks overlaps with other objects and makes
 * its materials flash. OnMouseDown or TimeSet starts a 0.3 s timer, and Update checks it. Once the
 * timer elapses, the object becomes the selected object on cSystem.EditMapCameraMgr, whose fields
 * every instance reads and writes as shared state. The drag, cursor and setting check methods snap
 * the transform to 0.375-unit tiles, clamp it inside the 13.5 to 22.5 area and refresh x and y,
 * which Update also recomputes each frame. Collision callbacks set colorbase, and Update turns
 * colorbase into material colors.
 */
using UnityEngine;
using Library.DesignPattern;

public class cMouseDrag : MonoBehaviour
{
    [Header("建物情報")]
    [SerializeField] public int id;
    [SerializeField] public int index;
    /// <summary>
    /// Grid column, counted in tiles of 0.375 units from 13.5; Update rederives it from the
    /// transform every frame.
    /// </summary>
    [SerializeField] public int x;
    [SerializeField] public int y;
    [SerializeField] public int width;
    [SerializeField] public int height;
    /// <summary>
    /// Y rotation in whole degrees, read from the transform; angle / 90 picks the quarter turn 0 to
    /// 3.
    /// </summary>
    [SerializeField] public int angle;

    [SerializeField] public partsType type;
    [SerializeField] public subpartsType sub_type;
    [SerializeField] public dirType dir_type;
    /// <summary>
    /// Chosen tint: WHITE for no overlap, RED when the selected object overlaps, and BLUE for an
    /// object it touches. Update turns it into material colors.
    /// </summary>
    [SerializeField] public colorType colorbase;
    [SerializeField] public bool trainstop;

   /// <summary>
   /// Snapshot of grid position, angle and transform, taken at the moment the object becomes
   /// selected.
   /// </summary>
   public int sub_x;
   public int sub_y;
   public int sub_angle;
    public Vector3 sub_transform_position;
    public Vector3 sub_transform_angle;

    public enum colorType
    {
        WHITE,
        RED,
        BLUE,
        /// <summary>
        /// Count of the colors before it, not a tint of its own.
        /// </summary>
        TYPE_MAX
    }

    public enum dirType
    {
        TYPE_LINE,
        TYPE_TOPLINE1,
        TYPE_TOPLINE2,
        TYPE_TOPLINE_CARB1,
        TYPE_TOPLINE_CARB2,
        TYPE_CROSS,
        TYPE_CARB,
        TYPE_BRANCH1,
        TYPE_BRANCH2,
        TYPE_T,
        TYPE_MAX
    }

    public enum partsType
    {
        TYPE_NONE,      //なし
        TYPE_RAIL,      //線路
        TYPE_BUILDING,  //建屋
        TYPE_NATURE,    //自然
        TYPE_ROAD,      //道路
        TYPE_ETC,       //その他
        TYPE_MAX
    }

    public enum subpartsType
    {
        TYPE_NONE,          //なし
        TYPE_RAIL,          //線路
        TYPE_BUILDING,      //建屋
        TYPE_NATURE,        //自然
        TYPE_ROAD,          //道路
        TYPE_STATION,       //駅
        TYPE_EXP_RAIL,      //接続路追加オプション線路
        TYPE_ETC,           //その他
        TYPE_MAX
    }

    /// <summary>
    /// パーツの属性 (cHomeLayoutParts.attribute): the track/road shape, or a station building.
    /// </summary>
    public enum attrType
    {
        ADTTR_NORMAL,   //直線
        ADTTR_CROSS,    //交差
        ADTTR_CARB,     //カーブ
        ADTTR_BRANCH1,  //分岐1
        ADTTR_BRANCH2,  //分岐2
        ADTTR_STATION,  //駅
    }

    /// <summary>
    /// Colors of the renderer's materials, captured in Awake; every tint is derived from these, so
    /// the base colors stay available.
    /// </summary>
    private Color[] preColor;
    private Color[] color;
    /// <summary>
    /// Phase of the flashing; it grows while the object is selected and is reset to 0 otherwise.
    /// </summary>
    private float flickTime;
    private bool flickEnable;
    private const float FLICK_SPEED = 2.0f;
    /// <summary>
    /// One tile in thousandths of a unit: positions are scaled by 1000 and divided by 375, so one
    /// tile is 0.375 units and the 13.5 to 22.5 area holds 24 tiles.
    /// </summary>
    private const int tile_size = 375;

    // highlight
    private float m_Time = 0.3f;
    /// <summary>
    /// When true, timing uses cRealTime instead of Unity's Time.
    /// </summary>
    private bool m_RealTime = true;
    /// <summary>
    /// Running time since the press, grown by frame deltas in Update and compared against
    /// m_TargetTime.
    /// </summary>
    private float m_DurationTime;
    private float m_TargetTime;

    Material[] materials;
    Material[] sub_materials;
    int materials_count;

    private Vector2 m_PointerPosition;
    private Vector2 cache_pos = new Vector2();

    private bool check_white;
    private int check_red_count;

    /// <summary>
    /// Starts the same long-press timer that OnMouseDown starts; Update tests it while
    /// IsPressedCursor is set.
    /// </summary>
    public void TimeSet()
    {
        var time = (m_RealTime) ? cRealTime.Time : Time.time;
        m_DurationTime = time;
        m_TargetTime = time + m_Time;
    }

    /// <summary>
    /// Set by OnMouseDown; cleared by OnMouseUp or when the long press completes.
    /// </summary>
    public bool IsPressed { get; set; }
    /// <summary>
    /// Cursor-driven press. Update watches it like IsPressed, but finishes by switching the manager
    /// to cursor mode.
    /// </summary>
    public bool IsPressedCursor { get; set; }

    public float DurationTime
    {
        get
        {
            // The time held since the press, at most m_Time.
            var d = m_DurationTime - (m_TargetTime - m_Time);

            if (d > m_Time)
            {
                return m_Time;
            }

            return d;
        }
    }

    /// <summary>
    /// Caches the renderer's material instances and their starting colors; color starts equal to
    /// preColor so untinted objects keep their look.
    /// </summary>
    void Awake()
    {
        int i = 0;
        materials = gameObject.GetComponent<MeshRenderer>().materials;
        materials_count = materials.Length;
        preColor = new Color[materials_count];
        color = new Color[materials_count];
        foreach (Material mat in materials)
        {
            preColor[i] = mat.color;
            color[i] = preColor[i];
            i++;
        }
        flickTime = 0f;
    }

    /// <summary>
    /// The manager's IsAxisMoveFinished from the previous frame, used to spot the frame where a
    /// camera axis move completes.
    /// </summary>
    bool IsAxisMoveFinished;
    /// <summary>
    /// Set when an overlap is seen during a check window; read when collisionCheck_RotationCheck
    /// reaches 3.
    /// </summary>
    public bool collisionCheck;
    /// <summary>
    /// Overlap check window: 1 and 2 count up one per frame, OnTriggerStay can jump to 3, and 3
    /// applies the result and returns to 0. Other values do nothing here.
    /// </summary>
    public int collisionCheck_RotationCheck;


    void Update()
    {
        // Nothing runs until the edit map camera manager exists, since every step reads its shared
        // state.
        if (!cSystem.EditMapCameraMgr) return;

        // In cursor mode without mouse dragging, the selected object follows the cursor every
        // frame, with all colliders on so overlaps can be detected.
        if (!cSystem.EditMapCameraMgr.m_DragMode && cSystem.EditMapCameraMgr.m_CursorMode)
        {
            OnMoveMode();

            setBuildColliderFlag(true);
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = false;
        }

        // Window closed: tint red if any overlap was reported, else white. Then reset, and switch
        // off the colliders of every other tagged building.
        if (collisionCheck_RotationCheck == 3)
        {
            if (collisionCheck)
                colorbase = colorType.RED;
            else
                colorbase = colorType.WHITE;

            collisionCheck = false;
            collisionCheck_RotationCheck = 0;
            setBuildColliderFlag(false);
        }
        else if (collisionCheck_RotationCheck == 2 || collisionCheck_RotationCheck == 1)
        {
            // Advance one step per frame; from 1 the window lasts two frames before 3 is reached,
            // unless OnTriggerStay ends it earlier.
            collisionCheck_RotationCheck++;
        }

        // Cursor long press: once the held time passes the target, the object is selected unless
        // the first camera move has happened. Either way the press ends and cursor mode is turned
        // on.
        if (IsPressedCursor)
        {
            var time = (m_RealTime) ? cRealTime.Time : Time.time;
            var delta = (m_RealTime) ? cRealTime.DeltaTime : Time.deltaTime;

            // Held time grows by summed frame deltas since TimeSet or OnMouseDown, not by
            // rereading the clock.
            m_DurationTime += delta;

            if (m_DurationTime > m_TargetTime)
            {
                if(!cSystem.EditMapCameraMgr.m_firstCameraPositionmoved)
                {
                    cSystem.EditMapCameraMgr.m_deleteObjectMode = false;
                    cSystem.EditMapCameraMgr.m_selectedGameObject = gameObject;
                    cSystem.EditMapCameraMgr.m_selectedGameObjectFlag = true;
                    cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = true;
                    // Colliders of other buildings go off while the object is carried by cursor;
                    // the selected one keeps its state.
                    setBuildColliderFlag(false);

                    // Snapshot taken before any move, so the position and angle at pick-up stay
                    // available.
                    sub_x = x;
                    sub_y = y;
                    sub_angle = angle;
                    sub_transform_position = transform.position;
                    sub_transform_angle = transform.localEulerAngles;

                }

                IsPressedCursor = false;
                cSystem.EditMapCameraMgr.m_CursorMode = true;
            }
        }

        // Mouse long press: after 0.3 s held with camera movement enabled, the object is selected
        // and drag mode begins, with colliders on.
        if (IsPressed)
        {
            var time = (m_RealTime) ? cRealTime.Time : Time.time;
            var delta = (m_RealTime) ? cRealTime.DeltaTime : Time.deltaTime;

            m_DurationTime += delta;

            if (m_DurationTime > m_TargetTime)
            {
                if (cSystem.EditMapCameraMgr.m_CameraMoveEnable
                    && !cSystem.EditMapCameraMgr.m_firstCameraPositionmoved)
                {
                    cSystem.EditMapCameraMgr.m_deleteObjectMode = false;
                    cSystem.EditMapCameraMgr.m_selectedGameObject = gameObject;
                    cSystem.EditMapCameraMgr.m_selectedGameObjectFlag = true;
                    cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = true;
                    setBuildColliderFlag(true);

                    sub_x = x;
                    sub_y = y;
                    sub_angle = angle;
                    sub_transform_position = transform.position;
                    sub_transform_angle = transform.localEulerAngles;

                    cSystem.EditMapCameraMgr.m_DragMode = true;

                }

                // The press is consumed once, whether or not selection happened.
                IsPressed = false;
            }
        }




        // The selected object flashes, sits at local Y 0.001 instead of 0, and is pushed back when
        // it leaves the viewport.
        if (cSystem.EditMapCameraMgr.m_selectedGameObject == gameObject)
        {
            flickEnable = true;
            transform.gameObject.transform.SetLocalPositionY(0.001f);
            Vector3 viewpoint = Camera.main.WorldToViewportPoint(transform.position);
            float w = width / 2;
            float h = height / 2;
            int do_x = 0;
            int do_y = 0;
            // Edge checks are tested in order, so only one applies. Left gives +1,+1, right gives
            // -1,-1, bottom under 0.1 gives -1,+1 and top gives +1,-1, each a one-tile step on
            // both grid axes.
            if (viewpoint.x < 0f - 0f / 2)
            {
                do_x = 1; do_y = 1;
            }
            else if (viewpoint.x > 1f)
            {
                do_x = -1;
                do_y = -1;
            }
            else if (viewpoint.y < 0.1f)
            {
                do_x = -1;
                do_y = 1;
            }
            else if (viewpoint.y > 1f)
            {
                do_x = 1;
                do_y = -1;
            }

            if ((do_x != 0 || do_y != 0))
            {
                // The push happens only after the camera axis move has finished. The object is
                // placed from its grid cell plus the step, then snapped and clamped, and other
                // objects lose their tint.
                if (cSystem.EditMapCameraMgr.IsAxisMoveFinished)
                {
                    setBuildColliderFlag(true);
                    // Inverse of the grid formula at the end of Update: with width 2, w is 1, so x
                    // 4 plus step 1 gives 13.5 + 1.875 + 0.1875 = 15.5625.
                    transform.SetLocalPositionX(13.5f + (x + do_x) * 0.375f + w * 0.375f / 2);
                    transform.SetLocalPositionZ(13.5f + (y + do_y) * 0.375f + h * 0.375f / 2);
                    objectSettingOverCheck(0, 0);
                    ClearAllObjectColor();
                }
            }
            else
            {
                // Inside the view, on the frame the camera axis move completes and when not
                // dragging, other colliders are switched off.
                if (!cSystem.EditMapCameraMgr.m_selectedObjectDragmoving && !IsAxisMoveFinished && cSystem.EditMapCameraMgr.IsAxisMoveFinished)
                    setBuildColliderFlag(false);

            }
            IsAxisMoveFinished = cSystem.EditMapCameraMgr.IsAxisMoveFinished;

        }
        else
        {
            // Not selected: no flashing, colors restored for WHITE and a red tint for BLUE; RED
            // keeps the last colors written.
            flickEnable = false;
            if (colorbase == colorType.WHITE)
            {
                for (int i = 0; i < materials_count; i++)
                {
                    color[i] = preColor[i];
                }
            }
            else if (colorbase == colorType.BLUE)
            {
                for (int i = 0; i < materials_count; i++)
                {
                    // Each material becomes pure red, brightened up to 1.5 times by the current
                    // flash phase.
                    Color c = preColor[i];
                    c.r = 1.0f;
                    c.g = 0.0f;
                    c.b = 0.0f;
                    color[i] = Color.Lerp(c, c * 1.5f, Mathf.PingPong(flickTime, 1f));
                }
            }
            // Resetting the phase makes the next selection start its flash from the base color.
            flickTime = 0f;
            transform.gameObject.transform.SetLocalPositionY(0f);
        }

        if (flickEnable)
        {
            // PingPong runs 0 to 1 and back. At speed 2, one bright-and-back cycle takes one
            // second, using Time.deltaTime even when m_RealTime is set.
            flickTime += Time.deltaTime * FLICK_SPEED;
            for (int i = 0; i < materials_count; i++)
            {
                if (colorbase == colorType.WHITE)
                {
                    color[i] = Color.Lerp(preColor[i], preColor[i] * 1.5f, Mathf.PingPong(flickTime, 1f));
                }
                else if (colorbase == colorType.RED)
                {
                    Color c = preColor[i];
                    c.r = 1.0f;
                    c.g = 0.0f;
                    c.b = 0.0f;
                    color[i] = Color.Lerp(c, c * 1.5f, Mathf.PingPong(flickTime, 1f));
                }
                else if (colorbase == colorType.BLUE)
                {
                    Color c = preColor[i];
                    c.r = 1.0f;
                    c.g = 0.0f;
                    c.b = 0.0f;
                    color[i] = Color.Lerp(c, c * 1.5f, Mathf.PingPong(flickTime, 1f));
                }
            }
        }

        // Colors are written to the material instances every frame, whichever branch chose them.
        int mat_i = 0;
        foreach (Material mat in materials)
        {
            mat.color = color[mat_i++];
        }

        // width / 2 is integer division done before the float conversion: width 3 gives 1, not
        // 1.5.
        float w_ = width / 2;
        float h_ = height / 2;

        // Grid cell from position: localPosition.x 14.0625 with width 2 gives (14.0625 - 13.5 -
        // 0.1875) * 1000 / 375 = 1. The cast truncates toward zero.
        x = (int)(((this.transform.localPosition.x - 13.5f - w_ / 2 * 0.375f) * 1000) / tile_size);
        y = (int)(((this.transform.localPosition.z - 13.5f - h_ / 2 * 0.375f) * 1000) / tile_size);
        angle = Mathf.RoundToInt(this.transform.localEulerAngles.y);

    }

    /// <summary>
    /// Starts the long-press timer. If some object is already selected, colliders turn on for
    /// dragging and any old overlap flag is cleared.
    /// </summary>
    public void OnMouseDown()
    {
        IsPressed =true;

        var time = (m_RealTime) ? cRealTime.Time : Time.time;
        m_DurationTime = time;
        m_TargetTime = time + m_Time;
        if (cSystem.EditMapCameraMgr.m_selectedGameObject)
        {
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = true;
            setBuildColliderFlag(true);
            collisionCheck = false;
        }
    }
    /// <summary>
    /// Ends the press. In delete mode it may mark this object for deletion; otherwise it stops the
    /// move of the selected object and switches off other colliders.
    /// </summary>
    public void OnMouseUp()
    {
        IsPressed = false;
        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
        {
            // No deletion once the first camera move has happened.
            if (cSystem.EditMapCameraMgr.m_firstCameraPositionmoved)
                return;

            // Releases in the top-right 100 by 200 pixel corner, the top-left 100 by 120 corner or
            // the bottom 127 pixels are ignored.
            if ((Screen.width - 100) < Input.mousePosition.x)
                if ((Screen.height - 200) < Input.mousePosition.y)
                    return;

            if (100 > Input.mousePosition.x)
                if ((Screen.height - 120) < Input.mousePosition.y)
                    return;

            if (127 > Input.mousePosition.y)
                return;

            // Only one deletion is queued at a time; a pending one keeps its target.
            if (!cSystem.EditMapCameraMgr.m_deleteObjectToDelete)
            {
                cSystem.EditMapCameraMgr.m_selectedGameObject = gameObject;
                cSystem.EditMapCameraMgr.m_deleteObjectToDelete = true;
            }
        }
        else if(cSystem.EditMapCameraMgr.m_selectedGameObject )
        {
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = false;
            cSystem.EditMapCameraMgr.SingleMoveStop();
            setBuildColliderFlag(false);
        }

    }

    /// <summary>
    /// Keeps the hold time from going negative.
    /// </summary>
    void OnValidate()
    {
        if (m_Time < 0f)
        {
            m_Time = 0f;
        }
    }

    /// <summary>
    /// Mouse drag moves only the selected object and never in delete mode. It leaves cursor mode so
    /// Update stops driving the object from the cursor.
    /// </summary>
    private void OnMouseDrag()
    {
        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
            return;

        if (cSystem.EditMapCameraMgr.m_selectedGameObject != gameObject)
            return;

        cSystem.EditMapCameraMgr.m_CursorMode = false;
        objectDragOverCheck();
        collisionCheck = false;

    }

    /// <summary>
    /// Cursor counterpart of OnMouseDrag, driven by Update each frame.
    /// </summary>
    void OnMoveMode()
    {
        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
            return;

        if (cSystem.EditMapCameraMgr.m_selectedGameObject != gameObject)
            return;

        //カーソル処理にする
        objectCursorOverCheck();
        collisionCheck = false;

    }

    /// <summary>
    /// Moves the object to the tile under the mouse at the object's screen depth, clamped inside
    /// the area, then refreshes x and y.
    /// </summary>
    public void objectDragOverCheck()
    {

        if (id < 0)
            return;

        int w = width;
        int h = height;

        int w_o = 0;
        int h_o = 0;
        int left_o = 0;
        int right_o = 0;
        int up_o = 0;
        int down_o = 0;

        // Mixed parity, one side even and one odd: height is treated as the width, and the clamp
        // margin on that axis widens. One side of the area also shifts by two half tiles,
        // depending on the quarter turn.
        if ((width % 2) != (height % 2))
        {
            if ((width % 2) == 0)
            {
                // Even width: o_height becomes width + 1, so width 2 with height 3 gives 3.
                h_o = 2;//2でいいかな
                h = w;//2でいいかな
                // angle here is still the value from the last update; it is read again from the
                // transform below.
                if (angle / 90 == 0)
                    left_o = -2;

                if (angle / 90 == 1)
                    down_o = -2;

                if (angle / 90 == 2)
                    right_o = 2;

                if (angle / 90 == 3)
                    up_o = 2;

            }
            else if ((width % 2) == 1)
            {
                // Odd width: the margin grows by width - 1, so width 3 with height 2 gives
                // o_height = 2 + 2 = 4.
                h_o = width - 1;//2でいいかな
                h = w;//2でいいかな
                if (angle / 90 == 0)//(上向き)
                    up_o = -2;

                if (angle / 90 == 1)
                    left_o = 2;

                if (angle / 90 == 2)
                    down_o = 2;

                if (angle / 90 == 3)
                    right_o = -2;

            }
        }

        int wa, ha;

        // Even sizes get a half-tile offset so the center lies between tiles: wa or ha is 1 for
        // even, 0 for odd.
        if (w % 2 == 0)
            wa = 1;
        else
            wa = 0;

        if (h % 2 == 0)
            ha = 1;
        else
            ha = 0;

        float half_width_size = wa;
        float half_height_size = ha;
        // Clamp margin in half tiles: a 3 by 3 object gives 2, keeping its center between 13.875
        // and 22.125.
        float o_width = (w - 1 + w_o);
        float o_height = (h - 1 + h_o);
        
        angle = Mathf.RoundToInt(this.transform.localEulerAngles.y);
        // A quarter or three-quarter turn swaps which margin applies to x and z.
        if (angle / 90 == 1 || angle / 90 == 3)
        {
            float swap = o_width;
            o_width = o_height;
            o_height = swap;
        }

        // The object's own screen depth keeps the mouse point on the object's plane when turned
        // back into world space.
        Vector3 viewpoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, viewpoint.z);
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

        // Snapping adds half a tile and truncates to a multiple of 375 thousandths. Odd width, x
        // 14.0: 14187 / 375 = 37, giving 13.875. Even width: 14375 / 375 = 38, and 14.25 - 0.1875
        // = 14.0625.
        int int3_wph = (int)((worldPos.x + 0.1875f + half_width_size * 0.1875f) * 1000);
        int int3_hph = (int)((worldPos.z + 0.1875f + half_height_size * 0.1875f) * 1000);
        worldPos.x = ((int3_wph / tile_size)* tile_size / 1000f) - half_width_size* 0.1875f;          //375でおおきさ３タイルぶん
        worldPos.z = ((int3_hph / tile_size)* tile_size / 1000f) - half_height_size * 0.1875f;          //オフセットを考えてこれでひとつのタイル

        // x is bounded by the x margin with the down and up offsets, z by the z margin with left
        // and right.
        worldPos.x = Mathf.Clamp(worldPos.x, 13.5f + (o_width * 0.1875f) + ((float)down_o * 0.1875f), 22.5f - (o_width * 0.1875f) + ((float)up_o * 0.1875f));
        worldPos.z = Mathf.Clamp(worldPos.z, 13.5f + (o_height * 0.1875f) + ((float)left_o * 0.1875f), 22.5f - (o_height * 0.1875f) + ((float)right_o * 0.1875f));
        // Height is kept, so the lift of the selected object survives the move.
        worldPos.y = transform.position.y;
        transform.position = worldPos;

        // Grid cell from the snapped position: 13.875 with an odd width gives (0.375 * 1000) / 375
        // = 1.
        x = (int)(((this.transform.localPosition.x - 13.5f - (half_width_size / 2 * 0.375f)) * 1000) / tile_size);
        y = (int)(((this.transform.localPosition.z - 13.5f - (half_height_size / 2 * 0.375f)) * 1000) / tile_size);


    }

    /// <summary>
    /// Same snapping and clamping as objectDragOverCheck, but the screen point is a cached cursor
    /// position instead of the mouse.
    /// </summary>
    public void objectCursorOverCheck()
    {
        if (id < 0)
            return;

        int w = width;
        int h = height;

        int w_o = 0;
        int h_o = 0;
        int left_o = 0;
        int right_o = 0;
        int up_o = 0;
        int down_o = 0;

        if ((width % 2) != (height % 2))
        {
            if ((width % 2) == 0)
            {
                h_o = 2;//2でいいかな
                h = w;//2でいいかな
                if (angle / 90 == 0)
                    left_o = -2;

                if (angle / 90 == 1)
                    down_o = -2;

                if (angle / 90 == 2)
                    right_o = 2;

                if (angle / 90 == 3)
                    up_o = 2;

            }
            else if ((width % 2) == 1)
            {
                h_o = width - 1;//2でいいかな
                h = w;//2でいいかな
                if (angle / 90 == 0)//(上向き)
                    up_o = -2;

                if (angle / 90 == 1)
                    left_o = 2;

                if (angle / 90 == 2)
                    down_o = 2;

                if (angle / 90 == 3)
                    right_o = -2;

            }
        }

        int wa, ha;

        if (w % 2 == 0)
            wa = 1;
        else
            wa = 0;

        if (h % 2 == 0)
            ha = 1;
        else
            ha = 0;

        float half_width_size = wa;
        float half_height_size = ha;
        float o_width = (w - 1 + w_o);
        float o_height = (h - 1 + h_o);

        angle = Mathf.RoundToInt(this.transform.localEulerAngles.y);
        if (angle / 90 == 1 || angle / 90 == 3)
        {
            float swap = o_width;
            o_width = o_height;
            o_height = swap;
        }

        Vector3 viewpoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector2 cache_pos = new Vector2();

        //LR用
        if (cSystem.EditMapCameraMgr.LRmode)
        {
            // In LR mode the position last stored on this object is reused, so the object stays
            // where it was.
            cache_pos = this.cache_pos;
        }
        else
        {
            // Otherwise the cursor manager's cached position for the current player is used.
            cache_pos = cCursorManager.Instance.GetCachedCursorPos(cCursorManager.Instance.GetPlayerID());
        }

        // Stored so a later LR mode frame has a position to reuse.
        this.cache_pos = cache_pos;


        Vector3 cache2pos = new Vector3(cache_pos.x, cache_pos.y, viewpoint.z);
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(cache2pos);

        int int3_wph = (int)((worldPos.x + 0.1875f + half_width_size * 0.1875f) * 1000);
        int int3_hph = (int)((worldPos.z + 0.1875f + half_height_size * 0.1875f) * 1000);
        worldPos.x = ((int3_wph / tile_size) * tile_size / 1000f) - half_width_size * 0.1875f;          //375でおおきさ３タイルぶん
        worldPos.z = ((int3_hph / tile_size) * tile_size / 1000f) - half_height_size * 0.1875f;          //オフセットを考えてこれでひとつのタイル

        worldPos.x = Mathf.Clamp(worldPos.x, 13.5f + (o_width * 0.1875f) + ((float)down_o * 0.1875f), 22.5f - (o_width * 0.1875f) + ((float)up_o * 0.1875f));
        worldPos.z = Mathf.Clamp(worldPos.z, 13.5f + (o_height * 0.1875f) + ((float)left_o * 0.1875f), 22.5f - (o_height * 0.1875f) + ((float)right_o * 0.1875f));
        worldPos.y = transform.position.y;
        transform.position = worldPos;

        x = (int)(((this.transform.localPosition.x - 13.5f - (half_width_size / 2 * 0.375f)) * 1000) / tile_size);
        y = (int)(((this.transform.localPosition.z - 13.5f - (half_height_size / 2 * 0.375f)) * 1000) / tile_size);
    }

    /// <summary>
    /// Re-snaps the current position and moves it by _x and _y whole tiles, then clamps and
    /// refreshes x and y. Update calls it with 0, 0 to snap after an edge push.
    /// </summary>
    public void objectSettingOverCheck(int _x , int _y)
    {

        if (id < 0)
            return;

        int w = width;
        int h = height;

        int w_o = 0;
        int h_o = 0;
        int left_o = 0;
        int right_o = 0;
        int up_o = 0;
        int down_o = 0;

        if ((width % 2) != (height % 2))
        {
            if ((width % 2) == 0)
            {
                h_o = 2;//2でいいかな
                h = w;//2でいいかな
                if (angle / 90 == 0)
                    left_o = -2;

                if (angle / 90 == 1)
                    down_o = -2;

                if (angle / 90 == 2)
                    right_o = 2;

                if (angle / 90 == 3)
                    up_o = 2;

            }
            else if ((width % 2) == 1)
            {
                h_o = width - 1;//2でいいかな
                h = w;//2でいいかな
                if (angle / 90 == 0)//(上向き)
                    up_o = -2;

                if (angle / 90 == 1)
                    left_o = 2;

                if (angle / 90 == 2)
                    down_o = 2;

                if (angle / 90 == 3)
                    right_o = -2;

            }
        }

        int wa, ha;

        if (w % 2 == 0)
            wa = 1;
        else
            wa = 0;

        if (h % 2 == 0)
            ha = 1;
        else
            ha = 0;

        float half_width_size = wa;
        float half_height_size = ha;
        float o_width = (w - 1 + w_o);
        float o_height = (h - 1 + h_o);

        angle = Mathf.RoundToInt(this.transform.localEulerAngles.y);
        if (angle / 90 == 1 || angle / 90 == 3)
        {
            float swap = o_width;
            o_width = o_height;
            o_height = swap;
        }

        Vector3 worldPos = new Vector3();

        int int3_wph = (int)((transform.position.x + 0.1875f + half_width_size * 0.1875f) * 1000);
        int int3_hph = (int)((transform.position.z + 0.1875f + half_height_size * 0.1875f) * 1000);
        // The offset is added after snapping: _x of 2 adds 0.75 units.
        worldPos.x = ((int3_wph / tile_size) * tile_size / 1000f) - half_width_size * 0.1875f + (float)_x * 0.375f;          //375でおおきさ３タイルぶん
        worldPos.z = ((int3_hph / tile_size) * tile_size / 1000f) - half_height_size * 0.1875f + (float)_y * 0.375f;          //オフセットを考えてこれでひとつのタイル

        worldPos.x = Mathf.Clamp(worldPos.x, 13.5f + (o_width * 0.1875f) + ((float)down_o * 0.1875f), 22.5f - (o_width * 0.1875f) + ((float)up_o * 0.1875f));
        worldPos.z = Mathf.Clamp(worldPos.z, 13.5f + (o_height * 0.1875f) + ((float)left_o * 0.1875f), 22.5f - (o_height * 0.1875f) + ((float)right_o * 0.1875f));
        worldPos.y = transform.position.y;
        transform.position = worldPos;

        x = (int)(((this.transform.localPosition.x - 13.5f - (half_width_size / 2 * 0.375f)) * 1000) / tile_size);
        y = (int)(((this.transform.localPosition.z - 13.5f - (half_height_size / 2 * 0.375f)) * 1000) / tile_size);
    }

    /// <summary>
    /// Erased objects, whose x and y are -99, are skipped. The selected object turns red; any other
    /// object it touches turns blue and, outside RAYOUT create mode, is erased unless it is rail or
    /// road.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (x >= 0 && y>= 0)
        {
            if (cSystem.EditMapCameraMgr.m_selectedGameObject == gameObject)
            {
                colorbase = colorType.RED;
            }
            else
            {
                colorbase = colorType.BLUE;
                //線路は消えなくてよし
                if (cSystem.EditMapCameraMgr.m_CreateMode != cSceneEditMap.createMode.RAYOUT)
                    if (type != partsType.TYPE_RAIL && type != partsType.TYPE_ROAD)
                        EraseObject(gameObject);
            }
        }
    }

    /// <summary>
    /// Leaving any trigger clears the tint, even if another overlap remains.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        colorbase = colorType.WHITE;
    }

    /// <summary>
    /// In cursor mode, the selected object marks itself and the object it touches red and flags
    /// both as overlapping. The other object must carry this component.
    /// </summary>
    void OnCollisionStay(Collision other)
    {

        if (cSystem.EditMapCameraMgr.m_CursorMode)
        {
            if (cSystem.EditMapCameraMgr.m_selectedGameObject == gameObject)
            {
                colorbase = colorType.RED;
                collisionCheck = true;
                cMouseDrag obj = other.transform.GetComponent<cMouseDrag>();
                obj.colorbase = colorType.RED;
                obj.collisionCheck = true;
            }
        }
    }

    /// <summary>
    /// During the check window, an overlap sets the tint and collisionCheck and closes the window
    /// at once, so Update applies it on its next run.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (x >= 0 && y >= 0)
        {
            if (collisionCheck_RotationCheck >= 1 && collisionCheck_RotationCheck < 3)
            {
                if (cSystem.EditMapCameraMgr.m_selectedGameObject == gameObject)
                {
                    colorbase = colorType.RED;
                }
                else
                {
                    colorbase = colorType.BLUE;
                }
                collisionCheck = true;
                collisionCheck_RotationCheck = 3;
            }
        }
    }

    /// <summary>
    /// Turns the BoxCollider of each object tagged ObjectBuilding on or off. When turning off, the
    /// selected object is skipped and keeps its collider state.
    /// </summary>
    public void setBuildColliderFlag(bool flag)
    {
        GameObject[] obj = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (GameObject o in obj)
        {
            if (!flag)
            {
                    if (o == cSystem.EditMapCameraMgr.m_selectedGameObject)
                        continue;
            }
            Collider cr = o.gameObject.GetComponent<BoxCollider>();
            cr.enabled = flag;

        }
    }

    /// <summary>
    /// Resets the tint of every tagged building except the selected one.
    /// </summary>
    void ClearAllObjectColor()
    {
        GameObject[] obj = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (GameObject o in obj)
        {
            if (o != cSystem.EditMapCameraMgr.m_selectedGameObject)
            {
                cMouseDrag mouse = o.GetComponent<cMouseDrag>();
                mouse.colorbase = colorType.WHITE;
            }
        }
    }

    /// <summary>
    /// Hides the object at (-99, -99, 0) and retags it Respawn so tag searches skip it. id -1 stops
    /// the position checks, and the negative position keeps x and y negative when Update recomputes
    /// them, which the trigger handlers test.
    /// </summary>
    void EraseObject(GameObject obj)
    {
        obj.transform.position = new Vector3(-99f, -99f, 0f);
        obj.tag = "Respawn";
        id = -1;

        x = -99;
        y = -99;
    }
}
