/*
 * An empty component deriving from cMonoBehaviourEx, with no members of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class cSwitchBtn_uGuiOnClick : cMonoBehaviourEx{

}
