/*
 * Shows an end-of-game result screen of four framed panels that fade in one after another and then
 * fade out together. Draw is both the per-frame update and the render. It first advances a state
 * machine driven by elapsed time and the OK button, then draws every panel and its text at that
 * panel's current alpha. The panel texts are fixed strings, and only the alphas change. The
 * constructor creates the frames and text drawers, and End releases them.
 */
using Dd_LIB;
using Dd_LIB.GRP3D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dd_LIB.INPUT;
using System.Runtime.CompilerServices;
using Dd_LIB.MATH;

namespace CL15
{
    public class LastResultWindow
    {
        /// <summary>
        /// Stages run in declared order. CurStatus starts at the first one because an enum field
        /// defaults to its zero value.
        /// </summary>
        enum DRAW_STATUS
        {
            ZENTEI_FADEIN_0,
            RESULT_FADEIN_1,
            RESULT_2,
            OTHERS_3,
            HANTEI_4,
            FADEOUT_5,
        }

        DRAW_STATUS CurStatus;

        /// <summary>
        /// One alpha per panel, from 0 to 255. Index 0 serves ZenteiWakuTex and the black backing,
        /// 1 ResultBonusWakuTex, 2 OthersWakuTex and 3 HanteiWakuTex.
        /// </summary>
        float[] WakuAlpha;

        DdOrgTextDraw BlackText, RedText, BlueText;
        Tex2D BlackBackTex;

        Tex2D ZenteiWakuTex;
        Tex2D ResultBonusWakuTex;
        Tex2D OthersWakuTex;
        Tex2D HanteiWakuTex;

        public LastResultWindow()
        {
            //初期化
            WakuAlpha = new float[4];
            for(int i = 0;i < WakuAlpha.Length; i++)
            {
                WakuAlpha[i] = 0;
            }

            BlackText = new DdOrgTextDraw(CL16G.PFontData, 0, 0, Color.Black, 100);
            RedText = new DdOrgTextDraw(CL16G.PFontData, 0, 0, Color.Red, 100);
            BlueText = new DdOrgTextDraw(CL16G.PFontData, 0, 0, Color.Blue, 100);

            // All four frames cut 512 × 256 quarters from texture 13: top-left, top-right,
            // bottom-left and bottom-right in that order.
            ZenteiWakuTex = new Tex2D(13, 1, 0, 0, 512, 256);
            ZenteiWakuTex.SetTexUV(0, 0, 0, 512, 256);
            ResultBonusWakuTex = new Tex2D(13, 1, 0, 0, 512, 256);
            ResultBonusWakuTex.SetTexUV(0, 512, 0, 512, 256);
            OthersWakuTex = new Tex2D(13, 1, 0, 0, 512, 256);
            OthersWakuTex.SetTexUV(0, 0, 256, 512, 256);
            HanteiWakuTex = new Tex2D(13, 1, 0, 0, 512, 256);
            HanteiWakuTex.SetTexUV(0, 512, 256, 512, 256);
            // An 8 × 8 patch of texture 0 is used as the backing drawn behind the panels.
            BlackBackTex = new Tex2D(0, 1, 0, 0, 1024, 1024);
            BlackBackTex.SetTexUV(0, 0, 907, 8, 8);

        }

