/*
 * Runs the strategy part of the game as a per-frame task: a table of six frame functions is picked
 * by FuncNumber, and CurMode picks the step inside the chosen function. Play moves from map choice
 * through seiryoku choice and confirmation to the player's turn, then to the computer seiryoku
 * turns and back. Every frame function reads and writes the shared state in GameG_CL15 and draws
 * through CL16G controllers, with a white overlay drawn last for fades. Player and computer
 * battles are both planned by the nested BattleController as a list of BattleResult steps, which
 * EffectCalc plays one at a time and writes to the map points. Computer turns turn
 * EnemyThinkController orders into actions, after EnemyFunc_CalcCurrentData has refreshed the
 * per-point data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dd_LIB;
using Microsoft.Xna.Framework;

namespace CL15
{
    /// <summary>
    /// シュミたんモードの最重要クラスです。
    /// 1.シャホン選択、2.勢力選択、3.勢力確認
    /// 4.メインSLG(プレイヤー思考)、5.メインSLG(コンピュータ思考)
    /// １～３の処理を行っているのがSLG_MainSelectTask、４・５の処理を行っているのがSLG_MainTaskです。
    /// </summary>
    public class SLG_MainTask : Task
    {
        /// <summary>
        /// The step inside the current frame function. SyahonSelect_1 handles the SELECT_SYAHON
        /// group, SeiryokuSelect_2 the SELECT_SEIRYOKU group, CheckSeiryoku_3 the CHECK group,
        /// Main_4 the SLG group and Enemy_5 the ENEMY group. Each switch only handles its own
        /// group, so setting FuncNumber without a CurMode from the matching group leaves the new
        /// function drawing but with no case to run.
        /// </summary>
        public enum MODE
        {
            /// <summary>
            /// The countdown is LoadWaitFrame, one per frame, and the map choice screen does not
            /// draw the map until it reaches 0.
            /// </summary>
            SELECT_MAPLOAD_WAIT,    //マップ情報を読み込む間の待機フレーム
            SELECT_SYAHON_FADEIN,   //シャホン選択ののフェードイン
            SELECT_SYAHON_WINDOWFADEIN,
            SELECT_SYAHON,          //シャホンを選択しているとき
            /// <summary>
            /// Raises FadeAlpha toward white and fades the window out together. Once the screen is
            /// fully white it loads the map in NextMovetoMapNum and returns to SELECT_MAPLOAD_WAIT
            /// with a 5-frame wait.
            /// </summary>
            SELECT_SYAHON_FADEIN_CHANGEMAP,//別のシャホンを選択したとき
            SELECT_SYAHON_FADEOUT,

            SELECT_SEIRYOKU_FADEIN, //勢力選択のフェードイン
            SELECT_SEIRYOKU_IN,
            SELECT_SEIRYOKU,        //勢力選択しているとき
            SELECT_SEIRYOKU_FADEOUT_TO_STATUS,  //ステータス確認画面に移動
            SELECT_SEIRYOKU_OUT_TO_SYAHON,      //シャホン選択画面に移動
            
            CHECK_WINDOWFADEIN,     //ウインドウを表示する間
            CHECK,                  //ウインドウ表示しているとき
            CHECK_FADEOUT,          //勢力選択画面に戻る
            CHECK_GOTO_SLG,         //メインSLG画面に移動。

            /// <summary>
            /// The same countdown as SELECT_MAPLOAD_WAIT but run by Main_4. When it ends, the main
            /// interface is set up for SLG and SLG_FADEIN starts.
            /// </summary>
            SLG_MAPLOAD_WAIT,
            SLG_FADEIN,
            SLG_MAIN,
            SLG_BATTLE,
            /// <summary>
            /// Each SLG_FADEOUT state raises FadeAlpha and, once it passes 255, hands control to
            /// another task. It then sets FuncNumber to 0 so this task idles in Wait_0.
            /// </summary>
            SLG_FADEOUT_TO_TITLE,
            SLG_FADEOUT_TO_SAVE,
            SLG_FADEOUT_TO_LOAD,
            SLG_FADEOUT_TO_STATUS,
            /// <summary>
            /// Fades in straight to SLG_MAIN with no load wait. MoveToSLG picks this state for
            /// MAIN_SLG when no map number and no load wait are given.
            /// </summary>
            SLG_FADIN_FROM_SAVELOAD,

            /// <summary>
            /// Ends the turn of GameG_CL15.CurSeiryoku and advances to the next seiryoku. If the
            /// next one is the player, the game-end checks run here before the player's turn.
            /// </summary>
            ENEMY_FIRST,
            ENEMY_NORMAL,           //プレイヤー以外
            /// <summary>
            /// Waits for the map scroll toward a player point to finish before the battle against
            /// the player is planned.
            /// </summary>
            ENEMY_ATTACK_MOVING,
            /// <summary>
            /// Plays an attack on the player step by step through BattleController.EffectCalc.
            /// </summary>
            ENEMY_ATTACK_PLAYER,
            /// <summary>
            /// Shows the info window at the start of the player's turn or at a game end. It waits
            /// for the window to close or to ask for another screen.
            /// </summary>
            ENEMY_TURNEND_WINDOW,
            /// <summary>
            /// Shows the end-of-map window after CurTurn passes MaxTurn; the next screen is the
            /// coffee screen.
            /// </summary>
            ENEMY_SYAHONLAST_WINDOW,

        }
        /// <summary>
        /// Entry point given to MoveToSLG: map choice runs in FuncNumber 1, seiryoku choice in
        /// FuncNumber 2, and the player's turn in the main SLG in FuncNumber 4.
        /// </summary>
        public enum MODE_MOVE_TO_SLG
        {
            SELECT_SYAHON,
            SELECT_SEIRYOKU,
            MAIN_SLG
        }
        /// <summary>
        /// Frames to wait after a map is loaded before it is drawn and faded in. Only the two
        /// MAPLOAD_WAIT states count it down, and the map choice screen draws the map only while it
        /// is 0.
        /// </summary>
        private int LoadWaitFrame = 3;
        /// <summary>
        /// Request coming from the map choice window. -1 means no request and -2 means go on to
        /// seiryoku choice; the change-map state reads a value of 0 or more as a map number.
        /// </summary>
        private int NextMovetoMapNum = -1;

        /// <summary>
        /// Starts at the map choice fade-in. MoveToSLG overwrites it on every entry.
        /// </summary>
        private MODE CurMode = MODE.SELECT_SYAHON_FADEIN;
        /// <summary>
        /// Alpha of the full-screen white overlay drawn last in each frame: 255 hides the screen
        /// and 0 shows it. Fades change it by deltaTime × 800 per frame. At 60 frames per second
        /// that is (int)(0.0167 × 800) = 13 per frame, so a fade from 255 to below 0 takes 20
        /// frames.
        /// </summary>
        private int FadeAlpha = 255;
        private Tex2D FadeinWhiteTex;
        /// <summary>
        /// Alpha of the map choice window and of the seiryoku check window. It moves at the same
        /// rate as FadeAlpha and is clamped to 0 or 255 when a fade ends.
        /// </summary>
        private int FirstWindowAlpha = 0;
        /// <summary>
        /// Seiryoku clicked on the map during seiryoku choice, or -1. Draw_ForSelectSeiryoku writes
        /// it at the end of each SeiryokuSelect_2 frame, and the next frame reads it.
        /// </summary>
        public int F2_SelectedSeiryoku = -1;
        /// <summary>
        /// Point under the cursor as returned by the map draw in Main_4 and Enemy_5, or -1. The F4
        /// fields are written while drawing and read by the next frame's mode switch, so a click is
        /// acted on one frame after it is drawn.
        /// </summary>
        private int F4_CurSelectedPointNum = -1;
        /// <summary>
        /// Unit slot of that point, filled through a ref argument of Draw_ForSLGMain. It is cast to
        /// CursolUnitController.POINT_DIRECTION when a unit is picked up.
        /// </summary>
        private int F4_CurSelectedPointPartNum = -1;
        /// <summary>
        /// Kind of hit reported by Draw_ForSLGMain. Main_4 places or moves a unit when it is 0 and
        /// picks up a unit when it is 1. The naisei view sets it to -1 so neither happens.
        /// </summary>
        private int F4_PointCurStatus = -1;
        /// <summary>
        /// Type of the naisei entry chosen in the side list, cast to int. It is reset to -1 after
        /// the mode switch each frame and filled again while drawing.
        /// </summary>
        private int F4_SelectedNaiseiType = -1;
        /// <summary>
        /// Treasure index returned by TreasureCont.DrawAndInput this frame, or -1. A hit grants the
        /// item listed for it in the treasure table.
        /// </summary>
        private int F4_TreasureItemNum = -1;
        /// <summary>
        /// Index into the player's NaiseiList for the chosen naisei entry. It follows the same
        /// reset-and-refill rule as F4_SelectedNaiseiType.
        /// </summary>
        private int F4_SelectedListNum = -1;
        /// <summary>
        /// Shizai cost of the attacking unit. It is recorded when the player starts a battle and
        /// subtracted from the player's Shizai only after the battle animation ends.
        /// </summary>
        private int F4_BattleShizaiDst;

        /// <summary>
        /// Holds what the player is carrying on the cursor: a unit from the list, a naisei entry or
        /// a unit picked up from the map. Its GetCurMode drives the placing and moving in Main_4,
        /// and Init empties it after a placement.
        /// </summary>
        public CursolUnitController CurUnitCont;

        /// <summary>
        /// EnemyFuncで使用するAIデータ
        /// </summary>
        private EnemyThinkController E_Think;
        /// <summary>
        /// YenemyFuncで使用するバトルコントロールクラス
        /// </summary>
        private BattleController B_Cont;
        /// <summary>
        /// バトル後、移動を有する前に、ゲキハアニメを一旦無視していたが、その時使用していたモードのため不使用
        /// </summary>
        private EnemyBattleMode EB_Mode;
        /// <summary>
        /// バトル後、移動を有する前に、ゲキハアニメを一旦無視していたが、その時使用していたモードのため不使用
        /// </summary>
        private int CurEnemyBattleOrder;
        /// <summary>
        /// Turn-end and map-end windows shown during Enemy_5. InitForGameStart resets it for a new
        /// game.
        /// </summary>
        private SLG_InfoWindow InfoWindowCont;

        /// <summary>
        /// White quad drawn over everything in the frame where Enemy_5 hands over to the title or
        /// opening screen, so no map shows through.
        /// </summary>
        private Tex2D WhiteBackTex;

        /// <summary>
        /// Seiryoku chosen as attack targets for GameG_CL15.CurSeiryoku. Func_CalcSeiryokuTarget
        /// clears both lists and rebuilds them every time it runs, and they are public so other
        /// code can read them.
        /// </summary>
        public List<int> E_AttackTargetSeiryokuList;
        /// <summary>
        /// Seiryoku kept as friendship targets. They come either from neighbours with Yuukou of 40
        /// or more while Shizai is short, or from neighbours pushed out of the attack list.
        /// </summary>
        public List<int> E_YuukouTargetSeiryokuList;




        /// <summary>
        /// Registers the six frame functions. The array index is the FuncNumber value that selects
        /// each one, so the FuncNumber values set in this class (0 for idle up to 5 for the
        /// computer turn) must keep matching this order.
        /// </summary>
        public SLG_MainTask()
        {
            this.MainFunc = new taskMainFunc[6];

            MainFunc[0] = new taskMainFunc(Wait_0);
            MainFunc[1] = new taskMainFunc(SyahonSelect_1);
            MainFunc[2] = new taskMainFunc(SeiryokuSelect_2);
            MainFunc[3] = new taskMainFunc(CheckSeiryoku_3);
            MainFunc[4] = new taskMainFunc(Main_4);
            MainFunc[5] = new taskMainFunc(Enemy_5);
            // White overlay covering a 1024 by 1024 area, drawn with FadeAlpha at the end of every
            // frame function.
            FadeinWhiteTex = new Tex2D(16, 1, 0, 0, 1024, 1024);
            FadeinWhiteTex.SetTexUV(0, 0, 0, 1024, 1024);
            CurUnitCont = new CursolUnitController();

            // The think and battle controllers are created once and reused. Each Make method and
            // SetParam clears their old contents.
            E_Think = new EnemyThinkController();
            B_Cont = new BattleController();

            InfoWindowCont = new SLG_InfoWindow(this);

            WhiteBackTex = new Tex2D(0, 1, 0, 0, 1024, 1024);
            WhiteBackTex.SetTexUV(0, 282, 0, 8, 8);

            // Created here so Func_CalcSeiryokuTarget can clear them on its first call without a
            // null check.
            E_AttackTargetSeiryokuList = new List<int>();
            E_YuukouTargetSeiryokuList = new List<int>();
        }

        /// <summary>
        /// Resets only the info window for a new game. CurMode and FuncNumber are left for
        /// MoveToSLG to set.
        /// </summary>
        public void InitForGameStart()
        {
            InfoWindowCont.InitForGameStart();
        }

        /// <summary>
        /// Frame function 0 does nothing and draws nothing. It is used while another task owns the
        /// screen after a fade-out sets FuncNumber to 0.
        /// </summary>
        public void Wait_0()
        {
        }

        /// <summary>
        /// ワールドの選択、中央の勢力の状態確認のウインドウをクリックし、ステータス画面に移動、
        /// スタートボタンのクリックに使う
        /// </summary>
        public void SyahonSelect_1()
        {
            // Each state moves one step per frame. The drawing after the switch runs in every
            // state, so the window and overlay stay visible during fades.
            switch (CurMode)
            {
                case MODE.SELECT_MAPLOAD_WAIT:
                    this.LoadWaitFrame--;
                    // When the countdown reaches 0 the map becomes drawable and the screen fades
                    // in from full white.
                    if (LoadWaitFrame == 0)
                    {
                        CurMode = MODE.SELECT_SYAHON_FADEIN;
                    }
                    break;
                case MODE.SELECT_SYAHON_FADEIN:
                    // FadeAlpha drops by about 13 per frame at 60 frames per second. Once it is
                    // below 0 it is clamped and the window starts to appear.
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = MODE.SELECT_SYAHON_WINDOWFADEIN;
                    }
                    break;
                case MODE.SELECT_SYAHON_WINDOWFADEIN:
                    FirstWindowAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FirstWindowAlpha > 255)
                    {
                        FirstWindowAlpha = 255;
                        CurMode = MODE.SELECT_SYAHON;
                    }
                    break;
                case MODE.SELECT_SYAHON:
                    // Holding the right mouse button drags the map. MapMove is shared with the
                    // draw calls below and with the other frame functions.
                    GameG_CL15.Map.MapMoveCalc(ref GameG_CL15.MapMove.X, ref GameG_CL15.MapMove.Y, GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_RIGHT_CLICK) == BUTTONSTATUS.NOW_ON);
                    // NextMovetoMapNum is read here but set by the window draw at the end of the
                    // previous frame, so a click takes effect one frame later.
                    if (NextMovetoMapNum >= 0)
                    {
                        CurMode = MODE.SELECT_SYAHON_FADEIN_CHANGEMAP;
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
                    }
                    else if (NextMovetoMapNum == -2)
                    {
                        CurMode = MODE.SELECT_SYAHON_FADEOUT;
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
                    }
                    
                    break;

                // Both fades run together. The map is only swapped once the screen is fully white,
                // so the swap is hidden. The new load then waits 5 frames instead of 3.
                case MODE.SELECT_SYAHON_FADEIN_CHANGEMAP:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    FirstWindowAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FirstWindowAlpha < 0)
                    {
                        FirstWindowAlpha = 0;
                    }
                    if (FadeAlpha >= 255)
                    {
                        GameG_CL15.SetSyahon(NextMovetoMapNum, true);
                        CurMode = MODE.SELECT_MAPLOAD_WAIT;
                        NextMovetoMapNum = -1;
                        LoadWaitFrame = 5;
                    }
                    break;

                // The window fades out first. When it is gone, control passes to SeiryokuSelect_2
                // in SELECT_SEIRYOKU_IN, which waits until the main interface accepts input.
                case MODE.SELECT_SYAHON_FADEOUT:
                    FirstWindowAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FirstWindowAlpha < 0)
                    {
                        FirstWindowAlpha = 0;
                        CurMode = MODE.SELECT_SEIRYOKU_IN;
                        
                        CL16G.MI.InitSetForSeiryokuChoise(true);
                        // FuncNumber 2 takes effect on the next frame; the rest of this frame
                        // still draws the map choice screen.
                        this.FuncNumber = 2;
                        NextMovetoMapNum = -1;
                        CL16G.FirstWindow.InitSet(GameG_CL15.CurSyahon);
                    }
                    break;
            }
            // During SELECT_MAPLOAD_WAIT LoadWaitFrame is above 0, so the map and its points are
            // not drawn while a newly loaded map settles.
            if (LoadWaitFrame == 0)
            {//マップウィンドウ表示
                GameG_CL15.Map.Draw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
                CL16G.MapPoCont.Draw_ForSelectSyahon(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255);
            }
            
            // -2 from the window is taken as the start request. Other return values are ignored
            // here.
            if (CL16G.FirstWindow.DrawSyahonSelectWindow(FirstWindowAlpha, GameG_CL15.CurSyahon) == (-2))
            {
                NextMovetoMapNum = -2;
            }
            // Drawn last so the white fade covers the whole frame.
            FadeinWhiteTex.Draw(FadeAlpha);
        }

        /// <summary>
        /// シャホン５，６でメインSLG画面、ステータス画面から戻ってきた、のみ使用
        /// </summary>
        public void SeiryokuSelect_2()
        {
            // The three flags collect what to draw this frame. is_window_draw blocks clicks on map
            // points and shows the side window. is_draw_chui and is_draw_syahon_back are passed on
            // to Draw_SeiryokuChoise.
            bool is_window_draw = false;
            bool is_draw_chui = false;
            bool is_draw_syahon_back = false;
            switch (CurMode)
            {
                case MODE.SELECT_SEIRYOKU_IN:
                    if (CL16G.MI.IsCanInput() == true)
                    {
                        CurMode = MODE.SELECT_SEIRYOKU;
                    }
                    break;
                case MODE.SELECT_SEIRYOKU:
                    GameG_CL15.Map.MapMoveCalc(ref GameG_CL15.MapMove.X, ref GameG_CL15.MapMove.Y, GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_RIGHT_CLICK) == BUTTONSTATUS.NOW_ON);
                    // A seiryoku clicked in the last frame becomes both the player and the current
                    // seiryoku. The check window then opens in CheckSeiryoku_3, and the field is
                    // reset so the click is used once.
                    if (F2_SelectedSeiryoku != -1)
                    {
                        is_draw_chui = true;
                        is_window_draw = true;
                        GameG_CL15.PlayerSeiryoku = F2_SelectedSeiryoku;
                        GameG_CL15.CurSeiryoku = F2_SelectedSeiryoku;
                        this.F2_SelectedSeiryoku = -1;
                        this.FuncNumber = 3;
                        CurMode = MODE.CHECK_WINDOWFADEIN;
                        CL16G.SecondWindow.InitSet();
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
                    }
                    // Button orders from the main interface are handled here and reset to NO
                    // below, so each press is used once.
                    switch (CL16G.MI.B_Order)
                    {
                        case MainInterface.BUTTON_ORDER.STATUS:
                            CurMode = MODE.SELECT_SEIRYOKU_FADEOUT_TO_STATUS;
                            is_window_draw = true;
                            break;
                        case MainInterface.BUTTON_ORDER.SELECT_SYAHON:
                            CurMode = MODE.SELECT_SEIRYOKU_OUT_TO_SYAHON;
                            is_draw_syahon_back = true;
                            is_window_draw = true;
                            is_draw_chui = true;
                            break;
                    }
                    CL16G.MI.B_Order = MainInterface.BUTTON_ORDER.NO;
                    break;
                case MODE.SELECT_SEIRYOKU_FADEIN:
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = MODE.SELECT_SEIRYOKU;
                    }
                    break;
                // Once the screen is fully white, the status screen takes over and FuncNumber 0
                // idles this task. CurMode is left as it is.
                case MODE.SELECT_SEIRYOKU_FADEOUT_TO_STATUS:
                    is_window_draw = true;
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FadeAlpha > 255)
                    {
                        CL16G.StatusMode_Ref.MoveToStatusMode(StatusMode.PrevGameMode.SELECT_SEIRYOKU);
                        FadeAlpha = 255;
                        FuncNumber = 0;
                    }
                    break;
                case MODE.SELECT_SEIRYOKU_OUT_TO_SYAHON:
                    // Waits until the main interface has stopped moving before handing back to
                    // SyahonSelect_1, which fades its window in again.
                    if (CL16G.MI.IsMove() == false)
                    {
                        FuncNumber = 1;
                        CurMode = MODE.SELECT_SYAHON_WINDOWFADEIN;                        
                    }
                    is_window_draw = true;
                    break;
            }
            GameG_CL15.Map.Draw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            // Clicks on points are only taken when no window is shown. The result is kept for the
            // next frame's switch.
            F2_SelectedSeiryoku = CL16G.MapPoCont.Draw_ForSelectSeiryoku(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255, !is_window_draw);
            CL16G.MI.Draw_SeiryokuChoise(is_window_draw, is_draw_chui, GameG_CL15.PlayerSeiryoku, is_draw_syahon_back);
            FadeinWhiteTex.Draw(FadeAlpha);
        }

        /// <summary>
        /// シャホン一週目、勢力選択時にじゅん、勢力の状態を表示、ステータス画面に移動
        /// </summary>
        public void CheckSeiryoku_3()
        {
            bool is_window_draw = false;
            switch (CurMode)
            {
                case MODE.CHECK_WINDOWFADEIN:
                    FirstWindowAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    // The window counts as fully shown only once the main interface has stopped
                    // moving, even if the alpha is already past 255.
                    if (FirstWindowAlpha > 255 && CL16G.MI.IsMove() == false)
                    {
                        FirstWindowAlpha = 255;
                        CurMode = MODE.CHECK;
                    }
                    break;
                // Cancel path. PlayerSeiryoku is cleared and the seiryoku choice interface is set
                // up again before returning to SeiryokuSelect_2.
                case MODE.CHECK_FADEOUT:
                    FirstWindowAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FirstWindowAlpha < 0)
                    {
                        FuncNumber = 2;
                        GameG_CL15.PlayerSeiryoku = -1;
                        FirstWindowAlpha = 0;
                        CL16G.MI.InitSetForSeiryokuChoise(false);
                        CurMode = MODE.SELECT_SEIRYOKU;
                    }
                    break;
                // Confirm path. When the window is gone the game goes straight to SLG_MAIN with no
                // load wait or fade-in. The music is chosen by adding CurSyahon to SLG_0, so map 2
                // plays SLG_0 + 2.
                case MODE.CHECK_GOTO_SLG:
                    FirstWindowAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FirstWindowAlpha < 0)
                    {
                        // Runs this item's calculation once as the player's game begins; the
                        // return value is not used here.
                        GameG_CL15.ItemList[8].ItemSyoriCalc();//安息の守り
                        FuncNumber = 4;
                        CurMode = MODE.SLG_MAIN;
                        CL16G.MI.InitSetForSLG();
                        CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.SLG_0 + GameG_CL15.CurSyahon, true);
                    }
                    break;
            }
            GameG_CL15.Map.Draw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            CL16G.MapPoCont.Draw_ForSelectSeiryoku(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255, false);
            // The window reports 0 for confirm and 1 for cancel. The result is read in every
            // state, and other values leave the mode as it is.
            int w_out = CL16G.SecondWindow.DrawSeiryokuSelectWindow(GameG_CL15.PlayerSeiryoku, is_window_draw, FirstWindowAlpha);

            switch (w_out)
            {
                case 0:
                    CurMode = MODE.CHECK_GOTO_SLG;
                    CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.SYSTEM_CLICK);
                    break;
                case 1:
                    CurMode = MODE.CHECK_FADEOUT;
                    CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.CANCEL);
                    break;
            }
            CL16G.MI.Draw_SeiryokuChoise(true, false, GameG_CL15.PlayerSeiryoku,false);
            FadeinWhiteTex.Draw(FadeAlpha);
        }

        /// <summary>
        /// SLG移動時の初期化を行います。
        /// </summary>
        /// <param name="mode">どの機能から移動するか</param>
        /// <param name="mapnum">どのマップを使用し始めるか。-1ならチュトリアルステージです</param>
        public void MoveToSLG(MODE_MOVE_TO_SLG mode, int mapnum, bool isneed_loadmap, bool isneed_loadwait)
        {
            // A load wait is set up when a real map number is given or a wait is asked for. A map
            // number of -1 with no wait keeps the previous count.
            if (mapnum != -1 || isneed_loadwait == true)
            {
                LoadWaitFrame = 3;
            }
            // Hyouji 0 selects the unit view of the map, and TempHyouji -1 means no temporary view
            // override.
            GameG_CL15.CurHyouji = 0;
            GameG_CL15.TempHyouji = (-1);
            // Loading is optional, so a return from another screen can keep the map already in
            // memory.
            if (isneed_loadmap == true)
            {
                GameG_CL15.CurSyahon = mapnum;
                GameG_CL15.SetSyahon(mapnum, true);
            }
            // Every route starts fully white, so each one fades in.
            FadeAlpha = 255;


            switch (mode)
            {
                case MODE_MOVE_TO_SLG.SELECT_SYAHON:
                    GameG_CL15.PlayerSeiryoku = -1;                    
                    FuncNumber = 1;
                    CurMode = MODE.SELECT_MAPLOAD_WAIT;
                    LoadWaitFrame = 3;
                    FirstWindowAlpha = 0;
                  
                     CL16G.FirstWindow.InitSet(GameG_CL15.CurSyahon);
                     break;
                case MODE_MOVE_TO_SLG.SELECT_SEIRYOKU:
                     FuncNumber = 2;
                     CurMode = MODE.SELECT_SEIRYOKU_FADEIN;
                    {
                        // Looks for a 0 in CanSelectSeiryoku. If one is found the list is kept. If
                        // the loop reaches the last entry without finding one, every entry is
                        // reloaded from the INIT_SELECTABLE column of the seiryoku table. For
                        // example [1,0,1] is kept, while [1,1,1] is reset. An empty list is left
                        // as it is.
                        for (int s = 0; s < GameG_CL15.CanSelectSeiryoku.Count; s++)
                        {
                            if (GameG_CL15.CanSelectSeiryoku[s] == 0)
                            {
                                break;
                            }
                            else if (s == (GameG_CL15.CanSelectSeiryoku.Count - 1))
                            {
                                for (int t = 0; t < GameG_CL15.CanSelectSeiryoku.Count; t++)
                                {
                                    GameG_CL15.CanSelectSeiryoku[t] = CL15D.GetInt(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.INIT_SELECTABLE, t);
                                }
                            }
                        }
                    }
                     
                    break;
                case MODE_MOVE_TO_SLG.MAIN_SLG:
                     FuncNumber = 4;
                    // A load wait or a real map number goes through SLG_MAPLOAD_WAIT. Otherwise
                    // the screen fades straight in from the save or load screen.
                    if (isneed_loadwait == true)
                    {
                        CurMode = MODE.SLG_MAPLOAD_WAIT;
                    }
                    else if (mapnum != -1)
                    {
                        CurMode = MODE.SLG_MAPLOAD_WAIT;
                    }
                    else
                    {
                        CurMode = MODE.SLG_FADIN_FROM_SAVELOAD;
                    }
                    
                    CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.SLG_0 + GameG_CL15.CurSyahon, true);
                     
                    break;
            }
        }

        public override void End()
        {
            // Releases the sub-controllers and both textures before the base task. It then ends
            // the shared map and sets GameG_CL15.Map to null, so a later End call skips it.
            InfoWindowCont.End();
            CurUnitCont.End();
            DdFunc.End(FadeinWhiteTex);
            DdFunc.End(WhiteBackTex);
            base.End();
            if (GameG_CL15.Map != null)
            {
                GameG_CL15.Map.End();
                GameG_CL15.Map = null;
            }
        }

        /// <summary>
        /// SLG開始時の処理
        /// </summary>
        public void Main_4()
        {
            // is_window_draw is set by modes and interface states that should block clicks on map
            // points. It is passed as it is to MI.Draw_SLG and negated to the treasure input, so
            // treasures can only be clicked when no window is open.
            bool is_window_draw = false;
            Point mousePoint;
            // The cursor position is read once at the start, and the carried unit is drawn there
            // at the end of the frame.
            mousePoint = GV.P_Input.GetCurPoint();
            //資材から 不足しているユニットを待機にする処理
            CheckUnitShizaiDst();
            switch (CurMode)
            {
                case MODE.SLG_MAPLOAD_WAIT:
                    LoadWaitFrame--;
                    // When the wait ends, the interface is set up for SLG and the fade-in begins.
                    if (LoadWaitFrame == 0)
                    {
                        CurMode = MODE.SLG_FADEIN;
                        CL16G.MI.InitSetForSLG();
                    }
                    is_window_draw = true;
                    break;
                case MODE.SLG_FADEIN:
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    if (FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = MODE.SLG_MAIN;
                    }
                    is_window_draw = true;
                    break;
                case MODE.SLG_MAIN:
                    {
                        // Info frame states 0 to 2 all block map clicks this frame. In state 1,
                        // either mouse click closes the frame.
                        switch (CL16G.MI.GetInfoWakuStatus())
                        {
                            case 0:
                                is_window_draw = true;
                                break;
                            case 1:
                                if (GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_RIGHT_CLICK) == BUTTONSTATUS.CLICK_NOW ||
                                    GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_LEFT_CLICK) == BUTTONSTATUS.CLICK_NOW)
                                {
                                    CL16G.MI.CloseInfoWaku();
                                }
                                is_window_draw = true;
                                break;
                            case 2:
                                is_window_draw = true;
                                break;
                        }

                        // Manual right-button dragging runs only when MapMoveCont.CalcMove returns
                        // false.
                        if (CL16G.MapMoveCont.CalcMove(GameG_CL15.MapPoList, ref GameG_CL15.MapMove.X, ref GameG_CL15.MapMove.Y) == false)
                            GameG_CL15.Map.MapMoveCalc(ref GameG_CL15.MapMove.X, ref GameG_CL15.MapMove.Y, GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_RIGHT_CLICK) == BUTTONSTATUS.NOW_ON);

                        // Button orders are handled once and then reset to NO. TURNEND hands over
                        // to Enemy_5 at ENEMY_FIRST, where EnemyFunc_Init first ends the player's
                        // own turn and resets the view to units.
                        switch (CL16G.MI.B_Order)
                        {
                            case MainInterface.BUTTON_ORDER.STATUS:
                                CurMode = MODE.SLG_FADEOUT_TO_STATUS;
                                is_window_draw = true;
                                break;
                            case MainInterface.BUTTON_ORDER.UNIT:
                                is_window_draw = true;
                                break;
                            case MainInterface.BUTTON_ORDER.TURNEND:
                                FuncNumber = 5;
                                CurMode = MODE.ENEMY_FIRST;
                                GameG_CL15.CurHyouji = 0;
                                GameG_CL15.TempHyouji = (-1);
                                is_window_draw = true;
                                break;
                            case MainInterface.BUTTON_ORDER.TITLE:
                                CurMode = MODE.SLG_FADEOUT_TO_TITLE;
                                is_window_draw = true;
                                break;
                            case MainInterface.BUTTON_ORDER.SAVE:
                                CurMode = MODE.SLG_FADEOUT_TO_SAVE;
                                is_window_draw = true;
                                break;
                            case MainInterface.BUTTON_ORDER.LOAD:
                                CurMode = MODE.SLG_FADEOUT_TO_LOAD;
                                is_window_draw = true;
                                break;
                        }
                        CL16G.MI.B_Order = MainInterface.BUTTON_ORDER.NO;
                        // What a click does depends on what the cursor is carrying. The point
                        // fields used below come from the previous frame's draw.
                        CursolUnitController.TYPE cur_mode = CurUnitCont.GetCurMode();
                        switch (cur_mode)
                        {
                            case CursolUnitController.TYPE.SET_LEAVE:

                                // Placing needs a hit of kind 0 on a point the player owns. Any
                                // other hit leaves the cursor unchanged.
                                if (F4_PointCurStatus == 0 && GameG_CL15.MapPoList[F4_CurSelectedPointNum].CurSeiryoku == GameG_CL15.PlayerSeiryoku)
                                {
                                    int setunit_num = -1;
                                    int setunit_hp = -1;
                                    // A normal unit is paid for with Money at its current cost,
                                    // then ChangeDstRate(true) is called on that list entry. The
                                    // same pay-then-ChangeDstRate(true) order is used for naisei
                                    // and for computer placements.
                                    if (CurUnitCont.GetUnitTypeOfCurSelected() == CursolUnitController.UNIT_TYPE.NORMAL)
                                    {
                                        setunit_num = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList[CurUnitCont.GetCurSelectedUnitListNum()].CurUnitNum;
                                        setunit_hp = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList[CurUnitCont.GetCurSelectedUnitListNum()].GetKoyouHP(GameG_CL15.PlayerSeiryoku, GameG_CL15.PlayerSeiryoku, GameG_CL15.UnitList);

                                        GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Money -= GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList[CurUnitCont.GetCurSelectedUnitListNum()].CurDst;
                                        GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList[CurUnitCont.GetCurSelectedUnitListNum()].ChangeDstRate(true);

                                        CL16G.MapPoCont.SetUnit(F4_CurSelectedPointNum, F4_CurSelectedPointPartNum, setunit_num, setunit_hp, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                                        CurUnitCont.Init();
                                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.UNIT_SET);
                                    }
                                    else
                                    {
                                        // Other list entries are numbered from 10 in the cursor.
                                        // Subtracting 10 and adding CL15C.UNIT_MAKOUSYOU_START
                                        // turns them into an index of GameG_CL15.UnitList, so
                                        // entry 12 becomes UNIT_MAKOUSYOU_START + 2.
                                        setunit_num = GameG_CL15.UnitList[CurUnitCont.GetCurSelectedUnitListNum() - 10 + CL15C.UNIT_MAKOUSYOU_START].BaseUnitNum;
                                        int no = CL16G.MapPoCont.CheckIsCanSetMakousyou(setunit_num, F4_CurSelectedPointNum, F4_CurSelectedPointPartNum);
                                        // -1 means the unit cannot be placed in this slot, and
                                        // nothing is charged. A result of 0 also sets
                                        // Makousyou_AreadySet, which EnemyFunc_Init clears when
                                        // the player's turn starts again.
                                        if (no != (-1))
                                        {
                                            setunit_hp = GameG_CL15.UnitList[CurUnitCont.GetCurSelectedUnitListNum() - 10 + CL15C.UNIT_MAKOUSYOU_START].GetKoyouHP(GameG_CL15.PlayerSeiryoku, GameG_CL15.PlayerSeiryoku, GameG_CL15.UnitList);
                                            if (no == 0)
                                            {
                                                GameG_CL15.Makousyou_AreadySet = 1;
                                            }
                                            GameG_CL15.Makousyou_SetStatus[CurUnitCont.GetCurSelectedUnitListNum() - 10 + CL15C.UNIT_MAKOUSYOU_START] = 1;
                                            // These units are paid for with GameG_CL15.Seishin, at
                                            // the cost of the base unit, instead of with Money.
                                            GameG_CL15.Seishin -= GameG_CL15.UnitList[setunit_num].CurSeishinDst;
                                            GameG_CL15.UnitList[setunit_num].ChangeSeishinDst();
                                            CL16G.MapPoCont.SetUnit(F4_CurSelectedPointNum, F4_CurSelectedPointPartNum, setunit_num, setunit_hp, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                                            CurUnitCont.Init();
                                            CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.UNIT_SET);
                                        }
                                    }
                                }
                                break;
                            case CursolUnitController.TYPE.SET_LEAVE_NAISEI:
                                // Needs a point hit from the naisei view. Shizai is charged at the
                                // entry's current cost after SetNaisei.
                                if (F4_CurSelectedPointNum != -1)
                                {
                                    CL16G.MapPoCont.SetNaisei(F4_CurSelectedPointNum, F4_SelectedNaiseiType, GameG_CL15.CurSeiryoku);
                                    GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Shizai -= GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[F4_SelectedListNum].CurDst;
                                    GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[F4_SelectedListNum].ChangeDstRate(true);
                                    CurUnitCont.Init();
                                }
                                break;
                            case CursolUnitController.TYPE.SET_LEAVE_NAISEI_UNIT:
                                if (F4_CurSelectedPointNum != -1)
                                {
                                    int setunit_num = -1;
                                    int setunit_hp = -1;
                                    // Only BOUEI and SYUBIHEI place a unit here. They use the same
                                    // unit numbers and HP as Naisei uses for the computer, so the
                                    // two places must change together. Any other type leaves
                                    // setunit_num at -1.
                                    switch (F4_SelectedNaiseiType)
                                    {
                                        case (int)NaiseiParam.NAISEI_TYPE.BOUEI:
                                            setunit_num = 33;
                                            setunit_hp = 2;
                                            break;
                                        case (int)NaiseiParam.NAISEI_TYPE.SYUBIHEI:
                                            setunit_num = 34;
                                            setunit_hp = 30;
                                            break;
                                    }

                                    CL16G.MapPoCont.SetUnit(F4_CurSelectedPointNum, F4_CurSelectedPointPartNum, setunit_num, setunit_hp, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                                    GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Shizai -= GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[F4_SelectedListNum].CurDst;
                                    GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[F4_SelectedListNum].ChangeDstRate(true);
                                    CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.UNIT_SET);
                                }
                                break;
                            case CursolUnitController.TYPE.NO:
                                // A hit of kind 1 on one of the player's units that is not locked
                                // (TurnEnd 2) picks that unit up for moving.
                                if (F4_PointCurStatus == 1)
                                {
                                    int seir = GameG_CL15.MapPoList[F4_CurSelectedPointNum].CurSeiryoku;
                                    int unit_num = GameG_CL15.MapPoList[F4_CurSelectedPointNum].Unit[F4_CurSelectedPointPartNum].BaseUnitNum;
                                    int turn_end = GameG_CL15.MapPoList[F4_CurSelectedPointNum].Unit[F4_CurSelectedPointPartNum].TurnEnd;
                                    if (unit_num != CL15C.NOUNIT && turn_end != 2 && GameG_CL15.PlayerSeiryoku == seir)
                                    {
                                        CurUnitCont.SetData(F4_CurSelectedPointNum, (CursolUnitController.POINT_DIRECTION)F4_CurSelectedPointPartNum);
                                    }
                                }
                                break;
                            case CursolUnitController.TYPE.MOVE_LEAVE:
                                // The target must be listed among the links of the unit's point in
                                // the map table. A click on a point that is not linked does
                                // nothing.
                                if (F4_PointCurStatus == 0)
                                {
                                    is_window_draw = true;
                                    int move_point = CurUnitCont.GetMapPointNum();
                                    int hit_point = F4_CurSelectedPointNum;
                                    if (this.Func_CheckIsRinsetu(GameG_CL15.CurSyahon, move_point, hit_point) == true)
                                    {
                                        int base_seiryoku = GameG_CL15.MapPoList[move_point].CurSeiryoku;
                                        int to_seiryoku = GameG_CL15.MapPoList[hit_point].CurSeiryoku;
                                        int base_popart = (int)CurUnitCont.GetMapPointPartNum();
                                        int tar_popart = F4_CurSelectedPointPartNum;
                                        // Within the same seiryoku the unit only moves into an
                                        // empty slot, but the move sound plays either way.
                                        if (base_seiryoku == to_seiryoku)
                                        {
                                            if (GameG_CL15.MapPoList[hit_point].Unit[tar_popart].BaseUnitNum == CL15C.NOUNIT)
                                            {
                                                Func_UnitMove(GameG_CL15.MapPoList, move_point, base_popart, hit_point, tar_popart);
                                            }
                                            CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.MOVE);
                                        }
                                        else
                                        {
                                            // Against another seiryoku, the unit's Shizai cost is
                                            // recorded now and charged when the battle ends.
                                            // BattleController plans the whole battle before any
                                            // of it is shown.
                                            F4_BattleShizaiDst = GameG_CL15.MapPoList[move_point].Unit[base_popart].CalcShizaiDst();
                                            B_Cont.SetParam(GameG_CL15.SeiryokuList[base_seiryoku], GameG_CL15.SeiryokuList[to_seiryoku], move_point, base_popart, hit_point, tar_popart, GameG_CL15.MapPoList);
                                            CurMode = MODE.SLG_BATTLE;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case MODE.SLG_BATTLE:
                    // EffectCalc returns true once every step has been applied, or at once if
                    // nothing was planned.
                    if (B_Cont.EffectCalc(GameG_CL15.CurSyahon, GameG_CL15.MapPoList) == true)
                    {
                        GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Shizai -= F4_BattleShizaiDst;
                        CurMode = MODE.SLG_MAIN;
                    }
                    is_window_draw = true;
                    break;
                // The fade-out states all end the same way: hand over to another task, hold
                // FadeAlpha at 255 and idle with FuncNumber 0. Only the title route also resets
                // CurMode.
                case MODE.SLG_FADEOUT_TO_TITLE:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FadeAlpha > 255)
                    {
                        CL16G.Title_Ref.MoveToTitle();
                        FadeAlpha = 255;
                        FuncNumber = 0;
                        CurMode = MODE.SELECT_MAPLOAD_WAIT;
                    }
                    break;
                case MODE.SLG_FADEOUT_TO_SAVE:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FadeAlpha > 255)
                    {
                        CL16G.DataSelect_Ref.MoveToSaveLoad(false, 0);
                        FadeAlpha = 255;
                        FuncNumber = 0;
                    }
                    break;
                case MODE.SLG_FADEOUT_TO_LOAD:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FadeAlpha > 255)
                    {
                        CL16G.DataSelect_Ref.MoveToSaveLoad(true, 0);
                        FadeAlpha = 255;
                        FuncNumber = 0;
                    }
                    break;
                case MODE.SLG_FADEOUT_TO_STATUS:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FadeAlpha > 255)
                    {
                        CL16G.StatusMode_Ref.MoveToStatusMode(StatusMode.PrevGameMode.SLG);
                        FadeAlpha = 255;
                        FuncNumber = 0;
                    }
                    break;
                case MODE.SLG_FADIN_FROM_SAVELOAD:
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 800);
                    is_window_draw = true;
                    if (FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = MODE.SLG_MAIN;

                    }
                    break;
            }
            // Reset before drawing. The draw section below fills them again only for naisei cursor
            // modes, so other modes see -1 in the next frame.
            F4_SelectedNaiseiType = -1;
            F4_SelectedListNum = -1;

            GameG_CL15.Map.Draw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            {
                // TempHyouji, when it is not -1, overrides CurHyouji for this frame. A value of 0
                // draws units and any other value draws the naisei view, so CurHyouji 1 with
                // TempHyouji 0 shows units.
                int hyouji = GameG_CL15.CurHyouji;
                if (GameG_CL15.TempHyouji != -1)
                {
                    hyouji = GameG_CL15.TempHyouji;
                }
                if (hyouji == 0)
                {
                    // Returns the point under the cursor and fills the slot and hit kind through
                    // ref arguments. The naisei choice is refreshed in both naisei unit modes.
                    F4_CurSelectedPointNum = CL16G.MapPoCont.Draw_ForSLGMain(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255,
                        true, ref F4_CurSelectedPointPartNum, ref F4_PointCurStatus, CurUnitCont.GetCurMode(), CurUnitCont, CL16G.UMark.GetCurMovingUnit(), CurUnitCont.GetCurSelectedUnitListNum());
                    if (CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_LEAVE_NAISEI_UNIT ||
                        CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_NAISEI_UNIT)
                    {
                        F4_SelectedListNum = CurUnitCont.GetCurSelectedUnitListNum();
                        F4_SelectedNaiseiType = (int)GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[CurUnitCont.GetCurSelectedUnitListNum()].Type;
                    }
                }
                else
                {
                    // In the naisei view the entry is read from the cursor whenever one is
                    // carried.
                    if (CurUnitCont.GetCurSelectedUnitListNum() != -1)
                    {
                        F4_SelectedListNum = CurUnitCont.GetCurSelectedUnitListNum();
                        F4_SelectedNaiseiType = (int)GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[CurUnitCont.GetCurSelectedUnitListNum()].Type;
                    }
                    // The naisei view never reports a hit kind, so placing and picking up units
                    // cannot happen from it.
                    F4_PointCurStatus = -1;
                    F4_CurSelectedPointNum = CL16G.MapPoCont.Draw_ForSLGMain_Naisei(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255, F4_SelectedNaiseiType);
                }
            }
            //宝箱
            F4_TreasureItemNum = CL16G.TreasureCont.DrawAndInput(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255, !is_window_draw, GameG_CL15.MapPoList, GameG_CL15.CurSyahon, GameG_CL15.PlayerSeiryoku);
            // The item number is read from the treasure table row of the hit treasure, not taken
            // from the treasure index.
            if (F4_TreasureItemNum != (-1))
            {
                Func_GetItem(CL15D.GetInt(CL15D.FORMAT.TREASURE, 0, DTREASURE.ITEM_NUM, F4_TreasureItemNum));
            }
            // After a point hit, SET_NAISEI switches the view to naisei, SET and SET_NAISEI_UNIT
            // switch it to units, and any override is dropped. With no hit, the override is only
            // dropped when nothing is carried.
            if (F4_CurSelectedPointNum != (-1))
            {

                switch (CurUnitCont.GetCurMode())
                {
                    case CursolUnitController.TYPE.SET_NAISEI:
                        GameG_CL15.CurHyouji = 1;
                        break;
                    case CursolUnitController.TYPE.SET_NAISEI_UNIT:
                        GameG_CL15.CurHyouji = 0;
                        break;
                    case CursolUnitController.TYPE.SET:
                        GameG_CL15.CurHyouji = 0;
                        break;

                }
                GameG_CL15.TempHyouji = -1;
            }
            else
            {
                switch (CurUnitCont.GetCurMode())
                {
                    case CursolUnitController.TYPE.NO:
                        GameG_CL15.TempHyouji = -1;
                        break;
                }
            }

            int unitlist_hit_cursol = CurUnitCont.GetCurSelectedUnitListNum();
            // In the naisei modes the cursor index is shifted by 10, so it matches the numbering
            // that MI.Draw_SLG uses for naisei entries.
            if (CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_NAISEI ||
                CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_LEAVE_NAISEI ||
                CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_NAISEI_UNIT ||
                CurUnitCont.GetCurMode() == CursolUnitController.TYPE.SET_LEAVE_NAISEI_UNIT)
            {
                unitlist_hit_cursol += 10;
            }
            
            int unitlisthit = CL16G.MI.Draw_SLG(is_window_draw, GameG_CL15.CurSeiryoku, GameG_CL15.SeiryokuList, unitlist_hit_cursol, GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Money);
            // A list hit only starts carrying something when the cursor is empty. Below 10 it is a
            // unit from the player's UnitList; from 10 it is NaiseiList[hit - 10]. BOUEI and
            // SYUBIHEI switch to the unit view because they place units, and other naisei types
            // switch to the naisei view.
            if (unitlisthit != (-1))
            {
                if (CurUnitCont.GetCurMode() == CursolUnitController.TYPE.NO)
                {
                    if (unitlisthit < 10)
                    {
                        List<UnitParam> unitList = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList;
                        CurUnitCont.SetData(CursolUnitController.UNIT_TYPE.NORMAL, unitList, unitlisthit);
                        if (GameG_CL15.CurHyouji == 1)
                        {
                            GameG_CL15.TempHyouji = 0;
                        }
                    }
                    else
                    {
                        NaiseiParam.NAISEI_TYPE naisei_type = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList[(unitlisthit - 10)].Type;
                        CurUnitCont.SetData(naisei_type, GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].NaiseiList, (unitlisthit - 10));

                        switch (GameG_CL15.CurHyouji)
                        {
                            case 0:
                                if (naisei_type == NaiseiParam.NAISEI_TYPE.BOUEI || naisei_type == NaiseiParam.NAISEI_TYPE.SYUBIHEI)
                                {
                                    GameG_CL15.TempHyouji = 0;
                                }
                                else
                                {
                                    GameG_CL15.TempHyouji = 1;
                                }
                                break;
                            case 1:
                                if (naisei_type == NaiseiParam.NAISEI_TYPE.BOUEI || naisei_type == NaiseiParam.NAISEI_TYPE.SYUBIHEI)
                                {
                                    GameG_CL15.TempHyouji = 0;

                                }
                                else
                                {
                                    GameG_CL15.TempHyouji = 1;
                                }
                                break;
                        }
                    }
                }
            }

            // Effects are drawn after the map and the list, and before the carried unit and the
            // white overlay, so the overlay covers them during fades.
            B_Cont.EffectDraw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, GameG_CL15.MapPoList);
            CL16G.UMark.DrawUnitMove(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            CL16G.UMark.DrawBattleEffect(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            CL16G.UMark.DrawAllDamageSuuji(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
            CurUnitCont.DrawAndGetInput(mousePoint.X, mousePoint.Y);
            FadeinWhiteTex.Draw(FadeAlpha);

            // The C key starts a scroll of the map toward point 0 through MapMoveCont.
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.C, true) == BUTTONSTATUS.CLICK_NOW)
            {
                CL16G.MapMoveCont.SetMove(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 0, GameG_CL15.MapPoList);
            }
            
            // Shows the map offset every frame through the Debug helper.
            Debug.SetMessage("Ｘ：" + GameG_CL15.MapMove.X.ToString() + "、Ｙ：" + GameG_CL15.MapMove.Y.ToString());
            Debug.DrawDebugMessage();
        }
      
        /// <summary>
        /// シャホン１　相手勢力のターンの時に使用
        /// </summary>
        public void Enemy_5()
        {
            // isWindowDraw stays true for the whole computer phase and is passed to MI.Draw_SLG.
            // wakuStatus 2 marks a frame that handed over to the title or the opening.
            // ismovingback marks a hand-over to the coffee screen.
            bool isWindowDraw = true;
            int wakuStatus = 0;
            bool ismovingback = false;
            Point mousePoint;
            mousePoint = GV.P_Input.GetCurPoint();
            //資材から 不足しているユニットを待機にする処理
            CheckUnitShizaiDst();
            if (CurMode == MODE.ENEMY_FIRST)
            {
                // EnemyFunc_Init ends the turn of CurSeiryoku and advances it. A result of true
                // means the player moves next, so the end checks run before the player's turn
                // starts.
                if (EnemyFunc_Init(ref GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku, GameG_CL15.SeiryokuList, GameG_CL15.MapPoList) == true)
                {
                    bool is_player_point = false;
                    bool is_allturn_zero = false;
                    // Only points in use count. A player left with no such point loses.
                    for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
                    {
                        if (GameG_CL15.MapPoList[i].IsUse == true && GameG_CL15.MapPoList[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku)
                        {
                            is_player_point = true;
                            break;
                        }
                    }
                    // The turn-limited modes end once CurTurn passes their limit. CurTurn was just
                    // raised by EnemyFunc_Init.
                    switch (GameG_CL15.PlayMode)
                    {
                        case GAMEMODE.TURN_50:
                            if (GameG_CL15.CurTurn > 50)
                            {
                                is_allturn_zero = true;
                            }
                            break;
                        case GAMEMODE.TURN_100:
                            if (GameG_CL15.CurTurn > 100)
                            {
                                is_allturn_zero = true;
                            }
                            break;
                        case GAMEMODE.TURN_150:
                            if (GameG_CL15.CurTurn > 150)
                            {
                                is_allturn_zero = true;
                            }
                            break;
                    }

                    // The checks run in a fixed order: clear, turn limit, no points, end of map,
                    // then a normal turn start. For example, in TURN_50 at turn 51 with 5 points
                    // against an enemy's 5, Func_IsClear needs strictly more points, so the
                    // turn-limit window shows instead.
                    if (Func_IsClear(GameG_CL15.PlayMode) == true)
                    {
                        CurMode = MODE.ENEMY_TURNEND_WINDOW;
                        InfoWindowCont.StartWindowDraw(SLG_InfoWindow.WindowType.TURNEND, SLG_InfoWindow.EndType.CLEAR);
                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.SYAHON_END);
                    }
                    else if (is_allturn_zero == true)
                    {
                        CurMode = MODE.ENEMY_TURNEND_WINDOW;
                        InfoWindowCont.StartWindowDraw(SLG_InfoWindow.WindowType.TURNEND, SLG_InfoWindow.EndType.ALLTURN_ZERO);
                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.SYAHON_END);
                    }
                    else if (is_player_point == false)
                    {
                        CurMode = MODE.ENEMY_TURNEND_WINDOW;
                        InfoWindowCont.StartWindowDraw(SLG_InfoWindow.WindowType.TURNEND, SLG_InfoWindow.EndType.NO_POINT);
                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.SYAHON_END);
                    }
                    else if (GameG_CL15.CurTurn > GameG_CL15.MaxTurn)
                    {
                        //写本のターンが終わった:結果を出して魔力値を加え、カフェへ
                        CurMode = MODE.ENEMY_SYAHONLAST_WINDOW;
                        InfoWindowCont.StartWindowDraw(SLG_InfoWindow.WindowType.SYAHON_LAST, SLG_InfoWindow.EndType.CLEAR);
                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.SYAHON_END);
                        // At the end of a map, the bonus total is added to CurMaryoku and the
                        // defeat data is revised with the player's current point count.
                        GameG_CL15.CurMaryoku += GameG_CL15.CalcBonum_Total();
                        GameG_CL15.ReviceGekihaAllData(GetPointNum(GameG_CL15.PlayerSeiryoku));
                    }
                    else
                    {
                        CurMode = MODE.ENEMY_TURNEND_WINDOW;
                        InfoWindowCont.StartWindowDraw(SLG_InfoWindow.WindowType.TURNEND, SLG_InfoWindow.EndType.NO);
                        CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.PLAYER_TURN);

                    }
                }
                else
                {
                    // Another computer seiryoku moves next, and its actions run in ENEMY_NORMAL in
                    // this same frame.
                    CurMode = MODE.ENEMY_NORMAL;
                }
            }
            switch (CurMode)
            {
                case MODE.ENEMY_NORMAL:
                    bool loop_end = false;
                    // Attacks repeat within one frame. -1 means no attack orders remain. 0 means a
                    // battle with another computer seiryoku was settled at once, so the data is
                    // worked out again for the next attack. 1 means the target belongs to the
                    // player and the map must scroll there first.
                    while (loop_end == false)
                    {
                        EnemyFunc_CalcCurrentData(GameG_CL15.CurSeiryoku, true);

                        switch (EnemyFunc_Attack(GameG_CL15.CurSyahon, GameG_CL15.CurSeiryoku, GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, GameG_CL15.MapPoList, GameG_CL15.SeiryokuList, isafter_moving: false))
                        {
                            case -1:
                                loop_end = true;
                                break;
                            case 0:
                                CurMode = MODE.ENEMY_NORMAL;
                                break;
                            case 1:
                                CurMode = MODE.ENEMY_ATTACK_MOVING;
                                loop_end = true;
                                break;
                        }
                    }
                    // After all attacks: move units, recompute the data if anything moved, place
                    // units and spend on naisei. Then go back to ENEMY_FIRST, so the next frame
                    // passes the turn on.
                    if (CurMode == MODE.ENEMY_NORMAL)
                    {
                        EnemyFunc_CalcCurrentData(GameG_CL15.CurSeiryoku, false);
                        if (EnemyFunc_UnitMove(GameG_CL15.CurSeiryoku, GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku], GameG_CL15.MapPoList) == true)
                        {
                            EnemyFunc_CalcCurrentData(GameG_CL15.CurSeiryoku, false);
                        }
                        EnemyFunc_SetUnit(GameG_CL15.CurSeiryoku, GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku], GameG_CL15.MapPoList);
                        this.Naisei(GameG_CL15.CurSeiryoku);
                        CurMode = MODE.ENEMY_FIRST;
                    }
                    break;
                case MODE.ENEMY_ATTACK_MOVING:
                    // Once the scroll ends, EnemyFunc_Attack with isafter_moving true plans the
                    // battle from the same first order, which E_Think still holds.
                    CL16G.MapMoveCont.CalcMove(GameG_CL15.MapPoList, ref  GameG_CL15.MapMove.X, ref GameG_CL15.MapMove.Y);
                    if (CL16G.MapMoveCont.GetMoveStatus() == MapMoveController.MoveStatus.MOVE_END)
                    {
                        EnemyFunc_Attack(GameG_CL15.CurSyahon, GameG_CL15.CurSeiryoku, GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, GameG_CL15.MapPoList, GameG_CL15.SeiryokuList, isafter_moving: true);
                        CurMode = MODE.ENEMY_ATTACK_PLAYER;
                    }
                    break;
                case MODE.ENEMY_ATTACK_PLAYER:
                    // When the animation ends, ENEMY_NORMAL builds fresh attack orders from the
                    // changed map.
                    if (B_Cont.EffectCalc(GameG_CL15.CurSyahon, GameG_CL15.MapPoList) == true)
                    {
                        CurMode = MODE.ENEMY_NORMAL;
                    }
                    break;
                case MODE.ENEMY_TURNEND_WINDOW:
                    // A left click closes the window only while IsWindowDraw reports 1.
                    if (InfoWindowCont.IsWindowDraw() == 1 && (GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_LEFT_CLICK) == BUTTONSTATUS.CLICK_NOW))
                    {
                        //最後の移動ウインドウを表示しているときも、PP０のウインドウを表示しているときも、プレイヤーのプレイヤーの0pp表示も
                        InfoWindowCont.EndWindowDraw();
                    }
                    // 0 sends the game to the title and 1 to the opening; both unload the map and
                    // leave this task idle. Otherwise a -1 from IsWindowDraw means the window has
                    // gone, and the player's turn begins in Main_4.
                    int end = InfoWindowCont.CanMoveToOtherMode();
                    if (end == 0)
                    {
                        CL16G.Title_Ref.MoveToTitle();
                        InfoWindowCont.Reset();
                        FuncNumber = 0;
                        wakuStatus = 2;
                        GameG_CL15.UnloadSyahon();
                    }
                    else if (end == 1)
                    {
                        CL16G.Opening_Ref.MoveToOpening(true, true);
                        InfoWindowCont.Reset();
                        FuncNumber = 0;
                        wakuStatus = 2;
                        GameG_CL15.UnloadSyahon();
                    }
                    else if (InfoWindowCont.IsWindowDraw() == -1)
                    {
                        CurMode = MODE.SLG_MAIN;
                        this.FuncNumber = 4;
                    }
                    break;
                case MODE.ENEMY_SYAHONLAST_WINDOW:
                    // IsWindowDraw 3 is the point where the coffee screen takes over (the existing
                    // note says the screen has turned fully white).
                    if (InfoWindowCont.IsWindowDraw() == 1 && (GV.P_Input.GetButtonData(BUTTONDATA.MOUSE_LEFT_CLICK) == BUTTONSTATUS.CLICK_NOW))
                    {
                        InfoWindowCont.EndWindowDraw();
                    }
                    else if (InfoWindowCont.IsWindowDraw() == 3)
                    {
                        //白くなりきったらカフェブレイクへ
                        CL16G.Coffee_Ref.MoveToCoffee(true);
                        FuncNumber = 0;
                        ismovingback = true;
                    }
                    break;
            }
            // On the hand-over frame only the window is drawn one last time and then reset;
            // nothing else is drawn.
            if (ismovingback)
            {
                InfoWindowCont.DrawWindow(true);
                InfoWindowCont.Reset();
                return;
            }
            else
            {
                // After going to the title or the opening, only a fully white quad is drawn, so
                // the screen stays covered.
                if (wakuStatus == 2)
                {
                    WhiteBackTex.Draw(255);
                    return;
                }
                GameG_CL15.Map.Draw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
                // The map is drawn with cursor mode NO and list entry -1, so no placement
                // highlight shows during computer turns.
                F4_CurSelectedPointNum = CL16G.MapPoCont.Draw_ForSLGMain(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, 255, true, ref F4_CurSelectedPointPartNum, ref F4_PointCurStatus, CursolUnitController.TYPE.NO, CurUnitCont, CL16G.UMark.GetCurMovingUnit(), -1);
                int unitlist_hit_cursol = CurUnitCont.GetCurSelectedUnitListNum();

                int unitlisthit = CL16G.MI.Draw_SLG(isWindowDraw, GameG_CL15.CurSeiryoku, GameG_CL15.SeiryokuList, unitlist_hit_cursol, GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].Money);
                if (unitlisthit != -1 && CurUnitCont.GetCurMode() == CursolUnitController.TYPE.NO)
                {
                    if (unitlisthit < 10)
                    {
                        List<UnitParam> unitList = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList;
                        CurUnitCont.SetData(CursolUnitController.UNIT_TYPE.NORMAL, unitList, unitlisthit);
                    }
                }
                B_Cont.EffectDraw(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y, GameG_CL15.MapPoList);
                CL16G.UMark.DrawUnitMove(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
                CL16G.UMark.DrawBattleEffect(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
                CL16G.UMark.DrawAllDamageSuuji(GameG_CL15.MapMove.X, GameG_CL15.MapMove.Y);
                CurUnitCont.DrawAndGetInput(mousePoint.X, mousePoint.Y);
                InfoWindowCont.DrawWindow(false);
                if (wakuStatus == 1)
                {
                    WhiteBackTex.Draw();
                }
            }

            FadeinWhiteTex.Draw(FadeAlpha);
        }

        /// <summary>
        /// マップのユニットのユニットディーエヌが、勢力の資材に比べて大きい値の場合（ユニットDNの最大値が
        /// 資材より大きい値だと、状態にする方法がない）、ユニットDNを、待機にします。
        /// </summary>
        private void CheckUnitShizaiDst()
        {
            // Scans the points of GameG_CL15.CurSeiryoku. Each unit not already locked whose
            // CalcShizaiDst is above the seiryoku's Shizai gets TurnEnd 2. For example, a unit
            // costing 30 with Shizai 20 is locked for the rest of the turn, while a cost of
            // exactly 20 is allowed.
            List<MapPoint> polist = GameG_CL15.MapPoList;
            for (int s = 0; s < polist.Count; s++)
            {
                if (polist[s].IsUse == true && polist[s].CurSeiryoku == GameG_CL15.CurSeiryoku)
                {
                    for (int t = 0; t < 2; t++)
                    {
                        if (polist[s].Unit[t].BaseUnitNum != CL15C.NOUNIT && polist[s].Unit[t].TurnEnd != 2)
                        {
                            if (polist[s].Unit[t].CalcShizaiDst() > GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku].Shizai)
                            {
                                polist[s].Unit[t].TurnEnd = 2;
                                continue;
                            }
                        }
                    }
                }
            }
        }
        public enum EnemyBattleMode
        {
            NO,
            ENEMY,
            MOVE_MAP,
            BATTLE
        }
        #region バトル時使用クラス
        /// <summary>
        /// Holds one battle as an ordered list of BattleResult steps. SetParam works out every step
        /// in advance, EffectCalc plays and applies them one at a time, and Init empties the list
        /// when the battle ends.
        /// </summary>
        public class BattleController
        {
            /// <summary>
            /// Index of the step now playing.
            /// </summary>
            public int CurResult;
            /// <summary>
            /// Seconds counted toward the current step.
            /// </summary>
            private float Timer0;
            /// <summary>
            /// Tenths of a second counted from Timer0 by the point-attack steps. Its odd values
            /// make EffectDraw blink.
            /// </summary>
            private int Timer1;

            public List<BattleResult> B_Result;
            public BattleController()
            {
                B_Result = new List<BattleResult>();
            }
            public void Init()
            {
                for (int i = 0; i < B_Result.Count; i++)
                {
                    B_Result[i].End();
                }
                B_Result.Clear();
                CurResult = 0;
                Timer0 = 0;
                Timer1 = 0;
            }

            /// <summary>
            /// 攻勢側の目に映るバトル演出に使用
            /// </summary>
            /// <param name="polist">計算前のユニット情報（誰が攻撃した、誰が防衛したか支配域のディーエヌなど）が入っている </param>
            public bool EffectCalc(int syahon, List<MapPoint> polist)
            {
                // An empty list counts as finished, so callers can call this every frame.
                if (this.B_Result.Count == 0)
                {
                    return true;
                }
                switch (B_Result[CurResult].Type)
                {
                    // Point attack on an empty point. It flashes for 12 ticks of 0.1 s, about 1.2
                    // s, then starts the unit move animation, which the following LAST_UNITMOVE
                    // step waits for.
                    case BattleResult.TYPE.POINT_ATTAKCPOINT_NOUNIT:
                        // Both timers are 0 only on the first frame of a step, so the sound plays
                        // once.
                        if (Timer0 == 0 && Timer1 == 0)
                        {
                            CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.POINT_ATTACK);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (Timer0 >= 0.1f)
                        {
                            // Subtracting 0.1 instead of setting Timer0 to 0 keeps the leftover
                            // time, so a 0.13 s frame counts one tick and carries 0.03 s forward.
                            this.Timer1++;
                            this.Timer0 -= 0.1f;
                        }
                        if (this.Timer1 >= 12)
                        {
                            this.Timer0 = 0;
                            this.Timer1 = 0;

                            int unit = polist[B_Result[CurResult].BasePoNum].Unit[B_Result[CurResult].BasePoPartNum].BaseUnitNum;
                            CL16G.UMark.SetUnitMove(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum,
                                B_Result[CurResult].TargetPoNum, B_Result[CurResult].TargetPoPartNum[0], unit);
                            this.CurResult++;
                        }
                        break;
                    // Point attack with defenders nearby. It flashes for the same 12 ticks, then
                    // passes on to the unit attack on the chosen defender.
                    case BattleResult.TYPE.POINT_ATTACKPOINT:
                        if (Timer0 == 0 && Timer1 == 0)
                        {
                            CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.POINT_ATTACK);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (Timer0 >= 0.1f)
                        {
                            this.Timer1++;
                            this.Timer0 -= 0.1f;
                        }
                        if (this.Timer1 >= 12)
                        {
                            this.Timer0 = 0;
                            this.Timer1 = 0;
                            this.CurResult++;
                        }
                        break;
                    // Unit attack. The effect starts on the first frame, then the step waits until
                    // the result's IsEndBattleEffect_Ref is true before applying HP changes and
                    // showing damage and heal numbers. Timer1 stays 0 here, and Timer0 is reset at
                    // the end so the next step's first-frame test works.
                    case BattleResult.TYPE.UNIT_ATTACK:
                        if (this.Timer0 == 0 && this.Timer1 == 0)
                        {
                            int attacing_unit = B_Result[CurResult].BaseUnit_Prev;
                            CL16G.UMark.AddBattleEffect(syahon, B_Result[CurResult].TargetPoNum, B_Result[CurResult].TargetPoPartNum[0],
                                attacing_unit, B_Result[CurResult]);
                            CL16G.Sound.Play_BattleAttack(attacing_unit);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (B_Result[CurResult].IsEndBattleEffect_Ref == true)
                        {
                            this.Timer0 = 0;
                            // SetResult changes the map only now, so units keep their old HP on
                            // screen while the animation plays.
                            this.B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                            CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].TargetPoNum, B_Result[CurResult].TargetPoPartNum[0], B_Result[CurResult].R_TargetUnitDamage[0], false);
                            if (B_Result[CurResult].R_HealAmount_Base != null)
                            {
                                for (int c = 0; c < 2; c++)
                                {
                                    if (B_Result[CurResult].R_HealAmount_Base[c] > 0)
                                    {
                                        CL16G.UMark.AddDamageDraw(syahon,B_Result[CurResult].BasePoNum, c, B_Result[CurResult].R_HealAmount_Base[c],true);
                                    }
                                }
                            }
                              this.CurResult++;
                            
                        }
                        break;
                    // Follow-up attack by the partner in the other slot. If its target has already
                    // been removed, the step is skipped at once. Slot 2 means either slot and
                    // picks slot 0 unless slot 0 is empty.
                    case BattleResult.TYPE.UNIT_RENKEI_ATTACK:
                        BattleResult BR = this.B_Result[CurResult];
                        bool is_end = false;
                        int target_part = BR.TargetPoPartNum[0];
                        if (BR.TargetPoPartNum[0] != 2)
                        {
                            if (GameG_CL15.MapPoList[BR.TargetPoNum].Unit[target_part].BaseUnitNum == CL15C.NOUNIT)
                            {
                                this.CurResult++;
                                is_end = true;
                            }
                        }
                        else if (GameG_CL15.MapPoList[BR.TargetPoNum].Unit[0].BaseUnitNum == CL15C.NOUNIT &&
                            GameG_CL15.MapPoList[BR.TargetPoNum].Unit[1].BaseUnitNum == CL15C.NOUNIT)
                        {
                            this.CurResult++;
                            is_end = true;
                        }
                        else
                        {
                            if (GameG_CL15.MapPoList[BR.TargetPoNum].Unit[0].BaseUnitNum == CL15C.NOUNIT)
                            {
                                target_part = 1;
                            }
                            else
                            {
                                target_part = 0;
                            }
                        }
                        if (is_end == false)
                        {
                            if (this.Timer0 == 0 && this.Timer1 == 0)
                            {
                                int attacking_unit = -1;
                                // The attacking unit is the one in the opposite slot of the
                                // attacker's point.
                                if (B_Result[CurResult].BasePoPartNum == 0)
                                {
                                    attacking_unit = GameG_CL15.MapPoList[B_Result[CurResult].BasePoNum].Unit[1].BaseUnitNum;
                                }
                                else
                                {
                                    attacking_unit = GameG_CL15.MapPoList[B_Result[CurResult].BasePoNum].Unit[0].BaseUnitNum;
                                }
                                CL16G.UMark.AddBattleEffect(syahon, B_Result[CurResult].TargetPoNum, target_part, attacking_unit, B_Result[CurResult]);
                                CL16G.Sound.Play_BattleAttack(attacking_unit);
                            }
                            this.Timer0 += GV.P_Timer.GetDeltaTime();
                            if (B_Result[CurResult].IsEndBattleEffect_Ref == true)
                            {
                                this.Timer0 = 0;
                                B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                                CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].TargetPoNum, target_part, B_Result[CurResult].R_TargetUnitDamage[0], false);
                                if (B_Result[CurResult].R_HealAmount_Base != null)
                                {
                                    for (int c = 0; c < 2; c++)
                                    {
                                        if (B_Result[CurResult].R_HealAmount_Base[c] > 0)
                                        {
                                            CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].BasePoNum, c, B_Result[CurResult].R_HealAmount_Base[c],true);
                                        }
                                    }
                                }
                                this.CurResult++;
                                
                            }
                        }
                        break;
                    // Attack on both slots: one effect per slot, one wait, then damage numbers for
                    // both slots.
                    case BattleResult.TYPE.UNIT_ATTACK_MULTI:
                        if (this.Timer0 == 0 && this.Timer1 == 0)
                        {
                            int attacking_unit = B_Result[CurResult].BaseUnit_Prev;
                            for (int j = 0; j < 2; j++)
                            {
                                CL16G.UMark.AddBattleEffect(syahon, B_Result[CurResult].TargetPoNum, j,
                                    attacking_unit, B_Result[CurResult]);
                            }
                            CL16G.Sound.Play_BattleAttack(attacking_unit);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (B_Result[CurResult].IsEndBattleEffect_Ref == true)
                        {
                            this.Timer0 = 0;
                            this.B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                            for (int j = 0; j < 2; j++)
                            {
                                CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].TargetPoNum,
                                    B_Result[CurResult].TargetPoPartNum[j], B_Result[CurResult].R_TargetUnitDamage[j], false);
                            }
                                if (B_Result[CurResult].R_HealAmount_Base != null)
                                {
                                for (int c = 0; c < 2; c++)
                                {
                                    if (B_Result[CurResult].R_HealAmount_Base[c] > 0)
                                    {
                                      CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].BasePoNum, c, B_Result[CurResult].R_HealAmount_Base[c], true);
                                        }
                                }
                            }
                                this.CurResult++;
                          
                            
                        }
                        break;
                    // Counterattack on the original attacker. The effect is shown on the
                    // attacker's slot, using the defender's unit as recorded at planning time.
                    case BattleResult.TYPE.UNIT_DIFFENCE:
                        if (this.Timer0 == 0 && this.Timer1 == 0)
                        {
                            int defenced_unit = B_Result[CurResult].TargetUnit_Prev[0];
                            CL16G.UMark.AddBattleEffect(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum,
                                defenced_unit, B_Result[CurResult]);
                            CL16G.Sound.Play_BattleAttack(defenced_unit);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (B_Result[CurResult].IsEndBattleEffect_Ref == true)
                        {
                            this.Timer0 = 0;
                            this.B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                            CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum, B_Result[CurResult].R_BaseUnitDamage, false);
                            this.CurResult++;
                        }
                        break;
                    // When the attacker does not survive, IsNeedNext is false and the whole battle
                    // ends here through Init, skipping any remaining steps.
                    case BattleResult.TYPE.POINT_DIFFENCE:
                        if (this.Timer0 == 0 && this.Timer1 == 0)
                        {
                            int defenced_unit = B_Result[CurResult].TargetUnit_Prev[0];
                            CL16G.UMark.AddBattleEffect(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum,
                                defenced_unit, B_Result[CurResult]);
                            CL16G.Sound.Play_BattleAttack(defenced_unit);
                        }
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (B_Result[CurResult].IsEndBattleEffect_Ref == true)
                        {
                            this.Timer0 = 0;
                            this.B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                            CL16G.UMark.AddDamageDraw(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum, B_Result[CurResult].R_BaseUnitDamage, false);
                            if (B_Result[CurResult].IsNeedNext == true)
                            {
                                this.CurResult++;
                            }
                            else
                            {
                                this.Init();
                                return true;
                            }
                        }
                        break;
                    // Waits 0.5 s, then starts moving the attacker into the target slot.
                    case BattleResult.TYPE.POINT_MOVE_AFTERDIFFENCE:
                        this.Timer0 += GV.P_Timer.GetDeltaTime();
                        if (this.Timer0 >= 0.5f)
                        {
                            this.Timer0 = 0;
                            int unit = polist[B_Result[CurResult].BasePoNum].Unit[B_Result[CurResult].BasePoPartNum].BaseUnitNum;
                            CL16G.UMark.SetUnitMove(syahon, B_Result[CurResult].BasePoNum, B_Result[CurResult].BasePoPartNum,
                                B_Result[CurResult].TargetPoNum, B_Result[CurResult].TargetPoPartNum[0], unit);
                            this.CurResult++;
                        }
                        break;
                    // Waits for the move animation to end, then applies the capture and ends the
                    // battle.
                    case BattleResult.TYPE.LAST_UNITMOVE:
                        if (!CL16G.UMark.IsUnitMoveing())
                        {
                            CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.POINT_CLEAR);
                            B_Result[CurResult].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                            Init();
                            return true;
                        }
                        break;
                    default:
                        Dd_LIB.MsgBox.Show("未実装の攻撃処理です：" + B_Result[CurResult].Type.ToString());
                        break;
                }
                // Once past the last step, the list is emptied and the battle reports that it is
                // done.
                if (this.B_Result.Count <= this.CurResult)
                {
                    this.Init();
                    return true;
                }//線上エフェクト完了
                return false;
            }
            /// <summary>
            /// Applies every step at once with no animation, for battles between computer seiryoku.
            /// It does not call Init; the next SetParam empties the list.
            /// </summary>
            public void SetResult_ForEnemyBattle()
            {
                for (int i = 0; i < B_Result.Count; i++)
                {
                    B_Result[i].SetResult(GameG_CL15.MapPoList, CL16G.SLG_Main_Ref);
                }
            }
            /// <summary>
            /// バトルのビジュアルエフェクトの表示を行います。
            /// </summary>
            public void EffectDraw(int mapmove_x, int mapmove_y, List<MapPoint> polist)
            {
                if (B_Result.Count == 0)
                {
                    return;
                }
                switch (B_Result[CurResult].Type)
                {
                    case BattleResult.TYPE.POINT_ATTAKCPOINT_NOUNIT:
                        // On odd ticks, red frames are drawn over the attacker's slot and the
                        // target's slot. Each slot sits 41 pixels to the right of the one before,
                        // so slot 1 is drawn at point X + 3 + 41 = X + 44.
                        if (Timer1 % 2 == 1)
                        {
                            int base_temp = B_Result[CurResult].BasePoNum, basepart_temp = B_Result[CurResult].BasePoPartNum;
                            CL16G.UMark.DrawFront(polist[base_temp].Posi_X + mapmove_x + 3 + basepart_temp * 41, polist[base_temp].Posi_Y + mapmove_y + 3, UnitMark.FRONT_TEX.RED, 255);
                            int target_temp = B_Result[CurResult].TargetPoNum, targetpart_temp = B_Result[CurResult].TargetPoPartNum[0];
                            CL16G.UMark.DrawFront(polist[target_temp].Posi_X + mapmove_x + 3 + targetpart_temp * 41, polist[target_temp].Posi_Y + mapmove_y + 3, UnitMark.FRONT_TEX.RED, 255);
                        }
                        break;
                    case BattleResult.TYPE.POINT_ATTACKPOINT:
                        if (Timer1 % 2 == 1)
                        {
                            int base_temp = B_Result[CurResult].BasePoNum, basepart_temp = B_Result[CurResult].BasePoPartNum;
                            CL16G.UMark.DrawFront(polist[base_temp].Posi_X + mapmove_x + 3 + basepart_temp * 41, polist[base_temp].Posi_Y + mapmove_y + 3, UnitMark.FRONT_TEX.RED, 255);
                            int target_temp = B_Result[CurResult].TargetPoNum, targetpart_temp = B_Result[CurResult].TargetPoPartNum[0];
                            CL16G.UMark.DrawFront(polist[target_temp].Posi_X + mapmove_x + 3 + targetpart_temp * 41, polist[target_temp].Posi_Y + mapmove_y + 3, UnitMark.FRONT_TEX.RED, 255);
                            // Counter points are (point, slot) pairs held in X and Y.
                            var cope = this.B_Result[CurResult].CounterPoint;
                            for (int i = 0; i < cope.Count; i++)
                            {
                                target_temp = cope[i].X;
                                targetpart_temp = cope[i].Y;
                                CL16G.UMark.DrawFront(polist[target_temp].Posi_X + mapmove_x + 3 + targetpart_temp * 41, polist[target_temp].Posi_Y + mapmove_y + 3, UnitMark.FRONT_TEX.RED, 255);
                            }
                        }
                        break;
                    case BattleResult.TYPE.POINT_DIFFENCE:
                        break;
                    case BattleResult.TYPE.POINT_MOVE_AFTERDIFFENCE:
                        break;
                    case BattleResult.TYPE.UNIT_ATTACK:
                        break;
                    case BattleResult.TYPE.UNIT_RENKEI_ATTACK:
                        break;
                    case BattleResult.TYPE.UNIT_DIFFENCE:
                        break;
                    case BattleResult.TYPE.UNIT_ATTACK_MULTI:
                        break;
                    case BattleResult.TYPE.LAST_UNITMOVE:
                        break;
                    default:
                        Dd_LIB.MsgBox.Show("未実装の攻撃処理です：" + B_Result[CurResult].Type.ToString());
                        break;
                }
            }
            /// <summary>
            /// Always clears the previous battle first, then plans the steps for the battle type.
            /// Every HP result is worked out now from the map as it stands, and later steps read
            /// the results of earlier ones.
            /// </summary>
            public void SetParam(SeiryokuParam b_seiryoku, SeiryokuParam t_seiryoku, int b_po, int b_popart, int t_po, int t_popart, List<MapPoint> po_list)
            {
                this.Init();
                int b_type = this.CheckBattle_Type(b_po, b_popart, t_po, t_popart, po_list);
                switch (b_type)
                {
                    //both
                    case 2:
                        {
                            // Both target slots are attacked. The counter comes from slot 0,
                            // because IsCounter maps slot 2 to 0. A status roll is made only when
                            // a counter is possible, and confusion cancels the counter.
                            int renkei_part = CheckBattle_IsRenkei(b_po, b_popart, po_list);
                            int counter_part = CheckBattle_IsCounter(t_po, b_type, b_po, b_popart, po_list);
                            int get_stchenge = 0;
                            if (counter_part != -1)
                            {
                                get_stchenge = this.IsChangeStatus(t_po, 0, b_po, b_popart, po_list);
                            }
                            UnitParam.UNIT_STATUS status = UnitParam.UNIT_STATUS.NORMAL;

                            if (get_stchenge == (int)UnitParam.UNIT_STATUS.CONFUSE)
                            {
                                status = UnitParam.UNIT_STATUS.CONFUSE;
                                counter_part = -1;
                            }
                            else if (get_stchenge == (int)UnitParam.UNIT_STATUS.TURNEND)
                            {
                                status = UnitParam.UNIT_STATUS.TURNEND;
                            }

                            // The multi attack itself carries no status. The rolled status goes to
                            // the follow-up attack, which also gets the multi step as prev_result
                            // so it can switch to slot 1 when slot 0 is destroyed.
                            B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_ATTACK_MULTI, b_po, b_popart, t_po, b_type, null, po_list, null, false, 1, 0, UnitParam.UNIT_STATUS.NORMAL, null));
                            if (renkei_part != -1)
                            {
                                B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_RENKEI_ATTACK, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], true, 1, 0, status, B_Result[B_Result.Count - 1]));
                            }

                            // Counter strength 1 plays at rate 1, 0 at rate 0.5 and 2 at rate 2.
                            // Any other value adds no counter step.
                            switch (counter_part)
                            {
                                case 1: B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 1, 0, UnitParam.UNIT_STATUS.NORMAL, null)); break;
                                case 0: B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 0.5f, 0, UnitParam.UNIT_STATUS.NORMAL, null)); break;
                                case 2: B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 2, 0, UnitParam.UNIT_STATUS.NORMAL, null)); break;
                            }
                        }
                        break;
                    case -1:
                        {
                            // The target point is empty, so the defenders are units in linked
                            // points owned by the same seiryoku as the target point.
                            List<Point> counter_po = IsCounterPointAttack(t_po, po_list);
                            int point_syuchu = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.POINT_ATTACK, po_list[b_po].Unit[b_popart].BaseUnitNum);
                            if (counter_po.Count != 0)
                            {
                                this.B_Result.Add(new BattleResult(BattleResult.TYPE.POINT_ATTACKPOINT, b_po, b_popart, t_po, t_popart, counter_po, po_list, null, false, 1, 0, UnitParam.UNIT_STATUS.NORMAL, null));
                                // One defender is picked at random from all candidate slots and
                                // fights in place of the point.
                                int pos = Dd_LIB.DdFunc.GetRandomNum(0, counter_po.Count);
                                int defent_po = counter_po[pos].X, defent_popart = counter_po[pos].Y;
                                int renkei_part = CheckBattle_IsRenkei(b_po, b_popart, po_list);
                                int counter_part = CheckBattle_IsCounter(defent_po, defent_popart, b_po, b_popart, po_list);
                                int get_stchenge = IsChangeStatus(defent_po, defent_popart, b_po, b_popart, po_list);
                                UnitParam.UNIT_STATUS status = UnitParam.UNIT_STATUS.NORMAL;
                                if (get_stchenge == (int)UnitParam.UNIT_STATUS.CONFUSE)
                                {
                                    status = UnitParam.UNIT_STATUS.CONFUSE;
                                    counter_part = -1;
                                }
                                else if (get_stchenge == (int)UnitParam.UNIT_STATUS.GOUKA)
                                {
                                    status = UnitParam.UNIT_STATUS.GOUKA;
                                }
                                else if (get_stchenge == (int)UnitParam.UNIT_STATUS.TURNEND)
                                {
                                    status = UnitParam.UNIT_STATUS.TURNEND;
                                }
                                float damage_rate = 1;
                                // A POINT_ATTACK value of 10 or more raises the attack on the
                                // defender to 1.25 times.
                                if (point_syuchu >= 10)
                                {
                                    damage_rate = 1.25f;
                                }
                                this.B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_ATTACK, b_po, b_popart, defent_po, defent_popart, null, po_list, null, false, damage_rate, 0, status, null));
                                if (renkei_part != -1)
                                {
                                    this.B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_RENKEI_ATTACK, b_po, b_popart, defent_po, defent_popart, null, po_list, B_Result[B_Result.Count - 1], true, 1, 0, status, null));
                                }

                                // Heal for the attacker's slot from the last planned step is
                                // passed to the counter, so the counter starts from the healed HP.
                                // For example, HP 10 healed by 3 and hit by a counter of 5 ends at
                                // 8.
                                int healed = 0;
                                if (B_Result[B_Result.Count - 1].R_HealAmount_Base != null)
                                {
                                    healed = B_Result[B_Result.Count - 1].R_HealAmount_Base[b_popart];
                                }
                                switch (counter_part)
                                {
                                    case 0:
                                        B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, defent_po, defent_popart, null, po_list, B_Result[B_Result.Count - 1], false, 0.5f, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                        break;
                                    case 2:
                                        B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, defent_po, defent_popart, null, po_list, B_Result[B_Result.Count - 1], false, 2, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                        break;
                                    case 1:
                                        B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, defent_po, defent_popart, null, po_list, B_Result[B_Result.Count - 1], false, 1, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                        break;
                                }
                            }
                            else
                            {
                                // With no defenders the point is taken: a flash, then the capture.
                                this.B_Result.Add(new BattleResult(BattleResult.TYPE.POINT_ATTAKCPOINT_NOUNIT, b_po, b_popart, t_po, t_popart));
                                this.B_Result.Add(new BattleResult(BattleResult.TYPE.LAST_UNITMOVE, b_po, b_popart, t_po, t_popart));
                            }
                        }
                        break;
                    case 0:
                    case 1:
                        {
                            // One slot is attacked. Here b_type is the slot that holds a unit.
                            int renkei_part = CheckBattle_IsRenkei(b_po, b_popart, po_list);
                            int counter_part = CheckBattle_IsCounter(t_po, b_type, b_po, b_popart, po_list);
                            int get_stchenge = IsChangeStatus(t_po, b_type, b_po, b_popart, po_list);
                            UnitParam.UNIT_STATUS status = UnitParam.UNIT_STATUS.NORMAL;
                            if (get_stchenge == (int)UnitParam.UNIT_STATUS.CONFUSE)
                            {
                                status = UnitParam.UNIT_STATUS.CONFUSE;
                                counter_part = -1;
                            }
                            else if (get_stchenge == (int)UnitParam.UNIT_STATUS.GOUKA)
                            {
                                status = UnitParam.UNIT_STATUS.GOUKA;
                            }
                            else if (get_stchenge == (int)UnitParam.UNIT_STATUS.TURNEND)
                            {
                                status = UnitParam.UNIT_STATUS.TURNEND;
                            }
                            float damage_rate = 1;
                            // KOBU status on the partner slot raises this attack to 1.4 times. It
                            // is used up at once, before any step plays.
                            int kobu_part = 0;
                            if (b_popart == 0)
                            {
                                kobu_part = 1;
                            }
                            if (GameG_CL15.MapPoList[b_po].Unit[kobu_part].Status == UnitParam.UNIT_STATUS.KOBU)
                            {
                                damage_rate = 1.4f;
                                GameG_CL15.MapPoList[b_po].Unit[kobu_part].Status = UnitParam.UNIT_STATUS.NORMAL;
                            }
                            this.B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_ATTACK, b_po, b_popart, t_po, b_type, null, po_list, null, false, damage_rate, 0, status, null));
                            if (renkei_part != -1)
                            {
                                this.B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_RENKEI_ATTACK, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], true, 1, 0, status, null));
                            }

                            int healed = 0;
                            if (B_Result[B_Result.Count - 1].R_HealAmount_Base != null)
                            {
                                healed = B_Result[B_Result.Count - 1].R_HealAmount_Base[b_popart];
                            }
                            switch (counter_part)
                            {
                                case 0:
                                    B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 0.5f, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                    break;
                                case 2:
                                    B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 2, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                    break;
                                case 1:
                                    B_Result.Add(new BattleResult(BattleResult.TYPE.UNIT_DIFFENCE, b_po, b_popart, t_po, b_type, null, po_list, B_Result[B_Result.Count - 1], false, 1, healed, UnitParam.UNIT_STATUS.NORMAL, null));
                                    break;
                            }
                        }
                        break;
                }
            }
            /// <summary>
            /// Returns 2 when the attacker's ATTACK_HANI is 1 and both target slots hold units, and
            /// -1 when both are empty. Otherwise it returns the slot to hit: the requested slot if
            /// it holds a unit, or else the other one. For example, asking for slot 0 when only
            /// slot 1 holds a unit returns 1.
            /// </summary>
            public int CheckBattle_Type(int base_po, int base_popart, int to_po, int to_popart, List<MapPoint> po_list)
            {
                if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.ATTACK_HANI, po_list[base_po].Unit[base_popart].BaseUnitNum) == 1 &&
                    po_list[to_po].Unit[0].BaseUnitNum != CL15C.NOUNIT &&
                    po_list[to_po].Unit[1].BaseUnitNum != CL15C.NOUNIT)
                    return 2;
                else if (po_list[to_po].Unit[0].BaseUnitNum == CL15C.NOUNIT && po_list[to_po].Unit[1].BaseUnitNum == CL15C.NOUNIT)
                {
                    return -1;
                }
                else if (po_list[to_po].Unit[to_popart].BaseUnitNum != CL15C.NOUNIT)
                {
                    return to_popart;
                }
                else
                {
                    if (to_popart == 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }


            }
            /// <summary>
            /// A target with any BOUEI value other than -1 always gives TURNEND. Otherwise the
            /// attacker's STATUS_CHANGE status is returned when a roll at STATUS_CHANGE_RATE
            /// succeeds, and -1 when the attacker has no status or the roll fails.
            /// </summary>
            public int IsChangeStatus(int tar_po, int tar_popart, int base_po, int base_popart, List<MapPoint> polist)
            {
                if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.BOUEI, polist[tar_po].Unit[tar_popart].BaseUnitNum) != -1)
                {
                    return (int)UnitParam.UNIT_STATUS.TURNEND;
                }
                else
                {
                    int status = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.STATUS_CHANGE, polist[base_po].Unit[base_popart].BaseUnitNum);
                    int rate = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.STATUS_CHANGE_RATE, polist[base_po].Unit[base_popart].BaseUnitNum);
                    if (status == -1)
                        return -1;
                    if (DdFunc.GetRandomTrue(rate) == true)
                        return status;
                    return -1;
                }
            }
            /// <summary>
            /// 連携しているかチェックします。
            /// </summary>
            /// <param name="base_po">ユニットがいるマップポイントの番号</param>
            /// <param name="base_popart">いるユニットの持っている、0は前衛、1は後衛、2は無し</param>
            /// <param name="polist">マップポイントのリストです</param>
            /// <returns>連携が成功する場合は、-1以上、成功しない場合は、-1を返します</returns>
            public int CheckBattle_IsRenkei(int base_po, int base_popart, List<MapPoint> polist)
            {
                // The partner is the other slot: slot 0 checks slot 1, and any other value checks
                // slot 0.
                int renkei_check = 0;
                if (base_popart == 0)
                    renkei_check = 1;
                if (polist[base_po].Unit[renkei_check].BaseUnitNum == CL15C.NOUNIT)
                    return -1;
                if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.RENKEI, polist[base_po].Unit[renkei_check].BaseUnitNum) == 1)
                    return renkei_check;
                else
                    return -1;
            }
            /// <summary>
            /// 反撃できるかチェックします
            /// </summary>
            /// <param name="tar_po">攻撃先ポイントの番号</param>
            /// <param name="tar_popart">攻撃先ユニットの前後衛</param>
            /// <param name="base_po">攻撃元ポイントの番号</param>
            /// <param name="base_popart">攻撃元ユニットの前後衛</param>
            /// <param name="polist">ポイントのリスト</param>
            /// <returns>-1なら反撃できない、-1以上なら反撃可能</returns>
            public int CheckBattle_IsCounter(int tar_po, int tar_popart, int base_po, int base_popart, List<MapPoint> polist)
            {
                // Slot 2 stands for both slots, and the front slot 0 answers.
                if (tar_popart == 2)
                {
                    tar_popart = 0;
                }

                UnitParam target_unit = polist[tar_po].Unit[tar_popart];
                UnitParam base_unit = polist[base_po].Unit[base_popart];

                // A confused target cannot counter, and TEPPEKI gives strength 2.
                if (target_unit.Status == UnitParam.UNIT_STATUS.CONFUSE)
                {
                    return -1;
                }
                switch (target_unit.Status)
                {
                    case UnitParam.UNIT_STATUS.TEPPEKI:
                        return 2;
                    case UnitParam.UNIT_STATUS.CONFUSE:
                        return -1;
                }
                string battle_type = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.BATTLE_TYPE, base_unit.BaseUnitNum);
                // An attacker in SYAGEKI status is only countered by targets whose COUNTER_STRONG
                // is 1. In every other case the strength is 1.
                if (base_unit.Status == UnitParam.UNIT_STATUS.SYAGEKI)
                {
                    if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.COUNTER_STRONG, target_unit.BaseUnitNum) == 1)
                    {
                        return 1;
                    }
                    return -1;
                }
                return 1;
            }
            public List<Point> IsCounterPointAttack(int to_po, List<MapPoint> po_list)
            {
                // Collects every occupied slot in points linked to to_po that belong to to_po's
                // seiryoku, as (point, slot) pairs. Link entries below 0 are skipped.
                List<Point> plist = new List<Point>();
                for (int i = 0; i < po_list[to_po].NextPointNum.Count; i++)
                {
                    int test_num = po_list[to_po].NextPointNum[i];
                    if (test_num >= 0 && (po_list[to_po].CurSeiryoku == po_list[test_num].CurSeiryoku))
                    {
                        if (po_list[test_num].Unit[0].BaseUnitNum != CL15C.NOUNIT)
                        {
                            plist.Add(new Point(test_num, 0));
                        }
                        if (po_list[test_num].Unit[1].BaseUnitNum != CL15C.NOUNIT)
                        {
                            plist.Add(new Point(test_num, 1));
                        }
                    }
                }
                return plist;
            }
            /// <summary>
            /// One planned step of a battle: which slots act, the unit numbers before the battle,
            /// and the HP, damage and heal results that SetResult later writes to the map.
            /// </summary>
            public class BattleResult : IDisposable
            {
                public enum TYPE
                {
                    POINT_ATTAKCPOINT_NOUNIT,
                    POINT_DIFFENCE,
                    POINT_ATTACKPOINT,
                    POINT_MOVE_AFTERDIFFENCE,
                    UNIT_ATTACK,
                    UNIT_RENKEI_ATTACK,
                    UNIT_DIFFENCE,
                    UNIT_ATTACK_MULTI,
                    LAST_UNITMOVE,
                    NO
                }
                public TYPE Type = TYPE.NO;
                /// <summary>
                /// BaseUnit_Prev and TargetUnit_Prev keep the unit numbers from planning time, so
                /// effects can show the right unit after the slots have changed.
                /// </summary>
                public int BasePoNum = (-1), BasePoPartNum = (-1), BaseUnit_Prev = CL15C.NOUNIT;
                public int TargetPoNum = (-1);
                public int[] TargetPoPartNum;
                public int[] TargetUnit_Prev;
                public List<Point> CounterPoint;
                public float DamageRate = 1;
                /// <summary>
                /// Results worked out by the constructor. -1 means the value was not computed for
                /// this step type.
                /// </summary>
                public int R_BaseUnitHP = -1, R_BaseLinsetuUnitHP = -1, R_BaseUnitDamage = -1;
                public int[] R_TargetUnitHP;
                public int[] R_TargetUnitDamage;
                /// <summary>
                /// Heal for each slot of the attacker's point, or null when no heal happens.
                /// </summary>
                public int[] R_HealAmount_Base;
                public int R_TargetPoSeiryoku = -1;
                public UnitParam.UNIT_STATUS R_TargetUnitStatus;
                /// <summary>
                /// Set to false by a POINT_DIFFENCE step whose attacker ends at 0 HP.
                /// </summary>
                public bool IsNeedNext = true;
                /// <summary>
                /// EffectCalc reads this to know when the animation for this step has ended.
                /// </summary>
                public bool IsEndBattleEffect_Ref;


                /// <summary>
                /// Used for steps that change no HP: the flash and the final move.
                /// </summary>
                public BattleResult(TYPE type, int base_po, int base_popart, int tar_po, int tar_popart)
                {
                    this.Type = type;
                    this.BasePoNum = base_po;
                    this.BasePoPartNum = base_popart;
                    this.TargetPoNum = tar_po;
                    TargetPoPartNum = new int[1];
                    TargetPoPartNum[0] = tar_popart;
                }
                /// <summary>
                /// Fixes the slots and records the unit numbers, then works out the HP results at
                /// once. pre_result is the step whose HP this one builds on. prev_result lets a
                /// follow-up after a multi attack move to slot 1 when slot 0's planned HP is 0 or
                /// less.
                /// </summary>
                public BattleResult(TYPE type, int base_po, int base_popart, int tar_po, int tar_popart, List<Point> counter_po, List<MapPoint> po_list, BattleResult pre_result, bool is_rev_hp, float damage_rate, int base_heal_amount, UnitParam.UNIT_STATUS st, BattleResult prev_result)
                {
                    bool multi = false;
                    if (type == TYPE.UNIT_RENKEI_ATTACK)
                    {
                        if (prev_result != null)
                        {
                            if (prev_result.Type == TYPE.UNIT_ATTACK_MULTI)
                            {
                                if (prev_result.R_TargetUnitHP[0] <= 0)
                                {
                                    multi = true;
                                }
                            }
                        }
                    }

                    this.Type = type;
                    this.BasePoNum = base_po;
                    if (type != TYPE.UNIT_ATTACK_MULTI)
                    {
                        TargetPoPartNum = new int[1];
                        TargetPoPartNum[0] = tar_popart;

                        TargetUnit_Prev = new int[1];
                        // After a multi attack has destroyed slot 0, the follow-up aims at slot 1.
                        // Otherwise slot 2 is read as slot 0 for the unit lookup, while
                        // TargetPoPartNum keeps the 2.
                        if (multi == true)
                        {
                            TargetPoPartNum[0] = 1;
                            tar_popart = TargetPoPartNum[0];
                        }
                        else
                        {
                            if (tar_popart == 2)
                            {
                                tar_popart = 0;
                            }
                        }
                        TargetUnit_Prev[0] = po_list[tar_po].Unit[tar_popart].BaseUnitNum;
                    }
                    else
                    {
                        TargetPoPartNum = new int[2];
                        TargetPoPartNum[0] = 0;
                        TargetPoPartNum[1] = 1;
                        TargetUnit_Prev = new int[2];
                        TargetUnit_Prev[0] = po_list[tar_po].Unit[0].BaseUnitNum;
                        TargetUnit_Prev[1] = po_list[tar_po].Unit[1].BaseUnitNum;
                    }
                    this.BasePoPartNum = base_popart;
                    BaseUnit_Prev = po_list[base_po].Unit[base_popart].BaseUnitNum;
                    this.TargetPoNum = tar_po;

                    this.CounterPoint = counter_po;
                    this.DamageRate = damage_rate;


                    switch (type)
                    {
                        // The heal is based on the damage dealt to the target.
                        case TYPE.UNIT_ATTACK:
                            R_TargetUnitHP = new int[1];
                            R_TargetUnitDamage = new int[1];
                            {
                                Point p0 = CalcDamage(true, 0, po_list, false, -1, DamageRate, base_heal_amount, false, false);
                                CalcHeal(base_po, base_popart, po_list, p0.Y);
                                R_TargetUnitHP[0] = p0.X;
                                R_TargetUnitDamage[0] = p0.Y;
                            }
                            if (st != UnitParam.UNIT_STATUS.NORMAL)
                            {
                                R_TargetUnitStatus = st;
                            }
                            break;
                        case TYPE.UNIT_RENKEI_ATTACK:
                            R_TargetUnitHP = new int[1];
                            R_TargetUnitDamage = new int[1];
                            Point p;
                            // The follow-up starts from the HP left by the previous step rather
                            // than from the map, since nothing has been applied yet. For example,
                            // a target at 20 HP hit for 7 first is planned from 13.
                            if (multi == false)
                            {
                                p = CalcDamage(true, 0, po_list, true, pre_result.R_TargetUnitHP[0], DamageRate, base_heal_amount, true, false);
                            }
                            else
                            {
                                p = CalcDamage(true, 0, po_list, true, pre_result.R_TargetUnitHP[1], DamageRate, base_heal_amount, true, false);
                            }
                            R_TargetUnitHP[0] = p.X;
                            R_TargetUnitDamage[0] = p.Y;
                            if (st != UnitParam.UNIT_STATUS.NORMAL)
                            {
                                R_TargetUnitStatus = st;
                            }
                            break;
                        case TYPE.UNIT_ATTACK_MULTI:
                            R_TargetUnitHP = new int[2];
                            R_TargetUnitDamage = new int[2];
                            {
                                Point p0 = CalcDamage(true, 0, po_list, false, -1, DamageRate, base_heal_amount, false, false);
                                Point p01 = CalcDamage(true, 1, po_list, false, -1, DamageRate, base_heal_amount, false, false);
                                // Only slot 0's damage feeds the heal.
                                CalcHeal(base_po, base_popart, po_list, p0.Y);
                                R_TargetUnitHP[0] = p0.X;
                                R_TargetUnitDamage[0] = p0.Y;
                                R_TargetUnitHP[1] = p01.X;
                                R_TargetUnitDamage[1] = p01.Y;
                            }
                            if (st != UnitParam.UNIT_STATUS.NORMAL)
                            {
                                R_TargetUnitStatus = st;
                            }
                            break;
                        case TYPE.UNIT_DIFFENCE:
                            Point p1;
                            {
                                p1 = CalcDamage(false, 0, po_list, false, -1, DamageRate, base_heal_amount, false, false);
                            }
                            R_BaseUnitHP = p1.X;
                            R_BaseUnitDamage = p1.Y;
                            break;
                        case TYPE.POINT_DIFFENCE:
                            {
                                // An attacker HP of 0 or less ends the battle after this step.
                                Point damage = CalcDamage(false, 0, po_list, is_rev_hp, pre_result.R_BaseUnitHP, DamageRate, base_heal_amount, false, true);
                                R_BaseUnitHP = damage.X;
                                R_BaseUnitDamage = damage.Y;
                                if (damage.X <= 0)
                                {
                                    IsNeedNext = false;
                                }
                            }
                            break;
                        case TYPE.POINT_ATTACKPOINT:
                            break;
                        default:
                            Dd_LIB.MsgBox.Show("対応していない戦闘タイプです：" + type.ToString());
                            break;
                    }
                }
                /// <summary>
                /// Writes this step's planned results to the map. EffectCalc calls it when the
                /// step's animation ends, and SetResult_ForEnemyBattle calls it directly.
                /// </summary>
                public void SetResult(List<MapPoint> polist, SLG_MainTask mtask)
                {
                    switch (Type)
                    {
                        case TYPE.UNIT_ATTACK:
                            {
                                // A unit at 0 HP gives the current seiryoku a bonus and is removed
                                // from its slot.
                                polist[TargetPoNum].Unit[TargetPoPartNum[0]].CurHP = R_TargetUnitHP[0];
                                if (polist[TargetPoNum].Unit[TargetPoPartNum[0]].CurHP <= 0)
                                {
                                    GameG_CL15.GetBunus(GameG_CL15.CurSeiryoku, polist[TargetPoNum].CurSeiryoku, polist[TargetPoNum].Unit[TargetPoPartNum[0]].BaseUnitNum);
                                    polist[TargetPoNum].Unit[TargetPoPartNum[0]].SetNoUnit();
                                }
                                polist[BasePoNum].Unit[BasePoPartNum].CalcUnitStatusForBattle(true, false);

                                // An attacker with SKILL 1 also updates its partner slot.
                                if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.SKILL, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum) == 1)
                                {
                                    int renkei = 0;
                                    if (BasePoPartNum == 0)
                                    {
                                        renkei = 1;
                                    }
                                    polist[BasePoNum].Unit[renkei].CalcUnitStatusForBattle(true, true);
                                }



                                if (polist[TargetPoNum].Unit[TargetPoPartNum[0]].BaseUnitNum == CL15C.NOUNIT)
                                {
                                    polist[TargetPoNum].Unit[TargetPoPartNum[0]].Status = UnitParam.UNIT_STATUS.NORMAL;
                                }
                                // TURNEND ends the attacker's turn instead of touching the target.
                                // Any other status except NORMAL is put on the target slot.
                                switch (this.R_TargetUnitStatus)
                                {
                                    case UnitParam.UNIT_STATUS.NORMAL:
                                        break;
                                    case UnitParam.UNIT_STATUS.TURNEND:
                                        polist[BasePoNum].Unit[BasePoPartNum].TurnEnd = 2;
                                        break;
                                    default:
                                        polist[TargetPoNum].Unit[TargetPoPartNum[0]].Status = this.R_TargetUnitStatus;
                                        break;
                                }
                                // The planned heal is added to each slot of the attacker's point.
                                if (R_HealAmount_Base != null)
                                {
                                    for (int c = 0; c < this.R_HealAmount_Base.Length; c++)
                                    {
                                        polist[BasePoNum].Unit[c].CurHP += R_HealAmount_Base[c];
                                    }
                                }
                            }
                            break;
                        case TYPE.UNIT_RENKEI_ATTACK:
                            int target_part = TargetPoPartNum[0];
                            // Slot 2 is resolved now from the live map, preferring slot 0.
                            if (target_part == 2)
                            {
                                if (polist[TargetPoNum].Unit[0].BaseUnitNum != CL15C.NOUNIT)
                                {
                                    target_part = 0;
                                }
                                else
                                {
                                    target_part = 1;
                                }
                            }
                            int pre_hp = polist[TargetPoNum].Unit[target_part].CurHP;

                            polist[TargetPoNum].Unit[target_part].CurHP = R_TargetUnitHP[0];
                            // The bonus is granted only when this step takes the unit from 1 HP or
                            // more down to 0.
                            if (polist[TargetPoNum].Unit[target_part].CurHP <= 0 && pre_hp >= 1)
                            {

                                GameG_CL15.GetBunus(GameG_CL15.CurSeiryoku, polist[TargetPoNum].CurSeiryoku, polist[TargetPoNum].Unit[target_part].BaseUnitNum);
                                polist[TargetPoNum].Unit[target_part].SetNoUnit();
                            }
                            break;
                        case TYPE.UNIT_ATTACK_MULTI:
                            {
                                for (int i = 0; i < 2; i++)
                                {
                                    polist[TargetPoNum].Unit[TargetPoPartNum[i]].CurHP = R_TargetUnitHP[i];
                                    if (polist[TargetPoNum].Unit[TargetPoPartNum[i]].CurHP <= 0)
                                    {
                                        GameG_CL15.GetBunus(GameG_CL15.CurSeiryoku, polist[TargetPoNum].CurSeiryoku, polist[TargetPoNum].Unit[TargetPoPartNum[i]].BaseUnitNum);
                                        polist[TargetPoNum].Unit[TargetPoPartNum[i]].SetNoUnit();
                                    }
                                }
                                polist[BasePoNum].Unit[BasePoPartNum].CalcUnitStatusForBattle(true, false);
                                for (int i = 0; i < 2; i++)
                                {
                                    switch (this.R_TargetUnitStatus)
                                    {
                                        case UnitParam.UNIT_STATUS.NORMAL:
                                            break;
                                        case UnitParam.UNIT_STATUS.TURNEND:
                                            polist[BasePoNum].Unit[BasePoPartNum].TurnEnd = 2;
                                            break;
                                        default:
                                            polist[TargetPoNum].Unit[TargetPoPartNum[i]].Status = this.R_TargetUnitStatus;
                                            break;
                                    }
                                }
                                if (R_HealAmount_Base != null)
                                {
                                    for (int c = 0; c < this.R_HealAmount_Base.Length; c++)
                                    {
                                        polist[BasePoNum].Unit[c].CurHP += R_HealAmount_Base[c];
                                    }
                                }

                            }
                            break;
                        case TYPE.UNIT_DIFFENCE:
                            // Counter damage lands on the attacker. A bonus is given only when the
                            // dying attacker does not belong to the current seiryoku.
                            polist[BasePoNum].Unit[BasePoPartNum].CurHP = this.R_BaseUnitHP;
                            if (polist[BasePoNum].Unit[BasePoPartNum].CurHP <= 0)
                            {
                                if (GameG_CL15.CurSeiryoku != polist[BasePoNum].CurSeiryoku)
                                    GameG_CL15.GetBunus(GameG_CL15.CurSeiryoku, polist[TargetPoNum].CurSeiryoku, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum);
                                polist[BasePoNum].Unit[BasePoPartNum].SetNoUnit();
                            }
                            else
                            {
                                // A surviving attacker's target slot, with 2 read as 0, gets its
                                // battle status update.
                                int Target_Part = TargetPoPartNum[0];
                                if (Target_Part == 2)
                                {
                                    Target_Part = 0;
                                }
                                switch (this.R_TargetUnitStatus)
                                {
                                    case UnitParam.UNIT_STATUS.MAKOU:
                                        break;
                                    case UnitParam.UNIT_STATUS.TURNEND:
                                        polist[TargetPoNum].Unit[TargetPoPartNum[0]].TurnEnd = 2;
                                        break;
                                    default:
                                        break;
                                }
                                polist[TargetPoNum].Unit[Target_Part].CalcUnitStatusForBattle(false, false);
                            }
                            break;
                        case TYPE.POINT_DIFFENCE:
                            polist[BasePoNum].Unit[BasePoPartNum].CurHP = this.R_BaseUnitHP;
                            if (polist[BasePoNum].Unit[BasePoPartNum].CurHP <= 0)
                            {
                                polist[BasePoNum].Unit[BasePoPartNum].SetNoUnit();
                            }
                            break;
                        case TYPE.POINT_MOVE_AFTERDIFFENCE:
                        case TYPE.POINT_ATTAKCPOINT_NOUNIT:
                        case TYPE.POINT_ATTACKPOINT:
                            break;
                        // Capture. The target point changes owner first, then the unit is moved in
                        // and its turn ended, and finally the old owner is checked for defeat.
                        case TYPE.LAST_UNITMOVE:
                            {
                                int cur_temp = polist[TargetPoNum].CurSeiryoku;
                                polist[TargetPoNum].CurSeiryoku = polist[BasePoNum].CurSeiryoku;
                                mtask.Func_UnitMove(polist, BasePoNum, BasePoPartNum, TargetPoNum, TargetPoPartNum[0]);
                                // TurnEnd is set to exactly 2 after Func_UnitMove has added 2, so
                                // the moved unit is locked.
                                polist[TargetPoNum].Unit[TargetPoPartNum[0]].TurnEnd = 2;
                                GameG_CL15.CheckSeiryokuGekiha(GameG_CL15.CurSeiryoku, cur_temp);
                            }
                            break;
                        default:
                            Dd_LIB.MsgBox.Show("実装されていない結果処理です：" + Type.ToString());
                            break;
                    }
                }
                /// <summary>
                /// ユニットの振る舞い、防衛戦、攻撃戦のダメージを計算
                /// </summary>
                /// <param name="isattack">攻撃側のダメージ計算：true、防衛側のダメージ計算：false</param>
                /// <param name="ismulti">攻撃先のパートの番号</param>
                /// <param name="polist">マップポイントの情報が入ったリストです</param>
                /// <param name="is_rev_hp">戦闘前の、攻撃する側のユニットのＨＰを変更するときは、trueを入れます
                /// falseなら、配置中の攻撃側ユニットのＨＰを使用します</param>
                /// <param name="rev_hp">is_rev_hpがtrueだった場合に使用するＨＰ</param>
                /// <param name="d_rate">ダメージを１．２５倍などさせるときは、１以外を入力します</param>
                /// <param name="isrenkei">連携時のバトルかどうかを入力します</param>
                /// <returns>ＨＰの値、ダメージ値の順番で返します。</returns>
                public Point CalcDamage(bool isattack, int ismulti, List<MapPoint> polist, bool is_rev_hp, int rev_hp, float d_rate, int baseunit_healamount, bool isrenkei, bool is_areacounter)
                {
                    Point rev_t;
                    rev_t = new Point();
                    //テキストファイルより、防衛力、攻撃力、支配域係数で使用する情報を取得
                    float r_defansu = 1, r_attakcpowerSuu = 1, r_skillsuu = 1, r_finaldamage = 0;
                    int base_hp = 0, r_finalhp = 0;
                    bool isSetDamage0 = false;
                    // The partner slot opposite the attacker.
                    int renkei_part = 0;
                    if (BasePoPartNum == 0)
                    {
                        renkei_part = 1;
                    }
                    // Item values change attacks made by or against the player, and they serve as
                    // the starting multiplier.
                    if (isattack == true && polist[BasePoNum].CurSeiryoku == GameG_CL15.PlayerSeiryoku)
                    {
                        r_attakcpowerSuu = GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Honoo_No_Yubiwa].ItemSyoriCalc();
                    }
                    else if (isattack == true && polist[TargetPoNum].CurSeiryoku == GameG_CL15.PlayerSeiryoku)
                    {
                        r_attakcpowerSuu = GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Sabita_Tokei].ItemSyoriCalc();
                    }

                    // When the original attacker's unit TYPE is 2, an item value is subtracted
                    // from the multiplier for the counter it receives.
                    if (isattack == false && CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum) == 2)
                    {
                        r_attakcpowerSuu -= GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Fushigi_Na_Kirakira].ItemSyoriCalc();
                    }
                    //反撃か、通常ユニット同士のぶつかり合いの場合
                    if (isattack == true && isrenkei == false)
                    {
                        // Direct attack. MAKOU on the attacker gives 1.1 times. SYOUHEKI and
                        // TEPPEKI on the target cut it to 0.6 and 0.25 times unless the attacker's
                        // COUNTER_STRONG is not -1. TYOUTYAKU against a locked target (TurnEnd 2)
                        // gives 1.8 times, and a target with BOUEI data takes fixed damage.
                        int counter_check = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.COUNTER_STRONG, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum);
                        UnitParam.UNIT_STATUS status = polist[BasePoNum].Unit[BasePoPartNum].Status;
                        switch (status)
                        {
                            case UnitParam.UNIT_STATUS.MAKOU:
                                r_attakcpowerSuu *= 1.1f;
                                break;
                        }
                        switch (polist[TargetPoNum].Unit[TargetPoPartNum[ismulti]].Status)
                        {
                            case UnitParam.UNIT_STATUS.SYOUHEKI:
                                if (counter_check == -1)
                                {
                                    r_attakcpowerSuu *= 0.6f;
                                }
                                break;
                            case UnitParam.UNIT_STATUS.TEPPEKI:
                                if (counter_check == -1)
                                {
                                    r_attakcpowerSuu *= 0.25f;
                                }
                                break;
                        }
                        if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYOUTYAKU, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum) == 1)
                        {
                            if (polist[TargetPoNum].Unit[TargetPoPartNum[ismulti]].TurnEnd == 2)
                            {
                                r_attakcpowerSuu *= 1.8f;
                            }
                        }
                        if (isattack == true)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.BOUEI, polist[TargetPoNum].Unit[TargetPoPartNum[ismulti]].BaseUnitNum) != -1)
                            {
                                isSetDamage0 = true;
                            }
                        }

                    }
                    //連携攻撃の場合
                    else if (isrenkei == true)
                    {
                        // Follow-up attack: 0.3 times, shields always apply, and a target with
                        // BOUEI data takes no damage.
                        r_attakcpowerSuu *= 0.3f;
                        int t_temp = TargetPoPartNum[ismulti];
                        if (t_temp == 2)
                        {
                            t_temp = 0;
                        }
                        switch (polist[TargetPoNum].Unit[t_temp].Status)
                        {
                            case UnitParam.UNIT_STATUS.SYOUHEKI:
                                r_attakcpowerSuu *= 0.6f;
                                break;
                            case UnitParam.UNIT_STATUS.TEPPEKI:
                                r_attakcpowerSuu *= 0.25f;
                                break;
                        }
                        int t_temp2 = TargetPoPartNum[ismulti];
                        if (t_temp2 == 2)
                        {
                            t_temp2 = 0;
                        }
                        if (isattack == true)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.BOUEI, polist[TargetPoNum].Unit[t_temp2].BaseUnitNum) != -1)
                            {
                                isSetDamage0 = true;
                            }
                        }

                    }
                    //それ以外場合
                    else
                    {
                        // Counter: shields on the original attacker reduce it. Area counters from
                        // a POINT_ATTACK of 2 are 1.5 times, and 1 is double.
                        switch (polist[BasePoNum].Unit[BasePoPartNum].Status)
                        {
                            case UnitParam.UNIT_STATUS.SYOUHEKI:
                                r_attakcpowerSuu *= 0.6f;
                                break;
                            case UnitParam.UNIT_STATUS.TEPPEKI:
                                r_attakcpowerSuu *= 0.25f;
                                break;
                        }
                        if (is_areacounter == true)
                        {
                            int syuchu_check = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.POINT_ATTACK, polist[BasePoNum].Unit[BasePoPartNum].BaseUnitNum);
                            switch (syuchu_check)
                            {
                                case 2: r_attakcpowerSuu *= 1.5f; break;
                                case 1: r_attakcpowerSuu *= 2; break;
                            }
                        }
                    }
                    // base_t deals the damage and to_t receives it: attacker to target, partner to
                    // target, or target slot (2 read as 0) to attacker.
                    UnitParam base_t;
                    UnitParam to_t;
                    if (isattack == true && isrenkei == false)
                    {
                        base_t = polist[BasePoNum].Unit[BasePoPartNum];
                        to_t = polist[TargetPoNum].Unit[TargetPoPartNum[ismulti]];
                    }
                    else if (isrenkei == true)
                    {
                        base_t = polist[BasePoNum].Unit[renkei_part];
                        int temp = TargetPoPartNum[ismulti];
                        if (temp == 2)
                        {
                            temp = 0;
                        }
                        to_t = polist[TargetPoNum].Unit[temp];
                    }
                    else
                    {
                        if (TargetPoPartNum[ismulti] != 2)
                        {
                            base_t = polist[TargetPoNum].Unit[TargetPoPartNum[ismulti]];
                        }
                        else
                        {
                            base_t = polist[TargetPoNum].Unit[0];
                        }
                        to_t = polist[BasePoNum].Unit[BasePoPartNum];

                    }

                    //相性の計算
                    if (isattack == true)
                    {
                        // Type matchup. A receiver of TYPE 3 takes double from TYPE 2, and from
                        // other types a quarter times an item value. Otherwise a dealer of TYPE 3
                        // deals half to TYPE 2 and is then scaled by another item value.
                        if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, to_t.BaseUnitNum) == 3)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, base_t.BaseUnitNum) == 2)
                            {
                                r_skillsuu *= 2;
                            }
                            else
                            {

                                r_skillsuu /= 4;
                                r_skillsuu *= GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Inazuma_No_Tanken].ItemSyoriCalc();
                            }
                        }
                        else if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, base_t.BaseUnitNum) == 3)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, to_t.BaseUnitNum) == 2)
                            {

                                r_skillsuu /= 2;
                            }
                            r_skillsuu *= GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Bannou_Yaku].ItemSyoriCalc();

                        }
                    }
                    else
                    {
                        // Counters use the same factors but check the dealer's TYPE 3 first, then
                        // the receiver's.
                        if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, base_t.BaseUnitNum) == 3)
                        {
                            int pl_seiryoku = polist[TargetPoNum].CurSeiryoku;
                            int enemy_seiryoku = GameG_CL15.PlayerSeiryoku;
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, to_t.BaseUnitNum) == 2)
                            {
                                r_skillsuu /= 2;
                            }
                            r_skillsuu *= GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Bannou_Yaku].ItemSyoriCalc();

                        }
                        else if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, to_t.BaseUnitNum) == 3)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, base_t.BaseUnitNum) == 2)
                            {
                                r_skillsuu *= 2;
                            }
                            else
                            {

                                r_skillsuu /= 4;
                                r_skillsuu *= GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Inazuma_No_Tanken].ItemSyoriCalc();
                            }
                        }
                    }
                    // The receiver's HP is the map value unless rev_hp is given for a chained
                    // step.
                    base_hp = to_t.CurHP;
                    if (is_rev_hp == true)
                    {
                        base_hp = rev_hp;
                    }
                    if (isSetDamage0 == false)
                    {
                        // The defence factor is 2 - DIFFENCE / 30, times d_rate. Damage = dealer
                        // value × 0.04 × (2 + dealer HP / 6) × defence factor × the multipliers.
                        // For example, ATTACK 30, dealer HP 12, DIFFENCE 15 and all other factors
                        // 1 give 30 × 0.04 × 4 × 1.5 = 7.2, so 7 damage.
                        r_defansu = 2 - (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.DIFFENCE, to_t.BaseUnitNum) / 30f);
                        r_defansu *= d_rate;
                        if (isattack == true)
                        {
                            r_finaldamage = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.ATTACK, base_t.BaseUnitNum) * 0.04f * (2 + base_t.CurHP / 6f) * r_defansu *
                              r_attakcpowerSuu * r_skillsuu;
                        }
                        else
                        {
                            r_finaldamage = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.COUNTER, base_t.BaseUnitNum) * 0.04f * (2 + base_t.CurHP / 6f) * r_defansu *
                                             r_attakcpowerSuu * r_skillsuu;
                        }
                        // The heal is added before the damage is subtracted, and the damage is
                        // truncated to an int.
                        r_finalhp = base_hp + baseunit_healamount - (int)r_finaldamage;
                    }
                    else if (isrenkei == false)
                    {
                        // Target with BOUEI data: a direct hit removes exactly 1 HP, and a
                        // follow-up removes none.
                        r_finaldamage = 1;
                        r_finalhp = base_hp - 1;
                    }
                    else
                    {
                        r_finaldamage = 0;
                        r_finalhp = base_hp;
                    }
                    // HP never goes below 0. The returned damage is not reduced to match.
                    if (r_finalhp < 0)
                    {
                        r_finalhp = 0;
                    }
                    rev_t.X = r_finalhp;
                    rev_t.Y = (int)r_finaldamage;
                    return rev_t;
                }
                public void CalcHeal(int base_po, int base_popart, List<MapPoint> polist, int damage)
                {
                    // MAKOU on the attacker heals the attacker by 40 percent of the damage.
                    // Otherwise a unit with HEAL 1 heals its partner by HEAL_POWER percent, but
                    // only when the partner slot holds a unit. With neither, R_HealAmount_Base
                    // stays null.
                    int heal_type = -1;
                    float power = 0;
                    if (polist[base_po].Unit[base_popart].Status == UnitParam.UNIT_STATUS.MAKOU)
                    {
                        heal_type = 0;
                        power = 0.4f;
                    }
                    else
                    {
                        if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.HEAL, polist[base_po].Unit[base_popart].BaseUnitNum) == 1)
                        {
                            bool power_up = true;
                            if (base_popart == 0)
                            {
                                if (polist[base_po].Unit[1].BaseUnitNum == CL15C.NOUNIT)
                                {
                                    power_up = false;
                                }
                            }
                            else
                            {
                                if (polist[base_po].Unit[0].BaseUnitNum == CL15C.NOUNIT)
                                {
                                    power_up = false;
                                }
                            }
                            if (power_up == true)
                            {
                                heal_type = 1;
                                power = CL15D.GetFloat(CL15D.FORMAT.UNIT, 0, DUNIT.HEAL_POWER, polist[base_po].Unit[base_popart].BaseUnitNum) / 100;
                            }
                        }

                    }
                    if (heal_type == -1)
                    {
                        return;
                    }

                    R_HealAmount_Base = new int[2];
                    for (int i = 0; i < R_HealAmount_Base.Length; i++)
                    {
                        R_HealAmount_Base[i] = 0;
                    }

                    //回復は％回復です。
                    int damagesa = (int)(damage * power);
                    // At least 3 HP are healed. For example, 20 damage at 0.4 heals 8, while 5
                    // damage gives 2, which is raised to 3.
                    if (heal_type != -1 && damagesa <= 3)
                    {
                        damagesa = 3;
                    }
                    switch (heal_type)
                    {
                        //マコウ
                        case 0:
                            // The heal is capped so HP stops at MaxHP, and R_BaseUnitHP records
                            // the healed HP.
                            if (polist[base_po].Unit[base_popart].MaxHP < polist[base_po].Unit[base_popart].CurHP + damagesa)
                            {
                                R_HealAmount_Base[base_popart] = polist[base_po].Unit[base_popart].MaxHP - polist[base_po].Unit[base_popart].CurHP;
                                R_BaseUnitHP = polist[base_po].Unit[base_popart].MaxHP;
                            }
                            else
                            {
                                R_HealAmount_Base[base_popart] = damagesa;
                                R_BaseUnitHP = polist[base_po].Unit[base_popart].CurHP + damagesa;
                            }
                            break;
                        case 1:
                            int renkei_part = 0;
                            if (base_popart == 0)
                            {
                                renkei_part = 1;
                            }
                            if (polist[base_po].Unit[renkei_part].MaxHP < polist[base_po].Unit[renkei_part].CurHP + damagesa)
                            {
                                R_HealAmount_Base[renkei_part] = polist[base_po].Unit[renkei_part].MaxHP - polist[base_po].Unit[renkei_part].CurHP;
                                R_BaseUnitHP = polist[base_po].Unit[renkei_part].MaxHP;
                            }
                            else
                            {
                                R_HealAmount_Base[renkei_part] = damagesa;
                                R_BaseUnitHP = polist[base_po].Unit[renkei_part].CurHP + damagesa;
                            }
                            break;
                    }
                }
                public void Dispose()
                {
                }
                /// <summary>
                /// Empties the counter point list. BattleController.Init calls this for each step
                /// before it clears the list.
                /// </summary>
                public void End()
                {
                    if (CounterPoint != null)
                    {
                        CounterPoint.Clear();
                    }
                    this.Dispose();
                }
            }
        }
        #endregion

        #region 敵の移動先決定、攻撃先決定、ユニット配置先決定に使用するクラス
        /// <summary>
        /// Builds computer orders into E_Order. Each Make method clears the list first, so orders
        /// of different kinds never mix.
        /// </summary>
        public class EnemyThinkController
        {
            public List<EnemyOrder> E_Order;
            public EnemyThinkController()
            {
                E_Order = new List<EnemyOrder>();
            }
            public void InitOrder()
            {
                E_Order.Clear();
            }
            /// <summary>
            /// Creates one UNITSET order per used point of the seiryoku. The constructor stores
            /// importance negated, and the bubble sort puts higher stored values first, so points
            /// with lower Enemy_ImportanceForUnitSet come first. For example, importances 3 and 1
            /// are stored as -3 and -1 and sorted as the point with 1, then the point with 3.
            /// </summary>
            public void MakeUnitSetOrder(int seiryoku, List<MapPoint> po_list)
            {
                this.InitOrder();
                for (int i = 0; i < po_list.Count; i++)
                {
                    //相手の勢力なら順番に追加
                    if (po_list[i].IsUse == true && po_list[i].CurSeiryoku == seiryoku)
                    {
                        this.E_Order.Add(new EnemyOrder(-1, i, -1, -1, po_list[i].Enemy_ImportanceForUnitSet));
                    }
                }
                //並び替え
                for (int i = 0; i < this.E_Order.Count; i++)
                {
                    for (int j = 0; j < (this.E_Order.Count - 1 - i); j++)
                    {
                        if (this.E_Order[j].Importance < this.E_Order[j + 1].Importance)
                        {
                            EnemyOrder temp_order = this.E_Order[j];
                            // Removing at j and inserting at j + 1 swaps the two neighbours.
                            this.E_Order.RemoveAt(j);
                            this.E_Order.Insert(j + 1, temp_order);
                        }
                    }
                }
            }
            /// <summary>
            /// For each used point of the seiryoku with IsNextEnemyPoint set, the first unlocked
            /// unit (slot 0 before slot 1) is sent to the first linked point that also has the
            /// flag, the same owner and a free slot. Points with no such neighbour give no order.
            /// </summary>
            public void MakeUnitMoveOrder(int seiryoku, List<MapPoint> po_list)
            {
                this.InitOrder();
                for (int i = 0; i < po_list.Count; i++)
                {
                    int base_popart = -1;
                    if (po_list[i].IsUse == true && po_list[i].CurSeiryoku == seiryoku && (po_list[i].IsNextEnemyPoint == true))
                    {

                        if (po_list[i].Unit[0].BaseUnitNum != CL15C.NOUNIT && po_list[i].Unit[0].TurnEnd != 2)
                        {
                            base_popart = 0;
                        }
                        else if (po_list[i].Unit[1].BaseUnitNum != CL15C.NOUNIT && po_list[i].Unit[1].TurnEnd != 2)
                        {
                            base_popart = 1;
                        }
                        else
                        {
                            continue;
                        }
                        int tar_po = -1, tar_popart = -1;
                        for (int j = 0; j < po_list[i].NextPointNum.Count; j++)
                        {
                            int cur_po = po_list[i].NextPointNum[j];
                            if (cur_po != -1 && po_list[cur_po].IsNextEnemyPoint == true && po_list[cur_po].CurSeiryoku == seiryoku)
                            {
                                if (po_list[cur_po].Unit[0].BaseUnitNum == CL15C.NOUNIT)
                                {
                                    tar_popart = 0;
                                }
                                else if (po_list[cur_po].Unit[1].BaseUnitNum == CL15C.NOUNIT)
                                {
                                    tar_popart = 1;
                                }
                                if (tar_popart != -1)
                                {
                                    tar_po = cur_po;
                                    break;
                                }
                            }
                        }

                        if (tar_popart != -1)
                        {
                            this.E_Order.Add(new EnemyOrder(tar_po, tar_popart, i, base_popart, -1, -1));
                        }
                    }
                }
            }
            /// <summary>
            /// Orders come from unlocked slots with power above 0 on points whose
            /// Enemy_ImportanceForAttackPoint is above 1.5. A slot only gets an order when its
            /// power is more than half of the target point's Enemy_PointPower, so power 10 passes
            /// against a target of 18 but not against 20.
            /// </summary>
            public void MakeAttackOrder(int seiryoku, int p_seiryoku, List<MapPoint> polist)
            {
                this.InitOrder();
                List<EnemyOrder> order_temp;
                for (int i = 0; i < polist.Count; i++)
                {
                    if (polist[i].IsUse == true && polist[i].CurSeiryoku == seiryoku && polist[i].Enemy_ImportanceForAttackPoint > 1.5f)
                    {
                        for (int j = 0; j < polist[i].Enemy_PointPartPower.Length; j++)
                        {
                            if (polist[i].Enemy_PointPartPower[j] <= 0)
                            {
                                continue;
                            }
                            if (polist[i].Unit[j].TurnEnd != 2)
                            {
                                int target_po = polist[i].Enemy_AttackTargetPoint;
                                if (polist[i].Enemy_PointPartPower[j] > polist[target_po].Enemy_PointPower / 2)
                                    this.E_Order.Add(new EnemyOrder(EnemyOrder.TYPE.ATTACK, i, j, polist[i].Enemy_AttackTargetPoint, polist[i].Enemy_AttackTargetPointPart));
                            }
                        }
                    }
                }
                // Insertion sort by the base point's attack importance, highest first. Equal
                // values keep the order they were found in.
                order_temp = this.E_Order;
                this.E_Order = new List<EnemyOrder>();
                for (int i = 0; i < order_temp.Count; i++)
                {
                    int base_po = order_temp[i].BasePoint;
                    if (i == 0)
                    {
                        this.E_Order.Add(order_temp[0]);
                    }
                    else
                    {
                        for (int j = 0; j < this.E_Order.Count; j++)
                        {
                            int test_po = this.E_Order[j].BasePoint;
                            if (polist[test_po].Enemy_ImportanceForAttackPoint < polist[base_po].Enemy_ImportanceForAttackPoint)
                            {
                                this.E_Order.Insert(j, order_temp[i]);
                                break;
                            }
                            else if (j == (this.E_Order.Count - 1))
                            {
                                this.E_Order.Insert(j + 1, order_temp[i]);
                                break;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// One order. The constructor that is used decides its Type.
            /// </summary>
            public class EnemyOrder
            {
                public enum TYPE
                {
                    MOVE,
                    UNITSET,
                    UNITMOVE,
                    ATTACK,
                }
                public TYPE Type;
                public int OrderCount = (-1);
                public int BasePoint = (-1);
                public int TargetPoint = (-1);
                public int BasePointPart = (-1);
                public int TargetPointPart = (-1);
                public int BaseUnitListNum = -1;
                public float Importance = -1;
                /// <summary>
                /// General form, used for ATTACK orders.
                /// </summary>
                public EnemyOrder(TYPE type, int b_po, int b_popart, int t_po, int t_popart)
                {
                    this.Type = type;
                    this.BasePoint = b_po;
                    this.BasePointPart = b_popart;
                    this.TargetPoint = t_po;
                    this.TargetPointPart = t_popart;
                }
                /// <summary>
                /// UNITSET form. The unit list entry is filled in later, and importance is stored
                /// negated.
                /// </summary>
                public EnemyOrder(int ulist_num, int t_po, int t_popart, int ordercount, float importance)
                {
                    this.Type = TYPE.UNITSET;
                    this.BaseUnitListNum = ulist_num;
                    this.TargetPoint = t_po;
                    this.TargetPointPart = t_popart;
                    this.OrderCount = ordercount;
                    this.Importance = -importance;
                }
                /// <summary>
                /// MOVE form, built by MakeUnitMoveOrder.
                /// </summary>
                public EnemyOrder(int t_po, int t_popart, int base_po, int base_popart, int ordercount, float importance)
                {
                    this.Type = TYPE.MOVE;
                    this.TargetPoint = t_po;
                    this.TargetPointPart = t_popart;
                    this.BasePoint = base_po;
                    this.BasePointPart = base_popart;
                    this.OrderCount = ordercount;
                    this.Importance = importance;
                }
            }
        }

        /// <summary>
        /// 勢力のターン開始時の処理を行い、次の勢力に切り替えます。
        /// </summary>
        /// <returns>次の勢力がプレイヤーならtrue</returns>
        public bool EnemyFunc_Init(ref int cur_seiryoku, int player_seiryoku, List<SeiryokuParam> slist, List<MapPoint> polist)
        {
            // The per-turn income totals restart at 0 for the seiryoku whose turn is ending.
            slist[cur_seiryoku].GetMoney = 0;
            slist[cur_seiryoku].GetShizai = 0;
            // Computer seiryoku earn 0.85 times at GameLevel 0. MAIN computer seiryoku earn 1.5
            // times at GameLevel 4.
            float level_rate = 1;
            if (GameG_CL15.GameLevel == 0 && cur_seiryoku != player_seiryoku)
            {
                level_rate = 0.85f;
            }
            else if (GameG_CL15.GameLevel == 4 && cur_seiryoku != player_seiryoku && GameG_CL15.SeiryokuList[cur_seiryoku].SType == SeiryokuParam.SeiryokuType.MAIN)
            {
                level_rate = 1.5f;
            }
            // Units of the seiryoku whose turn is ending are unlocked, and every unit on every
            // point returns to NORMAL status.
            for (int i = 0; i < polist.Count; i++)
            {
                if (polist[i].CurSeiryoku == cur_seiryoku)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if (polist[i].Unit[j].BaseUnitNum != CL15C.NOUNIT)
                        {
                            polist[i].Unit[j].Status = UnitParam.UNIT_STATUS.NORMAL;
                            polist[i].Unit[j].TurnEnd = 0;
                        }
                    }
                    // Every 4th turn, money is earned from each point's Hatten and capped at 9999.
                    // For example, Hatten 100 at rate 0.85 gives 85.
                    if (GameG_CL15.CurTurn % 4 == 0)
                    {
                        int get_money = (int)(polist[i].Hatten * level_rate);
                        slist[cur_seiryoku].Money += get_money;
                        if (slist[cur_seiryoku].Money > 9999)
                        {
                            slist[cur_seiryoku].Money = 9999;
                        }
                        slist[cur_seiryoku].GetMoney += get_money;
                        if (slist[cur_seiryoku].GetMoney > 9999)
                        {
                            slist[cur_seiryoku].GetMoney = 9999;
                        }
                    }
                    // Every 5th turn Shizai comes from Kaihatsu. Each linked foreign point also
                    // adds a share when Yuukou with its owner is 60 or more: Kaihatsu × (Yuukou -
                    // 60) / 100, at least 1. For example, Kaihatsu 50 gives 10 at Yuukou 80; at
                    // Yuukou 61 it gives 0.5, which truncates to 0 and is raised to 1.
                    if (GameG_CL15.CurTurn % 5 == 0)
                    {
                        slist[cur_seiryoku].Shizai += (int)(polist[i].Kaihatsu * level_rate);
                        if (slist[cur_seiryoku].Shizai > 9999)
                        {
                            slist[cur_seiryoku].Shizai = 9999;
                        }
                        slist[cur_seiryoku].GetShizai += (int)(polist[i].Kaihatsu * level_rate);
                        if (slist[cur_seiryoku].GetShizai > 9999)
                        {
                            slist[cur_seiryoku].GetShizai = 9999;
                        }
                        // Exactly four link slots are read for each point.
                        for (int j = 0; j < 4; j++)
                        {
                            int next = polist[i].NextPointNum[j];
                            if (next != -1 && polist[next].IsUse && polist[next].CurSeiryoku != cur_seiryoku && GameG_CL15.SeiryokuList[cur_seiryoku].YuukouList[polist[next].CurSeiryoku] >= 60)
                            {
                                int get_shizai = (int)(polist[next].Kaihatsu * ((GameG_CL15.SeiryokuList[cur_seiryoku].YuukouList[polist[next].CurSeiryoku] - 60) / 100f));
                                if (get_shizai == 0)
                                {
                                    get_shizai = 1;
                                }
                                slist[cur_seiryoku].Shizai += (int)(get_shizai * level_rate);
                                if (slist[cur_seiryoku].Shizai > 9999)
                                {
                                    slist[cur_seiryoku].Shizai = 9999;
                                }
                                slist[cur_seiryoku].GetShizai += (int)(get_shizai * level_rate);
                                if (slist[cur_seiryoku].GetShizai > 9999)
                                {
                                    slist[cur_seiryoku].GetShizai = 9999;
                                }
                            }
                        }
                    }
                    // Guard rises by 1 per turn until it reaches 100.
                    if (polist[i].Guard != 100)
                    {
                        polist[i].Guard++;
                    }
                }
                else
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if (polist[i].Unit[j].BaseUnitNum != CL15C.NOUNIT)
                        {
                            polist[i].Unit[j].Status = UnitParam.UNIT_STATUS.NORMAL;
                        }
                    }
                }
            }
            // Unit and naisei costs are updated with ChangeDstRate(false) once at each turn end.
            for (int i = 0; i < slist[cur_seiryoku].UnitList.Count; i++)
            {
                slist[cur_seiryoku].UnitList[i].ChangeDstRate(false);
            }
            for (int i = 0; i < slist[cur_seiryoku].NaiseiList.Count; i++)
            {
                slist[cur_seiryoku].NaiseiList[i].ChangeDstRate(false);
            }
            // Seiryoku take turns in list order. After the last one, index 0 starts a new round
            // and every Yuukou below 50 rises by 1.
            cur_seiryoku = cur_seiryoku + 1;
            if (cur_seiryoku >= slist.Count)
            {
                cur_seiryoku = 0;
                for (int i = 0; i < GameG_CL15.SeiryokuList.Count; i++)
                {
                    for (int j = 0; j < GameG_CL15.SeiryokuList[i].YuukouList.Count; j++)
                    {
                        if (GameG_CL15.SeiryokuList[i].YuukouList[j] < 50)
                        {
                            GameG_CL15.SeiryokuList[i].YuukouList[j] += 1;
                        }
                    }
                }
            }
            // Units of the next seiryoku that are not confused are unlocked, but TYPE 3 units stay
            // as they are during turn 0.
            for (int i = 0; i < polist.Count; i++)
            {
                if (polist[i].CurSeiryoku == cur_seiryoku)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if (polist[i].Unit[j].BaseUnitNum != CL15C.NOUNIT && polist[i].Unit[j].Status != UnitParam.UNIT_STATUS.CONFUSE)
                        {
                            if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, polist[i].Unit[j].BaseUnitNum) != 3)
                            {
                                polist[i].Unit[j].TurnEnd = 0;
                            }
                            else if (GameG_CL15.CurTurn != 0)
                            {
                                polist[i].Unit[j].TurnEnd = 0;
                            }
                        }
                    }
                }
            }
            // The turn counters rise when the player comes up, wrapping from 999 back to 1. The
            // per-turn limits on Makousyou placing and item use are cleared.
            if (cur_seiryoku == player_seiryoku)
            {
                GameG_CL15.CurTotalTurn++;
                GameG_CL15.CurTurn++;
                if (GameG_CL15.CurTurn > 999)
                {
                    GameG_CL15.CurTotalTurn = 1;
                    GameG_CL15.CurTurn = 1;
                }
                GameG_CL15.Makousyou_AreadySet = 0;
                for (int i = 0; i < GameG_CL15.ItemList.Length; i++)
                {
                    GameG_CL15.ItemList[i].UseFlag = 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 敵の思考に使用するポイント、勢力の情報を計算します。
        /// </summary>
        public void EnemyFunc_CalcCurrentData(int seiryoku, bool isfor_attack)
        {
            // Each pass runs over every point before the next pass starts, so later passes see
            // fresh values for all points. Enemy_5 calls this before each round of orders.
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                GameG_CL15.MapPoList[i].CalcPointPower();
            }
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                GameG_CL15.MapPoList[i].CalcPointPower_WithSurround();
            }
            Func_CalcSeiryokuPower();
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                GameG_CL15.MapPoList[i].CheckSurrounding(GameG_CL15.CurSyahon, GameG_CL15.SeiryokuList, GameG_CL15.MapPoList);
            }
            Func_CalcSeiryokuTarget();
            // For attacks only the attack importance is worked out; otherwise the unit-set
            // importance is.
            if (isfor_attack)
            {
                for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
                {
                    GameG_CL15.MapPoList[i].CalcImportanceForAttack(seiryoku, GameG_CL15.MapPoList);
                }
                return;
            }
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                GameG_CL15.MapPoList[i].CalcImportanceForUnitSet(seiryoku);
            }
        }

        /// <summary>
        /// 敵ユニットの移動を行います。
        /// </summary>
        /// <returns>移動したユニットがあればtrue</returns>
        public bool EnemyFunc_UnitMove(int seiryoku, SeiryokuParam sdata, List<MapPoint> polist)
        {
            bool is_moved = false;
            E_Think.MakeUnitMoveOrder(seiryoku, GameG_CL15.MapPoList);
            for (int i = 0; i < E_Think.E_Order.Count; i++)
            {
                EnemyThinkController.EnemyOrder order = E_Think.E_Order[i];
                // The target slot is checked again when the order runs, since an earlier order in
                // the same list may have filled it.
                if (polist[order.TargetPoint].Unit[order.TargetPointPart].BaseUnitNum == CL15C.NOUNIT)
                {
                    Func_UnitMove(polist, order.BasePoint, order.BasePointPart, order.TargetPoint, order.TargetPointPart);
                    is_moved = true;
                }
            }
            return is_moved;
        }

        /// <summary>
        /// 敵ユニットの配置を行います。
        /// </summary>
        public void EnemyFunc_SetUnit(int seiryoku, SeiryokuParam sdata, List<MapPoint> polist)
        {
            List<UnitParam> unit_list = sdata.UnitList;
            E_Think.MakeUnitSetOrder(seiryoku, GameG_CL15.MapPoList);
            // Spending stops once money falls below half of what it was at the start, or when the
            // chosen unit costs more than is left. For example, starting with 1000, placing stops
            // once 499 or less remains.
            int start_money = sdata.Money;
            for (int i = 0; i < E_Think.E_Order.Count; i++)
            {
                int list_num = -1;
                int unit_num = -1;
                // BaseUnitListNum is read from the order after CheckSetUnitFromList returns true.
                if (sdata.CheckSetUnitFromList(polist[E_Think.E_Order[i].TargetPoint], E_Think.E_Order[i], seiryoku))
                {
                    list_num = E_Think.E_Order[i].BaseUnitListNum;
                    unit_num = unit_list[list_num].CurUnitNum;
                    if (sdata.Money < start_money / 2 || unit_list[E_Think.E_Order[i].BaseUnitListNum].CurDst > sdata.Money)
                    {
                        break;
                    }
                    // With the map's KUROIKIRI_HASSEI_RATE chance, an empty target slot gets a
                    // random unit instead, numbered from UNIT_MAKOUSYOU_END + 1 with
                    // KUROIKIRI_MAXNUM + 1 passed as the upper bound. Its HP is the map's value
                    // less an item value, and at least 15.
                    bool is_kuroikiri = Dd_LIB.DdFunc.GetRandomTrue(CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.KUROIKIRI_HASSEI_RATE, GameG_CL15.CurSyahon));
                    if (polist[E_Think.E_Order[i].TargetPoint].Unit[E_Think.E_Order[i].TargetPointPart].BaseUnitNum == CL15C.NOUNIT && is_kuroikiri)
                    {
                        int kuroikiri_num = Dd_LIB.DdFunc.GetRandomNum(CL15C.UNIT_MAKOUSYOU_END + 1, CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.KUROIKIRI_MAXNUM, GameG_CL15.CurSyahon) + 1);
                        int kuroikiri_hp = CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.KUROIKIRI_HP, GameG_CL15.CurSyahon);
                        kuroikiri_hp -= (int)GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Taiyou_No_Kagami].ItemSyoriCalc();
                        if (kuroikiri_hp < 15)
                        {
                            kuroikiri_hp = 15;
                        }
                        CL16G.MapPoCont.SetUnit(E_Think.E_Order[i].TargetPoint, E_Think.E_Order[i].TargetPointPart, kuroikiri_num, kuroikiri_hp, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                    }
                    else
                    {
                        CL16G.MapPoCont.SetUnit(E_Think.E_Order[i].TargetPoint, E_Think.E_Order[i].TargetPointPart, unit_num, unit_list[list_num].GetKoyouHP(GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku, null), true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                    }
                    // The chosen list unit's cost is paid in either case.
                    sdata.Money -= unit_list[list_num].CurDst;
                    sdata.UnitList[list_num].ChangeDstRate(true);
                }
            }
        }

        /// <summary>
        /// 引数に応じて、移動、ユニット配置、攻撃した場合はその処理を行います。
        /// </summary>
        public int EnemyFunc_Attack(int syahon, int seiryoku, int move_x, int move_y, List<MapPoint> polist, List<SeiryokuParam> slist, bool isafter_moving)
        {
            int p_seiryoku;
            if (isafter_moving == false)
            {
                // Returns -1 when there are no attack orders. If the first order targets the
                // player, the map scroll starts and 1 is returned; the battle is planned after the
                // scroll. Against another computer seiryoku the battle is planned and applied at
                // once, and 0 is returned.
                this.E_Think.MakeAttackOrder(seiryoku, GameG_CL15.PlayerSeiryoku, GameG_CL15.MapPoList);
                if (this.E_Think.E_Order.Count == 0)
                {
                    return -1;
                }
                p_seiryoku = polist[this.E_Think.E_Order[0].TargetPoint].CurSeiryoku;
                if (p_seiryoku == GameG_CL15.PlayerSeiryoku)
                {
                    CL16G.MapMoveCont.SetMove(move_x, move_y, this.E_Think.E_Order[0].TargetPoint, polist);
                    return 1;
                }
                else
                {
                    this.B_Cont.SetParam(slist[seiryoku], slist[p_seiryoku], this.E_Think.E_Order[0].BasePoint, this.E_Think.E_Order[0].BasePointPart,
                      this.E_Think.E_Order[0].TargetPoint, this.E_Think.E_Order[0].TargetPointPart, GameG_CL15.MapPoList);
                    this.B_Cont.SetResult_ForEnemyBattle();

                    return 0;
                }
            }
            else
            {
                // After the scroll the first stored order is used again. The battle is only
                // planned here and played by EffectCalc, and 2 is returned.
                p_seiryoku = polist[this.E_Think.E_Order[0].TargetPoint].CurSeiryoku;
                this.B_Cont.SetParam(slist[seiryoku], slist[p_seiryoku], this.E_Think.E_Order[0].BasePoint, this.E_Think.E_Order[0].BasePointPart,
                    this.E_Think.E_Order[0].TargetPoint, this.E_Think.E_Order[0].TargetPointPart, GameG_CL15.MapPoList);
                return 2;
            }
        }

        /// <summary>
        /// 支配域係数を求める関数です。ポイントも数値に入れ込みます。
        /// 支配域係数０：中枢、敵本丸
        /// 支配域係数１：支配域の一部、直前、前線
        /// 支配域係数：２：支配域の一部、直前、後方
        /// </summary>
        public void Func_CalcSeiryokuPower()
        {
            // Power = Money + 50 for each owned point + 1.5 × CurHP of each unit, truncated per
            // unit. For example, 300 money, 4 points and units at 20 and 10 HP give 300 + 200 + 30
            // + 15 = 545.
            for (int i = 0; i < CL15C.NUM_SEIRYOKU; i++)
            {
                GameG_CL15.SeiryokuList[i].Enemy_Power = GameG_CL15.SeiryokuList[i].Money;
            }
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                int cur_seiryoku = GameG_CL15.MapPoList[i].CurSeiryoku;
                if (cur_seiryoku != -1)
                {
                    GameG_CL15.SeiryokuList[cur_seiryoku].Enemy_Power += 50;
                    for (int j = 0; j < GameG_CL15.MapPoList[i].Unit.Length; j++)
                    {
                        if (GameG_CL15.MapPoList[i].Unit[j].BaseUnitNum != CL15C.NOUNIT)
                        {
                            GameG_CL15.SeiryokuList[cur_seiryoku].Enemy_Power += (int)(GameG_CL15.MapPoList[i].Unit[j].CurHP * 1.5f);
                        }
                    }
                }
            }

        }

        public void Func_CalcSeiryokuTarget()
        {
            this.E_AttackTargetSeiryokuList.Clear();
            this.E_YuukouTargetSeiryokuList.Clear();

            // When Shizai is short, the seiryoku picks friendship targets instead of attack
            // targets.
            bool is_takuwae = !IsEnoughShizai(GameG_CL15.CurSeiryoku);

            // Neighbouring seiryoku of the current one, without duplicates, sorted strongest
            // first. A new one goes before the first entry with equal or lower power.
            List<int> seiryoku_list = new List<int>();
            //自分の勢力ポイントに隣接している他勢力を、勢力の強い順に並べる
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                if (GameG_CL15.MapPoList[i].IsUse == true)
                {
                    if (GameG_CL15.MapPoList[i].CurSeiryoku == GameG_CL15.CurSeiryoku)
                    {
                        for (int j = 0; j < GameG_CL15.MapPoList[i].NextPointNum.Count; j++)
                        {
                            if (GameG_CL15.MapPoList[i].NextPointNum[j] != -1 && GameG_CL15.MapPoList[GameG_CL15.MapPoList[i].NextPointNum[j]].IsUse == true)
                            {
                                int target_seiryoku = GameG_CL15.MapPoList[GameG_CL15.MapPoList[i].NextPointNum[j]].CurSeiryoku;
                                if (target_seiryoku == GameG_CL15.CurSeiryoku)
                                {
                                    continue;
                                }
                                bool is_add = true;
                                for (int k = 0; k < seiryoku_list.Count; k++)
                                {
                                    if (seiryoku_list[k] == target_seiryoku)
                                    {
                                        is_add = false;
                                        break;
                                    }
                                }
                                if (is_add == true)
                                {
                                    if (seiryoku_list.Count == 0)
                                    {
                                        seiryoku_list.Add(target_seiryoku);
                                        continue;
                                    }
                                    else
                                    {
                                        for (int k = 0; k < seiryoku_list.Count; k++)
                                        {
                                            if (GameG_CL15.SeiryokuList[seiryoku_list[k]].Enemy_Power <= GameG_CL15.SeiryokuList[target_seiryoku].Enemy_Power)
                                            {
                                                seiryoku_list.Insert(k, target_seiryoku);
                                                break;
                                            }
                                            else if (k == (seiryoku_list.Count - 1))
                                            {
                                                seiryoku_list.Add(target_seiryoku);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Saving: neighbours with Yuukou of 40 or more become friendship targets, strongest
            // first, and no attack targets are set.
            if (is_takuwae)
            {
                for (int i = 0; i < seiryoku_list.Count; i++)
                {
                    var sdata = GameG_CL15.SeiryokuList[seiryoku_list[i]];
                    if (GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku].YuukouList[seiryoku_list[i]] >= 40)
                    {
                        if (E_YuukouTargetSeiryokuList.Count == 0)
                        {
                            E_YuukouTargetSeiryokuList.Add(seiryoku_list[i]);
                            continue;
                        }
                        for (int j = 0; j < E_YuukouTargetSeiryokuList.Count; j++)
                        {
                            if (GameG_CL15.SeiryokuList[E_YuukouTargetSeiryokuList[j]].Enemy_Power <= sdata.Enemy_Power)
                            {
                                E_YuukouTargetSeiryokuList.Insert(j, seiryoku_list[i]);
                                break;
                            }
                            else if (j == (E_YuukouTargetSeiryokuList.Count - 1))
                            {
                                E_YuukouTargetSeiryokuList.Add(seiryoku_list[i]);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // A single neighbour is always the attack target.
                if (seiryoku_list.Count == 1)
                {
                    this.E_AttackTargetSeiryokuList.Add(seiryoku_list[0]);
                }
                else if (seiryoku_list.Count >= 2)
                {
                    // With two or more neighbours, each is ranked by Enemy_Power × Yuukou / 100,
                    // lowest first, and only Count / 2 are kept as attack targets; the rest move
                    // to the friendship list as they are pushed out. For example, with weighted
                    // values 50, 20, 80 and 10, two are kept, 10 and 20, and the friendship list
                    // gets 80, then 50.
                    int synchu_count = seiryoku_list.Count / 2;
                    List<float> power_list = new List<float>();
                    {
                        for (int i = 0; i < seiryoku_list.Count; i++)
                        {
                            var sdata = GameG_CL15.SeiryokuList[seiryoku_list[i]];
                            float yuukou_suuji = ((float)GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku].YuukouList[seiryoku_list[i]]) / 100.0f;
                            float enemypower = (float)(sdata.Enemy_Power * yuukou_suuji);
                            if (E_AttackTargetSeiryokuList.Count == 0)
                            {
                                E_AttackTargetSeiryokuList.Add(seiryoku_list[i]);
                                power_list.Add(enemypower);
                            }
                            else
                            {
                                for (int j = 0; j < E_AttackTargetSeiryokuList.Count; j++)
                                {
                                    if (power_list[j] > enemypower)
                                    {
                                        E_AttackTargetSeiryokuList.Insert(j, seiryoku_list[i]);
                                        power_list.Insert(j, enemypower);
                                        break;
                                    }
                                    else if (j == (E_AttackTargetSeiryokuList.Count - 1))
                                    {
                                        E_AttackTargetSeiryokuList.Add(seiryoku_list[i]);
                                        power_list.Add(enemypower);
                                        break;
                                    }
                                }
                            }
                            while (E_AttackTargetSeiryokuList.Count > synchu_count)
                            {
                                this.E_YuukouTargetSeiryokuList.Add(this.E_AttackTargetSeiryokuList[this.E_AttackTargetSeiryokuList.Count - 1]);
                                this.E_AttackTargetSeiryokuList.RemoveAt(this.E_AttackTargetSeiryokuList.Count - 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 内政を一回行います。
        /// </summary>
        /// <param name="seiryoku"></param>
        public void Naisei(int seiryoku)
        {
            SeiryokuParam s_data = GameG_CL15.SeiryokuList[seiryoku];

            // The spending budget is a fifth of the current Shizai.
            int s_temp = (GameG_CL15.SeiryokuList[seiryoku].Shizai / 5);
            bool is_takuwae = !IsEnoughShizai(seiryoku);

            int n_count = 0;
            List<int> temple = new List<int>();
            List<float> tempsort = new List<float>();
            List<float> tempvalue = new List<float>();
            // A seiryoku with no used points does nothing.
            if (SearchPoint(seiryoku, -1, SEARCH_CONDITION.ALL_SEIRYOKU_POINT).Count == 0)
            {
                return;
            }
            for (int t = 0; t < s_data.NaiseiList.Count; t++)
            {
                // Cheaper entries score higher, at 1 / cost. When saving, MATCHI_KAIHATU is
                // doubled, KAITAKU tripled, and both unit types set to 0; otherwise both unit
                // types are doubled. For example, a cost of 20 scores 0.05, or 0.15 for KAITAKU
                // while saving.
                float naisei_score = 1f / s_data.NaiseiList[t].CurDst;
                if (is_takuwae == true)
                {
                    switch (s_data.NaiseiList[t].Type)
                    {
                        case NaiseiParam.NAISEI_TYPE.MATCHI_KAIHATU:
                            naisei_score *= 2;
                            break;
                        case NaiseiParam.NAISEI_TYPE.KAITAKU:
                            naisei_score *= 3;
                            break;
                        case NaiseiParam.NAISEI_TYPE.BOUEI:
                            naisei_score = 0;
                            break;
                        case NaiseiParam.NAISEI_TYPE.SYUBIHEI:
                            naisei_score = 0;
                            break;
                    }

                }
                else
                {
                    switch (s_data.NaiseiList[t].Type)
                    {
                        case NaiseiParam.NAISEI_TYPE.BOUEI:
                            naisei_score *= 2;
                            break;
                        case NaiseiParam.NAISEI_TYPE.SYUBIHEI:
                            naisei_score *= 2;
                            break;
                    }
                }
                tempvalue.Add(naisei_score);
            }
            // Indexes are sorted by score, highest first, and equal scores keep list order.
            for (int i = 0; i < tempvalue.Count; i++)
            {
                if (i == 0)
                {
                    temple.Add(i);
                    tempsort.Add(tempvalue[i]);
                    continue;
                }
                for (int j = 0; j < temple.Count; j++)
                {
                    if (tempsort[j] < tempvalue[i])
                    {
                        temple.Insert(j, i);
                        tempsort.Insert(j, tempvalue[i]);
                        break;
                    }
                    else if (j == (temple.Count - 1))
                    {
                        temple.Add(i);
                        tempsort.Add(tempvalue[i]);
                        break;
                    }
                }
            }
            for (; n_count < temple.Count; n_count++)
            {
                NaiseiParam np = s_data.NaiseiList[temple[n_count]];
                // Each step needs Shizai of at least cost + 20, and the loop stops once the budget
                // has gone below 0. For example, with Shizai 200 the budget is 40. A cost of 30
                // leaves 10 and the loop goes on; the next cost of 30 leaves -20, and the loop
                // ends at the following check.
                if (s_data.Shizai < (np.CurDst + 20) || s_temp < 0)
                {
                    break;
                }
                int sentaku_po = -1;
                List<int> search_list = new List<int>();
                switch (np.Type)
                {
                    // The development types pick a random own point with no foreign neighbour, or
                    // any own point when every one borders another owner.
                    case NaiseiParam.NAISEI_TYPE.TOSHI_KAIHATU:
                        search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.NEXT_NOT_ENEMY_POINT);
                        if (search_list.Count >= 1)
                        {
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        else
                        {
                            search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.ALL_SEIRYOKU_POINT);
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        break;
                    case NaiseiParam.NAISEI_TYPE.MATCHI_KAIHATU:
                        search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.NEXT_NOT_ENEMY_POINT);
                        if (search_list.Count >= 1)
                        {
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        else
                        {
                            search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.ALL_SEIRYOKU_POINT);
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        break;
                    case NaiseiParam.NAISEI_TYPE.KAITAKU:
                        search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.NEXT_NOT_ENEMY_POINT);
                        if (search_list.Count >= 1)
                        {
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        else
                        {
                            search_list = SearchPoint(seiryoku, -1, SEARCH_CONDITION.ALL_SEIRYOKU_POINT);
                            sentaku_po = search_list[Dd_LIB.DdFunc.GetRandomNum(0, search_list.Count)];
                        }
                        break;
                    // The unit types place their unit in the slot from CheckNaiseiUnitPoint, with
                    // the same unit numbers and HP as the player's placement in Main_4.
                    case NaiseiParam.NAISEI_TYPE.BOUEI:
                        Point bouei_point = this.CheckNaiseiUnitPoint();
                        if (bouei_point.X != -1)
                        {
                            sentaku_po = bouei_point.X;
                            CL16G.MapPoCont.SetUnit(bouei_point.X, bouei_point.Y, 33, 2, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                        }
                        break;
                    case NaiseiParam.NAISEI_TYPE.SYUBIHEI:
                        Point syubihei_point = this.CheckNaiseiUnitPoint();
                        if (syubihei_point.X != -1)
                        {
                            sentaku_po = syubihei_point.X;
                            CL16G.MapPoCont.SetUnit(syubihei_point.X, syubihei_point.Y, 34, 30, true, GameG_CL15.CurSeiryoku, GameG_CL15.PlayerSeiryoku);
                        }
                        break;
                }
                // The naisei is recorded and paid for only when a point was found, so a placement
                // that finds no slot costs nothing.
                if (sentaku_po != -1)
                {
                    CL16G.MapPoCont.SetNaisei(sentaku_po, (int)np.Type, seiryoku);
                    GameG_CL15.SeiryokuList[seiryoku].Shizai -= GameG_CL15.SeiryokuList[seiryoku].NaiseiList[temple[n_count]].CurDst;
                    GameG_CL15.SeiryokuList[seiryoku].NaiseiList[temple[n_count]].ChangeDstRate(true);
                    s_temp -= np.CurDst;
                }
            }
        }
        /// <summary>
        /// 配置できるユニットがない場所があるか
        /// </summary>
        /// <returns></returns>
        public Point CheckNaiseiUnitPoint()
        {
            // Returns (-1, -1) when no point fits.
            Point point_retrun = new Point(-1, -1);
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                MapPoint mp_temp = GameG_CL15.MapPoList[i];
                if (mp_temp.CurSeiryoku == GameG_CL15.CurSeiryoku)
                {
                    if (mp_temp.Unit[0].BaseUnitNum == CL15C.NOUNIT || mp_temp.Unit[1].BaseUnitNum == CL15C.NOUNIT)
                    {
                        // power starts again at 0 for each point. A point therefore qualifies when
                        // any of its Enemy_PowerRatio_Surrond values is below 0, and the last such
                        // point in list order is kept.
                        float power = 0;
                        for (int j = 0; j < mp_temp.Enemy_PowerRatio_Surrond.Length; j++)
                        {
                            if (power > mp_temp.Enemy_PowerRatio_Surrond[j])
                            {
                                power = mp_temp.Enemy_PowerRatio_Surrond[j];
                                point_retrun.X = i;
                            }
                        }

                    }
                }
            }
            // Slot choice: a random 0 or 1 when both slots are empty, otherwise the empty one.
            if (point_retrun.X != -1)
            {
                MapPoint point_retrun_temp = GameG_CL15.MapPoList[point_retrun.X];
                if (point_retrun_temp.Unit[0].BaseUnitNum == CL15C.NOUNIT && point_retrun_temp.Unit[1].BaseUnitNum == CL15C.NOUNIT)
                {
                    point_retrun.Y = Dd_LIB.DdFunc.GetRandomNum(0, 2);
                }
                else if (point_retrun_temp.Unit[0].BaseUnitNum == CL15C.NOUNIT)
                {
                    point_retrun.Y = 0;
                }
                else
                {
                    point_retrun.Y = 1;
                }
            }
            return point_retrun;
        }
        /// <summary>
        /// 占領しているポイント数を返します
        /// </summary>
        /// <param name="seiryoku">勢力</param>
        /// <returns></returns>
        public int GetPointNum(int seiryoku)
        {
            // Counts points owned by the seiryoku whether or not IsUse is set.
            int num = 0;
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                if (GameG_CL15.MapPoList[i].CurSeiryoku == seiryoku)
                {
                    num++;
                }
            }
            return num;
        }
        #endregion

        /// <summary>
        /// アイテムの番号を入力した場合、それに合わせてアイテムを増やす処理を行います。
        /// </summary>
        /// <param name="item_snum">アイテム番号</param>
        public void Func_GetItem(int item_snum)
        {
            if (GameG_CL15.ItemList[item_snum].DataSNum != item_snum)
            {
                Dd_LIB.MsgBox.Show("アイテム番号が不正です");
            }
                // Raises the item's Level by 1 and shows a pickup message in the info frame.
                GameG_CL15.ItemList[item_snum].Level++;
                CL16G.MI.SetInfoWakuMessage(GameG_CL15.ItemList[item_snum].Name + "を入手しました。", true);
        }

        /// <summary>
        /// 資材が足りているかを返します。
        /// </summary>
        public bool IsEnoughShizai(int seiryoku)
        {
            // Reads GameG_CL15.CurSeiryoku. Shizai counts as enough when it is at least 20 and at
            // least 8 for each used owned point. For example, 6 points need 48.
            if (GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku].Shizai < 20)
            {
                return false;
            }
            int point_num = 0;
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                if (GameG_CL15.MapPoList[i].IsUse == true && GameG_CL15.MapPoList[i].CurSeiryoku == GameG_CL15.CurSeiryoku)
                {
                    point_num++;
                }
            }
            if (GameG_CL15.SeiryokuList[GameG_CL15.CurSeiryoku].Shizai < point_num * 8)
            {
                return false;
            }
            return true;
        }

        /// <param name="syahon">シャホンの番号(０から)</param>
        /// <param name="po1">ポイント１の番号</param>
        /// <param name="po2">ポイント２の番号</param>
        private bool Func_CheckIsRinsetu(int syahon, int po1, int po2)
        {
            // Looks only at po1's four link columns in the map table for the syahon, so the result
            // depends on po1's links listing po2.
            for (int i = 0; i < 4; i++)
            {
                if (CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.LINK_0 + i, po1) == po2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ユニット移動、交換の処理を行います。
        /// </summary>
        public void Func_UnitMove(List<MapPoint> po_list, int po1, int popart1, int po2, int popart2)
        {
            // Copies the unit into the target slot and clears the source slot, then adds 2 to the
            // moved unit's TurnEnd. A unit that arrives with TurnEnd 0 ends at 2, the value that
            // marks a unit as locked throughout this class.
            po_list[po2].Unit[popart2].Copy(po_list[po1].Unit[popart1]);
            po_list[po1].Unit[popart1].SetNoUnit();
            po_list[po2].Unit[popart2].TurnEnd += 2;
        }
        /// <summary>
        /// プレイヤーの目的達成処理を行います。
        /// </summary>
        /// <param name="mode">ゲームの種類</param>
        /// <returns>目的を達成したか</returns>
        public bool Func_IsClear(GAMEMODE mode)
        {
            // TOP clears with as many points as the strongest enemy. The turn modes need the limit
            // passed and strictly more points. ALL needs at least one point with every enemy at 0.
            int enemy_max_point;
            int my_point = this.Func_CurSeiryokuPointStatus(out enemy_max_point);
            switch (mode)
            {
                case GAMEMODE.TOP:
                    if (my_point >= enemy_max_point)
                    {
                        return true;
                    }
                    break;
                case GAMEMODE.TURN_50:
                    if (GameG_CL15.CurTurn > 50 && my_point > enemy_max_point)
                    {
                        return true;
                    }
                    break;
                case GAMEMODE.TURN_100:
                    if (GameG_CL15.CurTurn > 100 && my_point > enemy_max_point)
                    {
                        return true;
                    }
                    break;
                case GAMEMODE.TURN_150:
                    if (GameG_CL15.CurTurn > 150 && my_point > enemy_max_point)
                    {
                        return true;
                    }
                    break;
                case GAMEMODE.ALL:
                    if (my_point != 0 && enemy_max_point == 0)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// 現在の勢力のポイント数を引数で入力したint型のポインタ先に入れ込みます
        /// </summary>
        /// <param name="enemy_max_point">敵勢力の中でもっとも多いポイント数</param>
        /// <returns></returns>
        public int Func_CurSeiryokuPointStatus(out int enemy_max_point)
        {
            // Counts owned points per seiryoku and ignores unowned ones. For example, counts [3,
            // 5, 2] with the player at 0 give 3 for the player and 5 as the enemy maximum.
            int[] temp = new int[GameG_CL15.SeiryokuList.Count];
            int temp_max;
            temp_max = 0;
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = 0;
            }
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                if (GameG_CL15.MapPoList[i].CurSeiryoku != -1)
                    temp[GameG_CL15.MapPoList[i].CurSeiryoku]++;
            }
            for (int i = 0; i < temp.Length; i++)
            {
                if (i != GameG_CL15.PlayerSeiryoku)
                {
                    if (temp_max < temp[i])
                    {
                        temp_max = temp[i];
                    }
                }
            }
            int temp_my_point = temp[GameG_CL15.PlayerSeiryoku];
            enemy_max_point = temp_max;
            return temp_my_point;
        }

        public enum SEARCH_CONDITION
        {
            ALL_SEIRYOKU_POINT,
            NEXT_ENEMY_POINT,
            NEXT_NOT_ENEMY_POINT,
            ENEMY_POINT_NEXT_TO_MYPOINT
        }
        /// <summary>
        /// 引数で入力した条件に応じて、マップポイントリストで条件が当たったマップポイントの番号を記録したListを返します。
        /// </summary>
        /// <param name="snum1">勢力番号１</param>
        /// <param name="snum2">勢力番号２</param>
        /// <param name="condition">検索条件</param>
        /// <returns></returns>
        public List<int> SearchPoint(int snum1, int snum2, SEARCH_CONDITION condition)
        {
            List<int> rlist;
            rlist = new List<int>();
            // Only points with IsUse set are considered.
            for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
            {
                if (GameG_CL15.MapPoList[i].IsUse == true)
                {
                    switch (condition)
                    {
                        // ALL_SEIRYOKU_POINT: every point owned by snum1.
                        case SEARCH_CONDITION.ALL_SEIRYOKU_POINT:
                            if (GameG_CL15.MapPoList[i].CurSeiryoku != snum1)
                            {
                                continue;
                            }
                            rlist.Add(i);
                            break;
                        // NEXT_ENEMY_POINT: points of snum1 with at least one linked point of a
                        // different owner, unowned points included.
                        case SEARCH_CONDITION.NEXT_ENEMY_POINT:
                            if (GameG_CL15.MapPoList[i].CurSeiryoku != snum1)
                            {
                                continue;
                            }
                            else
                            {
                                bool is_next_enemy = false;
                                for (int j = 0; j < GameG_CL15.MapPoList[i].NextPointNum.Count; j++)
                                {
                                    int next = GameG_CL15.MapPoList[i].NextPointNum[j];
                                    if (next != -1)
                                    {
                                        if (GameG_CL15.MapPoList[next].CurSeiryoku != snum1)
                                        {
                                            rlist.Add(i);
                                            is_next_enemy = true;
                                            break;
                                        }
                                    }
                                }
                                if (is_next_enemy == true)
                                {
                                    continue;
                                }
                            }
                            break;
                        // NEXT_NOT_ENEMY_POINT: points of snum1 whose linked points all belong to
                        // snum1.
                        case SEARCH_CONDITION.NEXT_NOT_ENEMY_POINT:
                            if (GameG_CL15.MapPoList[i].CurSeiryoku != snum1)
                            {
                                continue;
                            }
                            else
                            {
                                bool is_next_enemy = false;
                                for (int j = 0; j < GameG_CL15.MapPoList[i].NextPointNum.Count; j++)
                                {
                                    int next = GameG_CL15.MapPoList[i].NextPointNum[j];
                                    if (next != -1)
                                    {
                                        if (GameG_CL15.MapPoList[next].CurSeiryoku != snum1)
                                        {
                                            is_next_enemy = true;
                                            break;
                                        }
                                    }
                                }
                                if (is_next_enemy == true)
                                {
                                    continue;
                                }
                            }
                            rlist.Add(i);
                            break;
                        // ENEMY_POINT_NEXT_TO_MYPOINT: points not owned by snum1 that link to at
                        // least one point of snum1.
                        case SEARCH_CONDITION.ENEMY_POINT_NEXT_TO_MYPOINT:
                            if (GameG_CL15.MapPoList[i].CurSeiryoku == snum1)
                            {
                                continue;
                            }
                            else
                            {
                                for (int j = 0; j < GameG_CL15.MapPoList[i].NextPointNum.Count; j++)
                                {
                                    int next = GameG_CL15.MapPoList[i].NextPointNum[j];
                                    if (next != -1)
                                    {
                                        if (GameG_CL15.MapPoList[next].CurSeiryoku == snum1)
                                        {
                                            rlist.Add(i);
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return rlist;
        }
    }
}
