/*
 * Draws an event screen: a background, up to two speaking characters with portrait, name and
 * speech bubble, and three EventChoise rows fed by the EventParam list. The portrait frames and
 * speech text come from the EVENT table, looked up with CurCoffeeNum and EveSNum. Init must run
 * before Draw to supply those indexes, the speakers and the list. When a row reports a click, Draw
 * charges that choice's magic or spirit cost and shows its result message through CL16G.MI.
 */
using System;
using System.Collections.Generic;
using Dd_LIB;
using static Dd_LIB.GV;
using Microsoft.Xna.Framework;

namespace CL15
{
    public class EventController
    {
        public float EveAlpha;
        Tex2D[] BackTex;
        Tex2D[] CharaTex;
        Tex2D CharaNameTex;
        Tex2D FukidashiTex;
        Tex2D KottouhinTex;
        EventChoise[] EChoise;
        DdOrgTextDraw TOrigDraw;
        /// <summary>
        /// Character index for each speaker slot, or -1 for none. It selects both the CharaTex
        /// entry and the CharaNameTex frame, so valid values are 0 to 9.
        /// </summary>
        public int[] MaNum;
        private int CurCoffeeNum = -1;
        private int EveSNum = -1;
        /// <summary>
        /// Supplied by Init. Draw reads entries 0 to 2, one per EChoise row, so the list needs at
        /// least three.
        /// </summary>
        List<EventParam> Target_EParam;

        public EventController()
        {
            this.BackTex = new Tex2D[2];
            this.BackTex[0] = new Tex2D(4, 1, 185, 100, 512, 512);
            this.BackTex[0].SetTexUV(0, 0, 0, 512, 512);
            this.BackTex[1] = new Tex2D(4, 1, 697, 100, 128, 512);
            this.BackTex[1].SetTexUV(0, 512, 0, 128, 512);
            this.FukidashiTex = new Tex2D(4, 1, 0, 0, 512, 128);
            this.FukidashiTex.SetTexUV(0, 0, 512, 512, 128);
            this.KottouhinTex = new Tex2D(4, 1, 0, 0, 512, 128);
            this.KottouhinTex.SetTexUV(0, 0, 640, 512, 128);
            this.TOrigDraw = new DdOrgTextDraw(CL16G.FontData, 0, 0, Color.Black, 25);
            this.MaNum = new int[2];
            this.MaNum[0] = -1;
            this.MaNum[1] = -1;

            // Each character gets its own strip of 128 px portrait frames from the shared atlas.
            // The frame count differs per character, and the EVENT table value chosen in Draw must
            // stay below it.
            this.CharaTex = new Tex2D[10];
            this.CharaTex[0] = new Tex2D(5, 3, 0, 0, 128, 128);
            for (int i = 0; i < 3; i++)
            {
                this.CharaTex[0].SetTexUV(i, 128 * i, 0, 128, 128);
            }

            this.CharaTex[1] = new Tex2D(5, 3, 0, 0, 128, 128);
            for (int i = 0; i < 3; i++)
            {
                this.CharaTex[1].SetTexUV(i, 128 * i, 128, 128, 128);
            }

            this.CharaTex[2] = new Tex2D(5, 3, 0, 0, 128, 128);
            for (int i = 0; i < 3; i++)
            {
                this.CharaTex[2].SetTexUV(i, 128 * i, 512, 128, 128);
            }

            this.CharaTex[3] = new Tex2D(5, 4, 0, 0, 128, 128);
            for (int i = 0; i < 4; i++)
            {
                this.CharaTex[3].SetTexUV(i, 128 * i, 640, 128, 128);
            }

            this.CharaTex[4] = new Tex2D(5, 5, 0, 0, 128, 128);
            for (int i = 0; i < 5; i++)
            {
                this.CharaTex[4].SetTexUV(i, 128 * i, 384, 128, 128);
            }

            this.CharaTex[5] = new Tex2D(5, 3, 0, 0, 128, 128);
            for (int i = 0; i < 3; i++)
            {
                this.CharaTex[5].SetTexUV(i, 128 * i, 256, 128, 128);
            }

            this.CharaTex[6] = new Tex2D(5, 2, 0, 0, 128, 128);
            for (int i = 0; i < 2; i++)
            {
                this.CharaTex[6].SetTexUV(i, 128 * i, 768, 128, 128);
            }

            this.CharaTex[7] = new Tex2D(5, 2, 0, 0, 128, 128);
            for (int i = 0; i < 2; i++)
            {
                this.CharaTex[7].SetTexUV(i, 128 * i, 896, 128, 128);
            }

            this.CharaTex[8] = new Tex2D(5, 1, 0, 0, 128, 128);
            for (int i = 0; i < 1; i++)
            {
                this.CharaTex[8].SetTexUV(i, 128 * i + 512, 768, 128, 128);
            }

            this.CharaTex[9] = new Tex2D(5, 1, 0, 0, 128, 128);
            for (int i = 0; i < 1; i++)
            {
                this.CharaTex[9].SetTexUV(i, 128 * i + 384, 768, 128, 128);
            }


            // Ten name frames, three per atlas row: frame i sits at x 640 + 128*(i % 3), y 32*(i /
            // 3), so frame 4 is at (768, 32).
            this.CharaNameTex = new Tex2D(4, 10, 0, 0, 128, 32);
            for (int i = 0; i < 10; i++)
            {
                int x = 640 + 128 * (i % 3);
                int y = 32 * (i / 3);
                this.CharaNameTex.SetTexUV(i, x, y, 128, 32);
            }

            // Three choice rows, 70 px apart, at y 308, 378 and 448.
            this.EChoise = new EventChoise[3];
            for (int i = 0; i < this.EChoise.Length; i++)
            {
                this.EChoise[i] = new EventChoise(253 + 4, 308 + 70 * i);
            }
        }

