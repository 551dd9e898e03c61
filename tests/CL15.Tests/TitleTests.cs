/*
 * Starts a new game, waits for the logo to reach the main title, and hovers over the third of its
 * three buttons. Clicking that button must end the game.
 */
using CL15;
using Dd_LIB;
using Xunit;

namespace CL15.Tests
{
    public class TitleTests
    {
        [Fact]
        public void LogoRunsThenQuitButtonEndsTheGame()
        {
            GameHarness g = new GameHarness();
            Assert.Equal(TitleTask.Mode.INITWAIT, CL16G.Title_Ref.CurMode);

            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
            Assert.Equal(1, CL16G.Title_Ref.FuncNumber);

            DdButton[] buttons = GameHarness.Field<DdButton[]>(CL16G.Title_Ref, "SelectButton");
            Assert.Equal(3, buttons.Length);
            // (480,495) lies over button 2 only, so button 0 stays NONF.
            g.MoveTo(480, 495);
            g.Frame();
            Assert.Equal(DdButton.ButtonStatus.O_MOVER, buttons[2].GetButtonStatus());
            Assert.Equal(DdButton.ButtonStatus.NONF, buttons[0].GetButtonStatus());

            g.Click(480, 495);
            Assert.Equal(TitleTask.Mode.MAINTITLE_BUTTONCLICK, CL16G.Title_Ref.CurMode);
            // The limit passed to RunUntil is the same kind of bound the other tests use.
            g.RunUntil(() => GV.G_Main.IsEnd, 5);
            Assert.Equal(2, CL16G.Title_Ref.FuncNumber);
        }
    }
}
