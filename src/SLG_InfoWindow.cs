/*
 * Runs a small state machine that fades two info windows (TURNEND and SYAHON_LAST) in and out over
 * a black and a white full-size layer. The owner calls StartWindowDraw to choose the window and
 * ending kind, then calls DrawWindow once per frame; each call first advances the current phase by
 * the timer's delta time and then draws. EndWindowDraw closes an ordinary turn-end window, while
 * ending windows close on a FIRE1 click. When a closing black fade finishes, a result is left for
 * CanMoveToOtherMode to read once, and IsWindowDraw reports the phase as a number. End releases
 * the textures and text drawers.
 */
using System;
using System.Text;

namespace CL15
{
    /// <summary>
    /// Owns every texture used by both windows plus the nested LastMessageClass; the fields below
    /// persist between frames, so fade state carries from one DrawWindow call to the next.
    /// </summary>
    public class SLG_InfoWindow : System.IDisposable
    {
        /// <summary>
        /// Selects what DrawWindow draws after updating the phase; NO draws nothing, and the
        /// closing fades set it back to NO when they finish.
        /// </summary>
        public enum WindowType
        {
            NO,
            TURNEND,
            SYAHON_LAST,
        }

        /// <summary>
        /// Ending windows move through BLACK_FADE_IN, FADE_IN, DRAW and FADE_OUT, then
        /// BLACK_FADE_OUT, or for SYAHON_LAST FADE_OUT_WAIT_FORLOOP and BLACK_FADE_OUT_FORLOOP. An
        /// ordinary turn-end window skips the black phases and returns to NO_DRAW after FADE_OUT.
        /// </summary>
        private enum Mode
        {
            NO_DRAW,
            BLACK_FADE_IN,
            FADE_IN,
            DRAW,
            FADE_OUT,
            FADE_OUT_WAIT_FORLOOP,
            BLACK_FADE_OUT,
            BLACK_FADE_OUT_FORLOOP,
        }



        /// <summary>
        /// NO marks an ordinary turn end; any other value makes the window an ending screen that
        /// waits for a click and then fades toward a result.
        /// </summary>
        public enum EndType
        {
            NO_POINT ,//敗北
            ALLTURN_ZERO,//敗北
            CLEAR,//ゲームクリア


            BOSS_CLEAR,//リベヤーノ撃破

            NO,
        }


        private Mode CurMode;
        private WindowType CurWindowType;
        public EndType End_Type;

        /// <summary>
        /// Pending result for the owner: -1 for none, 1 after a CLEAR fade-out, 0 after any other
        /// BLACK_FADE_OUT; cleared by CanMoveToOtherMode.
        /// </summary>
        int MoveToNextMode=-1;

        /// <summary>
        /// Alpha values run from 0 to 255 and are cast to int when drawn.
        /// </summary>
        float BlackBackAlpha;
        public float WhiteBackAlpha;
        /// <summary>
        /// Accumulates delta time for the pauses in BLACK_FADE_OUT (0.5) and FADE_OUT_WAIT_FORLOOP
        /// (1.5).
        /// </summary>
        float Black_Wait;
        float Alpha;


        Dd_LIB.Tex2D TurnEndWindowTex;
        Dd_LIB.Tex2D TurnEndWindowTextTex;

        /// <summary>
        /// Index of the newest summary block being revealed (0 to 3) and its fade rate from 0 to 1;
        /// both are reset only when BLACK_FADE_IN completes.
        /// </summary>
        int CurLastWindowMesNum;
        float CurLastWindowAlpha;
        Dd_LIB.Tex2D[] LastWindowTex;

        Dd_LIB.Tex2D BlackBackTex;
        Dd_LIB.Tex2D WhiteBackTex;

        /// <summary>
        /// Three digit sets, each built from ten glyph entries in the constructor and released in
        /// End.
        /// </summary>
        Dd_LIB_SECOND.DsSuuji[] Suuji;

        LastMessageClass LastMessageCont;



        SLG_MainTask MainTask_Ref;
        Dd_LIB.DdOrgTextDraw EndWindowTextDraw;

