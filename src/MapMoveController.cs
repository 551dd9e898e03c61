/*
 * Animates the map scroll so that a chosen map point ends up near the window centre. SetMove
 * records the starting scroll, works out a target in map coordinates, clamps it against
 * Map.MoveLimit_Min/Max and enters MOVING. Each frame CalcMove advances MoveRate by elapsed time
 * divided by the distance, so every pan runs at the same speed whatever its length, and writes the
 * interpolated scroll through its ref parameters. One extra call after the end returns false and
 * returns the status to NO.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace CL15
{
	public class MapMoveController
	{
		public enum MoveStatus
		{
			NO,
			MOVING,
			MOVE_END,
		}

		public MoveStatus CurStatus;

		private float MoveRate;
		private int Distance;

		private Point PrevMove = Point.Zero;
		private Point BasePo = Point.Zero;
		private Point TargetPo = Point.Zero;

		public MapMoveController()
		{
			PrevMove = Point.Zero;
			TargetPo = Point.Zero;
			BasePo = Point.Zero;
		}

		public void SetMove(int base_move_x, int base_move_y, int target_po_num, List<MapPoint> polist)
		{
			// The window centre expressed in map coordinates under the current scroll.
			BasePo = new Point(CL16G.WindowWidth / 2 - base_move_x, CL16G.WindowHeight / 2 - base_move_y);

			Point target_p = new Point();
			target_p.X = polist[target_po_num].Posi_X + 35;
			target_p.Y = polist[target_po_num].Posi_Y - 40;

			//外れ制御
			int t_move_tx = -target_p.X + BasePo.X + GameG_CL15.MapMove.X;
			if (t_move_tx > -GameG_CL15.Map.MoveLimit_Min.X)
			{
				//下限
				target_p.X = target_p.X + (t_move_tx + GameG_CL15.Map.MoveLimit_Min.X);
			}
			else if (t_move_tx < -GameG_CL15.Map.MoveLimit_Max.X)
			{
				target_p.X = target_p.X + (t_move_tx + GameG_CL15.Map.MoveLimit_Max.X);
			}

			int t_move_ty = -target_p.Y + BasePo.Y + GameG_CL15.MapMove.Y;
			if (t_move_ty > -GameG_CL15.Map.MoveLimit_Min.Y)
			{
				//下限
				target_p.Y = target_p.Y + (t_move_ty + GameG_CL15.Map.MoveLimit_Min.Y);
			}
			else if (t_move_ty < -GameG_CL15.Map.MoveLimit_Max.Y)
			{
				//上限
				target_p.Y = target_p.Y + (t_move_ty + GameG_CL15.Map.MoveLimit_Max.Y);
			}

			TargetPo = target_p;

			PrevMove.X = base_move_x;
			PrevMove.Y = base_move_y;

			//時間は距離による
			float square = (TargetPo.X - BasePo.X) * (TargetPo.X - BasePo.X) + (TargetPo.Y - BasePo.Y) * (TargetPo.Y - BasePo.Y);
			// Truncated to int. A zero distance makes the float division in CalcMove infinite for
			// positive delta time, so such a move finishes on its first call.
			Distance = (int)Math.Sqrt(square);

			CurStatus = MoveStatus.MOVING;
			MoveRate = 0;
		}

		public bool CalcMove(List<MapPoint> polist, ref int move_x, ref int move_y)
		{
			switch (CurStatus)
			{
				case MoveStatus.MOVING:
					// Example: with Distance 350 and delta 0.1, MoveRate rises by 0.2 per call and
					// reaches 1 on the fifth call.
					MoveRate = MoveRate + Dd_LIB.GV.P_Timer.GetDeltaTime() * 700f / Distance;

					if (MoveRate >= 1)
					{
						MoveRate = 1;
						CurStatus = MoveStatus.MOVE_END;
					}

					//PrevMove + 現在との距離
					move_x = PrevMove.X - (int)((TargetPo.X - BasePo.X) * MoveRate);
					move_y = PrevMove.Y - (int)((TargetPo.Y - BasePo.Y) * MoveRate);

					return true;
				// Every MOVING call returns true, including the one that reaches 1. This state is
				// the single call that returns false before going idle.
				case MoveStatus.MOVE_END:
					MoveRate = 0;
					CurStatus = MoveStatus.NO;
					break;
			}

			return false;
		}

		public MoveStatus GetMoveStatus()
		{
			return CurStatus;
		}

	}//class
}//namespace
