/*
 * Runs the status screen as a task. MoveToStatusMode records which screen opened it and switches
 * the task to Main_1, which steps a fade-in, wait-for-B, fade-out state machine each frame. When
 * the fade-out finishes, Main_1 parks the task on the empty Wait_0 and hands control back to the
 * coffee-shop or SLG task that opened it. Every frame, Main_1 also hit-tests the cursor against
 * the item rows and the unit grid to build a description. It then draws the background, the number
 * readouts from GameG_CL15, the description and, last of all, the fade overlay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;
using Dd_LIB;

namespace CL15
{
    /////////////////////////////
    ///   ステータス画面系   ////
    /////////////////////////////
    public class StatusMode : Task
    {
        //画面
        Tex2D[] BackTex;
        Tex2D RankTex;       //リミット、ランク画像
        Tex2D FadeTex;       //フェード用
        Tex2D SuujiTex;      //スコア数字用
        Tex2D SuujiSmallTex; //小さい数字：ユニット詳細枠用

        public enum Mode
        {
            FADEIN,   //フェードイン   
            MAIN,     //メイン
            FADEOUT,  //フェードアウト

        }
        public Mode CurMode;

        public enum PrevGameMode
        {
            COFFEE_BREAK,      //喫茶店パート
            SELECT_SEIRYOKU,   //勢力の選択画面
            SLG,               //ＳＬＧ領域用
        }
        private PrevGameMode PrevGMode;

        //フェード
        float FadeAlpha = 255;
        //文字描画用のクラス
        DdOrgTextDraw TDraw;

        public StatusMode()
        {
            //背景設定
            BackTex = new Tex2D[2];
            // The background is two strips, 1024x512 and then 1024x256 directly below it. Each
            // strip is sampled from the same rows it is drawn to.
            BackTex[0] = new Tex2D(10, 1, 0, 0, 1024, 512);
            BackTex[0].SetTexUV(0, 0, 0, 1024, 512);
            BackTex[1] = new Tex2D(10, 1, 0, 512, 1024, 256);
            BackTex[1].SetTexUV(0, 0, 512, 1024, 256);
            //ランク設定
            RankTex = new Tex2D(10, 7, 0, 0, 256, 64);
            for (int i = 0; i < 7; i++)
            {
                // Sets up seven 256x64 frames, four per row, starting at y=800. For example, frame
                // 5 reads from x=(5%4)*256=256, y=800+(5/4)*64=864.
                RankTex.SetTexUV(i, ( i % 4) * 256, 800 + (i / 4) * 64, 256, 64);
            }
            //数字設定
            SuujiTex = new Tex2D(10, 11, 0, 0, 32, 32);
            // Frame i covers x=32*i on row 768, so digit d selects frame d directly in the drawing
            // helpers.
            for (int i = 0; i < 11; i++)
            {
                SuujiTex.SetTexUV(i, 32 * i, 768, 32, 32);
            }
            //小さい数字設定
            SuujiSmallTex = new Tex2D(10, 10, 0, 0, 16, 16);
            for (int i = 0; i < 10; i++)
            {
                // Small digits start at x=512 on the same row, so digit 3 reads from x=512+48=560.
                SuujiSmallTex.SetTexUV(i, 512 + (16 * i), 768, 16, 16);
            }





            //フェード
            FadeTex = new Tex2D(16, 1, 0, 0, 1024, 1024);
            // One full 1024x1024 frame, drawn last with FadeAlpha as its alpha so that it covers
            // the whole screen.
            FadeTex.SetTexUV(0, 0, 0, 1024, 1024);
            Color c = new Color(50, 20, 20);

            //テキスト描画用変数のロード
            TDraw = new DdOrgTextDraw(
                CL16G.FontData,
                35, 550, c, 50);

            //メイン関数
            MainFunc = new taskMainFunc[]{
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
            Point pos = GV.P_Input.GetCurPoint();

            //モード分け
            switch(CurMode)
            {
                case Mode.FADEIN:             //フェードイン
                    
                    // The alpha falls by about 500 per second, truncated to whole steps each
                    // frame. At 60 fps, (int)(0.0167*500)=8, so 255 drops below 0 after 32 frames,
                    // roughly half a second.
                    FadeAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 500);
                    
                    if(FadeAlpha < 0)
                    {
                        FadeAlpha = 0;
                        CurMode = Mode.MAIN;
                    }
                    break;
                case Mode.MAIN:               //メイン
                    // Only the B button leaves the screen. The cancel sound plays once because the
                    // mode leaves MAIN in the same frame.
                    if(GV.P_Input.GetButtonData(BUTTONDATA.B) == BUTTONSTATUS.PRESSED)
                    {
                        CurMode = Mode.FADEOUT;
                        CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.CANCEL);
                    }
                    break;
                case Mode.FADEOUT:             //フェードアウト

                    FadeAlpha += (int)(GV.P_Timer.GetDeltaTime() * 500);
                    
                    if(FadeAlpha > 255)
                    {
                        FadeAlpha = 255;
                        // FuncNumber 0 parks the task on Wait_0 from the next frame. The rest of
                        // this frame still draws, fully covered because FadeAlpha is 255.
                        FuncNumber = 0;
                        //前モードへ戻す
                        switch(PrevGMode)
                        {
                            case PrevGameMode.COFFEE_BREAK:
                                CL16G.Coffee_Ref.MoveToCoffee(false);
                                break;
                            case PrevGameMode.SELECT_SEIRYOKU:
                                CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.SELECT_SEIRYOKU, -1, false, false);
                                break;
                            case PrevGameMode.SLG:
                                CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.MAIN_SLG, -1, false, false);
                                break;
                        }
                    }
                    break;
            }

            string info = "";

            //画面下のアイテム情報取得
            if(609 < pos.X && pos.X< 952)
            {
                // Item rows are 20 pixels tall below y=243. Row i covers y in (243+20i, 263+20i],
                // so y=263 is row 0 and y=264 is row 1. Only 12 rows are tested, and
                // GameG_CL15.ItemList must reach the index of the hovered row.
                for (int i = 0; i < 12; i++)
                {
                    int y = 243 + (20 * i);
                    if (y < pos.Y && pos.Y <= y + 20)
                    {
                        info = CL15D.GetString(CL15D.FORMAT.ITEM, 0, DITEM.COMMENT, GameG_CL15.ItemList[i].DataSNum);
                        break;
                    }
                }
            }
            // Units are checked only when no item text was found, which also happens when the
            // hovered item's comment is empty.
            if (info == "")
            {
                // The grid has four cells per row, spaced 133 pixels across and 70 down; unit 5
                // sits at x=36+133=169, y=84+70=154. The index runs from 0 through
                // UNIT_MAKOUSYOU_END inclusive and is used as a unit database number, not as a
                // UnitList position.
                for (int i = 0; i < CL15C.UNIT_MAKOUSYOU_END + 1; i++)
                {
                    int x = 36 + (i % 4) * 133;
                    int y = 84 + (i / 4) * 70;

                    // Both bounds are inclusive, which gives each cell a 128 by 65 pixel hit box.
                    if(x <= pos.X && pos.X <= x + 127 &&
                        y <= pos.Y && pos.Y <= y + 64)
                    {
                        // Builds the battle type on the first line, then attack, counter and
                        // defence on the second, then the unit comment. All of these are read as
                        // strings from the unit table.
                        info = "ユニットタイプ：" + CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.BATTLE_TYPE, i) +  
                            "\n攻撃力：" + CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.ATTACK,i) + "、反撃力：" +
                            CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.COUNTER, i) +  "、防御力：" + CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.DIFFENCE, i);
                        info += "\n" + CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.COMMENT, i);
                        break;
                    }
                }
            }
            //描画
            //背景
            for (int i = 0; i < BackTex.Length; i++)
            {
                BackTex[i].Draw();
            }
            //数字描画
            //上ステータス
            DrawSuujiForStatus(GameG_CL15.CurLap, 784, 87);
            // Each status value is right-aligned, so its last digit starts at x-22 whatever its
            // length.
            DrawSuujiForStatus(GameG_CL15.CurTotalTurn, 784, 107);
            DrawSuujiForStatus(GameG_CL15.Gekiha_Unit_All, 784, 127);
            DrawSuujiForStatus(GameG_CL15.Gekiha_Kuroikiri_All, 784, 147);

            DrawSuujiForStatus(GameG_CL15.CurMaryoku, 960, 87);
            DrawSuujiForStatus(GameG_CL15.Seishin, 960, 107);
            DrawSuujiForStatus(GameG_CL15.Gekiha_Seiryoku_All, 960, 127);

            //アイテム数
            for (int i = 0; i < GameG_CL15.ItemList.Length; i++)
            {
                // Item levels are drawn left-aligned at x=912, one 20-pixel row per item, in line
                // with the hover rows above.
                DrawSuuji(GameG_CL15.ItemList[i].Level, -1, 912, 244 + (20 * i));
            }

            //ユニット情報
            for (int i = 0; i < GameG_CL15.UnitList.Length; i++)
            {
                int x = i % 4;
                int y = i / 4;

                // Each unit cell shows level, experience and HP_Up in small right-aligned digits
                // 13 pixels apart, on the same 133 by 70 grid as the hit test.
                DrawSmallSuuji(GameG_CL15.UnitList[i].Lv,        130 + x * 133,  103 + y * 70);
                DrawSmallSuuji(GameG_CL15.UnitList[i].Exp,       130 + x * 133,  104 + y * 70 + 13);
                DrawSmallSuuji(GameG_CL15.UnitList[i].HP_Up, 130 + x * 133, 104 + y * 70 + 13 * 2);
            }

            //ユニット情報設定
            TDraw.SetMessage(info);
            // The text is drawn before the fade overlay, so the fade covers it as well.
            TDraw.Draw();

            //フェード
            FadeTex.Draw( ((int)FadeAlpha));

            // Writes the cursor position to the debug overlay every frame.
            Debug.SetMessage("Ｍｏｖｅ＝" + "Ｘ：" + pos.X.ToString() + "Ｙ：" + pos.Y.ToString()
                + "ＣｕｒＸ：" + "ＣｕｒＹ：" );
            Debug.DrawDebugMessage();
        }
        /// <summary>
        /// Draws num left-aligned, one digit frame every 14 pixels from x. num must not be
        /// negative: each character is parsed as a digit, and a minus sign would make int.Parse
        /// throw.
        /// </summary>
        public void DrawSuuji(int num, int num2, int x, int y)
        {
            string str = num.ToString();
            for (int i = 0; i < str.Length; i++)
            {
                SuujiTex.ChangeUseVertexNum(int.Parse(str[i].ToString()));
                SuujiTex.Draw(x + i * 14, y);
            }
        }
        /// <summary>
        /// Right-aligns num against x with 11-pixel spacing, using startX = x - (length+1)*11. For
        /// example, 123 at x=784 draws at 740, 751 and 762, so the last digit always starts at
        /// x-22. num must not be negative.
        /// </summary>
        public void DrawSuujiForStatus(int num,int x, int y)
        {
            string str = num.ToString();
            int suuji = str.Length;
            int[] nums = new int[suuji];
            for(int i = 0; i < suuji; i++)
            {
                nums[i] = int.Parse(str[i].ToString());
            }

            int startX = x - (nums.Length + 1) * 11;
            
            for(int i = 0; i < nums.Length; i++)
            {
                SuujiTex.ChangeUseVertexNum(nums[i]);
                SuujiTex.Draw(startX + i * 11, y);
            }
        }
        /// <summary>
        /// Right-aligns with 7-pixel spacing, placing digit i at x + 7i - 7n + 21, so the last
        /// digit always lands at x+14. For example, 42 at x=130 puts its digits at 137 and 144.
        /// </summary>
        public void DrawSmallSuuji(int num, int x, int y)
        {
            char[] nums = num.ToString().ToCharArray();
            for (int i = 0; i < nums.Length; i++)
            {
                SuujiSmallTex.ChangeUseVertexNum(int.Parse(nums[i].ToString()));
                SuujiSmallTex.Draw(x + 7 * i - nums.Length * 7 + 21, y);
            }
        }
        /// <summary>
        /// ステータス画面へ移動する関数
        /// </summary>
        public void MoveToStatusMode(PrevGameMode mode)
        {
            // Opens the screen. FadeAlpha 255 starts it fully covered, FADEIN then lowers the
            // alpha, and FuncNumber 1 moves the task from Wait_0 to Main_1.
            PrevGMode = mode;
            CurMode = Mode.FADEIN;
            FadeAlpha = 255;
            FuncNumber = 1;
        }
        //終了作業
        override public void End()
        {
            // Releases the textures and text drawer made in the constructor, then runs the base
            // task cleanup.
            DdFunc.End(SuujiTex);
            DdFunc.End(SuujiSmallTex);
            DdFunc.End(RankTex);
            DdFunc.End(BackTex);
            DdFunc.End(FadeTex);
            DdFunc.End(TDraw);
            base.End();
        }
    }
}
