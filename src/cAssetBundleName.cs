/*
 * Defines a flat table of string constants, each a lower-case, slash-separated path such as
 * "traincard/traincard/train_card_0001", so other code can name these paths by identifier instead
 * of retyping the text. There are no methods, fields with state, or call order here; callers read
 * the constants directly, and because they are const the compiler copies each value into every
 * caller at build time. Entries are grouped by their first path segment (avatar, gacha, maingame,
 * scene, train, traincard). Most identifiers spell their value in upper case with each separator
 * written as a double underscore; the two avatar entries are the exception, since they leave out
 * the value's _02 suffix.
 */
using UnityEngine;

/// <summary>
/// Being static, the class cannot be instantiated or derived from, so it only scopes the names and
/// callers write cAssetBundleName.SCENE__S_M_INIT. Every member is a const string, which the C#
/// compiler substitutes into each use site at build time. Editing a value here reaches a caller
/// only when that caller is compiled again. The constants can also serve as switch case labels,
/// attribute arguments and default parameter values, where static readonly fields could not.
/// </summary>
public static class cAssetBundleName {
	/// <summary>
	/// The value ends in _02 but the identifier does not, so this entry breaks the rule that the
	/// identifier spells the value: AVATAR__AVATAR_ALL gives "avatar/avatar_all_02", not
	/// "avatar/avatar_all". Code that rebuilds a value from an identifier's text, or searches the
	/// table by identifier, has to treat the avatar pair as exceptions.
	/// </summary>
	public const string AVATAR__AVATAR_ALL = "avatar/avatar_all_02";
	/// <summary>
	/// Shares the _02 suffix with the entry above and leaves it out of the identifier in the same
	/// way. The two values differ only in the segment after "avatar/avatar_". The suffix travels
	/// inside the constant, so callers never repeat it and pick between the two by identifier
	/// alone.
	/// </summary>
	public const string AVATAR__AVATAR_FACE = "avatar/avatar_face_02";
	/// <summary>
	/// The three banner values run from 0001 to 0003 with four-digit zero padding, and the padding
	/// is part of the text. A value built at run time from the integer 2 equals GACHA__BANNER__0002
	/// only if it is formatted to four digits. For example, 2.ToString("D4") yields "0002", and
	/// "gacha/banner/" + "0002" then matches this table.
	/// </summary>
	public const string GACHA__BANNER__0001 = "gacha/banner/0001";
	public const string GACHA__BANNER__0002 = "gacha/banner/0002";
	public const string GACHA__BANNER__0003 = "gacha/banner/0003";
	/// <summary>
	/// Pickup numbers are sparse and ascending: 0001, 0126, 0141, 0221, 0246, 0276, 0301, 0361 and
	/// 0391, nine entries in all. An integer outside that set has no constant here. Any lookup from
	/// a number to one of these values therefore has to handle a no-match result rather than assume
	/// that every number in a range is present.
	/// </summary>
	public const string GACHA__PICKUP__0001 = "gacha/pickup/0001";
	public const string GACHA__PICKUP__0126 = "gacha/pickup/0126";
	public const string GACHA__PICKUP__0141 = "gacha/pickup/0141";
	public const string GACHA__PICKUP__0221 = "gacha/pickup/0221";
	public const string GACHA__PICKUP__0246 = "gacha/pickup/0246";
	public const string GACHA__PICKUP__0276 = "gacha/pickup/0276";
	public const string GACHA__PICKUP__0301 = "gacha/pickup/0301";
	public const string GACHA__PICKUP__0361 = "gacha/pickup/0361";
	public const string GACHA__PICKUP__0391 = "gacha/pickup/0391";
	/// <summary>
	/// The maingame prefix holds two values. "maingame/csv" is complete with no further segment.
	/// "maingame/tr_event" keeps its underscore unchanged in the identifier, MAINGAME__TR_EVENT,
	/// because the slash is the character written as a double underscore, not the underscore.
	/// </summary>
	public const string MAINGAME__CSV = "maingame/csv";
	public const string MAINGAME__TR_EVENT = "maingame/tr_event";
	/// <summary>
	/// The four scene values share the form "scene/s_?_init" and differ in a single letter (l, m,
	/// r, t). A hand-typed literal with one wrong letter would still be a well-formed sibling
	/// value, and the compiler would not catch it. A misspelled identifier fails to compile, which
	/// is the gain from going through these constants.
	/// </summary>
	public const string SCENE__S_L_INIT = "scene/s_l_init";
	public const string SCENE__S_M_INIT = "scene/s_m_init";
	public const string SCENE__S_R_INIT = "scene/s_r_init";
	public const string SCENE__S_T_INIT = "scene/s_t_init";
	/// <summary>
	/// The train_list group opens here with ninety-six values, all under "train/train_list/" and
	/// all beginning tra_. Entries whose suffix starts with a digit come first, ordered by numeric
	/// value, so tra_40 precedes tra_103 even though plain character comparison would put "tra_103"
	/// first. Entries starting with a letter (ef81 onward) follow in alphabetical order.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_0 = "train/train_list/tra_0";
	/// <summary>
	/// "train/train_list/tra_0" is a prefix of this value, so a StartsWith test against
	/// TRAIN__TRAIN_LIST__TRA_0 matches both tra_0 and tra_0_green. It does not match the tra_40
	/// entries, because the character after "tra_" differs. An exact comparison with == or Equals
	/// tells the two apart.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_0_GREEN = "train/train_list/tra_0_green";
	/// <summary>
	/// This value contains a space: "tra_40 1". The identifier writes the space as a double
	/// underscore, TRA_40__1, the same mark used for each slash and, further down, for a hyphen, so
	/// an identifier cannot be turned back into its value by rule. Splitting this value on
	/// whitespace yields "train/train_list/tra_40" and "1", and neither piece is a value in this
	/// table.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_40__1 = "train/train_list/tra_40 1";
	/// <summary>
	/// The lettered variants tra_40a to tra_40d come after the spaced entry because a space sorts
	/// before any letter. None of them is a prefix of another, but all share "tra_40". A prefix
	/// test on "train/train_list/tra_40" therefore matches five values: the spaced one and the four
	/// lettered ones.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_40A = "train/train_list/tra_40a";
	public const string TRAIN__TRAIN_LIST__TRA_40B = "train/train_list/tra_40b";
	public const string TRAIN__TRAIN_LIST__TRA_40C = "train/train_list/tra_40c";
	public const string TRAIN__TRAIN_LIST__TRA_40D = "train/train_list/tra_40d";
	/// <summary>
	/// tra_47 appears bare and with the letters a and b. The bare value is a prefix of both
	/// lettered ones, the same relation seen for tra_0 and tra_0_green, so prefix matching here
	/// returns a family of three rather than a single entry.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_47 = "train/train_list/tra_47";
	public const string TRAIN__TRAIN_LIST__TRA_47A = "train/train_list/tra_47a";
	public const string TRAIN__TRAIN_LIST__TRA_47B = "train/train_list/tra_47b";
	/// <summary>
	/// Series 103 uses the two-digit suffixes _01 to _03 and, three entries down, the four-digit
	/// suffix _3550. Because the width varies within one family, parsing the part after the last
	/// underscore as an integer is the reliable way to compare them. By value, 3 sorts before 3550,
	/// which matches the order written here.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_103_01 = "train/train_list/tra_103_01";
	public const string TRAIN__TRAIN_LIST__TRA_103_02 = "train/train_list/tra_103_02";
	public const string TRAIN__TRAIN_LIST__TRA_103_03 = "train/train_list/tra_103_03";
	/// <summary>
	/// No bare tra_103 value exists; every value of this series carries a suffix. A caller that
	/// strips the suffix from any of them gets "train/train_list/tra_103", which matches none of
	/// the constants. This differs from tra_47 or tra_113, where the bare form is itself an entry.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_103_3550 = "train/train_list/tra_103_3550";
	/// <summary>
	/// Series 105 repeats the _01 to _03 pattern of 103 with no wider suffix and, like 103, has no
	/// bare entry. The three values differ only in their last character, so a one-digit typo in a
	/// literal would silently pick a sibling. Referencing the identifier avoids that.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_105_01 = "train/train_list/tra_105_01";
	/// <summary>
	/// The two-digit suffixes keep their leading zero, so "tra_105_02" and "tra_105_2" would be
	/// different strings. Only the padded form written here matches this constant under an exact
	/// comparison.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_105_02 = "train/train_list/tra_105_02";
	public const string TRAIN__TRAIN_LIST__TRA_105_03 = "train/train_list/tra_105_03";
	/// <summary>
	/// tra_113 appears bare and with the letters a, b and c. The bare value comes first, in
	/// agreement with ordinal order, because the shorter string is a prefix of each longer one and
	/// a prefix always sorts first.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_113 = "train/train_list/tra_113";
	public const string TRAIN__TRAIN_LIST__TRA_113A = "train/train_list/tra_113a";
	public const string TRAIN__TRAIN_LIST__TRA_113B = "train/train_list/tra_113b";
	public const string TRAIN__TRAIN_LIST__TRA_113C = "train/train_list/tra_113c";
	/// <summary>
	/// Series 115 has only lettered entries, a and b, and no bare tra_115, unlike 113 and 120
	/// around it. Removing the trailing letter from either value gives a string that is not in this
	/// table.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_115A = "train/train_list/tra_115a";
	public const string TRAIN__TRAIN_LIST__TRA_115B = "train/train_list/tra_115b";
	public const string TRAIN__TRAIN_LIST__TRA_117 = "train/train_list/tra_117";
	/// <summary>
	/// Series 120 is the largest lettered family: the bare tra_120 plus a through h, nine values in
	/// all. A StartsWith test on the bare value returns all nine and no other train value, since
	/// tra_123 differs at the last digit.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_120 = "train/train_list/tra_120";
	public const string TRAIN__TRAIN_LIST__TRA_120A = "train/train_list/tra_120a";
	public const string TRAIN__TRAIN_LIST__TRA_120B = "train/train_list/tra_120b";
	public const string TRAIN__TRAIN_LIST__TRA_120C = "train/train_list/tra_120c";
	public const string TRAIN__TRAIN_LIST__TRA_120D = "train/train_list/tra_120d";
	public const string TRAIN__TRAIN_LIST__TRA_120E = "train/train_list/tra_120e";
	public const string TRAIN__TRAIN_LIST__TRA_120F = "train/train_list/tra_120f";
	public const string TRAIN__TRAIN_LIST__TRA_120G = "train/train_list/tra_120g";
	public const string TRAIN__TRAIN_LIST__TRA_120H = "train/train_list/tra_120h";
	/// <summary>
	/// tra_123 and tra_123a form a pair of one bare value and one lettered value. The plain
	/// numbered entries that follow, from tra_125 up to tra_221, carry no suffix, and none of them
	/// is a prefix of a neighbour.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_123 = "train/train_list/tra_123";
	public const string TRAIN__TRAIN_LIST__TRA_123A = "train/train_list/tra_123a";
	public const string TRAIN__TRAIN_LIST__TRA_125 = "train/train_list/tra_125";
	public const string TRAIN__TRAIN_LIST__TRA_127 = "train/train_list/tra_127";
	public const string TRAIN__TRAIN_LIST__TRA_187 = "train/train_list/tra_187";
	public const string TRAIN__TRAIN_LIST__TRA_189 = "train/train_list/tra_189";
	public const string TRAIN__TRAIN_LIST__TRA_201 = "train/train_list/tra_201";
	public const string TRAIN__TRAIN_LIST__TRA_205 = "train/train_list/tra_205";
	public const string TRAIN__TRAIN_LIST__TRA_207 = "train/train_list/tra_207";
	public const string TRAIN__TRAIN_LIST__TRA_221 = "train/train_list/tra_221";
	/// <summary>
	/// Series 223 uses the numeric suffixes _0, _1000, _2000 and _6000, which differ in width, and
	/// the bare tra_223 is not a value. The _0 suffix keeps the first entry distinct from that bare
	/// form. Comparing the suffixes by value (0, 1000, 2000, 6000) reproduces the order written
	/// here.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_223_0 = "train/train_list/tra_223_0";
	public const string TRAIN__TRAIN_LIST__TRA_223_1000 = "train/train_list/tra_223_1000";
	public const string TRAIN__TRAIN_LIST__TRA_223_2000 = "train/train_list/tra_223_2000";
	public const string TRAIN__TRAIN_LIST__TRA_223_6000 = "train/train_list/tra_223_6000";
	/// <summary>
	/// Series 225 nests one level deeper: tra_225_5000 is itself a value and also the prefix of
	/// tra_225_5000_02 and tra_225_5000_03. A StartsWith test on TRAIN__TRAIN_LIST__TRA_225_5000
	/// therefore matches three entries. A test on "train/train_list/tra_225_" matches all four in
	/// the series.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_225_0 = "train/train_list/tra_225_0";
	public const string TRAIN__TRAIN_LIST__TRA_225_5000 = "train/train_list/tra_225_5000";
	public const string TRAIN__TRAIN_LIST__TRA_225_5000_02 = "train/train_list/tra_225_5000_02";
	public const string TRAIN__TRAIN_LIST__TRA_225_5000_03 = "train/train_list/tra_225_5000_03";
	/// <summary>
	/// tra_227 through tra_283 are plain numbered values, each with no suffix and no variant.
	/// Within this run the numbers ascend 227, 281, 283.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_227 = "train/train_list/tra_227";
	public const string TRAIN__TRAIN_LIST__TRA_281 = "train/train_list/tra_281";
	public const string TRAIN__TRAIN_LIST__TRA_283 = "train/train_list/tra_283";
	/// <summary>
	/// Series 285 has the bare value plus the two word suffixes izumo and seto. The word variants
	/// follow the bare entry in alphabetical order. As with the letter variants, the bare value is
	/// a prefix of each variant, so prefix matching on it returns three values.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_285 = "train/train_list/tra_285";
	public const string TRAIN__TRAIN_LIST__TRA_285_IZUMO = "train/train_list/tra_285_izumo";
	public const string TRAIN__TRAIN_LIST__TRA_285_SETO = "train/train_list/tra_285_seto";
	/// <summary>
	/// Series 287 carries five word suffixes, and series 289 below carries four. The two word sets
	/// overlap but are not equal: maizuru appears only under 287. Code that moves from a 287
	/// variant to the matching 289 one by swapping the number finds no constant for that word.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_287 = "train/train_list/tra_287";
	public const string TRAIN__TRAIN_LIST__TRA_287_HASHIDATE = "train/train_list/tra_287_hashidate";
	public const string TRAIN__TRAIN_LIST__TRA_287_KINOSAKI = "train/train_list/tra_287_kinosaki";
	public const string TRAIN__TRAIN_LIST__TRA_287_KOUNOTORI = "train/train_list/tra_287_kounotori";
	/// <summary>
	/// kurosio is spelled the same way here and in the 289 series. Swapping only the number between
	/// 287 and 289 therefore lands on an existing value for this word, as it does for hashidate,
	/// kinosaki and kounotori.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_287_KUROSIO = "train/train_list/tra_287_kurosio";
	public const string TRAIN__TRAIN_LIST__TRA_287_MAIZURU = "train/train_list/tra_287_maizuru";
	/// <summary>
	/// The bare tra_289 and its four word variants follow the layout of 287 above. Each variant
	/// value differs from its 287 counterpart only in the digit 7 versus 9, so the number, not the
	/// word, tells them apart.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_289 = "train/train_list/tra_289";
	public const string TRAIN__TRAIN_LIST__TRA_289_HASHIDATE = "train/train_list/tra_289_hashidate";
	public const string TRAIN__TRAIN_LIST__TRA_289_KINOSAKI = "train/train_list/tra_289_kinosaki";
	public const string TRAIN__TRAIN_LIST__TRA_289_KOUNOTORI = "train/train_list/tra_289_kounotori";
	public const string TRAIN__TRAIN_LIST__TRA_289_KUROSIO = "train/train_list/tra_289_kurosio";
	/// <summary>
	/// tra_321 starts a run of mostly unsuffixed values. The exception is tra_381_1, which carries
	/// a one-digit numeric suffix although no other 381 value exists, so the bare
	/// "train/train_list/tra_381" is not a value.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_321 = "train/train_list/tra_321";
	public const string TRAIN__TRAIN_LIST__TRA_381_1 = "train/train_list/tra_381_1";
	/// <summary>
	/// tra_415 to tra_521 are four plain numbered values, ascending by value. None is a prefix of
	/// another.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_415 = "train/train_list/tra_415";
	public const string TRAIN__TRAIN_LIST__TRA_485 = "train/train_list/tra_485";
	public const string TRAIN__TRAIN_LIST__TRA_500 = "train/train_list/tra_500";
	public const string TRAIN__TRAIN_LIST__TRA_521 = "train/train_list/tra_521";
	/// <summary>
	/// Series 681 has the bare value and four word suffixes. Its sirasagi is spelled differently
	/// from the shirasagi used under 683 a few entries down, so that suffix text cannot be carried
	/// from one series to the other. Each value has to be taken from its own constant.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_681 = "train/train_list/tra_681";
	public const string TRAIN__TRAIN_LIST__TRA_681_DINOSTAR = "train/train_list/tra_681_dinostar";
	public const string TRAIN__TRAIN_LIST__TRA_681_NOTO = "train/train_list/tra_681_noto";
	public const string TRAIN__TRAIN_LIST__TRA_681_SIRASAGI = "train/train_list/tra_681_sirasagi";
	public const string TRAIN__TRAIN_LIST__TRA_681_THUNDERBIRD = "train/train_list/tra_681_thunderbird";
	/// <summary>
	/// Series 683 has the bare value and five word suffixes, one more than 681. The extra one is
	/// the two-letter re, which sorts between noto and shirasagi in plain alphabetical order.
	/// dinostar, noto and thunderbird are spelled the same way in both series.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_683 = "train/train_list/tra_683";
	public const string TRAIN__TRAIN_LIST__TRA_683_DINOSTAR = "train/train_list/tra_683_dinostar";
	public const string TRAIN__TRAIN_LIST__TRA_683_NOTO = "train/train_list/tra_683_noto";
	public const string TRAIN__TRAIN_LIST__TRA_683_RE = "train/train_list/tra_683_re";
	public const string TRAIN__TRAIN_LIST__TRA_683_SHIRASAGI = "train/train_list/tra_683_shirasagi";
	public const string TRAIN__TRAIN_LIST__TRA_683_THUNDERBIRD = "train/train_list/tra_683_thunderbird";
	/// <summary>
	/// tra_700 and tra_700_7000 follow the pattern of a bare value followed by a numeric suffix.
	/// The bare value is a prefix of the suffixed one, so an exact comparison is needed to select
	/// only tra_700.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_700 = "train/train_list/tra_700";
	public const string TRAIN__TRAIN_LIST__TRA_700_7000 = "train/train_list/tra_700_7000";
	/// <summary>
	/// tra_923 has the highest number in the numeric part of the list; every entry after it begins
	/// with a letter.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_923 = "train/train_list/tra_923";
	/// <summary>
	/// From here the suffixes begin with letters and follow alphabetical order: ef81, hot7000,
	/// kiha40, maizuru, the n700 variants, w7. tra_maizuru is a separate value from
	/// tra_287_maizuru, and a search for the substring "maizuru" across the train list returns
	/// both.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_EF81 = "train/train_list/tra_ef81";
	public const string TRAIN__TRAIN_LIST__TRA_HOT7000 = "train/train_list/tra_hot7000";
	public const string TRAIN__TRAIN_LIST__TRA_KIHA40 = "train/train_list/tra_kiha40";
	public const string TRAIN__TRAIN_LIST__TRA_MAIZURU = "train/train_list/tra_maizuru";
	/// <summary>
	/// There are three n700 values: the bare one, one with _8000 and one with the letter a.
	/// tra_n700_8000 precedes tra_n700a because '_' (code 95) sorts before 'a' (code 97). The bare
	/// value is a prefix of both.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_N700 = "train/train_list/tra_n700";
	public const string TRAIN__TRAIN_LIST__TRA_N700_8000 = "train/train_list/tra_n700_8000";
	public const string TRAIN__TRAIN_LIST__TRA_N700A = "train/train_list/tra_n700a";
	/// <summary>
	/// tra_w7 closes the train_list group. The next entry starts the traincard prefix, which shares
	/// its first five letters, "train", with this group. A StartsWith("train") test matches both
	/// groups, while StartsWith("train/") matches only the train list.
	/// </summary>
	public const string TRAIN__TRAIN_LIST__TRA_W7 = "train/train_list/tra_w7";
	/// <summary>
	/// "traincard/card_route" is both a value and the folder prefix of the numbered entries that
	/// follow. A StartsWith test against this constant matches it and each child. Appending "/" to
	/// get "traincard/card_route/" excludes the parent itself and matches only the 112 numbered
	/// children.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE = "traincard/card_route";
	/// <summary>
	/// Numbered card_route values have the form "traincard/card_route/card_route_" followed by a
	/// four-digit, zero-padded number. The underscore inside card_route stays single in the
	/// identifier while the slash becomes a double underscore, which gives
	/// CARD_ROUTE__CARD_ROUTE_0001.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0001 = "traincard/card_route/card_route_0001";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0002 = "traincard/card_route/card_route_0002";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0003 = "traincard/card_route/card_route_0003";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0004 = "traincard/card_route/card_route_0004";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0005 = "traincard/card_route/card_route_0005";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0006 = "traincard/card_route/card_route_0006";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0007 = "traincard/card_route/card_route_0007";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0008 = "traincard/card_route/card_route_0008";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0009 = "traincard/card_route/card_route_0009";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0010 = "traincard/card_route/card_route_0010";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0011 = "traincard/card_route/card_route_0011";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0012 = "traincard/card_route/card_route_0012";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0013 = "traincard/card_route/card_route_0013";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0014 = "traincard/card_route/card_route_0014";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0015 = "traincard/card_route/card_route_0015";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0016 = "traincard/card_route/card_route_0016";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0017 = "traincard/card_route/card_route_0017";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0018 = "traincard/card_route/card_route_0018";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0019 = "traincard/card_route/card_route_0019";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0020 = "traincard/card_route/card_route_0020";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0021 = "traincard/card_route/card_route_0021";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0022 = "traincard/card_route/card_route_0022";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0023 = "traincard/card_route/card_route_0023";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0024 = "traincard/card_route/card_route_0024";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0025 = "traincard/card_route/card_route_0025";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0026 = "traincard/card_route/card_route_0026";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0027 = "traincard/card_route/card_route_0027";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0028 = "traincard/card_route/card_route_0028";
	/// <summary>
	/// Nothing in the class links a card_route number to the train_card, back or icon value with
	/// the same number; each constant is an independent string. Any such pairing is made by callers
	/// through the shared four-digit form.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0029 = "traincard/card_route/card_route_0029";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0030 = "traincard/card_route/card_route_0030";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0031 = "traincard/card_route/card_route_0031";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0032 = "traincard/card_route/card_route_0032";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0033 = "traincard/card_route/card_route_0033";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0034 = "traincard/card_route/card_route_0034";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0035 = "traincard/card_route/card_route_0035";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0036 = "traincard/card_route/card_route_0036";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0037 = "traincard/card_route/card_route_0037";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0038 = "traincard/card_route/card_route_0038";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0039 = "traincard/card_route/card_route_0039";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0040 = "traincard/card_route/card_route_0040";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0041 = "traincard/card_route/card_route_0041";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0042 = "traincard/card_route/card_route_0042";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0043 = "traincard/card_route/card_route_0043";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0044 = "traincard/card_route/card_route_0044";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0045 = "traincard/card_route/card_route_0045";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0046 = "traincard/card_route/card_route_0046";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0047 = "traincard/card_route/card_route_0047";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0048 = "traincard/card_route/card_route_0048";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0049 = "traincard/card_route/card_route_0049";
	/// <summary>
	/// Worked example of the pattern: for n = 50, "traincard/card_route/card_route_" +
	/// 50.ToString("D4") gives "traincard/card_route/card_route_0050", this value. The same formula
	/// holds for each n from 1 to 102 and again from 148 to 157.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0050 = "traincard/card_route/card_route_0050";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0051 = "traincard/card_route/card_route_0051";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0052 = "traincard/card_route/card_route_0052";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0053 = "traincard/card_route/card_route_0053";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0054 = "traincard/card_route/card_route_0054";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0055 = "traincard/card_route/card_route_0055";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0056 = "traincard/card_route/card_route_0056";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0057 = "traincard/card_route/card_route_0057";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0058 = "traincard/card_route/card_route_0058";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0059 = "traincard/card_route/card_route_0059";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0060 = "traincard/card_route/card_route_0060";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0061 = "traincard/card_route/card_route_0061";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0062 = "traincard/card_route/card_route_0062";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0063 = "traincard/card_route/card_route_0063";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0064 = "traincard/card_route/card_route_0064";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0065 = "traincard/card_route/card_route_0065";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0066 = "traincard/card_route/card_route_0066";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0067 = "traincard/card_route/card_route_0067";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0068 = "traincard/card_route/card_route_0068";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0069 = "traincard/card_route/card_route_0069";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0070 = "traincard/card_route/card_route_0070";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0071 = "traincard/card_route/card_route_0071";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0072 = "traincard/card_route/card_route_0072";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0073 = "traincard/card_route/card_route_0073";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0074 = "traincard/card_route/card_route_0074";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0075 = "traincard/card_route/card_route_0075";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0076 = "traincard/card_route/card_route_0076";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0077 = "traincard/card_route/card_route_0077";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0078 = "traincard/card_route/card_route_0078";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0079 = "traincard/card_route/card_route_0079";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0080 = "traincard/card_route/card_route_0080";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0081 = "traincard/card_route/card_route_0081";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0082 = "traincard/card_route/card_route_0082";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0083 = "traincard/card_route/card_route_0083";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0084 = "traincard/card_route/card_route_0084";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0085 = "traincard/card_route/card_route_0085";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0086 = "traincard/card_route/card_route_0086";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0087 = "traincard/card_route/card_route_0087";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0088 = "traincard/card_route/card_route_0088";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0089 = "traincard/card_route/card_route_0089";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0090 = "traincard/card_route/card_route_0090";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0091 = "traincard/card_route/card_route_0091";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0092 = "traincard/card_route/card_route_0092";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0093 = "traincard/card_route/card_route_0093";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0094 = "traincard/card_route/card_route_0094";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0095 = "traincard/card_route/card_route_0095";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0096 = "traincard/card_route/card_route_0096";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0097 = "traincard/card_route/card_route_0097";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0098 = "traincard/card_route/card_route_0098";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0099 = "traincard/card_route/card_route_0099";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0100 = "traincard/card_route/card_route_0100";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0101 = "traincard/card_route/card_route_0101";
	/// <summary>
	/// The sequence jumps after 0102: the next value is card_route_0148, so no constant exists for
	/// 103 through 147. Code that picks a card_route value by number has to treat that range as
	/// absent. It also cannot take the count of entries to be the highest number.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0102 = "traincard/card_route/card_route_0102";
	/// <summary>
	/// The ten values 0148 to 0157 are contiguous. 0157 is also the highest number in the
	/// train_card, train_card_back and train_card_icon groups below, although those groups do not
	/// all contain the same numbers beneath that top.
	/// </summary>
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0148 = "traincard/card_route/card_route_0148";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0149 = "traincard/card_route/card_route_0149";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0150 = "traincard/card_route/card_route_0150";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0151 = "traincard/card_route/card_route_0151";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0152 = "traincard/card_route/card_route_0152";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0153 = "traincard/card_route/card_route_0153";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0154 = "traincard/card_route/card_route_0154";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0155 = "traincard/card_route/card_route_0155";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0156 = "traincard/card_route/card_route_0156";
	public const string TRAINCARD__CARD_ROUTE__CARD_ROUTE_0157 = "traincard/card_route/card_route_0157";
	/// <summary>
	/// The train_card group sits under "traincard/traincard/", repeating the word traincard, so its
	/// identifiers start TRAINCARD__TRAINCARD__. That prefix differs from the
	/// TRAINCARD__TRAINCARD_BACK__ and TRAINCARD__TRAINCARD_ICON_LIST__ groups only in a double
	/// versus single underscore after the second TRAINCARD, which is an easy slip when picking from
	/// a completion list.
	/// </summary>
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0001 = "traincard/traincard/train_card_0001";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0002 = "traincard/traincard/train_card_0002";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0003 = "traincard/traincard/train_card_0003";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0004 = "traincard/traincard/train_card_0004";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0005 = "traincard/traincard/train_card_0005";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0006 = "traincard/traincard/train_card_0006";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0007 = "traincard/traincard/train_card_0007";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0008 = "traincard/traincard/train_card_0008";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0009 = "traincard/traincard/train_card_0009";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0010 = "traincard/traincard/train_card_0010";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0011 = "traincard/traincard/train_card_0011";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0012 = "traincard/traincard/train_card_0012";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0013 = "traincard/traincard/train_card_0013";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0014 = "traincard/traincard/train_card_0014";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0015 = "traincard/traincard/train_card_0015";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0016 = "traincard/traincard/train_card_0016";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0017 = "traincard/traincard/train_card_0017";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0018 = "traincard/traincard/train_card_0018";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0019 = "traincard/traincard/train_card_0019";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0020 = "traincard/traincard/train_card_0020";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0021 = "traincard/traincard/train_card_0021";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0022 = "traincard/traincard/train_card_0022";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0023 = "traincard/traincard/train_card_0023";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0024 = "traincard/traincard/train_card_0024";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0025 = "traincard/traincard/train_card_0025";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0026 = "traincard/traincard/train_card_0026";
	/// <summary>
	/// Because these are const fields, using them as switch case labels lets the compiler reject
	/// two labels with the same value. The table itself would not flag a repeated string, since
	/// distinct identifiers may hold equal values.
	/// </summary>
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0027 = "traincard/traincard/train_card_0027";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0028 = "traincard/traincard/train_card_0028";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0029 = "traincard/traincard/train_card_0029";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0030 = "traincard/traincard/train_card_0030";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0031 = "traincard/traincard/train_card_0031";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0032 = "traincard/traincard/train_card_0032";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0033 = "traincard/traincard/train_card_0033";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0034 = "traincard/traincard/train_card_0034";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0035 = "traincard/traincard/train_card_0035";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0036 = "traincard/traincard/train_card_0036";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0037 = "traincard/traincard/train_card_0037";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0038 = "traincard/traincard/train_card_0038";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0039 = "traincard/traincard/train_card_0039";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0040 = "traincard/traincard/train_card_0040";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0041 = "traincard/traincard/train_card_0041";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0042 = "traincard/traincard/train_card_0042";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0043 = "traincard/traincard/train_card_0043";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0044 = "traincard/traincard/train_card_0044";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0045 = "traincard/traincard/train_card_0045";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0046 = "traincard/traincard/train_card_0046";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0047 = "traincard/traincard/train_card_0047";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0048 = "traincard/traincard/train_card_0048";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0049 = "traincard/traincard/train_card_0049";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0050 = "traincard/traincard/train_card_0050";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0051 = "traincard/traincard/train_card_0051";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0052 = "traincard/traincard/train_card_0052";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0053 = "traincard/traincard/train_card_0053";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0054 = "traincard/traincard/train_card_0054";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0055 = "traincard/traincard/train_card_0055";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0056 = "traincard/traincard/train_card_0056";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0057 = "traincard/traincard/train_card_0057";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0058 = "traincard/traincard/train_card_0058";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0059 = "traincard/traincard/train_card_0059";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0060 = "traincard/traincard/train_card_0060";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0061 = "traincard/traincard/train_card_0061";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0062 = "traincard/traincard/train_card_0062";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0063 = "traincard/traincard/train_card_0063";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0064 = "traincard/traincard/train_card_0064";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0065 = "traincard/traincard/train_card_0065";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0066 = "traincard/traincard/train_card_0066";
	/// <summary>
	/// Worked example: for n = 67 the value is "traincard/traincard/train_card_" +
	/// 67.ToString("D4"), that is "traincard/traincard/train_card_0067". The file part keeps the
	/// underscore between train and card, while the folder part writes traincard as one word.
	/// </summary>
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0067 = "traincard/traincard/train_card_0067";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0068 = "traincard/traincard/train_card_0068";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0069 = "traincard/traincard/train_card_0069";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0070 = "traincard/traincard/train_card_0070";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0071 = "traincard/traincard/train_card_0071";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0072 = "traincard/traincard/train_card_0072";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0073 = "traincard/traincard/train_card_0073";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0074 = "traincard/traincard/train_card_0074";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0075 = "traincard/traincard/train_card_0075";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0076 = "traincard/traincard/train_card_0076";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0077 = "traincard/traincard/train_card_0077";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0078 = "traincard/traincard/train_card_0078";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0079 = "traincard/traincard/train_card_0079";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0080 = "traincard/traincard/train_card_0080";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0081 = "traincard/traincard/train_card_0081";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0082 = "traincard/traincard/train_card_0082";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0083 = "traincard/traincard/train_card_0083";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0084 = "traincard/traincard/train_card_0084";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0085 = "traincard/traincard/train_card_0085";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0086 = "traincard/traincard/train_card_0086";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0087 = "traincard/traincard/train_card_0087";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0088 = "traincard/traincard/train_card_0088";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0089 = "traincard/traincard/train_card_0089";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0090 = "traincard/traincard/train_card_0090";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0091 = "traincard/traincard/train_card_0091";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0092 = "traincard/traincard/train_card_0092";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0093 = "traincard/traincard/train_card_0093";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0094 = "traincard/traincard/train_card_0094";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0095 = "traincard/traincard/train_card_0095";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0096 = "traincard/traincard/train_card_0096";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0097 = "traincard/traincard/train_card_0097";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0098 = "traincard/traincard/train_card_0098";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0099 = "traincard/traincard/train_card_0099";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0100 = "traincard/traincard/train_card_0100";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0101 = "traincard/traincard/train_card_0101";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0102 = "traincard/traincard/train_card_0102";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0103 = "traincard/traincard/train_card_0103";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0104 = "traincard/traincard/train_card_0104";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0105 = "traincard/traincard/train_card_0105";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0106 = "traincard/traincard/train_card_0106";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0107 = "traincard/traincard/train_card_0107";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0108 = "traincard/traincard/train_card_0108";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0109 = "traincard/traincard/train_card_0109";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0110 = "traincard/traincard/train_card_0110";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0111 = "traincard/traincard/train_card_0111";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0112 = "traincard/traincard/train_card_0112";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0113 = "traincard/traincard/train_card_0113";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0114 = "traincard/traincard/train_card_0114";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0115 = "traincard/traincard/train_card_0115";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0116 = "traincard/traincard/train_card_0116";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0117 = "traincard/traincard/train_card_0117";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0118 = "traincard/traincard/train_card_0118";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0119 = "traincard/traincard/train_card_0119";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0120 = "traincard/traincard/train_card_0120";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0121 = "traincard/traincard/train_card_0121";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0122 = "traincard/traincard/train_card_0122";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0123 = "traincard/traincard/train_card_0123";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0124 = "traincard/traincard/train_card_0124";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0125 = "traincard/traincard/train_card_0125";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0126 = "traincard/traincard/train_card_0126";
	/// <summary>
	/// String constants compile to literals, and the runtime interns literals, so every use of this
	/// constant refers to the same string instance. The == operator on strings still compares by
	/// content, so callers do not depend on that sharing.
	/// </summary>
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0127 = "traincard/traincard/train_card_0127";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0128 = "traincard/traincard/train_card_0128";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0129 = "traincard/traincard/train_card_0129";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0130 = "traincard/traincard/train_card_0130";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0131 = "traincard/traincard/train_card_0131";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0132 = "traincard/traincard/train_card_0132";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0133 = "traincard/traincard/train_card_0133";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0134 = "traincard/traincard/train_card_0134";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0135 = "traincard/traincard/train_card_0135";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0136 = "traincard/traincard/train_card_0136";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0137 = "traincard/traincard/train_card_0137";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0138 = "traincard/traincard/train_card_0138";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0139 = "traincard/traincard/train_card_0139";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0140 = "traincard/traincard/train_card_0140";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0141 = "traincard/traincard/train_card_0141";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0142 = "traincard/traincard/train_card_0142";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0143 = "traincard/traincard/train_card_0143";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0144 = "traincard/traincard/train_card_0144";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0145 = "traincard/traincard/train_card_0145";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0146 = "traincard/traincard/train_card_0146";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0147 = "traincard/traincard/train_card_0147";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0148 = "traincard/traincard/train_card_0148";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0149 = "traincard/traincard/train_card_0149";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0150 = "traincard/traincard/train_card_0150";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0151 = "traincard/traincard/train_card_0151";
	/// <summary>
	/// After 0152 the numbers are 0154, 0156 and 0157. This group therefore has no constant for
	/// 0153 or 0155 and holds 155 values in all, and a lookup by number here has to allow for those
	/// two gaps.
	/// </summary>
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0152 = "traincard/traincard/train_card_0152";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0154 = "traincard/traincard/train_card_0154";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0156 = "traincard/traincard/train_card_0156";
	public const string TRAINCARD__TRAINCARD__TRAIN_CARD_0157 = "traincard/traincard/train_card_0157";
	/// <summary>
	/// The back group uses the folder traincard_back but file names that begin train_card_back_, so
	/// both spellings of the same words appear in each value. The value for number n is
	/// "traincard/traincard_back/train_card_back_" plus n padded to four digits.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0001 = "traincard/traincard_back/train_card_back_0001";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0002 = "traincard/traincard_back/train_card_back_0002";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0003 = "traincard/traincard_back/train_card_back_0003";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0004 = "traincard/traincard_back/train_card_back_0004";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0005 = "traincard/traincard_back/train_card_back_0005";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0006 = "traincard/traincard_back/train_card_back_0006";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0007 = "traincard/traincard_back/train_card_back_0007";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0008 = "traincard/traincard_back/train_card_back_0008";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0009 = "traincard/traincard_back/train_card_back_0009";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0010 = "traincard/traincard_back/train_card_back_0010";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0011 = "traincard/traincard_back/train_card_back_0011";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0012 = "traincard/traincard_back/train_card_back_0012";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0013 = "traincard/traincard_back/train_card_back_0013";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0014 = "traincard/traincard_back/train_card_back_0014";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0015 = "traincard/traincard_back/train_card_back_0015";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0016 = "traincard/traincard_back/train_card_back_0016";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0017 = "traincard/traincard_back/train_card_back_0017";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0018 = "traincard/traincard_back/train_card_back_0018";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0019 = "traincard/traincard_back/train_card_back_0019";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0020 = "traincard/traincard_back/train_card_back_0020";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0021 = "traincard/traincard_back/train_card_back_0021";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0022 = "traincard/traincard_back/train_card_back_0022";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0023 = "traincard/traincard_back/train_card_back_0023";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0024 = "traincard/traincard_back/train_card_back_0024";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0025 = "traincard/traincard_back/train_card_back_0025";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0026 = "traincard/traincard_back/train_card_back_0026";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0027 = "traincard/traincard_back/train_card_back_0027";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0028 = "traincard/traincard_back/train_card_back_0028";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0029 = "traincard/traincard_back/train_card_back_0029";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0030 = "traincard/traincard_back/train_card_back_0030";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0031 = "traincard/traincard_back/train_card_back_0031";
	/// <summary>
	/// Every value in this class is lower case with no leading or trailing space, so an ordinal,
	/// case-sensitive comparison against a lower-case input is enough to find a match.
	/// StringComparison.Ordinal treats 'A' and 'a' as different, so an input in another case needs
	/// lowering first.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0032 = "traincard/traincard_back/train_card_back_0032";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0033 = "traincard/traincard_back/train_card_back_0033";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0034 = "traincard/traincard_back/train_card_back_0034";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0035 = "traincard/traincard_back/train_card_back_0035";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0036 = "traincard/traincard_back/train_card_back_0036";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0037 = "traincard/traincard_back/train_card_back_0037";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0038 = "traincard/traincard_back/train_card_back_0038";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0039 = "traincard/traincard_back/train_card_back_0039";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0040 = "traincard/traincard_back/train_card_back_0040";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0041 = "traincard/traincard_back/train_card_back_0041";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0042 = "traincard/traincard_back/train_card_back_0042";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0043 = "traincard/traincard_back/train_card_back_0043";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0044 = "traincard/traincard_back/train_card_back_0044";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0045 = "traincard/traincard_back/train_card_back_0045";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0046 = "traincard/traincard_back/train_card_back_0046";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0047 = "traincard/traincard_back/train_card_back_0047";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0048 = "traincard/traincard_back/train_card_back_0048";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0049 = "traincard/traincard_back/train_card_back_0049";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0050 = "traincard/traincard_back/train_card_back_0050";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0051 = "traincard/traincard_back/train_card_back_0051";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0052 = "traincard/traincard_back/train_card_back_0052";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0053 = "traincard/traincard_back/train_card_back_0053";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0054 = "traincard/traincard_back/train_card_back_0054";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0055 = "traincard/traincard_back/train_card_back_0055";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0056 = "traincard/traincard_back/train_card_back_0056";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0057 = "traincard/traincard_back/train_card_back_0057";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0058 = "traincard/traincard_back/train_card_back_0058";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0059 = "traincard/traincard_back/train_card_back_0059";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0060 = "traincard/traincard_back/train_card_back_0060";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0061 = "traincard/traincard_back/train_card_back_0061";
	/// <summary>
	/// Worked example: n = 62 formatted as "0062" and appended to
	/// "traincard/traincard_back/train_card_back_" gives this value.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0062 = "traincard/traincard_back/train_card_back_0062";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0063 = "traincard/traincard_back/train_card_back_0063";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0064 = "traincard/traincard_back/train_card_back_0064";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0065 = "traincard/traincard_back/train_card_back_0065";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0066 = "traincard/traincard_back/train_card_back_0066";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0067 = "traincard/traincard_back/train_card_back_0067";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0068 = "traincard/traincard_back/train_card_back_0068";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0069 = "traincard/traincard_back/train_card_back_0069";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0070 = "traincard/traincard_back/train_card_back_0070";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0071 = "traincard/traincard_back/train_card_back_0071";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0072 = "traincard/traincard_back/train_card_back_0072";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0073 = "traincard/traincard_back/train_card_back_0073";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0074 = "traincard/traincard_back/train_card_back_0074";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0075 = "traincard/traincard_back/train_card_back_0075";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0076 = "traincard/traincard_back/train_card_back_0076";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0077 = "traincard/traincard_back/train_card_back_0077";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0078 = "traincard/traincard_back/train_card_back_0078";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0079 = "traincard/traincard_back/train_card_back_0079";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0080 = "traincard/traincard_back/train_card_back_0080";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0081 = "traincard/traincard_back/train_card_back_0081";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0082 = "traincard/traincard_back/train_card_back_0082";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0083 = "traincard/traincard_back/train_card_back_0083";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0084 = "traincard/traincard_back/train_card_back_0084";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0085 = "traincard/traincard_back/train_card_back_0085";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0086 = "traincard/traincard_back/train_card_back_0086";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0087 = "traincard/traincard_back/train_card_back_0087";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0088 = "traincard/traincard_back/train_card_back_0088";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0089 = "traincard/traincard_back/train_card_back_0089";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0090 = "traincard/traincard_back/train_card_back_0090";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0091 = "traincard/traincard_back/train_card_back_0091";
	/// <summary>
	/// The values contain only ASCII letters, digits, '/', '_', '-' and one space, so their length
	/// in characters equals their length in bytes under UTF-8. This entry,
	/// "traincard/traincard_back/train_card_back_0092", is 10 + 15 + 16 + 4 = 45 characters.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0092 = "traincard/traincard_back/train_card_back_0092";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0093 = "traincard/traincard_back/train_card_back_0093";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0094 = "traincard/traincard_back/train_card_back_0094";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0095 = "traincard/traincard_back/train_card_back_0095";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0096 = "traincard/traincard_back/train_card_back_0096";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0097 = "traincard/traincard_back/train_card_back_0097";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0098 = "traincard/traincard_back/train_card_back_0098";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0099 = "traincard/traincard_back/train_card_back_0099";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0100 = "traincard/traincard_back/train_card_back_0100";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0101 = "traincard/traincard_back/train_card_back_0101";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0102 = "traincard/traincard_back/train_card_back_0102";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0103 = "traincard/traincard_back/train_card_back_0103";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0104 = "traincard/traincard_back/train_card_back_0104";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0105 = "traincard/traincard_back/train_card_back_0105";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0106 = "traincard/traincard_back/train_card_back_0106";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0107 = "traincard/traincard_back/train_card_back_0107";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0108 = "traincard/traincard_back/train_card_back_0108";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0109 = "traincard/traincard_back/train_card_back_0109";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0110 = "traincard/traincard_back/train_card_back_0110";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0111 = "traincard/traincard_back/train_card_back_0111";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0112 = "traincard/traincard_back/train_card_back_0112";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0113 = "traincard/traincard_back/train_card_back_0113";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0114 = "traincard/traincard_back/train_card_back_0114";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0115 = "traincard/traincard_back/train_card_back_0115";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0116 = "traincard/traincard_back/train_card_back_0116";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0117 = "traincard/traincard_back/train_card_back_0117";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0118 = "traincard/traincard_back/train_card_back_0118";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0119 = "traincard/traincard_back/train_card_back_0119";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0120 = "traincard/traincard_back/train_card_back_0120";
	/// <summary>
	/// After 0121 this group continues at 0123. It has no constant for 0122 yet does have 0153 and
	/// 0155, the reverse of the train_card group above, which has 0122 but neither 0153 nor 0155.
	/// Code that fetches a train_card value and a train_card_back value for the same number can
	/// find one without the other.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0121 = "traincard/traincard_back/train_card_back_0121";
	/// <summary>
	/// From 0123 through 0157 the numbers are contiguous, thirty-five values. That gives 156 back
	/// values in all, against 155 in the train_card group.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0123 = "traincard/traincard_back/train_card_back_0123";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0124 = "traincard/traincard_back/train_card_back_0124";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0125 = "traincard/traincard_back/train_card_back_0125";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0126 = "traincard/traincard_back/train_card_back_0126";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0127 = "traincard/traincard_back/train_card_back_0127";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0128 = "traincard/traincard_back/train_card_back_0128";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0129 = "traincard/traincard_back/train_card_back_0129";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0130 = "traincard/traincard_back/train_card_back_0130";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0131 = "traincard/traincard_back/train_card_back_0131";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0132 = "traincard/traincard_back/train_card_back_0132";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0133 = "traincard/traincard_back/train_card_back_0133";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0134 = "traincard/traincard_back/train_card_back_0134";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0135 = "traincard/traincard_back/train_card_back_0135";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0136 = "traincard/traincard_back/train_card_back_0136";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0137 = "traincard/traincard_back/train_card_back_0137";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0138 = "traincard/traincard_back/train_card_back_0138";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0139 = "traincard/traincard_back/train_card_back_0139";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0140 = "traincard/traincard_back/train_card_back_0140";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0141 = "traincard/traincard_back/train_card_back_0141";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0142 = "traincard/traincard_back/train_card_back_0142";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0143 = "traincard/traincard_back/train_card_back_0143";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0144 = "traincard/traincard_back/train_card_back_0144";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0145 = "traincard/traincard_back/train_card_back_0145";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0146 = "traincard/traincard_back/train_card_back_0146";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0147 = "traincard/traincard_back/train_card_back_0147";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0148 = "traincard/traincard_back/train_card_back_0148";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0149 = "traincard/traincard_back/train_card_back_0149";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0150 = "traincard/traincard_back/train_card_back_0150";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0151 = "traincard/traincard_back/train_card_back_0151";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0152 = "traincard/traincard_back/train_card_back_0152";
	/// <summary>
	/// The back group ends at 0157 like the others. The icon group that follows sits under a
	/// different folder, traincard_icon_list, and its file names use train_card_icon_ with the same
	/// four-digit numbers.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0153 = "traincard/traincard_back/train_card_back_0153";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0154 = "traincard/traincard_back/train_card_back_0154";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0155 = "traincard/traincard_back/train_card_back_0155";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0156 = "traincard/traincard_back/train_card_back_0156";
	public const string TRAINCARD__TRAINCARD_BACK__TRAIN_CARD_BACK_0157 = "traincard/traincard_back/train_card_back_0157";
	/// <summary>
	/// The icon list opens with frame_in_01, whose number has two digits, not four. It sorts before
	/// the train_card_icon_ values because 'f' precedes 't'. Its identifier keeps the trailing 01
	/// as written.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__FRAME_IN_01 = "traincard/traincard_icon_list/frame_in_01";
	/// <summary>
	/// Icons 0001 to 0157 are contiguous, 157 values, making this the only numbered traincard group
	/// here with no jump in its numbering. For any n from 1 to 157,
	/// "traincard/traincard_icon_list/train_card_icon_" + n.ToString("D4") names a constant in this
	/// class.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0001 = "traincard/traincard_icon_list/train_card_icon_0001";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0002 = "traincard/traincard_icon_list/train_card_icon_0002";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0003 = "traincard/traincard_icon_list/train_card_icon_0003";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0004 = "traincard/traincard_icon_list/train_card_icon_0004";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0005 = "traincard/traincard_icon_list/train_card_icon_0005";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0006 = "traincard/traincard_icon_list/train_card_icon_0006";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0007 = "traincard/traincard_icon_list/train_card_icon_0007";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0008 = "traincard/traincard_icon_list/train_card_icon_0008";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0009 = "traincard/traincard_icon_list/train_card_icon_0009";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0010 = "traincard/traincard_icon_list/train_card_icon_0010";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0011 = "traincard/traincard_icon_list/train_card_icon_0011";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0012 = "traincard/traincard_icon_list/train_card_icon_0012";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0013 = "traincard/traincard_icon_list/train_card_icon_0013";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0014 = "traincard/traincard_icon_list/train_card_icon_0014";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0015 = "traincard/traincard_icon_list/train_card_icon_0015";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0016 = "traincard/traincard_icon_list/train_card_icon_0016";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0017 = "traincard/traincard_icon_list/train_card_icon_0017";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0018 = "traincard/traincard_icon_list/train_card_icon_0018";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0019 = "traincard/traincard_icon_list/train_card_icon_0019";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0020 = "traincard/traincard_icon_list/train_card_icon_0020";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0021 = "traincard/traincard_icon_list/train_card_icon_0021";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0022 = "traincard/traincard_icon_list/train_card_icon_0022";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0023 = "traincard/traincard_icon_list/train_card_icon_0023";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0024 = "traincard/traincard_icon_list/train_card_icon_0024";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0025 = "traincard/traincard_icon_list/train_card_icon_0025";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0026 = "traincard/traincard_icon_list/train_card_icon_0026";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0027 = "traincard/traincard_icon_list/train_card_icon_0027";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0028 = "traincard/traincard_icon_list/train_card_icon_0028";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0029 = "traincard/traincard_icon_list/train_card_icon_0029";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0030 = "traincard/traincard_icon_list/train_card_icon_0030";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0031 = "traincard/traincard_icon_list/train_card_icon_0031";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0032 = "traincard/traincard_icon_list/train_card_icon_0032";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0033 = "traincard/traincard_icon_list/train_card_icon_0033";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0034 = "traincard/traincard_icon_list/train_card_icon_0034";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0035 = "traincard/traincard_icon_list/train_card_icon_0035";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0036 = "traincard/traincard_icon_list/train_card_icon_0036";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0037 = "traincard/traincard_icon_list/train_card_icon_0037";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0038 = "traincard/traincard_icon_list/train_card_icon_0038";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0039 = "traincard/traincard_icon_list/train_card_icon_0039";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0040 = "traincard/traincard_icon_list/train_card_icon_0040";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0041 = "traincard/traincard_icon_list/train_card_icon_0041";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0042 = "traincard/traincard_icon_list/train_card_icon_0042";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0043 = "traincard/traincard_icon_list/train_card_icon_0043";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0044 = "traincard/traincard_icon_list/train_card_icon_0044";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0045 = "traincard/traincard_icon_list/train_card_icon_0045";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0046 = "traincard/traincard_icon_list/train_card_icon_0046";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0047 = "traincard/traincard_icon_list/train_card_icon_0047";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0048 = "traincard/traincard_icon_list/train_card_icon_0048";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0049 = "traincard/traincard_icon_list/train_card_icon_0049";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0050 = "traincard/traincard_icon_list/train_card_icon_0050";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0051 = "traincard/traincard_icon_list/train_card_icon_0051";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0052 = "traincard/traincard_icon_list/train_card_icon_0052";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0053 = "traincard/traincard_icon_list/train_card_icon_0053";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0054 = "traincard/traincard_icon_list/train_card_icon_0054";
	/// <summary>
	/// Worked example: n = 55 formatted with "D4" becomes "0055", and the full value
	/// "traincard/traincard_icon_list/train_card_icon_0055" is this entry. n = 158 would format to
	/// "0158", which has no constant.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0055 = "traincard/traincard_icon_list/train_card_icon_0055";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0056 = "traincard/traincard_icon_list/train_card_icon_0056";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0057 = "traincard/traincard_icon_list/train_card_icon_0057";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0058 = "traincard/traincard_icon_list/train_card_icon_0058";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0059 = "traincard/traincard_icon_list/train_card_icon_0059";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0060 = "traincard/traincard_icon_list/train_card_icon_0060";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0061 = "traincard/traincard_icon_list/train_card_icon_0061";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0062 = "traincard/traincard_icon_list/train_card_icon_0062";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0063 = "traincard/traincard_icon_list/train_card_icon_0063";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0064 = "traincard/traincard_icon_list/train_card_icon_0064";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0065 = "traincard/traincard_icon_list/train_card_icon_0065";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0066 = "traincard/traincard_icon_list/train_card_icon_0066";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0067 = "traincard/traincard_icon_list/train_card_icon_0067";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0068 = "traincard/traincard_icon_list/train_card_icon_0068";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0069 = "traincard/traincard_icon_list/train_card_icon_0069";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0070 = "traincard/traincard_icon_list/train_card_icon_0070";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0071 = "traincard/traincard_icon_list/train_card_icon_0071";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0072 = "traincard/traincard_icon_list/train_card_icon_0072";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0073 = "traincard/traincard_icon_list/train_card_icon_0073";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0074 = "traincard/traincard_icon_list/train_card_icon_0074";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0075 = "traincard/traincard_icon_list/train_card_icon_0075";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0076 = "traincard/traincard_icon_list/train_card_icon_0076";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0077 = "traincard/traincard_icon_list/train_card_icon_0077";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0078 = "traincard/traincard_icon_list/train_card_icon_0078";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0079 = "traincard/traincard_icon_list/train_card_icon_0079";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0080 = "traincard/traincard_icon_list/train_card_icon_0080";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0081 = "traincard/traincard_icon_list/train_card_icon_0081";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0082 = "traincard/traincard_icon_list/train_card_icon_0082";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0083 = "traincard/traincard_icon_list/train_card_icon_0083";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0084 = "traincard/traincard_icon_list/train_card_icon_0084";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0085 = "traincard/traincard_icon_list/train_card_icon_0085";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0086 = "traincard/traincard_icon_list/train_card_icon_0086";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0087 = "traincard/traincard_icon_list/train_card_icon_0087";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0088 = "traincard/traincard_icon_list/train_card_icon_0088";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0089 = "traincard/traincard_icon_list/train_card_icon_0089";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0090 = "traincard/traincard_icon_list/train_card_icon_0090";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0091 = "traincard/traincard_icon_list/train_card_icon_0091";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0092 = "traincard/traincard_icon_list/train_card_icon_0092";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0093 = "traincard/traincard_icon_list/train_card_icon_0093";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0094 = "traincard/traincard_icon_list/train_card_icon_0094";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0095 = "traincard/traincard_icon_list/train_card_icon_0095";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0096 = "traincard/traincard_icon_list/train_card_icon_0096";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0097 = "traincard/traincard_icon_list/train_card_icon_0097";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0098 = "traincard/traincard_icon_list/train_card_icon_0098";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0099 = "traincard/traincard_icon_list/train_card_icon_0099";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0100 = "traincard/traincard_icon_list/train_card_icon_0100";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0101 = "traincard/traincard_icon_list/train_card_icon_0101";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0102 = "traincard/traincard_icon_list/train_card_icon_0102";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0103 = "traincard/traincard_icon_list/train_card_icon_0103";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0104 = "traincard/traincard_icon_list/train_card_icon_0104";
	/// <summary>
	/// Worked example of the length rule: "traincard/traincard_icon_list/train_card_icon_0105" is
	/// 10 + 20 + 16 + 4 = 50 characters. Every numbered icon value has that same length, because
	/// the padding fixes the number at four digits.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0105 = "traincard/traincard_icon_list/train_card_icon_0105";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0106 = "traincard/traincard_icon_list/train_card_icon_0106";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0107 = "traincard/traincard_icon_list/train_card_icon_0107";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0108 = "traincard/traincard_icon_list/train_card_icon_0108";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0109 = "traincard/traincard_icon_list/train_card_icon_0109";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0110 = "traincard/traincard_icon_list/train_card_icon_0110";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0111 = "traincard/traincard_icon_list/train_card_icon_0111";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0112 = "traincard/traincard_icon_list/train_card_icon_0112";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0113 = "traincard/traincard_icon_list/train_card_icon_0113";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0114 = "traincard/traincard_icon_list/train_card_icon_0114";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0115 = "traincard/traincard_icon_list/train_card_icon_0115";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0116 = "traincard/traincard_icon_list/train_card_icon_0116";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0117 = "traincard/traincard_icon_list/train_card_icon_0117";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0118 = "traincard/traincard_icon_list/train_card_icon_0118";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0119 = "traincard/traincard_icon_list/train_card_icon_0119";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0120 = "traincard/traincard_icon_list/train_card_icon_0120";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0121 = "traincard/traincard_icon_list/train_card_icon_0121";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0122 = "traincard/traincard_icon_list/train_card_icon_0122";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0123 = "traincard/traincard_icon_list/train_card_icon_0123";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0124 = "traincard/traincard_icon_list/train_card_icon_0124";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0125 = "traincard/traincard_icon_list/train_card_icon_0125";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0126 = "traincard/traincard_icon_list/train_card_icon_0126";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0127 = "traincard/traincard_icon_list/train_card_icon_0127";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0128 = "traincard/traincard_icon_list/train_card_icon_0128";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0129 = "traincard/traincard_icon_list/train_card_icon_0129";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0130 = "traincard/traincard_icon_list/train_card_icon_0130";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0131 = "traincard/traincard_icon_list/train_card_icon_0131";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0132 = "traincard/traincard_icon_list/train_card_icon_0132";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0133 = "traincard/traincard_icon_list/train_card_icon_0133";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0134 = "traincard/traincard_icon_list/train_card_icon_0134";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0135 = "traincard/traincard_icon_list/train_card_icon_0135";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0136 = "traincard/traincard_icon_list/train_card_icon_0136";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0137 = "traincard/traincard_icon_list/train_card_icon_0137";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0138 = "traincard/traincard_icon_list/train_card_icon_0138";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0139 = "traincard/traincard_icon_list/train_card_icon_0139";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0140 = "traincard/traincard_icon_list/train_card_icon_0140";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0141 = "traincard/traincard_icon_list/train_card_icon_0141";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0142 = "traincard/traincard_icon_list/train_card_icon_0142";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0143 = "traincard/traincard_icon_list/train_card_icon_0143";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0144 = "traincard/traincard_icon_list/train_card_icon_0144";
	/// <summary>
	/// The fixed width also means these values sort correctly by plain ordinal comparison:
	/// "..._0145" precedes "..._0146" character by character. Without zero padding that would not
	/// hold; "99" sorts after "145" ordinally.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0145 = "traincard/traincard_icon_list/train_card_icon_0145";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0146 = "traincard/traincard_icon_list/train_card_icon_0146";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0147 = "traincard/traincard_icon_list/train_card_icon_0147";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0148 = "traincard/traincard_icon_list/train_card_icon_0148";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0149 = "traincard/traincard_icon_list/train_card_icon_0149";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0150 = "traincard/traincard_icon_list/train_card_icon_0150";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0151 = "traincard/traincard_icon_list/train_card_icon_0151";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0152 = "traincard/traincard_icon_list/train_card_icon_0152";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0153 = "traincard/traincard_icon_list/train_card_icon_0153";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0154 = "traincard/traincard_icon_list/train_card_icon_0154";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0155 = "traincard/traincard_icon_list/train_card_icon_0155";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0156 = "traincard/traincard_icon_list/train_card_icon_0156";
	/// <summary>
	/// 0157 ends the numbered icons. The entries after it are named rather than numbered, and they
	/// sort after the "train_card_icon_" values because 'f' in "train_frame" comes after 'c' in
	/// "train_card".
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_CARD_ICON_0157 = "traincard/traincard_icon_list/train_card_icon_0157";
	/// <summary>
	/// Three frame values end in exp: train_frame_exp, train_frame_l-exp and train_frame_s-exp. An
	/// EndsWith("exp") test matches all three, while an exact comparison with this constant matches
	/// only the one without a letter and hyphen.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_EXP = "traincard/traincard_icon_list/train_frame_exp";
	/// <summary>
	/// The value holds a hyphen, "train_frame_l-exp", which the identifier writes as a double
	/// underscore, TRAIN_FRAME_L__EXP. It sorts before train_frame_local because '-' (code 45)
	/// precedes 'o' (code 111) at the first differing character.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_L__EXP = "traincard/traincard_icon_list/train_frame_l-exp";
	/// <summary>
	/// train_frame_local shares the prefix "train_frame_l" with the hyphenated value above, so a
	/// prefix test on that text matches both.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_LOCAL = "traincard/traincard_icon_list/train_frame_local";
	/// <summary>
	/// train_frame_museum_empty and train_frame_unit_empty both end in _empty. The s-exp entry sits
	/// between them because the list is alphabetical and 's' falls between 'm' and 'u'.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_MUSEUM_EMPTY = "traincard/traincard_icon_list/train_frame_museum_empty";
	/// <summary>
	/// Like l-exp above, this value has a hyphen that the identifier shows as a double underscore,
	/// TRAIN_FRAME_S__EXP. The value therefore cannot be recovered from the identifier by turning
	/// every double underscore into a slash.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_S__EXP = "traincard/traincard_icon_list/train_frame_s-exp";
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_FRAME_UNIT_EMPTY = "traincard/traincard_icon_list/train_frame_unit_empty";
	/// <summary>
	/// train_star is the only icon-list value whose name contains neither "frame" nor "icon". A
	/// filter on either word leaves it out.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_ICON_LIST__TRAIN_STAR = "traincard/traincard_icon_list/train_star";
	/// <summary>
	/// "traincard/traincard_list" is a value under traincard with no children in this class. The
	/// string "traincard/traincard" is a prefix of it and of every train_card, back and icon-list
	/// value. A StartsWith test therefore needs the trailing "/" or "_" that sets the intended
	/// group apart.
	/// </summary>
	public const string TRAINCARD__TRAINCARD_LIST = "traincard/traincard_list";
}
