/*
 * Holds fixed, in-code garage data: a shared table of six rank rows and a table of 28 train cards,
 * searched by Id through GetTrainCard. Both arrays are static and built once when the class is
 * first used. m_TrainCardRank must stay declared above m_TrainCard, because static initializers
 * run in textual order and the cards would otherwise store a null Rank. Callers get the shared
 * card instances themselves.
 */
using UnityEngine;

//ダミーデータ.
public class cGrageDummyData : cMonoBehaviourEx {
	/// <summary>
	/// Row 0 is an empty placeholder with zero values. From rank 1 to 5, Cost rises by 100 and
	/// ItemNum by 1 while EPower falls by 1; for example, rank 3 sells for 300, needs 3 of its part
	/// and 8 power.
	/// </summary>
	private static readonly cDummyTrainCardRank[] m_TrainCardRank = new cDummyTrainCardRank[]{	//一旦列車カードのランク情報を仮で作る.
		new cDummyTrainCardRank(0, string.Empty, 0, 0),	//0.
		new cDummyTrainCardRank(100, "ねじ", 1, 10),	//1.
		new cDummyTrainCardRank(200, "歯車", 2, 9),	//2.
		new cDummyTrainCardRank(300, "ボルト", 3, 8),	//3.
		new cDummyTrainCardRank(400, "ナット", 4, 7),	//4.
		new cDummyTrainCardRank(500, "釘", 5, 6),	//5.
	};

	//列車カードのダミーデータ.
	private static readonly cDummyTrainCard[] m_TrainCard = new cDummyTrainCard[]{
		new cDummyTrainCard(0,"車両0","0駅～0駅","経路0","0",1,m_TrainCardRank,"0","0～1"),	//0.
		new cDummyTrainCard(1,"車両A","A駅～A'駅","経路A","北海道",1,m_TrainCardRank,"10","1～10"),	//1.
		new cDummyTrainCard(2,"車両B","B駅～B'駅","経路B","青森県",1,m_TrainCardRank,"20","11～20"),	//2.
		new cDummyTrainCard(3,"車両C","C駅～C'駅","経路C","岩手県",2,m_TrainCardRank,"30","21～30"),	//3.
		new cDummyTrainCard(4,"車両D","D駅～D'駅","経路D","宮城県",3,m_TrainCardRank,"40","31～40"),	//4.
		new cDummyTrainCard(5,"車両E","E駅～E'駅","経路E","秋田県",1,m_TrainCardRank,"50","41～50"),	//5.
		new cDummyTrainCard(6,"車両F","F駅～F'駅","経路F","山形県",1,m_TrainCardRank,"60","51～60"),	//6.
		new cDummyTrainCard(7,"車両G","G駅～G'駅","経路G","福島県",2,m_TrainCardRank,"70","61～70"),	//7.
		new cDummyTrainCard(8,"車両H","H駅～H'駅","経路H","茨城県",3,m_TrainCardRank,"80","71～80"),	//8.
		new cDummyTrainCard(9,"車両I","I駅～I'駅","経路I","栃木県",1,m_TrainCardRank,"90","81～90"),	//9.
		new cDummyTrainCard(10,"車両J","J駅～J'駅","経路J","群馬県",1,m_TrainCardRank,"100","91～99"),	//10.
		new cDummyTrainCard(11,"車両K","K駅～K'駅","経路K","埼玉県",2,m_TrainCardRank,"110","1～10"),	//11.
		new cDummyTrainCard(12,"車両L","L駅～L'駅","経路L","千葉県",3,m_TrainCardRank,"120","11～20"),	//12.
		new cDummyTrainCard(13,"車両M","M駅～M'駅","経路M","東京都",1,m_TrainCardRank,"130","21～30"),	//13.
		new cDummyTrainCard(14,"車両N","N駅～N'駅","経路N","神奈川県",1,m_TrainCardRank,"140","31～40"),	//14.
		new cDummyTrainCard(15,"車両O","O駅～O'駅","経路O","新潟県",2,m_TrainCardRank,"150","41～50"),	//15.
		new cDummyTrainCard(16,"車両P","P駅～P'駅","経路P","富山県",3,m_TrainCardRank,"160","51～60"),	//16.
		new cDummyTrainCard(17,"車両Q","Q駅～Q'駅","経路Q","石川県",0,m_TrainCardRank,"170","61～70"),	//17.
		new cDummyTrainCard(18,"車両R","R駅～R'駅","経路R","福井県",1,m_TrainCardRank,"180","71～80"),	//18.
		new cDummyTrainCard(19,"車両S","S駅～S'駅","経路S","山梨県",2,m_TrainCardRank,"190","81～90"),	//19.
		new cDummyTrainCard(20,"車両T","T駅～T'駅","経路T","長野県",3,m_TrainCardRank,"200","91～99"),	//20.
		new cDummyTrainCard(21,"車両U","U駅～U'駅","経路U","岐阜県",0,m_TrainCardRank,"210","1～10"),	//21.
		new cDummyTrainCard(22,"車両V","V駅～V'駅","経路V","静岡県",1,m_TrainCardRank,"220","21～30"),	//22.
		new cDummyTrainCard(23,"車両W","W駅～W'駅","経路W","愛知県",2,m_TrainCardRank,"230","31～40"),	//23.
		new cDummyTrainCard(24,"車両X","X駅～X'駅","経路X","三重県",3,m_TrainCardRank,"240","41～50"),	//24.
		new cDummyTrainCard(25,"車両Y","Y駅～Y'駅","経路Y","滋賀県",0,m_TrainCardRank,"260","51～60"),	//25.
		new cDummyTrainCard(26,"車両Z","Z駅～Z'駅","経路Z","京都府",1,m_TrainCardRank,"270","61～70"),	//26.
		new cDummyTrainCard(27,"車両\n追加",string.Empty,string.Empty,string.Empty,0,m_TrainCardRank,string.Empty,string.Empty),	//27.
	};

