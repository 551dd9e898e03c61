/*
 * Tracks what the mouse cursor is carrying on the map: a unit from a unit list, an item from a
 * NaiseiParam list, or a unit picked up from one part of a map point. Each SetData overload first
 * clears every field with Init and then starts one carry mode. DrawAndGetInput runs once per
 * frame: it draws the carried mark at the given position, and a left press switches the mode to
 * its LEAVE counterpart. The following call resets the mode to NO, so a caller reading GetCurMode,
 * GetCurSelectedUnitListNum or GetMapPointNum between the two calls sees the drop.
 */
using System.Collections.Generic;

namespace CL15
{
	//カーソルのステータス
	public class CursolUnitController
	{
		public enum TYPE
		{
            NO,
			SET,
			SET_NAISEI,
			SET_NAISEI_UNIT,		//防衛・輸送
			MOVE,					//set_nowの現在地からの移動 //入れ替えだと得が無い
			SET_LEAVE,				//カーソルが外に出た
			SET_LEAVE_NAISEI,
			SET_LEAVE_NAISEI_UNIT,
			MOVE_LEAVE,				//カーソルが外に出た
		}

		public enum UNIT_TYPE
        {
			NO,			//なし
            NORMAL,
            MAKOUSYOU,
			NAISEI,
            NAISEI_UNIT,
        }

		public enum POINT_DIRECTION
		{
			LEFT, RIGHT
		}

		//データ追加
		private TYPE SyoriType;

		//この２つで大体は事足りる
		private UNIT_TYPE UnitTypeForSet;
		/// <summary>
		/// Holds the unit number drawn in SET mode or the NAISEI_TYPE cast to int in the naisei
		/// modes; for MAKOUSYOU it is the list index itself.
		/// </summary>
		private int UnitNum_S_ForSet = CL15C.NOUNIT;
		/// <summary>
		/// Index into the list given to SetData, or -1 when nothing is carried.
		/// </summary>
		private int UListNum_ForSet = -1;							//10以降が、同時セットのものの基点となる

		/// <summary>
		/// Source map point index for MOVE; PoDir cast to int selects Unit[0] or Unit[1] of that
		/// point.
		/// </summary>
		private int PoNum = -1;
		private POINT_DIRECTION PoDir;


		public CursolUnitController()
        {

        }

		//描画
		public void DrawAndGetInput(int x, int y)
		{
			// LEAVE is cleared at the start of the call after the click, so it lasts exactly one
			// frame. Nothing is drawn in either of those frames, because the drawing switch has no
			// LEAVE cases.
			if ((SyoriType == TYPE.SET_LEAVE) || (SyoriType == TYPE.MOVE_LEAVE)
				|| (SyoriType == TYPE.SET_LEAVE_NAISEI) || (SyoriType == TYPE.SET_LEAVE_NAISEI_UNIT))
			{
				//場外に出した場合はリセット
				Init();
				SyoriType = TYPE.NO;
			}
			else if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.L) == Dd_LIB.BUTTONSTATUS.ON)
			{
				//左クリック
				switch (SyoriType)
				{
					case TYPE.SET:
						SyoriType = TYPE.SET_LEAVE;
						break;
					case TYPE.SET_NAISEI:
						SyoriType = TYPE.SET_LEAVE_NAISEI;
						break;
					case TYPE.SET_NAISEI_UNIT:
						SyoriType = TYPE.SET_LEAVE_NAISEI_UNIT;
						break;
					case TYPE.MOVE:
						SyoriType = TYPE.MOVE_LEAVE;
						break;
				}
			}