        public void Draw()
        {
            switch (CurStatus)
            {
                case DRAW_STATUS.ZENTEI_FADEIN_0:
                    // Alpha rises by 500 times the delta time. With a delta of 0.016 that is 8 per
                    // frame, so about 32 frames pass before it exceeds 255.
                    WakuAlpha[0] += GV.P_Timer.GetDeltaTime() * 500;
                    if(WakuAlpha[0] > 255)
                    {
                        WakuAlpha[0] = 255;
                        // OK is only checked once the panel is fully opaque, so a press during the
                        // fade is ignored.
                        if(GV.P_Input.GetButtonData(BUTTONDATA.OK) == BUTTONSTATUS.PUSH)
                        {
                            CurStatus = DRAW_STATUS.RESULT_FADEIN_1;
                        }
                    }

                    break;
                case DRAW_STATUS.RESULT_FADEIN_1:
                    WakuAlpha[1] += GV.P_Timer.GetDeltaTime() * 500;
                    if (WakuAlpha[1] > 255)
                    {
                        WakuAlpha[1] = 255;
                        // This stage moves on without input, and RESULT_2 then waits for OK.
                        CurStatus = DRAW_STATUS.RESULT_2;
                    }
                    break;
                case DRAW_STATUS.RESULT_2:
                    if (GV.P_Input.GetButtonData(BUTTONDATA.OK) == BUTTONSTATUS.PUSH)
                    {
                        CurStatus = DRAW_STATUS.OTHERS_3;
                    }
                    break;
                case DRAW_STATUS.OTHERS_3:
                    WakuAlpha[2] += GV.P_Timer.GetDeltaTime() * 500;
                    if (WakuAlpha[2] > 255)
                    {
                        WakuAlpha[2] = 255;
                        if (GV.P_Input.GetButtonData(BUTTONDATA.OK) == BUTTONSTATUS.PUSH)
                        {
                            CurStatus = DRAW_STATUS.HANTEI_4;
                        }
                    }
                    break;
                case DRAW_STATUS.HANTEI_4:
                    WakuAlpha[3] += GV.P_Timer.GetDeltaTime() * 500;
                    if (WakuAlpha[3] > 255)
                    {
                        WakuAlpha[3] = 255;
                        if (GV.P_Input.GetButtonData(BUTTONDATA.OK) == BUTTONSTATUS.PUSH)
                        {
                            CurStatus = DRAW_STATUS.FADEOUT_5;
                        }
                    }
                    break;
                case DRAW_STATUS.FADEOUT_5:
                    // Only alpha 0 is decreased, and the loop copies it to all four, so every
                    // panel fades from 255 at the same rate and then stays at 0. No stage follows,
                    // so the window remains here.
                    WakuAlpha[0] -= GV.P_Timer.GetDeltaTime() * 500;
                    if (WakuAlpha[0] < 0)
                    {
                        WakuAlpha[0] = 0;
                    }
                    for (int i = 0; i < WakuAlpha.Length; i++)
                    {
                        WakuAlpha[i] = WakuAlpha[0];
                    }

                    break;
            }

            // Drawn first so the frames and text drawn after it appear on top. It shares alpha 0
            // with the first panel.
            BlackBackTex.Draw(0, 0, (int)WakuAlpha[0]);


            ZenteiWakuTex.Draw(250, 33, (int)WakuAlpha[0]);
            // Text alpha is truncated to an integer, matching the frame it sits in.
            BlackText.Draw("リーブル写本", 400, 120, (float)(int)WakuAlpha[0]);
            BlackText.Draw("ブラーメン騎士団", 400, 140, (float)(int)WakuAlpha[0]);
            BlackText.Draw("カタンの書", 400, 160, (float)(int)WakuAlpha[0]);

            BlueText.Draw("魔力×２倍", 400 + 210, 120, (float)(int)WakuAlpha[0]);
            BlueText.Draw("魔力×２倍", 400 + 210, 140, (float)(int)WakuAlpha[0]);
            BlueText.Draw("魔力×２倍", 400 + 210, 160, (float)(int)WakuAlpha[0]);

            ResultBonusWakuTex.Draw(250, 201, (int)WakuAlpha[1]);
            BlackText.Draw("３４５", 400 + 40, 247, (float)(int)WakuAlpha[1]);
            BlackText.Draw("３４５", 400 + 40, 247 + 20, (float)(int)WakuAlpha[1]);
            BlackText.Draw("３４５", 400 + 40, 247 + 40, (float)(int)WakuAlpha[1]);
            BlackText.Draw("３４５", 400 + 40, 247 + 60, (float)(int)WakuAlpha[1]);
            BlackText.Draw("３４５", 400 + 40, 247 + 80, (float)(int)WakuAlpha[1]);

            RedText.Draw("魔力＋２３", 400 + 210, 247, (float)(int)WakuAlpha[1]);
            RedText.Draw("魔力＋２３", 400 + 210, 247 + 20, (float)(int)WakuAlpha[1]);
            RedText.Draw("魔力＋２３", 400 + 210, 247 + 40, (float)(int)WakuAlpha[1]);
            RedText.Draw("魔力＋２３", 400 + 210, 247 + 60, (float)(int)WakuAlpha[1]);
            RedText.Draw("魔力＋２３", 400 + 210, 247 + 80, (float)(int)WakuAlpha[1]);

            OthersWakuTex.Draw(250, 368, (int)WakuAlpha[2]);
            BlackText.Draw("・黒の霧を撃破。", 250 + 10, 397, (float)(int)WakuAlpha[2]);
            BlackText.Draw("・黒の霧を撃破。", 250 + 10, 397 + 20, (float)(int)WakuAlpha[2]);

            HanteiWakuTex.Draw(250, 485, (int)WakuAlpha[3]);
            BlackText.Draw("・魔力値　あと３４", 525, 529, (float)(int)WakuAlpha[3]);
            BlackText.Draw("・魔力値　あと３４", 525, 529 + 20, (float)(int)WakuAlpha[3]);
        }

        /// <summary>
        /// Releases the five textures and three text drawers the constructor created.
        /// </summary>
        public void End()
        {
            DdFunc.End(ZenteiWakuTex);
            DdFunc.End(ResultBonusWakuTex);
            DdFunc.End(OthersWakuTex);
            DdFunc.End(HanteiWakuTex);
            DdFunc.End(BlackBackTex);
            DdFunc.End(BlackText);
            DdFunc.End(RedText);
            DdFunc.End(BlueText);
        }
    }
}
