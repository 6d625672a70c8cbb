/*
 * Writes a float into a UI Text, formatted with fmt when given, so "F1" turns 2.34 into 2.3.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TextExt
{
    public static void Text( this Text ths, float val, string fmt = null )
    {
        if ( fmt == null )
        {
            ths.text = val.ToString( );
        }
        else
        {
            ths.text = val.ToString( fmt );
        }
    }
}
