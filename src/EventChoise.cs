/*
 * Models a selectable event choice and draws it as one on-screen row. EventParam holds the outcome
 * as three parallel lists (Target, UpParam for the kind of effect, UpRate for the amount) plus a
 * magic or spirit cost. SetChoiseParam rolls them at random, Save and Load persist them,
 * IsCanSelect checks availability and cost, ResultSet applies the effect and GetResultMessage
 * describes it. Each frame EventChoise.Draw refreshes its button from IsCanSelect and draws the
 * targets and cost. On a click it marks the event as chosen in GameG_CL15.IsAreadyChoise_Event,
 * calls ResultSet and returns 1 so the caller can charge the cost.
 */
using System;
using System.Collections.Generic;
using Dd_LIB;

namespace CL15
{
    public class EventChoise : IDisposable
    {
        /// <summary>
        /// Top of the row; Draw places every mark, label and number relative to it on fixed x
        /// coordinates, so the constructor's x only moves the button and the cost heading.
        /// </summary>
        int Posi_Y;
        DdButton Button;
        Tex2D DstMojiTex;
        Tex2D MaryokutiTex;
        Tex2D TargetUnitMesTex;
        Tex2D TargetSyahonMesTex;
        Tex2D TargetItemMesTex;
        Tex2D SuujiMesTex;

        /// <summary>
        /// Builds the button and the image strips; each strip gets one frame per index, and Draw
        /// picks a frame with ChangeUseVertexNum, so the frame counts bound the values the
        /// parameters may hold.
        /// </summary>
        public EventChoise(int x, int y)
        {
            this.Posi_Y = y;
            this.DstMojiTex = new Tex2D(4, 1, x + 375, y - 6, 64, 32);
            this.DstMojiTex.SetTexUV(0, 256 * 2 + 128 * 1, 128, 64, 32);
            // The four button states use images stacked 64 px apart at atlas x 512.
            this.Button = new DdButton(4, x, y - 2, 512, 64, 460, 62, null);
            this.Button.SetTexUV(DdButton.ButtonStatus.NORMAL, 512, 512);
            this.Button.SetTexUV(DdButton.ButtonStatus.SELECTED, 512, 576);
            this.Button.SetTexUV(DdButton.ButtonStatus.GIVEN, 512, 640);
            this.Button.SetTexUV(DdButton.ButtonStatus.CANT, 512, 704);
            // One frame per unit index up to UNIT_MAKOUSYOU_END, so both normal units and
            // Makousyou units offset by UNIT_MAKOUSYOU_START have a name image.
            this.TargetUnitMesTex = new Tex2D(9, CL15C.UNIT_MAKOUSYOU_END + 1, 0, 0, 256, 32);
            for (int i = 0; i < CL15C.UNIT_MAKOUSYOU_END + 1; i++)
            {
                this.TargetUnitMesTex.SetTexUV(i, 0, 32 * i, 256, 32);
            }

            // Ten digit frames, 32 px apart from atlas x 704 at y 128; UpRate and each digit in
            // DrawSuuji select a frame by value, so each shown value must be 0 to 9.
            this.SuujiMesTex = new Tex2D(4, 10, 0, 0, 32, 32);
            for (int i = 0; i < 10; i++)
            {
                this.SuujiMesTex.SetTexUV(i, 704 + 32 * i, 128, 32, 32);
            }

            this.MaryokutiTex = new Tex2D(4, 2, 0, 0, 128, 32);
            for (int i = 0; i < 2; i++)
            {
                this.MaryokutiTex.SetTexUV(i, 640 + 128 * i, 160, 128, 32);
            }

            // Five map-name frames, chosen by Target[0] when UpParam[0] is 1.
            this.TargetSyahonMesTex = new Tex2D(9, 5, 0, 0, 256, 32);
            for (int i = 0; i < 5; i++)
            {
                this.TargetSyahonMesTex.SetTexUV(i, 0, 704 + 32 * i, 256, 32);
            }

            // One item-name frame per item index, chosen by Target[0] when UpParam[0] is 2.
            this.TargetItemMesTex = new Tex2D(9, CL15C.ITEM_NUM, 0, 0, 256, 32);
            for (int i = 0; i < CL15C.ITEM_NUM; i++)
            {
                this.TargetItemMesTex.SetTexUV(i, 756, 64 + 32 * i, 256, 32);
            }

        }

