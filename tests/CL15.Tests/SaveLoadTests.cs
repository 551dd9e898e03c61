/*
 * Exercises the save and load screen end to end. A game reached through NewGameTests is changed by
 * Play, saved to a slot through the bar, then restored, either in the same run or after Start
 * builds a fresh game. State turns the values Play touches, and more, into one string, so a single
 * equality shows whether a save or load kept everything. xUnit makes a new instance for each test
 * and disposes it afterwards, which gives every test its own folder of slot files and removes that
 * folder. UseTempSaves runs after each new harness and sets the controller again.
 */
using System;
using System.IO;
using System.Text;
using CL15;
using Dd_LIB;
using Xunit;

namespace CL15.Tests
{
    /// <summary>
    /// The save/load screen: save from the map, load from the title and from the map, cancel.
    /// Every test works on a temporary copy of data/save, so the checkout's slots stay empty.
    /// </summary>
    public class SaveLoadTests : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so each test's folder name is unique.
        /// </summary>
        string Folder = Path.Combine(Path.GetTempPath(), "cl15_save_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Directory.Delete throws on a missing folder, and the recursive flag removes the slot
            // files along with it.
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        /// <summary>Points the screen at a copy of data/save (made once per test).</summary>
        void UseTempSaves()
        {
            // The copy is made only once, so a second call after Start keeps the slots saved
            // before it; that is what lets a save outlive the simulated restart.
            if (!Directory.Exists(Folder))
            {
                Directory.CreateDirectory(Folder);
                foreach (string f in Directory.GetFiles("data/save")) File.Copy(f, Path.Combine(Folder, Path.GetFileName(f)));
            }
            // From here on, every save and load on the screen reads and writes the temporary
            // folder.
            CL16G.DataSelect_Ref.SaveCont = new SaveDataController(Folder);
        }

        GameHarness Start()
        {
            GameHarness g = new GameHarness();
            UseTempSaves();
            return g;
        }

        GameHarness ToMap()
        {
            GameHarness g = NewGameTests.ToStrategyMap();
            UseTempSaves();
            g.Frame(5);
            return g;
        }

        /// <summary>The bar's SAVE or LOAD button, then wait for the list.</summary>
        static void OpenFromBar(GameHarness g, MainInterface.BUTTON_ORDER order)
        {
            // Sets the bar's order directly instead of clicking the button; the screen opens on a
            // later frame.
            CL16G.MI.B_Order = order;
            // Both conditions are needed: the task must be running and must have reached its list.
            g.RunUntil(() => CL16G.DataSelect_Ref.FuncNumber == 1 && CL16G.DataSelect_Ref.CurMode == DataSelectTask.Mode.MAIN, 5);
        }

        static void ClickSlot(GameHarness g, int n)
        {
            // Slots form two columns of ten, 496 px apart, with rows 60 px apart from y 90. The
            // click lands 200 px and 28 px into the slot, so slot 12 (column 1, row 2) is clicked
            // at (728, 238).
            g.Click(32 + (n / 10) * 496 + 200, 90 + (n % 10) * 60 + 28);
        }

        /// <summary>Changes the game the way play would: turn, resources, items, chest, a point, a unit, scroll.</summary>
        static void Play()
        {
            // CurTotalTurn 7 is the turn the slot list shows; the turn-end test later expects 8
            // and 5 from these two values.
            GameG_CL15.CurTurn = 4;
            GameG_CL15.CurTotalTurn = 7;
            GameG_CL15.Seishin = 23;
            GameG_CL15.CurMaryoku = 11;
            GameG_CL15.SeiryokuList[0].Money = 321;
            GameG_CL15.SeiryokuList[0].Shizai = 45;
            GameG_CL15.ItemList[3].Level = 2;
            GameG_CL15.SeiryokuList[0].UnitList[1].ChangeDstRate(true);
            GameG_CL15.SeiryokuList[0].NaiseiList[2].ChangeDstRate(true);
            CL16G.TreasureCont.Items[1].Status = TreasureBoxController.STATUS_TREASURE_BOX.OPENED;
            CL16G.MapPoCont.SetUnit(6, 1, 1, 12, false, 0, -1);
            GameG_CL15.MapPoList[6].CurSeiryoku = 0;
            GameG_CL15.UnitList[2].Lv = 5;
            // -100 lies within the scroll limit of -256, so it stays as set.
            GameG_CL15.MapMove.Y = -100;
        }

        /// <summary>
        /// Lists every faction's money, materials and rates, every point's owner and units, then
        /// the item levels, chest states and unit levels, in a fixed order; two calls match only if
        /// all of these match.
        /// </summary>
        static string State()
        {
            StringBuilder s = new StringBuilder();
            s.Append($"{GameG_CL15.CurSyahon} {GameG_CL15.CurTurn} {GameG_CL15.CurTotalTurn} {GameG_CL15.Seishin} {GameG_CL15.CurMaryoku} ");
            s.Append($"{GameG_CL15.PlayerSeiryoku} {GameG_CL15.CurSeiryoku} {GameG_CL15.MapMove}\n");
            foreach (SeiryokuParam p in GameG_CL15.SeiryokuList)
            {
                s.Append($"{p.Money}/{p.Shizai}");
                foreach (UnitParam u in p.UnitList) s.Append($",{u.DstRate}");
                foreach (NaiseiParam n in p.NaiseiList) s.Append($",{n.DstRate}");
                s.Append(' ');
            }
            s.Append('\n');
            foreach (MapPoint p in GameG_CL15.MapPoList)
            {
                s.Append($"{p.CurSeiryoku}:");
                foreach (UnitParam u in p.Unit) s.Append($"{u.BaseUnitNum},{u.CurHP},{u.MaxHP},{u.TurnEnd};");
                s.Append(' ');
            }
            s.Append('\n');
            foreach (ItemParam i in GameG_CL15.ItemList) s.Append($"{i.Level} ");
            foreach (TreasureBoxController.TreasureBoxItem t in CL16G.TreasureCont.Items) s.Append($"{t.Status} ");
            foreach (UnitParam u in GameG_CL15.UnitList) s.Append($"{u.Lv} ");
            return s.ToString();
        }

        [Fact]
        public void SaveFromTheMapFillsTheSlotAndReturnsToTheMapAsItWas()
        {
            GameHarness g = ToMap();
            Play();
            string before = State();
            OpenFromBar(g, MainInterface.BUTTON_ORDER.SAVE);
            // IsLoad false marks a save screen; the strategy task is off while the list shows.
            Assert.False(CL16G.DataSelect_Ref.IsLoad);
            Assert.Equal(0, CL16G.SLG_Main_Ref.FuncNumber);

            ClickSlot(g, 12);
            SaveDataController.SaveInfo info = CL16G.DataSelect_Ref.SaveCont.SInfo[12];
            // A written slot is no longer new and carries the day, the total turn and the map
            // number. Its file begins with Data Start, while empty slots begin with New.
            Assert.False(info.IsNew);
            Assert.Equal(DateTime.Now.Day, info.Day);
            Assert.Equal(7, info.Turn);
            Assert.Equal(0, info.SyahonNum);
            Assert.Equal("Data Start", File.ReadAllLines(Path.Combine(Folder, "12.dat"))[0]);
            // The SAVED mode then returns to the map without a click.
            Assert.Equal(DataSelectTask.Mode.SAVED, CL16G.DataSelect_Ref.CurMode);

            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);
            Assert.Equal(4, CL16G.SLG_Main_Ref.FuncNumber);
            Assert.Equal(0, CL16G.DataSelect_Ref.FuncNumber);
            // Saving must leave the game exactly as it was.
            Assert.Equal(before, State());
            // The other slots stay empty.
            Assert.True(CL16G.DataSelect_Ref.SaveCont.SInfo[11].IsNew);
        }

