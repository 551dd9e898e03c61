/*
 * Holds the state of one game run in static fields and plays the opening and ending scenes. CL15C
 * supplies the counts and limits that size the arrays. Init resets a run. SetSyahon loads one map,
 * builds the faction list and the point list, and can place starting units. The player's defeats
 * go into per-map counters through GetBunus and CheckSeiryokuGekiha. ReviceGekihaAllData folds
 * those counters into cumulative totals, which GetCurRank and GetNextRank read, and AddLap clears
 * everything for the next lap. OpeningTask is a Task: MoveToOpening starts its fade-in, and Main_1
 * then steps a mode machine each call, draws the scene, and passes control to the SLG or title
 * screen when it finishes.
 */
using System;
using Dd_LIB;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Dd_LIB_SECOND;
namespace CL15
{
	/// <summary>
	/// Plain mutable statics that GameG_CL15 reads. UNIT_MAKOUSYOU_END + 1 = 23 sets the size of
	/// UnitList and Makousyou_SetStatus, and ITEM_NUM sets the size of ItemList.
	/// </summary>
	public static class CL15C
	{
		public static int NOUNIT = -1;
		
		public static int UNIT_BASIC_END = 2;
		public static int UNIT_NORMAL_END = 12;
		public static int UNIT_MAKOUSYOU_START = 13;
		public static int NAISEI_NUM = 5;
		public static int UNIT_MAKOUSYOU_END = 22;

		public static int COFFEE_BREAK_SYAHONNUM = -1;
		public static int MAX_COFFEE_BREAK_PHASENUM = 14;

		/// <summary>
		/// SetSyahon sets its id counter to this value minus 1 and increments it before each use,
		/// so the first area faction it creates gets id 48.
		/// </summary>
		public static int NUM_SEIRYOKU = 48;

		public static int LIMIT_MAXTURN = 100;

		public static int ITEM_NUM = 12;
		public static int ITEM_BUY_MAX = 2;
	}

	/// <summary>
	/// Shared global state. Init must run before GetExp, GetBunus or CalcBonum_Total, because
	/// ItemList and UnitList stay null until then.
	/// </summary>
	public static class GameG_CL15
	{
		public static int GameLevel = 2;

		public static GAMEMODE PlayMode = GAMEMODE.TOP;

		/// <summary>
		/// Stays -1 until SetSyahon stores a map index. GetExp and CalcBonum_Total use it as the
		/// row index into the MAPINFO table.
		/// </summary>
		public static int _CurSyahon = -1;
		public static int CurSyahon
		{
			get { return _CurSyahon; }
			set { _CurSyahon = value; }
		}

		/// <summary>
		/// GetBunus and CheckSeiryokuGekiha compare their first argument with this value, so they
		/// count only events caused by the player's side. Init does not set it.
		/// </summary>
		private static int _PlayerSeiryoku = -1;
		public static int PlayerSeiryoku
		{
			get { return _PlayerSeiryoku; }
			set { _PlayerSeiryoku = value; }
		}

		public static int CurLap = 0;
		public static int MaxTurn = 0;
		public static int CurTotalTurn = 0;
		public static int CurTurn = 0;
		public static int Seishin = 0;
		public static int CurMaryoku = 0;
		public static int MaxMaryoku = 0;
		public static int Search = 0;

		public static int CurHyouji = 0;
		public static int TempHyouji = -1;

		public static List<int> CanSelectSeiryoku = null;
		public static int CurSeiryoku = -1;

		public static int[] CanSelectSyahon = null;

		public static ItemParam[] ItemList = null;
		public static UnitParam[] UnitList = null;

		public static Point MapMove = Point.Zero;
		public static DsMap Map = null;
		public static List<MapPoint> MapPoList = null;
		public static List<SeiryokuParam> SeiryokuList = null;
		public static List<UnitKroikiri> KuroikiriList_ForSaveLoad = null;

		/// <summary>
		/// These are per-map counters. ReviceGekihaAllData adds them into the _All totals but does
		/// not clear them, so each call adds their current values again.
		/// </summary>
		public static int Gekiha_Unit = 0;
		public static int Gekiha_Seiryoku = 0;
		public static int Gekiha_Kuroikiri = 0;

		public static int Gekiha_Kuroikiri_All = 0;
		public static int Gekiha_Unit_All = 0;
		public static int Gekiha_Seiryoku_All = 0;

		public static int NumPoint_All = 0;

		public static List<List<int>> IsAreadyChoise_Event = null;

		public static int Makousyou_AreadySet = 0;
		public static List<int> Makousyou_SetStatus = null;

		public static bool IsBoss_Clear = false;

