/*
 * Holds one unit's state: database numbers, name, level and experience, HP, a base value with a
 * rate and bonus, a turn counter and a battle status. Units are created either by database number
 * or by searching the unit table for a name, and the base value comes from the unit's type in that
 * table. CalcUnitStatusForBattle moves the status on once per battle step and may roll a skill.
 * Save and Load frame the fields with start and end markers. For a NOUNIT entry the loader skips
 * the remaining fields, and SetNoUnit resets them.
 */
using System.Text;
using Dd_LIB;

namespace CL15
{
    public class UnitParam
    {
        /// <summary>
        /// スキルの発動判定や状態異常の保持
        /// </summary>
        public enum UNIT_STATUS
        {
            NORMAL,     //通常
            SYOUHEKI,   //障壁
            KOBU,       //鼓舞
            MAKOU,      //魔光
            TEPPEKI,    //鉄壁
            CONFUSE,    //混乱
            GOUKA,      //業火
            SYAGEKI,    //射撃
            TURNEND,    //行動終了
        }

        /// <summary>
        /// ユニットのデータベース番号
        /// </summary>
        public int BaseUnitNum = -1;

        /// <summary>
        /// Starts equal to BaseUnitNum. GetKoyouHP uses this number, not BaseUnitNum, for the type
        /// lookup and as the index into the player list.
        /// </summary>
        public int CurUnitNum = -1;

        public string Name = "";
        /// <summary>
        /// ユニット作製時に+1
        /// </summary>
        public int Lv = 1;

        /// <summary>
        /// 精神力
        /// </summary>
        public int Dst_Base = -1;

        /// <summary>
        /// 精神力への倍率
        /// </summary>
        public float DstRate = 1;

        /// <summary>
        /// 増加した精神力
        /// </summary>
        public int CurSeishinDst = 0;

        /// <summary>
        /// 現在の体力
        /// </summary>
        public int CurHP = -1;

        /// <summary>
        /// 体力の最大値
        /// </summary>
        public int MaxHP = -1;

        /// <summary>
        /// Backing field of TurnEnd.
        /// </summary>
        public int _TurnEnd = 0;

        public int Exp = 0;

        public int Koudou = 0;

        

        public UNIT_STATUS Status;

        public int Koyou_HP_Base;

        public int ListNum_Kuroikiri = -1;

        /// <summary>
        /// 崇拝度による体力の増加分
        /// </summary>
        public int HP_Up
        {
            get { return Koyou_HP_Base; }
        }


        /// <summary>
        /// 戦闘などで減らせられる行動値。0でターンエンドとなる
        /// </summary>
        public int TurnEnd
        {
            set { _TurnEnd = value; }
            get { return _TurnEnd; }
        }

        /// <summary>
        /// Truncates toward zero: Dst_Base 30 with DstRate 1.05 gives 31.
        /// </summary>
        public int CurDst
        {
            get
            {
                return (int)(Dst_Base * this.DstRate);
            }
        }

        public UnitParam(int num)
        {
            BaseUnitNum = num;
            CurUnitNum = num;
            TurnEnd = 0;
            DstRate = 1;
            CurSeishinDst = 0;
            Status = UNIT_STATUS.NORMAL;
            ListNum_Kuroikiri = -1;

            // A NOUNIT number skips the table lookups, leaving Name empty and Dst_Base at -1.
            if (num != CL15C.NOUNIT)
            {
                Name = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.NAME, num);

                SetUnitDst(num);

            }
            

        }   //コンストラクタ

        public UnitParam(string name)
        {
            Name = name;
            int DataSize = CL15D.GetDataNum(CL15D.FORMAT.UNIT, 0);
            // Linear scan that takes the first row with this name. With no match, BaseUnitNum
            // stays at -1 and Dst_Base is not set.
            for (int i = 0; i < DataSize; i++)
            {
                if (CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.NAME, i) == name)
                {
                    BaseUnitNum = i;
                    CurUnitNum = i;
                    SetUnitDst(i);
                    break;
                }
            }

            TurnEnd = 0;
            DstRate = 1;
            CurSeishinDst = 0;
            Status = UNIT_STATUS.NORMAL;
            ListNum_Kuroikiri = -1;

