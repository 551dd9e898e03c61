/*
 * Holds one map point: its position, owner (CurSeiryoku), two unit slots, four link entries, and
 * values the enemy AI computes. The constructor reads static data from the CL15D MAP table for a
 * syahon, and Save/Load persist only the changing fields. The AI results depend on call order.
 * CalcPointPower must run on every point first. CalcPointPower_WithSurround must then run on every
 * point, because CheckSurrounding reads the neighbours' WithSurround values. Only after
 * CheckSurrounding are CalcImportanceForUnitSet and CalcImportanceForAttack valid, since both read
 * the per-link ratios and IsNextEnemyPoint it sets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CL15
{
	public class MapPoint : IDisposable
	{
		public int Posi_X;
		public int Posi_Y;

		/// <summary>
		/// False when the data's NOUSE column is 1; cursor hit tests and CheckSurrounding skip such
		/// points.
		/// </summary>
		public bool IsUse = true;

		/// <summary>
		/// Used as an index into the SeiryokuParam list in CheckSurrounding and compared with
		/// GameG_CL15.PlayerSeiryoku.
		/// </summary>
		public int CurSeiryoku = -1;

		/// <summary>
		/// Two slots indexed 0 and 1, which matches the int value of
		/// CursolUnitController.POINT_DIRECTION.
		/// </summary>
		public UnitParam[] Unit;

		/// <summary>
		/// Always holds exactly four entries, each a point index or -1; links to points marked
		/// NOUSE are stored as -1.
		/// </summary>
		public List<int> NextPointNum;

		public int Hatten;
		public int Kaihatsu;

		public int DataSNum = -1;
		public int Guard = 100;

		//AI
		public int[] Enemy_PointPartPower;
		/// <summary>
		/// -1 when both slots are empty, otherwise the sum of the slots' HP, scaled by the level
		/// rate on the player's points.
		/// </summary>
		public int Enemy_PointPower = -1;
		public int Enemy_PointPower_WithSurround = -1;	//護送を考えた場合の数値
		public bool IsNextEnemyPoint;
		public float Enemy_ImportanceForUnitSet;
		public float Enemy_ImportanceForAttackPoint;
		public int Enemy_AttackTargetPoint = -1;
		public int Enemy_AttackTargetPointPart = -1;
		public int[] Enemy_AttackBasePointPart;	//攻撃する場合の基点パート
		public float[] Enemy_PowerRatio_Surrond;	//右から順番に0123 周囲４拠点
		public float NeedDiffenceRatio;			//自国 - この地点の敵国値。これが大きいほど攻守ともに不利。+,-両方あり

		public MapPoint(int syahon, int num_sdata)
		{
			DataSNum = num_sdata;

			Posi_X = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.POSI_X, num_sdata);
			Posi_Y = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.POSI_Y, num_sdata);

			if (CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.NOUSE, num_sdata) == 1)
			{
				IsUse = false;													//使わない
			}

			CurSeiryoku = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.SEIRYOKU_INIT, num_sdata);

			//UnitParam
			Unit = new UnitParam[2];
			for (int i = 0; i < Unit.Length; i++)
			{
				Unit[i] = new UnitParam(CL15C.NOUNIT);
			}

			//NextPointNum
			NextPointNum = new List<int>();
			for (int i = 0; i < 4; i++)
			{
				int nextpo_num = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.LINK_0 + i, num_sdata);
				// The NOUSE column is read for the linked point's row, so a link to an unused
				// point becomes -1 here as well.
				if ((nextpo_num != -1) && (CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.NOUSE, nextpo_num) == 1))
				{
					nextpo_num = -1;
				}
				NextPointNum.Add(nextpo_num);
			}

			//AI
			Enemy_PowerRatio_Surrond = new float[4];

			Enemy_AttackBasePointPart = new int[2];
			for (int i = 0; i < Enemy_AttackBasePointPart.Length; i++)
			{
				Enemy_AttackBasePointPart[i] = -1;
			}

			Enemy_PointPartPower = new int[2];
			for (int i = 0; i < Enemy_PointPartPower.Length; i++)
			{
				Enemy_PointPartPower[i] = -1;
			}

			Hatten = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.HATTEN, num_sdata);
			Kaihatsu = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.KAIHATSU, num_sdata);
			Guard = 100;
		}

		/// <summary>
		/// Write order must match Load. Position, IsUse and links are not saved and come again from
		/// the constructor.
		/// </summary>
		public void Save(Dd_LIB.DdSW sw)
		{
			sw.Write(CurSeiryoku);
			sw.Write(Hatten);
			sw.Write(Kaihatsu);
			sw.Write(Guard);

			sw.Write(Unit.Length);
			for (int i = 0; i < Unit.Length; i++)
			{
				Unit[i].Save(sw);
			}
		}

		public void Load(Dd_LIB.DdSR sr)
		{
			CurSeiryoku = sr.ReadInt();
			Hatten = sr.ReadInt();
			Kaihatsu = sr.ReadInt();
			Guard = sr.ReadInt();

			// Fills the slots the constructor created, so the saved count must not exceed
			// Unit.Length.
			int num_unit = sr.ReadInt();
			for (int i = 0; i < num_unit; i++)
			{
				Unit[i].Load(sr);
			}
		}

		public void SetUnit(int partnum, int unit_snum, int hp, bool isadd)
		{
			// Unit number 33 always replaces both HP values, even when isadd is set.
			if (unit_snum == 33)
			{
				Unit[partnum].CurHP = hp;			//幻楊は加算なし
				Unit[partnum].MaxHP = hp;			//幻楊は加算なし
			}
			else if ((isadd == true) && (unit_snum != CL15C.NOUNIT) && (Unit[partnum].BaseUnitNum == unit_snum))
			{
				Unit[partnum].CurHP = Unit[partnum].CurHP + hp;		//同じユニットだったら加算
				Unit[partnum].MaxHP = Unit[partnum].MaxHP + hp;		//同じユニットだったら加算
			}
			else
			{
				Unit[partnum].CurHP = hp;		//特に加算はなし
				Unit[partnum].MaxHP = hp;		//特に加算はなし
			}

			if (Unit[partnum].CurHP > 999)
			{
				Unit[partnum].CurHP = 999;		//上限を内容に。エラー対策
			}

			if (Unit[partnum].MaxHP > 999)
			{
				Unit[partnum].MaxHP = 999;
			}

			Unit[partnum].BaseUnitNum = unit_snum;
		}

		public void CalcPointPower()
		{
			//敵拠点値計算
			float rate = 1.0f;
			// GameLevel 0, 1, 3 and 4 give 1.4, 1.2, 0.75 and 0.3, and any other level gives 1.0.
			// The rate applies only on points the player owns; at level 0 a 200 HP unit counts as
			// 280.
			switch (GameG_CL15.GameLevel)
			{
				case 0:
					rate = 1.4f;
					break;
				case 1:
					rate = 1.2f;
					break;
				case 3:
					rate = 0.75f;
					break;
				case 4:
					rate = 0.3f;
					break;
				default:
					break;
			}

			bool isalive = false;
			for (int i = 0; i < Unit.Length; i++)
			{
				if (Unit[i].BaseUnitNum != CL15C.NOUNIT)
				{
					isalive = true;
				}
			}

			for (int i = 0; i < Enemy_PointPartPower.Length; i++)
			{
				Enemy_PointPartPower[i] = -1;
			}

			// An empty point gets total -1 but part values of 0. Sums elsewhere add this -1 as it
			// stands.
			if (isalive == false)
			{
				Enemy_PointPower = -1;
				for (int i = 0; i < 2; i++)
				{
					Enemy_PointPartPower[i] = 0;
				}

				return;
			}

			Enemy_PointPower = 0;

			for (int i = 0; i < Unit.Length; i++)
			{
				if (Unit[i].BaseUnitNum != CL15C.NOUNIT)
				{
					if (CurSeiryoku == GameG_CL15.PlayerSeiryoku)
					{
						Enemy_PointPartPower[i] = (int)(Unit[i].CurHP * rate);
						Enemy_PointPower = Enemy_PointPower + (int)(Unit[i].CurHP * rate);		//擬似精鋭
					}
					else
					{
						Enemy_PointPartPower[i] = Unit[i].CurHP;
						Enemy_PointPower = Enemy_PointPower + Unit[i].CurHP;
					}
				}
				else
				{
					Enemy_PointPartPower[i] = 0;
				}
			}
		}

		/// <summary>
		/// Adds the Enemy_PointPower of each linked point with the same owner, taken from the
		/// global GameG_CL15.MapPoList. Example: own 300 with friendly neighbours at 200 and -1
		/// gives 499.
		/// </summary>
		public void CalcPointPower_WithSurround()
		{
			//護送を考慮した数値を計算
			Enemy_PointPower_WithSurround = Enemy_PointPower;

			for (int i = 0; i < NextPointNum.Count; i++)
			{
				if (NextPointNum[i] >= 0)
				{
					MapPoint mp = GameG_CL15.MapPoList[NextPointNum[i]];
					if (mp.CurSeiryoku == CurSeiryoku)
					{
						Enemy_PointPower_WithSurround = Enemy_PointPower_WithSurround + mp.Enemy_PointPower;
					}
				}
			}
		}

		public void CheckSurrounding(int syahon, List<SeiryokuParam> slist, List<MapPoint> polist)
		{
			Dd_LIB.DdFunc.GetRandomTrue(5);

			//保持軍事力を計算
			int nextpo_num = -1;
			int meritt = Enemy_PointPower;

			//設置しにいく必要があるかどうか
			IsNextEnemyPoint = false;
			NeedDiffenceRatio = -5;

			if (IsUse == false)
			{
				//使わない
				return;
			}

			for (int i = 0; i < Enemy_PowerRatio_Surrond.Length; i++)
			{
				// Links are read again from the data rather than from NextPointNum; unused
				// neighbours are filtered through polist instead.
				nextpo_num = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.LINK_0 + i, DataSNum);

				if ((nextpo_num != -1) && (polist[nextpo_num].IsUse == true))
				{
					//使っているNextがあるか
					if (polist[nextpo_num].CurSeiryoku == CurSeiryoku)
					{
						//味方の有無
						//設置すべき場所があるかどうか判定
						meritt = meritt + (int)(polist[nextpo_num].Enemy_PointPower * 1.0f);
					}
					else
					{
						//敵国の囲まれた最前線か判定
						//あとで使う
						IsNextEnemyPoint = true;
					}
				}
			}

			// A missing, unused or friendly link gets -1. An enemy link gets the friendly sum
			// times r minus 1.3 times the enemy's WithSurround value; for example, 500 and 300
			// give 500 - 390 = 110.
			for (int i = 0; i < Enemy_PowerRatio_Surrond.Length; i++)
			{
				nextpo_num = CL15D.GetInt(CL15D.FORMAT.MAP, syahon, DMAP.LINK_0 + i, DataSNum);

				if (nextpo_num == -1)
				{
					Enemy_PowerRatio_Surrond[i] = -1;
				}
				else if (polist[nextpo_num].IsUse == false)
				{
					//使っていない
					Enemy_PowerRatio_Surrond[i] = -1;
				}
				else if (polist[nextpo_num].CurSeiryoku == CurSeiryoku)
				{
					Enemy_PowerRatio_Surrond[i] = -1;
				}
				else
				{
					//敵国
					//自分の勢力を越えている国であれば評価を上げる
					float r = 1.0f;
					// r becomes 1.2 when this owner's Enemy_Power exceeds the neighbour owner's by
					// more than 10%.
					if (slist[CurSeiryoku].Enemy_Power > slist[polist[nextpo_num].CurSeiryoku].Enemy_Power * 1.1f)
					{
						r = 1.2f;
					}

					Enemy_PowerRatio_Surrond[i] = meritt * r - polist[nextpo_num].Enemy_PointPower_WithSurround * 1.3f;

					//自分と敵の差分　ゼロ除算とInt->Float変換回避
					//+ それ以外なら攻撃しに行く
					//- のときは攻めに行きたくない
					int denom = Enemy_PointPower;
					if (denom <= 0)
					{
						denom = 1;
					}
					// Keeps the largest (enemy - own) / own over the enemy links. Example: own 200
					// and enemy 300 give 0.5.
					float r_nextpower = (float)(polist[nextpo_num].Enemy_PointPower - denom) / (float)denom;
					if (NeedDiffenceRatio < r_nextpower)
					{
						NeedDiffenceRatio = r_nextpower;
					}
				}
			}
		}

		public void CalcImportanceForUnitSet(int seiryoku)
		{
			if (CurSeiryoku != seiryoku) return;

			if (IsUse == false)
			{
				return;
			}

			//設置しにいく必要があるかどうか
			if (IsNextEnemyPoint == false)
			{
				Enemy_ImportanceForUnitSet = 10000;
				return;
			}

			Enemy_ImportanceForUnitSet = 0;

			for (int i = 0; i < Enemy_PowerRatio_Surrond.Length; i++)
			{
				//一番低いものを選択
				if (Enemy_ImportanceForUnitSet > Enemy_PowerRatio_Surrond[i])
				{
					Enemy_ImportanceForUnitSet = Enemy_PowerRatio_Surrond[i];
				}
			}
		}

		public void CalcImportanceForAttack(int seiryoku, List<MapPoint> polist)
		{
			if (CurSeiryoku != seiryoku) return;

			if (IsUse == false)
			{
				return;
			}

			//設置しにいく必要があるかどうか
			if (IsNextEnemyPoint == false)
			{
				Enemy_ImportanceForAttackPoint = -100;
			}

			// Resets the target so it stays -1 when no link qualifies.
			Enemy_AttackTargetPoint = -1;
			Enemy_AttackTargetPointPart = -1;

			Enemy_ImportanceForAttackPoint = 0;

			for (int i = 0; i < Enemy_PowerRatio_Surrond.Length; i++)
			{
				if (NextPointNum[i] >= 0)
				{//拠点があるか
					// The break fires at the first existing link, so a ratio above 0.1 leaves no
					// target at all.
					if (NeedDiffenceRatio > 0.1f)
					{//劣っていると思われるときに攻めていかない
						break;
					}

					// Only ratios above 0 can win, and non-enemy links hold -1, so the target is
					// the enemy link with the largest positive ratio.
					if (Enemy_ImportanceForAttackPoint < Enemy_PowerRatio_Surrond[i])
					{
						Enemy_ImportanceForAttackPoint = Enemy_PowerRatio_Surrond[i];
						Enemy_AttackTargetPoint = NextPointNum[i];
					}
				}
			}

			if (Enemy_AttackTargetPoint != -1)
			{
				//どっち側を攻めるかを決める
				if (polist[Enemy_AttackTargetPoint].Unit[0].BaseUnitNum == CL15C.NOUNIT)
				{
					Enemy_AttackTargetPointPart = 1;
					return;
				}

				if (polist[Enemy_AttackTargetPoint].Unit[1].BaseUnitNum == CL15C.NOUNIT)
				{
					Enemy_AttackTargetPointPart = 0;
					return;
				}

				Enemy_AttackTargetPointPart = Dd_LIB.DdFunc.GetRandomNum(0, 2);
			}
		}

		#region IDisposable メンバ

		public void Dispose()
		{
		}

		public void End()
		{
			Dispose();
		}
		#endregion
	} //class
}//namespace
