/*
 * Adds nothing to cScene; DisallowMultipleComponent limits each GameObject to one instance.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DceneLogin : cScene {
}
