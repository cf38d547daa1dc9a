// The rules of the player's progress, a level's score and lives, and the coats.
using CodeStage.AntiCheat.ObscuredTypes;
using MrRight3D;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from a fresh player from Shared.NewPlayer.
    /// </summary>
    public class PlayerDataRules
    {
        [Fact]
        public void LevelClearAppendsInOrderAndKeepsTheBestStars()
        {
            PlayerData pd = Shared.NewPlayer();
            pd.LevelClear(0, 2);
            pd.LevelClear(2, 3);
            pd.LevelClear(1, 1);
            // Levels are cleared as 0, 2, 1 and then 0 again with fewer stars.
            pd.LevelClear(0, 1);
            Assert.Equal(2, pd.StarByLevel(0));
            pd.LevelClear(1, 3);
            // Level 2 reads 0 even though it was cleared with 3. A clear counts only when it is
            // the next level in order, and a replay keeps the higher star count.
            Assert.Equal(new[] { 2, 3, 0 }, new[] { pd.StarByLevel(0), pd.StarByLevel(1), pd.StarByLevel(2) });
            Assert.Equal(5, pd.AllStar());
            // Two levels are recorded, so the clear of level 2 did not count.
            Assert.Equal(2, pd.PassedLevelQty());
            Assert.True(pd.HasLevelPassed(1));
            Assert.False(pd.HasLevelPassed(2));
        }

        [Fact]
        public void AStarGainReportsTheCoatItUnlocks()
        {
            // The scene's coats: cid 2 needs 3 stars, cid 3 needs 9.
            PlayerData pd = Shared.NewPlayer();
            pd.LevelClear(0, 2);
            Assert.False(pd.HasNewCharacterUnlock());
            pd.LevelClear(1, 3);
            // 2 stars are not enough, and 2 + 3 = 5 passes the 3 needed by cid 2.
            Assert.Equal(2, pd.newCharacterId);
            pd.LevelClear(1, 1);
            // A replay with fewer stars gains nothing, so no coat is reported.
            Assert.False(pd.HasNewCharacterUnlock());
            pd.LevelClear(2, 3);
            pd.LevelClear(3, 1);
            // 5 + 3 + 1 = 9 reaches cid 3.
            Assert.Equal(3, pd.newCharacterId);
        }

        [Fact]
        public void MoviesPlayBeforeEachChapterAndAfterTheFourth()
        {
            PlayerData pd = Shared.NewPlayer();
            // Level 0 shows movie 1, level 30 shows 4 and level 40 shows 6. Movie 5 plays after
            // level 39, so the later chapters shift by one.
            Assert.Equal(new[] { 1, 0, 4, 6 }, new[] { pd.MovieIdBeforeGame(0), pd.MovieIdBeforeGame(1), pd.MovieIdBeforeGame(30), pd.MovieIdBeforeGame(40) });
            Assert.Equal(new[] { 5, 0, 0 }, new[] { pd.MovieIdAfterGame(39), pd.MovieIdAfterGame(29), pd.MovieIdAfterGame(38) });
            pd.MoviePlayEnd(3);
            pd.MoviePlayEnd(2);
            // Level 20's movie 3 has been marked as played, so it is not offered again. Level 30's
            // movie 4 still is.
            Assert.Equal(0, pd.MovieIdBeforeGame(20));
            Assert.Equal(4, pd.MovieIdBeforeGame(30));
        }

        [Fact]
        public void ProgressIsSavedWithATrailingCommaAndReadBack()
        {
            PlayerData pd = Shared.NewPlayer();
            pd.LevelClear(0, 3);
            pd.LevelClear(1, 2);
            pd.BuyAvatar(6);
            pd.ShareAvatar(5);
            pd.characterId = 4;
            pd.isMusicEnable = false;
            pd.Revive();
            pd.MoviePlayEnd(1);
            // Stars are stored per level, each followed by a comma, the last one included.
            Assert.Equal("3,2,", (string)ObscuredPrefs.GetString(Const.PrefsKey_LevelStarData));

            // A new PlayerData reads everything back from the saved prefs.
            var back = new PlayerData();
            Assert.Equal(5, back.AllStar());
            Assert.Equal(2, back.PassedLevelQty());
            // Buying coat 6 also sets isPurchased. Sharing coat 5 does not count as buying it.
            Assert.True(back.HasAvatarBought(6) && back.isPurchased && back.HasAvatarShared(5) && !back.HasAvatarBought(5));
            Assert.Equal(4, back.characterId);
            Assert.False(back.isMusicEnable);
            Assert.True(back.isSoundEnable);
            Assert.Equal(1L, back.ReviveTime);
            Assert.Equal(0, back.MovieIdBeforeGame(0));
        }
    }

    public class LevelDataRules
    {
        /// <summary>
        /// The config object is destroyed right after Create, and the tests still use the returned
        /// data.
        /// </summary>
        static LevelData Level(int life, float starTime = 5f, int starCollection = 1, bool popRate = false, int index = 0)
        {
            var go = new GameObject("config");
            LevelConfig c = go.AddComponent<LevelConfig>();
            c.life = life;
            c.starTime = starTime;
            c.starCollection = starCollection;
            c.popRate = popRate;
            LevelData data = LevelData.Create("Test", index, c, GameManager.Instance.playerData);
            Object.DestroyImmediate(go);
            return data;
        }

        [Fact]
        public void ScoreAddsAStarForSavedItemsAndOneForTime()
        {
            Shared.NewPlayer();
            LevelData ld = Level(2);
            ld.clearTime = 5f;
            // Life 2, with clearTime equal to starTime, scores 2.
            Assert.Equal(2, (int)ld.CalculateScore());
            ld.CollectionItem("rose");
            // An item not yet saved by a checkpoint adds nothing.
            Assert.Equal(2, (int)ld.CalculateScore());
            ld.SetCheckPoint("cp");
            // The checkpoint saves the item, and the item star raises the score to 3.
            Assert.Equal(3, (int)ld.CalculateScore());
            ld.clearTime = 5.01f;
            // 0.01 s over starTime loses the time star.
            Assert.Equal(2, (int)ld.CalculateScore());
        }

        [Fact]
        public void CheckpointsKeepItemsAndRespawnsDropTheRest()
        {
            Shared.NewPlayer();
            LevelData ld = Level(2);
            ld.clearTime = 1.5f;
            ld.CollectionItem("a");
            // SetCheckPoint returns the clear time, 1.5, and moves the item into the saved count.
            Assert.Equal(1.5f, ld.SetCheckPoint("cp1"));
            Assert.Equal(1, ld.collectionNum);
            Assert.Equal(0, ld.unSavedCollectionNum);
            ld.CollectionItem("b");
            ld.ClearUnSavedItem();
            ld.CollectionItem("c");
            // A null checkpoint drops the unsaved item "c" and clears the checkpoint.
            ld.SetCheckPoint(null);
            Assert.Equal(1, ld.collectionNum);
            Assert.Equal(0, ld.unSavedCollectionNum);
            Assert.False(ld.checkPointExist);
        }

        [Fact]
        public void LivesAddTheCoatsAndAreCappedAtUnlimited()
        {
            PlayerData pd = Shared.NewPlayer();
            LevelData huge = Level(500);
            // A life of 500 is capped at UnlimitHeart, and losing a life leaves it there.
            Assert.Equal(Const.UnlimitHeart, huge.totalLife);
            huge.ReduceLife();
            Assert.Equal(Const.UnlimitHeart, huge.curLife);

            pd.characterId = 2;
            LevelData ld = Level(2);
            // characterId 2 adds one life: 2 + 1 = 3.
            Assert.Equal(3, ld.curLife);
            ld.ReduceLife(2);
            Assert.Equal(1, ld.curLife);
            ld.RecoverAllLife();
            Assert.Equal(3, ld.curLife);
            pd.isPurchased = true;
            // Setting isPurchased afterwards changes totalLife of the data already created.
            Assert.Equal(Const.UnlimitHeart, ld.totalLife);
        }

        [Fact]
        public void ARatePromptOnlyOnAFirstClear()
        {
            PlayerData pd = Shared.NewPlayer();
            LevelData first = Level(2, popRate: true, index: 9);
            // Index 9 is the last level of chapter 1.
            Assert.True(first.popRate && first.isLastInChapter && !first.isFirstInChapter);
            Assert.Equal(1, first.chapter);
            for (int i = 0; i < 10; i++) pd.LevelClear(i, 1);
            // After levels 0 to 9 are cleared, the same config no longer prompts.
            Assert.False(Level(2, popRate: true, index: 9).popRate);
        }
    }

    public class CoatRules
    {
        [Fact]
        public void ACoatIsOwnedWhenBoughtSharedOrItsStarsAreReached()
        {
            PlayerData pd = Shared.NewPlayer();
            var coats = CharacterManager.Instance.coatList;
            // The first coat is owned from the start.
            Assert.True(coats[0].own);
            Assert.False(coats[1].own);
            for (int i = 0; i < 10; i++) pd.LevelClear(i, 3);
            // Ten clears at 3 stars each give 30 stars, enough for coats[1].
            Assert.True(coats[1].own);
            Assert.False(coats[4].own);
            pd.ShareAvatar(5);
            // ShareAvatar(5) owns coats[4], and BuyAvatar(6) owns coats[5].
            Assert.True(coats[4].own);
            Assert.False(coats[5].own);
            pd.BuyAvatar(6);
            Assert.True(coats[5].own);
        }

        [Fact]
        public void AbilitiesAreDescribedOnePhraseEach()
        {
            Shared.NewPlayer();
            var coats = CharacterManager.Instance.coatList;
            Localizatron l = Localizatron.Instance;
            Assert.Equal("", coats[0].GetAbilityDesc());
            Assert.Equal(l.Translate("game_character_desc_life", "num", "1"), coats[1].GetAbilityDesc());
            Assert.Equal(l.Translate("game_character_desc_speedup"), coats[2].GetAbilityDesc());
            Assert.Equal(l.Translate("game_character_desc_bulletTime"), coats[3].GetAbilityDesc());
            Assert.Equal(l.Translate("game_character_desc_speeddown"), coats[4].GetAbilityDesc());
            // Multiple abilities are joined with the separator passed in.
            Assert.Equal(l.Translate("game_character_desc_life", "num", "1") + "/" + l.Translate("game_character_desc_brokenbarrier"), coats[5].GetAbilityDesc("/"));
        }
    }
}
