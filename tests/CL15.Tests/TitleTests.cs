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

            g.Click(480, 495);
            Assert.Equal(TitleTask.Mode.MAINTITLE_BUTTONCLICK, CL16G.Title_Ref.CurMode);
            g.RunUntil(() => GV.G_Main.IsEnd, 5);
            Assert.Equal(2, CL16G.Title_Ref.FuncNumber);
        }
    }
}
