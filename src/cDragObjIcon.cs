/*
 * Plays a short pop each time the object is enabled. The scale rises from 1 to 1.4 and then
 * settles to 1.2, counted in frames rather than in time, and OnDisable puts it back to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cDragObjIcon : MonoBehaviour
{
    // マックスアニメーション数
    private const int MAX_ANIM_FRAME = 2;

    private int m_Step = 0;
    
    private int m_Count = 0;

	// Use this for initialization
	void Start ()
    {
	
	}

	// Update is called once per frame
	void Update ()
    {
	    switch(m_Step)
        {
            case 0:
                {
                    // time runs 0, 0.5, 1, then 1.5 on successive frames. Each phase therefore
                    // lasts four frames, and its last frame is clamped to 1 before the next step
                    // begins.
                    float time = (float)m_Count / MAX_ANIM_FRAME;
                    m_Count  += 1;
                    if (time > 1.0f)
                    {
                        time = 1.0f;
                        m_Step += 1;
                        m_Count = 0;
                    }

                    float scale = Mathf.Lerp(1.0f, 1.4f, time);
                    gameObject.SetLocalScale(new Vector3(scale, scale, 1.0f));
                }
                break;
            case 1:
                {
                    float time = (float)m_Count / MAX_ANIM_FRAME;
                    m_Count += 1;
                    if (time > 1.0f)
                    {
                        time = 1.0f;
                        // Step 2 matches no case, so the scale holds at 1.2 until the object is
                        // disabled and enabled again.
                        m_Step += 1;
                    }
                    float scale = Mathf.Lerp(1.4f, 1.2f, time);
                    gameObject.SetLocalScale(new Vector3(scale, scale, 1.0f));
                }
                break;
        }
	}

    void OnEnable()
    {
        m_Step = 0;
        m_Count = 0;
    }

    void OnDisable()
    {
        gameObject.SetLocalScale(new Vector3(1.0f, 1.0f, 1.0f));
    }
}