			switch (SyoriType)
			{
				case TYPE.SET:
					//移動先 //ユニット名表示
					CL16G.UMark.Draw(UnitNum_S_ForSet, x, y, -1, 255, false, null, -1, -1, UnitMark.FRONT_TEX.NO);
					break;
				case TYPE.MOVE:
					// MOVE reads the unit's number live from the source part instead of storing
					// it, so it always shows what is currently stationed there.
					int umark_num = GameG_CL15.MapPoList[PoNum].Unit[(int)PoDir].BaseUnitNum;
					CL16G.UMark.Draw(umark_num, x, y, -1, 255, false, null, -1, -1, UnitMark.FRONT_TEX.NO);
					break;
				case TYPE.SET_NAISEI:
					CL16G.UMark.DrawNaisei((NaiseiParam.NAISEI_TYPE)(UnitNum_S_ForSet), UnitMark.WAKU_TYPE.NO, x, y, 255);					//枠のタイプはできるだけ
					break;
				case TYPE.SET_NAISEI_UNIT:
					CL16G.UMark.DrawNaisei((NaiseiParam.NAISEI_TYPE)(UnitNum_S_ForSet), UnitMark.WAKU_TYPE.NO, x, y, 255);					//枠のタイプはできるだけ
					break;
			}
		}

		public TYPE GetCurMode()
        {
            return SyoriType;
        }

		/// <summary>
		/// Turns the cursor into map coordinates by subtracting the scroll offset. It then tests
		/// each used point's 86x75 box with strict bounds and returns the owner of the first match
		/// in list order. Example: a point at (100,200), scroll (-50,0) and cursor (80,210) give
		/// map (130,210), which lies inside that box.
		/// </summary>
		public int GetCursoledSeiryoku(int mapmove_x, int mapmove_y, List<MapPoint> polist)
		{
			//カーソル位置で地点を探す
			Microsoft.Xna.Framework.Point p = Dd_LIB.GV.P_Input.GetCurPoint();
			p.X = p.X - mapmove_x;
			p.Y = p.Y - mapmove_y;

			for (int i = 0; i < polist.Count; i++)
			{
				if ((polist[i].IsUse == true)
					&& (polist[i].Posi_X < p.X) && (p.X < polist[i].Posi_X + 86)
					&& (polist[i].Posi_Y < p.Y) && (p.Y < polist[i].Posi_Y + 75)
					)
				{
					return polist[i].CurSeiryoku;
				}
			}

			//地点が見つからなかった
			return -1;
		}

		public int GetMapPointNum()
        {
            return PoNum;
        }
		public POINT_DIRECTION GetMapPointPartNum()
		{
			return PoDir;
		}

		public UNIT_TYPE GetUnitTypeOfCurSelected()
		{
			return UnitTypeForSet;
		}

		/// <summary>
		/// For MAKOUSYOU the index is rebased so that list_num equal to CL15C.UNIT_MAKOUSYOU_START
		/// returns 10. Returns -1 for NO and MOVE, and for SET with a unit type other than NORMAL
		/// or MAKOUSYOU.
		/// </summary>
		public int GetCurSelectedUnitListNum()
		{
			if ((SyoriType == TYPE.SET) || (SyoriType == TYPE.SET_LEAVE))
			{
				if (UnitTypeForSet == UNIT_TYPE.NORMAL)
				{
					return UListNum_ForSet;
				}
				else if (UnitTypeForSet == UNIT_TYPE.MAKOUSYOU)
				{
					return UListNum_ForSet - CL15C.UNIT_MAKOUSYOU_START + 10;
				}
			}
			else if ((SyoriType == TYPE.SET_NAISEI) || (SyoriType == TYPE.SET_LEAVE_NAISEI)
				|| (SyoriType == TYPE.SET_NAISEI_UNIT) || (SyoriType == TYPE.SET_LEAVE_NAISEI_UNIT))
			{
				return UListNum_ForSet;
			}

			return -1;
		}

		public void End()
		{

		}

		//セット（メニュー画面から）
		public void Init()
		{
			SyoriType = TYPE.NO;
			// UnitTypeForSet resets to NORMAL, not NO, so MOVE and NO modes also report NORMAL
			// from GetUnitTypeOfCurSelected.
			UnitTypeForSet = UNIT_TYPE.NORMAL;
			UListNum_ForSet = -1;
			UnitNum_S_ForSet = CL15C.NOUNIT;

			PoNum = -1;
			PoDir = POINT_DIRECTION.LEFT;
		}

		/// <summary>
		/// For NORMAL, list_num must be a valid index into ulist because the unit number is read
		/// from it. For MAKOUSYOU ulist is not read. Any other utype still enters SET but keeps the
		/// reset index and unit values.
		/// </summary>
		public void SetData(UNIT_TYPE utype, List<UnitParam> ulist, int list_num)
		{
			//ユニット手配カーソルのセット
			//輸送ユニット以外
			Init();

			SyoriType = TYPE.SET;
			UnitTypeForSet = utype;

			if (utype == UNIT_TYPE.NORMAL)
			{
				UListNum_ForSet = list_num;
				UnitNum_S_ForSet = ulist[list_num].CurUnitNum;
			}
			else if (utype == UNIT_TYPE.MAKOUSYOU)
			{
				UListNum_ForSet = list_num;
				UnitNum_S_ForSet = list_num;
			}
		}

		public void SetData(NaiseiParam.NAISEI_TYPE ntype, List<NaiseiParam> nlist, int list_num)
		{
			Init();

			//防衛も統一
			if ((ntype == NaiseiParam.NAISEI_TYPE.BOUEI) || (ntype == NaiseiParam.NAISEI_TYPE.SYUBIHEI))
			{
				//同じユニットでも、ボリュームあり
				SyoriType = TYPE.SET_NAISEI_UNIT;

				//防衛・輸送
				UnitTypeForSet = UNIT_TYPE.NAISEI_UNIT;
				UnitNum_S_ForSet = (int)ntype;
				UListNum_ForSet = list_num;
			}
			else
			{
				SyoriType = TYPE.SET_NAISEI;

				UnitTypeForSet = UNIT_TYPE.NAISEI;
				UnitNum_S_ForSet = (int)ntype;
				UListNum_ForSet = list_num;
			}
		}

		/// <summary>
		/// Only the point and side are stored; the unit type stays at the NORMAL set by Init.
		/// </summary>
		public void SetData(int po_num, POINT_DIRECTION po_dir)
		{
			Init();
			PoNum = po_num;
			SyoriType = TYPE.MOVE;
			PoDir = po_dir;
		}
	}
}//namespace
