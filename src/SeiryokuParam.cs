/*
 * Holds one faction's state (funds, materials, unit slots, domestic orders and friendliness
 * values). It builds that state from the faction data tables, scores its units against an attack
 * target, and writes or reads it in a save stream. The constructor compares the index with
 * CL15C.NUM_SEIRYOKU to choose between a main faction, which reads its own table row, and a local
 * faction, which shares one row of a second table set. YuukouList stays empty until InitYuukou
 * runs. Load fills units and domestic orders by position into the lists the constructor made, so
 * an object must be constructed before loading, and Save and Load must keep the same layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dd_LIB;

namespace CL15
{
    public class SeiryokuParam
             {


        #region 宣言

        public int Money
        {
            get
            {
                return (this._Money);
            }
            set
            {
                this._Money = value;
            }
        }
        public int _Money;
        public int Shizai = 50;

        public int GetMoney;          //今減った資金量
        public int GetShizai;         //今減った資材量

        public string Name = "";      //勢力の名前

        public List<UnitParam> UnitList;       //兵種のリスト
        public SeiryokuType SType;            //勢力の種類（君主勢力か地方勢力か）
        public int NumVariableUnit;          //可変ユニットの数
        public int NumStaticUnit;            //不変ユニットの数 以上が勢力結成時に確定する

        public int NumDataS = -1;		//勢力番号
        public int DokurituSeiryokuNum = -1;        //地方勢力なら、地方勢力番号かダミー番号
        public List<NaiseiParam> NaiseiList;    //内政命令パラメータ

        public List<int> YuukouList;       //友好度リスト



        public int Enemy_Power;       //戦力値。勢力の国の城の防衛値と野戦での思考値にも影響する


        public enum SeiryokuType
        {
            MAIN,
            DOKURITU
        }

        #endregion

        #region 初期化


        /// <summary>
        /// datas_num below CL15C.NUM_SEIRYOKU selects a main faction; any value at or above it is a
        /// local faction.
        /// </summary>
        public SeiryokuParam(int datas_num)
        {

            this.NumDataS = datas_num;

            this.YuukouList = new List<int>();

            if (datas_num >= CL15C.NUM_SEIRYOKU)
            {	//地方勢力だったら
                this.SType = SeiryokuType.DOKURITU;
                // Counts local factions from 0: datas_num equal to NUM_SEIRYOKU gives 0, the next
                // index gives 1.
                this.DokurituSeiryokuNum = this.NumDataS - CL15C.NUM_SEIRYOKU;
                this.Name = "地方勢力";
                this.Money = 20;
            }
            else
            {
                this.SType = SeiryokuType.MAIN;
                this.Name = CL15D.GetString(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, datas_num);
                this.Money = CL15D.GetInt(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.INIT_MONEY, datas_num);
            }




            this.UnitList = new List<UnitParam>();
            this.NaiseiList = new List<NaiseiParam>();
            this.NumStaticUnit = 0;
            this.NumVariableUnit = 0;
            switch (this.SType)
            {
                case SeiryokuType.MAIN:
                    // Each of the 10 slots adds an entry, with a NOUNIT placeholder for empty
                    // ones, so UnitList always has 10 items and UnitList[i] is the entry just
                    // added for slot i.
                    for (int i = 0; i < 10; i++)
                    {
                        String ustr = CL15D.GetString(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.UNIT0_TYPE + i, datas_num);
                        if (ustr == "-1")
                        {	//いない場合
                            this.UnitList.Add(new UnitParam(CL15C.NOUNIT));
                        }
                        else
                        {	//いる場合
                            this.UnitList.Add(new UnitParam(ustr));
                            this.UnitList[i].Koyou_HP_Base = CL15D.GetInt(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.UNIT0_HP + i, datas_num);
                            // Base unit numbers below 3 count as variable units and all others as
                            // static; only this branch makes that split.
                            if(this.UnitList[this.UnitList.Count-1].BaseUnitNum<3)
                            {
                                this.NumVariableUnit++;
                            }
                            else
                            {
                                this.NumStaticUnit++;
                            }
                        }
                    }
                    // Unlike units, empty domestic slots (-1) are skipped, so NaiseiList can hold
                    // fewer than 10 entries and its indexes need not match the table slots.
                    for (int i = 0; i < 10; i++)
                    {
                        int naisei_type = CL15D.GetInt(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAISEI1 + i, datas_num);
                        if (naisei_type != -1)
                        {	//いる場合
                            NaiseiList.Add(new NaiseiParam((NaiseiParam.NAISEI_TYPE)naisei_type));
                        }
                    }

                    break;
                case SeiryokuType.DOKURITU:
                    for (int i = 0; i < 10; i++)
                    {
                        // Every local faction reads the same row 0 of table set 1, so all local
                        // factions start with the same units, and each present unit counts as
                        // variable.
                        String ustr = CL15D.GetString(CL15D.FORMAT.SEIRYOKU, 1, DSEIRYOKU.UNIT0_TYPE + i, 0);
                        if (ustr == "-1")
                        {	//いない場合
                            this.UnitList.Add(new UnitParam(CL15C.NOUNIT));
                        }
                        else
                        {	//いる場合
                            this.UnitList.Add(new UnitParam(ustr));
                            this.UnitList[i].Koyou_HP_Base = CL15D.GetInt(CL15D.FORMAT.SEIRYOKU, 1, DSEIRYOKU.UNIT0_HP + i, 0);
                            this.NumVariableUnit++;
                        }
                    }
                    // Local factions always get domestic order types 0 through 4, five entries,
                    // whatever the table holds.
                    for (int i = 0; i < 5; i++)
                    {
                        NaiseiList.Add(new NaiseiParam((NaiseiParam.NAISEI_TYPE)i));
                    }

                    break;
                default:
                    break;
            }
            this.Enemy_Power = 0;       //戦力値。勢力の国の城の防衛値と野戦での思考値にも影響する
        }



        //友好度を初期化する
        public void InitYuukou()
        {
            // Refills with one value of 50 per faction currently in GameG_CL15.SeiryokuList;
            // factions added to that list later get no entry here.
            this.YuukouList.Clear();
            for (int i = 0; i < GameG_CL15.SeiryokuList.Count; i++)
            {
                this.YuukouList.Add(50);
            }
        }

        //引数で与えられた領地が奪えそうかチェックして大丈夫だったらその引数にエネミーオーダーをセットして返す
        public bool CheckSetUnitFromList(MapPoint tar_po, SLG_MainTask.EnemyThinkController.EnemyOrder e_order, int snum)
        {
            // セイリョクナンバー

            int[] tarpo_kunum = new int[2];
            // Float arrays start at 0, so a slot is recorded only if its score is above 0, and
            // checkval_tgt_num stays -1 for a unit with no usable slot.
            float[] check_value = new float[this.UnitList.Count];    //なるべく強い奴で攻めたいが日和っていても話にならん。
            int[] checkval_tgt_num = new int[this.UnitList.Count];


            for (int i = 0; i < this.UnitList.Count; i++)
            {
                checkval_tgt_num[i] = -1;
            }


            for (int i = 0; i < 2; i++)
            {
                // Only the BaseUnitNum of each target slot is kept; it is compared below with this
                // unit's CurUnitNum.
                tarpo_kunum[i] = tar_po.Unit[i].BaseUnitNum;
            }

            for (int i = 0; i < this.UnitList.Count; i++)
            {
                if (this.UnitList[i].CurUnitNum != CL15C.NOUNIT)
                {
                    // Ratio of current to base movement value, e.g. CurDst 21 over Dst_Base 15 is
                    // exactly 1.4 and is kept, while 22 over 15 (about 1.47) is rejected.
                    float dst_p = (float)(this.UnitList[i].CurDst) / (float)(this.UnitList[i].Dst_Base);

                    if (dst_p > 1.4f)
                    {	//移動力が２割以下とか論外なので却下
                        check_value[i] = -1;
                        continue;
                    }

                    // ここからユニットがいる場合
                    int[] myun_kunum = new int[2];  //０が防御部隊用、１が戦闘部隊用  0:誰もいない 1:俺か俺の兵種と同じ奴  -1:敵国の他の兵種


                    // Classifies each target slot: empty gives 0, the same unit number as this
                    // unit gives 1, anything else gives -1.
                    for (int j = 0; j < 2; j++)
                    {
                        if (tarpo_kunum[j] == CL15C.NOUNIT)
                        {	// ０の場合は誰もいないんだからだれの国でもいい
                            myun_kunum[j] = 0;
                        }
                        else if (tarpo_kunum[j] == this.UnitList[i].CurUnitNum)
                        {	//  この兵種の場合
                            myun_kunum[j] = 1;
                        }
                        else
                        {
                            myun_kunum[j] = -1; //敵国
                        }
                    }

                    float same_value = 1.01f;    //　同じ兵種だと飛躍的に強くなるのであ
                    // A unit whose TYPE column in the unit table is 1 gets the larger multiplier
                    // 1.3 instead of 1.01.
                    if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, this.UnitList[i].CurUnitNum) == 1)
                    {
                        same_value = 1.3f;
                    }

                    // 評価値 ＝ 雇用期間値（雇用期間はユニットは部分雇用期間込みで見る）／　野戦用ユニットの移動値（21/16が上限値）
                    float koyou_hp = this.UnitList[i].GetKoyouHP(snum, -1, null);


                    // A slot classed -1 falls through the switch with val_t 0, which never beats
                    // the starting 0, so a unit is only sent to an empty slot or one holding its
                    // own unit number.
                    for (int j = 0; j < 2; j++)
                    {
                        float val_t = 0;

                        switch (myun_kunum[j])
                        {
                            case 0:    // 敵国がいない
                                // The score falls with CurDst and with the square of dst_p. For
                                // example, koyou_hp 100, same_value 1.01, CurDst 16 and dst_p 1.0
                                // give about 6.31.
                                val_t = koyou_hp * same_value / this.UnitList[i].CurDst / dst_p/ dst_p;
                                break;
                            case 1:     //俺かおれの兵種
                                // Same formula as the empty case times 1.1; with the numbers
                                // above, 6.3125 becomes about 6.94, so for the same unit a
                                // matching slot outranks an empty one.
                                val_t = koyou_hp * same_value / this.UnitList[i].CurDst * 1.1f / dst_p/dst_p;   //もともと同じ勢力だった奴と戦う場合は少し評価を高める
                                break;
                        }


                        // The strict comparison keeps slot 0 when both slots score the same.
                        if (check_value[i] < val_t)
                        {
                            check_value[i] = val_t;
                            checkval_tgt_num[i] = j;
                        }
                    }
                }

            }

            //評価値の最大値のものを取り出す
            float max = -1;
            int maxnum = -1;
            int tgtnum = -1;
            // Picks the highest-scoring unit that has a target slot; ties keep the lower index,
            // and units rejected for movement hold -1 and are never chosen.
            for (int i = 0; i < check_value.Length; i++)
            {
                if (max < check_value[i])
                {
                    if (checkval_tgt_num[i] != -1)
                    {
                        max = check_value[i];
                        maxnum = i;
                        tgtnum = checkval_tgt_num[i];
                    }
                }
            }

            // On success e_order is changed in place; when false is returned it is left untouched.
            if (maxnum != -1)
            {
                e_order.BaseUnitListNum = maxnum;      //ユニットリストナンバー保存
                e_order.TargetPointPart = tgtnum;      //二ユットのどっちに向かわせるかの番号
                return (true);
            }
            else
            {
                return (false);
            }
        }


        #endregion 初期化


        #region セーブロード

        /// <summary>
        /// Writes, in order: a start marker, the faction number, money, materials, then
        /// count-prefixed units, domestic orders and friendliness values, then an end marker. Name,
        /// type, NumVariableUnit, NumStaticUnit and Enemy_Power are not written.
        /// </summary>
        public void Save(DdSW sw)
        {
            sw.Write("S_START");
            sw.Write(this.NumDataS);            //勢力番号
            sw.Write(this.Money);       //持ち金
            sw.Write(this.Shizai);       //持ち資材
            sw.Write(this.UnitList.Count);             //ユニット数
            for (int i = 0; i < this.UnitList.Count; i++)
            {
                this.UnitList[i].Save(sw);
            }

            sw.Write(this.NaiseiList.Count);             //内政数
            for (int i = 0; i < this.NaiseiList.Count; i++)
            {
                this.NaiseiList[i].Save(sw);
            }
            sw.Write(this.YuukouList.Count);            //友好度リスト数
            for (int i = 0; i < this.YuukouList.Count; i++)
            {
                sw.Write(this.YuukouList[i]);            //友好度リスト
            }


            sw.Write("S_END");

        }

        public void Load(DdSR sr)
        {

            // A missing marker only shows a message; reading still continues from the current
            // position.
            if (sr.ReadString(1) != "S_START")
            {
                MsgBox.Show("勢力個別書き込みの開始合図がありません:" + sr.ReadString(0));
            }
            this.NumDataS = sr.ReadInt(1);      //勢力番号

            // Name and type are rebuilt from the saved number with the same threshold the
            // constructor uses, not read from the stream.
            if (this.NumDataS < CL15C.NUM_SEIRYOKU)
            {
                this.Name = CL15D.GetString(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, this.NumDataS);
                this.SType = SeiryokuType.MAIN;
            }
            else
            {
                this.Name = "地方勢力";
                this.SType = SeiryokuType.DOKURITU;
            }

            this.Money = sr.ReadInt(1);     //持ち金
            this.Shizai = sr.ReadInt(1);    //持ち資材

            {
                // Units load into existing entries by index, so UnitList must already hold at
                // least the saved count; a constructed faction of either type has 10.
                int ne = sr.ReadInt(1);             //ユニットリスト数
                for (int i = 0; i < ne; i++)
                {
                    this.UnitList[i].Load(sr);
                }
            }
            {
                // Domestic orders also load by index, so the saved count must not exceed
                // NaiseiList's current length, which depends on the table row used at
                // construction.
                int ne = sr.ReadInt(1);             //内政
                for (int i = 0; i < ne; i++)
                {
                    this.NaiseiList[i].Load(sr);
                }
            }
            {
                int ne = sr.ReadInt(1);            //友好度リスト数
                // Friendliness is the only list rebuilt from scratch, so its length follows the
                // save rather than InitYuukou.
                this.YuukouList.Clear();
                for (int i = 0; i < ne; i++)
                {
                    this.YuukouList.Add(sr.ReadInt(1));            //友好度リスト
                }
            }


            if (sr.ReadString(1) != "S_END")
            {
                MsgBox.Show("勢力個別書き込みの終了合図がありません:" + sr.ReadString(0));
            }


        }

        #endregion セーブロード
    }
}
