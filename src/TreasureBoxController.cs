/*
 * Keeps one TreasureBoxItem per TREASURE data row, each tied to a syahon and to a map point the
 * player must own. Init rebuilds the list from the data. Each frame DrawAndInput refreshes every
 * item's status, draws the items that belong to the current syahon, and returns the index of a box
 * clicked while openable, marking it OPENED. Save/Load store only the statuses, in list order, so
 * Load must run after Init has built the list from the same data.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace CL15
{
	public class TreasureBoxController
	{
		public enum STATUS_TREASURE_BOX
		{
			CLOSE_CAN_OPEN,
			SLECT,
			CLOSE_CANNOT_OPEN,
			OPENED,
		}

		public class TreasureBoxItem
		{
			private int ListNum = -1;
			private int DataSNum = -1;

			private int Syahon = -1;
			private int AreaNum = -1;		//拠点が一致して調べてほしいとき

			//変更もあり
			public int X
			{
				// Position is read from the data on every access and is not cached.
				get { return CL15D.GetInt(CL15D.FORMAT.TREASURE, 0, DTREASURE.POSI_X, DataSNum); } 
			}
			public int Y
			{
				get { return CL15D.GetInt(CL15D.FORMAT.TREASURE, 0, DTREASURE.POSI_Y, DataSNum); }
			}

			/// <summary>
			/// Stays at this value until CheckStatus runs for the item's own syahon.
			/// </summary>
			public STATUS_TREASURE_BOX Status = STATUS_TREASURE_BOX.CLOSE_CANNOT_OPEN;			//デフォルトで開けられない

			//コンストラクトで必要な情報は
			//Syahon ならどの箱を取得できるか
			//占拠してほしい場所（あれば）
			public TreasureBoxItem(int listnum, int data_snum)
			{
				ListNum = listnum;
				DataSNum = data_snum;

				Syahon = CL15D.GetInt(CL15D.FORMAT.TREASURE, 0, DTREASURE.SYAHON, data_snum);
				AreaNum = CL15D.GetInt(CL15D.FORMAT.TREASURE, 0, DTREASURE.AREA_NUM, data_snum);
			}

			/// <summary>
			/// Returns false for other syahon and for opened boxes, so DrawAndInput draws neither.
			/// Otherwise the status follows whether polist[AreaNum] belongs to the player, and the
			/// call returns true.
			/// </summary>
			public bool CheckStatus(int syahon_num, List<MapPoint> polist, int player_seiryoku)
			{
				if (Syahon != syahon_num)
				{
					return false;													//無関係データ
				}

				if (Status == STATUS_TREASURE_BOX.OPENED)
				{
					return false;													//オープンしているときには判定をしない
				}

				if (polist[AreaNum].CurSeiryoku != player_seiryoku)
				{
					Status = STATUS_TREASURE_BOX.CLOSE_CANNOT_OPEN;					//条件を満たしていない
					return true;
				}

				Status = STATUS_TREASURE_BOX.CLOSE_CAN_OPEN;						//条件を満たしている
				return true;
			}
		}


		private Dd_LIB.Tex2D TreasureTex;

		//本体
		public List<TreasureBoxItem> Items;


		public TreasureBoxController()
		{
			// Sets three 64x64 frames at x 512, 576 and 640 on row 128. The frame index matches
			// the enum: 0 openable, 1 hovered, 2 cannot open.
			TreasureTex = new Dd_LIB.Tex2D(8, 3, 0, 0, 64, 64);

			for (int i = 0; i < 3; i++)
			{
				TreasureTex.SetTexUV(i, 512 + 64 * i, 128, 64, 64);
			}
		}

		public int DrawAndInput(int mapmove_x, int mapmove_y, float alpha, bool iscan_select, List<MapPoint> polist, int syahon, int player_seiryoku)
		{
			int ret_num = -1;

			Point p = Dd_LIB.GV.P_Input.GetCurPoint();
			p.X = p.X - mapmove_x;
			p.Y = p.Y - mapmove_y;

			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].CheckStatus(syahon, polist, player_seiryoku))		//状況を更新
				{
					//ステータスによって描画
					//どの状態でも実行時
					int uv_num = (int)Items[i].Status;

					//選択状態の場合選択状況を変更
					if (Items[i].Status == STATUS_TREASURE_BOX.CLOSE_CAN_OPEN)
					{
						uv_num = 0;
						// Inclusive 48x41 hit box in map coordinates. iscan_select gates both
						// hover and click.
						if ((Items[i].X <= p.X) && (p.X <= Items[i].X + 48) && (Items[i].Y <= p.Y) && (p.Y <= Items[i].Y + 41) && iscan_select)
						{
							//マウスが被っているとき
							uv_num = 1;

							// Overlapping boxes can all open on one press, and the last one in the
							// list becomes the return value.
							if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.L) == Dd_LIB.BUTTONSTATUS.ON)
							{
								//トリガー
								ret_num = i;

								//ステータスを開けられない固定化に変更
								Items[i].Status = STATUS_TREASURE_BOX.OPENED;
							}
						}
					}
					TreasureTex.ChangeUseVertexNum(uv_num);
					TreasureTex.Draw(Items[i].X + mapmove_x, Items[i].Y + mapmove_y, (int)alpha);
				}
			}

			return ret_num;
		}

		public void Init()
		{
			//初期化
			if (Items != null)
			{
				Items.Clear();
			}

			//全データ取得
			int num_data = CL15D.GetDataNum(CL15D.FORMAT.TREASURE, 0);

			Items = new List<TreasureBoxItem>();
			for (int i = 0; i < num_data; i++)
			{
				// List position and data row are the same index, which Save/Load rely on.
				Items.Add(new TreasureBoxItem(i, i));
			}
		}

		#region セーブ・ロード
		public void Save(Dd_LIB.DdSW sw)
		{
			sw.Write(Items.Count);

			for (int i = 0; i < Items.Count; i++)
			{
				sw.Write((int)Items[i].Status);
			}
		}

		public void Load(Dd_LIB.DdSR sr)
		{
			// Assumes the list built by Init has at least the saved count of items.
			int listnum = sr.ReadInt();

			for (int i = 0; i < listnum; i++)
			{
				Items[i].Status = (STATUS_TREASURE_BOX)sr.ReadInt();
			}
		}
		#endregion

		public void End()
		{
			// Releases the texture and empties the list.
			Dd_LIB.DdFunc.End(TreasureTex);

			Items.Clear();
		}

	}//class
}//namespace