        /// <summary>
        /// Returns 1 only on a frame where the button is clicked while alpha is exactly 255 and
        /// MI.GetInfoWakuStatus() returns -1, otherwise 0. The click applies the result here,
        /// before the caller charges the cost.
        /// </summary>
        public int Draw(EventParam e_param, float alpha)
        {
            int choised_flg = 0;

            // The state is refreshed every frame. A row that is already chosen or not affordable
            // becomes CANT. A selectable row only leaves CANT, so SELECTED and other states set by
            // the button itself are kept.
            if (!e_param.IsCanSelect(GameG_CL15.CurMaryoku, GameG_CL15.Seishin) == true)
            {
                this.Button.SetButtonStatus(DdButton.ButtonStatus.CANT);
            }
            else
            {
                if (this.Button.GetButtonStatus() == DdButton.ButtonStatus.CANT)
                {
                    this.Button.SetButtonStatus(DdButton.ButtonStatus.NORMAL);
                }
            }

            // GetButtonStatusAndDraw is the first operand, so the button is drawn every frame even
            // when the other conditions fail.
            if (this.Button.GetButtonStatusAndDraw(alpha) == DdButton.ButtonStatus.CLICKED && alpha == 255 &&
                CL16G.MI.GetInfoWakuStatus() == -1)
            {
                // With this flag set, IsCanSelect returns false from the next frame, which turns
                // the button to CANT and blocks a second pick.
                GameG_CL15.IsAreadyChoise_Event[e_param.ListNum_Upper][e_param.ListNum_Under] = 1;
                e_param.ResultSet();
                choised_flg = 1;
            };

            this.DstMojiTex.Draw((int)alpha);


            // Layout depends on the target count. One target is drawn as a unit, map or item
            // according to UpParam[0]. Two targets are always drawn as units. Any other count
            // draws only the button and the cost heading.
            int target_cnt = e_param.Target.Count;

            switch (target_cnt)
            {
                case 1:
                    //特殊なマーク表示
                    int mark_type = e_param.UpParam[0];
                    switch (mark_type)
                    {
                        case 0:
                            CL16G.UMark.Draw(
                                e_param.Target[0], UnitMark.WAKU_TYPE.ONE_BLACK,
                                250 + 37, this.Posi_Y + 1, alpha);
                            this.TargetUnitMesTex.ChangeUseVertexNum(e_param.Target[0]);
                            this.TargetUnitMesTex.Draw(250 + 43 + 100, this.Posi_Y + 16, (int)alpha);
                            // The rate digit follows the name image at x = 393 + name width - 6;
                            // for example unit 0, width 118, puts it at 505.
                            this.SuujiMesTex.ChangeUseVertexNum(e_param.UpRate[0]);
                            this.SuujiMesTex.Draw(
                                250 + 43 + 100 + this.GetUnitMojiSize(e_param.Target[0]) - 6,
                                this.Posi_Y + 16, (int)alpha);
                            // Frame 0 is the magic label, frame 1 the spirit label.
                            this.MaryokutiTex.ChangeUseVertexNum(0);
                            this.MaryokutiTex.Draw(605, this.Posi_Y + 16, (int)alpha);
                            // The cost number is drawn at x 670, to the right of the label at 605.
                            this.DrawSuuji(e_param.Dst_Maryoku, 670, this.Posi_Y + 16, alpha);
                            break;
                        case 1:
                            // Map choice: item mark 0 is drawn and the name comes from the five
                            // map frames by Target[0].
                            CL16G.UMark.DrawItemMark(0,
                                UnitMark.WAKU_TYPE.ONE_BLACK, 287, this.Posi_Y + 1, alpha);
                            this.TargetSyahonMesTex.ChangeUseVertexNum(e_param.Target[0]);
                            this.TargetSyahonMesTex.Draw(250 + 43 + 70, this.Posi_Y + 16, (int)alpha);
                            // A map may cost magic instead of spirit, as IsCanSelect checks.
                            this.MaryokutiTex.ChangeUseVertexNum(e_param.Dst_Maryoku > 0 ? 0 : 1);
                            this.MaryokutiTex.Draw(605, this.Posi_Y + 16, (int)alpha);
                            this.DrawSuuji(e_param.Dst_Maryoku > 0 ? e_param.Dst_Maryoku : e_param.Dst_Seishin, 670, this.Posi_Y + 16, alpha);
                            break;
                        // Item choice: the spirit label and Dst_Seishin are always shown, whatever
                        // Dst_Maryoku holds.
                        case 2:
                            CL16G.UMark.DrawItemMark(1,
                                UnitMark.WAKU_TYPE.ONE_BLACK, 287, this.Posi_Y + 1, alpha);
                            this.TargetItemMesTex.ChangeUseVertexNum(e_param.Target[0]);
                            this.TargetItemMesTex.Draw(349, this.Posi_Y + 16, (int)alpha);
                            this.MaryokutiTex.ChangeUseVertexNum(1);
                            this.MaryokutiTex.Draw(605, this.Posi_Y + 16, (int)alpha);
                            this.DrawSuuji(e_param.Dst_Seishin, 670, this.Posi_Y + 16, alpha);
                            break;
                    }
                    break;
                case 2:
                    // Two unit rows 24 px apart, at Posi_Y+5 and Posi_Y+29, with marks 38 px
                    // apart; the shared magic cost is drawn once, at Posi_Y+16.
                    for (int i = 0; i < 2; i++)
                    {
                        CL16G.UMark.Draw(
                            e_param.Target[i], UnitMark.WAKU_TYPE.ONE_BLACK,
                            250 + 17 + 38 * i, this.Posi_Y + 1, alpha);
                        this.TargetUnitMesTex.ChangeUseVertexNum(e_param.Target[i]);
                        this.TargetUnitMesTex.Draw(250 + 43 + 100, this.Posi_Y + 5 + i * 24, (int)alpha);
                        this.SuujiMesTex.ChangeUseVertexNum(e_param.UpRate[i]);
                        this.SuujiMesTex.Draw(
                            250 + 43 + 100 + this.GetUnitMojiSize(e_param.Target[i]) - 6,
                            this.Posi_Y + 5 + i * 24, (int)alpha);
                    }
                    this.MaryokutiTex.ChangeUseVertexNum(0);
                    this.MaryokutiTex.Draw(605, this.Posi_Y + 16, (int)alpha);
                    this.DrawSuuji(e_param.Dst_Maryoku, 670, this.Posi_Y + 16, alpha);
                    break;
            }

            return choised_flg;
        }

