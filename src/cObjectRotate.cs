/*
 * Spins obj about the world Z axis while one finger drags. The sign of each drag component depends
 * on which quadrant the touch lies in relative to this component's transform, so circling that
 * point turns obj; Began and Ended only log.
 */
using UnityEngine;

public class cObjectRotate : cMonoBehaviourEx
{

    public GameObject obj;
    public float speed = 0.05f;

    void Update()
    {
        if ( Input.touchCount > 0 )
        {
            Touch t = Input.GetTouch( 0 );

            switch ( t.phase )
            {
                // 触れたとき
                case TouchPhase.Began:
                    Debug.Log( "touch  Panel start" );
                    break;
                // 触れながらスライドしたとき
                case TouchPhase.Moved:

                    // タッチの現在地座標を取得する
                    Vector2 mousePositionOnScreen = new Vector2( t.position.x, t.position.y );

                    // スクリーン座標からワールド座標に変換する
                    Vector2 mousePositionOnWorld = Camera.main.ScreenToWorldPoint( mousePositionOnScreen );
                    
                    float rotSpeed = 0f;

                    // deltaPosition is this frame's movement in pixels; with the default speed
                    // 0.05, a 10-pixel drag gives 5 degrees.
                    float rot_x = t.deltaPosition.x * speed * 10;
                    float rot_y = t.deltaPosition.y * speed * 10;

                    // Example: a touch below-left of the transform dragged 4 pixels right and none
                    // up gives rot_x 2 and rotSpeed -2, while the same drag above-left gives +2.
                    if ( transform.position.x > mousePositionOnWorld.x )
                    {

                        if( transform.position.y > mousePositionOnWorld.y )
                        {
                            rotSpeed = -rot_y - rot_x;
                        }
                        else
                        {
                            rotSpeed = -rot_y + rot_x;
                        }
                        

                    }
                    else
                    {

                        if( transform.position.y > mousePositionOnWorld.y )
                        {
                            rotSpeed = rot_y - rot_x;
                        }
                        else
                        {
                            rotSpeed = rot_y + rot_x;
                        }

                    }

                    // obj turns about its own pivot, whatever point the quadrants are measured
                    // from.
                    obj.transform.Rotate( 0, 0, rotSpeed , Space.World );

                    break;
                // 指が離れたとき
                case TouchPhase.Ended:
                    Debug.Log( "touch  Panel end" );
                    break;
            }
        }
    }


}
