/*
 * A list-backed collection of the user's train cards, searched and removed by UserTrainCardId or
 * by object reference.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザの車両カード
/// </summary>
public class cUserTrainCards
{
    //--------------------------------------------//
    //	クラス内定数                              //
    //--------------------------------------------//
    //--------------------------------------------//
    //	クラス内変数                              //
    //--------------------------------------------//
    private const int CARD_ID_START = 1;    // カードIDのスタート

    /// <summary>
    /// Cards are kept in insertion order; duplicate cards and repeated ids are allowed.
    /// </summary>
    private List<cUserTrainCard> m_Cards    = new List<cUserTrainCard>();   // ユーザの車両カード
	int CardCount = 0;

    //--------------------------------------------//
    //	クラス外参照関数                          //
    //--------------------------------------------//
    //-----------------------------------------------------------
    // 概	要: 保有カードを取得する
    //-----------------------------------------------------------
    public cUserTrainCard GetCard( int id )
    {
        // A linear search that returns the first card whose UserTrainCardId equals id, or null
        // when none does.
        cUserTrainCard found = m_Cards.Find( (cUserTrainCard card) =>
        {
            return card.UserTrainCardId == id;
        });

        return found;
    }

    //-----------------------------------------------------------
    // 概	要: 保有カードを追加する
    //-----------------------------------------------------------
    public void AddCard(cUserTrainCard card)
    {
        if (card != null)
		{
			// CardCount only grows: neither RemoveCard overload lowers it, so getCardMax returns
			// the number of cards ever added rather than the current size.
			CardCount++;
			m_Cards.Add(card);
		}
    }

    //-----------------------------------------------------------
    // 概	要: 保有カードをクラスで削除する
    //-----------------------------------------------------------
    public void RemoveCard( cUserTrainCard card )
    {
        if ( card != null )
        {
            // List.Remove drops only the first matching entry and does nothing if the card is
            // absent.
            m_Cards.Remove( card );
        }
    }

    //-----------------------------------------------------------
    // 概	要: 保有カードをIDで削除する
    //-----------------------------------------------------------
    public void RemoveCard(int id)
    {
        // With duplicate ids, only the first match is removed per call.
        cUserTrainCard card = GetCard( id );

        if ( card != null )
        {
            RemoveCard( card );
        }
    }
	
	public cUserTrainCard[] GetCards()
	{
		// Returns a new array, so changing the array does not change the list, although the card
		// objects themselves are shared.
		return m_Cards.ToArray();
	}

	public int getCardMax()
	{
		return CardCount;
	}
}
