/*
 * Draws unit sprites with their HP, frame, front overlay and status icons, plus naisei and item
 * icons. It also runs three timed map animations: rising damage or heal numbers, per-unit battle
 * effects and a unit sliding between map slots. The constructor fixes a source rectangle for every
 * sprite index, and each draw call then picks an index with ChangeUseVertexNum before drawing.
 * Damage numbers and battle effects are queued by the Add methods and advanced once per call of
 * their draw methods, which drop finished entries. The slide is a single nested UnitMoveEffect
 * driven through SetUnitMove and DrawUnitMove. InitBattleEffectGra must run before battle effects
 * are drawn and before End releases the textures.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Dd_LIB;
using Dd_LIB_SECOND;

namespace CL15
{
    public class UnitMark : IDisposable
    {
        private Tex2D UnitTex;

        private Tex2D NaiseiTex;
        private Tex2D ItemMarkTex;
        private Tex2D FrontTex;
        private Tex2D WakuTex;
        private Tex2D HPSuujiTex;
        private Tex2D DamageSuuji;
        private Tex2D HealSuuji;
        private Tex2D StatusTex;
        /// <summary>
        /// Pending damage and heal numbers; DrawAllDamageSuuji draws and ages each entry and
        /// removes it once its third phase is over.
        /// </summary>
        private List<Damage> DamageSuujiList;
        private List<BattleEffect> BattleEffectList;
        /// <summary>
        /// Stays null until InitBattleEffectGra fills it with 35 effect graphics, indexed by the
        /// unit number given to AddBattleEffect.
        /// </summary>
        private List<DsEffectGra> BattleEffectGra;

        /// <summary>
        /// BLACK, WHITE and RED (0 to 2) index the three front rectangles set in the constructor;
        /// NO (3) has no rectangle, so it is filtered out before drawing.
        /// </summary>
        public enum FRONT_TEX
        {
            BLACK, WHITE, RED, NO,
        }
        /// <summary>
        /// ONE_BLACK to TWO_GREEN (0 to 5) index the six frame rectangles; NO (6) has none, and
        /// every frame draw checks for it before ChangeUseVertexNum.
        /// </summary>
        public enum WAKU_TYPE
        {
            ONE_BLACK, TWO_BLACK, TWO_RED, TWO_YELLOW, TWO_SKY, TWO_GREEN, NO,
        }


        /// <summary>
        /// There is only one move animation, so a second SetUnitMove overwrites the slide in
        /// progress.
        /// </summary>
        UnitMoveEffect MoveEffect;

        public UnitMark()
        {
            // Holds 35 unit sprites of 64x64. Indices 0-14 fill the row at y 0, 15-29 the row at y
            // 64 and 30-32 the row at y 128; 33-34 sit at x 832 and 896 on the row at y 192. Unit
            // 17, for example, maps to (128, 64).
            UnitTex = new Tex2D(8, 35, 0, 0, 64, 64);
            {
                for (int i = 0; i < 15; i++)
                {
                    UnitTex.SetTexUV(i, i * 64, 0, 64, 64);
                }

                for (int i = 15; i < 30; i++)
                {
                    UnitTex.SetTexUV(i, (i - 15) * 64, 64, 64, 64);
                }

                for (int i = 30; i < 33; i++)
                {
                    UnitTex.SetTexUV(i, (i - 30) * 64, 128, 64, 64);
                }
                for (int i = 33; i < 35; i++)
                {
                    UnitTex.SetTexUV(i, 832 + (i - 33) * 64, 192, 64, 64);
                }
            }
            // DrawNaisei casts NaiseiParam.NAISEI_TYPE to an index into these five icons, which
            // run from x 640 to 896 at y 192.
            NaiseiTex = new Tex2D(8, 5, 0, 0, 64, 64);
            {
                for (int i = 0; i < 5; i++)
                {
                    NaiseiTex.SetTexUV(i, 640 + i * 64, 192, 64, 64);
                }
            }
            FrontTex = new Tex2D(8, 3, 0, 0, 64, 64);
            {
                for (int i = 0; i < 3; i++)
                {
                    FrontTex.SetTexUV(i, 256 + i * 64, 128, 64, 64);
                }
            }
            WakuTex = new Tex2D(8, 6, 0, 0, 64, 64);
            {
                for (int i = 0; i < 6; i++)
                {
                    WakuTex.SetTexUV(i, i * 64, 192, 64, 64);
                }
            }
            // Digit cells are 16x16 and hold 0 to 9 in order, so each digit value is its own
            // index.
            HPSuujiTex = new Tex2D(8, 10, 0, 0, 16, 16);
            {
                for (int i = 0; i < 10; i++)
                {
                    HPSuujiTex.SetTexUV(i, i * 16, 384, 16, 16);
                }
            }
            // Damage digits (y 416) and heal digits (y 432) both start at x 320;
            // Damage.CalcAndDraw picks one of the two sets from IsHeal.
            DamageSuuji = new Tex2D(8, 10, 0, 0, 16, 16);
            {
                for (int i = 0; i < 10; i++)
                {
                    DamageSuuji.SetTexUV(i, 320 + i * 16, 416, 16, 16);
                }
            }
            HealSuuji = new Tex2D(8, 10, 0, 0, 16, 16);
            {
                for (int i = 0; i < 10; i++)
                {
                    HealSuuji.SetTexUV(i, 320 + i * 16, 432, 16, 16);
                }
            }
            // Seven 32x16 status icons start at x 704, y 384, in the order DrawStatus maps
            // UNIT_STATUS values to indices.
            StatusTex = new Tex2D(8, 7, 0, 0, 32, 16);
            {
                for (int i = 0; i < 7; i++)
                {
                    StatusTex.SetTexUV(i, 704 + i * 32, 384, 32, 16);
                }
            }
            DamageSuujiList = new List<Damage>();
            BattleEffectList = new List<BattleEffect>();

            // The move animation keeps a reference back to this instance so it can draw the
            // sliding unit through Draw.
            MoveEffect = new UnitMoveEffect(this);

            // Two item marks at x 512 and 576, y 192, chosen by the target index of DrawItemMark.
            ItemMarkTex = new Tex2D(8, 2, 0, 0, 64, 64);
            {
                for (int i = 0; i < 2; i++)
                {
                    ItemMarkTex.SetTexUV(i, 512 + i * 64, 192, 64, 64);
                }
            }



        }

        /// <summary>
        /// Loads one graphic for each path from data/tex/Effect/0 to data/tex/Effect/34.
        /// DrawBattleEffect and End both read this list, so this must run first.
        /// </summary>
        public void InitBattleEffectGra()
        {
            BattleEffectGra = new List<DsEffectGra>();
            for (int i = 0; i < 35; i++)
            {
                BattleEffectGra.Add(new DsEffectGra("data/tex/Effect/" + i.ToString()));
            }
        }

        /// <summary>
        /// Draws the unit unless it is CL15C.NOUNIT, then the front overlay, then up to three HP
        /// digits right-aligned 8 px apart, then the status icon. A negative hp hides the number.
        /// </summary>
        public void Draw(int unit, int x, int y, int hp, float alpha, bool isstatus_draw,
            List<MapPoint> polist, int po_num, int po_partnum, FRONT_TEX ft)
        {
            if (unit != CL15C.NOUNIT)
            {
                UnitTex.ChangeUseVertexNum(unit);
                UnitTex.Draw(x, y, (int)alpha);
            }
            if (ft != FRONT_TEX.NO)
            {
                DrawFront(x, y, ft, alpha);
            }
            if (hp >= 0)
            {
                // With hp 57, keta3 is 0, keta2 is 5 and keta1 is 7, so 7 is drawn at x+28 and 5
                // at x+20, and the hundreds slot is skipped. Leading zeros are never drawn. Each
                // digit indexes one of the ten HPSuujiTex cells, so hp is expected to stay below
                // 1000.
                int keta3 = hp / 100;
                int keta2 = (hp - keta3 * 100) / 10;
                int keta1 = hp % 10;

                HPSuujiTex.ChangeUseVertexNum(keta1);
                HPSuujiTex.Draw(x + 28, y + 40, (int)alpha);
                if (hp >= 10)
                {
                    HPSuujiTex.ChangeUseVertexNum(keta2);
                    HPSuujiTex.Draw(x + 20, y + 40, (int)alpha);
                }
                if (hp >= 100)
                {
                    HPSuujiTex.ChangeUseVertexNum(keta3);
                    HPSuujiTex.Draw(x + 12, y + 40, (int)alpha);
                }
            }
            // The status icon reads polist, so callers that pass null, as the framed overloads do,
            // also pass isstatus_draw as false.
            if (isstatus_draw && unit != CL15C.NOUNIT)
            {
                DrawStatus(po_num, po_partnum, x, y, polist);
            }
        }
        /// <summary>
        /// Matches the overload above except that the front overlay gets its own opacity, scaled by
        /// the unit's opacity.
        /// </summary>
        public void Draw(int unit, int x, int y, int hp, float alpha, bool isstatus_draw,
            List<MapPoint> polist, int po_num, int po_partnum, FRONT_TEX ft, float ft_alpha)
        {
            if (unit != CL15C.NOUNIT)
            {
                UnitTex.ChangeUseVertexNum(unit);
                UnitTex.Draw(x, y, (int)alpha);
            }
            // Multiplying by alpha/255 makes the overlay fade with the unit. For example, ft_alpha
            // 255 with alpha 128 gives about 128, and DrawFront then maps that onto its 0-100
            // range, giving about 50.
            float ft_draw_alpha = ft_alpha * (alpha / 255.0f);
            if (ft != FRONT_TEX.NO)
            {
                DrawFront(x, y, ft, ft_draw_alpha);
            }
            if (hp >= 0)
            {
                int keta3 = hp / 100;
                int keta2 = (hp - keta3 * 100) / 10;
                int keta1 = hp % 10;

                HPSuujiTex.ChangeUseVertexNum(keta1);
                HPSuujiTex.Draw(x + 28, y + 40, (int)alpha);
                if (hp >= 10)
                {
                    HPSuujiTex.ChangeUseVertexNum(keta2);
                    HPSuujiTex.Draw(x + 20, y + 40, (int)alpha);
                }
                if (hp >= 100)
                {
                    HPSuujiTex.ChangeUseVertexNum(keta3);
                    HPSuujiTex.Draw(x + 12, y + 40, (int)alpha);
                }
            }
            if (isstatus_draw && unit != CL15C.NOUNIT)
            {
                DrawStatus(po_num, po_partnum, x, y, polist);
            }
        }
        /// <summary>
        /// When a frame is present, every type except ONE_BLACK is drawn one pixel up and left, and
        /// the unit is drawn one pixel down and right. With WAKU_TYPE.NO the unit stays at x, y.
        /// </summary>
        public void Draw(int unit, WAKU_TYPE type, int x, int y, float alpha)
        {
            int wakukind = (int)type;
            int minus = 0;
            if (wakukind >= 1)
            {
                minus = 1;
            }

            if (type != WAKU_TYPE.NO)
            {
                WakuTex.ChangeUseVertexNum(wakukind);
                WakuTex.Draw(x - minus, y - minus, (int)alpha);
            }
            UnitTex.ChangeUseVertexNum(unit);
            if (type != WAKU_TYPE.NO)
            {
                UnitTex.Draw(x + 1, y + 1, (int)alpha);
            }
            else
            {
                UnitTex.Draw(x, y, (int)alpha);
            }
        }

        /// <summary>
        /// Uses the same frame offsets as the unit overload, but the sprite comes from NaiseiTex,
        /// indexed by the NAISEI_TYPE value.
        /// </summary>
        public void DrawNaisei(NaiseiParam.NAISEI_TYPE naisei, WAKU_TYPE waku, int x, int y, float alpha)
        {
            int wakukind = (int)waku;
            int minus = 0;
            if (wakukind >= 1)
            {
                minus = 1;
            }

            if (waku != WAKU_TYPE.NO)
            {
                WakuTex.ChangeUseVertexNum(wakukind);
                WakuTex.Draw(x - minus, y - minus, (int)alpha);
            }
            NaiseiTex.ChangeUseVertexNum((int)naisei);
            if (waku != WAKU_TYPE.NO)
            {
                NaiseiTex.Draw(x + 1, y + 1, (int)alpha);
            }
            else
            {
                NaiseiTex.Draw(x, y, (int)alpha);
            }
        }

        /// <summary>
        /// Uses the same frame offsets again; target picks one of the two item marks, so only 0 and
        /// 1 have rectangles.
        /// </summary>
        public void DrawItemMark(int target, WAKU_TYPE type, int x, int y, float alpha)
        {
            int wakukind = (int)type;
            int minus = 0;
            if (wakukind >= 1)
            {
                minus = 1;
            }

            if (type != WAKU_TYPE.NO)
            {
                WakuTex.ChangeUseVertexNum(wakukind);
                WakuTex.Draw(x - minus, y - minus, (int)alpha);
            }
            ItemMarkTex.ChangeUseVertexNum(target);
            if (type != WAKU_TYPE.NO)
            {
                ItemMarkTex.Draw(x + 1, y + 1, (int)alpha);
            }
            else
            {
                ItemMarkTex.Draw(x, y, (int)alpha);
            }
        }
        /// <summary>
        /// Rescales opacity so that a full 255 draws at 100 and 127.5 draws at 50, which keeps the
        /// overlay translucent for inputs up to 255.
        /// </summary>
        public void DrawFront(int x, int y, FRONT_TEX ft, float alpha)
        {
            if (ft == FRONT_TEX.NO)
            {
                return;
            }
            FrontTex.ChangeUseVertexNum((int)ft);
            FrontTex.Draw(x, y, (int)(100 * (alpha / 255.0f)));
        }

        /// <summary>
        /// Reads the status of slot popart_num at point po_num and draws the matching icon fully
        /// opaque, 4 px right of and 10 px above x, y. Any status not listed returns without
        /// drawing.
        /// </summary>
        public void DrawStatus(int po_num, int popart_num, int x, int y, List<MapPoint> polist)
        {

            int tex_u_num = -1;
            switch (polist[po_num].Unit[popart_num].Status)
            {
                case UnitParam.UNIT_STATUS.SYOUHEKI: { tex_u_num = 0; break; }
                case UnitParam.UNIT_STATUS.KOBU: { tex_u_num = 1; break; }
                case UnitParam.UNIT_STATUS.MAKOU: { tex_u_num = 2; break; }
                case UnitParam.UNIT_STATUS.TEPPEKI: { tex_u_num = 3; break; }
                case UnitParam.UNIT_STATUS.CONFUSE: { tex_u_num = 4; break; }
                case UnitParam.UNIT_STATUS.GOUKA: { tex_u_num = 5; break; }
                case UnitParam.UNIT_STATUS.SYAGEKI: { tex_u_num = 6; break; }
                default: { return; }
            }
            StatusTex.ChangeUseVertexNum(tex_u_num);
            StatusTex.Draw(x + 4, y - 10, 255);
        }


        /// <summary>
        /// Hit test for one unit cell: returns 0 when the cursor lies inside the inclusive box
        /// x..x+38, y..y+56, otherwise -1. With x 100 and y 50, a cursor at (138, 106) hits and one
        /// at (139, 106) misses.
        /// </summary>
        public int GetCursolStatus(int cur_x, int cur_y, int x, int y)
        {
            int ret = -1;
            if (x <= cur_x && cur_x <= x + 38)
            {
                if (y <= cur_y && cur_y <= y + 56)
                {
                    ret = 0;
                }
            }
            return ret;
        }


        /// <summary>
        /// Draws the frame as the other framed overloads do, then delegates to the ten-argument
        /// Draw at x+1, y+1 with no status and no front. Unlike the overload without hp, this
        /// shifts the unit by one pixel even when the type is NO.
        /// </summary>
        public void Draw(int unit, WAKU_TYPE type, int x, int y,
            int hp, float alpha)
        {
            int wakukind = (int)type;
            if (type != WAKU_TYPE.NO)
            {
                int minus = 0;
                if (wakukind >= 1)
                {
                    minus = 1;
                }
                WakuTex.ChangeUseVertexNum(wakukind);
                WakuTex.Draw(x - minus, y - minus, (int)alpha);

            }
            UnitTex.ChangeUseVertexNum(unit);
            Draw(unit, x + 1, y + 1, hp, alpha, false, null, -1, -1, FRONT_TEX.NO);
        }
        /// <summary>
        /// Matches the previous overload but passes ftex_type through, so the front overlay lands
        /// on the shifted unit.
        /// </summary>
        public void Draw(int unit, WAKU_TYPE type, int x, int y,
            int hp, float alpha, FRONT_TEX ftex_type)
        {
            int wakukind = (int)type;
            if (type != WAKU_TYPE.NO)
            {
                int minus = 0;
                if (wakukind >= 1)
                {
                    minus = 1;
                }
                WakuTex.ChangeUseVertexNum(wakukind);
                WakuTex.Draw(x - minus, y - minus, (int)alpha);

            }
            UnitTex.ChangeUseVertexNum(unit);
            Draw(unit, x + 1, y + 1, hp, alpha, false, null, -1, -1, ftex_type);
        }
        /// <summary>
        /// Clamping to 999 keeps the value within the three digits Damage.CalcAndDraw draws, so
        /// 1500 is queued as 999.
        /// </summary>
        public void AddDamageDraw(int syahon, int po_num, int popart_num, int damage, bool isheal)
        {
            if (damage >= 999)
            {
                damage = 999;
            }

            DamageSuujiList.Add(new Damage(syahon, po_num, popart_num, damage, isheal));
        }

        /// <summary>
        /// The draw pass covers every entry before removal, so a finished entry is drawn once more,
        /// at alpha 0, in the pass that detects it. The i-- after RemoveAt keeps the next entry
        /// from being skipped.
        /// </summary>
        public void DrawAllDamageSuuji(int curmove_x, int curmove_y)
        {
            for (int i = 0; i < DamageSuujiList.Count; i++)
            {
                DamageSuujiList[i].CalcAndDraw(curmove_x, curmove_y, DamageSuuji, HealSuuji);
            }
            for (int i = 0; i < DamageSuujiList.Count; i++)
            {
                if (DamageSuujiList[i].IsEnd())
                {
                    DamageSuujiList[i].End();
                    DamageSuujiList.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// b_result is stored so the effect can flag the battle result when its animation ends;
        /// unit picks which of the 35 effect graphics plays.
        /// </summary>
        public void AddBattleEffect(int syahon, int po_num, int popart_num, int unit, SLG_MainTask.BattleController.BattleResult b_result)
        {
            BattleEffectList.Add(new BattleEffect(syahon, po_num, popart_num, unit, b_result));
        }

        /// <summary>
        /// Advances and draws every effect by one frame, then ends and removes those whose graphic
        /// reported completion, stepping the index back the same way DrawAllDamageSuuji does.
        /// </summary>
        public void DrawBattleEffect(int curmove_x, int curmove_y)
        {
            for (int i = 0; i < BattleEffectList.Count; i++)
            {
                BattleEffectList[i].Draw(curmove_x, curmove_y, BattleEffectGra);
            }

            for (int i = 0; i < BattleEffectList.Count; i++)
            {
                if (BattleEffectList[i].IsEnd)
                {
                    BattleEffectList[i].End();
                    BattleEffectList.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// One floating number tied to a map slot. It passes through phases counted by Timer2 and
        /// counts as finished from phase 3 on.
        /// </summary>
        public class Damage : IDisposable
        {
            private int SyahonNum = -1;
            public int PointNum = -1;
            public int PointPartNum = -1;
            /// <summary>
            /// Time spent in the current phase, accumulated from GV.P_Timer.GetDeltaTime.
            /// </summary>
            private float Timer1;
            private int Timer2;

            public int DamageNum;

            public bool IsHeal;

            public Damage(int syahon, int po, int popart, int damage, bool isheal)
            {
                SyahonNum = syahon;
                Timer1 = 0;
                Timer2 = 0;
                PointNum = po;
                PointPartNum = popart;
                DamageNum = damage;
                IsHeal = isheal;
            }

            public void CalcAndDraw(int move_x, int move_y, Tex2D damage_suuji_tex, Tex2D heal_suuji_tex)
            {
                // Phase 1 lasts 1 and phases 0 and 2 last 0.5 each, in the units GetDeltaTime
                // returns, so a number lives for about 2 of those units.
                float time = 0.5f;
                if (Timer2 == 1)
                {
                    time = 1;
                }
                Timer1 += GV.P_Timer.GetDeltaTime();
                // Carrying the remainder over keeps phase lengths exact across frames. A frame
                // long enough to cover two phases still advances only one: Timer1 1.2 in phase 0
                // drops to 0.7, is reset to 0, and Timer2 becomes 1.
                if (Timer1 >= time)
                {
                    Timer1 -= time;
                    if (Timer1 >= time)
                    {
                        Timer1 = 0;
                    }
                    Timer2++;
                }
                // Shifts narrower numbers right so one, two or three digits stay near the same
                // centre. With digits 9 px apart, a single digit lands at x+19, two digits at x+14
                // and x+23, and three at x+9, x+18 and x+27.
                int keta_addx = -9;
                if (DamageNum >= 100)
                {
                    keta_addx = -1;
                }
                else if (DamageNum >= 10)
                {
                    keta_addx = -5;
                }

                int plusy = 0;
                int alpha = 255;
                // Phase 0 fades in while moving up from 25 px below the slot (0.5 times 50) to the
                // slot. Phase 1 stays opaque at the slot, phase 2 fades out while rising up to 25
                // px above it, and later phases are invisible.
                switch (Timer2)
                {
                    case 0: { alpha = (int)(Timer1 / time * 255); plusy = -(int)((time - Timer1) * 50); break; }
                    case 1: { break; }
                    case 2: { alpha = 255 - (int)(Timer1 / time * 255); plusy = (int)(Timer1 * 50); break; }
                    default: { alpha = 0; break; }
                }
                // Slots on one point sit 41 px apart, so slot 2 is drawn 82 px right of slot 0;
                // move_x and move_y are the caller's offsets.
                int x = (CL15D.GetInt(CL15D.FORMAT.MAP, SyahonNum, DMAP.POSI_X, PointNum) - 2) + 41 * PointPartNum + move_x + keta_addx;
                int y = CL15D.GetInt(CL15D.FORMAT.MAP, SyahonNum, DMAP.POSI_Y, PointNum) + move_y - plusy;
                Tex2D suuji_tex;
                if (IsHeal)
                {
                    suuji_tex = heal_suuji_tex;
                }
                else
                {
                    suuji_tex = damage_suuji_tex;
                }

                int keta3 = DamageNum / 100;
                int keta2 = (DamageNum - keta3 * 100) / 10;
                int keta1 = (DamageNum % 10);

                suuji_tex.ChangeUseVertexNum(keta1);
                suuji_tex.Draw(x + 28, y + 40, alpha);
                if (DamageNum >= 10)
                {
                    suuji_tex.ChangeUseVertexNum(keta2);
                    suuji_tex.Draw(x + 19, y + 40, alpha);
                }
                if (DamageNum >= 100)
                {
                    suuji_tex.ChangeUseVertexNum(keta3);
                    suuji_tex.Draw(x + 10, y + 40, alpha);
                }
            }
            public bool IsEnd()
            {
                if (Timer2 >= 3)
                {
                    return true;
                }
                return false;
            }

            public void End()
            {
                Dispose();
            }
            public void Dispose()
            {

            }
        }

        /// <summary>
        /// Plays one effect graphic over a unit slot, one frame per Draw call, and reports its end
        /// to both the owning list and the battle result.
        /// </summary>
        public class BattleEffect : IDisposable
        {
            private int Syahon = -1;
            private int PoNum = -1;
            private int PoPartNum = -1;
            private int UnitDataSNum = -1;
            public bool IsEnd;//タスクの終了も操る

            private SLG_MainTask.BattleController.BattleResult B_Result_Ref;
            private int CurFrame;

            public BattleEffect(int syahon, int po, int popart, int unit_snum, SLG_MainTask.BattleController.BattleResult b_result)
            {
                Syahon = syahon;
                PoNum = po;
                PoPartNum = popart;
                UnitDataSNum = unit_snum;
                B_Result_Ref = b_result;
            }

            public void Draw(int move_x, int move_y, List<DsEffectGra> effect_list)
            {
                // The frame counter advances before drawing, so the graphic first receives frame
                // 1.
                CurFrame++;
                // The effect origin is 30 px left of and 15 px above the slot's map position, with
                // slots 40 px apart.
                int x = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_X, PoNum) - 30 + 40 * PoPartNum + move_x;
                int y = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_Y, PoNum) - 15 + move_y;

                // DsEffectGra.Draw's return value becomes IsEnd, which DrawBattleEffect uses to
                // remove this entry. It is also copied into the stored battle result, so that
                // object records the finish.
                IsEnd = effect_list[UnitDataSNum].Draw(x, y, CurFrame);
                if (IsEnd)
                {
                    B_Result_Ref.IsEndBattleEffect_Ref = true;
                }
            }

            public void End()
            {
                Dispose();
            }
            public void Dispose()
            {

            }
        }





        /// <summary>
        /// Slides one unit sprite from one map slot to another. BasePo and TarPo hold a point index
        /// in X and a slot index in Y, not pixel coordinates, and TarPo.X of -1 means no move is
        /// running.
        /// </summary>
        public class UnitMoveEffect
        {
            int UnitSNum = -1;
            UnitMark BaseUnitCont_Ref;
            Point BasePo;
            Point TarPo;
            float Timer;
            int Syahon = -1;

            public UnitMoveEffect(UnitMark base_unitcont)
            {
                BaseUnitCont_Ref = base_unitcont;
                BasePo = new Point(-1, -1);
                TarPo = new Point(-1, -1);
                Timer = 0;
                Syahon = -1;
            }

            /// <summary>
            /// Returns to the idle state. UnitSNum and Syahon are left unchanged because they are
            /// only read while a move runs.
            /// </summary>
            public void Init()
            {
                BasePo.X = -1;
                BasePo.Y = -1;
                TarPo.X = -1;
                TarPo.Y = -1;
                Timer = 0;
            }

            public bool IsMoving()
            {
                if (TarPo.X == -1)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Point is a value type, so the caller gets a copy of the start slot, which reads (-1,
            /// -1) when idle.
            /// </summary>
            public Point GetCurMovingUnitInfo()
            {
               return BasePo;
            }

            public void Draw(int move_x, int move_y)
            {
                if (!IsMoving())
                {
                    return;
                }
                float time = 0.2f;

                Timer += GV.P_Timer.GetDeltaTime();

                // Clamping Timer to time puts the last frame exactly on the target and lets the
                // equality test below end the move.
                if (Timer >= time)
                {
                    Timer = time;
                }
                int BaseX = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_X, BasePo.X) + 3 + BasePo.Y * 41;
                int BaseY = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_Y, BasePo.X) + 3;

                int TarX = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_X, TarPo.X) + 3 + TarPo.Y * 41;
                int TarY = CL15D.GetInt(CL15D.FORMAT.MAP, Syahon, DMAP.POSI_Y, TarPo.X) + 3;

                // Linear blend of start and target pixels: with Timer at 0.1 of 0.2 the unit is
                // drawn halfway, so BaseX 100 and TarX 182 give 141 before move_x is added.
                int x = (int)((BaseX * (time - Timer) / time) + TarX * Timer / time) + move_x;
                int y = (int)((BaseY * (time - Timer) / time) + TarY * Timer / time) + move_y;
                // The frameless overload draws at exactly x, y, so the +3 above is the only inset
                // applied to the slot position.
                BaseUnitCont_Ref.Draw(UnitSNum, WAKU_TYPE.NO, x, y, 255);

                // Init runs only after the final frame has been drawn, so the target position is
                // shown once before IsMoving turns false.
                if (Timer == time)
                {
                    Init();
                }

            }

            /// <summary>
            /// Timer keeps its current value here, which is 0 after construction or after a
            /// finished move.
            /// </summary>
            public void SetUnitMove(int syahon, int base_po, int base_popart, int tar_po, int tar_popart, int unit_snum)
            {
                BasePo.X = base_po; BasePo.Y = base_popart;
                TarPo.X = tar_po; TarPo.Y = tar_popart;
                UnitSNum = unit_snum;
                Syahon = syahon;
            }

        }

        public void Dispose()
        {

        }

        public void SetUnitMove(int syahon, int base_po, int base_popart,int tar_po,int tar_popart, int unit_snum)
        {
            MoveEffect.SetUnitMove(syahon, base_po, base_popart, tar_po, tar_popart, unit_snum);
        }

        public Point GetCurMovingUnit()
        {
           return MoveEffect.GetCurMovingUnitInfo();
        }

        public void DrawUnitMove(int move_x, int move_y)
        {
            MoveEffect.Draw(move_x,move_y);
        }

        public bool IsUnitMoveing()
        {
            return MoveEffect.IsMoving();
        }

        /// <summary>
        /// Releases every texture through DdFunc.End and ends each effect graphic. This reads
        /// BattleEffectGra, so InitBattleEffectGra must have run first.
        /// </summary>
        public void End()
        {
            DdFunc.End(ItemMarkTex);
            DdFunc.End(FrontTex);
            DdFunc.End(HPSuujiTex);
            DdFunc.End(WakuTex);
            DdFunc.End(UnitTex);
            DdFunc.End(DamageSuuji);
            DdFunc.End(HealSuuji);
            DdFunc.End(StatusTex);
            DdFunc.End(NaiseiTex);
            for (int i = 0; i < BattleEffectGra.Count; i++)
            {
                BattleEffectGra[i].End();
            }
            BattleEffectGra.Clear();
            Dispose();
        }
    }
}
