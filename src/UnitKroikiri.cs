/*
 * A UnitParam that also records a black-mist enemy's kind, a bonus for its party, and where it
 * stands: a syahon number, a map point index and a slot within that point. UpdateListData copies
 * HP and position back from the map points after they change, and clears the unit when it is gone.
 * Save writes the base block followed by six integers, and Load reads them back in that order.
 */
using System.Collections.Generic;
using Dd_LIB;

namespace CL15
{
    public class UnitKroikiri : UnitParam
    {
        /// <summary>
        /// 黒霧のタイプ
        /// </summary>
        public enum KUROIKIRI_TYPE
        {
            /// <summary>
            /// 動かない居場所がある(普通の霧)
            /// </summary>
            STATIC,
            /// <summary>
            /// 動く居場所がある(虚どの霧)
            /// </summary>
            FLEXIBLE,
            /// <summary>
            /// 動く居場所がある(中ボス)
            /// </summary>
            BOSS
        }


        public KUROIKIRI_TYPE Kuroikiri_Type;

        /// <summary>
        /// 黒霧パーティ全員?に付与する精神力
        /// </summary>
        public int Seishin_Bonus;

        public int SyahonNum = -1;

        public int PointNum = -1;

        public int PointPartNum = -1;

        /// <summary>
        /// The base is built with number 0, then Load overwrites every saved field.
        /// </summary>
        public UnitKroikiri(DdSR sr):base(0)
        {
            Load(sr);
        }

        public UnitKroikiri(int list_kuroikiri,int snum, int hp_max, int hp, KUROIKIRI_TYPE type, int seishin_bonus,int syahon,int ponum,int popartnum):base(snum)
        {
            ListNum_Kuroikiri = list_kuroikiri;

            this.MaxHP = hp_max;
            CurHP = hp;
            Kuroikiri_Type = type;
            Seishin_Bonus = seishin_bonus;
            SyahonNum = syahon;
            PointNum = ponum;
            PointPartNum = popartnum;
        }

        /// <summary>
        /// 汎用性無
        /// </summary>
        public void Save(DdSW sw)
        {
            // These Save and Load hide the base methods rather than override them, so a call
            // through a UnitParam reference reads or writes only the base block.
            base.Save(sw);
            sw.Write(ListNum_Kuroikiri);
            sw.Write((int)Kuroikiri_Type);
            sw.Write(Seishin_Bonus);
            sw.Write(SyahonNum);
            sw.Write(PointNum);
            sw.Write(PointPartNum);
        }

        /// <summary>
        /// 汎用性無
        /// </summary>
        public void Load(DdSR sr)
        {
            base.Load(sr);
            ListNum_Kuroikiri = sr.ReadInt(1);
            Kuroikiri_Type = (KUROIKIRI_TYPE)sr.ReadInt(1);
            Seishin_Bonus = sr.ReadInt(1);
            SyahonNum = sr.ReadInt(1);
            PointNum = sr.ReadInt(1);
            PointPartNum = sr.ReadInt(1);
        }

        /// <summary>
        /// ポイントの情報と黒霧の情報を同期させる。会話終了後とかに実行
        /// </summary>
        public void UpdateListData(int cur_syahonnum,List<MapPoint> polist)
        {
            // Units of another syahon are left untouched.
            if(SyahonNum != cur_syahonnum)
            {
                return;
            }

            for(int i = 0;i < polist.Count; i++)
            {
                // Checks slots 0 and 1 of each point. The first match wins, and its indices are
                // recorded as PointNum and PointPartNum.
                for(int j = 0;j < 2; j++)
                {
                    if(polist[i].Unit[j].ListNum_Kuroikiri == ListNum_Kuroikiri)
                    {
                        CurHP = polist[i].Unit[j].CurHP;
                        PointNum = i;
                        PointPartNum = j;

                        if(CurHP <= 0)
                        {
                            SetNoUnit();
                        }

                        return;
                    }
                }
            }

            // No point holds this unit any more, so it is cleared just as when its HP reaches 0.
            SetNoUnit();
            return;

        }
    }
}
