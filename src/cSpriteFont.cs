/*
 * Draws text as a row of sprite characters. SetText destroys the current children, creates one
 * SpriteChar prefab per character spaced FONT_SIZE apart, and has each one's cSpriteChar show a
 * sprite from the m_AtlsName atlas in m_Color. It then shifts the row from its recorded left
 * position to match the alignment. SetAtlsName and SetColor affect only later SetText calls.
 */
using ick;
using UnityEngine;

public class cSpriteFont : MonoBehaviour
{
    enum eType
    {
        eLeft,
        eCenter,
        eRight
    }
    //atls名
    [SerializeField] eType m_Type;
    [SerializeField] float FONT_SIZE = 16f;
    [SerializeField] string m_AtlsName = string.Empty;
    [SerializeField] Color m_Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// A digit is converted to its position in this string, so '7' becomes index 7 and the sprite
    /// name atlas_7.
    /// </summary>
    static string _decode = "0123456789";
    Vector3 my_pos = new Vector3(0, 0, 0);
    bool my_pos_recorded = false;
    void Start()
    {
    }
    public void SetAtlsName(string name)
    {
        m_AtlsName = name;
    }
    public void SetColor(Color color)
    {
        m_Color = color;
    }

    public void SetText(string text)
    {
   
        int i = 0;    //1文字ずつを完成させる

        //背景を除く子オブジェクトを削除
       for (int j = 0; j < transform.childCount; j++)
           Destroy(transform.GetChild(j).gameObject);

       // The first call records the left
       // edge, and later calls move back to it before aligning again.
       if (my_pos_recorded) {
           //一度左端に戻しとく
           transform.localPosition = my_pos;
       }
       else {
           // The left-edge position is recorded only on the first call, so alignment shifts never
           // build up across repeated calls.
           my_pos = transform.localPosition;
           my_pos_recorded = true;
       }
       
       foreach (char str in text) // 文字列を1文字ごとに分ける
       {
           GameObject go = null;
           var obj = Resources.Load("Prefab/UI/SpriteChar") as GameObject;
           // The i-th character is placed at x = i * FONT_SIZE inside this object.
           Vector3 pos = new Vector3((i) * FONT_SIZE, 0, 0);

           go = Instantiate(obj);
           go.transform.SafeSetParent(transform);
           go.transform.localPosition = pos;
           go.transform.localScale = new Vector3(1f, 1f, 1f);
           go.GetComponent<RectTransform>().SetSizeDelta(new Vector3(FONT_SIZE, FONT_SIZE));

           var cChar = go.GetComponent<cSpriteChar>();
           if (str == '-' || str == '+')
           {
               // '-' and '+' select sprites by the character itself, giving names like atlas_-.
               string ch = str.ToString();
               cChar.SetChar(m_AtlsName, ch, m_Color);
           }
           else
           {
               var index = _decode.IndexOf(str);
               cChar.SetChar(m_AtlsName, index, m_Color);
           }

           i++;
       }
        // Example: "123" with FONT_SIZE 16 places characters at 0, 16 and 32, so num is 32. Center
        // alignment moves the row left by 16, right alignment moves it left by 32, and left
        // alignment does not move it.
        float num = FONT_SIZE * (i - 1);
        if (m_Type == eType.eCenter)
            transform.SetLocalPositionX(my_pos.x - (num / 2));
        else if (m_Type == eType.eRight)
            transform.SetLocalPositionX(my_pos.x - num);
    }

}
