/*
 * With nothing saved, the boot shows the title and then goes to the tutorial. With the tutorial
 * flag set and no save, it stays on the title. Once the start button has written a save, a restart
 * lands straight in the game.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void TheBootSceneOpensTheTitleWhichRoutesByWhatIsSaved()
    {
        using (App app = new App())
        {
            app.Boot();
            Assert.Contains("screen title", app.Output());
            Assert.Equal("tutorial", app.Scene);

            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.DeleteKey("Save");
            app.Restart();
            Assert.Equal("title", app.Scene);

            app.Do("click Canvas/StartButton", "show");
            Assert.Equal("main", app.Scene);
            Assert.Contains("board:", app.Output());
            Assert.True(PlayerPrefs.HasKey("Save"));
            app.Restart();
            Assert.Equal("main", app.Scene);
        }
    }
}
