/*
 * Drives the strategy map with simulated mouse input through GameHarness and checks the game's
 * static state in GameG_CL15 and CL16G afterwards. Each test first calls
 * NewGameTests.ToStrategyMap(), and only then reads Player or Po, because both read the shared
 * global lists on every access. The coordinate helpers turn the layout comment into click points,
 * and Drag and Picks build press, hold and release sequences out of harness frames. The tests
 * cover hiring, towers, naisei, battles, area ownership, turn end, the bar buttons, the end
 * conditions and refused list input.
 */
using System.Collections.Generic;
using System.IO;
using CL15;
using Xunit;

namespace CL15.Tests
{
    /// <summary>
    /// Issue 4: the strategy map through MainInterface by mouse (faction 0 on map 0, point 0).
    /// </summary>
    public class StrategyMapTests
    {
        //MainInterface layout: list icons at y 676, unit entry i at x 8+41i, naisei k at 430+41k,
        //towers from 660; buttons at y 741, x 420+100b (STATUS, UNIT, TURNEND, TITLE, SAVE, LOAD)
        const int ListY = 700;
        /// <summary>
        /// The point is 19 pixels inside entry i of the layout, which starts at 8+41i. For example,
        /// UnitX(0) is 27 and UnitX(6) is 273. ListY is likewise 24 pixels below the icon row at
        /// 676.
        /// </summary>
        static int UnitX(int i) { return 27 + 41 * i; }
        /// <summary>
        /// The point is 19 pixels inside naisei entry k, which starts at 430+41k. NaiseiX(3) is 572
        /// and NaiseiX(4) is 613. The tower coordinates 679 and 720 used below follow the same
        /// offset from 660.
        /// </summary>
        static int NaiseiX(int k) { return 449 + 41 * k; }
        /// <summary>
        /// b indexes the bar order in the layout comment, so 0 is STATUS, 1 UNIT, 2 TURNEND and 3
        /// TITLE. b=2 clicks at (668, 752), 48 pixels into the button and 11 below its top.
        /// </summary>
        static void Button(GameHarness g, int b) { g.Click(468 + 100 * b, 752); }

        static SeiryokuParam Player { get { return GameG_CL15.SeiryokuList[0]; } }
        static MapPoint Po(int n) { return GameG_CL15.MapPoList[n]; }

        /// <summary>Presses at (x0,y0), moves with the button held and releases at (x1,y1).</summary>
        static void Drag(GameHarness g, int x0, int y0, int x1, int y1)
        {
            // The first frame is held at the source so the press lands on it. The mouse fields are
            // then set directly and held for two frames at the target, and three frames with the
            // button up complete the release.
            g.MoveTo(x0, y0);
            g.Frame(1, true);
            g.MouseX = x1;
            g.MouseY = y1;
            g.Frame(2, true);
            g.Frame(3);
        }

        [Fact]
        public void HireAUnitFromTheListOntoAPlayerSlot()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            Assert.Equal(0, Po(0).Unit[0].BaseUnitNum);
            Assert.Equal(30, Po(0).Unit[0].CurHP);
            Assert.Equal(150, Player.Money);

            // Slot 0 of point 0 is at (472,361). Hiring onto the slot already holding unit 0
            // raises its HP from 30 to 60 and costs 30 money, from 150 down to 120.
            Drag(g, UnitX(0), ListY, 472, 361);
            Assert.Equal(60, Po(0).Unit[0].CurHP);
            Assert.Equal(2, Po(0).Unit[0].TurnEnd);
            Assert.Equal(120, Player.Money);
            Assert.Equal(31, Player.UnitList[0].CurDst);
        }

