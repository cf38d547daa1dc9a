/*
 * Gathers the fixed values other classes share: level count per chapter, the unlimited-lives mark,
 * the free coat id, the player tag, the PlayerPrefs keys for saved settings and progress, theme
 * colors, achievement ids and purchase keys. The ints and strings are const, so they are copied
 * into the code that reads them, and changing one means rebuilding those callers. The colors are
 * static readonly because Color cannot be const.
 */
using UnityEngine;

namespace MrRight3D
{
    public static class Const
    {
        /// <summary>
        /// Matches the ten level buttons the select-level page builds.
        /// </summary>
        public const int LevelPerChapter = 10;
        /// <summary>
        /// Lives at this value are unlimited: LevelData caps lives here and stops counting them down.
        /// </summary>
        public const int UnlimitHeart = 99;
        /// <summary>
        /// The free first coat, worn until another is chosen.
        /// </summary>
        public const int ItemId_Coat = 1;
        /// <summary>
        /// Compared with GameObject tags, so it must equal the tag's name exactly, case included.
        /// </summary>
        public const string PlayerTag = "Player";

        #region PlayerPrefs keys
        /// <summary>
        /// PlayerPrefs looks values up by exact string, so renaming a key loses whatever was saved
        /// under the old name.
        /// </summary>
        public const string PrefsKey_IsPurchased = "is_purchased";
        public const string PrefsKey_LastMovie = "last_movie";
        public const string PrefsKey_CharacterId = "character_id";
        public const string PrefsKey_IsMusicEnable = "is_music_enable";
        public const string PrefsKey_IsSoundEnable = "is_sound_enable";
        public const string PrefsKey_ReviveTime = "revive_time";
        public const string PrefsKey_LevelStarData = "level_star_data";
        public const string PrefsKey_BoughtAvatar = "bought_avatar";
        public const string PrefsKey_SharedAvatar = "shared_avatar";
        #endregion

        #region Theme colors
        /// <summary>
        /// Each background type has a background and an icon color, and each pair has an XMas
        /// alternative.
        /// </summary>
        public static readonly Color DefaultTemplet_BgColor = new Color(0.96f, 0.93f, 0.85f, 1f);
        public static readonly Color DefaultTemplet_IconColor = new Color(0.88f, 0.82f, 0.70f, 1f);
        public static readonly Color ClothTemplet_BgColor = new Color(0.82f, 0.90f, 0.96f, 1f);
        public static readonly Color ClothTemplet_IconColor = new Color(0.68f, 0.80f, 0.90f, 1f);
        public static readonly Color DefaultTemplet_BgColor_XMas = new Color(0.80f, 0.20f, 0.20f, 1f);
        public static readonly Color DefaultTemplet_IconColor_XMas = new Color(0.92f, 0.45f, 0.40f, 1f);
        public static readonly Color ClothTemplet_BgColor_XMas = new Color(0.15f, 0.45f, 0.25f, 1f);
        public static readonly Color ClothTemplet_IconColor_XMas = new Color(0.35f, 0.65f, 0.40f, 1f);
        #endregion

        #region Achievement ids
        /// <summary>
        /// The values are ids, not display text, and the constant names don't always repeat them:
        /// TrueMrRight is achievement_true_right.
        /// </summary>
        public const string RightLearning = "achievement_right_learning";
        public const string FinishChapter1 = "achievement_finish_chapter_1";
        public const string FinishChapter2 = "achievement_finish_chapter_2";
        public const string FinishChapter3 = "achievement_finish_chapter_3";
        public const string FinishChapter4 = "achievement_finish_chapter_4";
        public const string FirstClothesUnlocked = "achievement_first_clothes_unlocked";
        public const string ClothesUnlocked3 = "achievement_clothes_unlocked_3";
        public const string ClothesUnlocked6 = "achievement_clothes_unlocked_6";
        public const string ClothesUnlocked9 = "achievement_clothes_unlocked_9";
        public const string FashionMaster = "achievement_fashion_master";
        public const string NotRight = "achievement_not_right";
        public const string NeverQuit = "achievement_never_quit";
        public const string TrueMrRight = "achievement_true_right";
        #endregion

        #region Purchase keys
        /// <summary>
        /// Lower case, like the coat keys that CharacterManager compares after lowering the key it
        /// is given.
        /// </summary>
        public const string RemoveAdsPurchaseKey = "remove_ads";
        /// <summary>
        /// A coat's purchase key is this prefix and its id; lower case, as CoatData.purchaseKey is.
        /// </summary>
        public const string CharacterPurchaseKeyPrefix = "character_";
        #endregion
    }
}
