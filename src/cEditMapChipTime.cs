/*
 * A Unity component, allowed once per GameObject, that holds an item id and a flag. Update returns
 * at once while the flag is false, and the flag starts true. SetNokoriTime takes no arguments and
 * changes no state.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class cEditMapChipTime : MonoBehaviour
{
    int m_ItemId;

    bool get_ok_flag = true;


    //--------------------------------------------------
    // 概	要:初期化
    //--------------------------------------------------
    void Start()
    {

    }

    //--------------------------------------------------
    // 概	要: 毎フレームの更新
    //--------------------------------------------------
    void Update()
    {
        if (!get_ok_flag)
        {
            return;
        }
    }

    //--------------------------------------------------
    // 概	要: 吸引の残り時間の表示
    //--------------------------------------------------
    public void SetNokoriTime()
    {
    }

}
