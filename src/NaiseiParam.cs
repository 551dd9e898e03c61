/*
 * Holds one domestic-policy action of a given type. It combines a base value read from the NAISEI
 * table with a rate that can be nudged up or down, and their product is the current value.
 */
using System;
using Dd_LIB;

namespace CL15
{
    public class NaiseiParam
    {
        /// <summary>
        /// DNAISEIとタイプ名が一致しているので注意
        /// </summary>
        public enum NAISEI_TYPE
        {
            TOSHI_KAIHATU,
            MATCHI_KAIHATU,
            KAITAKU,
            BOUEI,
            SYUBIHEI,

        }

        /// <summary>
        /// DNAISEI.TARGETの値
        /// </summary>
        public enum TARGET_TYPE
        {
            MY,
            ENEMY,
        }

        public int CurDst
        {
            get
            {
                // Truncates toward zero: Dst_Base 10 with DstRate 1.15 gives 11.
                return (int)(Dst_Base * this.DstRate);
            }
        }

        public NAISEI_TYPE Type = NAISEI_TYPE.KAITAKU;
        public int Dst_Base = 10;
        public float DstRate = 1;

        public NaiseiParam(NAISEI_TYPE type)
        {
            SetData(type, 1);
           
        }

        /// <summary>
        /// 汎用性無。変動以外で変更不能
        /// </summary>
        public void SetData(NAISEI_TYPE type,float Dst_rate)
        {
            Dst_Base = CL15D.GetInt(CL15D.FORMAT.NAISEI, 0, DNAISEI.DsT, (int)type);
            this.Type = type;
            DstRate = Dst_rate;
        }

        /// <summary>
        /// Raising adds 0.1. Lowering takes 0.03 while above 1 and 0.01 at or below 1, so 1.02
        /// drops to 0.99.
        /// </summary>
        public void ChangeDstRate(bool isup)
        {

            if (isup == true)
            {
                DstRate += 0.1f;
            }
            else
            {
                if (DstRate > 1)
                {
                    DstRate -= 0.03f;
                }
                else
                {
                    DstRate -= 0.01f;
                }
            }
        }

        /// <summary>
        /// Only DstRate is stored. Type and Dst_Base come from the constructor, so Load must run on
        /// an object built with the right type.
        /// </summary>
        public void Save(DdSW sw)
        {
            sw.Write(DstRate);
        }

        public void Load(DdSR sr)
        {
            DstRate = sr.ReadFloat(1);
        }
    }
}
