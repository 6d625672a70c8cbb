/*
 * Loads every sprite in the named atlas and picks the one named atlas_idx. For example, "num" and
 * 3 give "num_3". If no sprite matches, Array.Find returns null and the Image gets no sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class cSpriteChar : MonoBehaviour
{
    public cSpriteChar() { }

    public void SetChar(string atls_name, int idx, Color color)
    {
        string sprite_name = atls_name + "_" + idx;

        Image my_image = GetComponent<Image>();
        // The Image component must be on the same GameObject.
        Sprite[] sprites = Resources.LoadAll<Sprite>( "Texture/UI/atlas/" + atls_name );
        Sprite my_sprite = Array.Find(sprites, (sprite) => sprite.name.Equals(sprite_name));

        my_image.sprite = my_sprite;
        my_image.color = color;
    }
    public void SetChar(string atls_name, string idx, Color color)
    {
        string sprite_name = atls_name + "_" + idx;
       
        Image my_image = GetComponent<Image>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/" + atls_name);
        Sprite my_sprite = Array.Find(sprites, (sprite) => sprite.name.Equals(sprite_name));

        my_image.sprite = my_sprite;
        my_image.color = color;
    }
}