        /// <summary>
        /// Draws num as up to two digit images. The ones digit goes 13 px right of x, or 14 px when
        /// it is 0, and the tens digit goes at x only when num is 10 or more. For example 27 draws
        /// 7 at x+13 and 2 at x, 30 draws 0 at x+14 and 3 at x, and 5 draws only 5 at x+13.
        /// </summary>
        public void DrawSuuji(int num, int x, int y, float alpha)
        {
            int mo = num % 10;
            int mi = num / 10;

            //位を調整
            int add_x = 0;
            if (mo == 0)
            {
                add_x = 1;
            }

            this.SuujiMesTex.ChangeUseVertexNum(mo);
            this.SuujiMesTex.Draw(x + 12 + 1 + add_x, y, (int)alpha);

            if (mi > 0)
            {
                this.SuujiMesTex.ChangeUseVertexNum(mi);
                this.SuujiMesTex.Draw(x, y, (int)alpha);
            }

        }

        /// <summary>
        /// Pixel width of each unit's name image for unit indexes 0 to 22, used by Draw to place
        /// the rate digit after the name; any other index gives 0.
        /// </summary>
        public int GetUnitMojiSize(int unit)
        {
            int size = 0;
            switch (unit)
            {
                case 0:
                    size = 118;
                    break;
                case 1:
                    size = 134;
                    break;
                case 2:
                    size = 135;
                    break;
                case 3:
                    size = 135;
                    break;
                case 4:
                    size = 117;
                    break;
                case 5:
                    size = 117;
                    break;
                case 6:
                    size = 135;
                    break;
                case 7:
                    size = 117;
                    break;
                case 8:
                    size = 135;
                    break;
                case 9:
                    size = 117;
                    break;
                case 10:
                    size = 135;
                    break;
                case 11:
                    size = 135;
                    break;
                case 12:
                    size = 117;
                    break;
                case 13:
                    size = 139;
                    break;
                case 14:
                    size = 143;
                    break;
                case 15:
                    size = 131;
                    break;
                case 16:
                    size = 131;
                    break;
                case 17:
                    size = 140;
                    break;
                case 18:
                    size = 137;
                    break;
                case 19:
                    size = 129;
                    break;
                case 20:
                    size = 125;
                    break;
                case 21:
                    size = 130;
                    break;
                case 22:
                    size = 139;
                    break;
            }

            return size;
        }

