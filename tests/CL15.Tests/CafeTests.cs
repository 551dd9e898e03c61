using System.IO;
using System.Reflection;
using CL15;
using Xunit;

namespace CL15.Tests
{
    /// <summary>
    /// The map's end (result window → café), the café with its events and offers, the treasure chests.
    /// </summary>
    public class CafeTests
    {
        const int MODE_TURN_150 = 3;
        const int MODE_ALL = 4;

        static SLG_InfoWindow InfoWin()
        {
            return (SLG_InfoWindow)typeof(SLG_MainTask).GetField("InfoWindowCont", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CL16G.SLG_Main_Ref);
        }

        /// <summary>Ends the turn and waits for the window at the start of the next player turn.</summary>
        static void EndTurn(GameHarness g)
        {
            // Strong defenders, so a random computer attack can't take the player's only point.
            GameG_CL15.MapPoList[0].Unit[0].CurHP = GameG_CL15.MapPoList[0].Unit[0].MaxHP = 200;
            GameG_CL15.MapPoList[0].Unit[1].CurHP = GameG_CL15.MapPoList[0].Unit[1].MaxHP = 200;
            g.Click(668, 753);
            g.RunUntil(() => InfoWin().IsWindowDraw() == 1, 30);
        }

        /// <summary>
        /// Plays map 0 to its end (the turns taken as played) and clicks the result window away.
        /// With a set, every other event set counts as already shown, so the café draws that one.
        /// </summary>
        static GameHarness ToCafe(int set = -1)
        {
            GameHarness g = NewGameTests.ToStrategyMap(MODE_ALL);
            for (int r = 0; set != -1 && r < CL16G.Coffee_Ref.IsAreadyCoffeeNum.Count; r++)
            {
                CL16G.Coffee_Ref.IsAreadyCoffeeNum[r] = r == set ? 0 : 1;
            }
            GameG_CL15.CurTurn = GameG_CL15.MaxTurn;
            EndTurn(g);
            g.Click(512, 300);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.COFFEE_MAIN, 10);
            return g;
        }

