using UnityEngine;

/// <summary>
/// 遷移シーンの読込状態示唆表示 (the loading indicator of the Transition scene). The scene only
/// tests that it is there before it works out the loading progress; what it shows is set up on
/// the object itself.
/// </summary>
[AddComponentMenu("Scripts/UI/TransitionLoading")]
public class cTransitionLoading : cMonoBehaviourEx
{
}
