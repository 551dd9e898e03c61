/*
 * Runs the 20-slot save/load screen. MoveToSaveLoad records load or save, the caller and a cleared
 * choice, enables the slots and switches the task to Main_1. Each frame Main_1 advances a state
 * machine (fade in, choose, show "saved", fade out) and then draws the background, the slots with
 * headers from SaveCont.SInfo, the back button and the fade overlay. A load waits for the
 * fade-out; a save is written at once and shown for a moment. When the fade-out finishes,
 * FuncNumber returns to 0 and control passes to the loaded game, the title or the map.
 */
using Microsoft.Xna.Framework;
using Dd_LIB;

namespace CL15
{
    /////////////////////////////
    ///  セーブ・ロード画面  ////
    /////////////////////////////
    /// <summary>
    /// 20個のスロットの一覧。タイトル(ロードのみ)とSLGのSAVE/LOADボタンから来る。
    /// cr1_saveload.png の配置: 背景 (0,0,1024,768)、スロット枠 464×56 が 通常(0,768) 乗っている(464,768)
    /// 押した(0,824) 選べない(464,824)、戻るボタン 128×32 が 通常(0,880) 乗っている(128,880) 押した(256,880)
    /// </summary>
    public class DataSelectTask : Task
    {
        //画面
        Tex2D BackTex;
        /// <summary>
        /// Drawn last at FadeAlpha opacity, so 255 hides the whole screen and 0 shows it fully.
        /// </summary>
        Tex2D FadeTex;        //フェード用
        DdButton[] SlotButton;
        DdButton CancelButton;

        public enum Mode
        {
            FADEIN,   //フェードイン
            MAIN,     //スロット選択
            SAVED,    //セーブした結果を少し見せる
            FADEOUT,  //フェードアウト
        }
        public Mode CurMode;

        /// <summary>
        /// true でロード、false でセーブ
        /// </summary>
        public bool IsLoad;
        /// <summary>
        /// どこから来たか。-1 タイトル、0 SLG
        /// </summary>
        public int PrevMode = -1;
        /// <summary>
        /// 選んだスロット。-1 はキャンセル
        /// </summary>
        private int SelectedNum = -1;
        /// <summary>
        /// Time elapsed since the save, compared with 1.0 to end the SAVED state.
        /// </summary>
        private float SavedTimer = 0;

        /// <summary>
        /// セーブデータの操作。20スロットの見出しは起動時に読み、セーブ時に更新される
        /// </summary>
        public SaveDataController SaveCont;

        //フェード
        float FadeAlpha = 255;
        //文字描画用のクラス
        DdOrgTextDraw TDraw;
        DdOrgTextDraw TitleDraw;

        public DataSelectTask()
        {
            //背景設定
            BackTex = new Tex2D(1, 1, 0, 0, 1024, 768);
            BackTex.SetTexUV(0, 0, 0, 1024, 768);

            //スロット：2列×10行
            SlotButton = new DdButton[20];
            for (int i = 0; i < SlotButton.Length; i++)
            {
                // Slot i goes in column i/10 and row i%10. For example, i=13 gives x=32+496=528
                // and y=90+3*60=270. The 496 and 60 steps leave a 32-pixel gap between columns and
                // a 4-pixel gap between rows of 464×56 buttons.
                SlotButton[i] = new DdButton(1, 32 + (i / 10) * 496, 90 + (i % 10) * 60, 464, 56, 464, 56, null);
                SlotButton[i].SetTexUV(DdButton.ButtonStatus.OFF_STATUS, 0, 768);
                SlotButton[i].SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS, 464, 768);
                SlotButton[i].SetTexUV(DdButton.ButtonStatus.PUSH_STATUS, 0, 824);
                SlotButton[i].SetTexUV(DdButton.ButtonStatus.SELECT_STATUS, 0, 824);
                SlotButton[i].SetTexUV(DdButton.ButtonStatus.CANNOT_STATUS, 464, 824);
            }
            // With x=448 and a width of 128, the button's centre is at 512, the middle of the
            // 1024-wide screen.
            CancelButton = new DdButton(1, 448, 700, 128, 32, 128, 32, null);
            CancelButton.SetTexUV(DdButton.ButtonStatus.OFF_STATUS, 0, 880);
            CancelButton.SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS, 128, 880);
            CancelButton.SetTexUV(DdButton.ButtonStatus.PUSH_STATUS, 256, 880);

