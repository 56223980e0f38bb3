/*
 * Checks the two store screens that come before gameplay. Covers tier selection through rewarded
 * videos and in-app purchases, prices, navigation from the first store to the second and into the
 * game, restoring or revoking purchases at start, and the settings screen. Rewarded taps wait
 * three seconds so the video can finish. Screen changes wait 0.2 seconds. The test bridge can make
 * videos end early or mark a product as paid.
 */
using Game;
using Game.Managers;
using Game.UI;
using LabCave;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoreTests : GameTest
    {
        /// <summary>
        /// Store product id for the in-app weapon tier. It is used both to mark the product paid
        /// and to match the revenue log line.
        /// </summary>
        const string Weapon = InApps.Prefix + "weapon1";

        [Fact]
        public void StartUpShowsTheFirstStoreWithMusicAdsAndSignIn()
        {
            Assert.True(Showing<Store1ScreenController>());
            Assert.True(Hit("event LoadScreen/Start/Start"));
            Wait(1);
            AudioSource music = Find("AudioManager/_main").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.Equal("main", music.clip.name);
            // On a first run the interstitial is loaded but not shown. It is shown on launch only
            // after the tutorial is finished and the game restarts.
            Assert.True(Logged("InterstitialAdDisplayListener - available - scoremenu"));
            Assert.True(Bridge.IsPlayerConnected);
            Assert.False(Logged("Ads: showing interstitial scoremenu"));

            FinishTutorial();
            Start(true);
            Launch();
            Assert.True(Logged("Ads: showing interstitial scoremenu"));
        }

        [Fact]
        public void FirstStorePicksTiersShowsPricesAndLeadsOn()
        {
            Launch();
            Tap("Store1ScreenController/_buyAdGrenades");
            // The three-second wait lets the rewarded video end before the selection is checked.
            // Picking the normal tier afterwards moves the selection off the ad tier.
            Wait(3);
            Assert.True(Active("Store1ScreenController/_buyAdGrenadesSelected"));
            Assert.False(Active("Store1ScreenController/_buyNormalGrenadesSelected"));
            Tap("Store1ScreenController/_buyNormalGrenades");
            Assert.True(Active("Store1ScreenController/_buyNormalGrenadesSelected"));
            // Both in-app prices are expected as the store's localized string, €0.99.
            Assert.Equal("€0.99", Text("Store1ScreenController/_buyInAppWeaponPrice"));
            Assert.Equal("€0.99", Text("Store1ScreenController/_buyInAppGrenadesPrice"));

            Tap("Store1ScreenController/_settings");
            Assert.True(Showing<SettingsScreenController>());
            Tap("SettingsScreenController/_close");
            Tap("Store1ScreenController/_continue");
            Wait(0.2f);
            Assert.True(Showing<Store2ScreenController>());
            Assert.False(Showing<Store1ScreenController>());
        }

        [Fact]
        public void SecondStorePicksTiersGoesBackAndStartsTheGame()
        {
            Launch();
            Tap("Store1ScreenController/_continue");
            Wait(0.2f);
            Tap("Store2ScreenController/_buyAdHealth");
            // The armor tap comes while the health video is still playing. The asserts expect it
            // to be ignored, so a second armor tap is needed to select that tier.
            Tap("Store2ScreenController/_buyAdArmor");
            Wait(3);
            Assert.True(Active("Store2ScreenController/_buyAdHealthSelected"));
            Assert.False(Active("Store2ScreenController/_buyAdArmorSelected"));
            Tap("Store2ScreenController/_buyAdArmor");
            Wait(3);
            Assert.True(Active("Store2ScreenController/_buyAdArmorSelected"));

            Tap("Store2ScreenController/_back");
            Wait(0.2f);
            Assert.True(Showing<Store1ScreenController>());
            Tap("Store1ScreenController/_continue");
            Wait(0.2f);
            Tap("Store2ScreenController/_continue");
            Wait(0.2f);
            Assert.True(Showing<GameplayScreenController>());
            Assert.True(Showing<HUDScreenController>());
            // Entering the game with the chosen tiers is expected to give 100 armor and a life bar
            // maximum of 150.
            Assert.Equal(100f, Player.Armor);
            Assert.Equal(150f, Find("HUDScreenController/_life").GetComponent<UnityEngine.UI.Slider>().maxValue);
        }

        [Fact]
        public void RewardedVideoUnlocksTheTierForADayOnlyWhenWatchedToTheEnd()
        {
            Launch();
            // A video that ends early must not unlock the tier, and its timer reads zero.
            Bridge.EndVideosIncompleteForTest();
            Tap("Store1ScreenController/_buyAdWeapon");
            Wait(3);
            Assert.False(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.AD, false));
            Assert.Equal("00:00:00", ShopManager.Instance.GetTimeLeft(ItemType.WEAPON));

            // Restarting with Start(false) clears the early-ending behaviour, so this video is
            // watched to the end.
            Start(false);
            Launch();
            Tap("Store1ScreenController/_buyAdWeapon");
            Wait(3);
            Assert.True(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.AD, false));
            Assert.Same(InventoryManager.Instance.WeaponAd, InventoryManager.Instance.SelectedWeapon);
            Assert.True(Active("Store1ScreenController/_buyAdWeaponText"));
            // The ad unlock lasts a day. After the three-second wait the remaining time is about
            // 24 hours minus a few seconds, so it starts with 23:59.
            Assert.StartsWith("23:59:", Text("Store1ScreenController/_buyAdWeaponText"));
        }

        [Fact]
        public void InAppTierIsRefusedUnpaidAndUnlocksOncePaid()
        {
            Launch();
            Tap("Store1ScreenController/_buyInAppWeapon");
            Wait(0.1f);
            // Unpaid, the purchase fails with a message and grants no ownership.
            Assert.True(Logged("Message: Purchase Failed"));
            Assert.False(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false));

            Bridge.SetProductPaidForTest(Weapon);
            Tap("Store1ScreenController/_buyInAppWeapon");
            Wait(0.1f);
            Assert.True(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false));
            Assert.Same(InventoryManager.Instance.WeaponInApp, InventoryManager.Instance.SelectedWeapon);
            Assert.True(Active("Store1ScreenController/_buyInAppWeaponOKText"));
            // A paid purchase selects the in-app weapon, shows the OK text and logs revenue for
            // one unit at 0.99 EUR.
            Assert.True(Logged("Revenue: " + Weapon + " x1 Store 0.99 EUR"));
        }

        [Fact]
        public void AtStartTheStoresAnswerRestoresOrRefundsOwnership()
        {
            Start(false);
            // Marking the product paid before launch means the start-up store query restores
            // ownership with no tap.
            Bridge.SetProductPaidForTest(Weapon);
            Launch();
            Assert.True(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false));

            Start(true);
            // After the restart the store no longer reports the product as paid. Launching then
            // removes ownership, and the selected in-app weapon falls back to the normal weapon.
            InventoryManager.Instance.SelectWeapon(ItemUnlockType.INAPP);
            Launch();
            Assert.False(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false));
            Assert.Same(InventoryManager.Instance.WeaponNormal, InventoryManager.Instance.SelectedWeapon);
        }

        [Fact]
        public void SettingsTogglesSoundAndOpensLeaderboardAndLinks()
        {
            Launch();
            Tap("Store1ScreenController/_settings");
            Assert.Equal("v1.0.0", Text("SettingsScreenController/_version"));
            Tap("SettingsScreenController/_sound");
            Assert.True(AudioListener.pause);
            Assert.True(Active("SettingsScreenController/_mute"));
            Assert.False(Active("SettingsScreenController/_soundOn"));
            Tap("SettingsScreenController/_sound");
            Assert.False(AudioListener.pause);
            Assert.True(Active("SettingsScreenController/_soundOn"));

            Tap("SettingsScreenController/_leaderboard");
            Assert.True(Logged("Game services: leaderboard ANDROID_LEADERBOARD_ID_PLACEHOLDER"));
            Tap("SettingsScreenController/_rate");
            // The rate button opens the market page built from the Android bundle id.
            Assert.True(Logged("OpenURL: market://details?id=" + BasicInfo.AndroidBundleID));
            Tap("SettingsScreenController/_facebook");
            Tap("SettingsScreenController/_twitter");
            Tap("SettingsScreenController/_google");
            // The rate, Facebook, Twitter and Google buttons each open one URL, so four in total.
            Assert.Equal(4, Count("OpenURL: "));
            Assert.False(Active("SettingsScreenController/_restore"));
            Tap("SettingsScreenController/_close");
            Assert.False(Showing<SettingsScreenController>());
        }
    }
}
