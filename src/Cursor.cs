/*
 * Drives one player's on-screen cursor from controller input and makes it act like a mouse on
 * Unity UI. Each frame Update reads this player's state and input from the cCursorManager
 * singleton, then moves and clamps the cursor. It raycasts through the EventSystem at the cursor
 * position and sends pointer enter, exit, down, up and click events itself. m_PrevButton holds the
 * object being hovered and m_SelectedButton the object pressed and not yet released. The cursor
 * position is stored in the manager every moving frame and on destroy, and read back on Start and
 * when the cursor reappears after being hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Library.DesignPattern;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Cursor : MonoBehaviour {
    
    /// <summary>
    /// Object that has received pointerEnter and no pointerExit since; null when nothing is
    /// hovered.
    /// </summary>
    private GameObject m_PrevButton = null;
    /// <summary>
    /// Object that received pointerDown and still waits for pointerUp; an InputField is never
    /// stored here.
    /// </summary>
    private GameObject m_SelectedButton = null;
    /// <summary>
    /// Starts true so the first visible frame takes the cached position; Update sets it again every
    /// frame the cursor is hidden.
    /// </summary>
    private bool m_PositionDirty = true;
    private Vector3 m_OverPos=Vector3.zero;//マウスオーバー時の座標


    public float m_CameraSpeed = 750f;

    /// <summary>
    /// Screen units per second for a full stick; doubled while L or R is held.
    /// </summary>
    [SerializeField] private float m_Speed = 100f;//カーソルの移動速度
    [SerializeField] private cCursorManager.ePlayerID m_PlayerID = cCursorManager.ePlayerID.Player1;//カーソルの操作プレイヤー
    [SerializeField] private Sprite m_IdleSprite = null;//通常時カーソル
    [SerializeField] private Sprite m_PressedSprite = null;//押されたときのカーソル
    [SerializeField] private Sprite m_SinglePlayerIdleSprite = null;//シングル通常時カーソル
    [SerializeField] private Sprite m_SinglePlayerPressedSprite = null;//シングル押されたときのカーソル

    /// <summary>
    /// Update never changes it; it is read and written only through GetOverFlag and SetOverFlag.
    /// </summary>
    private bool m_OverFlag = false;//マウスオーバーフラグ(主にゲージ用)

    /// <summary>
    /// マウスオーバーしている座標のゲッター
    /// </summary>
    public Vector3 GetOverPos
    {
        get
        {
            return m_OverPos;
        }
    }

    /// <summary>
    /// マウスオーバーフラグのゲッター
    /// </summary>
    public bool GetOverFlag
    {
        get
        {
            return m_OverFlag;
        }
    }

    /// <summary>
    /// マウスオーバーフラグのセッター
    /// </summary>
    /// <param name="flag"></param>
    public void SetOverFlag(bool flag)
    {
        m_OverFlag = flag;
    }



    void Start() {
        // Reads the position that Update and OnDestroy store for this player, so a new instance
        // continues where the last one stopped.
        transform.position = cSingleton<cCursorManager>.Instance.GetCachedCursorPos(m_PlayerID);//保存されているカーソル座標を取得
    }//Start

    void Update() {

        // A hidden cursor first cancels any press with pointerUp (no click) and any hover with
        // pointerExit, so no UI element stays pressed or highlighted while it is gone.
        if(cSingleton<cCursorManager>.Instance.GetCursorState(m_PlayerID) == cCursorManager.eCursorState.Hidden) {
            GetComponent<Image>().enabled = false;
            // Forces the next visible frame to re-read the cached position instead of keeping this
            // transform's position.
            m_PositionDirty = true;
            if(m_SelectedButton) {//OKボタンが押されているものにキャンセル
                ExecuteEvents.Execute<IPointerUpHandler>(m_SelectedButton, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
                m_SelectedButton = null;
            }
            if(m_PrevButton) {//カーソルがオーバーしているオブジェクトにエグジットを送りキャンセル
                ExecuteEvents.Execute<IPointerExitHandler>(m_PrevButton, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
                ClearEventSystemSelection();
                m_PrevButton = null;
            }
            return;
        }

        if(m_PositionDirty) {
            transform.position = cSingleton<cCursorManager>.Instance.GetCachedCursorPos(m_PlayerID);
            m_PositionDirty = false;
        }

        GetComponent<Image>().enabled = true;

        bool isPressing = cSingleton<cCursorManager>.Instance.GetInputButtonOK(m_PlayerID);//押しているフラグ
   
        // The single-player sprites apply only to Player1, and only while the manager reports
        // single-player mode.
        bool singlePlayer = ((m_PlayerID == cCursorManager.ePlayerID.Player1) && (cSingleton<cCursorManager>.Instance.SinglePlayerMode));//シングルモードかどうか
       
        if (singlePlayer) //シングルモードの場合
        {
            //押せればシングル用の押しているカーソル、押せなければシングル用の通常時汁バー
            GetComponent<Image>().sprite = isPressing ? m_SinglePlayerPressedSprite : m_SinglePlayerIdleSprite;
        }
        else//通常時
        {
            //押せば通常時の押しているカーソル、押せなければ通常時汁バー
            GetComponent<Image>().sprite = isPressing ? m_PressedSprite : m_IdleSprite;
        }
        

        float moveSpeed = m_Speed;
        //押されているボタンによってカーソルの移動速度を変更する
        bool buttonL = cSingleton<cCursorManager>.Instance.GetInputButtonL(m_PlayerID);
        bool buttonR = cSingleton<cCursorManager>.Instance.GetInputButtonR(m_PlayerID);
        // Example: m_Speed 100 with L held gives 200; a stick value of (1,0,0) at deltaTime 0.016
        // moves the cursor 3.2 units.
        if(buttonL || buttonR) {
            moveSpeed *= 2f;
        }

        Vector3 move = cSingleton<cCursorManager>.Instance.GetInputStickL(m_PlayerID);//スティックの情報を取得
        Vector3 nextPos = transform.position + move * moveSpeed * Time.deltaTime;//次に行く座標を計算
        
        //座標の制限
        nextPos.x = Mathf.Clamp(nextPos.x, 5f, Screen.width - 5);
        // With the x clamp above this keeps a 5-unit margin, e.g. x in 5..1915 on a 1920-wide
        // screen.
        nextPos.y = Mathf.Clamp(nextPos.y, 5f, Screen.height - 5);
        //上の制限を加えた座標のセット
        transform.position = nextPos;
        // Stored every moving frame so Start and the re-show path read the latest position.
        cSingleton<cCursorManager>.Instance.CacheCursorPos(m_PlayerID, transform.position);
        //透明度のアニメーション関係を制御
        Color imageColor = GetComponent<Image>().color;
        // A disabled cursor still moves but is drawn half transparent, sent to the back, and
        // returns before the raycast, so it cannot hover or press; m_PrevButton and
        // m_SelectedButton keep their values.
        if(cSingleton<cCursorManager>.Instance.GetCursorState(m_PlayerID) == cCursorManager.eCursorState.Disabled) {//プレイヤーが半透明の時
            imageColor.a = 0.5f;
            GetComponent<Image>().color = imageColor;
            transform.SetSiblingIndex(0);
            //更新をやめる
            return;
        }
        else {//プレイヤーが不透明の時
            imageColor.a = 1f;
            GetComponent<Image>().color = imageColor;
            // A higher player-ID value gets a lower sibling index and so is drawn further back; an
            // ID whose integer value is 0 gets index 4 and one whose value is 1 gets index 3.
            transform.SetSiblingIndex(4 - (int) m_PlayerID);
        }
        
        //EventsSystemのチェックが無ければ抜ける
        if(!EventSystem.current) {
            return;
        }

        //ポインターイベントデータ
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
       
        //現在のマウスカーソルにあるUIボタンを判定する
        List<RaycastResult> raycastResults = new List<RaycastResult>();

        //スクリーン座標設定
        pointerEventData.position = transform.position;
        //マウスの下にあるオブジェクトを取得
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);
        // Drops every hit except those that are not the cursor itself and resolve to a UI
        // component. A cCursorExclusiveButton must pass Check for this player, and a
        // cControllerExclusiveButton must pass Check for this player's controller. Any failed test
        // falls through to return true and removes the hit.
        raycastResults.RemoveAll(res => {
            if(res.gameObject != this.gameObject && GetUIComponentInParent(res.gameObject) != null) {//自分では無いかつ実装されているUIがあれば
                if(res.gameObject.GetComponentInParent<cCursorExclusiveButton>() == null || res.gameObject.GetComponentInParent<cCursorExclusiveButton>().Check(m_PlayerID)) {//プレイヤーに対したボタンの時
                    return (res.gameObject.GetComponentInParent<cControllerExclusiveButton>() != null) && (!res.gameObject.GetComponentInParent<cControllerExclusiveButton>().Check(cSingleton<cCursorManager>.Instance.GetController(m_PlayerID)));

                }
            }

            return true;
        });

        // Sorts in descending order by sortingOrder, then by depth, so index 0 is the topmost hit.
        raycastResults.Sort((RaycastResult a, RaycastResult b) => {
            return b.sortingOrder == a.sortingOrder ? b.depth - a.depth : b.sortingOrder - a.sortingOrder;
        });
      
        //besまたはゲージオブジェクトを取得
        if(raycastResults.Count > 0) {
            // The filter above kept only hits where GetUIComponentInParent is not null, so the
            // dereference here has a value. This first lookup, without the toggle check, is only
            // used to decide whether the hover target changed.
            GameObject rayResult  = GetUIComponentInParent(raycastResults[0].gameObject).gameObject;
            //このフレームで前回のオーバーしたボタンが無くなったかつ今回のオーバーオブジェクトと、ドラッグしている対象が違ったら前回のオブジェクトをクリックしていない状態にする
            if(m_PrevButton && m_PrevButton != rayResult //spriteで考えればレイが当たったら弾く
                && !m_SelectedButton) {
                ExecuteEvents.Execute<IPointerExitHandler>(m_PrevButton, pointerEventData, ExecuteEvents.pointerExitHandler);
                ClearEventSystemSelection();
                m_PrevButton = null;
            }

            // With ToggleCheck, an interactable Toggle on the hit object itself wins over an
            // enclosing Slider, Button or InputField.
            rayResult = GetUIComponentInParent(raycastResults[0].gameObject, true).gameObject;

            if(cSingleton<cCursorManager>.Instance.GetInputButtonOKDown(m_PlayerID)) {//押した時の入力フレーム
                ExecuteEvents.Execute<IPointerDownHandler>(rayResult, pointerEventData, ExecuteEvents.pointerDownHandler);
                // An InputField gets pointerDown but is not remembered, so releasing over it never
                // sends a click from here.
                if(!rayResult.GetComponent<InputField>()) {
                    m_SelectedButton = rayResult;
                }
            }
            else if(cSingleton<cCursorManager>.Instance.GetInputButtonOKUp(m_PlayerID)) {//離した入力フレーム
                // A click is sent only when release happens over the object that was pressed, as
                // with a mouse. The controller and player IDs are written first so the click
                // handler can read them.
                if(m_SelectedButton == rayResult) {
                    if(rayResult.GetComponent<cControllerPressButton>()) {//コントローラー関係の情報を敷いているいるなら代入
                        rayResult.GetComponentInParent<cControllerPressButton>().SetControllerID(cSingleton<cCursorManager>.Instance.GetController(m_PlayerID));
                        rayResult.GetComponentInParent<cControllerPressButton>().SetPlayerID(m_PlayerID);
                    }

                    ExecuteEvents.Execute<IPointerUpHandler>(rayResult, pointerEventData, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.Execute<IPointerClickHandler>(rayResult, pointerEventData, ExecuteEvents.pointerClickHandler);
                    ClearEventSystemSelection();
                    m_SelectedButton = null;
                    
                }
                else if(m_SelectedButton) {
                    ExecuteEvents.Execute<IPointerUpHandler>(m_SelectedButton, pointerEventData, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.Execute<IPointerExitHandler>(m_SelectedButton, pointerEventData, ExecuteEvents.pointerExitHandler);
                    ClearEventSystemSelection();
                    m_SelectedButton = null;
                    m_PrevButton = null;
                }
            }


            //マウスオーバー時の動作
            if(!m_PrevButton) {
                ExecuteEvents.Execute<IPointerEnterHandler>(rayResult, pointerEventData, ExecuteEvents.pointerEnterHandler);

                m_PrevButton = rayResult;
            }
     
        }
        else {
            
            // Releasing over empty space sends only pointerUp to the pressed object. The check
            // below can then send exit to the hover target in the same frame.
            if(cSingleton<cCursorManager>.Instance.GetInputButtonOKUp(m_PlayerID) && m_SelectedButton) {
                ExecuteEvents.Execute<IPointerUpHandler>(m_SelectedButton, pointerEventData, ExecuteEvents.pointerUpHandler);
                m_SelectedButton = null;
            }
            //このフレームで前回のオーバーしたボタンが無くなったかつ、ドラッグしている対象が無い
            if(m_PrevButton && !m_SelectedButton) {
                ExecuteEvents.Execute<IPointerExitHandler>(m_PrevButton, pointerEventData, ExecuteEvents.pointerExitHandler);
                ClearEventSystemSelection();
                m_PrevButton = null;
            }
        }
    }//Update

    /// <summary>
    /// boolによるボタン取得可不可変更対応
    /// </summary>
    /// <param name="gameobject"></param>
    /// <returns></returns>
    UIBehaviour GetUIComponentInParent(GameObject gameobject,bool ToggleCheck = false) 
    {
        // Resolves a hit to a UI component. It checks an interactable Slider, Button, InputField
        // and Toggle among the object and its parents, in that order, then an Image and a RawImage
        // with raycastTarget on the object alone. A non-interactable control is skipped, so its
        // own Image can still become the target. Returns null when nothing matches.
        if (ToggleCheck)
        {
            if (gameobject.GetComponent<Toggle>() && gameobject.GetComponent<Toggle>().interactable) { return gameobject.GetComponentInParent<Toggle>(); }
        }

        if(gameobject.GetComponentInParent<Slider>() && gameobject.GetComponentInParent<Slider>().interactable) { return gameobject.GetComponentInParent<Slider>(); }
        if(gameobject.GetComponentInParent<Button>() && gameobject.GetComponentInParent<Button>().interactable) { return gameobject.GetComponentInParent<Button>(); }
        if(gameobject.GetComponentInParent<InputField>() && gameobject.GetComponentInParent<InputField>().interactable) { return gameobject.GetComponentInParent<InputField>(); }
        if(gameobject.GetComponentInParent<Toggle>() && gameobject.GetComponentInParent<Toggle>().interactable) { return gameobject.GetComponentInParent<Toggle>(); }
        if(gameobject.GetComponent<Image>() && gameobject.GetComponent<Image>().raycastTarget) { return gameobject.GetComponent<Image>(); }
        if(gameobject.GetComponent<RawImage>() && gameobject.GetComponent<RawImage>().raycastTarget) { return gameobject.GetComponent<RawImage>(); }
        return null;
    }

    void ClearEventSystemSelection() {
        if(EventSystem.current) {
            // Clears the selection that a down or click may have set, so controller navigation
            // does not keep highlighting it.
            EventSystem.current.SetSelectedGameObject(null);//選択を解除
        }
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy() {
        // Stores the last position so the next instance for this player starts there.
        cSingleton<cCursorManager>.Instance.CacheCursorPos(m_PlayerID, transform.position);
    }

    /// <summary>デバッグ用</summary>
    public void SetPosition(Vector3 pos) {
        // If the cursor is hidden, the next visible frame overwrites this with the cached position
        // because m_PositionDirty is set.
        transform.position = pos;
    }
}//Cursor