        [Fact]
        public void PlaceATowerPaidInSeishinOnlyOneNewTowerPerTurn()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            //Two towers owned (level 1, as after a cafe level-up), second turn, 5 Seishin
            for (int u = 13; u <= 14; u++)
            {
                // Raising the level alone is not enough. CalcKoyouHP_Base is called after it so
                // the tower's hiring HP matches the new level.
                GameG_CL15.UnitList[u].Lv = 1;
                GameG_CL15.CalcKoyouHP_Base(u);
            }
            // Clears the count of towers set this turn, which limits new towers to one.
            GameG_CL15.Makousyou_AreadySet = 0;
            //Without Seishin the tower is not offered (Seishin never goes negative)
            g.MoveTo(679, ListY);
            g.Frame(1, true);
            Assert.Equal(CursolUnitController.TYPE.NO, CL16G.SLG_Main_Ref.CurUnitCont.GetCurMode());
            g.Frame(2);
            GameG_CL15.Seishin = 5;

            // Dropping the tower on slot 1 at (513,361) costs 1 Seishin, taking it from 5 to 4. It
            // also sets the per-turn tower count to 1.
            Drag(g, 679, ListY, 513, 361);
            Assert.Equal(13, Po(0).Unit[1].BaseUnitNum);
            Assert.Equal(20, Po(0).Unit[1].CurHP);
            Assert.Equal(4, GameG_CL15.Seishin);
            Assert.Equal(4, GameG_CL15.UnitList[13].CurSeishinDst);
            Assert.Equal(1, GameG_CL15.Makousyou_AreadySet);

