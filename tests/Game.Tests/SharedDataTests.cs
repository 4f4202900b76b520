/*
 * Checks the shared data models that tests fetch through TallenorRoot after GameWorld.Start. These
 * cover the player record's persistence and clamps, the bakery data's step chain,
 * completed-request counts, customer clips and asset-name lookups, the dressup catalogue, the Game
 * Center achievement hook and the contest slots. Persistence is checked by building a second
 * GameRecordStateModel with new and reading values back. No save call is made, so the values must
 * be readable as soon as each one is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class SharedDataTests
    {
        [Fact]
        public void PlayerRecord_SavedValuesAreReadBackByANewModelOverTheSameFolder()
        {
            GameWorld.Start();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            record.GlodCount = 120;
            // The total is set before the current value because curExpValue is capped at
            // totalExpValue, as the next test shows; set the other way round, 300 could be clamped
            // by an older, smaller total.
            record.totalExpValue = 500;
            record.curExpValue = 300;
            record.guideIndex = 4;
            record.SetData("seen_story", true);

            // A new instance rather than the one from TallenorRoot, so every value read here can
            // only come from what the first model stored.
            var reread = new GameRecordStateModel();
            Assert.Equal(120, reread.GlodCount);
            Assert.Equal(300, reread.curExpValue);
            Assert.Equal(4, reread.guideIndex);
            Assert.True(reread.GetBool("seen_story"));
            // A key that was never set reports false, so SetData added only the key it was given.
            Assert.False(reread.HasKey("other"));
        }

        [Fact]
        public void PlayerRecord_GoldNeverGoesBelowZeroAndExperienceStaysWithinTheTotal()
        {
            GameWorld.Start();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            record.GlodCount = 10;
            // 10 - 50 would be -40; the getter must give 0, so the value is floored at zero.
            record.GlodCount -= 50;
            Assert.Equal(0, record.GlodCount);

            record.totalExpValue = 100;
            // 250 against a total of 100 must read back as 100, the total.
            record.curExpValue = 250;
            Assert.Equal(100, record.curExpValue);
        }

        [Fact]
        public void BakeryData_NextStepFollowsTheRecipeAndEndsInTheDecoration()
        {
            GameWorld.Start();
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            // The steps come from the global recipe table, so these checks follow the order that
            // the ChocolateBirthdayCake recipe lists.
            List<CakeStep> steps = global.GetRecipeItemData(RecipeItemID.ChocolateBirthdayCake).m_CakeSteps;

            // GetNextStep returns the entry after the given one.
            Assert.Equal(steps[1], bakery.GetNextStep(steps, steps[0]));
            // In this recipe Baking is directly followed by CakeDesign.
            Assert.Equal(CakeStep.CakeDesign, bakery.GetNextStep(steps, CakeStep.Baking));
            // The last entry has no successor and gives CakeStep.None.
            Assert.Equal(CakeStep.None, bakery.GetNextStep(steps, CakeStep.CakeDesign));
            // A step the recipe doesn't contain also gives None rather than failing.
            Assert.Equal(CakeStep.None, bakery.GetNextStep(steps, CakeStep.FriedDough));
        }

        [Fact]
        public void BakeryData_CompleteRequestListsAddRemoveAndClean()
        {
            GameWorld.Start();
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            bakery.AddCompleteRequest(DecorationCategory.Cake_Patten, 3);
            // Adding the same category and index twice counts twice; two removes are then needed
            // before the request reads false.
            bakery.AddCompleteRequest(DecorationCategory.Cake_Patten, 3);
            bakery.AddCompleteRequest(DecorationCategory.Cake_Topper, 2);
            Assert.True(bakery.GetCompleteRequest(DecorationCategory.Cake_Patten, 3));
            Assert.True(bakery.GetCompleteRequest(DecorationCategory.Cake_Topper, 2));

            bakery.RemoveCompleteRequest(DecorationCategory.Cake_Patten, 3);
            // One remove of a request added twice leaves it still present.
            Assert.True(bakery.GetCompleteRequest(DecorationCategory.Cake_Patten, 3));
            bakery.RemoveCompleteRequest(DecorationCategory.Cake_Patten, 3);
            Assert.False(bakery.GetCompleteRequest(DecorationCategory.Cake_Patten, 3));

            bakery.AddCompleteRequest(DecorationCategory.Drink_Straw, 1);
            // CleanCompleteRequest must drop every entry: both the straw just added and the topper
            // left from earlier.
            bakery.CleanCompleteRequest();
            Assert.False(bakery.GetCompleteRequest(DecorationCategory.Drink_Straw, 1));
            Assert.False(bakery.GetCompleteRequest(DecorationCategory.Cake_Topper, 2));
        }

        [Fact]
        public void BakeryData_ARemovedCreamOrTopperIsNoLongerInTheOrder()
        {
            GameWorld.Start();
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            // Cream and topper follow the same count rule: one add then one remove leaves nothing.
            foreach (DecorationCategory single in new[] { DecorationCategory.Cake_Cream, DecorationCategory.Cake_Topper })
            {
                bakery.AddCompleteRequest(single, 3);
                bakery.RemoveCompleteRequest(single, 3);
                Assert.False(bakery.GetCompleteRequest(single, 3));
            }
        }

        [Fact]
        public void BakeryData_ABoyCustomerWalksInOnNoGirlsClipAndEndsInHisStandby()
        {
            GameWorld.Start();
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            List<CCAnimationData> walk = bakery.GetCustomWalkAni(CustomType.Custom_Boy);
            // A boy's walk list must hold no clip whose name starts with bakery_girls_.
            Assert.DoesNotContain(walk, clip => clip.AnimationName.StartsWith("bakery_girls_"));
            // Assert.Same checks reference equality, so the walk's last clip must be the very
            // object GetCustomStandyAni returns.
            Assert.Same(bakery.GetCustomStandyAni(CustomType.Custom_Boy), walk[walk.Count - 1]);
        }

        [Fact]
        public void BakeryData_TextureAndColourLookups()
        {
            GameWorld.Start();
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            // Names join the frosting type with the index padded to three digits: 7 gives
            // birthday_cake_007, 12 gives wedding_decoration_2d_012 and 4 gives
            // cake_top/princesscake_decoration_topper_004.
            Assert.Equal("birthday_cake_007", bakery.GetFrostingTexturePath(CakeFrostingType.FrostingType_Birthday, 7));
            Assert.Equal("wedding_decoration_2d_012", bakery.GetPattenTextureName(CakeFrostingType.FrostingType_Wedding, 12));
            Assert.Equal("cake_top/princesscake_decoration_topper_004", bakery.GetTopperName(CakeFrostingType.FrostingType_Princess, 4));
            Assert.Equal(new Color(0.1f, 0.2f, 0.81f, 1f), bakery.GetFrostingColor(CakeFrostingType.FrostingType_Wedding, 1));
            // Colours can be shared across frosting types: wedding index 2 must equal birthday
            // index 7.
            Assert.Equal(bakery.GetFrostingColor(CakeFrostingType.FrostingType_Wedding, 2), bakery.GetFrostingColor(CakeFrostingType.FrostingType_Birthday, 7));
        }

        [Fact]
        public void DressupCatalogue_CategoriesGridAndItemLocks()
        {
            GameWorld.Start();
            var dressup = TallenorRoot.GetInstance<TallenorDressupData>();
            // GetCategoryList must return nine categories even for the argument "any".
            Assert.Equal(9, dressup.GetCategoryList("any").Length);
            TallenorDressupCategoryData hat = dressup.GetCategoryData("hat");
            Assert.Equal("Sprite/Category/icon_chef_hats", hat.m_IconNormalPath);
            Assert.Equal("baker_hair", hat.m_Animation.AnimationName);
            Assert.Equal(new Vector2(100f, 155f), hat.m_ItemGridInfo.cellSize);
            // skincolor is a known category with no animation.
            Assert.Null(dressup.GetCategoryData("skincolor").m_Animation);
            // An unknown category name returns null for the whole category.
            Assert.Null(dressup.GetCategoryData("gloves"));

            DuLockData locked = dressup.GetDuLockDataById("girl_top_001_003");
            Assert.Equal(TallenorLockType.RV, locked.lockType);
            // An unknown item id must give a lock record of type Non rather than null.
            Assert.Equal(TallenorLockType.Non, dressup.GetDuLockDataById("no_such_item").lockType);
        }

        [Fact]
        public void GameCentre_TenthDressupItemReportsTheAchievementAndAddsCoins()
        {
            GameWorld.Start();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            int dispatched = 0;
            // The listener sums the gold sent on updateGoldAndExpSignal, so the test can check
            // coins that are both stored and announced.
            global.updateGoldAndExpSignal.AddListener(gold => dispatched += gold);

            for (int i = 0; i < 10; i++)
            {
                GameCenterData.Instance.SetFashionDesignerAchievements("item_" + i);
                // Twenty calls are made but only ten distinct ids. Progress of 100 with exactly 10
                // coins stored and 10 dispatched means item_0 repeats were not counted as new
                // items.
                GameCenterData.Instance.SetFashionDesignerAchievements("item_0");
            }

            Assert.Equal(100, TallenorGcGpgsService.Instance.AchievementProgress[GameCenterData.ACHIEVEMENT_FASHIONISTA_I]);
            Assert.Equal(10, record.GlodCount);
            Assert.Equal(10, dispatched);
        }

        [Fact]
        public void ContestData_FourSlotsWithTheirTimeLocksAndRewards()
        {
            GameWorld.Start();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            // Slot 0 is locked for 720 minutes, while slot 3 has no lock.
            Assert.Equal(720, record.GetContestBtnByIndex(0).timeLockMinites);
            Assert.Equal(0, record.GetContestBtnByIndex(3).timeLockMinites);
            // Slot 2 rewards 100, 200 and 350 gold, in that order.
            Assert.Equal(new List<int> { 100, 200, 350 }, record.GetContestBtnByIndex(2).goldRewardArray);

            // A fresh model must also give slot 1 its 240-minute lock, without going through
            // TallenorRoot.
            var reread = new GameRecordStateModel();
            Assert.Equal(240, reread.GetContestBtnByIndex(1).timeLockMinites);
        }
    }
}
