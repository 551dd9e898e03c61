/*
 * Drives the title sequence as a task with three main functions. Title_0 plays the start-up
 * sequence: a one-second wait, the logo fading in, a one-second hold, the logo fading out, then
 * the backdrop fading out to show the title already drawn beneath it. After that, FuncNumber 1
 * hands over to Opening_1, where DrawMainTitle reads the three buttons, flashes the chosen one and
 * fades the screen out. ModeMove then starts the opening, the save/load screen or the exit flag,
 * and parks the task on the empty Wait_2. MoveToTitle brings the task back, relying on ModeMove
 * having left CurMode at FADEIN_TITLE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// ゲーム画面推移：タイトルシーン用クラス
    /// </summary>
    public class TitleTask : Task
    {

        /// <summary>
        /// During start-up the modes run in declaration order up to FADEOUT_WHITE, which jumps
        /// straight to MAINTITLE. FADEIN_TITLE is entered only through ModeMove.
        /// </summary>
        public enum Mode
        {
            INITWAIT,        //起動後、待機する
            INITFADEIN_LOGO, //ロゴ画面フェードイン
            LOGO,            //ロゴ画面
            FADEOUT_LOGO,    //ロゴ画面フェードアウト
            FADEOUT_WHITE,   //白背景フェードアウト

            FADEIN_TITLE,    //メインタイトル画面フェードイン
            MAINTITLE,       // メインタイトル画面
            MAINTITLE_BUTTONCLICK,  //クリック時
            MAINTITLE_FADEOUT,
        }
        //タイトル画面のモード
        public Mode CurMode;

        Point InitialPos = new Point(0, 0);     //ロゴ描画開始座標

        //白背景の透明度
        int FadeOutAlpha_WhiteBack = 255;

        //ロゴテクスチャ
        Tex2D LogoBackWhiteTex;
        Tex2D LogoTex;
        int Posi_X = 358;   //ロゴ描画基準位置
        int Posi_Y = 300;
        /// <summary>
        /// Starts at 0, the int default, and rises during INITFADEIN_LOGO.
        /// </summary>
        int FadeOutAlpha_Logo; //ロゴ表示用透明度
        float LogoTimer = 0; //ロゴ推移用時間カウント

        //メインタイトル用テクスチャ
        Tex2D[] MainTitleTex;
        DdButton[] SelectButton;    //選択ボタン
        /// <summary>
        /// Index of the clicked button, kept from the click until ModeMove and -1 otherwise. Per
        /// ModeMove, 0 starts the game, 1 opens save/load and 2 quits.
        /// </summary>
        int NextMode = -1;          //次のモード番号
        int TitleFadeOutAlpha;      //メインタイトル透明度
        float TitleSelTimer;        //メインタイトルボタンクリック推移用
        /// <summary>
        /// Counts 0.1-second flash ticks; six ticks end the click flash.
        /// </summary>
        int TitleSelFlickCount;        //メインタイトルボタンフラッシュ用


        public TitleTask()
        {
            // FuncNumber picks which function runs: 0 for the start-up sequence, 1 for the
            // interactive title and 2 to idle while another screen is active.
            MainFunc = new taskMainFunc[] {
                new taskMainFunc(Title_0)  ,
                new taskMainFunc(Opening_1),
                new taskMainFunc(Wait_2)
            };

            //ロゴ読み込み
            LogoTex = new Tex2D(0, 1, 0, 0, 512, 64);
            LogoTex.SetTexUV(0, 0, 0, 512, 64);

            //白ロゴ
            LogoBackWhiteTex = new Tex2D(16, 1, 0, 0, 1024, 1024);
            LogoBackWhiteTex.SetTexUV(0, 0, 0, 1024, 1024);

            //メインタイトル背景
            MainTitleTex = new Tex2D[] { 
                new Tex2D(0, 1, 0, 0, 1024, 512),
                new Tex2D(0, 1, 0, 512, 1024, 128),
                new Tex2D(0, 1, 0, 640, 1024, 64)
            };
            // Each strip is drawn at its screen row but sampled 64 pixels lower in the source: 0
            // from 64, 512 from 576, 640 from 704.
            MainTitleTex[0].SetTexUV(0, 0, 64, 1024, 512);
            MainTitleTex[1].SetTexUV(0, 0, 576, 1024, 128);
            MainTitleTex[2].SetTexUV(0, 0, 512 + 128 + 64, 1024, 64);

            //Button設置
            SelectButton = new DdButton[3];
            // The three 128x32 buttons sit at x=420, 45 pixels apart (y=390, 435, 480). The first
            // two share the hover/click column at x=768, and the third uses the lower row of the
            // 640 column.
            SelectButton[0] = new DdButton(0,420,390,128,32, 128, 32, null);
            SelectButton[0].SetTexUV(DdButton.ButtonStatus.NONF, 512, 0);
            SelectButton[0].SetTexUV(DdButton.ButtonStatus.O_MOVER, 768, 0);
            SelectButton[0].SetTexUV(DdButton.ButtonStatus.O_CLICK, 768, 0);
            SelectButton[0].SetTexUV(DdButton.ButtonStatus.O_CLICKED, 768, 0);

            SelectButton[1] = new DdButton(0, 420, 435, 128, 32, 128, 32, null);
            SelectButton[1].SetTexUV(DdButton.ButtonStatus.NONF, 512, 32);
            SelectButton[1].SetTexUV(DdButton.ButtonStatus.O_MOVER, 768, 32);
            SelectButton[1].SetTexUV(DdButton.ButtonStatus.O_CLICK, 768, 32);
            SelectButton[1].SetTexUV(DdButton.ButtonStatus.O_CLICKED, 768, 32);

            SelectButton[2] = new DdButton(0, 420, 480, 128, 32, 128, 32, null);
            SelectButton[2].SetTexUV(DdButton.ButtonStatus.NONF, 640, 0);
            SelectButton[2].SetTexUV(DdButton.ButtonStatus.O_MOVER, 640, 32);
            SelectButton[2].SetTexUV(DdButton.ButtonStatus.O_CLICK, 640, 32);
            SelectButton[2].SetTexUV(DdButton.ButtonStatus.O_CLICKED, 640, 32);
            
        }

        //タイトル画面処理
        public void Title_0()
        {
            //数秒待つ
            switch(CurMode)
            {
                //起動後、待機
                case Mode.INITWAIT:
                    // Both timed holds share LogoTimer and reset it to 0 on leaving, so each lasts
                    // a little over one second of accumulated delta time.
                    LogoTimer += GV.P_Timer.GetDeltaTime();
                    if(LogoTimer > 1.0f)
                    {
                        LogoTimer = 0;
                        CurMode = Mode.INITFADEIN_LOGO;
                    }
                    break;

                case Mode.INITFADEIN_LOGO:     //起動後、初回のみ：ロゴ描画
                    // Rises by about 500 per second in whole steps, passing 255 in roughly half a
                    // second. The clamp keeps Draw from receiving more than 255.
                    FadeOutAlpha_Logo += (int)(GV.P_Timer.GetDeltaTime() * 500);
                    if (FadeOutAlpha_Logo >= 255)
                    {
                        FadeOutAlpha_Logo = 255;
                        CurMode = Mode.LOGO;
                    }
                    break;
                case Mode.LOGO:                //ロゴ描画
                    LogoTimer += GV.P_Timer.GetDeltaTime();
                    if (LogoTimer > 1.0f)
                    {
                        LogoTimer = 0;
                        CurMode = Mode.FADEOUT_LOGO;
                    }
                    break;
                case Mode.FADEOUT_LOGO:        //ロゴ描画フェードアウト
                    FadeOutAlpha_Logo -= (int)(GV.P_Timer.GetDeltaTime() * 500);
                    if (FadeOutAlpha_Logo < 0)
                    {
                        FadeOutAlpha_Logo = 0;
                        CurMode = Mode.FADEOUT_WHITE;          
                    }       
                    break;
                case Mode.FADEOUT_WHITE:        //背景推移
                    FadeOutAlpha_WhiteBack -= (int)(GV.P_Timer.GetDeltaTime() * 500);
                    if (FadeOutAlpha_WhiteBack <0)
                    {
                        FadeOutAlpha_WhiteBack = 0;
                        CurMode = Mode.MAINTITLE;
                        // MAINTITLE is set directly, skipping FADEIN_TITLE, because the title has
                        // been drawn under the backdrop all along. FuncNumber 1 lets Opening_1
                        // take over on the next frame.
                        FuncNumber = 1;
                    }
                    break;
            }


            //モードごとの描画
            DrawMainTitle(false);
              
            //背景描画
            LogoBackWhiteTex.Draw(FadeOutAlpha_WhiteBack);
               
            //ロゴ、
            LogoTex.Draw(Posi_X, Posi_Y, FadeOutAlpha_Logo);
            
        }
        //オープニング
        public void Opening_1()
        {
            // Passing true lets DrawMainTitle read clicks. Title_0 passes false, so its buttons
            // are only drawn.
            DrawMainTitle(true);
        }
        //その他
        public void Wait_2()
        {
           
        }
        //MainTitle描画
        public void DrawMainTitle(bool istitle)
        {
            //・メインタイトルシーン推移部
            //フェードアウト
            switch (CurMode)
            {
                // The overlay alpha falls by about 400 per second, so a full fade takes about 0.64
                // s. Clicks are ignored until the mode reaches MAINTITLE.
                case Mode.FADEIN_TITLE:
                    TitleFadeOutAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 400);
                    if (TitleFadeOutAlpha < 0)
                    {
                        CurMode = Mode.MAINTITLE;
                        TitleFadeOutAlpha = 0;
                    }
                    break;

                case Mode.MAINTITLE_BUTTONCLICK:
                    // A tick is counted each time more than 0.1 s has built up, and any leftover
                    // time is dropped. After 6 ticks, a little over 0.6 s, the fade-out begins.
                    TitleSelTimer += GV.P_Timer.GetDeltaTime();
                    if(TitleSelTimer > 0.1f)
                    {
                        TitleSelFlickCount++;
                        TitleSelTimer = 0f;
                    }
                    if(TitleSelFlickCount >= 6)
                    {
                        TitleSelFlickCount = 0;
                        CurMode = Mode.MAINTITLE_FADEOUT;
                    }
                    break;
                case Mode.MAINTITLE_FADEOUT:
                    TitleFadeOutAlpha += (int)(GV.P_Timer.GetDeltaTime() * 400);
                    if (TitleFadeOutAlpha > 255)
                    {
                        TitleFadeOutAlpha = 255;
                        // ModeMove runs on the frame the alpha passes 255 and sets CurMode to
                        // FADEIN_TITLE, so this call happens once per click.
                        ModeMove(NextMode);
                    }
                    break;
            }
            
            //背景描画
            for (int i = 0; i < MainTitleTex.Length; i++)
            {
                MainTitleTex[i].Draw();
            }
            //ボタン描画
            for (int i = 0; i < SelectButton.Length; i++)
            {
                //ロゴ描画時は通常のみ
                if (!istitle || CurMode == Mode.FADEIN_TITLE)
                {
                    // The status is not read here, so hovering and clicking have no effect.
                    SelectButton[i].OnlyDraw();
                }
                else
                {
                    //各ステータス別描画
                    if (CurMode == Mode.MAINTITLE)
                    {
                        // Clicks are taken only in MAINTITLE. The first click leaves that mode, so
                        // the buttons drawn after it in the same loop cannot overwrite NextMode.
                        if (SelectButton[i].GetButtonStatusAndDraw() == DdButton.ButtonStatus.O_CLICK)
                        {
                            NextMode = i;
                            CurMode = Mode.MAINTITLE_BUTTONCLICK;
                            CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.SYSTEM_CLICK);
                        }
                    }
                    else if(CurMode == Mode.MAINTITLE_BUTTONCLICK)
                    {
                        if(i == NextMode)
                        {
                            // On odd ticks (1, 3, 5) the chosen button is drawn in its clicked
                            // look, and on even ticks it is not drawn at all, which makes it
                            // blink.
                            if(TitleSelFlickCount % 2 == 1)
                            {
                                // The clicked status is set only for this draw and then put back
                                // to NONF, so the button's own state stays unclicked.
                                SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.O_CLICKED);
                                SelectButton[i].OnlyDraw();
                                SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.NONF);
                            }
                        }
                        else
                        {
                            SelectButton[i].OnlyDraw();
                        }
                    }
                    else if(CurMode == Mode.MAINTITLE_FADEOUT)
                    {
                        if(i == NextMode)
                        {
                            SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.O_CLICKED);
                            SelectButton[i].OnlyDraw();
                            SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.NONF);
                        }
                        else
                        {
                            SelectButton[i].OnlyDraw();
                        }
                    }
                }
            }
            //フェードアウト
            LogoBackWhiteTex.Draw(TitleFadeOutAlpha);
        }


        //各処理へ移動する関数
        public void ModeMove(int modenum)
        {
            // Case 2 only raises GV.G_Main.IsEnd, and disposes CL15D.Editor when it is not null.
            // Any other number matches no case but still goes through the resets below.
            switch(modenum)
            {
                //ゲームスタート
                case 0:
                    CL16G.Opening_Ref.MoveToOpening(true, false);
                    break;
                //データ呼び出し
                case 1:
                    CL16G.DataSelect_Ref.MoveToSaveLoad(true);
                    break;
                //ゲーム終了
                case 2:
                    GV.G_Main.IsEnd = true;
                    if(CL15D.Editor != null)
                    {
                        CL15D.Editor.Dispose();
                    }
                    break;

            }
            
            // These resets run for every choice. CurMode FADEIN_TITLE sets up the fade-in for the
            // next visit, and FuncNumber 2 idles the task on Wait_2 in the meantime.
            NextMode = -1;
            CurMode = Mode.FADEIN_TITLE;
            FuncNumber = 2;

        }
        //ゲームループ移動用
        public void MoveToTitle()
        {
            // Returns to Opening_1 with the overlay at 255. CurMode is not set here and relies on
            // ModeMove's FADEIN_TITLE, so the title fades in from fully covered. Buttons are reset
            // to NONF so that no hover or click state carries over, and the title music starts
            // with the true flag.
            FuncNumber = 1;
            TitleFadeOutAlpha = 255;
            //ボタン初期化
            for (int i = 0; i < SelectButton.Length; i++)
            {
                SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.NONF);
            }
            //音楽設定
            CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.TITLE, true);
        }
        //終了作業
        override public void End()
        {
            // Releases the textures and buttons built in the constructor, then runs the base task
            // cleanup.
            DdFunc.End(LogoBackWhiteTex);
            DdFunc.End(LogoTex);
            DdFunc.End(MainTitleTex);
            DdFunc.End(SelectButton);
            base.End();
        }
    }
}