            //The second tower is not offered any more this turn
            g.MoveTo(720, ListY);
            g.Frame(1, true);
            Assert.Equal(CursolUnitController.TYPE.NO, CL16G.SLG_Main_Ref.CurUnitCont.GetCurMode());
            g.Frame(2);
        }

        [Fact]
        public void NaiseiDevelopsAPointAndTheDefenceEntriesPlaceUnits33And34()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            int shizai = Player.Shizai;
            int hatten = Po(0).Hatten;
            // Button 1 sets CurHyouji to 1, after which the list shows the naisei entries used
            // below.
            Button(g, 1);
            g.Frame(2);
            Assert.Equal(1, GameG_CL15.CurHyouji);

            // Naisei 0 dropped on point 0 costs 10 Shizai and adds 4 Hatten.
            Drag(g, NaiseiX(0), ListY, 490, 360);
            Assert.Equal(hatten + 4, Po(0).Hatten);
            Assert.Equal(shizai - 10, Player.Shizai);

            // Naisei entries 3 and 4 place units 33 and 34. Unit 34 replaces unit 0 on slot 0. The
            // total of 40 Shizai means these two entries cost 30 together.
            Drag(g, NaiseiX(3), ListY, 513, 361);
            Assert.Equal(33, Po(0).Unit[1].BaseUnitNum);
            Assert.Equal(2, Po(0).Unit[1].CurHP);
            Drag(g, NaiseiX(4), ListY, 472, 361);
            Assert.Equal(34, Po(0).Unit[0].BaseUnitNum);
            Assert.Equal(30, Po(0).Unit[0].CurHP);
            Assert.Equal(shizai - 40, Player.Shizai);
        }

        [Fact]
        public void AttackEmptiesAndCapturesAPointThenAUnitMovesIn()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            //Point 5 (independent, 剣士 20, no neighbour of its own faction); a strong attacker
            Po(0).Unit[0].CurHP = Po(0).Unit[0].MaxHP = 200;
            int shizai = Player.Shizai;
            List<UnitMark.Damage> damage = GameHarness.Field<List<UnitMark.Damage>>(CL16G.UMark, "DamageSuujiList");

            // Point 5 is at (472,131), and dropping an own unit on it starts a battle at once. The
            // two waits that follow let a hit show, then let control return to SLG_MAIN.
            Drag(g, 472, 361, 472, 131);
            Assert.Equal(SLG_MainTask.MODE.SLG_BATTLE, GameHarness.SlgMode);
            g.RunUntil(() => damage.Count > 0, 10);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 20);
            // The defender is gone but point 5 is not yet faction 0's, and the battle spent some
            // of the player's Shizai.
            Assert.Equal(CL15C.NOUNIT, Po(5).Unit[0].BaseUnitNum);
            Assert.NotEqual(0, Po(5).CurSeiryoku);
            Assert.True(Player.Shizai < shizai);

            //The empty point is taken: the attacker moves in
            Drag(g, 472, 361, 472, 131);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 20);
            g.Frame(60);
            Assert.Equal(0, Po(5).CurSeiryoku);
            Assert.Equal(0, Po(5).Unit[0].BaseUnitNum);
            Assert.Equal(CL15C.NOUNIT, Po(0).Unit[0].BaseUnitNum);

            //Move the archer to the free slot of the adjacent own point
            Drag(g, 513, 361, 513, 131);
            Assert.Equal(1, Po(5).Unit[1].BaseUnitNum);
            Assert.Equal(30, Po(5).Unit[1].CurHP);
            Assert.Equal(2, Po(5).Unit[1].TurnEnd);
            Assert.Equal(CL15C.NOUNIT, Po(0).Unit[1].BaseUnitNum);
        }

        [Fact]
        public void AWideAttackOnAFullPointIsCounteredByTheIronWallFrontAtDoubleRate()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            //魔術師 (hits both slots) against point 5 with two strong defenders, the front one in TEPPEKI
            CL16G.MapPoCont.SetUnit(0, 0, 2, 200, false, 0, 0);
            // s is read before the defender is added, so the second SetUnit gets point 5's current
            // faction as both of its last two arguments.
            int s = Po(5).CurSeiryoku;
            CL16G.MapPoCont.SetUnit(5, 1, 0, 500, false, s, s);
            Po(5).Unit[0].CurHP = Po(5).Unit[0].MaxHP = 500;
            Po(5).Unit[0].Status = UnitParam.UNIT_STATUS.TEPPEKI;

            Drag(g, 472, 361, 472, 131);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 20);
            // All three HP drops show that both defenders were hit and that the attacker took a
            // counter.
            Assert.True(Po(5).Unit[0].CurHP < 500);
            Assert.True(Po(5).Unit[1].CurHP < 500);
            Assert.True(Po(0).Unit[0].CurHP < 200);
        }

        /// <summary>
        /// A copy of the data whose map 0 has unowned points 5 and 7 in area 0 with point 6 (area 1)
        /// between them, and an unused ninth point with no owner.
        /// </summary>
        static string MapWithAreasAndAnUnusedPoint()
        {
            // Resolves the relative path data/cbd below.
            GameHarness.ToRepositoryRoot();
            // The GUID in "N" form gives each call its own directory, so runs do not share a copy.
            string dir = Path.Combine(Path.GetTempPath(), "cl15_map_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles("data/cbd")) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            // Column 9 of row index 6 is set to 1. Per the summary, this puts point 6 in area 1
            // between points 5 and 7.
            List<string> rows = new List<string>(File.ReadAllLines(Path.Combine(dir, "0_0.csv")));
            string[] row6 = rows[6].Split(',');
            row6[9] = "1";
            rows[6] = string.Join(",", row6);
            // The appended row is the ninth, unused point of the summary. The caller owns the
            // returned directory and must delete it.
            rows.Add("1,900,900,-1,-1,-1,-1,-1,0,-1,-1,0,0,0,-1,0,-1,0");
            File.WriteAllLines(Path.Combine(dir, "0_0.csv"), rows);
            return dir;
        }

        [Fact]
        public void EachPointTakesItsOwnAreasFactionAndAnUnusedPointCountsForNone()
        {
            string data = MapWithAreasAndAnUnusedPoint();
            GameHarness g = NewGameTests.ToStrategyMap(0, data);
            // The copy is deleted right after start-up, so the rest of the test uses only what was
            // loaded from it.
            Directory.Delete(data, true);
            Assert.Equal(Po(5).CurSeiryoku, Po(7).CurSeiryoku);
            Assert.NotEqual(Po(5).CurSeiryoku, Po(6).CurSeiryoku);
            // An unused point has owner -1 rather than any faction index.
            Assert.Equal(-1, Po(8).CurSeiryoku);

            //The turn end counts the points of each faction for the clear check and its window
            Po(0).Unit[0].CurHP = Po(0).Unit[1].CurHP = 200;
            Button(g, 2);
            SLG_InfoWindow w = GameHarness.Field<SLG_InfoWindow>(CL16G.SLG_Main_Ref, "InfoWindowCont");
            g.RunUntil(() => w.IsWindowDraw() == 1, 60);
            Assert.Equal(SLG_InfoWindow.EndType.NO, w.End_Type);
        }

        [Fact]
        public void EndTurnRunsTheComputerFactionsThenTheTurnWindowReturnsToThePlayer()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            //Strong defenders, so the player's point survives the computer turns
            Po(0).Unit[0].CurHP = Po(0).Unit[1].CurHP = 200;
            Button(g, 2);
            // FuncNumber changes from 4 to 5 as soon as the turn end starts, and returns to 4 once
            // the player has control again.
            Assert.Equal(5, CL16G.SLG_Main_Ref.FuncNumber);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.ENEMY_TURNEND_WINDOW, 60);
            Assert.Equal(2, GameG_CL15.CurTurn);
            Assert.Equal(0, GameG_CL15.CurSeiryoku);
            //The computer factions hired and developed with their money and materials
            Assert.True(GameG_CL15.SeiryokuList[1].Money + GameG_CL15.SeiryokuList[2].Money < 300);
            Assert.True(GameG_CL15.SeiryokuList[1].Shizai + GameG_CL15.SeiryokuList[2].Shizai < 100);
            g.RunUntil(() => GameHarness.Field<SLG_InfoWindow>(CL16G.SLG_Main_Ref, "InfoWindowCont").IsWindowDraw() == 1, 10);
            // Clicking the fully drawn window dismisses it. The turn stays at 2, so the counter
            // advanced during the computer turns.
            g.Click(500, 400);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 10);
            Assert.Equal(4, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(2, GameG_CL15.CurTurn);
        }

        [Fact]
        public void StatusFromTheBarAndBackWithTheRightButton()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            Button(g, 0);
            // While the status task runs, the strategy task's FuncNumber is 0.
            g.RunUntil(() => CL16G.StatusMode_Ref.FuncNumber == 1 && CL16G.StatusMode_Ref.CurMode == StatusMode.Mode.MAIN, 10);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);
            // The cursor is moved first so the right click happens at its position. Afterwards,
            // the bar's pending button order must be back to NO.
            g.MoveTo(700, 250);
            g.RightClick(700, 250);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 10);
            Assert.Equal(4, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(0, CL16G.StatusMode_Ref.FuncNumber);
            Assert.Equal(MainInterface.BUTTON_ORDER.NO, CL16G.MI.B_Order);
        }

        [Fact]
        public void TitleFromTheBar()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            Button(g, 3);
            g.RunUntil(() => CL16G.Title_Ref.FuncNumber == 1, 10);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
        }

        /// <summary>Ends the turn by the bar and clicks the end window once it is fully shown.</summary>
        static SLG_InfoWindow.EndType EndTurnAndCloseTheWindow(GameHarness g)
        {
            // The window is fetched before the button press so the wait can poll it. Its End_Type
            // is read after the click.
            SLG_InfoWindow w = GameHarness.Field<SLG_InfoWindow>(CL16G.SLG_Main_Ref, "InfoWindowCont");
            Button(g, 2);
            g.RunUntil(() => w.IsWindowDraw() == 1, 60);
            g.Click(500, 400);
            return w.End_Type;
        }

        [Fact]
        public void ClearLeadsToTheEndingAndBackToTheTitle()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            // Under GAMEMODE.ALL, giving points 0 to 7 to faction 0 makes the turn end report
            // CLEAR.
            GameG_CL15.PlayMode = GAMEMODE.ALL;
            for (int i = 0; i < 8; i++)
            {
                Po(i).CurSeiryoku = 0;
            }
            Assert.Equal(SLG_InfoWindow.EndType.CLEAR, EndTurnAndCloseTheWindow(g));
            // The clear runs the opening task as ENDING, which plays through MAIN_DRAW_ED and then
            // hands over to the title.
            g.RunUntil(() => CL16G.Opening_Ref.FuncNumber == 1, 20);
            Assert.Equal(OpeningTask.Type_Opening.ENDING, CL16G.Opening_Ref.Type_OP);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);
            g.RunUntil(() => CL16G.Opening_Ref.CurMode == OpeningTask.Mode.MAIN_DRAW_ED, 10);
            g.RunUntil(() => CL16G.Title_Ref.FuncNumber == 1, 60);
            Assert.Equal(0, CL16G.Opening_Ref.FuncNumber);
        }

        [Fact]
        public void GameOverWithNoPointOrTheTurnLimitReturnsToTheTitle()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            // With its only point given to faction 1, the player has none left, which ends the
            // game with NO_POINT.
            Po(0).CurSeiryoku = 1;
            Assert.Equal(SLG_InfoWindow.EndType.NO_POINT, EndTurnAndCloseTheWindow(g));
            g.RunUntil(() => CL16G.Title_Ref.FuncNumber == 1, 20);
            Assert.Equal(0, CL16G.Opening_Ref.FuncNumber);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);

            // A fresh game resets the state changed by the first case.
            g = NewGameTests.ToStrategyMap();
            // In TURN_50 mode, ending turn 50 gives ALLTURN_ZERO.
            GameG_CL15.PlayMode = GAMEMODE.TURN_50;
            GameG_CL15.CurTurn = 50;
            Assert.Equal(SLG_InfoWindow.EndType.ALLTURN_ZERO, EndTurnAndCloseTheWindow(g));
            g.RunUntil(() => CL16G.Title_Ref.FuncNumber == 1, 20);
            Assert.Equal(0, CL16G.Opening_Ref.FuncNumber);
        }

        /// <summary>Presses on a list entry and tells whether the cursor took it.</summary>
        static bool Picks(GameHarness g, int x)
        {
            // Two held frames let the press register before the cursor mode is read.
            g.MoveTo(x, ListY);
            g.Frame(1, true);
            g.Frame(1, true);
            bool picked = CL16G.SLG_Main_Ref.CurUnitCont.GetCurMode() != CursolUnitController.TYPE.NO;
            // The release happens at y 750, away from the entry, so a pick is dropped without
            // placing anything.
            g.MouseY = 750;
            g.Frame(3);
            return picked;
        }

        [Fact]
        public void TheListRefusesUnaffordableEntriesAndInputWhileTheInfoBoxIsOpen()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            // The info box moves through statuses 0, 1, 2 and -1. A press while it is at 1 is
            // refused and advances it to 2.
            CL16G.MI.SetInfoWakuMessage("テスト", true);
            Assert.Equal(0, CL16G.MI.GetInfoWakuStatus());
            g.Frame(30);
            Assert.Equal(1, CL16G.MI.GetInfoWakuStatus());
            Assert.False(Picks(g, UnitX(0)));
            Assert.Equal(2, CL16G.MI.GetInfoWakuStatus());
            g.Frame(30);
            Assert.Equal(-1, CL16G.MI.GetInfoWakuStatus());

            // Each value is one below the cost shown earlier: hiring entry 0 costs 30 money and
            // naisei 0 costs 10 Shizai.
            Player.Money = 29;
            Player.Shizai = 9;
            Assert.False(Picks(g, UnitX(0)));
            Assert.False(Picks(g, NaiseiX(0)));
            //Empty roster entries (faction 0 has 6 units) give nothing either
            Player.Money = 30;
            Assert.False(Picks(g, UnitX(6)));
            Assert.True(Picks(g, UnitX(0)));
            // Taking an entry does not spend money, because the cost is paid only on the drop.
            Assert.Equal(30, Player.Money);
        }
    }
}
