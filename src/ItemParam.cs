/*
 * Holds one owned item (database number, list slot, level, shop purchase count and use counter)
 * and turns it into a battle multiplier. The constructor fetches the item's display name from the
 * item table by database number, and ItemSyoriCalc later switches on that name, not on the number.
 * Save and Load write and read the same five integers in the same order. Name is not among them,
 * so it always comes from the constructor.
 */
using System;
using System.Text;
using Dd_LIB;

namespace CL15
{
    public class ItemParam:IDisposable
    {
        public enum ITEM_NAME
        {
            Honoo_No_Yubiwa,    //炎の指輪
            Bannou_Yaku,        //万能薬
            Sabita_Tokei,       //錆びた時計
            Fushigi_Na_Kirakira,    //不思議なキラキラ
            Taiyou_No_Kagami,       //太陽の鏡
            Kenjya_No_Hai,          //賢者の杯
            Yuganda_Renzu,          //歪んだレンズ
            Hanagara_No_Hankachi,   //花柄のハンカチ
            Atarashii_Note,         //新しいノート
            Inazuma_No_Tanken,      //稲妻の短剣
            Nenki_No_Haitta_Hue,    //年季の入った笛
            Maryoku_Shinzui,          //魔力真髄

        }

        public string Name = "";

        public int ShopBuyNum = 0;

        public int DataSNum = -1;
        public int ListNum = -1;
        /// <summary>
        /// Counts calls to ItemSyoriCalc. Zero means not yet used, and some items give their level
        /// bonus only while it is zero.
        /// </summary>
        public int UseFlag = 0;
        public int Level = 0;

        /// <summary>
        /// データベース番号を指定することで、アイテムを作成します
        /// </summary>
        public ItemParam(int snum, int listnum)
        {
            DataSNum = snum;
            ListNum = listnum;
            Name = CL15D.GetString(CL15D.FORMAT.ITEM, 0, DITEM.NAME, snum);
            Level = 0;
        }

        public void Save(DdSW sw)
        {
            sw.Write(DataSNum);
            sw.Write(ListNum);
            sw.Write(Level);
            sw.Write(ShopBuyNum);
            sw.Write(UseFlag);
        }

        /// <summary>
        /// Reads in the order Save writes. Name is left as the constructor set it, so load into an
        /// item built with the same database number.
        /// </summary>
        public void Load(DdSR sr)
        {
            DataSNum = sr.ReadInt(1);
            ListNum = sr.ReadInt(1);
            Level = sr.ReadInt(1);
            ShopBuyNum = sr.ReadInt(1);
            UseFlag = sr.ReadInt(1);
        }


        /// <summary>
        /// アイテムの効果を計算する(主に戦闘用)戻り値は精神力への倍率
        /// </summary>
        public float ItemSyoriCalc()
        {
            float rate = 0;
            // Name must equal one of the case strings exactly. Any other name falls to the default
            // branch and yields 0.
            switch (Name)
            {
                case "炎の指輪":

                    if(UseFlag != 0)
                    {
                        rate = 1;
                        
                    }
                    else
                    {
                        // First use at Level 2 gives 1 + 0.25 × 2 = 1.5, and every later use gives
                        // 1.
                        rate = 1 + 0.25f * Level;
                    }
                    break;
                case "万能薬":
                    rate = 1;
                    // Multiplies by 0.8 once per level: Level 3 gives 0.8³ = 0.512, while Level 0
                    // leaves 1.
                    for (int i = 0; i < Level; i++)
                    {
                        rate *= 0.8f;
                    }
                    break;
                case "錆びた時計":
                    if(UseFlag != 0)
                    {
                        rate = 1;
                        
                    }
                    else
                    {
                        // First use at Level 2 gives 0.5. Nothing clamps the result, so Level 5
                        // gives -0.25.
                        rate = 1 - 0.25f * Level;
                    }
                    break;
                case "不思議なキラキラ":
                    rate = 0.1f * Level;
                    break;
                case "太陽の鏡":
                    rate = 4 * Level;
                    break;
                case "賢者の杯":
                    rate = 1 + 0.30f * Level;
                    break;
                case "歪んだレンズ":
                    rate = 1;
                    for (int i = 0; i < Level; i++)
                    {
                        rate *= 0.8f;
                    }
                    break;
                case "花柄のハンカチ":
                    rate = 1 * Level;
                    break;
                case "新しいノート":
                    // Side effect: overwrites DstRate of every unit in the player's faction with 1
                    // - 0.03 × Level, e.g. 0.94 at Level 2, replacing whatever rate each unit had.
                    for(int i = 0;i < GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList.Count; i++)
                    {
                        GameG_CL15.SeiryokuList[GameG_CL15.PlayerSeiryoku].UnitList[i].DstRate = 1 - 0.03f * Level;
                    }
                    rate = 1 - 0.1f * Level;
                    break;
                case "稲妻の短剣":
                    rate = 1f + 0.5f * Level;
                    break;
                case "年季の入った笛":
                    rate = 1 * Level;
                    break;
                case "魔力真髄":
                    rate = 0;
                    // Makes Level draws of DdFunc.GetRandomTrue(80) and counts the hits, so the
                    // result lies between 0 and Level.
                    for (int i = 0; i < Level; i++)
                    {
                        if(DdFunc.GetRandomTrue(80))
                        {
                            rate += 1;
                        }
                    }
                    break;
                default:
                    MsgBox.Show("処理未実装のアイテムです：" + Name);
                    break;
            }

            // Runs after every branch, default included, so a second call on the same item sees
            // UseFlag != 0.
            UseFlag ++;


            return rate;
        }

        /// <summary>
        /// End only forwards to Dispose, whose body is empty.
        /// </summary>
        public void End()
        {
            Dispose();
        }

        public void Dispose()
        {

        }
    }
}