        public SLG_InfoWindow(SLG_MainTask m_task)
        {
            MainTask_Ref = m_task;


            TurnEndWindowTex = new Dd_LIB.Tex2D(2, 1, 0, 0, 512, 256);
            TurnEndWindowTex.SetTexUV(0, 0, 600, 512, 256);


            // Four entries, picked in DrawTurnEnd by end type: 0 for NO, 1 for NO_POINT, 2 for
            // ALLTURN_ZERO, 3 for CLEAR; each sits 32 further on in the third argument.
            TurnEndWindowTextTex = new Dd_LIB.Tex2D(2, 4, 0, 0, 512, 32);
            for (int a = 0; a < 4; a++)
            {
                TurnEndWindowTextTex.SetTexUV(a, 0, 857 + 32 * a, 512, 32);
            }




            LastWindowTex = new Dd_LIB.Tex2D[2];
            LastWindowTex[0] = new Dd_LIB.Tex2D(17, 1, 0, 0, 512, 512);
            LastWindowTex[0].SetTexUV(0, 0, 0, 512, 512);
            LastWindowTex[1] = new Dd_LIB.Tex2D(17, 1, 0, 0, 512, 64);
            LastWindowTex[1].SetTexUV(0, 0, 512, 512, 64);


            // The three sets differ only in their start: set n begins at 512 + 160 * n, with each
            // glyph 16 further on.
            Suuji = new Dd_LIB_SECOND.DsSuuji[3];
            Dd_LIB.Tex2D tmp1 = new Dd_LIB.Tex2D(2, 10, 0, 0, 16, 32);
            for (int a = 0; a < 10; a++)
            {
                tmp1.SetTexUV(a, 512 + 16 * a, 654, 16, 32);
            }
            Suuji[0] = new Dd_LIB_SECOND.DsSuuji(tmp1, 12);

            Dd_LIB.Tex2D tmp2 = new Dd_LIB.Tex2D(2, 10, 0, 0, 16, 32);
            for (int a = 0; a < 10; a++)
            {
                tmp2.SetTexUV(a, 512 + 16 * 10 + 16 * a, 654, 16, 32);
            }
            Suuji[1] = new Dd_LIB_SECOND.DsSuuji(tmp2, 12);


            Dd_LIB.Tex2D tmp3 = new Dd_LIB.Tex2D(2, 10, 0, 0, 16, 32);
            for (int a = 0; a < 10; a++)
            {
                tmp3.SetTexUV(a, 512 + 16 * 10 + 16 * 10 + 16 * a, 654, 16, 32);
            }
            Suuji[2] = new Dd_LIB_SECOND.DsSuuji(tmp3, 12);




            // Both layers are drawn as 1024 by 1024 quads; DrawTurnEnd and DrawLast draw white
            // first and black on top, so fading black out uncovers the white layer.
            BlackBackTex = new Dd_LIB.Tex2D(0, 1, 0, 0, 1024, 1024);
            BlackBackTex.SetTexUV(0, 0, 907, 4, 4);


            WhiteBackTex = new Dd_LIB.Tex2D(0, 1, 0,0, 1024, 1024);
            WhiteBackTex.SetTexUV(0, 282, 0, 8, 8);


            LastMessageCont = new LastMessageClass();

            EndWindowTextDraw = new Dd_LIB.DdOrgTextDraw(CL16G.PFontData, 0, 0, Microsoft.Xna.Framework.Color.Black, 100);

        }

        /// <summary>
        /// SLG本体が次のモード変更を監視できるようにする
        /// </summary>
        /// <returns></returns>
        public int CanMoveToOtherMode()
        {
            // Read-and-clear: each result is returned once, and later calls return -1 until
            // another fade-out finishes.
            int ret = MoveToNextMode;

            MoveToNextMode = -1;

            return ret;
        }

        /// <summary>
        /// Phase codes: -1 hidden, 1 fully shown, 2 closing black fade, 4 while the SYAHON_LAST
        /// black fade runs, 3 once that black reaches 0, and 0 for every other phase. Code 3 keeps
        /// coming because BLACK_FADE_OUT_FORLOOP does not leave its phase by itself; only Reset or
        /// StartWindowDraw changes it.
        /// </summary>
        public int IsWindowDraw()
        {
            switch (CurMode)
            {
                case Mode.NO_DRAW:
                    return -1;
                case Mode.DRAW:
                    return 1;
                case Mode.BLACK_FADE_OUT:
                    return 2;
                case Mode.BLACK_FADE_OUT_FORLOOP:
                    if (BlackBackAlpha == 0)
                    {
                        return 3;
                    }
                    return 4;
            }
            return 0;
        }

        /// <summary>
        /// ゲーム終了に指ステップ戻る場合にこのクラスの中身をリセットする
        /// </summary>
        public void Reset()
        {
            // Only the phase is cleared; alphas, End_Type and CurWindowType keep their values
            // until the next StartWindowDraw.
            CurMode = Mode.NO_DRAW;
        }


        /// <summary>
        /// BLACK_FADE_OUT sets the white layer to 255 and leaves it there, so clearing it here
        /// keeps a new game from starting under full white.
        /// </summary>
        public void InitForGameStart()
        {
            WhiteBackAlpha = 0.0f;
        }

