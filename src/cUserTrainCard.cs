/*
 * A plain data record for one train card the user owns, cloneable through System.ICloneable. Both
 * constructors, and Clone through its constructor call, go through SetData. After construction,
 * SetData is the only way to change the two ids and the acquisition date, while Rank, NewFlag and
 * DeckId can also be set directly.
 */
using UnityEngine;

/// <summary>
/// ユーザが持っている車両カード
/// </summary>
public class cUserTrainCard : System.ICloneable
{
    /// <summary>
    /// Ranks 1 to 5, with 0 meaning invalid; the Rank property is a plain int and is not checked
    /// against this range.
    /// </summary>
    public enum eRank
    {
        RankInvalid = 0,  // ランク無効
        Rank1 = 1,  // 1ランク
        Rank2 = 2,  // 2ランク
        Rank3 = 3,  // 3ランク
        Rank4 = 4,  // 4ランク
        Rank5 = 5,  // 5ランク
    };

    /// <summary>
    /// Equal to the ids that the parameterless constructor sets.
    /// </summary>
    public const int ID_NONE = 0;

    public cUserTrainCard()
    {
        // An empty card: both ids, rank and deck are 0, the card is not new and the date is empty;
        // a rank of 0 matches RankInvalid.
        SetData(0, 0, 0, false, 0, string.Empty);
    }

    //-----------------------------------------------------------
    // 概	要: パラメータ付きコンストラクタ
    //-----------------------------------------------------------
    /// <summary>
    /// パラメータ付きコンストラクタ.
    /// </summary>
    /// <param name="user_train_card_id">ユーザ所持カードid.</param>
    /// <param name="train_card_id">カードid.</param>
    /// <param name="rank">ランク.</param>
    /// <param name="new_flag">ニューフラグ.</param>
    /// <param name="dexk_id">デッキid.</param>
    /// <param name="get_date">獲得日.</param>
    public cUserTrainCard(
        int user_train_card_id, 
        int train_card_id,
        int rank, 
        bool new_flag, 
        int dexk_id, 
        string get_date
        )
    {
        SetData(user_train_card_id, train_card_id, rank, new_flag, dexk_id, get_date);
    }

    public int UserTrainCardId
    {
        get;
        private set;
    }
    public int TrainCardId
    {
        get;
        private set;
    }
    public int Rank
    {
        get;
        set;
    }
    public bool NewFlag
    {
        get;
        set;
    }
    public int DeckId          
    {
        get;
        set;
    }
    public string GetDate
    {
        get;
        private set;
    }


    //-----------------------------------------------------------
    // 概	要: コピークローン
    //-----------------------------------------------------------
    public object Clone()
    {
        //クローンを作成
        return new cUserTrainCard(
            this.UserTrainCardId,
            this.TrainCardId,
            this.Rank,
            this.NewFlag,
            this.DeckId,
            this.GetDate
            );
    }

    //-----------------------------------------------------------
    // 概	要: データセット
    //-----------------------------------------------------------
    public void SetData(
        int user_train_card_id,
        int train_card_id,
        int rank, 
        bool new_flag, 
        int dexk_id, 
        string get_date
        )
    {
        // Values are assigned exactly as given, with no range or null checks, so a null get_date
        // is stored as null.
        this.UserTrainCardId = user_train_card_id;
        this.TrainCardId = train_card_id;
        this.Rank        = rank;
        this.NewFlag     = new_flag;
        this.DeckId      = dexk_id;
        this.GetDate     = get_date;
    }
}