        [Fact]
        public void SavedGameLoadsFromTheTitleAfterARestartAndPlaysOn()
        {
            GameHarness g = ToMap();
            Play();
            string saved = State();
            OpenFromBar(g, MainInterface.BUTTON_ORDER.SAVE);
            ClickSlot(g, 3);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);

            // The program quits and starts again: the list is read back from the files.
            g = Start();
            // The slot list is read when the controller is made, so it is checked before the title
            // even shows.
            Assert.False(CL16G.DataSelect_Ref.SaveCont.SInfo[3].IsNew);
            Assert.Equal(7, CL16G.DataSelect_Ref.SaveCont.SInfo[3].Turn);
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
            // (480, 450) is the title's load button, 50 px under the start button.
            g.Click(480, 450);
            g.RunUntil(() => CL16G.DataSelect_Ref.CurMode == DataSelectTask.Mode.MAIN && CL16G.DataSelect_Ref.FuncNumber == 1, 5);
            Assert.True(CL16G.DataSelect_Ref.IsLoad);

            // An empty slot can't be chosen.
            ClickSlot(g, 0);
            g.Frame(30);
            Assert.Equal(DataSelectTask.Mode.MAIN, CL16G.DataSelect_Ref.CurMode);

            // A marker out of place would show a message box (written to stderr).
            StringWriter err = new StringWriter();
            TextWriter old = Console.Error;
            Console.SetError(err);
            try
            {
                ClickSlot(g, 3);
                g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);
            }
            finally
            {
                Console.SetError(old);
            }
            Assert.Equal("", err.ToString());
            Assert.Equal(saved, State());
            Assert.Equal(4, CL16G.SLG_Main_Ref.FuncNumber);
            // The title task is at FuncNumber 2 after a load from it, and the map's music plays
            // again.
            Assert.Equal(2, CL16G.Title_Ref.FuncNumber);
            Assert.Equal("in_scenery_of_early_summer.mp3", GV.P_Music.CurFilePath);

            // The map continues: the turn ends and the player's next turn comes.
            CL16G.MI.B_Order = MainInterface.BUTTON_ORDER.TURNEND;
            g.Frame();
            for (int i = 0; GameHarness.SlgMode != SLG_MainTask.MODE.SLG_MAIN; i++)
            {
                Assert.True(i < 3600, "next turn not reached");
                if (GameHarness.SlgMode == SLG_MainTask.MODE.ENEMY_TURNEND_WINDOW) g.Click(500, 400); else g.Frame();
            }
            // Total turn 7 → 8 and turn 4 → 5 show that the loaded counters carried on.
            Assert.Equal(8, GameG_CL15.CurTotalTurn);
            Assert.Equal(5, GameG_CL15.CurTurn);
        }

        [Fact]
        public void LoadFromTheMapRestoresTheSlot()
        {
            GameHarness g = ToMap();
            Play();
            string saved = State();
            OpenFromBar(g, MainInterface.BUTTON_ORDER.SAVE);
            ClickSlot(g, 5);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);

            // Three changes made after the save, each of which the load must undo.
            GameG_CL15.SeiryokuList[0].Money = 5;
            GameG_CL15.CurTotalTurn = 9;
            GameG_CL15.MapPoList[0].CurSeiryoku = 1;
            OpenFromBar(g, MainInterface.BUTTON_ORDER.LOAD);
            Assert.True(CL16G.DataSelect_Ref.IsLoad);
            ClickSlot(g, 5);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);
            Assert.Equal(saved, State());
        }

        [Fact]
        public void CancelReturnsToWhereTheScreenWasOpened()
        {
            GameHarness g = ToMap();
            string before = State();
            // From the map: the cancel button; nothing is written.
            OpenFromBar(g, MainInterface.BUTTON_ORDER.SAVE);
            // (500, 710) is the list's cancel button.
            g.Click(500, 710);
            g.RunUntil(() => GameHarness.SlgMode == SLG_MainTask.MODE.SLG_MAIN, 5);
            Assert.Equal(0, CL16G.DataSelect_Ref.FuncNumber);
            Assert.Equal(before, State());
            // No slot file may begin with anything but New, which shows that cancel wrote nothing.
            Assert.DoesNotContain(Directory.GetFiles(Folder), f => File.ReadAllLines(f)[0] != "New");

            // From the title: right click.
            g = Start();
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 10);
            g.Click(480, 450);
            g.RunUntil(() => CL16G.DataSelect_Ref.CurMode == DataSelectTask.Mode.MAIN && CL16G.DataSelect_Ref.FuncNumber == 1, 5);
            // A right click cancels from the title; the screen stops and the title task comes back
            // at FuncNumber 1.
            g.RightClick(500, 300);
            g.RunUntil(() => CL16G.DataSelect_Ref.FuncNumber == 0, 5);
            Assert.Equal(1, CL16G.Title_Ref.FuncNumber);
            g.RunUntil(() => CL16G.Title_Ref.CurMode == TitleTask.Mode.MAINTITLE, 5);
        }
    }
}