        public void Dispose()
        {
        }
        /// <summary>
        /// Releases every texture and the button, then calls Dispose.
        /// </summary>
        public void End()
        {
            DdFunc.End(MaryokutiTex);
            DdFunc.End(SuujiMesTex);
            DdFunc.End(TargetUnitMesTex);
            DdFunc.End(TargetSyahonMesTex);
            DdFunc.End(TargetItemMesTex);
            DdFunc.End(DstMojiTex);
            DdFunc.End(Button);
            Dispose();
        }
    }

    /// <summary>
    /// One choice's outcome and cost. Entry i of Target, UpParam and UpRate names a unit, map or
    /// item index, the kind of effect (0 unit level, 1 map unlock, 2 item level) and the amount.
    /// Load relies on all three lists having Target.Count entries.
    /// </summary>
    public class EventParam : IDisposable
    {
        /// <summary>
        /// Makousyou indexes, offset by UNIT_MAKOUSYOU_START to form unit targets. SetChoiseParam
        /// needs at least one entry for kinds 0 and 3, and two for kind 4.
        /// </summary>
        public List<int> Makousyou;
        /// <summary>
        /// A positive Dst_Maryoku is tested before Dst_Seishin in IsCanSelect and in the
        /// controller's cost deduction.
        /// </summary>
        public int Dst_Maryoku;
        public int Dst_Seishin;
        public List<int> Target;
        public List<int> UpParam;
        public List<int> UpRate;

        /// <summary>
        /// Row and column into GameG_CL15.IsAreadyChoise_Event. They stay -1 until the constructor
        /// sets them, and CopyParam and Load leave them unchanged.
        /// </summary>
        public int ListNum_Upper = -1;
        public int ListNum_Under = -1;
        /// <summary>
        /// Read by SetChoiseParam from the location table; a GET_ITEM value of 1 forces the
        /// map-unlock kind.
        /// </summary>
        public int LocationNum = -1;

        public EventParam(int listnum_upper, int listnum_under)
        {
            this.Makousyou = new List<int>();
            this.ListNum_Upper = listnum_upper;
            this.ListNum_Under = listnum_under;
        }

        /// <summary>
        /// Copies the outcome lists element by element into new lists, so later list changes on
        /// either object do not reach the other. The list indexes and Makousyou are not copied.
        /// </summary>
        public void CopyParam(EventParam param)
        {
            this.Target = new List<int>();
            this.UpParam = new List<int>();
            this.UpRate = new List<int>();
            this.LocationNum = param.LocationNum;
            this.Dst_Maryoku = param.Dst_Maryoku;
            this.Dst_Seishin = param.Dst_Seishin;

            for (int i = 0; i < param.Target.Count; i++)
            {
                this.Target.Add(param.Target[i]);
            }

            for (int i = 0; i < param.UpParam.Count; i++)
            {
                this.UpParam.Add(param.UpParam[i]);
            }

            for (int i = 0; i < param.UpRate.Count; i++)
            {
                this.UpRate.Add(param.UpRate[i]);
            }
        }