		/// <summary>
		/// Resets counters and rebuilds the arrays for a new run. InitForGameStart is called last,
		/// after all the lists exist.
		/// </summary>
		public static void Init()
		{
			CurLap = 1;
			CurTotalTurn = 1;
			CurTurn = 1;
			CurSyahon = -1;
			MaxTurn = 0;
			Seishin = 0;
			Gekiha_Unit = 0;
			Gekiha_Seiryoku = 0;
			Gekiha_Kuroikiri = 0;
			Gekiha_Unit_All = 0;
			Gekiha_Kuroikiri_All = 0;
			Gekiha_Seiryoku_All = 0;
			NumPoint_All = 0;
			Makousyou_AreadySet = 1;

			// Each ItemParam gets its own index for both constructor arguments.
			ItemList = new ItemParam[CL15C.ITEM_NUM];
			for (int i = 0; i < ItemList.Length; i++)
			{
				ItemList[i] = new ItemParam(i, i);
			}
			UnitList = new UnitParam[CL15C.UNIT_MAKOUSYOU_END + 1];	//待機ユニットの分も追加
			for (int i = 0; i < UnitList.Length; i++)
			{
				UnitList[i] = new UnitParam(i);

				// Units whose TYPE column is 2 start at level 0. CalcKoyouHP_Base gives such a
				// unit 0 until it levels up.
				if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, i) == 2)
				{
					UnitList[i].Lv = 0;
				}
			}

			// Five entries. Only index 0 starts at 1; the rest are 0.
			CanSelectSyahon = new int[5];
			for (int i = 0; i < CanSelectSyahon.Length; i++)
			{
				CanSelectSyahon[i] = 0;
			}
			CanSelectSyahon[0] = 1;

			KuroikiriList_ForSaveLoad = Func_InitKuroikiri();
			
			CL16G.TreasureCont.Init();

			if (CanSelectSeiryoku != null) CanSelectSeiryoku.Clear();
			CanSelectSeiryoku = new List<int>();
			// One 0 entry per SEIRYOKU row. CheckSeiryokuGekiha writes 0 back into this list for
			// factions it counts, but only when the id is below Count.
			for (int i = 0; i < CL15D.GetDataNum(CL15D.FORMAT.SEIRYOKU, 0); i++)
			{
				CanSelectSeiryoku.Add(0);
			}
			
			Makousyou_SetStatus = new List<int>();
			for (int i = 0; i < CL15C.UNIT_MAKOUSYOU_END + 1; i++)
			{
				Makousyou_SetStatus.Add(0);
			}

