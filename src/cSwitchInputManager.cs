/*
 * Singleton that keeps a list of registered cSwitchBtn_uGuiOnClick buttons and an animation-focus
 * flag. Adding or removing a button runs CheckswbOnClick, whose body is empty.
 */
using System.Collections.Generic;
using Library.DesignPattern;
using HutongGames.PlayMaker;

public class cSwitchInputManager : cSingleton<cSwitchInputManager>
{
    public enum eSwitchButton
    {
        Ok,
        Cancel,
        X,
        Y
    };

    bool     bAnimFocus = false;

    /// <summary>
    /// A plain List: the same button can be added twice, and Remove drops only the first match.
    /// </summary>
    List<cSwitchBtn_uGuiOnClick> m_swbUgOnClick = new List<cSwitchBtn_uGuiOnClick>();

    public bool GetAnimFocus()
    {
        return bAnimFocus;
    }

    public void SetswbUgOnClick(cSwitchBtn_uGuiOnClick swbOnClick)
    {
        m_swbUgOnClick.Add(swbOnClick);
        CheckswbOnClick();
    }

    public void DeleteSwbOnClick(cSwitchBtn_uGuiOnClick swbOnClick)
    {
        m_swbUgOnClick.Remove(swbOnClick);
        CheckswbOnClick();
    }

    void CheckswbOnClick()
    {
    }


}
