/// <summary>
/// 行動ログの定義.
/// </summary>
public static class cCSVManager
{
    /// <summary>
    /// 行動ログのID (SetBehaviorLog の action_id): the garage scenes are 5xxxxx (500 garage and
    /// deck, 520 remodel, 530 retirement, 540 museum, 550 synthesis) and end in the number of the name.
    /// </summary>
    public static class eLogArea
    {
        public const int GarageScene_001        = 500001;   // 車庫：遷移
        public const int GarageScene_002        = 500002;   // 編成：遷移
        public const int GarageScene_004        = 500004;   // 編成：編成完了
        public const int RemodelingScene_002    = 520002;   // 改造：遷移
        public const int RemodelingScene_004    = 520004;   // 改造：終了
        public const int RemodelingScene_005    = 520005;   // 改造：実行
        public const int RetirementScene_002    = 530002;   // 引退：遷移
        public const int RetirementScene_004    = 530004;   // 引退：実行
        public const int MuseumScene_001        = 540001;   // 博物館：遷移
        public const int SynthesisScene_006     = 550006;   // 合成：実行
    }
}
