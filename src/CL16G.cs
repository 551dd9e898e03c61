/*
 * Keeps the game-wide shared state in static fields: window size, the two fonts, the controller
 * objects and the scene tasks. Init runs before the window exists and sets only the size and
 * fonts. InitTask later builds the controllers, then every task, and registers each task with
 * TaskManager. End releases the tasks and then the controllers. Init must come first because the
 * DataSelectTask and MainInterface constructors read FontData and PFontData. End must come after
 * InitTask because it calls End on every field without a null check.
 */
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// ゲーム全体のグローバルクラス。ウィンドウサイズ、フォント、各コントローラー、タスク群を持つ。
    /// </summary>
    public static class CL16G
    {
        public enum GMODE
        {
            WINDOW,
            FULLSCREEN,
        }

        public static bool IsDebug = false;

        public static int WindowWidth = 1024;
        public static int WindowHeight = 768;

        //フォント
        public static DdFontData FontData;
        /// <summary>
        /// FontData draws ordinary text such as slot details and the status line. PFontData draws
        /// headings and button labels, which is how DataSelectTask and MainInterface use them.
        /// </summary>
        public static DdFontData PFontData;

        //コントローラー群
        public static CL15SoundControler Sound;
        public static CL15MusicContoroler Music;
        public static UnitMark UMark;
        public static MapPointContoroller MapPoCont;
        public static MapMoveController MapMoveCont;
        public static MainInterface MI;
        public static EventController Eve_Cont;
        public static FirstSelectWindow FirstWindow;
        public static SecondSelectWindow SecondWindow;
        public static TreasureBoxController TreasureCont;

        //タスク群
        public static SLG_MainTask SLG_Main_Ref;
        public static TitleTask Title_Ref;
        public static StatusMode StatusMode_Ref;
        public static OpeningTask Opening_Ref;
        public static CoffeeBreakTask Coffee_Ref;
        public static DataSelectTask DataSelect_Ref;

        /// <summary>
        /// ウィンドウ生成前の初期化。ウィンドウサイズとフォントのみ。
        /// </summary>
        public static void Init(GMODE mode)
        {
            WindowWidth = 1024;
            WindowHeight = 768;

            FontData = new DdFontData(6, 7, 16);
            PFontData = new DdFontData(11, 12, 16);
        }

        /// <summary>
        /// 初回タスクから呼ばれる。テクスチャ読み込み後に各クラスとタスクを生成、登録する。
        /// </summary>
        public static void InitTask()
        {
            // Controllers are all built before any task, so the tasks can rely on CL16G.Sound,
            // CL16G.UMark and the rest from their first frame.
            Sound = new CL15SoundControler();
            Sound.Init();
            Music = new CL15MusicContoroler();
            UMark = new UnitMark();
            UMark.InitBattleEffectGra();
            MapPoCont = new MapPointContoroller();
            MapMoveCont = new MapMoveController();
            MI = new MainInterface();
            Eve_Cont = new EventController();
            FirstWindow = new FirstSelectWindow();
            SecondWindow = new SecondSelectWindow();
            TreasureCont = new TreasureBoxController();
            TreasureCont.Init();

            //タイトルが最初に動く
            Title_Ref = new TitleTask();
            SLG_Main_Ref = new SLG_MainTask();
            StatusMode_Ref = new StatusMode();
            Opening_Ref = new OpeningTask();
            Coffee_Ref = new CoffeeBreakTask();
            DataSelect_Ref = new DataSelectTask();

            // Each task is registered once here. DataSelectTask chooses between its Wait_0 and
            // Main_1 entries through FuncNumber: MoveToSaveLoad sets it to 1 and the end of its
            // fade-out sets it back to 0.
            TaskManager.AddTask(Title_Ref);
            TaskManager.AddTask(SLG_Main_Ref);
            TaskManager.AddTask(StatusMode_Ref);
            TaskManager.AddTask(Opening_Ref);
            TaskManager.AddTask(Coffee_Ref);
            TaskManager.AddTask(DataSelect_Ref);
        }

        public static void End()
        {
            // Tasks are ended before the controllers that they call.
            Title_Ref.End();
            SLG_Main_Ref.End();
            StatusMode_Ref.End();
            Opening_Ref.End();
            Coffee_Ref.End();
            DataSelect_Ref.End();

            Sound.End();
            Music.End();
            UMark.End();
            MapPoCont.End();
            MI.End();
            Eve_Cont.End();
            FirstWindow.End();
            SecondWindow.End();
            TreasureCont.End();
        }
    }
}