        //ゲットイベント用のパラメータ(起きない可能性あり)
        public void SetChoiseParam_Item()
        {
            // Fixed map-unlock outcome: target 0 with UpParam 1, UpRate 1 and a cost of 20 magic,
            // the same as kind 5 in SetChoiseParam.
            this.Target = new List<int>();
            this.UpParam = new List<int>();
            this.UpRate = new List<int>();
            this.Target.Add(1);
            this.UpParam.Add(1);
            this.UpRate.Add(1);
            this.Dst_Maryoku = 20;

        }

        /// <summary>
        /// Rolls a new outcome. The location table can force kind 5; otherwise a random kind picks
        /// one of the cases below. Costs are added onto the current Dst_Maryoku, except in kind 5,
        /// which sets it to 20. base_maryoku, from the Hanagara_No_Hankachi item's calculation, is
        /// subtracted for each Makousyou target (doubled in kind 4), which lowers their cost.
        /// </summary>
        public void SetChoiseParam()
        {
            this.Target = new List<int>();
            this.UpParam = new List<int>();
            this.UpRate = new List<int>();
            int base_maryoku = (int)GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Hanagara_No_Hankachi].ItemSyoriCalc();

            int kind = -1;
            if(CL15D.GetInt(CL15D.FORMAT.LOCATION,0,DLOCATION.GET_ITEM, this.LocationNum) == 1)
            {
                kind = 5;
            }
            else if (this.Makousyou.Count == 2)
            {
                kind = DdFunc.GetRandomNum(0, 5);
            }
            else
            {
                kind = DdFunc.GetRandomNum(0, 4);
            }

