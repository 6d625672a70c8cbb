/*
 * Empty component that can be attached only once per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class cTrain : MonoBehaviour {
}