        /// <summary>
        /// Stores the table indexes, the two speaker slots and the choice list. The list is kept by
        /// reference, not copied.
        /// </summary>
        public void Init(int coffee_num, int snum, int ma_num0, int ma_num1, List<EventParam> eparam)
        {
            this.CurCoffeeNum = coffee_num;
            this.EveSNum = snum;
            this.MaNum[0] = ma_num0;
            this.MaNum[1] = ma_num1;
            this.Target_EParam = eparam;
        }

        public void Draw(int alpha)
        {
            int count = -1;
            int choised_num;

            for (int i = 0; i < this.BackTex.Length; i++)
            {
                this.BackTex[i].Draw(alpha);
            }

            // When there is no first speaker, the panel at (265, 170) takes that space.
            if (this.MaNum[0] == -1)
            {
                this.KottouhinTex.Draw(250 + 15, 170, alpha);
            }

            // count is the display row of each present speaker. add_col 3 moves the second slot to
            // the columns three past SAY_MA1_GRA and SAY_MA1_COMMENT. add_block_y is -30 when slot
            // 1 is filled and 22 otherwise, so two speakers sit at y 68 and 163 and a lone first
            // speaker at 120.
            for (int i = 0; i < 2; i++)
            {
                if (this.MaNum[i] != -1)
                {
                    count++;
                    int add_col = 0;
                    if (i == 1)
                    {
                        add_col += 3;
                    }
                    int add_block_y = 0;
                    if (this.MaNum[1] != -1)
                    {
                        add_block_y = -30;
                    }
                    else
                    {
                        add_block_y = 22;
                    }

                    int tex_num = CL15D.GetInt(CL15D.FORMAT.EVENT, this.CurCoffeeNum, DEVENT.SAY_MA1_GRA + add_col, this.EveSNum);
                    this.CharaTex[this.MaNum[i]].ChangeUseVertexNum(tex_num);
                    this.CharaTex[this.MaNum[i]].Draw(200, 98 + 95 * count + add_block_y, alpha);
                    this.CharaNameTex.ChangeUseVertexNum(this.MaNum[i]);
                    this.CharaNameTex.Draw(200, 215 + 95 * count + add_block_y, alpha);
                    this.FukidashiTex.Draw(280, 145 + 95 * count + add_block_y, alpha);
                    string mes = CL15D.GetString(CL15D.FORMAT.EVENT, this.CurCoffeeNum, DEVENT.SAY_MA1_COMMENT + add_col, this.EveSNum);
                    // The text is lowered by its line count to centre it in the bubble: 27 px for
                    // one line, 15 for two, 7 for three and 0 for more.
                    string[] mes_lines = mes.Split('\n');
                    int add_y = 0;
                    switch (mes_lines.Length)
                    {
                        case 1:
                            add_y = 27;
                            break;
                        case 2:
                            add_y = 15;
                            break;
                        case 3:
                            add_y = 7;
                            break;
                    }
                    this.TOrigDraw.Draw(mes, 335 + 5, 150 + 95 * count + add_block_y + add_y, alpha);
                }
            }

            //選択肢を処理する
            choised_num = -1;
            // Every row is drawn each frame; if more than one reports a click, the last index
            // wins.
            for (int i = 0; i < this.EChoise.Length; i++)
            {
                if (this.EChoise[i].Draw(this.Target_EParam[i], alpha) != 0)
                {
                    choised_num = i;
                }
            }
            if (choised_num != -1)
            {
                // ResultSet has already run inside EventChoise.Draw, so this only charges the
                // cost. Magic is taken, with the choice sound, if it is positive and covered;
                // otherwise spirit is taken if it is positive and covered. The result message is
                // shown in every case.
                if (this.Target_EParam[choised_num].Dst_Maryoku > 0 &&
                    this.Target_EParam[choised_num].Dst_Maryoku <= GameG_CL15.CurMaryoku)
                {
                    GameG_CL15.CurMaryoku -= this.Target_EParam[choised_num].Dst_Maryoku;
                    CL16G.Sound.Play_CofeeSound(CL15SoundControler.COFFEE_SOUND.SELECT_CHOISE);
                }
                else if (this.Target_EParam[choised_num].Dst_Seishin > 0 &&
                    this.Target_EParam[choised_num].Dst_Seishin <= GameG_CL15.Seishin)
                {
                    GameG_CL15.Seishin -= this.Target_EParam[choised_num].Dst_Seishin;
                }
                CL16G.MI.SetInfoWakuMessage(
                    this.Target_EParam[choised_num].GetResultMessage(), false);
            }
        }

        /// <summary>
        /// Releases the textures, the text drawer and all three rows; the EventParam list is not
        /// ended here.
        /// </summary>
        public void End()
        {
            DdFunc.End(this.BackTex);
            DdFunc.End(this.CharaTex);
            DdFunc.End(this.CharaNameTex);
            DdFunc.End(this.FukidashiTex);
            DdFunc.End(this.KottouhinTex);
            DdFunc.End(TOrigDraw);
            for (int i = 0; i < this.EChoise.Length; i++)
            {
                this.EChoise[i].End();
            }
        }
    }
}
