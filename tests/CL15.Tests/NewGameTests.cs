/*
 * Drives a new game through its start screens with simulated clicks and checks what each screen
 * leaves in the shared static game state. ToModeWindow and ToStrategyMap are the building blocks:
 * each makes a fresh GameHarness, clicks a screen, then waits on a task's mode or FuncNumber
 * before the next click, so every click lands on the screen it is aimed at. The café and save
 * tests start from these two helpers, and the tests here check the same screens in the order the
 * helpers pass through them.
 */
using CL15;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CL15.Tests
{
    /// <summary>
    /// The new-game path by mouse: title, opening, mode and difficulty window, faction
    /// selection, faction check, strategy map.
    /// </summary>
    public class NewGameTests
    {
        /// <summary>Title start button, then the opening (held left button fast-forwards it).</summary>
        public static GameHarness ToModeWindow(bool fastforward = true, string data = "data/cbd")
        {
            GameHarness g = new GameHarness(data);
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
            g.Click(480, 400);
            g.RunUntil(() => CL16G.Opening_Ref.FuncNumber == 1, 5);
            // The fast-forward's held button is pressed at (10, 10), away from the start button's
            // spot.
            g.MoveTo(10, 10);
            float t = 0;
            // Waits by hand instead of with RunUntil, because every frame must carry the held left
            // button; t counts game time, and 120 s is 7200 frames.
            while (GameHarness.SlgMode != SLG_MainTask.MODE.SELECT_SYAHON)
            {
                g.Frame(1, fastforward);
                t += GameHarness.Dt;
                Assert.True(t < 120, "mode window not reached");
            }
            return g;
        }

        /// <summary>The given mode and OK on the mode window, then the faction at point 0, then start.</summary>
        public static GameHarness ToStrategyMap(int mode = 0, string data = "data/cbd")
        {
            // Mode buttons sit 33 px apart from y 175, so mode 4 clicks (300, 307) and the default
            // mode 0 clicks (300, 175); (600, 490) is OK.
            GameHarness g = ToModeWindow(true, data);
            g.Click(300, 175 + 33 * mode);
            g.Click(600, 490);
            // Each wait makes sure the previous click took effect before the next screen is
            // clicked; a wait that runs out fails the test inside RunUntil.
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 10);
            g.Click(490, 360);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.CHECK, 10);
            // (400, 445) starts the game on the faction check; (580, 445) is its back button.
            g.Click(400, 445);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 10);
            return g;
        }

        [Fact]
        public void OpeningRunsToModeWindowAndHoldingFastForwards()
        {
            // Built directly rather than with ToModeWindow, so the opening can be timed first
            // without and then with the held button.
            GameHarness g = new GameHarness();
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
            g.Click(480, 400);
            g.RunUntil(() => CL16G.Opening_Ref.CurMode == OpeningTask.Mode.MAIN_DRAW_OP, 10);

            // Not held: after 40 s the text is still scrolling.
            g.Frame(40 * 60);
            Assert.Equal(OpeningTask.Mode.MAIN_DRAW_OP, CL16G.Opening_Ref.CurMode);
            // Held: the rest passes in about 2 s.
            g.Frame(3 * 60, true);
            Assert.Equal(OpeningTask.Mode.FADEOUT_OP, CL16G.Opening_Ref.CurMode);

            // After the opening, the strategy task runs the mode window and the opening task is
            // off. Map 0, which the harness reset to -1, is chosen, and its 8 points are loaded.
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SYAHON, 10);
            Assert.Equal(0, CL16G.Opening_Ref.FuncNumber);
            Assert.Equal(1, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(0, GameG_CL15.CurSyahon);
            Assert.Equal(8, GameG_CL15.MapPoList.Count);
        }

        [Fact]
        public void ModeAndLevelButtonsSetThePlayModeAndOnlyOkGoesOn()
        {
            GameHarness g = ToModeWindow();
            // Level buttons share the mode buttons' rows in a column at x 520: row 2 is y 241 and
            // row 4 is y 307.
            g.Click(300, 175 + 33 * 2);
            g.Click(520, 175 + 33 * 4);
            g.Frame(30);
            Assert.Equal(GAMEMODE.TURN_100, GameG_CL15.PlayMode);
            Assert.Equal(4, GameG_CL15.GameLevel);
            // A mode button alone does not leave the window.
            Assert.Equal(SLG_MainTask.MODE.SELECT_SYAHON, GameHarness.SlgMode);

            g.Click(600, 490);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 10);
            // FuncNumber 2 is the faction selection step, against 1 on the mode window.
            Assert.Equal(2, CL16G.SLG_Main_Ref.FuncNumber);
        }

        [Fact]
        public void FactionSelectionIgnoresUnownedPointsAndTheBar()
        {
            GameHarness g = ToModeWindow();
            g.Click(600, 490);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 10);

            // Point 5 belongs to an independent faction; a click in the bar area is not a map click.
            g.Click(490, 130);
            // WindowHeight - 10 falls in the bottom bar.
            g.Click(490, CL16G.WindowHeight - 10);
            g.Frame(10);
            Assert.Equal(SLG_MainTask.MODE.SELECT_SEIRYOKU, GameHarness.SlgMode);
            // -1 stands for no faction chosen yet.
            Assert.Equal(-1, GameG_CL15.PlayerSeiryoku);

            g.Click(490, 360);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.CHECK, 10);
            Assert.Equal(0, GameG_CL15.PlayerSeiryoku);

            // Back returns to faction selection with no faction chosen.
            g.Click(580, 445);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 10);
            Assert.Equal(-1, GameG_CL15.PlayerSeiryoku);
        }

        [Fact]
        public void FactionBarGoesToTheStatusScreenAndBackToTheModeWindow()
        {
            GameHarness g = ToModeWindow();
            g.Click(600, 490);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 10);

            // (860, 752) in the bar opens the status screen, and the strategy task is off
            // (FuncNumber 0) while it shows.
            g.Click(860, 752);
            g.RunUntil(() => CL16G.StatusMode_Ref.FuncNumber == 1, 5);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);
            g.Frame(60);
            g.RightClick(500, 400);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SEIRYOKU, 5);
            Assert.Equal(2, CL16G.SLG_Main_Ref.FuncNumber);

            // (960, 752) goes back one step, to the mode window.
            g.Click(960, 752);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SELECT_SYAHON, 5);
            Assert.Equal(1, CL16G.SLG_Main_Ref.FuncNumber);
        }

        [Fact]
        public void StartGoesToThePlayersFirstTurnWithTheMapsMusic()
        {
            GameHarness g = ToStrategyMap();
            // FuncNumber 4 is the playing map; the current faction equals the player's, so the
            // first turn is the player's.
            Assert.Equal(4, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(0, GameG_CL15.PlayerSeiryoku);
            Assert.Equal(GameG_CL15.PlayerSeiryoku, GameG_CL15.CurSeiryoku);
            Assert.Equal("in_scenery_of_early_summer.mp3", Dd_LIB.GV.P_Music.CurFilePath);
        }

        [Fact]
        public void RightDragScrollsWithinTheLimitsAndKeyCPansToPointZero()
        {
            GameHarness g = ToStrategyMap();
            // Presses the right button at y 500, then drags to y 300: the map follows the 200 px
            // difference.
            g.MoveTo(500, 500);
            g.Frame(1, false, true);
            g.MouseX = 500; g.MouseY = 300;
            g.Frame(1, false, true);
            Assert.Equal(-200, GameG_CL15.MapMove.Y);
            g.MouseY = 0;
            g.Frame(1, false, true);
            // The map is 1024 high and the limit keeps it at -256 at most.
            Assert.Equal(-256, GameG_CL15.MapMove.Y);
            Assert.Equal(0, GameG_CL15.MapMove.X);
            // Releases the right button before the key press.
            g.Frame();

            // One frame with C held down, then two seconds of game time for the pan; the test only
            // checks that the map moved off the limit.
            g.Frame(1, false, false, Keys.C);
            g.Frame(120);
            Assert.NotEqual(-256, GameG_CL15.MapMove.Y);
        }
    }
}