        /// <summary>
        /// 描画開始
        /// </summary>
        /// <param name="type"></param>
        public void StartWindowDraw(WindowType type, EndType endtype)
        {
            CurWindowType = type;

            // A TURNEND with EndType.NO fades straight in; any ending type fades the black layer
            // in first.
            if (type == WindowType.TURNEND)
            {
                if (endtype == EndType.NO)
                {
                    CurMode = Mode.FADE_IN;
                }
                else
                {
                    CurMode = Mode.BLACK_FADE_IN;
                }
                End_Type = endtype;
            }
            else if (type == WindowType.SYAHON_LAST)
            {
                // SYAHON_LAST always starts with the black fade, whatever endtype is.
                CurMode = Mode.BLACK_FADE_IN;
                End_Type = endtype;
            }

            // The fade values restart at zero on every call; for WindowType.NO this is the only
            // effect, since the phase and End_Type are left as they were.
            Alpha = 0.0f;
            BlackBackAlpha = 0.0f;
            Black_Wait = 0.0f;

        }

        public void EndWindowDraw()
        {
            // Only an ordinary turn-end window closes on request; ending windows leave DRAW only
            // through the FIRE1 click in DrawWindow, so calls for them do nothing.
            if (CurWindowType == WindowType.TURNEND && End_Type == EndType.NO)
            {
                CurMode = Mode.FADE_OUT;
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="isgoto_coffee"></param>
        public void DrawWindow(bool isgoto_coffee)
        {
            // Set only on the frame a closing fade finishes, when the window type has just become
            // NO and the window switch below no longer draws the layers.
            bool isbgwhite_draw = false;

            switch (CurMode)
            {
                case Mode.BLACK_FADE_IN:
                    WhiteBackAlpha = 0;
                    // At 800 per unit of delta time, black climbs from 0 to 255 in about 0.32
                    // units; the clamp then holds it at exactly 255.
                    BlackBackAlpha += Dd_LIB.GV.P_Timer.GetDeltaTime() * 800f;
                    if (BlackBackAlpha >= 255)
                    {
                        // The summary reveal restarts at block 0 here, so it only runs afresh
                        // after a black fade-in.
                        CurLastWindowMesNum = 0;
                        CurLastWindowAlpha = 0;

                        BlackBackAlpha = 255;
                        CurMode = Mode.FADE_IN;
                    }
                    break;
                case Mode.FADE_IN:
                    // The turn-end window rises at 2000 per unit (about 0.13 units to full), the
                    // SYAHON_LAST panel at 800 (about 0.32).
                    if (CurWindowType == WindowType.TURNEND)
                    {
                        Alpha += Dd_LIB.GV.P_Timer.GetDeltaTime() * 2000f;
                    }
                    else
                    {
                        Alpha += Dd_LIB.GV.P_Timer.GetDeltaTime() * 800f;
                    }

                    if (Alpha >= 255)
                    {
                        // The clamp to exactly 255 matters because the click check in DRAW
                        // compares Alpha with 255.
                        Alpha = 255;
                        CurMode = Mode.DRAW;
                    }
                    break;
                case Mode.DRAW:
                    // At 5 per unit a block takes 0.2 units to reach 1; the index then moves on,
                    // so blocks 1, 2 and 3 appear one after another and block 3 stays at rate 1.
                    CurLastWindowAlpha += Dd_LIB.GV.P_Timer.GetDeltaTime() * 5f;
                    if (CurLastWindowAlpha > 1)
                    {
                        CurLastWindowAlpha = 1;
                    }
                    //段を出し終えたら次の段へ(0:倍率、1:魔力値＋、2:メッセージ、3:ランク)
                    if (CurLastWindowAlpha == 1 && CurLastWindowMesNum < 3)
                    {
                        CurLastWindowMesNum++;
                        CurLastWindowAlpha = 0;
                    }

                    // An ordinary turn end (End_Type NO) ignores the click here and waits for
                    // EndWindowDraw instead.
                    if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.FIRE1) == Dd_LIB.BUTTONSTATUS.CLICK_FIRST_FRAME
                         && Alpha == 255 && End_Type!=EndType.NO)
                    {
                        CurMode = Mode.FADE_OUT;
                    }
                    break;
                case Mode.FADE_OUT:
                    // At 1000 per unit, 255 falls to 0 in about 0.26 units.
                    Alpha -= Dd_LIB.GV.P_Timer.GetDeltaTime() * 1000f;
                    if (Alpha <= 0)
                    {
                        if (End_Type == EndType.NO)
                        {
                            Alpha = 0;
                            CurMode = Mode.NO_DRAW;
                            Black_Wait = 0.0f;
                        }
                        else
                        {
                            // White goes to full under the black layer, which BLACK_FADE_IN raised
                            // to 255, so the following black fade-out uncovers white.
                            WhiteBackAlpha = 255;
                            Alpha = 0;
                            CurMode = Mode.BLACK_FADE_OUT;
                            Black_Wait = 0.0f;
                            //写本の終わりはカフェへ向かうフェードへ
                            if (CurWindowType == WindowType.SYAHON_LAST)
                            {
                                CurMode = Mode.FADE_OUT_WAIT_FORLOOP;
                            }
                        }
                    }
                    break;
                case Mode.FADE_OUT_WAIT_FORLOOP:
                    // Holds the screen for 1.5 units of delta time before the black fade-out
                    // starts.
                    Black_Wait += Dd_LIB.GV.P_Timer.GetDeltaTime();
                    if (Black_Wait > 1.5f)
                    {
                        CurMode = Mode.BLACK_FADE_OUT_FORLOOP;
                        Black_Wait = 0.0f;
                    }
                    //今は操作しないので適当な時間待つだけ
                    break;
                case Mode.BLACK_FADE_OUT:
                    // A 0.5-unit pause comes before the black layer starts to fall.
                    if (Black_Wait < 0.5f)
                    {
                        Black_Wait += Dd_LIB.GV.P_Timer.GetDeltaTime();
                    }
                    else
                    {
                        // NO_POINT fades at 800 (about 0.32 units); other ending types fade at 200
                        // (about 1.28 units).
                        if (End_Type == EndType.NO_POINT)
                        {
                            BlackBackAlpha -= Dd_LIB.GV.P_Timer.GetDeltaTime() * 800f;
                        }
                        else
                        {
                            BlackBackAlpha -= Dd_LIB.GV.P_Timer.GetDeltaTime() * 200f;
                        }

                        if (BlackBackAlpha <= 0)
                        {
                            BlackBackAlpha = 0;
                            CurMode = Mode.NO_DRAW;

                            // With the window type at NO, the drawing switch below draws nothing
                            // from this frame on.
                            CurWindowType = WindowType.NO;

                            // This is the value CanMoveToOtherMode hands to the owner once.
                            if (End_Type == EndType.CLEAR)
                            {
                                //ステージクリア
                                MoveToNextMode = 1;
                            }
                            else
                            {
                                //GAMEOVER
                                MoveToNextMode = 0;
                            }

                            isbgwhite_draw = true;
                        }
                    }
                    break;
                case Mode.BLACK_FADE_OUT_FORLOOP:
                    // White is forced to full on every frame of this phase, so it stays under the
                    // fading black.
                    WhiteBackAlpha = 255;


                    {
                        BlackBackAlpha -= Dd_LIB.GV.P_Timer.GetDeltaTime() * 200f;
                    }

                    // On the frame black drops below 0, both layers go to 0 and the window type to
                    // NO; the phase itself stays, so IsWindowDraw keeps returning 3.
                    if (BlackBackAlpha < 0)
                    {

                        BlackBackAlpha = 0;
                        WhiteBackAlpha = 0;

                        CurWindowType = WindowType.NO;
                        isbgwhite_draw = true;

                    }
                    break;
            }

            // Drawing follows the phase update, so each frame shows the alpha values just
            // computed.
            switch (CurWindowType)
            {
                case WindowType.TURNEND:
                    DrawTurnEnd(End_Type, (int)Alpha);
                    break;
                case WindowType.SYAHON_LAST:
                    DrawLast((int)Alpha, CurLastWindowAlpha, isgoto_coffee);
                    break;
            }



            // Draws white with no alpha argument on the finishing frame; on later frames nothing
            // here draws it.
            if (isbgwhite_draw)
            {
                WhiteBackTex.Draw();
            }


            // With isgoto_coffee set, Alpha and the black layer are zeroed after every draw, and
            // DrawLast draws only the two layers.
            if (isgoto_coffee)
            {
                Alpha = 0;
                BlackBackAlpha = 0;
            }
        }


