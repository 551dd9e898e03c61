/*
 * Persists game progress into twenty numbered save slots and restores it. SaveDataController
 * builds one SaveInfo per slot when it is created, and each one reads its slot file's first token
 * to tell an unused "New" slot from a used one. Save refreshes the slot header through UpdateTime,
 * then writes that header and the global game state held in GameG_CL15 and CL16G in a fixed
 * sequence. Load calls GameG_CL15.Init and reads the same sequence back in the same order. Text
 * markers placed between sections let Load show a message when its read position no longer matches
 * what Save wrote.
 */
using System;
using System.Linq;
using System.IO;
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// セーブデータ関連の操作を受け付けます
    /// </summary>
    public class SaveDataController
    {
        /// <summary>
        /// セーブ・ロードファイルの情報のリスト
        /// </summary>
        public SaveInfo[] SInfo;
        /// <summary>
        /// セーブフォルダ名
        /// </summary>
        private string BaseFolder = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folder">セーブデータを保存するフォルダのパス</param>
        public SaveDataController(string folder)
        {
            BaseFolder = folder;
            // The slot count is fixed here at 20; Save and Load index this array directly with
            // datanum, so datanum must lie in 0 to 19.
            SInfo = new SaveInfo[20];
            for (int i = 0; i < SInfo.Length; i++)
            {
                // Each SaveInfo opens its file right away, so building the controller reads all
                // twenty slot files; slot i maps to folder/i.dat, e.g. folder "save" and i = 3
                // give save/3.dat.
                SInfo[i] = new SaveInfo(i, BaseFolder);
            }
        }

        /// <summary>
        /// データをセーブします
        /// </summary>
        /// <param name="datanum"></param>
        public void Save(int datanum)
        {
            //セーブ情報を作る
            //yearなどは内部で勝手に取得される
            SInfo[datanum].UpdateTime(GameG_CL15.CurLap,
                GameG_CL15.CurTotalTurn, GameG_CL15.CurSyahon, GameG_CL15.PlayMode, GameG_CL15.GameLevel);

            // The writer is created after UpdateTime so that the header written next carries the
            // current clock time and progress values.
            DdSW sw = new DdSW(SInfo[datanum].Path);
            //保存
            SInfo[datanum].Save(sw);
            // From here on every value must be written in exactly the order Load reads it, because
            // the stream holds no field names, only consecutive values.
            sw.Write(GameG_CL15.Gekiha_Unit);
            sw.Write(GameG_CL15.Gekiha_Seiryoku);
            sw.Write(GameG_CL15.Gekiha_Kuroikiri);
            sw.Write(GameG_CL15.Gekiha_Unit_All);
            sw.Write(GameG_CL15.Gekiha_Kuroikiri_All);
            sw.Write(GameG_CL15.Gekiha_Seiryoku_All);
            sw.Write(GameG_CL15.NumPoint_All);

            CL16G.TreasureCont.Save(sw);
            // The item count goes ahead of the items so Load knows how many to read.
            // CanSelectSyahon, UnitList and CanSelectSeiryoku below have no count, so Load relies
            // on those collections having the same length as at save time.
            sw.Write(GameG_CL15.ItemList.Length);
            for (int i = 0; i < GameG_CL15.ItemList.Length; i++)
            {
                GameG_CL15.ItemList[i].Save(sw);
            }
            for (int i = 0; i < GameG_CL15.CanSelectSyahon.Length; i++)
            {
                sw.Write(GameG_CL15.CanSelectSyahon[i]);
            }
            for (int i = 0; i < GameG_CL15.UnitList.Length; i++)
            {
                GameG_CL15.UnitList[i].Save(sw);
            }
            for (int i = 0; i < GameG_CL15.CanSelectSeiryoku.Count; i++)
            {
                sw.Write(GameG_CL15.CanSelectSeiryoku[i]);
            }
            // Po1 is a checkpoint: Load compares the token at this position and shows a message if
            // it differs, which reveals whether the sections above were read back with matching
            // lengths.
            sw.Write("Po1");
            sw.Write(GameG_CL15.Seishin);
            sw.Write(GameG_CL15.CurMaryoku);
            sw.Write(GameG_CL15.MaxMaryoku);
            sw.Write(GameG_CL15.CurTurn);
            sw.Write(GameG_CL15.Makousyou_AreadySet);
            // The count comes first because Load uses it, not the list's own length, to decide how
            // many status values to read.
            sw.Write(GameG_CL15.Makousyou_SetStatus.Count);
            for (int i = 0; i < GameG_CL15.Makousyou_SetStatus.Count; i++)
            {
                sw.Write(GameG_CL15.Makousyou_SetStatus[i]);
            }
            CL16G.Coffee_Ref.Save(sw);

            sw.Write(GameG_CL15.PlayerSeiryoku);

            // The SEIRYOKU_START marker is checked by Load just before it reads the faction count.
            sw.Write("SEIRYOKU_START");
            //勢力の保存
            if (GameG_CL15.SeiryokuList != null)
            {
                // The faction count precedes the entries, and Load reads exactly that many into
                // the existing SeiryokuList.
                sw.Write(GameG_CL15.SeiryokuList.Count);
                for (int i = 0; i < GameG_CL15.SeiryokuList.Count; i++)
                {
                    GameG_CL15.SeiryokuList[i].Save(sw);
                }
            }
            else
            {
                sw.Write("0");
            }
            sw.Write("Po2");



            //マップポイント+カーソルポイントの保存
            if (GameG_CL15.MapPoList != null)
            {
                sw.Write(GameG_CL15.MapPoList.Count);
                for (int i = 0; i < GameG_CL15.MapPoList.Count; i++)
                {
                    GameG_CL15.MapPoList[i].Save(sw);
                }
            }
            else
            {
                sw.Write("0");
            }
            //マップの移動情報
            GameG_CL15.Func_UpdateKuroikiri_List();
            // Func_UpdateKuroikiri_List is called just before this count, so the count and entries
            // written reflect the list as that call leaves it.
            sw.Write(GameG_CL15.KuroikiriList_ForSaveLoad.Count);
            for (int i = 0; i < GameG_CL15.KuroikiriList_ForSaveLoad.Count; i++)
            {
                GameG_CL15.KuroikiriList_ForSaveLoad[i].Save(sw);
            }

            //マップの座標を足す
            sw.Write(GameG_CL15.MapMove.X);
            sw.Write(GameG_CL15.MapMove.Y);
            // End closes the writer once the map offset, the last values Load reads, has been
            // written.
            sw.End();
        }
        /// <summary>
        /// データをロードする
        /// </summary>
        /// <param name="datanum"></param>
        public void Load(int datanum)
        {
            // Init runs before anything is read. The loops below load into elements the lists and
            // arrays already hold, by index rather than by adding, so each must already be at
            // least as long as its saved count.
            GameG_CL15.Init();
            DdSR sr = new DdSR(SInfo[datanum].Path, false, true);
            // This first token is the "Data Start" marker that SaveInfo.Save writes; it is read
            // and discarded so that SaveInfo.Load starts at the year value.
            sr.ReadString(1);
            //ロード
            SInfo[datanum].Load(sr);
            GameG_CL15.CurLap = SInfo[datanum].Lap;
            GameG_CL15.CurTotalTurn = SInfo[datanum].Turn;
            GameG_CL15.CurSyahon = SInfo[datanum].SyahonNum;
            //洋書設定
            if (GameG_CL15.CurSyahon != -1)
            {
                // SetSyahon is applied only for a real selection; -1 means none and skips the
                // call.
                GameG_CL15.SetSyahon(GameG_CL15.CurSyahon, false);
            }
            GameG_CL15.PlayMode = SInfo[datanum].GameMode;
            GameG_CL15.GameLevel = SInfo[datanum].GameLevel;

            //ゲーム内部
            GameG_CL15.Gekiha_Unit = sr.ReadInt(1);
            GameG_CL15.Gekiha_Seiryoku = sr.ReadInt(1);
            GameG_CL15.Gekiha_Kuroikiri = sr.ReadInt(1);
            GameG_CL15.Gekiha_Unit_All = sr.ReadInt(1);
            GameG_CL15.Gekiha_Kuroikiri_All = sr.ReadInt(1);
            GameG_CL15.Gekiha_Seiryoku_All = sr.ReadInt(1);
            GameG_CL15.NumPoint_All = sr.ReadInt(1);



            CL16G.TreasureCont.Load(sr);
            // saved_cnt is the item count written by Save; ItemList must already hold at least
            // that many elements.
            int saved_cnt = sr.ReadInt(1);
            for (int i = 0; i < saved_cnt; i++)
            {
                GameG_CL15.ItemList[i].Load(sr);
            }
            for (int i = 0; i < GameG_CL15.CanSelectSyahon.Length; i++)
            {
                GameG_CL15.CanSelectSyahon[i] = sr.ReadInt(1);
            }
            for (int i = 0; i < GameG_CL15.UnitList.Length; i++)
            {
                GameG_CL15.UnitList[i].Load(sr);
            }
            for (int i = 0; i < GameG_CL15.CanSelectSeiryoku.Count; i++)
            {
                GameG_CL15.CanSelectSeiryoku[i] = sr.ReadInt(1);
            }
            // A marker mismatch only shows a message. Reading continues from the same position, so
            // values after it may be misread.
            if (sr.ReadString(1) != "Po1")
            {
                MsgBox.Show("Po1が見つかりません。");
            }
            GameG_CL15.Seishin = sr.ReadInt(1);
            GameG_CL15.CurMaryoku = sr.ReadInt(1);
            GameG_CL15.MaxMaryoku = sr.ReadInt(1);
            GameG_CL15.CurTurn = sr.ReadInt(1);
            GameG_CL15.Makousyou_AreadySet = sr.ReadInt(1);
            // saved_cnt is reused for the Makousyou_SetStatus count; entries go into existing
            // slots by index.
            saved_cnt = sr.ReadInt(1);
            for (int i = 0; i < saved_cnt; i++)
            {
                GameG_CL15.Makousyou_SetStatus[i] = sr.ReadInt(1);
            }
            CL16G.Coffee_Ref.Load(sr);
            GameG_CL15.PlayerSeiryoku = sr.ReadInt(1);
            // CurSeiryoku is not stored in the file; after loading it starts equal to
            // PlayerSeiryoku.
            GameG_CL15.CurSeiryoku = GameG_CL15.PlayerSeiryoku;

            if (sr.ReadString(1) != "SEIRYOKU_START")
            {
                MsgBox.Show("勢力読み込み開始合図がありません:" + sr.ReadString(0));
            }



            //勢力の読み込み
            saved_cnt = sr.ReadInt(1);
            // Entries are loaded into existing SeiryokuList elements, so the list must already
            // hold at least saved_cnt factions.
            for (int i = 0; i < saved_cnt; i++)
            {
                GameG_CL15.SeiryokuList[i].Load(sr);
            }

            if (sr.ReadString(1) != "Po2")
            {
                MsgBox.Show("Po2が見つかりません。");
            }
            //マップポイント+カーソルポイントの読み込み
            int MapPoLength = sr.ReadInt(1);
            for (int i = 0; i < MapPoLength; i++)
            {
                GameG_CL15.MapPoList[i].Load(sr);
            }
            //マップの移動情報
            int KuroikiriCount = sr.ReadInt(1);
            // Unlike the lists above, this one is cleared and rebuilt, with a new UnitKroikiri
            // read from the stream for each saved entry, so its length follows the file.
            GameG_CL15.KuroikiriList_ForSaveLoad.Clear();
            for (int i = 0; i < KuroikiriCount; i++)
            {
                GameG_CL15.KuroikiriList_ForSaveLoad.Add(new UnitKroikiri(sr));
            }

            //マップの座標を引く
            GameG_CL15.MapMove.X = sr.ReadInt(1);
            GameG_CL15.MapMove.Y = sr.ReadInt(1);
            // End is reached only after the map offset, the last values Save writes.
            sr.End();
        }
        /// <summary>
        /// セーブ・ロードのファイル情報
        /// </summary>
        public class SaveInfo
        {
            /// <summary>
            /// まだロードもセーブもされていない
            /// </summary>
            public bool IsNew;
            /// <summary>
            /// セーブデータの番号
            /// </summary>
            public int DataNum;
            /// <summary>
            /// Year
            /// </summary>
            public int Year;
            /// <summary>
            /// 月 Month
            /// </summary>
            public int Month;
            /// <summary>
            /// 日 Day
            /// </summary>
            public int Day;
            /// <summary>
            /// 時 Hour
            /// </summary>
            public int Hour;
            /// <summary>
            /// 分 Minute
            /// </summary>
            public int Minute;
            /// <summary>
            /// 秒 Sec
            /// </summary>
            public int Second;
            /// <summary>
            /// MiliSecond
            /// </summary>
            public int MiliSecond;
            /// <summary>
            /// ターン数
            /// </summary>
            public int Turn;
            /// <summary>
            /// 周回数
            /// </summary>
            public int Lap;
            /// <summary>
            /// 使用している洋書
            /// </summary>
            public int SyahonNum;
            /// <summary>
            /// 難易度
            /// </summary>
            public int GameLevel;
            /// <summary>
            /// ゲームモード
            /// </summary>
            public GAMEMODE GameMode;
            /// <summary>
            /// ファイルのパス
            /// </summary>
            public string Path = "";
            /// <summary>
            /// 指定した番号でロードします
            /// </summary>
            /// <param name="datanum">データ番号</param>
            public SaveInfo(int datanum, string folder)
            {
                //パス取得
                Path = folder + "/" + datanum.ToString() + ".dat";
                //ロード

                DdSR sr = new DdSR(Path, false, true);
                // The first token decides the slot state. "New" marks an unused slot and leaves
                // the other fields at their defaults. Any other token is taken as the header
                // marker, and the header fields are read after it.
                if (sr.ReadString(1) == "New")
                {
                    IsNew = true;
                    
                }
                else
                {
                    Load(sr);
                }
                // The reader is closed in both cases, so each slot file is opened only for the
                // duration of this constructor.
                sr.End();

            }
            /// <summary>
            /// 日付の文字列を取得
            /// </summary>
            /// <returns></returns>
            public string GetDateString()
            {
                // Fields are joined without zero padding, e.g. Month 3 and Day 7 appear as 3 and 7
                // rather than 03 and 07.
                return Year.ToString() + "/" + Month.ToString() + "/" + Day.ToString();
            }
            /// <summary>
            /// 時刻の文字列を取得
            /// </summary>
            /// <returns></returns>
            public string GetTimeString()
            {
                string str = Hour.ToString() + ":";
                // Only Minute is zero padded and seconds are left out, e.g. Hour 9 with Minute 5
                // gives 9:05 and Minute 42 gives 9:42.
                if (Minute < 10)
                {
                    str += "0" + Minute.ToString();
                }
                else
                {
                    str += Minute.ToString();
                }

                return str;
            }
            /// <summary>
            /// 保存します
            /// </summary>
            /// <param name="sw"></param>
            public void Save(DdSW sw)
            {
                // This marker is written first. The SaveInfo constructor and
                // SaveDataController.Load each read it as a single token before calling Load, so
                // Load starts at Year.
                sw.Write("Data Start");
                sw.Write(Year);
                sw.Write(Month);
                sw.Write(Day);
                sw.Write(Hour);
                sw.Write(Minute);
                sw.Write(Second);
                sw.Write(MiliSecond);
                
                sw.Write(Lap);
                sw.Write(Turn);
                sw.Write(SyahonNum);
                // GameMode is stored as its int value and cast back to GAMEMODE in Load.
                sw.Write((int)GameMode);
                sw.Write(GameLevel);
            }
            /// <summary>
            /// ロードします
            /// </summary>
            public void Load(DdSR sr)
            {
                // The stream must already be past the marker; fields are read in the same order
                // Save writes them, and any change to one method needs the same change in the
                // other.
                Year = sr.ReadInt(1);
                Month = sr.ReadInt(1);
                Day = sr.ReadInt(1);
                Hour = sr.ReadInt(1);
                Minute = sr.ReadInt(1);
                Second = sr.ReadInt(1);
                MiliSecond = sr.ReadInt(1);

                Lap = sr.ReadInt(1);
                Turn = sr.ReadInt(1);
                SyahonNum = sr.ReadInt(1);
                GameMode = (GAMEMODE)sr.ReadInt(1);
                GameLevel = sr.ReadInt(1);
                
            }
            /// <summary>
            /// オブジェクトを更新する（セーブ時）
            /// </summary>
            /// <param name="lap">周回数</param>
            /// <param name="turn">経過ターン数</param>
            /// <param name="syahon">使用洋書のID</param>
            /// <param name="gamemode">通常モードか無限モード</param>
            /// <param name="gamelevel">Level 1以上</param>
            public void UpdateTime(int lap,int turn,int syahon,GAMEMODE gamemode,int gamelevel)
            {
                // Clearing IsNew marks the slot as used once its header is filled in for a save.
                IsNew = false;
                // DateTime.Now is read once, so every field comes from the same instant.
                System.DateTime now = System.DateTime.Now;
                Year = now.Year;
                Month = now.Month;
                Day = now.Day;
                Hour = now.Hour;
                Minute = now.Minute;
                Second = now.Second;
                MiliSecond = now.Millisecond;


                // These progress values are what Load copies back into GameG_CL15 before it reads
                // the rest of the file.
                Lap = lap;
                Turn = turn;
                SyahonNum = syahon;
                GameMode = gamemode;
                GameLevel = gamelevel;
            }
        }

    }
}
