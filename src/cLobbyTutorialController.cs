/*
 * Runs a lobby tutorial overlay by linking a main PlayMaker FSM on this object to child FSMs for a
 * speech popup, a roaming mascot, a pointer item and a set of input guards. Awake finds
 * GameObjects, text fields, anchor transforms and each character's expression FSMs through FSM
 * variable names, caches them, and writes the child objects back into the main FSM. The FSMs then
 * call the public methods to show serif lines from the database, move a guard hole over a target
 * so only it takes taps, show pointer arrows and choose where the mascot goes. The running
 * tutorial is a single flag value: the OnBegin methods set it, and OnFinishedTutorial or
 * ForceTutorialFinish clear it, with progress saved locally and sent to the server on finish. Open
 * and button requests that arrive while the popup is in another state are queued on UnityEvents
 * and run when the popup FSM reports Opened or Closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using Library.Common;

[AddComponentMenu("Unsetting/cLobbyTutorialController")]
public sealed class cLobbyTutorialController : cMonoBehaviourEx
{
    /// <summary>
    /// Each value's label is a PlayMaker variable or event name on one of the FSMs. Lookups always
    /// go through the label and never the ordinal, so labels repeated across groups, such as Item
    /// or Navi, name variables on different FSMs, and the declaration order has no meaning.
    /// </summary>
    private enum eDefine
    {
        [LabeledEnum("Popup")]
        This_Popup,
        [LabeledEnum("Mascot")]
        This_Mascot,
        [LabeledEnum("Item")]
        This_Item,
        [LabeledEnum("Guard")]
        This_Guard,
        [LabeledEnum("MoveTime")]
        Mascot_MoveTime,
        [LabeledEnum("MoveTarget")]
        Mascot_MoveTarget,
        [LabeledEnum("Item")]
        Mascot_Item,
        [LabeledEnum("Navi")]
        Mascot_Navi,
        [LabeledEnum("Navi2")]
        Mascot_Navi2,
        [LabeledEnum("Body")]
        Mascot_Body,
        [LabeledEnum("Parent")]
        Mascot_Parent,
        [LabeledEnum("ImageText")]
        Mascot_ImageText,
        [LabeledEnum("ActionTime")]
        Popup_ActionTime,
        [LabeledEnum("IsWithButton")]
        Popup_IsWithButton,
        [LabeledEnum("Navi")]
        Popup_Navi,
        [LabeledEnum("Navi2")]
        Popup_Navi2,
        [LabeledEnum("Body")]
        Popup_Body,
        [LabeledEnum("Body2")]
        Popup_Body2,
        [LabeledEnum("MoveValue")]
        Popup_MoveValue,
        [LabeledEnum("MoveValue2")]
        Popup_MoveValue2,
        [LabeledEnum("Area1LeftTop")]
        Popup_Area1LeftTop,
        [LabeledEnum("Area1Top")]
        Popup_Area1Top,
        [LabeledEnum("Area1RightTop")]
        Popup_Area1RightTop,
        [LabeledEnum("Area1Left")]
        Popup_Area1Left,
        [LabeledEnum("Area1Right")]
        Popup_Area1Right,
        [LabeledEnum("Area1LeftBottom")]
        Popup_Area1LeftBottom,
        [LabeledEnum("Area1Bottom")]
        Popup_Area1Bottom,
        [LabeledEnum("Area1RightBottom")]
        Popup_Area1RightBottom,
        [LabeledEnum("Area2LeftTop")]
        Popup_Area2LeftTop,
        [LabeledEnum("Area2Top")]
        Popup_Area2Top,
        [LabeledEnum("Area2RightTop")]
        Popup_Area2RightTop,
        [LabeledEnum("Area2Left")]
        Popup_Area2Left,
        [LabeledEnum("Area2Right")]
        Popup_Area2Right,
        [LabeledEnum("Area2LeftBottom")]
        Popup_Area2LeftBottom,
        [LabeledEnum("Area2Bottom")]
        Popup_Area2Bottom,
        /// <summary>
        /// This entry sits among the area anchors, but Awake reads it only by label, so its
        /// position does not change the anchor tables built there.
        /// </summary>
        [LabeledEnum("Controller")]
        Popup_Controller,
        [LabeledEnum("Area2RightBottom")]
        Popup_Area2RightBottom,
        [LabeledEnum("FacialType")]
        Navi_FacialType,
        /// <summary>
        /// These labels are sent as events to a character's Blink FSM: SetNavigatorFace sends
        /// NORMAL for the normal face and BLINK for every other face.
        /// </summary>
        [LabeledEnum("NORMAL")]
        Navi_BlinkOff,
        [LabeledEnum("BLINK")]
        Navi_BlinkOn,
        [LabeledEnum("Full")]
        Guard_Full,
        [LabeledEnum("Top")]
        Guard_Top,
        [LabeledEnum("Bottom")]
        Guard_Bottom,
        [LabeledEnum("Left")]
        Guard_Left,
        [LabeledEnum("Right")]
        Guard_Right,
        [LabeledEnum("Anchor_LeftTop")]
        Item_AnchorLeftTop,
        [LabeledEnum("Anchor_Top")]
        Item_AnchorTop,
        [LabeledEnum("Anchor_RightTop")]
        Item_AnchorRightTop,
        [LabeledEnum("Anchor_Left")]
        Item_AnchorLeft,
        [LabeledEnum("Anchor_Right")]
        Item_AnchorRight,
        [LabeledEnum("Anchor_LeftBottom")]
        Item_AnchorLeftBottom,
        [LabeledEnum("Anchor_Bottom")]
        Item_AnchorBottom,
        [LabeledEnum("Anchor_RightBottom")]
        Item_AnchorRightBottom,
    }

    /// <summary>
    /// キャラクター
    /// </summary>
    private enum eNavigatorType
    {
        /// <summary>
        /// The ordinals index m_PopupBodyText, m_TargetNaviAnchor and m_PopupAnchors, and they are
        /// the first index of m_NavigatorBehaviourFSM. The labels must equal the names of the
        /// GameObjects that parent each character's FSMs, and the names of the popup FSM variables
        /// that hold each character's root object.
        /// </summary>
        [LabeledEnum("Haruka")]
        Haruka,
        [LabeledEnum("Nozomi")]
        Nozomi,
    }
    /// <summary>
    /// キャラクターの動作
    /// </summary>
    private enum eNavigatorBehaviourType
    {
        /// <summary>
        /// The labels must match the FsmName of each character's behaviour FSM, and the ordinal is
        /// the second index of m_NavigatorBehaviourFSM.
        /// </summary>
        [LabeledEnum("Facial")]
        Facial,
        [LabeledEnum("Blink")]
        Blink,
    }
    /// <summary>
    /// キャラクターの表情
    /// </summary>
    private enum eNavigatorFacialType
    {
        /// <summary>
        /// SetNavigatorFace writes the ordinal, 0 for Normal up to 5 for Panic, into the Facial
        /// FSM's FacialType integer, so this order decides which face each number shows.
        /// </summary>
        [LabeledEnum("SWITCH_1")]
        Normal,
        [LabeledEnum("SWITCH_2")]
        Smile,
        [LabeledEnum("SWITCH_3")]
        Trouble,
        [LabeledEnum("SWITCH_4")]
        Angry,
        [LabeledEnum("SWITCH_5")]
        Sign,
        [LabeledEnum("SWITCH_6")]
        Panic,
    }
    /// <summary>
    /// キャラクター表情の文言
    /// </summary>
    private enum eNavigatorFacialMessageType
    {
        /// <summary>
        /// The labels are matched against the face line of a serif. SyncPopupBodyMessageStr pairs
        /// each value with the eNavigatorFacialType value of the same name.
        /// </summary>
        [LabeledEnum("通常")]
        Normal,
        [LabeledEnum("笑顔")]
        Smile,
        [LabeledEnum("困惑")]
        Trouble,
        [LabeledEnum("憤怒")]
        Angry,
        [LabeledEnum("落胆")]
        Sign,
        [LabeledEnum("混乱")]
        Panic,
    }
    /// <summary>
    /// キャラクターのセリフ
    /// </summary>
    private enum eNavigatorMessageType
    {
        /// <summary>
        /// The labels are matched against the name line of a serif, and the matching value becomes
        /// m_EnableNavigatorType. OpenPopup also sends the label as the popup's open event. The
        /// ordinals must stay in the same order as eNavigatorType, because the field is cast to
        /// that enum and used as an array index.
        /// </summary>
        [LabeledEnum("はるか")]
        Haruka,
        [LabeledEnum("のぞみ")]
        Nozomi,
    }
    /// <summary>
    /// アンカー
    /// </summary>
    private enum eAnchorsType
    {
        /// <summary>
        /// The order here is shared by the popup anchor table columns and the suggest anchor list
        /// built in Awake. SetMascotTargetAnchor accepts exactly these eight ordinals, 0 to 7.
        /// </summary>
        LeftTop,
        Top,
        RightTop,
        Left,
        Right,
        LeftBottom,
        Bottom,
        RightBottom,
    }
    /// <summary>
    /// ポップアップ
    /// </summary>
    private enum ePopupType
    {
        /// <summary>
        /// The ordinals index m_OnPopupEvent: slot 0 holds actions waiting for the popup to open,
        /// and slot 1 holds actions waiting for it to close.
        /// </summary>
        Opened,
        Closed,
    }
    /// <summary>
    /// 示唆
    /// </summary>
    private enum eSuggestArrowType
    {
        /// <summary>
        /// Each label is sent as an event to the suggest FSM to show the arrow on that side.
        /// </summary>
        [LabeledEnum("SWITCH_1")]
        Top,
        [LabeledEnum("SWITCH_2")]
        Bottom,
        [LabeledEnum("SWITCH_3")]
        Left,
        [LabeledEnum("SWITCH_4")]
        Right,
    }
    /// <summary>
    /// マスコット
    /// </summary>
    private enum eMascotType
    {
        /// <summary>
        /// SetMascotImage writes the ordinal into the Type integer of the mascot's MascotImage FSM.
        /// </summary>
        Ballast,
        Line,
        Sleeper,
        Whistle,
    }
    /// <summary>
    /// マスコットのセリフ
    /// </summary>
    private enum eMascotSerifType
    {
        /// <summary>
        /// SetMascotBodyMessage writes the ordinal, with None as 0, into the BodyType integer of
        /// the mascot's Serif FSM.
        /// </summary>
        None,
        Profile,
        Tap,
        Swipe,
    }
    /// <summary>
    /// ガード
    /// </summary>
    private enum eGuardType
    {
        /// <summary>
        /// The ordinals index m_GuardGraphic. Full is the whole-screen blocker, and the other four
        /// are edge strips that SetGuardByDirect sizes around a hole.
        /// </summary>
        Top,
        Bottom,
        Left,
        Right,
        Full,
    }
    /// <summary>
    /// メッセージのタイプ
    /// </summary>
    private enum eMessageType
    {
        /// <summary>
        /// These are the parse states of SyncMessage, in order. A line is first tried as the
        /// speaker name, then as the face, and after that every line is body text. Incrementing the
        /// value moves to the next state.
        /// </summary>
        Name,
        Face,
        Body,
    }
    /// <summary>
    /// メッセージ処理の設定
    /// </summary>
    private struct tagSyncMessageConfig
    {
        /// <summary>
        /// Each callback returns true when it used up the line. Returning false makes SyncMessage
        /// try the same line again in the next state.
        /// </summary>
        public Func<string, bool> NameEvent;
        public Func<string, bool> FaceEvent;
    }

    [HeaderAttribute("ガード")]

    /// <summary>
    /// ガードオブジェクト
    /// </summary>
    [SerializeField, TooltipAttribute("ガードオブジェクト")]
    private PlayMakerFSM m_GuardFSM = default;

    /// <summary>
    /// The RectTransform below is the pointer item. It carries the suggest FSM, is resized to the
    /// guard hole, and is centre-anchored in Awake, so its anchoredPosition is measured from the
    /// canvas centre.
    /// </summary>
    [HeaderAttribute("示唆")]

    [SerializeField]
    private RectTransform m_VisibleItem = default;

    [HeaderAttribute("ポップアップ")]

    /// <summary>
    /// 挙動FSM
    /// </summary>
    [SerializeField, TooltipAttribute("挙動FSM")]
    private PlayMakerFSM m_PopupFSM = default;

    /// <summary>
    /// 挙動時間
    /// </summary>
    [SerializeField, TooltipAttribute("挙動時間")]
    [RangeAttribute(0.0f, 10.0f)]
    private float m_PopupActionTime = 0.1f;

    [HeaderAttribute("マスコット")]

    /// <summary>
    /// 挙動FSM
    /// </summary>
    [SerializeField, TooltipAttribute("挙動FSM")]
    private PlayMakerFSM m_MascotFSM = default;
    /// <summary>
    /// 対象到達移動時間
    /// </summary>
    [SerializeField, TooltipAttribute("対象到達移動時間")]
    [RangeAttribute(0.0f, 10.0f)]
    private float m_MascotMoveTime = 1.0f;
    /// <summary>
    /// 対象到達地点のオフセット距離
    /// </summary>
    [SerializeField, TooltipAttribute("対象到達地点のオフセット距離")]
    private float m_MascotMoveOffsetRange;

    /// <summary>
    /// OnValidate fills this from the mascot FSM's Body variable.
    /// </summary>
    private cText m_MascotBodyText = default;

    /// <summary>
    /// Suggest item anchors indexed by eAnchorsType, filled in Awake from the item FSM's Anchor_
    /// variables. An entry stays null where the variable is missing or holds no object.
    /// </summary>
    private Transform[] m_SuggestAnchors = new Transform[Enum.GetNames(typeof(eAnchorsType)).Length];
    /// <summary>
    /// Popup text fields, one per speaker: slot 0 comes from the popup FSM's Body variable and slot
    /// 1 from Body2, both set in OnValidate. SyncMessage writes into the slot of the current
    /// speaker.
    /// </summary>
    private Text[] m_PopupBodyText = new Text[Enum.GetNames(typeof(eNavigatorType)).Length];
    /// <summary>
    /// The anchor the mascot should visit next for each speaker, set by SetMascotTargetAnchor. A
    /// null entry means no single target, so OnMascotToNavi falls back to every popup anchor of
    /// that speaker.
    /// </summary>
    private Transform[] m_TargetNaviAnchor = new Transform[Enum.GetNames(typeof(eNavigatorType)).Length];
    /// <summary>
    /// Expression and blink FSMs per character, indexed [eNavigatorType, eNavigatorBehaviourType]
    /// and filled in Awake from the popup's children.
    /// </summary>
    private PlayMakerFSM[,] m_NavigatorBehaviourFSM = new PlayMakerFSM[Enum.GetNames(typeof(eNavigatorType)).Length, Enum.GetNames(typeof(eNavigatorBehaviourType)).Length];
    /// <summary>
    /// Deferred popup actions indexed by ePopupType. The PopupOpenedEvent and PopupClosedEvent
    /// properties create each entry on first use.
    /// </summary>
    private UnityEvent[] m_OnPopupEvent = new UnityEvent[Enum.GetNames(typeof(ePopupType)).Length];
    /// <summary>
    /// Guard graphics indexed by eGuardType. Awake fills and anchors them, and SetGuardByDirect
    /// sizes them.
    /// </summary>
    private Graphic[] m_GuardGraphic = new Graphic[Enum.GetNames(typeof(eGuardType)).Length];
    /// <summary>
    /// The PlayMaker FSM on this same GameObject that runs the tutorial script. Calls that go
    /// through it do nothing when it is absent.
    /// </summary>
    private PlayMakerFSM m_PmFsm = default;
    private string m_AutoTransition = default;
    /// <summary>
    /// The tutorial that is running, or None. Only ProcTutorialStart_Sub sets it to another value;
    /// OnFinishedTutorial and ForceTutorialFinish set it back to None.
    /// </summary>
    private cnxDefine.eTutorialType m_TutorialFlag = default;
    /// <summary>
    /// The suggest anchor chosen by SetMascotTargetAnchor. When it is null, OnMascotToItem sends
    /// the mascot to the nearest of all suggest anchors.
    /// </summary>
    private Transform m_TargetSuggestAnchor = default;
    private PlayMakerFSM m_SuggestFSM = default;
    /// <summary>
    /// Popup anchors as [eNavigatorType][eAnchorsType]. Awake builds this only when the popup FSM
    /// exists.
    /// </summary>
    private Transform[][] m_PopupAnchors = default;
    /// <summary>
    /// The current speaker, changed by name lines in SyncPopupBodyMessageStr. In OpenPopup it
    /// selects the text field, the navigator object, the move value and the open event.
    /// </summary>
    private eNavigatorMessageType m_EnableNavigatorType = default;
    /// <summary>
    /// Half of the current speaker's popup MoveValue, negated. OpenPopup sets it and
    /// SetTargetPosition resets it to zero.
    /// </summary>
    private float m_MascotMoveOffsetX = 0.0f;

    /// <summary>
    /// Gets the PlayMakerFSM on m_VisibleItem once and caches it. It returns null while there is no
    /// item, and later calls look again until an FSM is found.
    /// </summary>
    private PlayMakerFSM SuggestFSM
        {
            get
            {
                if (m_SuggestFSM)
                {
                    return m_SuggestFSM;
                }
                else if (!m_VisibleItem)
                {
                    return null;
                }
                m_SuggestFSM = m_VisibleItem.GetComponent<PlayMakerFSM>();
                return m_SuggestFSM;
            }
        }

    /// <summary>
    /// Creates the Closed slot's event on first use, so callers always get an event to add
    /// listeners to. OnPopupClosed invokes it and then clears it.
    /// </summary>
    private UnityEvent PopupClosedEvent
    {
        get
        {
            if (m_OnPopupEvent != null && m_OnPopupEvent[1] != null)
            {
                return m_OnPopupEvent[1];
            }
            m_OnPopupEvent[1] = new UnityEvent();
            return m_OnPopupEvent[1];
        }
    }

    /// <summary>
    /// Uses the same create-on-first-use pattern for the Opened slot, which OnPopupOpened runs and
    /// then clears.
    /// </summary>
    private UnityEvent PopupOpenedEvent
    {
        get
        {
            if (m_OnPopupEvent != null && m_OnPopupEvent[0] != null)
            {
                return m_OnPopupEvent[0];
            }
            m_OnPopupEvent[0] = new UnityEvent();
            return m_OnPopupEvent[0];
        }
    }

    /// <summary>
    /// Casts the speaker to the character enum by ordinal, so Haruka maps to Haruka and Nozomi to
    /// Nozomi only while both enums keep the same order. The two enums carry different labels:
    /// Japanese speaker names on one side, object names on the other.
    /// </summary>
    private eNavigatorType EnableNavigatorTypeConverted
    {
        get
        {
            return (eNavigatorType)m_EnableNavigatorType;
        }
    }

    /// <summary>
    /// Caches everything the tutorial needs once at startup. Every lookup goes through FSM variable
    /// names or child names, and anything not found is left null.
    /// </summary>
    void Awake()
    {
        //!< チュートリアルの状況
        m_PmFsm = GetComponent<PlayMakerFSM>();
        // OnValidate runs first so the popup text fields, mascot body text and shared FSM links
        // are set before the anchor and guard tables below are built.
        OnValidate();
        if (m_PmFsm)
        {
            //!< ポップアップをセット
            FsmGameObject popup = m_PmFsm.FsmVariables.GetFsmGameObject(eDefine.This_Popup.GetLabel());
            // Writes the child FSM objects into the main FSM's variables, so its states can refer
            // to the popup, mascot, item and guard directly.
            if (popup != null && m_PopupFSM)
            {
                popup.Value = m_PopupFSM.gameObject;
            }
            //!< マスコットをセット
            FsmGameObject mascot = m_PmFsm.FsmVariables.GetFsmGameObject(eDefine.This_Mascot.GetLabel());
            if (mascot != null && m_MascotFSM)
            {
                mascot.Value = m_MascotFSM.gameObject;
            }
            //!< 示唆アイテムをセット
            FsmGameObject item = m_PmFsm.FsmVariables.GetFsmGameObject(eDefine.This_Item.GetLabel());
            if (item != null && SuggestFSM)
            {
                item.Value = SuggestFSM.gameObject;
            }
            //!< ガードをセット
            FsmGameObject guard = m_PmFsm.FsmVariables.GetFsmGameObject(eDefine.This_Guard.GetLabel());
            if (guard != null && m_GuardFSM)
            {
                guard.Value = m_GuardFSM.gameObject;
            }
        }
        if (m_PopupFSM)
        {
            // チュートリアルポップアップの設定
            FsmGameObject controller = m_PopupFSM.FsmVariables.GetFsmGameObject(eDefine.Popup_Controller.GetLabel());
            if (controller != null)
            {
                controller.Value = gameObject;
            }
            // Rows follow eNavigatorType (Area1 for Haruka, Area2 for Nozomi) and columns follow
            // eAnchorsType, so popupAnchorNames[i, j] names the anchor for character i at position
            // j.
            eDefine[,] popupAnchorNames = {
                {
                    eDefine.Popup_Area1LeftTop,
                    eDefine.Popup_Area1Top,
                    eDefine.Popup_Area1RightTop,
                    eDefine.Popup_Area1Left,
                    eDefine.Popup_Area1Right,
                    eDefine.Popup_Area1LeftBottom,
                    eDefine.Popup_Area1Bottom,
                    eDefine.Popup_Area1RightBottom,
                },
                {
                    eDefine.Popup_Area2LeftTop,
                    eDefine.Popup_Area2Top,
                    eDefine.Popup_Area2RightTop,
                    eDefine.Popup_Area2Left,
                    eDefine.Popup_Area2Right,
                    eDefine.Popup_Area2LeftBottom,
                    eDefine.Popup_Area2Bottom,
                    eDefine.Popup_Area2RightBottom,
                },
            };
            int typeLength = Enum.GetNames(typeof(eNavigatorType)).Length;
            int anchorLength = Enum.GetNames(typeof(eAnchorsType)).Length;
            // typeLength may not exceed the two rows above, and anchorLength must match the eight
            // columns. Adding an enum value without extending the table makes this loop index past
            // the array.
            m_PopupAnchors = new Transform[typeLength][];
            for (int i = 0; i < typeLength; i++)
            {
                m_PopupAnchors[i] = new Transform[anchorLength];
                for (int j = 0; j < anchorLength; j++)
                {
                    FsmGameObject popupAnchor = m_PopupFSM.FsmVariables.GetFsmGameObject(popupAnchorNames[i, j].GetLabel());
                    if (popupAnchor != null && popupAnchor.Value)
                    {
                        m_PopupAnchors[i][j] = popupAnchor.Value.transform;
                    }
                }
            }
            // キャラの動作をセット
            PlayMakerFSM[] children = m_PopupFSM.GetComponentsInChildren<PlayMakerFSM>(true);
            if (children != null)
            {
                foreach (PlayMakerFSM child in children)
                {
                    // first and second stay -1 when no label matches, and that child is then
                    // skipped.
                    int first = -1;
                    foreach (eNavigatorType type in Enum.GetValues(typeof(eNavigatorType)))
                    {
                        if (!child.transform.parent.name.Equals(type.GetLabel()))
                        {
                            continue;
                        }
                        first = (int)type;
                        break;
                    }
                    if (first == -1)
                    {
                        continue;
                    }
                    int second = -1;
                    foreach (eNavigatorBehaviourType type in Enum.GetValues(typeof(eNavigatorBehaviourType)))
                    {
                        if (!child.FsmName.Equals(type.GetLabel()))
                        {
                            continue;
                        }
                        second = (int)type;
                        break;
                    }
                    if (second == -1)
                    {
                        continue;
                    }
                    m_NavigatorBehaviourFSM[first, second] = child;
                }
            }
        }
        if (m_GuardFSM)
        {
            foreach (eGuardType type in Enum.GetValues(typeof(eGuardType)))
            {
                // Each guard's GameObject comes from the guard FSM variable with the matching
                // label.
                FsmGameObject obj = null;
                if (m_GuardFSM)
                {
                    switch (type)
                    {
                        case eGuardType.Full:
                            obj = m_GuardFSM.FsmVariables.GetFsmGameObject(eDefine.Guard_Full.GetLabel());
                            break;
                        case eGuardType.Top:
                            obj = m_GuardFSM.FsmVariables.GetFsmGameObject(eDefine.Guard_Top.GetLabel());
                            break;
                        case eGuardType.Bottom:
                            obj = m_GuardFSM.FsmVariables.GetFsmGameObject(eDefine.Guard_Bottom.GetLabel());
                            break;
                        case eGuardType.Left:
                            obj = m_GuardFSM.FsmVariables.GetFsmGameObject(eDefine.Guard_Left.GetLabel());
                            break;
                        case eGuardType.Right:
                            obj = m_GuardFSM.FsmVariables.GetFsmGameObject(eDefine.Guard_Right.GetLabel());
                            break;
                    }
                }
                if (obj != null && obj.Value)
                {
                    m_GuardGraphic[(int)type] = obj.Value.GetComponent<Graphic>();
                }
                // A guard without a Graphic is skipped and its slot stays null, so
                // SetGuardByDirect and SetRaycastTargetFull leave it alone.
                if (!m_GuardGraphic[(int)type] || !m_GuardGraphic[(int)type].rectTransform)
                {
                    continue;
                }
                RectTransform rectTransform = m_GuardGraphic[(int)type].rectTransform;
                // Each strip is anchored to its screen edge with the pivot on that edge, so
                // sizeDelta along the free axis becomes the strip's thickness, measured inward
                // from the edge. Full stretches over the whole parent.
                switch (type)
                {
                    case eGuardType.Top:
                        rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
                        rectTransform.anchorMax = Vector2.one;
                        rectTransform.pivot = new Vector2(0.5f, 1.0f);
                        break;
                    case eGuardType.Bottom:
                        rectTransform.anchorMin = Vector2.zero;
                        rectTransform.anchorMax = new Vector2(1.0f, 0.0f);
                        rectTransform.pivot = new Vector2(0.5f, 0.0f);
                        break;
                    case eGuardType.Left:
                        rectTransform.anchorMin = Vector2.zero;
                        rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
                        rectTransform.pivot = new Vector2(0.0f, 0.5f);
                        break;
                    case eGuardType.Right:
                        rectTransform.anchorMin = new Vector2(1.0f, 0.0f);
                        rectTransform.anchorMax = Vector2.one;
                        rectTransform.pivot = new Vector2(1.0f, 0.5f);
                        break;
                    case eGuardType.Full:
                        rectTransform.anchorMin = Vector2.zero;
                        rectTransform.anchorMax = Vector2.one;
                        rectTransform.pivot = Vector2.one * 0.5f;
                        break;
                }
            }
        }
        // Centre anchors and a centre pivot make m_VisibleItem.anchoredPosition an offset from the
        // canvas centre. SetGuardByDirect uses the same frame for the guard hole.
        m_VisibleItem.anchorMin = Vector2.one * 0.5f;
        m_VisibleItem.anchorMax = Vector2.one * 0.5f;
        m_VisibleItem.pivot = Vector2.one * 0.5f;
        if (SuggestFSM)
        {
            eDefine[] suggestAnchorNames = {
                eDefine.Item_AnchorLeftTop,
                eDefine.Item_AnchorTop,
                eDefine.Item_AnchorRightTop,
                eDefine.Item_AnchorLeft,
                eDefine.Item_AnchorRight,
                eDefine.Item_AnchorLeftBottom,
                eDefine.Item_AnchorBottom,
                eDefine.Item_AnchorRightBottom,
            };
            // suggestAnchorNames follows the eAnchorsType order, so m_SuggestAnchors[i] is anchor
            // i.
            for (int i = 0; i < suggestAnchorNames.Length; i++)
            {
                FsmGameObject suggestAnchor = SuggestFSM.FsmVariables.GetFsmGameObject(suggestAnchorNames[i].GetLabel());
                m_SuggestAnchors[i] = suggestAnchor != null && suggestAnchor.Value ? suggestAnchor.Value.transform : null;
            }
        }
    }

    /// <summary>
    /// チュートリアル用のイベントを実行
    /// </summary>
    public void TransitionNext(string event_name, bool is_tutorial_play_check = false)
    {
        // When is_tutorial_play_check is set, the event is dropped if no tutorial is running.
        // Otherwise it is sent whenever the main FSM exists.
        if (is_tutorial_play_check && m_TutorialFlag == cnxDefine.eTutorialType.None)
        {
            return;
        }
        if (m_PmFsm)
        {
            //!< 対象のイベントを実行
            m_PmFsm.SendEvent(event_name);
        }
    }

    /// <summary>
    /// チュートリアルとみなされるステータスを強制終了
    /// </summary>
    public void ForceTutorialFinish()
    {
        // Clears the running tutorial without recording it as finished and without any progress
        // change, unlike OnFinishedTutorial.
        if (m_TutorialFlag == cnxDefine.eTutorialType.None)
        {
            return;
        }
        m_TutorialFlag = cnxDefine.eTutorialType.None;
    }

    /// <summary>
    /// ポップアップの操作
    /// </summary>
    public void OpenPopup(Vector2 position, int serif_id, bool button_flag, bool full_guard_flag)
    {
        // The body is parsed first because a name line can switch m_EnableNavigatorType, which
        // then decides the navigator, move value and open event used below.
        SyncPopupBodyMessage(serif_id);
        if (button_flag)
        {
            ActivePopupButton();
        }
        else
        {
            DeactivePopupButton();
        }
        SetRaycastTargetFull(full_guard_flag);
        if (m_PopupFSM)
        {
            // The open event is the speaker's Japanese label, while the navigator object is looked
            // up by the character's object label.
            string eventName = m_EnableNavigatorType.GetLabel();
            FsmGameObject navigator = m_PopupFSM.FsmVariables.GetFsmGameObject(EnableNavigatorTypeConverted.GetLabel());
            if (navigator != null && navigator.Value)
            {
                navigator.Value.SetAnchoredPosition(position);
            }
            FsmFloat move_value = null;
            switch (m_EnableNavigatorType)
            {
                case eNavigatorMessageType.Haruka:
                    move_value = m_PopupFSM.FsmVariables.GetFsmFloat(eDefine.Popup_MoveValue.GetLabel());
                    break;
                case eNavigatorMessageType.Nozomi:
                    move_value = m_PopupFSM.FsmVariables.GetFsmFloat(eDefine.Popup_MoveValue2.GetLabel());
                    break;
            }
            if (move_value != null)
            {
                // Example: a MoveValue of 200 gives an offset of -100.
                m_MascotMoveOffsetX = move_value.Value * -1.0f * 0.5f;
            }
            // The open event is sent directly only from Init or Closed. In any other state the
            // popup is closed first and the open event is queued until OnPopupClosed runs, so a
            // new line replaces a shown one by closing and then reopening the popup.
            if (m_PopupFSM.ActiveStateName.Equals("Init") || m_PopupFSM.ActiveStateName.Equals("Closed"))
            {
                m_PopupFSM.SendEvent(eventName);
            }
            else
            {
                ClosePopup();
                if (PopupClosedEvent != null)
                {
                    PopupClosedEvent.AddListener(delegate ()
                    {
                        m_PopupFSM.SendEvent(eventName);
                    });
                }
            }
        }
    }
    /// <summary>
    /// Follows the same flow as OpenPopup, but takes the serif text directly instead of a serif
    /// master id.
    /// </summary>
    public void OpenPopupStr(Vector2 position, string serif_str, bool button_flag, bool full_guard_flag)
    {
        SyncPopupBodyMessageStr(serif_str);
        if (button_flag)
        {
            ActivePopupButton();
        }
        else
        {
            DeactivePopupButton();
        }
        SetRaycastTargetFull(full_guard_flag);
        if (m_PopupFSM)
        {
            string eventName = m_EnableNavigatorType.GetLabel();
            FsmGameObject navigator = m_PopupFSM.FsmVariables.GetFsmGameObject(EnableNavigatorTypeConverted.GetLabel());
            if (navigator != null && navigator.Value)
            {
                navigator.Value.SetAnchoredPosition(position);
            }
            FsmFloat move_value = null;
            switch (m_EnableNavigatorType)
            {
                case eNavigatorMessageType.Haruka:
                    move_value = m_PopupFSM.FsmVariables.GetFsmFloat(eDefine.Popup_MoveValue.GetLabel());
                    break;
                case eNavigatorMessageType.Nozomi:
                    move_value = m_PopupFSM.FsmVariables.GetFsmFloat(eDefine.Popup_MoveValue2.GetLabel());
                    break;
            }
            if (move_value != null)
            {
                m_MascotMoveOffsetX = move_value.Value * -1.0f * 0.5f;
            }
            if (m_PopupFSM.ActiveStateName.Equals("Init") || m_PopupFSM.ActiveStateName.Equals("Closed"))
            {
                m_PopupFSM.SendEvent(eventName);
            }
            else
            {
                ClosePopup();
                if (PopupClosedEvent != null)
                {
                    PopupClosedEvent.AddListener(delegate ()
                    {
                        m_PopupFSM.SendEvent(eventName);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Turns the full-screen guard's raycast on first, so it catches taps while the popup closes.
    /// An Opened popup is sent TRANSITION, an already Closed one advances the main FSM instead, and
    /// any other state is left alone.
    /// </summary>
    public void ClosePopup()
    {
        SetRaycastTargetFull(true);
        if (m_PopupFSM)
        {
            switch (m_PopupFSM.ActiveStateName)
            {
                case "Opened":
                    m_PopupFSM.SendEvent("TRANSITION");
                    break;
                case "Closed":
                    if (m_PmFsm)
                    {
                        m_PmFsm.SendEvent("TRANSITION");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Parses a serif as an optional name line, an optional face line, then the body, and writes
    /// the body into target[speaker], so target needs a slot for each speaker index. With the popup
    /// callbacks, a serif of はるか, 笑顔, line A, line B uses up the first two lines, gives Haruka a
    /// smile and shows lines A and B. A lone line is rejected by both callbacks, so Haruka's face
    /// is reset to normal and the line becomes the body.
    /// </summary>
    private void SyncMessage(Text[] target, string data, tagSyncMessageConfig config)
    {
        // Null or empty data returns before any text or face changes.
        if (target == null || string.IsNullOrEmpty(data) || data.Length <= 0)
        {
            return;
        }
        StringBuilder body = new StringBuilder();
        using (StringReader reader = new StringReader(data))
        {
            eMessageType type = eMessageType.Name;
            while (reader.Peek() > -1)
            {
                string line = reader.ReadLine();
                if (line == null)
                {
                    continue;
                }
                // Retries the same line in the next state until some state uses it up. The body
                // state always uses the line, so the loop always ends.
                while (true)
                {
                    bool result = false;
                    switch (type)
                    {
                        case eMessageType.Name:
                            // Two alternate name lines are rewritten to the speaker labels before
                            // NameEvent sees them.
                            if (line == "つばさ")
                            {
                                line = "はるか";
                            }
                            if (line == "ほくと")
                            {
                                line = "のぞみ";
                            }
                            if (config.NameEvent != null)
                            {
                                result = config.NameEvent(line);
                            }
                            type++;
                            break;
                        case eMessageType.Face:
                            if (config.FaceEvent != null)
                            {
                                result = config.FaceEvent(line);
                            }
                            // When the face line is not recognised, Haruka's face is reset to
                            // normal whichever speaker is active, and the line falls through to be
                            // read as body text.
                            if (!result)
                            {
                                ActiveHarukaFaceNormal();
                            }
                            type++;
                            break;
                        // Once in the body state, type no longer advances, so every remaining line
                        // is appended, blank ones included.
                        default:
                            result = true;
                            body.AppendLine(line);
                            break;
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
        }
        // Trims the trailing line breaks that AppendLine added, then Regex.Unescape turns escape
        // sequences written in the data, such as a backslash followed by n, into real characters.
        target[(int)m_EnableNavigatorType].text = Regex.Unescape(body.ToString().TrimEnd('\r', '\n'));
    }

    /// <summary>
    /// テキストに反映
    /// </summary>
    public void SyncMessageToText(int master_id, GameObject go)
    {
        if (!go)
        {
            return;
        }
        Text text = go.GetComponent<Text>();
        if (!text)
        {
            return;
        }
        // When the serif is missing, only a warning is logged and the text stays unchanged.
        cServerConnectManager.cSerifData data = cSystem.DatabaseMgr.GetSerifData(master_id);
        if (data != null)
        {
            // Both callbacks always accept, so the first two lines are always dropped as name and
            // face without changing the speaker or any face. The same Text fills both speaker
            // slots, so the current speaker index always lands on it.
            tagSyncMessageConfig config = new tagSyncMessageConfig();
            {
                config.NameEvent = delegate (string line)
                {
                    return true;
                };
                config.FaceEvent = delegate (string line)
                {
                    return true;
                };
            }
            SyncMessage(new Text[2] { text, text }, data.serif_body, config);
        }
        else
        {
            //!< セリフがない。なんか高速で画面切り替えてたら発生したので回避措置
            Debug.LogWarning("[WARNING] cLobbyTutorialController => セリフが見つかりませんでした。(MasterID: " + master_id + ")");
        }
    }

    /// <summary>
    /// ポップアップのセリフ同期
    /// </summary>
    public void SyncPopupBodyMessage(int master_id)
    {
        // Checks the current speaker's text field before the lookup, although the serif's name
        // line may then switch to the other speaker.
        if (m_PopupBodyText == null || !m_PopupBodyText[(int)m_EnableNavigatorType])
        {
            return;
        }
        cServerConnectManager.cSerifData data = cSystem.DatabaseMgr.GetSerifData(master_id);
        if (data != null)
        {
            SyncPopupBodyMessageStr(data.serif_body);
        }
        else
        {
            //!< セリフがない。なんか高速で画面切り替えてたら発生したので回避措置
            Debug.LogWarning("[WARNING] cLobbyTutorialController => セリフが見つかりませんでした。(MasterID: " + master_id + ")");
        }
    }

    /// <summary>
    /// ポップアップのセリフ同期
    /// </summary>
    public void SyncPopupBodyMessageStr(string serif_str)
    {
        if (m_PopupBodyText == null)
        {
            return;
        }
        tagSyncMessageConfig config = new tagSyncMessageConfig();
        {
            // A name line that matches a speaker label switches m_EnableNavigatorType and is used
            // up. Any other line is passed on to the face state.
            config.NameEvent = delegate (string line)
            {
                bool result = false;
                foreach (eNavigatorMessageType type in Enum.GetValues(typeof(eNavigatorMessageType)))
                {
                    if (!line.Equals(type.GetLabel()))
                    {
                        continue;
                    }
                    m_EnableNavigatorType = type;
                    result = true;
                    break;
                }
                return result;
            };
            // This runs after the name state, so the face goes to the speaker the name line just
            // selected. A matching face line is used up, and an unmatched one returns false.
            config.FaceEvent = delegate (string line)
            {
                bool result = false;
                foreach (eNavigatorFacialMessageType type in Enum.GetValues(typeof(eNavigatorFacialMessageType)))
                {
                    if (!line.Equals(type.GetLabel()))
                    {
                        continue;
                    }
                    switch (m_EnableNavigatorType)
                    {
                        case eNavigatorMessageType.Haruka:
                            switch (type)
                            {
                                case eNavigatorFacialMessageType.Normal:
                                    ActiveHarukaFaceNormal();
                                    break;
                                case eNavigatorFacialMessageType.Smile:
                                    ActiveHarukaFaceSmile();
                                    break;
                                case eNavigatorFacialMessageType.Trouble:
                                    ActiveHarukaFaceTrouble();
                                    break;
                                case eNavigatorFacialMessageType.Angry:
                                    ActiveHarukaFaceAngry();
                                    break;
                                case eNavigatorFacialMessageType.Sign:
                                    ActiveHarukaFaceSign();
                                    break;
                                case eNavigatorFacialMessageType.Panic:
                                    ActiveHarukaFacePanic();
                                    break;
                            }
                            break;
                        case eNavigatorMessageType.Nozomi:
                            switch (type)
                            {
                                case eNavigatorFacialMessageType.Normal:
                                    ActiveNozomiFaceNormal();
                                    break;
                                case eNavigatorFacialMessageType.Smile:
                                    ActiveNozomiFaceSmile();
                                    break;
                                case eNavigatorFacialMessageType.Trouble:
                                    ActiveNozomiFaceTrouble();
                                    break;
                                case eNavigatorFacialMessageType.Angry:
                                    ActiveNozomiFaceAngry();
                                    break;
                                case eNavigatorFacialMessageType.Sign:
                                    ActiveNozomiFaceSign();
                                    break;
                                case eNavigatorFacialMessageType.Panic:
                                    ActiveNozomiFacePanic();
                                    break;
                            }
                            break;
                    }
                    result = true;
                    break;
                }
                return result;
            };
        }
        SyncMessage(m_PopupBodyText, serif_str, config);
    }

    /// <summary>
    /// 直接座標からチュートリアル開く
    /// </summary>
    public void DirectPopupCursor(
        Vector2 guard_pos,
        Vector2 guard_scale,
        Vector2 serif_pos,
        int serif,
        bool button_flag,
        bool full_guard_flag)
    {
        //!< ガードセット
        SetItemGuardByDirect(guard_pos, guard_scale);
        //!< カーソルセット
        VisibleSuggestArrowRight();
        //!< ポップアップオープン
        OpenPopup(serif_pos, serif, button_flag, full_guard_flag);
    }

    /// <summary>
    /// Active and Deactive set the popup FSM's IsWithButton variable. Visible and Invisible send
    /// SWITCH events to the popup, either at once or after it opens.
    /// </summary>
    public void ActivePopupButton()
    {
        SetActivatePopupButton(true);
    }
    public void DeactivePopupButton()
    {
        SetActivatePopupButton(false);
    }
    public void VisiblePopupButton()
    {
        SetVisiblePopupButton(true);
    }
    public void InvisiblePopupButton()
    {
        SetVisiblePopupButton(false);
    }

    /// <summary>
    /// Each of these shows the pointer arrow on one side by sending that side's SWITCH label to the
    /// suggest FSM.
    /// </summary>
    public void VisibleSuggestArrowTop()
    {
        SetVisibleSuggestArrow(eSuggestArrowType.Top);
    }
    public void VisibleSuggestArrowBottom()
    {
        SetVisibleSuggestArrow(eSuggestArrowType.Bottom);
    }
    public void VisibleSuggestArrowLeft()
    {
        SetVisibleSuggestArrow(eSuggestArrowType.Left);
    }
    public void VisibleSuggestArrowRight()
    {
        SetVisibleSuggestArrow(eSuggestArrowType.Right);
    }
    public void InvisibleSuggestArrow()
    {
        if (!SuggestFSM)
        {
            return;
        }
        // In the None state the arrow is already hidden, so BACK is not sent.
        if (SuggestFSM.ActiveStateName.Equals("None"))
        {
            //!< 非表示中
            return;
        }
        SuggestFSM.SendEvent("BACK");
    }

    /// <summary>
    /// Sets one of Haruka's faces. SetNavigatorFace also turns blinking off for the normal face and
    /// on for the others.
    /// </summary>
    public void ActiveHarukaFaceNormal()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Normal);
    }
    public void ActiveHarukaFaceSmile()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Smile);
    }
    public void ActiveHarukaFaceTrouble()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Trouble);
    }
    public void ActiveHarukaFaceAngry()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Angry);
    }
    public void ActiveHarukaFaceSign()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Sign);
    }
    public void ActiveHarukaFacePanic()
    {
        SetNavigatorFace(eNavigatorType.Haruka, eNavigatorFacialType.Panic);
    }

    /// <summary>
    /// These are the same face setters for Nozomi.
    /// </summary>
    public void ActiveNozomiFaceNormal()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Normal);
    }
    public void ActiveNozomiFaceSmile()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Smile);
    }
    public void ActiveNozomiFaceTrouble()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Trouble);
    }
    public void ActiveNozomiFaceAngry()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Angry);
    }
    public void ActiveNozomiFaceSign()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Sign);
    }
    public void ActiveNozomiFacePanic()
    {
        SetNavigatorFace(eNavigatorType.Nozomi, eNavigatorFacialType.Panic);
    }

    /// <summary>
    /// These choose which mascot speech text the Serif FSM shows, by number.
    /// </summary>
    public void SyncMascotBodyNone()
    {
        SetMascotBodyMessage(eMascotSerifType.None);
    }
    public void SyncMascotBodyProfile()
    {
        SetMascotBodyMessage(eMascotSerifType.Profile);
    }
    public void SyncMascotBodyTap()
    {
        SetMascotBodyMessage(eMascotSerifType.Tap);
    }
    public void SyncMascotBodySwipe()
    {
        SetMascotBodyMessage(eMascotSerifType.Swipe);
    }

    /// <summary>
    /// These choose the mascot image through the MascotImage FSM's Type number.
    /// </summary>
    public void ChangeMascotImageBallast()
    {
        SetMascotImage(eMascotType.Ballast);
    }
    public void ChangeMascotImageLine()
    {
        SetMascotImage(eMascotType.Line);
    }
    public void ChangeMascotImageSleeper()
    {
        SetMascotImage(eMascotType.Sleeper);
    }
    public void ChangeMascotImageWhistle()
    {
        SetMascotImage(eMascotType.Whistle);
    }

    /// <summary>
    /// tutorial_controller.fsm 側に値をセットする
    /// </summary>
    public void SetValueFsm(string name, GameObject go)
    {
        // Writes into the main FSM variable with the given name. Nothing happens when there is no
        // main FSM.
        if (m_PmFsm)
        {
            FsmGameObject value = m_PmFsm.FsmVariables.GetFsmGameObject(name);
            value.Value = go;
        }
    }
    /// <summary>
    /// String version of the same write.
    /// </summary>
    public void SetValueFsm(string name, string str)
    {
        if (m_PmFsm)
        {
            FsmString value = m_PmFsm.FsmVariables.GetFsmString(name);
            value.Value = str;
        }
    }

    /// <summary>
    /// 画面全体をタッチさせる/させないのフラグをセット
    /// </summary>
    public void SetRaycastTargetFull(bool flag)
    {
        // Only the Full guard is changed. True makes it catch every tap on the screen; false lets
        // taps through to whatever the edge strips leave open.
        if (m_GuardGraphic != null && m_GuardGraphic[(int)eGuardType.Full])
        {
            m_GuardGraphic[(int)eGuardType.Full].raycastTarget = flag;
        }
    }

    /// <summary>
    /// アイテムと操作対象以外操作できないようにガードをセット
    /// </summary>
    public void SetItemGuardByTransform(GameObject target, Rect scale_offset)
    {
        // Stops the full-screen guard from catching taps, shows the pointer item and frames the
        // target. A mascot already in ToItem, Item or ItemAfter is sent SWITCH_4.
        SetRaycastTargetFull(false);
        if (m_VisibleItem)
        {
            m_VisibleItem.SafeSetActivate(true);
        }
        SetGuardByTransform(target, scale_offset);
        if (m_MascotFSM)
        {
            if (m_MascotFSM.ActiveStateName.Equals("ToItem") ||
                m_MascotFSM.ActiveStateName.Equals("Item") ||
                m_MascotFSM.ActiveStateName.Equals("ItemAfter"))
            {
                m_MascotFSM.SendEvent("SWITCH_4");
            }
        }
    }
    /// <summary>
    /// Same as SetItemGuardByTransform, but the centre position and size are given in canvas-centre
    /// coordinates.
    /// </summary>
    public void SetItemGuardByDirect(Vector2 position, Vector2 scale)
    {
        SetRaycastTargetFull(false);
        if (m_VisibleItem)
        {
            m_VisibleItem.SafeSetActivate(true);
        }
        SetGuardByDirect(position, scale);
        if (m_MascotFSM)
        {
            if (m_MascotFSM.ActiveStateName.Equals("ToItem") ||
                m_MascotFSM.ActiveStateName.Equals("Item") ||
                m_MascotFSM.ActiveStateName.Equals("ItemAfter"))
            {
                m_MascotFSM.SendEvent("SWITCH_4");
            }
        }
    }

    /// <summary>
    /// 指定のオブジェクトに対してガードをかける
    /// </summary>
    public void SetGuardByTransform(GameObject target, Rect scale_offset)
    {
        if (!target)
        {
            return;
        }
        // Objects without a RectTransform are ignored, because the frame is computed from
        // RectTransform sizes.
        if (!(target.transform is RectTransform))
        {
            return;
        }
        // GetRectPosition returns top, bottom, left and right relative to the canvas. Example:
        // left -50, right 150, bottom -20 and top 80 give a size of 200 by 100 and a centre at 50,
        // 30.
        float[] positionOffsetY = GetRectPosition(target.transform as RectTransform);
        Vector2 scale = new Vector2(Mathf.Abs(positionOffsetY[3] - positionOffsetY[2]), Mathf.Abs(positionOffsetY[1] - positionOffsetY[0]));
        Vector2 position = new Vector2(Mathf.Min(positionOffsetY[3], positionOffsetY[2]) + scale.x * 0.5f, Mathf.Min(positionOffsetY[1], positionOffsetY[0]) + scale.y * 0.5f);
        SetGuardByDirect(position, scale);
    }

    /// <summary>
    /// 直接座標を入れてガードをかける
    /// </summary>
    public void SetGuardByDirect(Vector2 position, Vector2 scale)
    {
        // Resizes the pointer item to the hole. Because Awake centre-anchored it, position is an
        // offset from the canvas centre.
        if (m_VisibleItem)
        {
            m_VisibleItem.sizeDelta = scale;
            m_VisibleItem.anchoredPosition = position;
        }
        // The Rect only holds four strip sizes: xMin is the left width, xMax the right width, yMin
        // the top height and yMax the bottom height. With no parent Canvas all four stay zero.
        Rect guard = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas)
        {
            RectTransform rect = canvas.transform as RectTransform;
            // A canvas rect of zero size is given the screen size, so the strip calculations have
            // a real width and height.
            if (rect.sizeDelta.x == 0.0f && rect.sizeDelta.y == 0.0f)
            {
                Size screenSize = cSystem.GetScreenSize();
                rect.sizeDelta = new Vector2(screenSize.w, screenSize.h);
            }
            // Example on a 1080 by 1920 canvas with position 0,0 and size 200 by 100: the left and
            // right strips are 440 wide and the top and bottom strips 910 high, leaving a 200 by
            // 100 hole in the centre.
            guard.xMin = position.x + rect.sizeDelta.x * 0.5f - scale.x * 0.5f;
            guard.xMax = rect.sizeDelta.x - (position.x + rect.sizeDelta.x * 0.5f + scale.x * 0.5f);
            guard.yMin = rect.sizeDelta.y - (position.y + rect.sizeDelta.y * 0.5f + scale.y * 0.5f);
            guard.yMax = position.y + rect.sizeDelta.y * 0.5f - scale.y * 0.5f;
        }
        foreach (eGuardType type in Enum.GetValues(typeof(eGuardType)))
        {
            if (!m_GuardGraphic[(int)type])
            {
                continue;
            }
            // While the hole is shown, the full guard stops catching taps and the four strips
            // catch them instead, so only the hole lets input through.
            if (type == eGuardType.Full)
            {
                m_GuardGraphic[(int)type].raycastTarget = false;
            }
            else
            {
                m_GuardGraphic[(int)type].raycastTarget = true;
            }
            // Each strip changes only along its thickness axis, and the other axis keeps its
            // current value. Full keeps its size.
            Vector2 rectSize = m_GuardGraphic[(int)type].rectTransform.sizeDelta;
            switch (type)
            {
                case eGuardType.Top:
                    rectSize.y = guard.yMin;
                    break;
                case eGuardType.Bottom:
                    rectSize.y = guard.yMax;
                    break;
                case eGuardType.Left:
                    rectSize.x = guard.xMin;
                    break;
                case eGuardType.Right:
                    rectSize.x = guard.xMax;
                    break;
            }
            m_GuardGraphic[(int)type].rectTransform.sizeDelta = rectSize;
        }
    }

    /// <summary>
    /// レイキャストを無効化する
    /// </summary>
    public void ImageRaycastOff(GameObject go)
    {
        // Stops the Image on go from catching taps. A null go is skipped.
        if (go != null)
        {
            go.GetComponent<Image>().raycastTarget = false;
        }
    }
    //!< RawImage版
    public void RawImageRaycastOff(GameObject go)
    {
        // Same as ImageRaycastOff, for a RawImage.
        if (go != null)
        {
            go.GetComponent<RawImage>().raycastTarget = false;
        }
    }
    //!< ScrollRect無効化
    public void NotScroll(GameObject sr)
    {
        // Turns off vertical scrolling on the ScrollRect of sr.
        sr.GetComponent<ScrollRect>().vertical = false;
    }

    /// <summary>
    /// カーソルアニメーション設定
    /// </summary>
    public void SetVisibleSuggestArrowTop(Vector3 from, Vector3 to)
    {
        // Shows the arrow, then starts a looping 0.5 second tween on the suggest FSM's Top object,
        // from from to to. The curve of any existing cTweenPosition is read before Begin and
        // copied onto the returned tween, so a custom easing carries over.
        VisibleSuggestArrowTop();
        if (!SuggestFSM)
        {
            return;
        }
        FsmGameObject visible = SuggestFSM.FsmVariables.GetFsmGameObject("Top");
        if (visible != null && visible.Value)
        {
            cTweenPosition chara = visible.Value.GetComponent<cTweenPosition>();
            AnimationCurve ac = chara ? chara.AnimationCurve : null;
            chara = cTweenPosition.Begin(visible.Value, 0.5f, from, to, iTween.LoopType.loop);
            if (ac != null)
            {
                chara.AnimationCurve = ac;
            }
        }
    }
    /// <summary>
    /// Same as the Top version, for the bottom arrow.
    /// </summary>
    public void SetVisibleSuggestArrowBottom(Vector3 from, Vector3 to)
    {
        VisibleSuggestArrowBottom();
        if (!SuggestFSM)
        {
            return;
        }
        FsmGameObject visible = SuggestFSM.FsmVariables.GetFsmGameObject("Bottom");
        if (visible != null && visible.Value)
        {
            cTweenPosition chara = visible.Value.GetComponent<cTweenPosition>();
            AnimationCurve ac = chara ? chara.AnimationCurve : null;
            chara = cTweenPosition.Begin(visible.Value, 0.5f, from, to, iTween.LoopType.loop);
            if (ac != null)
            {
                chara.AnimationCurve = ac;
            }
        }
    }
    /// <summary>
    /// Same as the Top version, for the left arrow.
    /// </summary>
    public void SetVisibleSuggestArrowLeft(Vector3 from, Vector3 to)
    {
        VisibleSuggestArrowLeft();
        if (!SuggestFSM)
        {
            return;
        }
        FsmGameObject visible = SuggestFSM.FsmVariables.GetFsmGameObject("Left");
        if (visible != null && visible.Value)
        {
            cTweenPosition chara = visible.Value.GetComponent<cTweenPosition>();
            AnimationCurve ac = chara ? chara.AnimationCurve : null;
            chara = cTweenPosition.Begin(visible.Value, 0.5f, from, to, iTween.LoopType.loop);
            if (ac != null)
            {
                chara.AnimationCurve = ac;
            }
        }
    }
    /// <summary>
    /// Same as the Top version, for the right arrow.
    /// </summary>
    public void SetVisibleSuggestArrowRight(Vector3 from, Vector3 to)
    {
        VisibleSuggestArrowRight();
        if (!SuggestFSM)
        {
            return;
        }
        FsmGameObject visible = SuggestFSM.FsmVariables.GetFsmGameObject("Right");
        if (visible != null && visible.Value)
        {
            cTweenPosition chara = visible.Value.GetComponent<cTweenPosition>();
            AnimationCurve ac = chara ? chara.AnimationCurve : null;
            chara = cTweenPosition.Begin(visible.Value, 0.5f, from, to, iTween.LoopType.loop);
            if (ac != null)
            {
                chara.AnimationCurve = ac;
            }
        }
    }
    /// <summary>
    /// Does nothing when there is no suggest FSM.
    /// </summary>
    private void SetVisibleSuggestArrow(eSuggestArrowType type)
    {
        if (!SuggestFSM)
        {
            return;
        }
        SuggestFSM.SendEvent(type.GetLabel());
    }
    private void SetActivatePopupButton(bool flag)
    {
        if (m_PopupFSM)
        {
            // Writes the flag only when the popup FSM has an IsWithButton variable.
            FsmBool with_button = m_PopupFSM.FsmVariables.GetFsmBool(eDefine.Popup_IsWithButton.GetLabel());
            if (with_button != null)
            {
                with_button.Value = flag;
            }
        }
    }
    private void SetVisiblePopupButton(bool flag)
    {
        if (m_PopupFSM)
        {
            // SWITCH_1 goes with Visible and SWITCH_2 with Invisible. When the popup is not yet
            // Opened, the event is queued and sent from OnPopupOpened.
            string eventName = "SWITCH_1";
            if (!flag)
            {
                eventName = "SWITCH_2";
            }
            if (m_PopupFSM.ActiveStateName.Equals("Opened"))
            {
                m_PopupFSM.SendEvent(eventName);
            }
            else if (PopupOpenedEvent != null)
            {
                PopupOpenedEvent.AddListener(delegate ()
                {
                    m_PopupFSM.SendEvent(eventName);
                });
            }
        }
    }

    /// <summary>
    /// 表情操作系
    /// </summary>
    private void SetNavigatorFace(eNavigatorType navi_type, eNavigatorFacialType face_type)
    {
        // The face number is written before TRANSITION is sent, so the value is already set when
        // the Facial FSM moves on.
        PlayMakerFSM face = GetNavigatorFSM(navi_type, eNavigatorBehaviourType.Facial);
        if (face)
        {
            FsmInt facial = face.FsmVariables.GetFsmInt(eDefine.Navi_FacialType.GetLabel());
            if (facial != null)
            {
                facial.Value = (int)face_type;
            }
            face.SendEvent("TRANSITION");
        }
        PlayMakerFSM blink = GetNavigatorFSM(navi_type, eNavigatorBehaviourType.Blink);
        if (blink)
        {
            // The normal face sends NORMAL to the Blink FSM, and every other face sends BLINK.
            blink.SendEvent((face_type == eNavigatorFacialType.Normal ? eDefine.Navi_BlinkOff : eDefine.Navi_BlinkOn).GetLabel());
        }
    }

    /// <summary>
    /// マスコットのタグート地点を設定
    /// </summary>
    public void SetMascotTargetAnchor(int index)
    {
        // An index from 0 to 7 pins both characters' navi anchors and the suggest anchor to that
        // position; for example, 1 selects the Top anchors. Any other value clears all three, so
        // the mascot chooses among every anchor.
        switch (index)
        {
            case (int)eAnchorsType.LeftTop:
            case (int)eAnchorsType.Top:
            case (int)eAnchorsType.RightTop:
            case (int)eAnchorsType.Left:
            case (int)eAnchorsType.Right:
            case (int)eAnchorsType.LeftBottom:
            case (int)eAnchorsType.Bottom:
            case (int)eAnchorsType.RightBottom:
                foreach (eNavigatorType type in Enum.GetValues(typeof(eNavigatorType)))
                {
                    m_TargetNaviAnchor[(int)type] = m_PopupAnchors[(int)type][index];
                }
                m_TargetSuggestAnchor = m_SuggestAnchors[index];
                break;
            default:
                m_TargetSuggestAnchor = m_TargetNaviAnchor[(int)eNavigatorType.Haruka] = m_TargetNaviAnchor[(int)eNavigatorType.Nozomi] = null;
                break;
        }
    }
    private void SetMascotBodyMessage(eMascotSerifType type)
    {
        if (m_MascotFSM == null)
        {
            return;
        }
        // Scans PlayMaker's global FSM list for the FSM named Serif on the mascot object and stops
        // at the first one. If none is found, nothing changes.
        foreach (Fsm fsm in Fsm.FsmList)
        {
            if (fsm.GameObject != m_MascotFSM.gameObject)
            {
                continue;
            }
            if (!fsm.Name.Equals("Serif"))
            {
                continue;
            }
            FsmInt body = fsm.Variables.GetFsmInt("BodyType");
            if (body != null)
            {
                body.Value = (int)type;
            }
            break;
        }
    }
    private void SetMascotImage(eMascotType type)
    {
        if (m_MascotFSM == null)
        {
            return;
        }
        // Runs the same scan for the mascot's MascotImage FSM.
        foreach (Fsm fsm in Fsm.FsmList)
        {
            if (fsm.GameObject != m_MascotFSM.gameObject)
            {
                continue;
            }
            if (!fsm.Name.Equals("MascotImage"))
            {
                continue;
            }
            FsmInt body = fsm.Variables.GetFsmInt("Type");
            if (body != null)
            {
                body.Value = (int)type;
            }
            break;
        }
    }

    /// <summary>
    /// マスコットの移動範囲
    /// </summary>
    public void SetMascotMoveOffset(float range)
    {
        // Sets the extra distance that SetTargetPosition adds past each anchor. A negative value
        // stops the mascot short of the anchor.
        m_MascotMoveOffsetRange = range;
    }

    /// <summary>
    /// マスコットの移動先を計算
    /// </summary>
    private void SetTargetPosition(Transform[] transforms)
    {
        // Picks the nearest candidate point among the anchors, stores it in the mascot FSM as a
        // local target, and mirrors the speech bubble toward the direction of the move. The
        // movement itself is left to the FSM.
        if (!m_MascotFSM)
        {
            return;
        }
        Transform mascot = m_MascotFSM.transform;
        Vector3 current = mascot.position;
        Vector3 target = Vector3.zero;
        bool hasTarget = false;
        if (transforms != null)
        {
            foreach (Transform trans in transforms)
            {
                if (trans == null)
                {
                    continue;
                }
                // Each candidate lies on the line from the mascot to the anchor, pushed
                // m_MascotMoveOffsetRange further. Example: a mascot at 0,0,0, an anchor at 3,4,0
                // and a range of 1 give a distance of 6 and a candidate at 3.6,4.8,0. An anchor
                // exactly at the mascot gives a zero direction, so the candidate is the mascot's
                // own position.
                Vector3 sub = trans.position - current;
                sub = current + sub.normalized * (sub.magnitude + m_MascotMoveOffsetRange);
                // The first candidate is always taken, and later ones only when they are closer.
                if (!hasTarget || Vector3.Distance(sub, current) < Vector3.Distance(target, current))
                {
                    target = sub;
                }
                hasTarget = true;
            }
        }
        //!< FSMには移動先の指定のみで後の処理はFSM側で行う
        Vector3 result = mascot.parent.InverseTransformPoint(target);
        // result is the target in the mascot parent's local space. When no anchor was non-null, it
        // is the world origin converted into that space.
        if (m_MascotFSM)
        {
            FsmVector3 moveTarget = m_MascotFSM.FsmVariables.GetFsmVector3(eDefine.Mascot_MoveTarget.GetLabel());
            if (moveTarget != null)
            {
                moveTarget.Value = result;
            }
            // The speech bubble object comes from the ImageText variable of the Serif FSM on the
            // mascot.
            PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(m_MascotFSM.gameObject, "Serif");
            if (fsm)
            {
                FsmGameObject imageText = fsm.FsmVariables.GetFsmGameObject(eDefine.Mascot_ImageText.GetLabel());
                if (imageText != null && imageText.Value)
                {
                    // Both x values are in the parent's space, so the sign of their difference
                    // shows whether the move goes left or right.
                    RectTransform imageTextRect = imageText.Value.transform as RectTransform;
                    //!< フキダシとキャラが別にあるがキャラが左側にいる場合
                    if ((result.x - mascot.localPosition.x) < 0.0f)
                    {
                        //!< フキダシとキャラ共通のスケールX値に1
                        imageTextRect.SetLocalScaleX(1.0f);
                        //!< フキダシの座標を0
                        imageTextRect.SetAnchoredPositionX(0.0f);
                        //!< キャラのスケールX値に1
                        imageTextRect.parent.SetLocalScaleX(1.0f);
                    }
                    else
                    {
                        //!< フキダシとキャラ共通のスケールX値に-1
                        imageTextRect.SetLocalScaleX(-1.0f);
                        //!< フキダシの座標を親のX値にマイナスかける
                        imageTextRect.SetAnchoredPositionX(-(imageTextRect.parent as RectTransform).sizeDelta.x);
                        //!< キャラのスケールX値に-1
                        imageTextRect.parent.SetLocalScaleX(-1.0f);
                    }
                }
            }
        }
        // The offset set by OpenPopup is cleared after every move.
        m_MascotMoveOffsetX = 0.0f;
    }

    /// <summary>
    /// チュートリアル中ならば
    /// </summary>
    public bool IsPlaying(cnxDefine.eTutorialType type)
    {
        // The None check comes first, so nothing counts as playing when no tutorial runs. HasFlag
        // then tests whether every bit of type is set in the running value.
        if (!IsPlaying())
        {
            return false;
        }
        return m_TutorialFlag.HasFlag(type);
    }
    public bool IsPlaying()
    {
        return m_TutorialFlag != cnxDefine.eTutorialType.None;
    }

    /// <summary>
    /// チュートリアルとみなされるステータスをセット
    /// </summary>
    private bool ProcTutorialStart_Sub(cnxDefine.eTutorialType type)
    {
        // A new tutorial starts only when the preference manager exists, nothing is running and
        // type is not None. A second start while one is running returns false and leaves the first
        // tutorial in place.
        if (!cSystem.PrefMgr || m_TutorialFlag != cnxDefine.eTutorialType.None || type == cnxDefine.eTutorialType.None || m_TutorialFlag == type)
        {
            return false;
        }
        m_TutorialFlag = type;
        return true;
    }
    public int GetIntFsm(string name)
    {
        // Returns 0 when there is no main FSM.
        return m_PmFsm ? m_PmFsm.FsmVariables.GetFsmInt(name).Value : 0;
    }
    public string GetActiveStateName()
    {
        // Returns an empty string when there is no main FSM.
        return m_PmFsm ? m_PmFsm.Fsm.ActiveStateName : string.Empty;
    }

    /// <summary>
    /// 対象物の表示位置を取得
    /// </summary>
    private float[] GetRectPosition(RectTransform target, bool own = true)
    {
        // Returns top, bottom, left, right and the accumulated x and y scale. It walks up the
        // parents until it reaches a Canvas or a parent without a RectTransform, which gives zero
        // offsets and unit scale. Ancestors add only their scaled localPosition and scale, and
        // only the target itself (own) adds its size around its pivot. Example directly under the
        // canvas: localPosition 100,40, size 200,100 and a centre pivot give top 90, bottom -10,
        // left 0 and right 200.
        float[] pos = new float[6] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 1.0f };
        if (!target || target.GetComponent<Canvas>())
        {
            return pos;
        }
        float[] parent = GetRectPosition(target.transform.parent as RectTransform, false);
        pos[0] = target.transform.localPosition.y * parent[5] + parent[0];
        pos[1] = target.transform.localPosition.y * parent[5] + parent[1];
        pos[2] = target.transform.localPosition.x * parent[4] + parent[2];
        pos[3] = target.transform.localPosition.x * parent[4] + parent[3];
        pos[4] = parent[4] * target.transform.localScale.x;
        pos[5] = parent[5] * target.transform.localScale.y;
        if (own)
        {
            pos[0] = pos[0] + target.sizeDelta.y * (1.0f - target.pivot.y) * pos[5];
            pos[1] = pos[1] - target.sizeDelta.y * target.pivot.y * pos[5];
            pos[2] = pos[2] - target.sizeDelta.x * target.pivot.x * pos[4];
            pos[3] = pos[3] + target.sizeDelta.x * (1.0f - target.pivot.x) * pos[4];
        }
        return pos;
    }
    private PlayMakerFSM GetNavigatorFSM(eNavigatorType navi_type, eNavigatorBehaviourType behaviour_type)
    {
        // Returns null for a character and behaviour pair whose FSM Awake did not find.
        return m_NavigatorBehaviourFSM != null ? m_NavigatorBehaviourFSM[(int)navi_type, (int)behaviour_type] : null;
    }

    #region FSMイベント

    /* 
     * Playmakerのイベントシステム関数
     */

    public bool OnBeginDefaultTutorial()
    {
        // Starts the same Lot tutorial as OnBeginLotTutorial.
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Lot);
    }
    /// <summary>
    /// Records the running tutorial as finished, clears it and saves preferences. Progress changes
    /// and server calls happen only the first time that tutorial is finished.
    /// </summary>
    private void OnFinishedTutorial()
    {
        //!< チュートリアルスタートがなければ終了
        if (m_TutorialFlag == cnxDefine.eTutorialType.None || !cSystem.PrefMgr)
        {
            return;
        }
        //!< 終了済みか
        bool isAlreadyFinish = cSystem.PrefMgr.SaveData.IsTutorialFinished(m_TutorialFlag);
        //!< 終了済みじゃない場合
        if (!isAlreadyFinish)
        {
            //!< チュートリアル終了ステータスを登録
            cSystem.PrefMgr.SaveData.AddTutorialFlag(m_TutorialFlag);
        }
        // The flag is copied before the reset so the switch below still knows which tutorial
        // ended.
        cnxDefine.eTutorialType flag = m_TutorialFlag;
        //!< 全部リセット
        m_TutorialFlag = cnxDefine.eTutorialType.None;
        cSystem.PrefMgr.Save();
        if (!isAlreadyFinish)
        {
            // Enhance adds a fixed amount to ProgressNum with no server call. TutorialFinish sets
            // a fixed value, sends the progress and a present, makes sure an Event object exists
            // and moves the scene FSM to LOGIN. Every other tutorial adds one to ProgressNum and
            // sends it.
            switch (flag)
            {
                default:
                    //!< 対応するステータスがなくて終了済みじゃない場合は進行を+
                    cSystem.PrefMgr.UserData.Login.ProgressNum++;
                    //!< 終了時は進行度をサーバーに保存
                    cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)cSystem.PrefMgr.UserData.Login.ProgressNum);
                    cSystem.SetBehaviorLog(130001, "チュートリアル：進行_tutorial[" + cSystem.PrefMgr.UserData.Login.ProgressNum + "]");
                    break;
                case cnxDefine.eTutorialType.Enhance:
                    cSystem.PrefMgr.UserData.Login.ProgressNum += 8192;
                    break;
                case cnxDefine.eTutorialType.TutorialFinish:
                    //!< 進行度をリセットしてやってない方へ移動
                    cSystem.PrefMgr.UserData.Login.ProgressNum = 99;
                    //!< 終了時は進行度をサーバーに保存
                    cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, (int)cSystem.PrefMgr.UserData.Login.ProgressNum);
                    //!< プレゼント
                    cSystem.ServerMgr.Connect_SendPresent(this, 400, 400);
                    cSystem.SetBehaviorLog(130001, "チュートリアル：進行_tutorial[" + cSystem.PrefMgr.UserData.Login.ProgressNum + "]");
                    // The Event prefab is created only when no object named Event exists, and it
                    // is renamed so that this check finds it next time.
                    if (GameObject.Find("Event") == null)
                    {
                        GameObject asset = Instantiate(Resources.Load("Prefab/Event/Event") as GameObject);
                        asset.name = "Event";
                    }
                    cSystem.SceneCtrl.Scene.TransitionFSM("LOGIN");
                    break;
            }
        }
    }
    /// <summary>
    /// Each OnBegin method starts its tutorial through ProcTutorialStart_Sub and returns whether it
    /// started.
    /// </summary>
    public bool OnBeginFirstCheck()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Firstcheck);
    }
    public bool OnBeginHomeToPresent()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomeToPresent);
    }
    public bool OnBeginScondChallenge()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.ScondChallenge);
    }
    public bool OnBeginHomeToChallenge()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomeToChallenge);
    }
    public bool OnBeginHomeToGarage()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomeToGarage);
    }
    public bool OnBeginHomeResultToShop()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomeResultToShop);
    }
    public bool OnBeginTutorialFinish()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.TutorialFinish);
    }
    public bool OnBeginHomePressentToGarage()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomePressentToGarage);
    }
    public bool OnBeginHomeGarageToChallenge()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.HomeGarageToChallenge);
    }
    public bool OnBeginEnhanceTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Enhance);
    }
    public void OnEnhanceTutorialSetup()
    {
    }
    public bool OnBeginBuildingTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Building);
    }
    public bool OnBeginEquipTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Equip);
    }
    public bool OnBeginLotTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Lot);
    }
    public bool OnBeginMission1Tutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Mission1);
    }
    public bool OnBeginMission2Tutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Mission2);
    }
    public bool OnBeginPresentTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Present);
    }
    public bool OnBeginResult01Tutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Result01);
    }
    public bool OnBeginResult02Tutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Result02);
    }
    public bool OnBeginLobbyTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Lobby);
    }
    public bool OnBeginMenuTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Menu);
    }
    public bool OnBeginTravelDiaryTutorial()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.TravelDiary);
    }
    public bool OnBeginSynthesis()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Synthesis);
    }
    public bool OnBeginTour()
    {
        return ProcTutorialStart_Sub(cnxDefine.eTutorialType.Tour);
    }
    /// <summary>
    /// A pinned anchor is wrapped in a one-element array. Without one, the mascot goes to the
    /// nearest of all suggest anchors.
    /// </summary>
    private void OnMascotToItem()
    {
        //!< 操作対象が指定されていればそこを、されていなければくまなくまわる
        SetTargetPosition(m_TargetSuggestAnchor ? new Transform[] { m_TargetSuggestAnchor } : m_SuggestAnchors);
    }
    /// <summary>
    /// Makes the same choice among the current speaker's popup anchors.
    /// </summary>
    private void OnMascotToNavi()
    {
        //!< 操作対象が指定されていればそこを、されていなければくまなくまわる
        SetTargetPosition(m_TargetNaviAnchor[(int)m_EnableNavigatorType] ? new Transform[] { m_TargetNaviAnchor[(int)m_EnableNavigatorType] } : m_PopupAnchors[(int)m_EnableNavigatorType]);
    }
    /// <summary>
    /// Runs the queued actions once and then removes them, so each deferred action fires for one
    /// open only.
    /// </summary>
    private void OnPopupOpened()
    {
        if (PopupOpenedEvent != null)
        {
            PopupOpenedEvent.Invoke();
            PopupOpenedEvent.RemoveAllListeners();
        }
    }
    /// <summary>
    /// Runs and clears the close queue in the same way. This is where an open event queued by
    /// OpenPopup is finally sent.
    /// </summary>
    private void OnPopupClosed()
    {
        if (PopupClosedEvent != null)
        {
            PopupClosedEvent.Invoke();
            PopupClosedEvent.RemoveAllListeners();
        }
    }
    #endregion

    /// <summary>
    /// GUIにパラメータが変更されたら呼ばれる
    /// </summary>
    private void OnValidate()
    {
        // Writes inspector values and shared object links into the FSMs. Awake calls it, and Unity
        // also calls it in the editor when a serialized value changes.
        if (m_PopupFSM)
        {
            FsmFloat popUpActionTime = m_PopupFSM.FsmVariables.GetFsmFloat(eDefine.Popup_ActionTime.GetLabel());
            if (popUpActionTime != null)
            {
                popUpActionTime.Value = m_PopupActionTime;
            }
            FsmGameObject popupNavigator = m_PopupFSM.FsmVariables.GetFsmGameObject(eDefine.Popup_Body.GetLabel());
            if (popupNavigator != null && !popupNavigator.IsNone && popupNavigator.Value)
            {
                // Body fills slot 0 (Haruka) and Body2 fills slot 1 (Nozomi) of m_PopupBodyText.
                m_PopupBodyText[0] = popupNavigator.Value.GetComponent<Text>();
            }
            FsmGameObject popupNavigator2 = m_PopupFSM.FsmVariables.GetFsmGameObject(eDefine.Popup_Body2.GetLabel());
            if (popupNavigator2 != null && !popupNavigator2.IsNone && popupNavigator2.Value)
            {
                m_PopupBodyText[1] = popupNavigator2.Value.GetComponent<Text>();
            }
        }
        if (m_MascotFSM)
        {
            FsmFloat mascotMoveTime = m_MascotFSM.FsmVariables.GetFsmFloat(eDefine.Mascot_MoveTime.GetLabel());
            if (mascotMoveTime != null)
            {
                mascotMoveTime.Value = m_MascotMoveTime;
            }
            FsmGameObject item = m_MascotFSM.FsmVariables.GetFsmGameObject(eDefine.Mascot_Item.GetLabel());
            if (item != null)
            {
                // Links the pointer item, and further down this controller's GameObject, into the
                // mascot FSM's variables.
                item.Value = m_VisibleItem.gameObject;
            }
            FsmGameObject body = m_MascotFSM.FsmVariables.GetFsmGameObject(eDefine.Mascot_Body.GetLabel());
            if (body != null && !body.IsNone && body.Value)
            {
                m_MascotBodyText = body.Value.GetComponent<cText>();
            }
            FsmGameObject parent = m_MascotFSM.FsmVariables.GetFsmGameObject(eDefine.Mascot_Parent.GetLabel());
            if (parent != null)
            {
                parent.Value = gameObject;
            }
            if (m_PopupFSM)
            {
                // Copies the popup's two navigator objects into the mascot FSM's Navi and Navi2
                // variables, skipping any that are unset.
                FsmGameObject navigator = m_PopupFSM.FsmVariables.GetFsmGameObject(eDefine.Popup_Navi.GetLabel());
                if (navigator != null && !navigator.IsNone && navigator.Value)
                {
                    FsmGameObject navigator2 = m_MascotFSM.FsmVariables.GetFsmGameObject(eDefine.Mascot_Navi.GetLabel());
                    if (navigator2 != null)
                    {
                        navigator2.Value = navigator.Value;
                    }
                }
                FsmGameObject navigator3 = m_PopupFSM.FsmVariables.GetFsmGameObject(eDefine.Popup_Navi2.GetLabel());
                if (navigator3 != null && !navigator3.IsNone && navigator3.Value)
                {
                    FsmGameObject navigator4 = m_MascotFSM.FsmVariables.GetFsmGameObject(eDefine.Mascot_Navi2.GetLabel());
                    if (navigator4 != null)
                    {
                        navigator4.Value = navigator3.Value;
                    }
                }
            }
        }
    }
}