            int makousyou_listnum;
            switch (kind)
            {
                // One Makousyou unit, costing 8 + r + (int)(Lv*1.5) - base, where r is the random
                // term. For example Lv 10 and base 3 give 8 + r + 15 - 3 = 20 + r.
                case 0:
                    makousyou_listnum = DdFunc.GetRandomNum(0, this.Makousyou.Count);
                    this.Target.Add(CL15C.UNIT_MAKOUSYOU_START + this.Makousyou[makousyou_listnum]);
                    this.UpParam.Add(0);
                    this.UpRate.Add(1);
                    this.Dst_Maryoku += 8 + DdFunc.GetRandomNum(-2, 2) +
                        (int)(GameG_CL15.UnitList[this.Target[this.Target.Count - 1]].Lv * 1.5f)
                        - base_maryoku;
                    break;
                // One normal unit, costing 9 + r + (int)(Lv*1.5). For example Lv 7 gives 9 + r +
                // 10, because 10.5 truncates to 10.
                case 1:
                    //単体
                    this.Target.Add(DdFunc.GetRandomNum(0, CL15C.UNIT_NORMAL_END));
                    this.UpParam.Add(0);
                    this.UpRate.Add(1);
                    this.Dst_Maryoku += 9 + DdFunc.GetRandomNum(-2, 2) +
                        (int)(GameG_CL15.UnitList[this.Target[this.Target.Count-1]].Lv * 1.5f);
                    break;
                // Two normal units. A repeat of the first unit is not added; instead UpRate[0]
                // becomes 2, which leaves one target that gains two levels. The cost is 15 + r
                // plus (int)(Lv*1.5) for each remaining target, so levels 4 and 7 give 15 + r + 6
                // + 10.
                case 2:
                    for (int i = 0; i < 2; i++)
                    {
                        bool is_aleady_addflg = false;
                        int tmp_unit_num = DdFunc.GetRandomNum(0, CL15C.UNIT_NORMAL_END);

                        if (this.Target.Count != 0)
                        {
                            //ひとつ前と被らないようにする
                            if (this.Target[0] == tmp_unit_num)
                            {
                                is_aleady_addflg = true;
                            }
                        }
                        if (is_aleady_addflg == false)
                        {
                            this.Target.Add(tmp_unit_num);
                            this.UpParam.Add(0);
                            this.UpRate.Add(1);
                        }
                        else//被ってたらランクアップ
                        {
                            this.UpRate[0] = 2;
                        }
                    }
                    this.Dst_Maryoku += 15 + DdFunc.GetRandomNum(-4, 3);

                    for (int i = 0; i < this.Target.Count; i++)
                    {
                        this.Dst_Maryoku +=
                            (int)(GameG_CL15.UnitList[this.Target[i]].Lv * 1.5f);
                    }
                    break;
                // One Makousyou unit and one normal unit. Each costs 7 + its own r +
                // (int)(Lv*1.5), and base_maryoku is taken only from the first entry, the
                // Makousyou one.
                case 3:
                    //マ＆単
                    makousyou_listnum = DdFunc.GetRandomNum(0, this.Makousyou.Count);
                    this.Target.Add(CL15C.UNIT_MAKOUSYOU_START + this.Makousyou[makousyou_listnum]);
                    this.UpParam.Add(0);
                    this.UpRate.Add(1);

                    this.Target.Add(DdFunc.GetRandomNum(0, CL15C.UNIT_NORMAL_END));
                    this.UpParam.Add(0);
                    this.UpRate.Add(1);

                    for (int i = 0; i < this.Target.Count; i++)
                    {
                        int local_maryoku = 7 + DdFunc.GetRandomNum(-2, 2) +
                            (int)(GameG_CL15.UnitList[this.Target[i]].Lv * 1.5f);
                        if (i == 0)
                        {
                            local_maryoku -= base_maryoku;
                        }
                        this.Dst_Maryoku += local_maryoku;

                    }

                    break;
                // Both Makousyou units. The cost is 15 + r plus 2*Lv - 2*base for each, so levels
                // 5 and 6 with base 2 give 15 + r + 6 + 8.
                case 4:
                    //マ＆マ
                    for (int i = 0; i < 2; i++)
                    {
                        this.Target.Add(CL15C.UNIT_MAKOUSYOU_START + this.Makousyou[i]);
                        this.UpParam.Add(0);
                        this.UpRate.Add(1);
                    }
                    this.Dst_Maryoku += 15 + DdFunc.GetRandomNum(-4, 3);

                    for (int i = 0; i < this.Target.Count; i++)
                    {
                        this.Dst_Maryoku += GameG_CL15.UnitList[this.Target[i]].Lv * 2 - base_maryoku * 2;
                    }
                    break;
                // Unlocks map 0 at a fixed cost of 20 magic, which replaces any earlier cost.
                case 5:
                    this.Target.Add(0);
                    this.UpParam.Add(1); //デフォルトがシャボンデータ
                    this.UpRate.Add(1);
                    this.Dst_Maryoku = 20;
                    break;
            }
        }

        /// <summary>
        /// Writes the count, both costs, then the Target, UpParam and UpRate lists in that order.
        /// Load reads each list with the Target count, so all three must be the same length.
        /// LocationNum, the list indexes and Makousyou are not written.
        /// </summary>
        public void Save(DdSW sw)
        {
            sw.Write(this.Target.Count);
            sw.Write(this.Dst_Maryoku);
            sw.Write(this.Dst_Seishin);
            for (int i = 0; i < this.Target.Count; i++)
            {
                sw.Write(this.Target[i]);
            }

            for (int i = 0; i < this.UpParam.Count; i++)
            {
                sw.Write(this.UpParam[i]);
            }


            for (int i = 0; i < this.UpRate.Count; i++)
            {
                sw.Write(this.UpRate[i]);
            }
        }