        /// <summary>
        /// Draws the layers, the window frame, a title entry picked by end type, then income and
        /// base rows for NO or turn and base rows for ending types.
        /// </summary>
        void DrawTurnEnd(EndType type, int alpha)
        {

            WhiteBackTex.Draw((int)WhiteBackAlpha);
            BlackBackTex.Draw((int)BlackBackAlpha);

            TurnEndWindowTex.Draw(312, 230, alpha);
            // BOSS_CLEAR matches no case, so no title entry is drawn for it.
            switch (type)
            {
                case EndType.NO:
                    TurnEndWindowTextTex.ChangeUseVertexNum(0);
                    TurnEndWindowTextTex.Draw(382, 238, alpha);
                    break;
                case EndType.NO_POINT:
                    TurnEndWindowTextTex.ChangeUseVertexNum(1);
                    TurnEndWindowTextTex.Draw(366, 238, alpha);
                    break;
                case EndType.ALLTURN_ZERO:
                    TurnEndWindowTextTex.ChangeUseVertexNum(2);
                    TurnEndWindowTextTex.Draw(379, 238, alpha);
                    break;
                case EndType.CLEAR:
                    TurnEndWindowTextTex.ChangeUseVertexNum(3);
                    TurnEndWindowTextTex.Draw(451, 238, alpha);
                    break;
            }

            string mes;
            int enemy_max_point;
            int my_point;
            int turnpoint;
            int wari;
            int column;

            if (type == EndType.NO)
            {

                //資金収入


                mes = "資金\u3000\u3000\u3000\u3000";

                // Money income comes every 4 turns: CurTurn 9 gives wari 0 and shows the amount,
                // CurTurn 6 gives wari 1 and shows 3 turns left. Turn 1 also gives wari 0 but is
                // kept out of the amount case.
                wari = (GameG_CL15.CurTurn - 1) % 4;

                if (wari == 0 && GameG_CL15.CurTurn != 1)
                {
                    EndWindowTextDraw.Draw(mes, 369, 320, alpha);

                    // The amount is right-aligned: each character moves the start 8 left, so a
                    // 5-digit value starts at 532 - 40 = 492.
                    column = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].GetMoney.ToString().Length;

                    mes = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].GetMoney.ToString() + "を入手";
                    EndWindowTextDraw.Draw(mes, 532 - column * 8
                        , 320, alpha);
                }
                else if (GameG_CL15.CurTurn > 997)
                {
                    // Past turn 997 the count is 7 - wari instead of 4 - wari; CurTurn 999 gives
                    // wari 2 and shows 5.
                    turnpoint = 7 - wari;

                    mes = mes + "あと" + turnpoint.ToString() + "ターン後に収入";
                    EndWindowTextDraw.Draw(mes, 369, 320, alpha);


                }
                else
                {
                    turnpoint = 4 - wari;


                    mes = mes + "あと" + turnpoint.ToString() + "ターン後に収入";
                    EndWindowTextDraw.Draw(mes, 369, 320, alpha);
                }




