/*
 * Plays whole games through the App harness. Each test writes a board into the Save key with the
 * helpers at the end, boots or restarts, then swipes, taps and clicks, and compares the board,
 * score, mode, labels and stored preferences. Boards are written as five text rows from the top;
 * each cell is '.', or P for an ally or E for an enemy, followed by the level and an optional
 * +bonus, as in E3+1. Squares are indexed [x, y], with x counted from the left and y from the
 * bottom, so the first text row is y = 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The tests address later rows as Row#2, Row#3 and so on. In the item test the rows come as
    /// sword, sun, crystal, time marker, and once the sun is used up the crystal moves to #2.
    /// </summary>
    const string Row = "Canvas/ItemPanel/ItemList/Contents/UseItem(Clone)";
    const string UseButton = "Canvas/ItemPanel/ItemList/UsePanel/UseButton";

    [Fact]
    public void TheTutorialTakesTapsAndOnlyTheAskedFlickThenOpensTheGame()
    {
        using (App app = new App())
        {
            app.Boot();
            Assert.Equal("tutorial", app.Scene);
            Assert.Equal("Tutorial", App.Text("Canvas/TutorialMessage"));
            // A tap moves the tutorial on from its title to the first instruction.
            app.Do("tap");
            Assert.Equal("Flick to the right", App.Text("Canvas/TutorialMessage"));
            string[] board = Rows();
            // A flick the wrong way changes neither the board nor the message, and a tap does not
            // skip the flick that is asked for.
            app.Do("swipe left", "tap");
            Assert.Equal(board, Rows());
            Assert.Equal("Flick to the right", App.Text("Canvas/TutorialMessage"));

            app.Do("swipe right");
            Assert.Equal("Flick all the cards will move", App.Text("Canvas/TutorialMessage"));
            Assert.NotEqual(board, Rows());
            // The rest of the script alternates taps, which step through the messages, with the
            // flicks each step asks for.
            app.Do("tap", "tap", "swipe right", "tap", "tap", "swipe right", "tap", "swipe down", "tap", "swipe right",
                "tap", "tap", "swipe right", "tap", "tap", "swipe left", "tap", "tap");
            Assert.Equal("That concludes the tutorial. \nWell then let's do it right away", App.Text("Canvas/TutorialMessage"));
            // The Tutorial key is written only after the last tap, together with the switch to the
            // main scene.
            Assert.False(PlayerPrefs.HasKey("Tutorial"));
            app.Do("tap", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
            Assert.Equal("main", app.Scene);
        }
    }

    [Fact]
    public void ASwipeMovesMergesKnocksOutPlacesTheNextPieceAndNightAndTheEndFollow()
    {
        using (App app = new App())
        {
            Save save = Board("P1",
                ". . . . .",
                ". . E3 . .",
                ". . P4 E1 .",
                ". . . . P3",
                ". . . P2 P2");
            // nightCountTimer 4 against the helper's nightTurnCount of 5 brings night after this
            // one swipe.
            save.maxPlayerLevel = 4;
            save.nightCountTimer = 4;
            Keep(save);
            app.Boot();
            GameMaster gm = App.Find<GameMaster>();
            // The waiting piece is kept so that its landing square can be checked.
            NumberController waiting = gm.nextArea.GetNumber();

            app.Do("swipe right");
            // Swiping right, E3 moves to x=3 and gains +1, P4 moves to x=3 and knocks out E1, P3
            // stays put, and the two bottom P2 merge into P3; the waiting piece lands at x=0 and
            // is left out of this comparison.
            Assert.Equal(new[] {
                ". . . . .",
                ". . . E3+1 .",
                ". . . P4 .",
                ". . . . P3",
                ". . . . P3" }, Rows(waiting));
            // It lands in column 0 of its own row, and a new piece takes its place in the waiting
            // area.
            Assert.Equal(0, waiting.X);
            Assert.Same(waiting, gm.GetSquares()[0, waiting.Y].GetNumber());
            Assert.NotSame(waiting, gm.nextArea.GetNumber());
            Assert.Equal(1, gm.GetTurnCount());
            // 3 * 3 + 1 * 10 + 1 = 20, and the Score label shows the same value.
            Assert.Equal(3 * 3 + 1 * 10 + 1, gm.GetScore());
            Assert.Equal("20", App.Text("Canvas/Score"));
            Assert.Equal(GameMaster.MODE.NIGHT, gm.GetMode());

            // At night the enemies (+1) knock out allies, which cannot merge; one night turn, then day.
            NumberController enemy = gm.GetSquares()[3, 3].GetNumber();
            NumberController ally = gm.GetSquares()[3, 2].GetNumber();
            app.Do("swipe down");
            // E3+1 moves down onto P4's square and removes it, while the two P3 in column 4 are
            // allies and stay apart.
            Assert.Same(enemy, gm.GetSquares()[3, 2].GetNumber());
            Assert.DoesNotContain(ally, gm.GetNumbers(NumberController.PLAYER_SIDE.PLAYER));
            Assert.Equal("P3", Commands.Piece(gm.GetSquares()[4, 1].GetNumber()));
            Assert.Equal("P3", Commands.Piece(gm.GetSquares()[4, 0].GetNumber()));
            // The night turn adds one point, taking 20 to 21, and the enemy loses its +1 as day
            // returns.
            Assert.Equal(21, gm.GetScore());
            Assert.Equal(GameMaster.MODE.NORMAL, gm.GetMode());
            Assert.Equal(0, enemy.GetPlusNumber());

            // The last move leaves none: the result panel, rank, bonus and stats.
            save = Stuck(".");
            // The closing swipe lifts 11999 to 12000, the bottom of rank B, which pays a bonus of
            // 200.
            save.score = 11999;
            save.maxPlayerLevel = 4;
            save.maxEnemyLevel = 5;
            Keep(save);
            // The total before this game, so that the check can confirm exactly 12000 is added.
            int total = PlayerPrefs.GetInt("TotalScore");
            app.Restart();
            gm = App.Find<GameMaster>();
            Assert.False(gm.finishPanel.activeSelf);
            app.Do("swipe right", "wait 1");
            // The bottom row slides right and the waiting P1 fills column 0, leaving no empty
            // square and no legal move.
            Assert.Equal("P1 E5 E5 E5 E5", Rows()[4]);
            Assert.True(gm.finishPanel.activeSelf);
            Assert.Equal(12000, gm.GetScore());
            Assert.Equal("B", gm.rankText.text);
            Assert.Equal("200", gm.bonusText.text);
            Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(12000, PlayerPrefs.GetInt("HighScore"));
            Assert.Equal(total + 12000, PlayerPrefs.GetInt("TotalScore"));
            Assert.Equal(4, PlayerPrefs.GetInt("MaxPlayerLevel"));
            Assert.Equal(5, PlayerPrefs.GetInt("MaxEnemyLevel"));
            // An ended game deletes its save, so the next start is a new game.
            Assert.False(PlayerPrefs.HasKey("Save"));

            // At night equal enemies cannot merge, so a full board where only they meet ends the game.
            string allies = "P9 P9 P9 P9 P9";
            // Every ally is P9 and the only equal enemies are the two E2, which cannot merge at
            // night, so the game ends on restore without a swipe.
            save = Board("P1", allies, allies, allies, allies, "E2 E2 P9 P9 P9");
            save.mode = (int)GameMaster.MODE.NIGHT;
            Keep(save);
            app.Restart();
            app.Do("wait 1");
            Assert.True(App.Find<GameMaster>().finishPanel.activeSelf);
        }
    }

    [Fact]
    public void EachTurnIsSavedAndANewStartRebuildsTheSameGame()
    {
        using (App app = new App())
        {
            Save save = Board("E2",
                ". . . . .",
                ". E3 . . .",
                ". . P2 . .",
                ". . . . .",
                "P1 . . . .");
            // Night comes after one swipe, as in the test above, and the score goes from 50 to 51.
            save.nightCountTimer = 4;
            save.score = 50;
            Keep(save);
            app.Boot();
            GameMaster gm = App.Find<GameMaster>();
            app.Do("swipe right");
            Assert.Equal(GameMaster.MODE.NIGHT, gm.GetMode());
            // The last state in the group is the turn just played.
            Save last = Saved().saves.Last();
            Assert.Equal(1, last.turnCount);
            Assert.Equal(51, last.score);

            // The board, the waiting piece and the night counter are captured before the restart
            // and must come back the same.
            string[] board = Rows();
            string next = Commands.Piece(gm.nextArea.GetNumber());
            string night = App.Text("Canvas/NightCount");
            app.Restart();
            gm = App.Find<GameMaster>();
            Assert.Equal("main", app.Scene);
            Assert.Equal(board, Rows());
            Assert.Equal(next, Commands.Piece(gm.nextArea.GetNumber()));
            Assert.Equal(51, gm.GetScore());
            Assert.Equal("51", App.Text("Canvas/Score"));
            Assert.Equal(1, gm.GetTurnCount());
            Assert.Equal(GameMaster.MODE.NIGHT, gm.GetMode());
            Assert.Equal(night, App.Text("Canvas/NightCount"));
        }
    }

    [Fact]
    public void TheSaveRingKeepsTheLastFiveStatesOldestFirst()
    {
        using (App app = new App())
        {
            Save save = Board("P1",
                ". . . . .",
                ". . . . .",
                ". . P1 . .",
                ". . . . .",
                ". . . . .");
            save.nightTurnCount = 99;
            Keep(save);
            app.Boot();
            string[] ways = { "right", "left", "up", "down", "right", "left" };
            for (int turn = 1; turn <= ways.Length; turn++)
            {
                app.Do("swipe " + ways[turn - 1]);
                int[] kept = Saved().saves.Select(s => s.turnCount).ToArray();
                // The ring holds at most five states, oldest first, and includes the starting turn
                // 0: turn 1 keeps 0 and 1, turn 4 keeps 0 to 4, turn 5 keeps 1 to 5, and turn 6
                // keeps 2 to 6.
                Assert.Equal(Enumerable.Range(Math.Max(0, turn - 4), Math.Min(turn + 1, 5)), kept);
            }
        }
    }

    [Fact]
    public void EachItemIsTakenFromTheInventoryAndDoesItsEffect()
    {
        using (App app = new App())
        {
            Save save = Board("P1",
                ". . . . .",
                ". . . . .",
                ". P1 . E1 .",
                ". . . . .",
                "P2 . . . .");
            // turnCount 3 puts the game past turn 0 so the time marker can be used, and
            // maxDeathNumber 3 is the level the crystal brings back.
            save.turnCount = 3;
            save.nightCountTimer = 2;
            save.maxDeathNumber = 3;
            Keep(save);
            app.Boot();
            GameMaster gm = App.Find<GameMaster>();
            ItemMaster items = App.Find<ItemMaster>();
            app.Do("click Canvas/ItemButton");
            // With nothing owned, the list shows its empty text and no rows.
            Assert.True(Commands.Find("Canvas/ItemPanel/ItemList/NoItemText").activeSelf);
            Assert.Null(Commands.Find(Row));
            app.Do("click Canvas/ItemPanel/CloseButton");
            // Two swords and one each of items 0, 3 and 1; the rows then come as sword, sun,
            // crystal, time marker.
            foreach (int id in new[] { 2, 0, 3, 1 }) items.inventory.IncreaseItem(items.GetItem(id), id == 2 ? 2 : 1);

            // Sword: allies +2 for one turn.
            Use(app, Row, "Sword marker");
            // The sword adds +2 to both allies and nothing to the enemy, and one of the two swords
            // is used.
            Assert.Equal(new[] { ". . . . .", ". . . . .", ". P1+2 . E1 .", ". . . . .", "P2+2 . . . ." }, Rows());
            Assert.Equal(1, items.inventory.GetItemCount(items.GetItem(2)));
            app.Do("click Canvas/ItemButton");
            Assert.False(Usable(Row));           // the sword: once a game
            Assert.True(Usable(Row + "#2"));     // the sun
            Assert.True(Usable(Row + "#3"));     // the crystal
            Assert.False(Usable(Row + "#4"));    // the time marker: another item this turn
            app.Do("click Canvas/ItemPanel/CloseButton");

            // Sun: day one turn longer.
            Assert.Equal("3", App.Text("Canvas/NightCount"));
            // The sun raises the night counter from 3 to 4.
            Use(app, Row + "#2", "Sun marker");
            Assert.Equal("4", App.Text("Canvas/NightCount"));

            // Crystal: the best fallen ally waits next.
            Use(app, Row + "#2", "Crystal marker");
            // With the sun used up its row is gone, so the crystal is now #2; it puts P3 in the
            // waiting area.
            Assert.Equal("P3", Commands.Piece(gm.nextArea.GetNumber()));
            // The board before the swipe is what the time marker must bring back.
            string[] before = Rows();

            app.Do("swipe right");
            Assert.Equal(4, gm.GetTurnCount());
            // After the turn, the sword's +2 is gone from every ally and the counter is back at 3.
            Assert.DoesNotContain(gm.GetNumbers(NumberController.PLAYER_SIDE.PLAYER), n => n.GetPlusNumber() != 0);
            Assert.Equal("3", App.Text("Canvas/NightCount"));

            // Time marker: one turn back.
            Use(app, Row + "#2", "Time marker");
            // With the crystal used up too, the time marker is #2; it restores the board, turn 3
            // and the waiting P3.
            Assert.Equal(before, Rows());
            Assert.Equal(3, gm.GetTurnCount());
            Assert.Equal("P3", Commands.Piece(gm.nextArea.GetNumber()));
            // One sword is left, and the sun, crystal and time marker were each used once.
            Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { 2, 0, 3, 1 }.Select(id => items.inventory.GetItemCount(items.GetItem(id))));

            // With one saved state, the time marker rebuilds that state and keeps it for the next start.
            Keep(save);
            // Keep put back the single starting state; with a fresh time marker and a restart, the
            // marker rebuilds that state, and the second restart shows that it was stored.
            items.inventory.IncreaseItem(items.GetItem(1), 1);
            app.Restart();
            before = Rows();
            Use(app, Row + "#2", "Time marker");
            app.Restart();
            Assert.Equal(before, Rows());
        }
    }

    [Fact]
    public void ItemsAreGreyedOutByTheTurnTheOtherItemsAndTheirLimitsEvenAfterARestart()
    {
        using (App app = new App())
        {
            Keep(Board("P1",
                ". . . . .",
                ". . . . .",
                ". . P1 . .",
                ". . . . .",
                ". . . . ."));
            // Six suns and three time markers are written straight into the Inventory preference.
            PlayerPrefs.SetString("Inventory", "{\"items\":[{\"id\":0,\"count\":6},{\"id\":1,\"count\":3}]}");
            app.Boot();
            app.Do("click Canvas/ItemButton");
            Assert.True(Usable(Row));            // sun
            Assert.False(Usable(Row + "#2"));    // time marker: not on turn 0
            app.Do("click Canvas/ItemPanel/CloseButton");
            // Five suns in one game, each taken from the six.
            for (int i = 0; i < 5; i++) Use(app, Row, "Sun marker");
            app.Do("click Canvas/ItemButton");
            Assert.False(Usable(Row));           // sun: five a game
            // One sun is left, but its row stays grey because the limit counts uses per game.
            Assert.Equal("1", App.Text(Row + "/Possessed"));
            // Two swipes bring the game to turn 2 with no item used in that turn.
            app.Do("click Canvas/ItemPanel/CloseButton", "swipe right", "swipe left", "click Canvas/ItemButton");
            Assert.False(Usable(Row));
            Assert.True(Usable(Row + "#2"));     // time marker: a later turn, no item yet
            app.Do("click Canvas/ItemPanel/CloseButton");
            Use(app, Row + "#2", "Time marker");
            // The time marker steps the game back to turn 1.
            Assert.Equal(1, App.Find<GameMaster>().GetTurnCount());
            app.Do("click Canvas/ItemButton");
            Assert.False(Usable(Row));
            Assert.False(Usable(Row + "#2"));    // not twice in a turn

            // After a restart the sun is still grey and two of the three time markers remain.
            app.Restart();
            app.Do("click Canvas/ItemButton");
            Assert.False(Usable(Row));
            Assert.Equal(2, App.Find<ItemMaster>().inventory.GetItemCount(App.Find<ItemMaster>().GetItem(1)));
        }
    }

    [Fact]
    public void PausingAndResumingAfterTheEndKeepsTheGameFinished()
    {
        using (App app = new App())
        {
            // Score 599 plus the closing swipe ends at 600, rank G with a 10-coin bonus.
            Save save = Stuck(".");
            save.score = 599;
            Keep(save);
            app.Boot();
            app.Do("swipe right", "wait 1");
            Assert.True(App.Find<GameMaster>().finishPanel.activeSelf);
            Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(600, PlayerPrefs.GetInt("TotalScore"));

            // Back twice pauses and resumes; the swipe and the wait must neither restart play nor
            // pay the end rewards again.
            app.Do("back", "back", "swipe right", "wait 2");
            Assert.False(App.Find<GameMaster>().isPlaying);
            Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(600, PlayerPrefs.GetInt("TotalScore"));
        }
    }

    [Fact]
    public void TheRankAndCoinBonusChangeAtEachScoreEdge()
    {
        // Each pair straddles a threshold: 499 has no rank and no bonus, 500 to 999 is G with 10
        // coins, and so on up to SS at 30000.
        var edges = new (int score, string rank, int bonus)[] {
            (499, "-", 0), (500, "G", 10), (999, "G", 10), (1000, "F", 30), (2999, "F", 30), (3000, "D", 50),
            (5999, "D", 50), (6000, "C", 100), (9999, "C", 100), (10000, "B", 200), (14999, "B", 200), (15000, "A", 300),
            (19999, "A", 300), (20000, "S", 500), (29999, "S", 500), (30000, "SS", 1000) };
        using (App app = new App())
        {
            foreach (var edge in edges)
            {
                // Stuck("P1") is already full, so the game ends on restore without a swipe and the
                // score stays at the edge value.
                Save save = Stuck("P1");
                save.score = edge.score;
                Keep(save);
                // Coin is read before each run so that only this game's bonus is measured.
                int coins = PlayerPrefs.GetInt("Coin");
                app.Restart();
                app.Do("wait 1");
                GameMaster gm = App.Find<GameMaster>();
                Assert.True(gm.finishPanel.activeSelf);
                Assert.Equal(edge.rank, gm.rankText.text);
                // The bonus line is hidden when there is no bonus.
                Assert.Equal(edge.bonus > 0, gm.bonusObj.activeSelf);
                if (edge.bonus > 0) Assert.Equal(edge.bonus.ToString(), gm.bonusText.text);
                Assert.Equal(coins + edge.bonus, PlayerPrefs.GetInt("Coin"));
            }
        }
    }

    // Opens the item list, picks the row and confirms; the effect shows within 2 s.
    static void Use(App app, string row, string name)
    {
        // The name check makes sure the row holds the expected item before it is clicked.
        app.Do("click Canvas/ItemButton");
        Assert.Equal(name, App.Text(row + "/Name"));
        app.Do("click " + row, "click " + UseButton, "wait 2");
        // Using an item closes the item panel.
        Assert.False(Commands.Find("Canvas/ItemPanel").activeSelf);
    }

    /// <summary>
    /// An item row counts as usable when its button is interactable.
    /// </summary>
    static bool Usable(string path) { return Commands.Find(path).GetComponent<Button>().interactable; }

    /// <summary>
    /// Reads the stored group of states back from the Save preference.
    /// </summary>
    static SaveGroup Saved() { return JsonUtility.FromJson<SaveGroup>(PlayerPrefs.GetString("Save")); }

    // The board as `show` prints it, the top row first, one space between squares; `leave` shows as empty.
    static string[] Rows(NumberController leave = null)
    {
        SquareController[,] squares = App.Find<GameMaster>().GetSquares();
        // Rows are built for y from 4 down to 0, so the top row comes first, in the same order the
        // board helper takes them.
        return Enumerable.Range(0, 5).Reverse().Select(y => string.Join(" ", Enumerable.Range(0, 5)
            .Select(x => squares[x, y].GetNumber() == leave ? "." : Commands.Piece(squares[x, y].GetNumber())))).ToArray();
    }

    // A saved game of the day's first turn: rows from the top as `show` prints them, and the piece waiting.
    static Save Board(string next, params string[] rows)
    {
        // Counters for a game at the day's first turn; each test changes the ones it needs
        // afterwards.
        Save save = new Save { colCount = 5, enemyLevel = 2, levelUpTime = 5, maxPlayerLevel = 1, maxEnemyLevel = 1,
            nightTurnCount = 5, nightModeCount = 1, playerAppearance = 3, enemyAppearance = 1, changeAppTurn = -1 };
        // The waiting piece is stored at (-1, -1), off the board.
        save.nextNumber = Number(next, -1, -1);
        for (int y = 0; y < 5; y++)
        {
            // rows[4 - y] turns the top-first text into y counted from the bottom: rows[0] is y =
            // 4.
            string[] cells = rows[4 - y].Split(' ');
            for (int x = 0; x < 5; x++)
            {
                // Empty squares are simply left out of the save.
                if (cells[x] != ".") save.numbers.Add(Number(cells[x], x, y));
            }
        }
        return save;
    }

    // Four full rows of enemies and a bottom row ending in `last`: no ally can move once it is full.
    static Save Stuck(string last)
    {
        string full = "E5 E5 E5 E5 E5";
        return Board("P1", full, full, full, full, "E5 E5 E5 E5 " + last);
    }

    static SaveNumber Number(string cell, int x, int y)
    {
        // A cell such as E3+1 splits into level 3 and bonus 1; without a +, the bonus is 0.
        string[] level = cell.Substring(1).Split('+');
        // Any first letter other than P makes an enemy.
        return new SaveNumber(x, y, int.Parse(level[0]), level.Length > 1 ? int.Parse(level[1]) : 0,
            cell[0] == 'P' ? NumberController.PLAYER_SIDE.PLAYER : NumberController.PLAYER_SIDE.ENEMY);
    }

    static void Keep(Save save)
    {
        // A group of one state, with the tutorial marked done, so the next boot or restart resumes
        // this game.
        SaveGroup group = new SaveGroup();
        group.saves.Add(save);
        PlayerPrefs.SetString("Save", JsonUtility.ToJson(group));
        PlayerPrefs.SetInt("Tutorial", 1);
    }
}