            // The warning shows only when BaseUnitNum equals CL15C.NOUNIT after the scan.
            if (BaseUnitNum == CL15C.NOUNIT)
            {
                MsgBox.Show("未設定のユニット名です：" + name);
            }

        }

        public void SetUnitDst(int unit_snum)
        {
            string unit_type = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, unit_snum);

            // The type column is compared as a string. "0" gives 30 and "1" gives 40. "2" gives 0
            // and sets CurSeishinDst to 1, and anything else gives 0.
            switch (unit_type)
            {
                case "0":
                    Dst_Base = 30;
                    break;
                case "1":
                    Dst_Base = 40;
                    break;
                case "2":
                    Dst_Base = 0;
                    CurSeishinDst = 1;
                    break;
                default:
                    Dst_Base = 0;
                    break;
            }
        }

        public void ChangeDstRate(bool isup)
        {

            // Raising adds 0.05. Lowering takes 0.03 above 1 and 0.01 at or below 1.
            if(isup == true)
            {
                DstRate += 0.05f;
            }
            else
            {
                if(DstRate > 1)
                {
                    DstRate -= 0.03f;
                }
                else
                {
                    DstRate -= 0.01f;
                }
            }
        }

        public void ChangeSeishinDst()
        {
            CurSeishinDst += 3;
        }

        public int CalcShizaiDst()
        {
            // Integer division with a floor of 1: 44 HP gives 2, while 10 HP gives 0 and so 1, as
            // does negative HP.
            int Dst = CurHP / 15;

            if(Dst <= 0)
            {
                Dst = 1;
            }

            return Dst;
        }

        /// <summary>
        /// ユニットの崇拝度込みの体力を計算。
        /// </summary>
        public int GetKoyouHP(int snum, int player_snum, UnitParam[] player_unitlist)
        {
            // Only the player's own faction gets the bonus from player_unitlist, indexed by
            // CurUnitNum, so that array must reach that number. Type 2 units take only that bonus,
            // and other types add it to their own Koyou_HP_Base.
            if (snum == player_snum)
            {
                if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, this.CurUnitNum) == 2)
                {
                    return player_unitlist[this.CurUnitNum].HP_Up;
                }
                else
                {
                    return Koyou_HP_Base + player_unitlist[this.CurUnitNum].HP_Up;
                }
            }

            return Koyou_HP_Base;
        }

        public void Save(DdSW sw)
        {
            // The markers wrap twelve values, and Load expects them in exactly this order.
            sw.Write("U_START");
            sw.Write(BaseUnitNum);
            sw.Write(CurUnitNum);
            sw.Write(DstRate);
            sw.Write(CurSeishinDst);
            sw.Write(Lv);
            sw.Write(Exp);
            sw.Write(Koudou);
            sw.Write(Koyou_HP_Base);
            sw.Write(CurHP);
            sw.Write(MaxHP);
            sw.Write(TurnEnd);
            sw.Write((int)Status);
            sw.Write(ListNum_Kuroikiri);
            sw.Write("U_END");
        }

        public void Load(DdSR sr)
        {
            // A missing marker only shows a message, and reading goes on from the same position.
            if(sr.ReadString(1) != "U_START")
            {
                MsgBox.Show("ユニットデータ開始宣言がありません:" + sr.ReadString(0));
            }

            BaseUnitNum = sr.ReadInt(1);
            CurUnitNum = sr.ReadInt(1);

            if (BaseUnitNum != CL15C.NOUNIT)
            {
                Name = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.NAME, BaseUnitNum);
                // Name and Dst_Base come from the table, not the file. The CurSeishinDst that
                // SetUnitDst sets here is then replaced by the saved value.
                SetUnitDst(BaseUnitNum);
                DstRate = sr.ReadFloat(1);
                CurSeishinDst = sr.ReadInt(1);
                Lv = sr.ReadInt(1);
                Exp = sr.ReadInt(1);
                Koudou = sr.ReadInt(1);
                Koyou_HP_Base = sr.ReadInt(1);
                CurHP = sr.ReadInt(1);
                MaxHP = sr.ReadInt(1);
                TurnEnd = sr.ReadInt(1);
                Status = (UNIT_STATUS)sr.ReadInt(1);
                ListNum_Kuroikiri = sr.ReadInt(1);
                
            }
            else
            {
                SetNoUnit();
                // Eleven matches the values Save writes between CurUnitNum and the end marker.
                sr.ReadString(11);  //Readerのみのデータをスルーさせる
            }

            if(sr.ReadString(1) != "U_END")
            {
                MsgBox.Show("ユニットデータ終了宣言がありません:" + sr.ReadString(0));
            }
        }



        /// <summary>
        /// 戦闘中スキルの分析をし、精神力増減させる
        /// </summary>
        public void CalcUnitStatusForBattle(bool isattack, bool iskobu)
        {
            if (this.BaseUnitNum == CL15C.NOUNIT)
            {
                return;
            }

            // The status left by the last step is handled first. TEPPEKI is cleared, GOUKA stays
            // and costs 20% of HP, CONFUSE clears only when the random check passes, and any other
            // status returns to NORMAL.
            switch (Status)
            {
                case UNIT_STATUS.TEPPEKI:
                    Status = UNIT_STATUS.NORMAL;
                    break;
                case UNIT_STATUS.GOUKA:
                    // Truncates but keeps at least 1: 4 HP gives 3, while 1 HP gives 0 and so 1.
                    CurHP = (int)(CurHP * 0.8f);
                    if (CurHP <= 0)
                    {
                        CurHP = 1;
                    }
                    break;
                case UNIT_STATUS.CONFUSE:
                    if (DdFunc.GetRandomTrue(40))
                    {
                        Status = UNIT_STATUS.NORMAL;
                    }
                    break;
                default:
                    Status = UNIT_STATUS.NORMAL;
                    break;
            }

            int skill = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.SKILL, this.BaseUnitNum);
            int rate = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.SKILL_RATE, this.BaseUnitNum);

            // The skill fires when GetRandomNum(0, 100) returns less than the table rate. A hit
            // overwrites whatever status the step above left, GOUKA or CONFUSE included, and skill
            // numbers outside 0 to 3 set nothing.
            if (DdFunc.GetRandomNum(0, 100) < rate)
            {
                switch (skill)
                {
                    case 0:
                        if (isattack == true)
                        {
                            Status = UNIT_STATUS.MAKOU;
                        }
                        break;
                    case 1:
                        Status = UNIT_STATUS.KOBU;
                        break;
                    case 2:
                        Status = UNIT_STATUS.SYOUHEKI;
                        break;
                    case 3:
                        Status = UNIT_STATUS.TEPPEKI;
                        break;
                }
            }

            // Units whose battle type is 間接 and whose status is still NORMAL after the skill roll
            // may gain SYAGEKI, but only when attacking.
            if (CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.BATTLE_TYPE, this.BaseUnitNum) == "間接" && Status == UNIT_STATUS.NORMAL && isattack ==true )
            {
                if(DdFunc.GetRandomTrue(20))
                {
                    Status = UNIT_STATUS.SYAGEKI;
                }
            }

        }

        /// <summary>
        /// ユニットを使用不可に設定
        /// </summary>
        public void SetNoUnit()
        {
            // Dst_Base and Koudou are left as they were.
            this.BaseUnitNum = CL15C.NOUNIT;
            this.CurUnitNum = CL15C.NOUNIT;
            this.DstRate = 1;
            this.CurSeishinDst = 0;

            this.Name = "";
            this.Lv = 1;
            this.Exp = 0;


            this.Koyou_HP_Base = -1;
            this.CurHP = -1;
            this.MaxHP = -1;

            this.TurnEnd = 0;

            this.Status = UNIT_STATUS.NORMAL;

            this.ListNum_Kuroikiri = -1;

        }

        public void Copy(UnitParam unit)
        {
            // DstRate, Status and Koudou are not copied, so they keep this unit's values.
            BaseUnitNum = unit.BaseUnitNum;
            CurUnitNum = unit.CurUnitNum;
            Name = unit.Name;
            Dst_Base = unit.Dst_Base;
            Lv = unit.Lv;
            Exp = unit.Exp;
            Koyou_HP_Base = unit.Koyou_HP_Base;
            CurHP = unit.CurHP;
            MaxHP = unit.MaxHP;
            TurnEnd = unit.TurnEnd;
            ListNum_Kuroikiri = unit.ListNum_Kuroikiri;
            CurSeishinDst = unit.CurSeishinDst;
        }

    }
}