	//列車カードのランクのダミーデータのクラス.
	public class cDummyTrainCardRank {
		public cDummyTrainCardRank(int cost, string item, int item_num, int e_power) {
			Cost = cost;
			Item = item;
			ItemNum = item_num;
			EPower = e_power;
		}

		public int Cost { get; private set; }	//売却額.
		public string Item { get; private set; }	//必要メンテンナンス部品.
		public int ItemNum { get; private set; }	//必要メンテンナンス数.
		public int EPower { get; private set; }	//必要電力.
	}

	//列車カードのダミーデータのクラス.
	public class cDummyTrainCard {
		/// <summary>
		/// Rank keeps the array reference it is given, so every card built here points at the same
		/// m_TrainCardRank table and a change to it shows on all cards. Power and Roulet are kept
		/// as display strings, such as "1～10", not as numbers.
		/// </summary>
		public cDummyTrainCard(int id, string name, string section, string route, string prefecture, int train_type, cDummyTrainCardRank[] rank, string power,string roulet) {
			Id = id;
			TrainName = name;
			Section = section;
			Route = route;
			Prefecture = prefecture;
			TrainType = train_type;
			Rank = rank;
			Power = power;
            Roulet = roulet;
		}

		public int Id { get; private set; }	//ID.
		public string TrainName { get; private set; }	//列車名.
		public string Section { get; private set; }	//路線名.
		public string Route { get; private set; }	//経路名.
		public string Prefecture { get; private set; }	//県名.
		/// <summary>
		/// This is a plain int; the table uses 0 to 3, which match eTrainType's positions when
		/// cast, so 2 is LimitedExpress.
		/// </summary>
		public int TrainType  { get; private set; }	//種別.
		public cDummyTrainCardRank[] Rank { get; private set; }	//ランク情報.
		public string Power  { get; private set; }	//電力.
        public string Roulet { get; private set; }  //ルーレット番号.

        /// <summary>
        /// The members take the default values 0 to 3 in declaration order, so reordering them
        /// changes what every stored TrainType means.
        /// </summary>
        public enum eTrainType {
            NomalTrain,	//普通列車.
            RapidTrain,	//急行列車.
            LimitedExpress,	//特急列車.
            BulletTrain,	//新幹線.
        };
    }

	//作成済みの車両からパラメーターを検索する.
	public static cDummyTrainCard GetTrainCard(int id) {
		// The search compares each card's Id rather than using id as an array index, so it does
		// not depend on where a card sits in the array. If two cards share an Id, the first one in
		// the array is returned.
		for (int i = 0; i < m_TrainCard.Length; i++) {
			if (m_TrainCard[i].Id == id) {
				return m_TrainCard[i];
			}			
		}
		// An Id that matches no card, such as -1 or 28, gives null, so callers must check the
		// result before reading its properties.
		return null;
	}
}
