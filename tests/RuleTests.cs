/*
 * Checks single game rules, mostly by calling managers and utilities directly, each on a freshly
 * started game. It covers ad and in-app unlocks in the shop, enemy type choice in the spawner,
 * pooling, event dispatch, the random route helper and store prices. Unlock dates go into
 * PlayerPrefs in the round-trip format of the invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using Example;
using Game;
using Game.Enemies;
using Game.Events;
using Game.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        const string Weapon = InApps.Prefix + "weapon1";

        [Fact]
        public void AdUnlockExpiresAndARefundFallsBackToTheNormalTier()
        {
            Launch();
            ShopManager shop = ShopManager.Instance;
            // An ad unlock that ended a minute ago has expired: the weapon is not bought, no time
            // is left, and the normal weapon is selected.
            PlayerPrefs.SetString("WeaponUnlockDate", DateTime.Now.AddMinutes(-1).ToString("o", CultureInfo.InvariantCulture));
            Assert.False(shop.CheckBought(ItemType.WEAPON, ItemUnlockType.AD, true));
            Assert.Equal("00:00:00", shop.GetTimeLeft(ItemType.WEAPON));
            Assert.Same(InventoryManager.Instance.WeaponNormal, InventoryManager.Instance.SelectedWeapon);
            // The extra 30 seconds absorb the time that passes before GetTimeLeft runs. The label
            // starts 30:00:, so time left is given in total hours rather than capped at a day.
            PlayerPrefs.SetString("WeaponUnlockDate", DateTime.Now.AddHours(30).AddSeconds(30).ToString("o", CultureInfo.InvariantCulture));
            Assert.StartsWith("30:00:", shop.GetTimeLeft(ItemType.WEAPON));

            // Both in-app items are unlocked and the weapon is bought. Refunding the armour leaves
            // the in-app weapon selected; refunding the weapon clears its purchase and selects the
            // normal weapon again.
            shop.UnlockInAppItem(Weapon);
            shop.UnlockInAppItem(InApps.Prefix + "armor1");
            shop.Buy(ItemType.WEAPON, ItemUnlockType.INAPP);
            Assert.Same(InventoryManager.Instance.WeaponInApp, InventoryManager.Instance.SelectedWeapon);
            shop.TryRefund(InApps.Prefix + "armor1");
            Assert.Same(InventoryManager.Instance.WeaponInApp, InventoryManager.Instance.SelectedWeapon);
            shop.TryRefund(Weapon);
            Assert.False(shop.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false));
            Assert.Same(InventoryManager.Instance.WeaponNormal, InventoryManager.Instance.SelectedWeapon);
        }

        [Fact]
        public void SpawnerPicksTypesByProbabilityWhileTheBudgetAllows()
        {
            FinishTutorial();
            Launch();
            Player.GetComponent<SphereCollider>().enabled = false;
            EnemiesData data = EnemySpawnerManager.Instance.EnemiesData;
            // With normal and fast at zero probability, the first enemy of a 3-point budget is
            // heavy. Of the three that follow, exactly one is heavy and at least one is normal,
            // and no fourth appears within four seconds.
            Scene.Set(data.GetData(Game.Enemies.Type.NORMAL), "_probability", 0f);
            Scene.Set(data.GetData(Game.Enemies.Type.FAST), "_probability", 0f);
            Scene.Set(EnemySpawnerManager.Instance, "_initialPoints", 3, "_timeBetweenWaves", 0.5f);
            EnterGame();
            Until(() => LivingEnemies().Count == 1);
            Assert.Equal(Game.Enemies.Type.HEAVY, LivingEnemies()[0].Type);
            Until(() => LivingEnemies().Count == 2);
            Until(() => LivingEnemies().Count == 3);
            Assert.Equal(1, LivingEnemies().Count(e => e.Type == Game.Enemies.Type.HEAVY));
            Assert.Contains(LivingEnemies(), e => e.Type == Game.Enemies.Type.NORMAL);
            Wait(4);
            Assert.Equal(3, LivingEnemies().Count);
        }

        [Fact]
        public void PoolReusesPushedObjectsAndMakesMoreWhenEmpty()
        {
            GameObject prefab = Find("MuzzleFlash");
            GameObject first = PoolsManager.Instance.Pull(prefab);
            GameObject kept = first;
            first.transform.position = new Vector3(5, 5, 5);
            // Pushing with true nulls the caller's reference, deactivates the object and resets
            // its position to zero.
            PoolsManager.Instance.Push(ref first, true);
            Assert.Null(first);
            Assert.False(kept.activeSelf);
            Assert.Equal(Vector3.zero, kept.transform.position);

            // Six pulls add only one object to the host, so five come from objects the pool
            // already held, the pushed one among them. Every pulled object is active.
            int objects = Host.Objects.Count;
            GameObject[] pulled = Enumerable.Range(0, 6).Select(i => PoolsManager.Instance.Pull(prefab)).ToArray();
            Assert.Contains(kept, pulled);
            Assert.Equal(objects + 1, Host.Objects.Count);
            Assert.All(pulled, p => Assert.True(p.activeSelf));
        }

        [Fact]
        public void EventsReachRegisteredHandlersOnly()
        {
            EventsCenter center = new DefaultEventsCenter();
            int calls = 0;
            // The handler adds the float each message carries. Trace: 1 for Custom plus 10 for
            // player hit gives 11. The 100 sent after UnRegister, the 1000 after UnRegisterAll and
            // the 1000 for an unregistered name add nothing.
            EventHandlerSignature handler = (sender, message) => calls += (int)((MessageWrapperFloat)message).FloatValue;
            center.Register("Custom", handler);
            center.Register(DefaultEventsCenter.OnPlayerHit, handler);
            center.Broadcast("Custom", null, new MessageWrapperFloat(1));
            center.Broadcast(DefaultEventsCenter.OnPlayerHit, null, new MessageWrapperFloat(10));
            center.UnRegister("Custom", handler);
            center.Broadcast("Custom", null, new MessageWrapperFloat(100));
            center.UnRegisterAll(DefaultEventsCenter.OnPlayerHit);
            center.Broadcast(DefaultEventsCenter.OnPlayerHit, null, new MessageWrapperFloat(1000));
            center.Broadcast("Unknown", null, new MessageWrapperFloat(1000));
            Assert.Equal(11, calls);
        }

        [Fact]
        public void RandomRouteHoldsEachIndexOnce()
        {
            // Sorted, the route holds each index from 2 up to but not including 7 exactly once;
            // equal bounds give an empty route.
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, Game.Utils.Random.GenerateRandomExcluding(new System.Random(3), 2, 7).OrderBy(i => i));
            Assert.Empty(Game.Utils.Random.GenerateRandomExcluding(new System.Random(3), 5, 5));
        }

        [Fact]
        public void PriceLabelsReadTheStoresCurrencySymbol()
        {
            Assert.Equal("€", InAppsManager.Instance.GetProductCurrencySymbol(Weapon));
            // Commas are turned into points so that the check holds for either decimal separator.
            // Unknown ids give an empty symbol and a dash for the price.
            Assert.Equal("0.99", InAppsManager.Instance.GetPrice(Weapon).Replace(',', '.'));
            Assert.Equal(string.Empty, InAppsManager.Instance.GetProductCurrencySymbol("unknown"));
            Assert.Equal("-", InAppsManager.Instance.GetPrice("unknown"));
        }
    }
}