        /// <summary>
        /// Replaces the lists with new ones read from the stream; the read order must match Save
        /// exactly.
        /// </summary>
        public void Load(DdSR sr)
        {
            this.Target = new List<int>();
            this.UpParam = new List<int>();
            this.UpRate = new List<int>();
            int target_cnt = sr.ReadInt(1);
            this.Dst_Maryoku = sr.ReadInt(1);
            this.Dst_Seishin = sr.ReadInt(1);

            for (int i = 0; i < target_cnt; i++)
            {
                this.Target.Add(sr.ReadInt(1));
            }


            for (int i = 0; i < target_cnt; i++)
            {
                this.UpParam.Add(sr.ReadInt(1));
            }

            for (int i = 0; i < target_cnt; i++)
            {
                this.UpRate.Add(sr.ReadInt(1));
            }
        }

        /// <summary>
        /// Returns true only if the event has not been chosen yet, Target[0] is not -1 and the cost
        /// is covered. Magic is checked first and needs maryoku of at least Dst_Maryoku. If that
        /// fails, spirit needs seisin strictly above Dst_Seishin. For example Dst_Maryoku 20 passes
        /// with 20 magic, while Dst_Seishin 5 fails with 5 spirit. Target must already hold at
        /// least one entry.
        /// </summary>
        public bool IsCanSelect(int maryoku, int seisin)
        {
            if (GameG_CL15.IsAreadyChoise_Event[this.ListNum_Upper][this.ListNum_Under] == 0)
            {
                if (this.Target[0] != -1)
                {
                    if (this.Dst_Maryoku > 0 &&
                        maryoku >= this.Dst_Maryoku)
                    {
                        return true;
                    }
                    else if (this.Dst_Seishin > 0 &&
                        seisin > this.Dst_Seishin)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies each entry by its UpParam. Kind 0 raises the unit's level by UpRate, caps it and
        /// only then calls CalcKoyouHP_Base, so the call sees the capped level. Kind 1 sets the
        /// map's CanSelectSyahon flag. Kind 2 raises the item's Level and ShopBuyNum by one. Any
        /// other kind changes nothing.
        /// </summary>
        public void ResultSet()
        {
            for (int i = 0; i < this.Target.Count; i++)
            {
                switch (this.UpParam[i])
                {
                    case 0:
                        GameG_CL15.UnitList[this.Target[i]].Lv += this.UpRate[i];
                        // The level is capped at 99, as GetExp caps it.
                        if (GameG_CL15.UnitList[this.Target[i]].Lv > 99)
                        {
                            GameG_CL15.UnitList[this.Target[i]].Lv = 99;
                        }
                        GameG_CL15.CalcKoyouHP_Base(this.Target[i]);
                        break;
                    case 1:
                        //マップを解放する
                        GameG_CL15.CanSelectSyahon[this.Target[i]] = 1;
                        break;
                    case 2:
                        GameG_CL15.ItemList[this.Target[i]].Level++;
                        GameG_CL15.ItemList[this.Target[i]].ShopBuyNum++;
                        break;
                }
            }
        }

        //選択肢を選んだあとの結果を格納する
        public string GetResultMessage()
        {
            // Builds one sentence per target from the table names: a unit's level gain with
            // UpRate, a map obtained with a second line saying it can now be chosen, or an item
            // obtained. A newline goes before every entry after the first, even when its kind adds
            // no text.
            string message = "";

            for (int i = 0; i < this.Target.Count; i++)
            {
                if (i != 0)
                {
                    message += "\n";
                }
                int type = this.UpParam[i];
                switch (type)
                {
                    case 0:
                        message += CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.NAME, this.Target[i]) + "のレベルが" + this.UpRate[i] + "上がりました。";
                        break;
                    case 1:
                        message += CL15D.GetString(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.NAME, this.Target[i])
                            + "を入手しました。\n今後、マップとして選択できます。";
                        break;
                    case 2:
                        message += CL15D.GetString(CL15D.FORMAT.ITEM, 0, DITEM.NAME, this.Target[i]) + "を入手しました。";
                        break;
                }
            }

            return message;
        }

        public void Dispose()
        {
        }

        public void End()
        {
            this.Dispose();
        }
    }
}
