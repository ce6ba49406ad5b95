/*
 * xUnit tests that boot the game through App, drive its screens with path commands such as "click"
 * and "wait", and check what lands in PlayerPrefs, the warehouse mail, the inventory and the coin
 * balance. Saved state is written into PlayerPrefs before Boot so the game reads it at start, and
 * Restart reloads the game from what was saved. Helpers such as Mail and NextDay change that saved
 * state between restarts, so they run before Boot or Restart. Each test works inside one App per
 * using block.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// NextDay parses and writes LastLogin and every calendar date with this pattern, so ParseExact
    /// throws if a saved date was written with any other pattern.
    /// </summary>
    const string Format = "yyyy/MM/dd HH:mm:ss";

    /// <summary>
    /// Commands.Find gives null for a missing path, as the mail test shows, so a wrong path here
    /// throws instead of returning a name.
    /// </summary>
    static string Picture(string path) { return Commands.Find(path).GetComponent<Image>().sprite.name; }

    // The title's picture of a background, by day or by night as the clock says now.
    static string TitlePicture(int number)
    {
        // Night is 18:00 up to 05:59: 17:59 is day, 18:00 is night, 05:59 is night and 06:00 is
        // day again.
        bool night = DateTime.Now.Hour >= 18 || DateTime.Now.Hour < 6;
        // The number is padded to two digits: 3 at 20:00 gives "BackGround/Normal/03_night", and 0
        // at noon gives "BackGround/Normal/00".
        return "BackGround/Normal/" + number.ToString("00") + (night ? "_night" : string.Empty);
    }

    /// <summary>
    /// Mails an item as if it came from a login bonus, dated daysAgo days before today; mail dated
    /// ten days back shows "20 days remaining", since mail is kept thirty days.
    /// </summary>
    static void Mail(int itemId, WarehouseItem.ITEM_TYPE type, int count, int daysAgo)
    {
        new WarehouseController().BringToWarehouse(new WarehouseItem(itemId, type, count, WarehouseItem.SITUATION.LOGIN, DateTime.Today.AddDays(-daysAgo)));
    }

    static int ItemCount(int itemId)
    {
        // The id is turned into an Item through ItemMaster and then counted in that master's
        // inventory.
        ItemMaster im = App.Find<ItemMaster>();
        return im.inventory.GetItemCount(im.GetItem(itemId));
    }

    // What was saved today is moved one day back, as if the program now ran on the next day. The last
    // login is kept in invariant dates, the calendar in the phone's.
    static void NextDay()
    {
        // Parses, steps back one day and writes again with the same pattern and provider, so each
        // date keeps the calendar it was saved in; a null provider means the current culture,
        // which under ar-SA is not Gregorian.
        Func<string, IFormatProvider, string> back = (date, dates) => DateTime.ParseExact(date, Format, dates).AddDays(-1).ToString(Format, dates);
        PlayerPrefs.SetString("LastLogin", back(PlayerPrefs.GetString("LastLogin"), CultureInfo.InvariantCulture));
        // The saved card is read through a new controller, changed in place, and written back over
        // "LoginBonus" once the loop ends, so the next Restart sees the shifted dates.
        LoginBonus card = new LoginBonusController().loginBonus;
        foreach (LoginBonusItem day in card.itemList)
        {
            // An empty date marks a day not yet received; it is skipped because ParseExact would
            // throw on it.
            if (day.dateOfAcquisition != string.Empty) day.dateOfAcquisition = back(day.dateOfAcquisition, null);
        }
        PlayerPrefs.SetString("LoginBonus", JsonUtility.ToJson(card));
    }

    [Fact]
    public void TheLoginBonusMailsDayOneThenNothingTheSameDayThenDayTwoTheNextDay()
    {
        using (App app = new App())
        {
            // Set before Boot, as in every test, because the game reads it while it boots.
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            Assert.True(App.Active("Canvas/CalendarPanel/Day1/ItemBack/GetImage"));
            Assert.False(App.Active("Canvas/CalendarPanel/Day2/ItemBack/GetImage"));
            Assert.Equal("Login Bonus\nCoin x 100\n was gotten.", App.Text("Canvas/BonusPanel/BonusText"));
            // Day one's bonus is the only mail: 100 coins, with the type compared as an int.
            WarehouseItem day1 = Assert.Single(new WarehouseController().items);
            Assert.Equal(((int)WarehouseItem.ITEM_TYPE.COIN, 100), (day1.type, day1.count));

            // A second start on the same day shows neither panel and adds no mail.
            app.Restart();
            Assert.False(App.Active("Canvas/CalendarPanel"));
            Assert.False(App.Active("Canvas/BonusPanel"));
            Assert.Single(new WarehouseController().items);

            // With every saved date one day back, the restart counts as a new day: day two's item
            // 0, count 1, is added after day one's coins.
            NextDay();
            app.Restart();
            Assert.True(App.Active("Canvas/CalendarPanel/Day2/ItemBack/GetImage"));
            Assert.Equal("Login Bonus\nSun marker x 1\n was gotten.", App.Text("Canvas/BonusPanel/BonusText"));
            Assert.Equal(2, new WarehouseController().items.Count);
            WarehouseItem day2 = new WarehouseController().items[1];
            Assert.Equal(((int)WarehouseItem.ITEM_TYPE.ITEM, 0, 1), (day2.type, day2.itemId, day2.count));
        }

        // Where the phone's dates are not Gregorian (Saudi Arabia): day one, then day two the next day.
        using (App app = new App())
        {
            // The culture is set before Boot so the game and NextDay both read and write dates in
            // it.
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            Assert.Single(new WarehouseController().items);
            NextDay();
            app.Restart();
            Assert.Equal(2, new WarehouseController().items.Count);
        }
    }

    [Fact]
    public void TheMailboxListsUnexpiredMailAndClaimsItemsToTheInventoryAndCoinsToTheBalance()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            // Mail 40 days old is past the thirty-day limit, so only two rows appear and there is
            // no third.
            Mail(3, WarehouseItem.ITEM_TYPE.ITEM, 1, 40);
            Mail(2, WarehouseItem.ITEM_TYPE.ITEM, 3, 10);
            app.Boot();
            app.Do("click Canvas/MailButton");
            // A "#2" suffix picks the second object with that name, as the row checks below show.
            string row = "Canvas/MailPanel/MailArea/MailRow(Clone)";
            Assert.Equal("Sword marker x 3", App.Text(row + "/ItemNameText"));
            Assert.Equal("3", App.Text(row + "/ItemBG/Symbol/ItemCountText"));
            // The ten-day-old sword mail comes first, its date shown as month/day; the coin row
            // from today's login bonus comes second with all 30 days left.
            Assert.Equal("Login Bonus at " + DateTime.Today.AddDays(-10).ToString("M/d"), App.Text(row + "/ItemConditionText"));
            Assert.Equal("20 days remaining", App.Text(row + "/LimitTimeText"));
            Assert.Equal("Coin x 100", App.Text(row + "#2/ItemNameText"));
            Assert.Equal("30 days remaining", App.Text(row + "#2/LimitTimeText"));
            Assert.Null(Commands.Find(row + "#3"));

            // Claiming one row moves its 3 swords into the inventory and removes the row, so the
            // coin row moves up; the coins are not yet credited.
            app.Do("click " + row + "/Button");
            Assert.Equal(3, ItemCount(2));
            Assert.Equal("Coin x 100", App.Text(row + "/ItemNameText"));
            Assert.Null(Commands.Find(row + "#2"));
            Assert.Equal(0, PlayerPrefs.GetInt("Coin"));

            // Claim-all credits the 100 coins, updates the header and hides the mail icon; item 3
            // stays at zero because its expired mail never showed.
            app.Do("click Canvas/MailPanel/AllGetButton");
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            Assert.Equal("100", App.Text("Canvas/Header/CoinCount"));
            Assert.Null(Commands.Find(row));
            Assert.False(App.Active("Canvas/MailButton/MailIcon"));
            Assert.Equal(0, ItemCount(3));

            // After a restart the claimed mail is gone and the claimed swords are still counted.
            app.Restart();
            Assert.Empty(new WarehouseController().items);
            Assert.Equal(3, ItemCount(2));
        }
    }

    [Fact]
    public void TheShopSellsABackgroundForEnoughCoinsRefusesTooFewAndSelectsAnOwnedOne()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("Coin", 2500);
            app.Boot();
            string item = "Canvas/ShopPanel/Contents/BackGroundItem(Clone)";
            // Buying the second background takes 2500 down to 500, so it costs 2000; buying also
            // selects it, so BackGround becomes 1001 and the title shows picture 01.
            app.Do("click Canvas/ShopButton", "click " + item + "#2", "click Canvas/ShopPanel/PurchasePanel/BuyButton");
            Assert.Equal("Purchase is completed.", App.Text("Canvas/ShopPanel/CompletePanel/CompleteMessage"));
            Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(1, ItemCount(1001));
            Assert.Equal(1001, PlayerPrefs.GetInt("BackGround"));
            Assert.Equal(TitlePicture(1), Picture("Canvas/BackGround"));
            // The list's markers are checked only after a wait.
            app.Do("wait 1");
            Assert.True(App.Active(item + "#2/UseText"));
            Assert.True(App.Active(item + "#2/Selected"));
            Assert.False(App.Active(item + "/Selected"));
            Assert.Equal("500", App.Text("Canvas/ShopPanel/CoinCount"));

            // The third background costs more than 500, so the purchase is refused and coins,
            // inventory and the selected background stay the same.
            app.Do("click " + item + "#3", "click Canvas/ShopPanel/PurchasePanel/BuyButton");
            Assert.Equal("Coin is not enough.", App.Text("Canvas/ShopPanel/CompletePanel/CompleteMessage"));
            Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(0, ItemCount(1002));
            Assert.Equal(1001, PlayerPrefs.GetInt("BackGround"));
            Assert.Equal(TitlePicture(1), Picture("Canvas/BackGround"));
            // The plus button adds 1000 coins (500 to 1500); the third item still shows its price
            // because it is not owned.
            app.Do("click Canvas/Header/CoinPlusButton");
            Assert.True(App.Active(item + "#3/PriceArea"));
            Assert.True(App.Active(item + "#2/Selected"));

            // Clicking the first, already owned background selects it without buying: BackGround
            // becomes 1000 and the balance stays 1500.
            app.Do("click " + item);
            Assert.Equal(1000, PlayerPrefs.GetInt("BackGround"));
            Assert.Equal(TitlePicture(0), Picture("Canvas/BackGround"));
            Assert.True(App.Active(item + "/Selected"));
            Assert.False(App.Active(item + "#2/Selected"));
            Assert.Equal(1500, PlayerPrefs.GetInt("Coin"));
        }
    }

    [Fact]
    public void TheTitleAndTheGameShowTheChosenBackgroundWhichTurnsToNightAndBack()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            // Background 1003 is shown as picture 03 on the title and as background_03 in both
            // main-scene images.
            PlayerPrefs.SetInt("BackGround", 1003);
            app.Boot();
            Assert.Equal(TitlePicture(3), Picture("Canvas/BackGround"));

            app.Do("click Canvas/StartButton", "wait 1");
            Assert.Equal("main", app.Scene);
            BackGroundController bg = App.Find<BackGroundController>();
            Assert.Equal("BackGround/Day/background_03", bg.dayImage.sprite.name);
            Assert.Equal("BackGround/Night/background_03", bg.nightImage.sprite.name);
            Assert.Equal("Day", bg.anim.trigger);

            // Swipes cycle through four directions; the limits of 40, then 80 in all, end the
            // loops so a missing change fails the assertion instead of hanging.
            string[] ways = { "up", "right", "down", "left" };
            int swipes = 0;
            while (bg.anim.trigger == "Day" && swipes < 40) app.Do("swipe " + ways[swipes++ % 4]);
            Assert.Equal("Night", bg.anim.trigger);
            while (bg.anim.trigger == "Night" && swipes < 80) app.Do("swipe " + ways[swipes++ % 4]);
            Assert.Equal("Day", bg.anim.trigger);
        }
    }

    [Fact]
    public void TheHeaderFollowsTheBalanceAndThePlusButtonAddsAThousand()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("Coin", 250);
            app.Boot();
            Assert.Equal("250", App.Text("Canvas/Header/CoinCount"));

            app.Do("click Canvas/Header/CoinPlusButton");
            Assert.Equal(1250, PlayerPrefs.GetInt("Coin"));
            Assert.Equal("1250", App.Text("Canvas/Header/CoinCount"));
        }
    }

    [Fact]
    public void TheChestShowsAfterAnHourAndGivesAHundredCoinsOnlyForTheMovie()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            // On a first boot the chest is already shown.
            Assert.True(App.Active("Canvas/Treasure/Chest"));
            // Watching the movie gives 100 coins and hides both the panel and the chest.
            app.Do("click Canvas/Treasure/Chest", "click Canvas/Treasure/OpenTreasurePanel/WatchButton", "wait 1");
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            Assert.Equal("100", App.Text("Canvas/Header/CoinCount"));
            Assert.False(App.Active("Canvas/Treasure/OpenTreasurePanel"));
            Assert.False(App.Active("Canvas/Treasure/Chest"));

            // The chest stays hidden after a restart because the watch time is saved.
            app.Restart();
            Assert.False(App.Active("Canvas/Treasure/Chest"));

            // MovieTime is Unix seconds; setting it 3600 seconds, one hour, back makes the chest
            // show again.
            PlayerPrefs.SetString("MovieTime", (TimeUtil.GetUnixTime(DateTime.Now) - 3600).ToString());
            app.Restart();
            Assert.True(App.Active("Canvas/Treasure/Chest"));
            // Closing the panel without watching hides the chest and gives no coins.
            app.Do("click Canvas/Treasure/Chest", "click Canvas/Treasure/OpenTreasurePanel/CloseButton", "wait 1");
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            Assert.False(App.Active("Canvas/Treasure/OpenTreasurePanel"));
            Assert.False(App.Active("Canvas/Treasure/Chest"));

            // A movie closed before its end gives nothing, and Watch plays it again.
            PlayerPrefs.SetString("MovieTime", (TimeUtil.GetUnixTime(DateTime.Now) - 3600).ToString());
            app.Restart();
            // With the handler removed, Watch gives nothing, and coins stay 100; once it is put
            // back, Watch plays again and gives 100 more.
            Action played = GoogleMobileAdManager.AdMovieRewardPlayingEvent;
            GoogleMobileAdManager.AdMovieRewardPlayingEvent = null;
            app.Do("click Canvas/Treasure/Chest", "click Canvas/Treasure/OpenTreasurePanel/WatchButton", "wait 1");
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            GoogleMobileAdManager.AdMovieRewardPlayingEvent = played;
            app.Do("click Canvas/Treasure/OpenTreasurePanel/WatchButton", "wait 1");
            Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
        }
    }

    [Fact]
    public void CoinsAndItemsCanBeSpentToExactlyZeroButNeverBelow()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("Coin", 300);
            app.Boot();
            CoinMaster cm = App.Find<CoinMaster>();
            // 301 is one more than the balance, so both the check and the spend fail and nothing
            // is taken.
            Assert.False(cm.CheckUse(301));
            Assert.False(cm.UseCoin(301));
            Assert.Equal(300, cm.GetCoinCount());
            // Spending exactly the balance is allowed and leaves 0; after that even 1 is refused.
            Assert.True(cm.CheckUse(300));
            Assert.True(cm.UseCoin(300));
            Assert.Equal(0, cm.GetCoinCount());
            Assert.False(cm.UseCoin(1));
            Assert.Equal(0, PlayerPrefs.GetInt("Coin"));

            ItemMaster im = App.Find<ItemMaster>();
            Item sword = im.GetItem(2);
            // Item 2 starts at zero, so even one cannot be taken.
            Assert.False(im.inventory.CheckUseItem(sword, 1));
            Assert.False(im.inventory.DecreaseItem(sword, 1));
            im.inventory.IncreaseItem(sword, 2);
            // With 2 held, 3 is refused and the count stays 2; exactly 2 can be taken, then 1 more
            // cannot.
            Assert.False(im.inventory.CheckUseItem(sword, 3));
            Assert.False(im.inventory.DecreaseItem(sword, 3));
            Assert.Equal(2, im.inventory.GetItemCount(sword));
            Assert.True(im.inventory.CheckUseItem(sword, 2));
            Assert.True(im.inventory.DecreaseItem(sword, 2));
            Assert.False(im.inventory.DecreaseItem(sword, 1));
            // A fresh controller also sees zero: a check for 0 passes and a check for 1 fails.
            Assert.True(new InventoryController().CheckUseItem(sword, 0));
            Assert.False(new InventoryController().CheckUseItem(sword, 1));
        }
    }

    [Fact]
    public void MailIsKeptThirtyDaysAndDroppedOnTheThirtyFirst()
    {
        using (App app = new App())
        {
            // Mail 31 days old is dropped and mail 30 days old is kept, its limit falling on
            // today: the date it was sent plus 30 days.
            Mail(0, WarehouseItem.ITEM_TYPE.ITEM, 1, 31);
            Mail(1, WarehouseItem.ITEM_TYPE.COIN, 50, 30);
            WarehouseItem kept = Assert.Single(new WarehouseController().items);
            Assert.Equal(50, kept.count);
            Assert.Equal(DateTime.Today, new WarehouseController().GetLimitDate(kept.getDate));
        }
    }
}