			CL16G.SLG_Main_Ref.InitForGameStart();
		}

		/// <summary>
		/// Builds everything for map syahon_num. The old Map and every old MapPoint get End before
		/// they are replaced. If isset_kuroikiri is false, the method returns after factions are
		/// set up and places no starting units.
		/// </summary>
		public static void SetSyahon(int syahon_num, bool isset_kuroikiri)
		{
			CurSyahon = syahon_num;

			if (Map != null) Map.End();
			Map = new DsMap("data/syahon/" + syahon_num.ToString(), "map_x", "_y", 512,
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.TEXNUM_X, syahon_num),
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.TEXNUM_Y, syahon_num));
			Map.SetCursolMoveLimit(
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_X_MIN, syahon_num),
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_Y_MIN, syahon_num),
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_X_MAX, syahon_num),
				CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_Y_MAX, syahon_num));
			// The view offset is the negated start position from the MAPINFO row.
			MapMove.X = -CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_X_INIT, syahon_num);
			MapMove.Y = -CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.POSI_Y_INIT, syahon_num);
			MaxTurn = CL15D.GetInt(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.MAX_TURN, syahon_num);

			if (SeiryokuList != null) SeiryokuList.Clear();
			// The list first gets one entry per SEIRYOKU row, so its ids are 0 to count-1. Area
			// factions are appended after these, with ids 48, 49 and so on.
			SeiryokuList = new List<SeiryokuParam>();
			int num_seiryoku = CL15D.GetDataNum(CL15D.FORMAT.SEIRYOKU, 0);
			for (int i = 0; i < num_seiryoku; i++)
			{
				SeiryokuList.Add(new SeiryokuParam(i));
			}

			if (MapPoList != null)
			{
				for (int i = 0; i < MapPoList.Count; i++)
				{
					MapPoList[i].End();
				}
				MapPoList.Clear();
			}
			int point_num = CL15D.GetDataNum(CL15D.FORMAT.MAP, syahon_num);
			MapPoList = new List<MapPoint>();
			for (int i = 0; i < point_num; i++)
			{
				MapPoList.Add(new MapPoint(syahon_num, i));
			}

			//地方を勢力化
			int is_seiryoku = CL15C.NUM_SEIRYOKU - 1;	//地方点は勢力48からスタート
			int area_num = CL15D.GetDataNum(CL15D.FORMAT.MAP, syahon_num);
			// Maps an area number to the faction id it was given; -1 means none yet. Area numbers
			// index this array directly, so they must be below 70.
			int[] is_use_area = new int[70];
			bool is_soto_ex = false;
			for (int i = 0; i < is_use_area.Length; i++) is_use_area[i] = -1;
			for (int i = 0; i < area_num; i++)
			{
				// Only points that are not marked NOUSE "1" and have no faction are assigned one.
				// Example: unassigned points in areas 3, 3 and 5 get 48, 48 and 49.
				if (CL15D.GetString(CL15D.FORMAT.MAP, syahon_num, DMAP.NOUSE, i) != "1" && MapPoList[i].CurSeiryoku == -1)
				{
					int tar_area = CL15D.GetInt(CL15D.FORMAT.MAP, syahon_num, DMAP.AREA, i);
					if (tar_area != -1)	//通常点
					{
						if (is_use_area[tar_area] == -1)	//その地方のフラグがなければ
						{
							is_seiryoku++;
							is_use_area[tar_area] = is_seiryoku;
							SeiryokuList.Add(new SeiryokuParam(is_seiryoku));
						}
					}
					else //外地点
					{
						if (!is_soto_ex)
						{
							is_soto_ex = true;
						}
					}

					// A point takes its own area's faction. An outside point (area -1) takes
					// whatever faction id was most recently assigned, -1+47 = 47 if none has been
					// assigned yet. The separate outside faction added below is only appended to
					// the list and is not assigned to these points here.
					MapPoList[i].CurSeiryoku = (tar_area != -1) ? is_use_area[tar_area] : is_seiryoku;
				}
			}

			//勢力の勢力外地点化
			if (is_soto_ex)
			{
				// If any outside point was seen, one more faction is appended after all area
				// factions. Example: after 48 and 49, it gets 50.
				is_seiryoku++;
				SeiryokuList.Add(new SeiryokuParam(is_seiryoku));
			}

			//勢力の有効資材設定
			for (int i = 0; i < SeiryokuList.Count; i++)
			{
				// Runs on every entry, including the factions just appended.
				SeiryokuList[i].InitYuukou();
			}

			//ユニットの初期化
			if (!isset_kuroikiri) return;
			// Each point has two starting unit slots. The TYPE and HP columns for slot j sit at
			// INIT_UNIT1_TYPE + 2j and INIT_UNIT1_HP + 2j, so slot 1 reads the columns two past
			// slot 0's. A slot with NOUNIT (-1) is skipped, and every placed unit takes the
			// point's current faction.
			for (int i = 0; i < area_num; i++)
			{
				if (CL15D.GetString(CL15D.FORMAT.MAP, syahon_num, DMAP.NOUSE, i) != "1")
				{
					for (int j = 0; j < 2; j++)	//最初の部隊は2つ
					{
						int unit_num = CL15D.GetInt(CL15D.FORMAT.MAP, syahon_num, (int)DMAP.INIT_UNIT1_TYPE + j * 2, i);
						int unit_hp = CL15D.GetInt(CL15D.FORMAT.MAP, syahon_num, (int)DMAP.INIT_UNIT1_HP + j * 2, i);
						if (unit_num != CL15C.NOUNIT)
						{
							CL16G.MapPoCont.SetUnit(i, j,
								unit_num, unit_hp, false, MapPoList[i].CurSeiryoku, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the faction list and ends every map point. It does not end Map; End does that.
		/// </summary>
		public static void UnloadSyahon()
		{
			if (SeiryokuList != null) SeiryokuList.Clear();
			if (MapPoList != null)
			{
				for (int i = 0; i < MapPoList.Count; i++)
				{
					MapPoList[i].End();
				}
				MapPoList.Clear();
			}
			IsBoss_Clear = false;
		}

		/// <summary>
		/// Creates units only for maps 2 and 4. It uses points that are not NOUSE 1 and whose
		/// SEIRYOKU_INIT is -1. Each unit's id is ret.Count at the time it is added, so ids run 0,
		/// 1, 2 and so on across both maps. Current HP and max HP start equal.
		/// </summary>
		public static List<UnitKroikiri> Func_InitKuroikiri()
		{
			List<UnitKroikiri> ret = new List<UnitKroikiri>();

			int syahon = 0;
			int area_num = 0;

			int unit_num = -1;

			syahon = 2;
			area_num = CL15D.GetDataNum(CL15D.FORMAT.MAP, syahon);
			for (int j = 0; j < area_num; j++)
			{
				if (CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.NOUSE, j) != 1 &&
					CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.SEIRYOKU_INIT, j) == -1)
				{
					// On map 2 every qualifying point gets a unit, with a random type drawn
					// between 23 and 26 and HP of 50 plus a random offset between -20 and 20.
					unit_num = DdFunc.GetRandomNum(23, 26);
					int hp = 50 + DdFunc.GetRandomNum(-20, 20);
					ret.Add(new UnitKroikiri(ret.Count,
						unit_num, hp, hp, UnitKroikiri.KUROIKIRI_TYPE.STATIC,
						1, syahon, j, 0));
				}
			}

			//二次から出てくる
			syahon = 4;
			area_num = CL15D.GetDataNum(CL15D.FORMAT.MAP, syahon);
			for (int j = 0; j < area_num; j++)
			{
				if (CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.NOUSE, j) != 1 &&
					CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.SEIRYOKU_INIT, j) == -1)
				{
					// On map 4 a point gets a unit only when GetRandomTrue(66) returns false. Its
					// HP is 150 plus a random offset between -40 and 40.
					if (!DdFunc.GetRandomTrue(66))
					{
						unit_num = DdFunc.GetRandomNum(26, 28);
						int hp = 150 + DdFunc.GetRandomNum(-40, 40);
						ret.Add(new UnitKroikiri(ret.Count,
							unit_num, hp, hp, UnitKroikiri.KUROIKIRI_TYPE.STATIC,
							1, syahon, j, 0));
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Passes the current map index and point list to each entry. KuroikiriList_ForSaveLoad
		/// must already have been built by Init or AddLap.
		/// </summary>
		public static void Func_UpdateKuroikiri_List()
		{
			for (int i = 0; i < KuroikiriList_ForSaveLoad.Count; i++)
			{
				KuroikiriList_ForSaveLoad[i].UpdateListData(CurSyahon, MapPoList);
			}
		}

		public static void ReviceGekihaAllData(int num_point)
		{
			Gekiha_Seiryoku_All += Gekiha_Seiryoku;
			Gekiha_Unit_All += Gekiha_Unit;
			Gekiha_Kuroikiri_All += Gekiha_Kuroikiri;

			NumPoint_All += num_point;
		}

		/// <summary>
		/// Does nothing unless the player caused the defeat. A unit with TYPE 3 adds 1 to
		/// Gekiha_Kuroikiri and adds to Seishin 2 plus the Maryoku_Shinzui item value truncated to
		/// int. Any other unit type adds 1 to Gekiha_Unit.
		/// </summary>
		public static void GetBunus(int base_seiryoku, int tar_seiryoku, int gekiha_unit_snum)
		{
			if (base_seiryoku != PlayerSeiryoku) return;
			if (CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, gekiha_unit_snum) == 3)
			{
				Gekiha_Kuroikiri++;
				Seishin += 2;
				Seishin += (int)ItemList[(int)ItemParam.ITEM_NAME.Maryoku_Shinzui].ItemSyoriCalc();
			}
			else
			{
				Gekiha_Unit++;
			}
		}

		/// <summary>
		/// Counts a faction as defeated only when no map point still belongs to it. It then adds 1
		/// to Gekiha_Seiryoku and 2 to Seishin.
		/// </summary>
		public static void CheckSeiryokuGekiha(int base_seiryoku, int tar_seiryoku)
		{
			if (base_seiryoku != PlayerSeiryoku) return;
			for (int i = 0; i < MapPoList.Count; i++)
			{
				if (MapPoList[i].CurSeiryoku == tar_seiryoku) return;
			}
			Gekiha_Seiryoku++;
			Seishin += 2;

			//プレイヤーに統合可能な勢力か詠唱のため
			if(tar_seiryoku < CanSelectSeiryoku.Count)
				CanSelectSeiryoku[tar_seiryoku] = 0;
		}

		

		/// <summary>
		/// Gives experience only when tar_seiryoku equals player_seiryoku.
		/// </summary>
		public static void GetExp(
			int syahon, int tar_seiryoku, int player_seiryoku, int unit_snum, int exp, int type)
		{
			if (tar_seiryoku != player_seiryoku) return;
			string battle_type = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.BATTLE_TYPE, unit_snum);

			bool is_levelup = false;
			int syuturyoku = exp;
			// Three rates are multiplied together: the faction's UNIT_BONUS, the map's EXP_BONUS
			// and the Kenjya_No_Hai item value. The cast truncates, so exp 50 at a product of 1.2
			// gives 60.
			float maryoku_bonus = CL15D.GetFloat(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.UNIT_BONUS, player_seiryoku);
			maryoku_bonus *= CL15D.GetFloat(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.EXP_BONUS, CurSyahon);
			maryoku_bonus *= ItemList[(int)ItemParam.ITEM_NAME.Kenjya_No_Hai].ItemSyoriCalc();
			syuturyoku = (int)(syuturyoku * maryoku_bonus);

			int chara_type = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, unit_snum);
			// Higher levels lower the gain. For types other than 2 the factor is 100/(10*Lv + 90):
			// 1 at Lv 1 and 0.5 at Lv 11, so 60 becomes 30. For type 2 the factor is
			// 100/(10*(Lv-4) + 100): 1 at Lv 4 and 0.5 at Lv 14.
			if (chara_type == 2)
			{//マーチトランス
				syuturyoku = (int)(syuturyoku * (100.0f / (((UnitList[unit_snum].Lv - 4) * 10) + 100.0f)));
			}
			else
			{
				syuturyoku = (int)(syuturyoku * (100.0f / ((UnitList[unit_snum].Lv * 10) + 90.0f)));
			}

			// Every qualifying call gives at least 1 exp, even when truncation gives 0.
			if (syuturyoku < 1)
			{
				syuturyoku = 1;
			}
			UnitList[unit_snum].Exp += syuturyoku;
			// The loop allows several levels from one gain. Example: Exp 90 + 30 = 120 gives one
			// level and leaves Exp at 20. Lv stops at 99, but Exp still drops by 100 on each pass.
			while (UnitList[unit_snum].Exp >= 100)
			{
				UnitList[unit_snum].Exp -= 100;
				UnitList[unit_snum].Lv++;
				if (UnitList[unit_snum].Lv > 99)
				{
					UnitList[unit_snum].Lv = 99;
				}

				is_levelup = true;
			}

			// Recomputed after every gain, whether or not a level was gained.
			CalcKoyouHP_Base(unit_snum);

			if (is_levelup)
			{
				CL16G.MI.SetInfoWakuMessage(UnitList[unit_snum].Name + "のレベルが向上しました。", false);
				CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.LEVEL_UP);
			}
		}
		public static void GetExp(int syahon, string heisyu, int player_seiryoku, int exp, int type)
		{
		}

		/// <summary>
		/// Starts the next lap. CurLap stops at 99. Unlike Init, turns restart at 0 here. UnitList
		/// and ItemList are kept, while the per-lap counters, Makousyou_SetStatus and the Kuroikiri
		/// list are reset or rebuilt.
		/// </summary>
		public static void AddLap()
		{
			CurLap++;
			if (CurLap > 99) CurLap = 99;
			CurTotalTurn = 0;
			CurTurn = 0;

			Seishin = 0;
			NumPoint_All = 0;
			Gekiha_Kuroikiri = 0;
			Gekiha_Kuroikiri_All = 0;
			Gekiha_Seiryoku = 0;
			Gekiha_Seiryoku_All = 0;
			Gekiha_Unit = 0;
			Gekiha_Unit_All = 0;

			for (int i = 0; i < Makousyou_SetStatus.Count; i++)
			{
				Makousyou_SetStatus[i] = 0;
			}

			KuroikiriList_ForSaveLoad = Func_InitKuroikiri();
		}

		/// <summary>
		/// Examples: type 0 at Lv 5 gives 12 and type 1 at Lv 5 gives 16. Type 2 gives 20 at Lv 1,
		/// 80 at Lv 11 and 85 at Lv 12, so the step drops from 6 to 5 after Lv 11. Other types
		/// leave the value unchanged.
		/// </summary>
		public static void CalcKoyouHP_Base(int unit_snum)
		{
			int chara_type = CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, unit_snum);
			switch (chara_type)
			{
				case 0://通常
					UnitList[unit_snum].Koyou_HP_Base = (UnitList[unit_snum].Lv - 1) * 3;
					break;
				case 1://漢
					UnitList[unit_snum].Koyou_HP_Base = (UnitList[unit_snum].Lv - 1) * 4;
					break;
				case 2://マーチトランス
					if (UnitList[unit_snum].Lv <= 0) UnitList[unit_snum].Koyou_HP_Base = 0;
					else if (UnitList[unit_snum].Lv <= 11)
					{
						UnitList[unit_snum].Koyou_HP_Base = 20 + (UnitList[unit_snum].Lv - 1) * 6;
					}
					else
					{
						UnitList[unit_snum].Koyou_HP_Base = 80 + (UnitList[unit_snum].Lv - 11) * 5;
					}
					break;
			}
		}

		/// <summary>
		/// Each of the three rates adds only its difference from 1, because the sum has 2 taken
		/// off. Example: map 1.2, faction 1.0 and item value 0 give a rate of 1.2. Then 30 points
		/// give 18, 10 units give 9, 2 factions give 7 and 4 Kuroikiri give 2, for a total of 36.
		/// </summary>
		public static int CalcBonum_Total()
		{
			float maryoku_bonus = CL15D.GetFloat(CL15D.FORMAT.MAPINFO, 0, DMAPINFO.MARYOKU_BONUS, CurSyahon);
			float seirkyu_bonus = CL15D.GetFloat(CL15D.FORMAT.SEIRYOKU, 0, DSEIRYOKU.MARYOKU_BONUS, PlayerSeiryoku);
			int num_point = CL16G.SLG_Main_Ref.GetPointNum(PlayerSeiryoku);
			float item_rate = 1 + 0.3f * ItemList[(int)ItemParam.ITEM_NAME.Nenki_No_Haitta_Hue].ItemSyoriCalc();	//魔力上昇
			float bonus_rate = maryoku_bonus + seirkyu_bonus + item_rate - 2;
			
			return CalcBonus_Kyoten(num_point, bonus_rate) +
				CalcBonus_GekihaUnit(Gekiha_Unit, bonus_rate) +
				CalcBonus_GekihaSeiryoku(Gekiha_Seiryoku, bonus_rate) +
				CalcBonus_GekihaKuroikiri(Gekiha_Kuroikiri, bonus_rate);
		}

		public static int CalcBonus_Kyoten(int num_point, float s_bonusrate)
		{
			// The integer division runs first, so 31 points count as 15. This part and the unit
			// part stop at 99; the faction and Kuroikiri parts have no cap.
			int bonus = (int)((num_point / 2) * s_bonusrate);
			if (bonus < 100)
			{
				return bonus;
			}
			else
			{
				return 99;
			}
		}
		public static int CalcBonus_GekihaUnit(int num_gekihaunit, float s_bonusrate)
		{
			int bonus = (int)(num_gekihaunit * 0.75f * s_bonusrate);
			if (bonus < 100)
			{
				return bonus;
			}
			else
			{
				return 99;
			}
		}
		public static int CalcBonus_GekihaSeiryoku(int num_gekiha_seiryoku, float s_bonusrate)
		{
			return (int)(num_gekiha_seiryoku * s_bonusrate * 3);
		}
		public static int CalcBonus_GekihaKuroikiri(int num_gekiha_kuroikiri, float s_bonusrate)
		{
			return (int)(num_gekiha_kuroikiri * s_bonusrate * 0.5f);
		}

		/// <summary>
		/// Returns how many more cumulative defeats are needed to leave cur_rank, using the same
		/// thresholds as GetCurRank. Example: type 1, rank 4 and 60 units give 15. It returns -1
		/// for rank 1, for an unknown type, or when the count already meets the threshold.
		/// </summary>
		public static int GetNextRank(int type, int cur_rank)
		{
			switch (type)
			{
				case 0:
					if (cur_rank == 5 && 5 > Gekiha_Kuroikiri_All) return 5 - Gekiha_Kuroikiri_All;
					if (cur_rank == 4 && 15 > Gekiha_Kuroikiri_All) return 15 - Gekiha_Kuroikiri_All;
					if (cur_rank == 3 && 30 > Gekiha_Kuroikiri_All) return 30 - Gekiha_Kuroikiri_All;
					if (cur_rank == 2 && 50 > Gekiha_Kuroikiri_All) return 50 - Gekiha_Kuroikiri_All;
					break;
				case 1:
					if (cur_rank == 6 && 25 > Gekiha_Unit_All) return 25 - Gekiha_Unit_All;
					if (cur_rank == 5 && 50 > Gekiha_Unit_All) return 50 - Gekiha_Unit_All;
					if (cur_rank == 4 && 75 > Gekiha_Unit_All) return 75 - Gekiha_Unit_All;
					if (cur_rank == 3 && 100 > Gekiha_Unit_All) return 100 - Gekiha_Unit_All;
					if (cur_rank == 2 && 125 > Gekiha_Unit_All) return 125 - Gekiha_Unit_All;
					break;
				case 2:
					if (cur_rank == 6 && 10 > Gekiha_Seiryoku_All) return 10 - Gekiha_Seiryoku_All;
					if (cur_rank == 5 && 20 > Gekiha_Seiryoku_All) return 20 - Gekiha_Seiryoku_All;
					if (cur_rank == 4 && 30 > Gekiha_Seiryoku_All) return 30 - Gekiha_Seiryoku_All;
					if (cur_rank == 3 && 40 > Gekiha_Seiryoku_All) return 40 - Gekiha_Seiryoku_All;
					if (cur_rank == 2 && 50 > Gekiha_Seiryoku_All) return 50 - Gekiha_Seiryoku_All;
					break;
			}

			return -1;
		}

		/// <summary>
		/// Returns the largest, that is the worst, of the three ranks, or 0 once IsBoss_Clear is
		/// set. Example: 20 Kuroikiri give 3, 130 units give 1 and 5 factions give 6, so the result
		/// is 6. The Kuroikiri rank starts at 5; the other two start at 6.
		/// </summary>
		public static int GetCurRank()
		{
			if (IsBoss_Clear) return 0;
			int rank_kuroikiri = 5;
			if (5 <= Gekiha_Kuroikiri_All && Gekiha_Kuroikiri_All < 15) rank_kuroikiri = 4;
			else if (15 <= Gekiha_Kuroikiri_All && Gekiha_Kuroikiri_All < 30) rank_kuroikiri = 3;
			else if (30 <= Gekiha_Kuroikiri_All && Gekiha_Kuroikiri_All < 50) rank_kuroikiri = 2;
			else if (50 <= Gekiha_Kuroikiri_All) rank_kuroikiri = 1;

			int rank_unit = 6;
			if (50 > Gekiha_Unit_All && Gekiha_Unit_All >= 25) rank_unit = 5;
			else if (75 > Gekiha_Unit_All && Gekiha_Unit_All >= 50) rank_unit = 4;
			else if (100 > Gekiha_Unit_All && Gekiha_Unit_All >= 75) rank_unit = 3;
			else if (125 > Gekiha_Unit_All && Gekiha_Unit_All >= 100) rank_unit = 2;
			else if (Gekiha_Unit_All >= 125) rank_unit = 1;

			int rank_seiryoku = 6;
			if (20 > Gekiha_Seiryoku_All && Gekiha_Seiryoku_All >= 10) rank_seiryoku = 5;
			else if (30 > Gekiha_Seiryoku_All && Gekiha_Seiryoku_All >= 20) rank_seiryoku = 4;
			else if (40 > Gekiha_Seiryoku_All && Gekiha_Seiryoku_All >= 30) rank_seiryoku = 3;
			else if (50 > Gekiha_Seiryoku_All && Gekiha_Seiryoku_All >= 40) rank_seiryoku = 2;
			else if (Gekiha_Seiryoku_All >= 50) rank_seiryoku = 1;

			int ret = rank_kuroikiri;
			if (ret < rank_unit) ret = rank_unit;
			if (ret < rank_seiryoku) ret = rank_seiryoku;

			return ret;
		}

		/// <summary>
		/// Ends only the Map.
		/// </summary>
		public static void End()
		{
			if (Map != null) Map.End();
		}
	}

	/// <summary>
	/// MainFunc holds two entries: Wait_0, which does nothing, and Main_1. MoveToOpening sets
	/// FuncNumber to 1, and both fade-outs set it back to 0.
	/// </summary>
	public class OpeningTask : Task
	{
		public Mode CurMode;
		public enum Mode
		{
			FADEIN,
			INITWAIT,
			MAIN_DRAW_OP,
			MAIN_DRAW_ED,
			FADEOUT_OP,
			FADEOUT_ED,
		}

		public Type_Opening Type_OP;
		public enum Type_Opening
		{
			OPENING,
			ENDING,
		}

		/// <summary>
		/// Holds accumulated seconds. In the opening it sets the scroll position; in the ending it
		/// times one message and restarts at 0 for each message.
		/// </summary>
		float Timer;

		Tex2D TownBackTex;
		Tex2D TownBackTex_Ending;
		Tex2D FadeinWhiteTex;
		Tex2D[] TitleBackTex;
		Tex2D MessageBackTex;
		Tex2D[] MessageTex;
		Tex2D MessageTex_Ending;
		Tex2D TitleTex;

		int LastMessageNum;
		float LastMessageAlpha;

		/// <summary>
		/// The alpha of the full-screen overlay drawn last. It falls from 255 to 0 in FADEIN and
		/// rises back to 255 in either fade-out. MoveToOpening does not reset it, but each fade-out
		/// leaves it at 255, so the next run also starts opaque.
		/// </summary>
		int FadeinAlpha = 255;	//真っ暗からフェードイン
		float InitWaitTimer;

		/// <summary>
		/// Loads all textures once. Each of the two opening message textures has 32 vertex slots,
		/// 32 px apart, giving 64 line slots, of which Main_1 uses 44. The ending texture has 4
		/// slots, 256 px apart.
		/// </summary>
		public OpeningTask()
		{
			this.MainFunc = new taskMainFunc[2];
			this.MainFunc[0] = new taskMainFunc(Wait_0);
			this.MainFunc[1] = new taskMainFunc(Main_1);
			
			this.TownBackTex = new Tex2D(1, "data/tex/Event/OpeningBack.png", 1024, 1024, 0, 0, 1024, 1024);
			this.TownBackTex.SetTexUV(0, 0, 0, 1024, 1024);

			this.TownBackTex_Ending = new Tex2D(1, "data/tex/Event/EndingBack.png", 1024, 1024, 0, 0, 1024, 1024);
			this.TownBackTex_Ending.SetTexUV(0, 0, 0, 1024, 1024);

			this.FadeinWhiteTex = new Tex2D(0, 1, 0, 0, 1024, 1024);
			this.FadeinWhiteTex.SetTexUV(0, 281, 0, 4, 4);//センターの色で統一

			this.TitleBackTex = new Tex2D[2];
			this.TitleBackTex[0] = new Tex2D(0, 1, 50, 50, 1024, 32);
			this.TitleBackTex[0].SetTexUV(0, 0, 32 * 24, 1024, 32);
			this.TitleBackTex[1] = new Tex2D(0, 1, 50, 50 + 32, 1024, 16);
			this.TitleBackTex[1].SetTexUV(0, 0, 32 * 24, 1024, 16);

			this.MessageBackTex = new Tex2D(0, 1, 0, 0, 1024, 32);//余白あるけど大丈夫
			this.MessageBackTex.SetTexUV(0, 0, 32 * 25 + 10, 1024, 32);

			this.TitleTex = new Tex2D(0, 1, 82, 50 + 7, 1024, 64);
			this.TitleTex.SetTexUV(0, 0, 32 * 26 + 10, 1024, 64);

			this.MessageTex = new Tex2D[2];
			for (int i = 0; i < 2; i++)
			{
				this.MessageTex[i] = new Tex2D(32, "data/tex/Event/OPMes"+i.ToString()+".png", 1024, 1024, 0, 0, 1024, 32);
				for (int j = 0; j < 32; j++)
				{
					this.MessageTex[i].SetTexUV(j, 0, 32 * j, 1024, 32);
				}
			}
			this.MessageTex_Ending = new Tex2D(4, "data/tex/Event/EDMes0.png", 1024, 1024, 0, 0, 1024, 256);
			for (int i = 0; i < 4; i++)
			{
				this.MessageTex_Ending.SetTexUV(i, 0, 256 * i, 1024, 256);
			}
		}

		public void Wait_0()
		{
			
		}

		/// <summary>
		/// Each call first advances the current mode, then draws from back to front: background,
		/// message bands, title, text and finally the overlay.
		/// </summary>
		public void Main_1()
		{
			switch (this.CurMode)
			{
				case Mode.FADEIN:
					// Falling 500 per second, the alpha goes from 255 to below 0 in about 0.51 s.
					this.FadeinAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 500);
					if (this.FadeinAlpha < 0)
					{
						this.FadeinAlpha = 0;
						this.CurMode = Mode.INITWAIT;
					}
					break;
				case Mode.INITWAIT:
					this.InitWaitTimer += GV.P_Timer.GetDeltaTime();
					if (this.InitWaitTimer >= 1)	//1秒待つ
					{
						this.InitWaitTimer = 0;
						if (this.Type_OP == Type_Opening.OPENING)
						{
							this.CurMode = Mode.MAIN_DRAW_OP;
						}
						else
						{
							this.CurMode = Mode.MAIN_DRAW_ED;
						}
					}
					break;
				case Mode.MAIN_DRAW_OP:
					// Holding the button advances the timer 25 times faster. At normal speed the
					// opening ends after 80 s.
					if (GV.P_Input.GetButtonData(BUTTONDATA.S_5_L_1) != BUTTONSTATUS.PRESS)
					{
						this.Timer += GV.P_Timer.GetDeltaTime();
					}
					else
					{
						this.Timer += GV.P_Timer.GetDeltaTime() * 25;
					}

					if (Timer > 80)
					{
						this.CurMode = Mode.FADEOUT_OP;
					}
					break;
				case Mode.MAIN_DRAW_ED:
					this.Timer += GV.P_Timer.GetDeltaTime();

					// Alpha rises from 0 to 255 over 0.5 s, holds until 3 s, then falls over 0.5 s
					// (127.5 at 3.25 s). After that the next message starts. Once four messages
					// are done, LastMessageNum is set back to 3 so the drawn slot stays within 0
					// to 3.
					if (Timer < 0.5f)
					{
						this.LastMessageAlpha = 255 * Timer * 2;
					}
					else if (Timer < 3)
					{
						this.LastMessageAlpha = 255;
					}
					else if (Timer < 3.5f)
					{
						this.LastMessageAlpha = 255 - ((Timer - 3) * 510);
					}
					else
					{
						this.LastMessageAlpha = 0;
						this.LastMessageNum++;
						this.Timer = 0;
						if (this.LastMessageNum >= 4)
						{
							this.CurMode = Mode.FADEOUT_ED;
							this.LastMessageNum = 3;


						}
					}
					break;
				case Mode.FADEOUT_OP:
					if (GV.P_Input.GetButtonData(BUTTONDATA.S_5_L_1) != BUTTONSTATUS.PRESS)
					{
						this.Timer += GV.P_Timer.GetDeltaTime();
					}
					else
					{
						this.Timer += GV.P_Timer.GetDeltaTime() * 25;
					}

					// The overlay rises at 200 per second, so it reaches 255 from 0 in about 1.3
					// s. Timer keeps advancing, so the text keeps scrolling under the fade.
					this.FadeinAlpha += (int)(GV.P_Timer.GetDeltaTime() * 200);
					if (this.FadeinAlpha > 255)
					{
						this.FadeinAlpha = 255;
						this.FuncNumber = 0;
						CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.SELECT_SYAHON, 0, true, false);
					}
					break;
				case Mode.FADEOUT_ED:
					this.Timer += GV.P_Timer.GetDeltaTime() * 25;
					this.FadeinAlpha += (int)(GV.P_Timer.GetDeltaTime() * 200);
					if (this.FadeinAlpha > 255)
					{
						this.FadeinAlpha = 255;
						this.FuncNumber = 0;
						CL16G.Title_Ref.MoveToTitle();
					}
					break;
			}

			// In the ending the message bands move up 50 px, so the first band is at y 64 instead
			// of 114.
			int y_add = 0;
			if (this.Type_OP == Type_Opening.OPENING)
			{
				this.TownBackTex.Draw();
				for (int i = 0; i < this.TitleBackTex.Length; i++)
				{
					this.TitleBackTex[i].Draw(194);//背景幅より大きいやつはテクスチャがだめっぽい
				}
			}
			else
			{
				this.TownBackTex_Ending.Draw();
				y_add = -50;
			}
			// Sixteen semi-transparent bands, 32 px apart.
			for(int i=0; i<16; i++)
			{
				this.MessageBackTex.Draw(50, 114 + (i * 32) + y_add, 160);
			}

			if (this.Type_OP == Type_Opening.OPENING)
			{
				this.TitleTex.Draw();
			}

			if (this.Type_OP == Type_Opening.OPENING)
			{
				for (int i = 0; i < 44; i++)
				{
					int cur_use_tex_num = i / 32;
					int cur_x_use_tex = i % 32;

					int x_add = 0;
					int msg_alpha = 255;
					int msg_y = (int)(150 + (i * 26) - this.Timer * 8);

					// Lines fade near the top edge. At y=150 the full 255 is kept, and by 140
					// the alpha is down to 5; above that the line is not drawn.
					if (msg_y < 150)
					{
						msg_alpha = 255 - ((150 - msg_y) * 25);

					}
					else if (msg_y > 565)
					{
						// The bottom edge fades the same way: alpha 255 at y 565 and 5 at y 575.
						msg_alpha = 255 - ((msg_y - 565) * 25);
					}

					if (msg_alpha > 0)
					{
						this.MessageTex[cur_use_tex_num].ChangeUseVertexNum(cur_x_use_tex);
						this.MessageTex[cur_use_tex_num].Draw(70 + x_add, msg_y, msg_alpha);
					}
				}
			}
			else
			{
				this.MessageTex_Ending.ChangeUseVertexNum(this.LastMessageNum);
				this.MessageTex_Ending.Draw(180, 220, (int)this.LastMessageAlpha);
			}

			// Drawn last so it covers everything else during the fades.
			FadeinWhiteTex.Draw(this.FadeinAlpha);
		}

		/// <summary>
		/// オープニング（エンディング）モード移行処理
		/// </summary>
		/// <param name="isinit">true:ニューゲーム</param>
		public void MoveToOpening(bool isinit, bool isending)
		{
			// Passing true for isinit resets the whole run before the opening plays. Either way
			// the timer, message index and mode restart at FADEIN.
			if(isinit)
				GameG_CL15.Init();

			if (isending)
			{
				this.Type_OP = Type_Opening.ENDING;
				CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.ENDING, true);
			}
			else
			{
				this.Type_OP = Type_Opening.OPENING;
				CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.OPENING, true);
			}

			this.FuncNumber = 1;
			this.Timer = 0;
			this.LastMessageAlpha = 0;
			this.LastMessageNum = 0;
			this.CurMode = Mode.FADEIN;
		}

		/// <summary>
		/// Releases every texture loaded in the constructor, then calls the base End.
		/// </summary>
		public override void End()
		{
			DdFunc.End(this.TownBackTex);
			DdFunc.End(this.TownBackTex_Ending);
			DdFunc.End(this.TitleBackTex);
			DdFunc.End(this.MessageBackTex);
			DdFunc.End(this.FadeinWhiteTex);
			DdFunc.End(this.TitleTex);
			DdFunc.End(this.MessageTex);
			DdFunc.End(this.MessageTex_Ending);

			base.End();
		}
	}

}