        static void OpenLocation(GameHarness g, int x, int y)
        {
            g.Click(x, y);
            Assert.Equal(2, CL16G.Coffee_Ref.FuncNumber);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.EVENT, 5);
        }

        static void ClickOffer(GameHarness g, int i)
        {
            g.Click(480, 330 + 70 * i);
            g.Frame(30);
        }

        /// <summary>The message in the info box, or null when the box is closed.</summary>
        static string InfoMessage(GameHarness g)
        {
            if (CL16G.MI.GetInfoWakuStatus() != 1) return null;
            return (string)typeof(MainInterface).GetField("InfoWakuMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CL16G.MI);
        }

        /// <summary>Closes the info box with a left click.</summary>
        static void CloseInfo(GameHarness g)
        {
            g.Click(600, 600);
            g.Frame(30);
            Assert.Equal(-1, CL16G.MI.GetInfoWakuStatus());
        }

        [Fact]
        public void MapEndShowsTheResultCreditsItsMagicAndAClickLeadsToTheCafe()
        {
            GameHarness g = NewGameTests.ToStrategyMap(MODE_ALL);
            Assert.Equal(150, GameG_CL15.MaxTurn);
            GameG_CL15.CurTurn = GameG_CL15.MaxTurn;
            GameG_CL15.Gekiha_Unit = 4;
            GameG_CL15.CurMaryoku = 0;
            EndTurn(g);

            // 4 defeated units × 0.75 at rate 1.0 (map 1.0 + faction 1.0 + no flute 1.0 - 2) = 3.
            int bonus = GameG_CL15.CalcBonum_Total();
            Assert.True(bonus >= 3);
            Assert.Equal(bonus, GameG_CL15.CurMaryoku);
            Assert.Equal(GameG_CL15.Gekiha_Unit, GameG_CL15.Gekiha_Unit_All);
            Assert.Equal(CL16G.SLG_Main_Ref.GetPointNum(0), GameG_CL15.NumPoint_All);
            // The blocks come one after another: rates, the "魔力値＋" lines, the message, the rank.
            g.Frame(60);
            Assert.Equal(3, typeof(SLG_InfoWindow).GetField("CurLastWindowMesNum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InfoWin()));
            Assert.Equal(0, CL16G.Coffee_Ref.FuncNumber);

            g.Click(512, 300);
            g.RunUntil(() => CL16G.Coffee_Ref.FuncNumber == 1, 10);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(-1, InfoWin().IsWindowDraw());
            Assert.Equal(-1, GameG_CL15.CurSyahon);
            Assert.Equal(0, GameG_CL15.CurTurn);
            Assert.Equal(0, GameG_CL15.Gekiha_Unit);
            Assert.Equal(bonus, GameG_CL15.CurMaryoku);
        }

        [Fact]
        public void MapEndComesOnlyAfterMaxTurnAndAfterTheTurnModesEnd()
        {
            // The turn before: an ordinary turn window, nothing credited.
            GameHarness g = NewGameTests.ToStrategyMap(MODE_ALL);
            GameG_CL15.CurTurn = GameG_CL15.MaxTurn - 1;
            GameG_CL15.Gekiha_Unit = 4;
            GameG_CL15.CurMaryoku = 0;
            EndTurn(g);
            Assert.Equal(SLG_InfoWindow.EndType.NO, InfoWin().End_Type);
            Assert.Equal(0, GameG_CL15.CurMaryoku);

            // The 150-turn mode ends its game at turn 151, before the map's end.
            g = NewGameTests.ToStrategyMap(MODE_TURN_150);
            GameG_CL15.CurTurn = GameG_CL15.MaxTurn;
            GameG_CL15.Gekiha_Unit = 4;
            GameG_CL15.CurMaryoku = 0;
            EndTurn(g);
            Assert.Equal(SLG_InfoWindow.EndType.ALLTURN_ZERO, InfoWin().End_Type);
            Assert.Equal(0, GameG_CL15.CurMaryoku);
            Assert.Equal(0, GameG_CL15.Gekiha_Unit_All);
        }

        [Fact]
        public void CafeLocationOpensItsEventWithSpeakersAndThreeOffersAndRightClickLeaves()
        {
            GameHarness g = ToCafe();
            int set = CL16G.Coffee_Ref.TargetCoffeeNum;
            Assert.InRange(set, 0, 13);

            // 広場: two speakers.
            OpenLocation(g, 310, 310);
            Assert.NotEqual(-1, CL16G.Eve_Cont.MaNum[0]);
            Assert.NotEqual(-1, CL16G.Eve_Cont.MaNum[1]);
            Assert.Equal(3, CL16G.Coffee_Ref.EveParamList[0].Count);
            Assert.All(CL16G.Coffee_Ref.EveParamList[0], p => Assert.NotEmpty(p.Target));

            g.RightClick(600, 700);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.COFFEE_MAIN, 5);
            Assert.Equal(1, CL16G.Coffee_Ref.FuncNumber);

            // 骨董品店: the shop, no speaker.
            OpenLocation(g, 630, 260);
            Assert.Equal(-1, CL16G.Eve_Cont.MaNum[0]);
            g.RightClick(600, 700);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.COFFEE_MAIN, 5);

            // A spot with no location does nothing.
            g.Click(500, 600);
            Assert.Equal(1, CL16G.Coffee_Ref.FuncNumber);
        }

        [Fact]
        public void OffersRaiseLevelsUnlockMapsAndItemsAndCannotBeTakenTwiceOrUnpaid()
        {
            GameHarness g = ToCafe();
            GameG_CL15.CurMaryoku = 100;
            GameG_CL15.Seishin = 0;

            // A level-up offer, paid in magic, with its message in the box.
            OpenLocation(g, 310, 310);
            EventParam up = CL16G.Coffee_Ref.EveParamList[0][0];
            int[] lv = new int[up.Target.Count];
            for (int i = 0; i < lv.Length; i++) lv[i] = GameG_CL15.UnitList[up.Target[i]].Lv;
            ClickOffer(g, 0);
            for (int i = 0; i < lv.Length; i++) Assert.Equal(lv[i] + up.UpRate[i], GameG_CL15.UnitList[up.Target[i]].Lv);
            Assert.Equal(100 - up.Dst_Maryoku, GameG_CL15.CurMaryoku);
            Assert.Contains("のレベルが", InfoMessage(g));
            // Taken: a second click does nothing.
            CloseInfo(g);
            ClickOffer(g, 0);
            Assert.Equal(100 - up.Dst_Maryoku, GameG_CL15.CurMaryoku);
            Assert.Null(InfoMessage(g));
            g.RightClick(600, 600);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.COFFEE_MAIN, 5);

            // The shop with no spirit: nothing can be paid.
            OpenLocation(g, 630, 260);
            ClickOffer(g, 0);
            Assert.Equal(0, GameG_CL15.CanSelectSyahon[1]);
            Assert.Null(InfoMessage(g));

            // Offer 0 unlocks map 1 for 2 spirit; offer 1 raises an item, for spirit, not magic.
            GameG_CL15.Seishin = 30;
            ClickOffer(g, 0);
            Assert.Equal(1, GameG_CL15.CanSelectSyahon[1]);
            Assert.Equal(28, GameG_CL15.Seishin);
            Assert.Equal("霧の湖畔を入手しました。\n今後、マップとして選択できます。", InfoMessage(g));
            CloseInfo(g);
            EventParam item = CL16G.Coffee_Ref.EveParamList[1][1];
            Assert.Equal(2, item.UpParam[0]);
            ClickOffer(g, 1);
            Assert.Equal(1, GameG_CL15.ItemList[item.Target[0]].Level);
            Assert.Equal(28 - item.Dst_Seishin, GameG_CL15.Seishin);
            Assert.Equal(100 - up.Dst_Maryoku, GameG_CL15.CurMaryoku);
            Assert.Equal(GameG_CL15.ItemList[item.Target[0]].Name + "を入手しました。", InfoMessage(g));
        }

        [Fact]
        public void ARowWithTwoTowerMarksAlsoOffersBothTowersTogether()
        {
            ToCafe();
            // Row 0 (広場) carries two tower marks in every set.
            EventParam two = CL16G.Coffee_Ref.EveParamList[0][0];
            bool both = false;
            for (int n = 0; n < 100 && !both; n++)
            {
                two.Dst_Maryoku = 0;
                two.SetChoiseParam();
                both = two.Target.Count == 2 && two.Target.TrueForAll(t => t >= CL15C.UNIT_MAKOUSYOU_START);
            }
            Assert.True(both);
        }

        static int DrawnFrame(EventChoise choise, string tex)
        {
            return GameHarness.Field<int>(GameHarness.Field<Dd_LIB.Tex2D>(choise, tex), "CurFrame");
        }

        [Fact]
        public void AMapOfferPaidInMagicShowsTheMagicLabelAndCost()
        {
            // Set 1: the 雑貨屋 row has a tower mark and its location gives items, so its offers
            // unlock a map for 20 magic.
            GameHarness g = ToCafe(1);
            GameG_CL15.CurMaryoku = 100;
            OpenLocation(g, 810, 490);
            EventParam map = CL16G.Coffee_Ref.EveParamList[2][0];
            Assert.Equal(1, map.UpParam[0]);
            Assert.Equal(20, map.Dst_Maryoku);
            g.Frame();
            // Frame 0 is the magic label; the tens digit 2 of 20 is drawn last.
            EventChoise choise = GameHarness.Field<EventChoise[]>(CL16G.Eve_Cont, "EChoise")[0];
            Assert.Equal(0, DrawnFrame(choise, "MaryokutiTex"));
            Assert.Equal(2, DrawnFrame(choise, "SuujiMesTex"));
            ClickOffer(g, 0);
            Assert.Equal(80, GameG_CL15.CurMaryoku);
        }

        [Fact]
        public void LeavingTheCafeStartsTheNextMapsPlayScreen()
        {
            GameHarness g = ToCafe();
            GameG_CL15.Seishin = 30;
            OpenLocation(g, 630, 260);
            ClickOffer(g, 0);
            CloseInfo(g);
            g.RightClick(600, 600);
            g.RunUntil(() => CL16G.Coffee_Ref.CurMode == CoffeeBreakTask.Mode.COFFEE_MAIN, 5);

            g.Click(960, 753);
            g.RunUntil(() => CL16G.SLG_Main_Ref.FuncNumber == 1, 10);
            Assert.Equal(0, CL16G.Coffee_Ref.FuncNumber);
            Assert.Equal(MainInterface.BUTTON_ORDER.NO, CL16G.MI.B_Order);
            // The map unlocked last is the next one.
            Assert.Equal(1, GameG_CL15.CurSyahon);
            Assert.Equal(CL15D.GetDataNum(CL15D.FORMAT.MAP, 1), GameG_CL15.MapPoList.Count);
        }

        [Fact]
        public void ChestOnAnOwnedPointOpensOnClickAndStaysOpenAfterSaveAndLoad()
        {
            GameHarness g = NewGameTests.ToStrategyMap(MODE_ALL);
            // Row 0 lies on point 5, which the player doesn't own: it doesn't open.
            g.Click(584, 135);
            Assert.Equal(0, GameG_CL15.ItemList[0].Level);
            Assert.Equal(TreasureBoxController.STATUS_TREASURE_BOX.CLOSE_CANNOT_OPEN, CL16G.TreasureCont.Items[0].Status);

            // Row 1 lies on point 0: item 2 (錆びた時計).
            g.Click(584, 365);
            g.Frame(30);
            Assert.Equal(1, GameG_CL15.ItemList[2].Level);
            Assert.Equal(TreasureBoxController.STATUS_TREASURE_BOX.OPENED, CL16G.TreasureCont.Items[1].Status);
            Assert.Equal("錆びた時計を入手しました。", InfoMessage(g));
            CloseInfo(g);

            string dir = Path.Combine(Path.GetTempPath(), "cl15_cafe_save");
            Directory.CreateDirectory(dir);
            for (int i = 0; i < 20; i++) File.WriteAllText(Path.Combine(dir, i + ".dat"), "New\n");
            new SaveDataController(dir).Save(0);
            CL16G.TreasureCont.Init();
            new SaveDataController(dir).Load(0);
            Assert.Equal(TreasureBoxController.STATUS_TREASURE_BOX.OPENED, CL16G.TreasureCont.Items[1].Status);

            g.Click(584, 365);
            Assert.Equal(1, GameG_CL15.ItemList[2].Level);
        }
    }
}
