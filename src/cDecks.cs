/*
 * cDeck holds five card-id slots for one deck. cDecks keeps one cDeck per eDeckId name, and index
 * 0 (IdNone) is never searched. ExchangeCard swaps two ids between any two slots of decks 1 to 3.
 */
using ick;
using System;
using UnityEngine;

public class cDeck {
    public int DeckId;

    public const int CARDIDX_NONE = -1;
    public const int CARDIDX_MAX = 5;    // 一つの編成デックの最大数
    /// <summary>
    /// Unset slots keep the int default of 0.
    /// </summary>
    private int[]   m_UserTrainCardId = new int[CARDIDX_MAX];

    /// <summary>
    /// idx must be between 0 and 4; any other value throws IndexOutOfRangeException.
    /// </summary>
    public void SetUserTrainCardId( int idx , int user_train_crad_id ) { m_UserTrainCardId[ idx ] = user_train_crad_id;    }
    public int GetUserTrainCardId( int idx ){ return m_UserTrainCardId[ idx ]; }
    
    // 指定されたID のものが編成デックの何番目に入っているか探す
    public int Find( int id )
    {
        // Returns the first matching slot, so a later duplicate of the same id is never reported.
        for( int i = 0 ; i < m_UserTrainCardId.Length ; i++ )
        {
            if( m_UserTrainCardId[ i ] != id )
                continue;
            return i;
        }
        return CARDIDX_NONE;
    }
}

/// <summary>
/// デック編成情報のコレクション
/// </summary>
public class cDecks
{
    public enum eDeckId
    {
        IdNone = 0,
        Id1,
        Id2,
        Id3,
    }

    // 指定されたIDの編成デックを取得
    public cDeck GetDeck( int id ) { return m_Decks[ id ]; }

    // 編成デック内で２枚のカード交換を行う
    public bool ExchangeCard( int id_a, int id_b )
    {
        // 交換元カードを探す
        for( int i = 1 ; i < Enum.GetNames( typeof( eDeckId ) ).Length ; i++ )
        {
            // Example: id_a sits in deck 1, slot 2, and id_b in deck 3, slot 0. The swap leaves
            // deck 1 slot 2 holding id_b and deck 3 slot 0 holding id_a, and returns true. i may
            // equal j, so both cards can be in the same deck.
            int a = m_Decks[ i ].Find( id_a );
            if( a == cDeck.CARDIDX_NONE )
                continue;

            // 交換先から探す
            for( int j = 1 ; j < Enum.GetNames( typeof( eDeckId ) ).Length ; j++ )
            {
                int b = m_Decks[ j ].Find( id_b );
                if( b != cDeck.CARDIDX_NONE )
                {
                    m_Decks[ i ].SetUserTrainCardId( a , id_b );
                    m_Decks[ j ].SetUserTrainCardId( b , id_a );
                    return true;
                }
            }
        }            
        return false;
    }

    /// <summary>
    /// The array has four entries, one per eDeckId name, so GetDeck(0) reaches the IdNone entry.
    /// </summary>
    cDeck[] m_Decks = Ary.New<cDeck>(Enum.GetNames(typeof(eDeckId)).Length);    // デックのデータ 
}