                //資材収入
                mes = "資材\u3000\u3000\u3000\u3000";
                // Same scheme on a 5-turn cycle: CurTurn 11 gives wari 0 and shows the amount,
                // CurTurn 8 gives wari 2 and shows 3 turns left.
                wari = (GameG_CL15.CurTurn - 1) % 5;

                if (wari == 0 && GameG_CL15.CurTurn != 1)
                {
                    EndWindowTextDraw.Draw(mes, 369, 340, alpha);


                    column = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].GetShizai.ToString().Length;

                    mes = GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].GetShizai.ToString() + "を入手";
                    EndWindowTextDraw.Draw(mes, 532 - column * 8
                        , 340, alpha);
                }
                else if (GameG_CL15.CurTurn > 996)
                {
                    // Past turn 996 the count is 9 - wari; CurTurn 998 gives wari 2 and shows 7.
                    turnpoint = 9 - wari;


                    mes = mes + "あと" + turnpoint.ToString() + "ターン後に収入";
                    EndWindowTextDraw.Draw(mes, 369, 340, alpha);


                }
                else
                {
                    turnpoint = 5 - wari;


                    mes = mes + "あと" + turnpoint.ToString() + "ターン後に収入";
                    EndWindowTextDraw.Draw(mes, 369, 340, alpha);
                }




                //拠点数表示
                enemy_max_point = 0;

                // Returns the player's base count. enemy_max_point receives the base count of the
                // largest faction.
                my_point = CL16G.SLG_Main_Ref.Func_CurSeiryokuPointStatus(out enemy_max_point);


                mes = "自拠点数";
                EndWindowTextDraw.Draw(mes, 352, 360, alpha);

                // Numbers are right-aligned at x 558, the start moving 9 left per unit of
                // CalcDidits' result.
                column = Dd_LIB.DdFunc.CalcDidits(my_point);
                EndWindowTextDraw.Draw(my_point.ToString(), 558 - 9 * column
                    , 360, alpha);



                mes = "敵拠点数";
                EndWindowTextDraw.Draw(mes, 352, 380, alpha);

                column = Dd_LIB.DdFunc.CalcDidits(enemy_max_point);
                // The extra 5 in (column + 5) makes room for the five characters placed in front
                // of the number.
                EndWindowTextDraw.Draw("最大勢力で" + enemy_max_point.ToString(), 558 - 9 * (column + 5)

                    , 380, alpha);

            }
            else
            {
                //終了時
                mes = "ターン";
                // Ending screens show the turn number in place of the income rows, with the base
                // rows moved up by 20 (340 and 360 instead of 360 and 380).
                EndWindowTextDraw.Draw(mes, 359, 320, alpha);

                column = Dd_LIB.DdFunc.CalcDidits(GameG_CL15.CurTurn);
                EndWindowTextDraw.Draw(GameG_CL15.CurTurn.ToString(), 558 - 9 * column
                    , 320, alpha);



                //拠点数表示
                enemy_max_point = 0;

                my_point = CL16G.SLG_Main_Ref.Func_CurSeiryokuPointStatus(out enemy_max_point);


                mes = "自拠点数";
                EndWindowTextDraw.Draw(mes, 352, 340, alpha);

                column = Dd_LIB.DdFunc.CalcDidits(my_point);
                EndWindowTextDraw.Draw(my_point.ToString(), 558 - 9 * column
                    , 340, alpha);



                mes = "敵拠点数";
                EndWindowTextDraw.Draw(mes, 352, 360, alpha);

                column = Dd_LIB.DdFunc.CalcDidits(enemy_max_point);
                EndWindowTextDraw.Draw("最大勢力で" + enemy_max_point.ToString(), 558 - 9 * (column + 5)

                    , 360, alpha);


            }


        }

        //ゲームクリア
        public void DrawLast(int alpha, float alpha_rate_mes, bool goto_coffee)
        {

            // The layers are drawn before the goto_coffee check, so that mode still shows them
            // while the panel and text are skipped.
            WhiteBackTex.Draw((int)WhiteBackAlpha);
            BlackBackTex.Draw((int)BlackBackAlpha);

            if (goto_coffee)
            {
                return;
            }
            // The panel is two textures stacked: the 512-tall one at y 33 and the 64-tall strip at
            // y 545.
            for (int a = 0; a < 2; a++)
            {
                LastWindowTex[a].Draw(255, 33 + 512 * a, alpha);
            }
            // CurLastWindowMesNum decides how many blocks appear; CurLastWindowAlpha fades only
            // the newest one.
            LastMessageCont.Draw(CurLastWindowMesNum, 289, 118, alpha, alpha_rate_mes, End_Type);

        }

        /// <summary>
        /// Releases the textures and text drawers, the nested message drawer and each non-null
        /// digit set, then calls Dispose.
        /// </summary>
        public void End()
        {
            Dd_LIB.DdFunc.End(WhiteBackTex);
            Dd_LIB.DdFunc.End(BlackBackTex);
            Dd_LIB.DdFunc.End(TurnEndWindowTex);
            Dd_LIB.DdFunc.End(TurnEndWindowTextTex);

            Dd_LIB.DdFunc.End(LastWindowTex);

            Dd_LIB.DdFunc.End(EndWindowTextDraw);
            LastMessageCont.End();

            if (Suuji != null)
            {
                for (int a = 0; a < Suuji.Length; a++)
                {
                    if (Suuji[a] != null)
                    {
                        Suuji[a].End();
                    }
                }
            }

            Dispose();

        }

        /// <summary>
        /// End calls this after releasing the resources.
        /// </summary>
        public void Dispose()
        {

        }




        /// <summary>
        /// Draws the summary text inside the SYAHON_LAST panel: three header rows, then up to three
        /// further blocks chosen by block_num.
        /// </summary>
        private class LastMessageClass : System.IDisposable
        {
            Dd_LIB.DdOrgTextDraw TextDraw_Black;
            Dd_LIB.DdOrgTextDraw TextDraw_Red;
            Dd_LIB.DdOrgTextDraw TextDraw_Blue;


            Dd_LIB.Tex2D RankTex;
            public LastMessageClass()
            {
                TextDraw_Black = new Dd_LIB.DdOrgTextDraw(CL16G.PFontData, 0, 0, Microsoft.Xna.Framework.Color.Black, 30);
                TextDraw_Red = new Dd_LIB.DdOrgTextDraw(CL16G.PFontData, 0, 0, Microsoft.Xna.Framework.Color.Red, 30);
                TextDraw_Blue = new Dd_LIB.DdOrgTextDraw(CL16G.PFontData, 0, 0, Microsoft.Xna.Framework.Color.Blue, 30);

                // Eight rank images indexed b + a * 2 over four rows of two, so index 5 is
                // zero-based row 2, column 1; Draw picks one by the current rank.
                RankTex = new Dd_LIB.Tex2D(17, 8, 0, 0, 256, 128);
                for(int a=0;a<4;a++)
                {
                    for(int b=0;b<2;b++)
                    {
                        RankTex.SetTexUV(b+a*2, 512 + 256 * b, 128 * a, 256, 128);
                    }
                }




            }

            public void Draw(int block_num, int x, int y, int alpha, float alpharate_mes_last, EndType etype)
            {
                string text = "";
                int margin = 128;
                // A block drawn while block_num equals its own number uses alpha times the fade
                // rate, so only the newest block fades in; earlier blocks use the panel alpha.
                int alpha_tmp = alpha;
                float bairitsu = 1;

                // The three header rows always draw at the panel alpha.
                TextDraw_Black.Draw("写本", x, y, alpha);

                text = CL15D.GetString(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.NAME, GameG_CL15.CurSyahon);

                TextDraw_Black.Draw(text, x + 112, y, alpha);


                float wakudynasty;
                wakudynasty = CL15D.GetFloat(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.MARYOKU_BONUS, GameG_CL15.CurSyahon);

                text = "魔力値×" + wakudynasty.ToString();
                TextDraw_Blue.Draw(text, x + 300, y, alpha);


                TextDraw_Black.Draw("勢力", x, y + 20, alpha);


                text = CL15D.GetString(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, GameG_CL15.PlayerSeiryoku);

                TextDraw_Black.Draw(text, x + 112, y + 20, alpha);


                float wakuseiryoku;
                wakuseiryoku = CL15D.GetFloat(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.MARYOKU_BONUS, GameG_CL15.PlayerSeiryoku);

                text = "魔力値×" + wakuseiryoku.ToString();
                TextDraw_Blue.Draw(text, x + 300, y + 20, alpha);


                // The two multipliers add rather than multiply: 1.5 and 1.2 give 1.5 + 0.2 = 1.7.
                wakudynasty += wakuseiryoku - 1;

                TextDraw_Black.Draw("アイテム", x, y + 40, alpha);

                int itembonus;

                // The item result is truncated to int; 0 leaves bairitsu at 1 and draws no item
                // row.
                itembonus = (int)GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Nenki_No_Haitta_Hue].ItemSyoriCalc();

                if (itembonus != 0)
                {
                    TextDraw_Black.Draw("年季の入った笛", x + 112, y + 40, alpha);

                    // Each item point adds 0.3: a result of 2 gives 1.6, so with the sums above
                    // the bonus rows receive 1.7 * 1.6 = 2.72.
                    bairitsu = 1 + itembonus * 0.3f;

                    TextDraw_Blue.Draw("魔力値×" + bairitsu.ToString(), x + 300, y + 40, alpha);
                }

                if (block_num >= 1)
                {

                    string s = "";
                    if (block_num == 1)
                    {
                        alpha_tmp = (int)(alpha * alpharate_mes_last);
                    }

                    TextDraw_Black.Draw("拠点数", x - 15, y + margin, alpha_tmp);

                    int kyotennum;

                    kyotennum = CL16G.SLG_Main_Ref.GetPointNum(GameG_CL15.PlayerSeiryoku);
                    s = kyotennum.ToString();
                    // Counts shorter than three characters are left-padded to three with spaces,
                    // so 7 becomes two spaces then 7; longer values are drawn as they are.
                    if (s.Length == 1)
                    {
                        s = "  " + s;
                    }
                    else if (s.Length == 2)
                    {
                        s = " " + s;
                    }

                    TextDraw_Black.Draw(s, x + 176, y + margin, alpha_tmp);

                    // Each bonus row passes its count and the combined multiplier to a GameG_CL15
                    // CalcBonus function and draws the returned value.
                    TextDraw_Red.Draw("魔力値＋" + GameG_CL15.CalcBonus_Kyoten(kyotennum, wakudynasty * bairitsu), x + 296, y + margin, alpha_tmp);

                    TextDraw_Black.Draw("撃破ユニット", x - 15, y + margin + 20, alpha_tmp);

                    s = GameG_CL15.Gekiha_Unit.ToString();
                    if (s.Length == 1)
                    {
                        s = "  " + s;
                    }
                    else if (s.Length == 2)
                    {
                        s = " " + s;
                    }
                    TextDraw_Black.Draw(s, x + 176, y + margin + 20, alpha_tmp);
                    TextDraw_Red.Draw("魔力値＋" + GameG_CL15.CalcBonus_GekihaUnit(GameG_CL15.Gekiha_Unit, wakudynasty * bairitsu), x + 296, y + margin + 20, alpha_tmp);



                    TextDraw_Black.Draw("撃破勢力", x - 15, y + margin + 40, alpha_tmp);
                    s = GameG_CL15.Gekiha_Seiryoku.ToString();
                    if (s.Length == 1)
                    {
                        s = "  " + s;
                    }
                    else if (s.Length == 2)
                    {
                        s = " " + s;
                    }
                    TextDraw_Black.Draw(s, x + 176, y + margin + 40, alpha_tmp);
                    TextDraw_Red.Draw("魔力値＋" + GameG_CL15.CalcBonus_GekihaSeiryoku(GameG_CL15.Gekiha_Seiryoku, wakudynasty * bairitsu), x + 296, y + margin + 40, alpha_tmp);


                    TextDraw_Black.Draw("撃破した黒い霧", x - 15, y + margin + 60, alpha_tmp);
                    s = GameG_CL15.Gekiha_Kuroikiri.ToString();
                    if (s.Length == 1)
                    {
                        s = "  " + s;
                    }
                    else if (s.Length == 2)
                    {
                        s = " " + s;
                    }
                    TextDraw_Black.Draw(s, x + 176, y + margin + 60, alpha_tmp);
                    TextDraw_Red.Draw("魔力値＋" + GameG_CL15.CalcBonus_GekihaKuroikiri(GameG_CL15.Gekiha_Kuroikiri, wakudynasty * bairitsu), x + 296, y + margin + 60, alpha_tmp);


                }
                if (block_num >= 2)
                {
                    // Block 2 fades in while it is the newest block and stays at the panel alpha
                    // once block 3 has begun.
                    if (block_num == 2)
                    {
                        alpha_tmp = (int)(alpha * alpharate_mes_last);
                    }
                    else
                    {
                        alpha_tmp = alpha;
                    }

                    text = "";
                    // CLEAR and NO match no case, so an empty string is drawn for them.
                    switch (etype)
                    {
                        case EndType.NO_POINT:
                            // Remaining turns are CL15C.LIMIT_MAXTURN minus CurTotalTurn.
                            text = "現在の総ターンは" + GameG_CL15.CurTotalTurn.ToString() + "です。（残り" + (CL15C.LIMIT_MAXTURN - GameG_CL15.CurTotalTurn).ToString() + "ターン）";
                            break;
                        case EndType.BOSS_CLEAR:
                            text = "リベヤーノの影を撃破しました！";

                            break;
                        case EndType.ALLTURN_ZERO:
                            text = "総ターンが0になりました。";
                            break;
                    }
                    TextDraw_Black.Draw(text, x - 15, y + 264, alpha_tmp);


                }
                if (block_num >= 3)
                {
                    int nowrank;
                    int rankgoal1;
                    int rankgoal2;
                    int rankgoal3;
                    int tmpc;
                    int i = 0;
                    if (block_num == 3)
                    {
                        // At full panel alpha the rank block fades in at the reveal rate; while
                        // the panel fades out, it falls twice as fast and is clamped at 0: panel
                        // 200 gives 255 - 110 = 145, panel 100 gives 0.
                        if (alpha == 255)
                        {
                            alpha_tmp = (int)(alpha * alpharate_mes_last);
                        }
                        else
                        {
                            alpha_tmp = 255 - (255 - alpha) * 2;
                            if (alpha_tmp < 0)
                            {
                                alpha_tmp = 0;
                            }
                        }
                    }
                    else
                    {
                        alpha_tmp = alpha;
                    }

                    // A goal value of -1 skips that row; the goals that remain are packed into
                    // consecutive 20-pixel rows through i.
                    nowrank = GameG_CL15.GetCurRank();
                    rankgoal1 = GameG_CL15.GetNextRank(0, nowrank);
                    rankgoal2 = GameG_CL15.GetNextRank(1, nowrank);
                    rankgoal3 = GameG_CL15.GetNextRank(2, nowrank);


                    tmpc = 398;


                    RankTex.ChangeUseVertexNum(nowrank);
                    RankTex.Draw(x - 10, (y + tmpc) - 19, alpha_tmp);

                    // Rank 0 shows its image but no goal rows.
                    if (nowrank == 0)
                    {
                        return;
                    }

                    if (rankgoal1 != -1)
                    {
                        TextDraw_Black.Draw("黒い霧撃破", x + 237, (y + tmpc) + 20 * i, alpha_tmp);
                        TextDraw_Black.Draw("あと" + rankgoal1.ToString(), x + 357, (y + tmpc) + 20 * i, alpha_tmp);
                        i++;

                    }
                    if (rankgoal2 != -1)
                    {
                        TextDraw_Black.Draw("ユニット撃破", x + 237, (y + tmpc) + 20 * i, alpha_tmp);
                        TextDraw_Black.Draw("あと" + rankgoal2.ToString(), x + 357, (y + tmpc) + 20 * i, alpha_tmp);
                        i++;
                    }
                    if (rankgoal3 != -1)
                    {
                        TextDraw_Black.Draw("勢力撃破", x + 237, (y + tmpc) + 20 * i, alpha_tmp);
                        TextDraw_Black.Draw("あと" + rankgoal3.ToString(), x + 357, (y + tmpc) + 20 * i, alpha_tmp);
                        i++;
                    }

                }



            }


            public void Dispose()
            {

            }

            /// <summary>
            /// Releases the rank texture and the three text drawers; the outer End calls this.
            /// </summary>
            public void End()
            {
                Dd_LIB.DdFunc.End(RankTex);
                Dd_LIB.DdFunc.End(TextDraw_Black);
                Dd_LIB.DdFunc.End(TextDraw_Red);
                Dd_LIB.DdFunc.End(TextDraw_Blue);

                Dispose();
            }


        }


    }
}