            //フェード
            FadeTex = new Tex2D(16, 1, 0, 0, 1024, 1024);
            FadeTex.SetTexUV(0, 0, 0, 1024, 1024);

            //テキスト描画用変数のロード
            TDraw = new DdOrgTextDraw(CL16G.FontData, 0, 0, new Color(50, 20, 20), 40);
            TitleDraw = new DdOrgTextDraw(CL16G.PFontData, 0, 0, new Color(50, 20, 20), 40);

            //セーブフォルダ
            SaveCont = new SaveDataController("data/save");

            //メイン関数
            MainFunc = new taskMainFunc[] {
                new taskMainFunc(Wait_0),
                new taskMainFunc(Main_1)
            };
        }

        //待機
        public void Wait_0()
        {
        }
        //メイン
        public void Main_1()
        {
            switch (CurMode)
            {
                case Mode.FADEIN:
                    // The step is cast to int. With a frame time of about 1/60, each frame removes
                    // 8, so the fade from 255 takes about 32 frames.
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 500);
                    if (FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = Mode.MAIN;
                    }
                    break;
                case Mode.MAIN:
                    // 右クリックはキャンセル
                    if (GV.P_Input.GetButtonData(BUTTONDATA.B) == BUTTONSTATUS.PRESSED)
                    {
                        SelectedNum = -1;
                        CurMode = Mode.FADEOUT;
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.CANCEL);
                    }
                    break;
                case Mode.SAVED:
                    // During SAVED the slots and back button are only drawn, so no further clicks
                    // are taken until the screen leaves.
                    SavedTimer += GV.P_Timer.GetDeltaTime();
                    if (SavedTimer > 1.0f)
                    {
                        CurMode = Mode.FADEOUT;
                    }
                    break;
                case Mode.FADEOUT:
                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 500);
                    if (FadeAlpha > 255)
                    {
                        FadeAlpha = 255;
                        // The task goes back to Wait_0, but the rest of this Main_1 call still
                        // draws one more frame under the full overlay.
                        FuncNumber = 0;
                        // The branch order decides the target. A chosen slot in load mode loads.
                        // Otherwise, coming from the title (PrevMode -1) goes back to the title.
                        // Every other case, a finished save or a cancel from the map, returns to
                        // the map.
                        if (SelectedNum != -1 && IsLoad)
                        {
                            //ロードして続きから
                            SaveCont.Load(SelectedNum);
                            // CurSyahon is read only after Load has run.
                            CL16G.SLG_Main_Ref.CurUnitCont.Init();
                            CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.MAIN_SLG, GameG_CL15.CurSyahon, false, true);
                        }
                        else if (PrevMode == -1)
                        {
                            CL16G.Title_Ref.MoveToTitle();
                        }
                        else
                        {
                            //セーブ後・キャンセル時はマップにそのまま戻る
                            CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.MAIN_SLG, -1, false, false);
                        }
                    }
                    break;
            }

            //描画
            BackTex.Draw();
            if (IsLoad)
            {
                TitleDraw.Draw("ロードするデータを選んでください", 32, 40, 255);
            }
            else
            {
                TitleDraw.Draw("セーブするデータを選んでください", 32, 40, 255);
            }

            for (int i = 0; i < SlotButton.Length; i++)
            {
                SaveDataController.SaveInfo info = SaveCont.SInfo[i];
                if (CurMode == Mode.MAIN)
                {
                    // GetButtonStatusAndDraw both draws and polls, so it is called only in MAIN.
                    // After one slot is taken, CurMode changes, and the remaining slots in this
                    // loop, as well as the back button below, fall back to drawing only. At most
                    // one choice is accepted per frame.
                    if (SlotButton[i].GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_STATUS)
                    {
                        SelectedNum = i;
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.SYSTEM_CLICK);
                        if (IsLoad)
                        {
                            CurMode = Mode.FADEOUT;
                        }
                        else
                        {
                            // The save is written on the frame of the click, with no fade, and
                            // SAVED keeps the message up for about a second.
                            SaveCont.Save(i);
                            SavedTimer = 0;
                            CurMode = Mode.SAVED;
                        }
                    }
                }
                else
                {
                    SlotButton[i].OnlyDraw();
                }

                // Text sits 12 right of and 8 below the slot's corner, so slot 0's text starts at
                // (44, 98).
                int x = 32 + (i / 10) * 496 + 12;
                int y = 90 + (i % 10) * 60 + 8;
                // Slots are shown starting at 1: index 0 reads "No.1".
                string no = "No." + (i + 1).ToString() + "  ";
                if (info.IsNew)
                {
                    TDraw.Draw(no + "データなし", x, y, 255);
                }
                else
                {
                    // Two lines joined by '\n'. The first holds the date, time, game mode and
                    // level. The second holds the lap, the turn and the name of the map for
                    // SyahonNum.
                    TDraw.Draw(no + info.GetDateString() + " " + info.GetTimeString() + "  " +
                        FirstSelectWindow.GetModeText((int)info.GameMode) + " " + FirstSelectWindow.GetLevelText(info.GameLevel) +
                        "\n" + info.Lap.ToString() + "周目　" + info.Turn.ToString() + "ターン　" +
                        CL15D.GetString(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.NAME, info.SyahonNum), x, y, 255);
                }
            }
            if (CurMode == Mode.SAVED)
            {
                TitleDraw.Draw("セーブしました", 448, 60, 255);
            }

            //戻るボタン
            if (CurMode == Mode.MAIN && CancelButton.GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_STATUS)
            {
                SelectedNum = -1;
                CurMode = Mode.FADEOUT;
                CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.CANCEL);
            }
            else if (CurMode != Mode.MAIN)
            {
                CancelButton.OnlyDraw();
            }
            TDraw.Draw("戻る", 496, 708, 255);

            //フェード
            FadeTex.Draw((int)FadeAlpha);
        }

        /// <summary>
        /// セーブ・ロード画面へ移動する関数
        /// </summary>
        /// <param name="isload">true でロード、false でセーブ</param>
        /// <param name="prev_mode">-1 タイトルから、0 SLGから</param>
        public void MoveToSaveLoad(bool isload, int prev_mode = -1)
        {
            IsLoad = isload;
            PrevMode = prev_mode;
            SelectedNum = -1;
            CurMode = Mode.FADEIN;
            FadeAlpha = 255;
            // Resetting every button state here also clears any pressed look left over from the
            // previous visit.
            FuncNumber = 1;
            //ロード時は空のスロットを選べない
            for (int i = 0; i < SlotButton.Length; i++)
            {
                // In load mode, empty slots become unselectable. In save mode every slot can be
                // chosen, including used ones, which are overwritten.
                if (isload && SaveCont.SInfo[i].IsNew)
                {
                    SlotButton[i].SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
                }
                else
                {
                    SlotButton[i].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
                }
            }
            CancelButton.SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
        }
        //終了作業
        override public void End()
        {
            DdFunc.End(BackTex);
            DdFunc.End(FadeTex);
            DdFunc.End(SlotButton);
            DdFunc.End(CancelButton);
            DdFunc.End(TDraw);
            DdFunc.End(TitleDraw);
            base.End();
        }
    }
}
