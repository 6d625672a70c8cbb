/*
 * Copies the rotation of the camera about to render this object onto it, so it faces each camera
 * that draws it.
 */
using UnityEngine;

public class cSimpleBillboard : MonoBehaviour {

    void OnWillRenderObject( ){

        transform.rotation = Camera.current.transform.rotation;
    }
}
