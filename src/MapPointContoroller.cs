/*
 * Draws the strategy map's points in several screen modes, hit-tests the mouse against them, and
 * applies changes to them: placing units and applying domestic actions. All methods work on shared
 * global state in GameG_CL15, mainly MapPoList, SeiryokuList and PlayerSeiryoku. Each draw method
 * makes separate passes over the same point list: a mouse hit-test first, then base tiles, then
 * owner labels, then unit marks, so each later pass is drawn over the earlier ones. The
 * constructor builds every sprite sheet once, the draw methods only switch which entry is shown,
 * and End releases them. The two blink fields carry state between frames of Draw_ForSLGMain.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Dd_LIB;

namespace CL15 {
	public class MapPointContoroller {
		/// <summary>
		/// Blink state for units whose TurnEnd is 1. Draw_ForSLGMain ramps the alpha up to 255 and
		/// back down to 0, switching direction at each end.
		/// </summary>
		private bool IsUnitBlinkUp = true;
		private float UnitBlinkAlpha = 0f;

		/// <summary>
		/// Tile entries picked with ChangeUseVertexNum. Per the inline comments, 0 is an enemy
		/// point, 1 the player's, 2 the hovered one and 4 an unselectable or non-main faction.
		/// </summary>
		private Tex2D MapPointTex = null;
		/// <summary>
		/// Tile variant used only by the domestic view. Its entry is 0 or 1 for owner, plus 2 when
		/// hovered.
		/// </summary>
		private Tex2D MapPointTex_NoPart = null;
		private Tex2D MapPointPartTex = null;
		/// <summary>
		/// One label per main faction index. Entry CL15C.NUM_SEIRYOKU is the shared label drawn for
		/// every non-main faction.
		/// </summary>
		private Tex2D SeiryokuNameTex = null;

		/// <summary>
		/// Digit sprites 0 to 9 for the number drawn after a non-main faction's shared label.
		/// </summary>
		private Tex2D DokurituSNumTex = null;

		private Tex2D NaiseiInfoTex = null;
		/// <summary>
		/// Draws each point's Hatten and Kaihatsu values in the domestic view.
		/// </summary>
		private Dd_LIB_SECOND.DsSuuji NaiseiInfoSuuji = null;

		/// <summary>
		/// Draws each point's DataSNum above its tile, but only when GV.G_Main.IsDebug() is true.
		/// </summary>
		private DdOrgTextDraw PointInfoDraw_ForDebug = null;

		/// <summary>
		/// Sets every sprite region up front so the draw methods only select an entry index.
		/// </summary>
		public MapPointContoroller() {
			MapPointTex = new Tex2D( 8, 5, 0, 0, 128, 128 );
			for( int i = 0 ; i < 5 ; ++i ) {
				MapPointTex.SetTexUV( i, 128 * i, 256, 128, 128 );
			}
			MapPointTex_NoPart = new Tex2D( 8, 5, 0, 0, 128, 128 );
			for( int i = 0 ; i < 5 ; ++i ) {
				MapPointTex_NoPart.SetTexUV( i, 64 + 128 * i, 512, 128, 128 );
			}
			int name_num = 49;
			SeiryokuNameTex = new Tex2D( 15, name_num, 0, 0, 128, 16 );
			for( int i = 0 ; i < name_num ; ++i ) {
				SeiryokuNameTex.SetTexUV( i, 0, 16 * i, 128, 16 );
			}
			MapPointPartTex = new Tex2D( 8, 2, 0, 0, 64, 64 );
			for( int i = 0 ; i < 2 ; ++i ) {
				MapPointPartTex.SetTexUV( i, 384 + i * 64, 192, 64, 64 );
			}

			// The ten digits sit on two rows. Digits 0 to 7 are at y 784 with x 16*i. Digits 8 and
			// 9 restart at x 0 on y 800, so digit 9 maps to x 16.
			DokurituSNumTex = new Tex2D( 15, 10, 0, 0, 16, 16 );
			for( int i = 0 ; i < 8 ; ++i ) {
				DokurituSNumTex.SetTexUV( i, 16 * i, 784, 16, 16 );
			}
			for( int i = 8 ; i < 10 ; ++i ) {
				DokurituSNumTex.SetTexUV( i, 16 * ( i - 8 ), 800, 16, 16 );
			}

			NaiseiInfoTex = new Tex2D( 8, 1, 0, 0, 128, 128 );
			NaiseiInfoTex.SetTexUV( 0, 64, 640, 128, 128 );

			// This sheet is kept in no field. After construction its only reference is the one
			// handed to DsSuuji.
			Tex2D Tex_SenKeiDekasuu_NumTex = new Tex2D( 8, 10, 0, 0, 16, 16 );
			for( int i = 0 ; i < 10 ; i++ ) {
				Tex_SenKeiDekasuu_NumTex.SetTexUV( i, 320 + 16 * i, 480, 16, 16 );
			}
			NaiseiInfoSuuji = new Dd_LIB_SECOND.DsSuuji( Tex_SenKeiDekasuu_NumTex, 8 );

			PointInfoDraw_ForDebug = new DdOrgTextDraw( CL16G.FontData, 0, 0, Color.Black, 10 );
		}

		/// <summary>
		/// Preview drawing with no hit-testing and no result. Every used point gets tile 0 and its
		/// owner label. Every unit slot is drawn as an empty NOUNIT mark, whatever the point
		/// actually holds.
		/// </summary>
		public void Draw_ForSelectSyahon( int mapmove_x, int mapmove_y, float alpha ) {
			List<MapPoint> list = GameG_CL15.MapPoList;

			for( int j = 0 ; j < list.Count ; ++j ) {
				if( list[j].IsUse ) {
					MapPointTex.ChangeUseVertexNum( 0 );
					MapPointTex.Draw( list[j].Posi_X + mapmove_x, list[j].Posi_Y + mapmove_y, (int)alpha );
				}
			}
			for( int j = 0 ; j < list.Count ; ++j ) {
				if( list[j].IsUse ) {
					// CurSeiryoku -1 means the point has no owner, so no label is drawn.
					if( list[j].CurSeiryoku != -1 ) {
						// A main faction uses its own label entry. Any other type falls back to
						// the shared NUM_SEIRYOKU label.
						if( (int)GameG_CL15.SeiryokuList[list[j].CurSeiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN ) {
							SeiryokuNameTex.ChangeUseVertexNum( list[j].CurSeiryoku );
							SeiryokuNameTex.Draw( list[j].Posi_X + mapmove_x + 5, list[j].Posi_Y + mapmove_y + 59, (int)alpha );
						} else {
							SeiryokuNameTex.ChangeUseVertexNum( CL15C.NUM_SEIRYOKU );
							SeiryokuNameTex.Draw( list[j].Posi_X + mapmove_x + 5, list[j].Posi_Y + mapmove_y + 59, (int)alpha );
						}
					}
				}
			}

			for( int j = 0 ; j < list.Count ; ++j ) {
				if( list[j].IsUse ) {
					for( int k = 0 ; k < list[j].Unit.Length ; k++ ) {
						// Slot k is drawn at x offset 3 + 41*k, so slot 0 lands at +3 and slot 1
						// at +44. The HP value passed is -1.
						CL16G.UMark.Draw( CL15C.NOUNIT, list[j].Posi_X + mapmove_x + 3 + k * 41, list[j].Posi_Y + mapmove_y + 3, -1, alpha, false, null, -1, -1, UnitMark.FRONT_TEX.NO );
					}
				}
			}
		}

		//引数に設定したオブジェクトの位置、光らせたいオブジェクトを選択した場合に値を返す。
		public int Draw_ForSelectSeiryoku( int mapmove_x, int mapmove_y, float alpha, bool iscan_select ) {
			int select_num = -1;
			int tyousasi_num = -1;
			List<MapPoint> list = GameG_CL15.MapPoList;

			int use_tex_point = 0;

			//マウスカーソルのある箇所の所属勢力を探し、色を変える
			Point po = GV.P_Input.GetCurPoint();
			int cur_my = po.Y;
			po.X -= mapmove_x;
			po.Y -= mapmove_y;
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( iscan_select ) {
					if( list[i].CurSeiryoku != -1 ) {
						// A faction with a nonzero CanSelectSeiryoku entry cannot be hovered. An
						// index past the end of that list counts as selectable.
						if( list[i].CurSeiryoku < GameG_CL15.CanSelectSeiryoku.Count && GameG_CL15.CanSelectSeiryoku[list[i].CurSeiryoku] != 0 ) {

						} else {
							//マウスカーソルがある場合と無い場合で色を変える
							if( list[i].Posi_X < po.X && po.X < list[i].Posi_X + 86 && list[i].Posi_Y < po.Y && po.Y < list[i].Posi_Y + 75 ) {
								tyousasi_num = list[i].CurSeiryoku;
								// A selection needs a main faction, a fresh left press, and a
								// screen Y above the bottom 31 pixels, which the inline comment
								// calls the menu area.
								if( (int)GameG_CL15.SeiryokuList[list[i].CurSeiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN && GV.P_Input.GetButtonData( BUTTONDATA.LEFT ) == BUTTONSTATUS.NOW_PRESS && cur_my < CL16G.WindowHeight - 31 ) {
									select_num = tyousasi_num;//メニューの領域じゃなければ次へ
								}
							}
						}
					}
				}
			}
			// Tile precedence runs: non-main faction 4, unselectable 4, player 1, hovered 2, other
			// 0. Because the player test comes before the hover test, the player's own points
			// never show the hover tile.
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( (int)GameG_CL15.SeiryokuList[list[i].CurSeiryoku].SType != (int)SeiryokuParam.SeiryokuType.MAIN ) {
						use_tex_point = 4;//華勢力
					} else if( GameG_CL15.CanSelectSeiryoku[list[i].CurSeiryoku] != 0 ) {
						use_tex_point = 4;//選べない
					} else if( GameG_CL15.PlayerSeiryoku == list[i].CurSeiryoku ) {
						use_tex_point = 1;//プレイヤー
					} else if( tyousasi_num == list[i].CurSeiryoku ) {
						use_tex_point = 2;//選んでる
					} else {
						use_tex_point = 0;//ただの敵勢力
					}
					MapPointTex.ChangeUseVertexNum( use_tex_point );
					MapPointTex.Draw( list[i].Posi_X + mapmove_x, list[i].Posi_Y + mapmove_y, (int)alpha );
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( list[i].CurSeiryoku != -1 ) {
						if( (int)GameG_CL15.SeiryokuList[list[i].CurSeiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN ) {
							SeiryokuNameTex.ChangeUseVertexNum( list[i].CurSeiryoku );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x + 5, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
						} else {
							SeiryokuNameTex.ChangeUseVertexNum( CL15C.NUM_SEIRYOKU );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x + 5, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
						}
					}
				}
			}

			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					for( int j = 0 ; j < list[i].Unit.Length ; j++ ) {
						// Empty slots are drawn with the NOUNIT mark and HP -1. Occupied slots
						// pass the unit's CurHP. Both also pass the list and the point and slot
						// indices.
						if( list[i].Unit[j].BaseUnitNum == CL15C.NOUNIT ) {
							CL16G.UMark.Draw( CL15C.NOUNIT, list[i].Posi_X + mapmove_x + 3 + j * 41, list[i].Posi_Y + mapmove_y + 3, -1, alpha, false, GameG_CL15.MapPoList, i, j, UnitMark.FRONT_TEX.NO );
						} else {
							CL16G.UMark.Draw( list[i].Unit[j].BaseUnitNum, list[i].Posi_X + mapmove_x + 3 + j * 41, list[i].Posi_Y + mapmove_y + 3, list[i].Unit[j].CurHP, alpha, false, GameG_CL15.MapPoList, i, j, UnitMark.FRONT_TEX.NO );
						}
					}
				}
			}

			return select_num;
		}

		/// <summary>
		/// While Makousyou_AreadySet is 0 any unit passes. Otherwise the unit passes only if its
		/// number already occupies slot 0 or 1 of some point.
		/// </summary>
		public bool CheckCanSelectMakousyouForList( int unit_snum ) {
			if( GameG_CL15.Makousyou_AreadySet == 0 ) {
				return true;
			}
			List<MapPoint> list = GameG_CL15.MapPoList;
			for( int i = 0 ; i < list.Count ; i++ ) {
				for( int j = 0 ; j < 2 ; j++ ) {
					if( list[i].Unit[j].BaseUnitNum == unit_snum ) {
						return true;
					}
				}
			}
			return false;//不正解
		}

		//指定した場所と他の場所に、指定ユニットが設定済みかを確認する。
		public int CheckIsCanSetMakousyou( int unit_snum, int po_num, int popart_num ) {
			List<MapPoint> list = GameG_CL15.MapPoList;
			if( list[po_num].Unit[popart_num].BaseUnitNum == unit_snum ) {
				return 1;
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				for( int j = 0 ; j < 2 ; j++ ) {
					if( list[i].Unit[j].BaseUnitNum == unit_snum ) {
						return -1;//他の場所で設定されてる。
					}
				}
			}
			return 0;//自由に設定できる。
		}

		//指定ユニットが設定されている場所を返す。
		//いない場合 X -2 Y -2 で返す。
		public Point GetCanSetMakousyouPoint( int unit_snum ) {
			// Scans points in list order, slot 0 before slot 1, and returns the first match as
			// (point, slot). Draw_ForSLGMain relies on the -2 X to mean "not placed".
			Point set_po = new Point();
			set_po.X = -2;
			set_po.Y = -2;
			for( int i = 0 ; i < GameG_CL15.MapPoList.Count ; i++ ) {
				for( int j = 0 ; j < 2 ; j++ ) {
					if( GameG_CL15.MapPoList[i].Unit[j].BaseUnitNum == unit_snum ) {
						set_po.X = i;
						set_po.Y = j;
						return set_po;
					}
				}
			}
			return set_po;
		}

		//ユニットを設置する。決定してすぐに配置するんやで・・・！
		//あくまで、なにも設定されていない場所に置いてくれ
		public void SetUnit( int po_num, int popart_num, int unit_snum, int hp, bool isturnend, int seiryoku, int player_seiryoku ) {
			// A unit whose TYPE column in the unit table is 4 is treated as a boss and gets no HP
			// bonus.
			bool is_bosu_unit = false;
			if( CL15D.GetInt( CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, unit_snum ) == 4 ) {
				is_bosu_unit = true;
			}

			int addhp = 0;
			//ボスユニットに置いては、ＨＰ補正を入れない。
			if( seiryoku != player_seiryoku && !is_bosu_unit ) {
				if( (int)GameG_CL15.SeiryokuList[seiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN ) {
					addhp = CL15D.GetInt( CL15D.FORMAT.MAPINFO, 0, DMAPINFO.LV_MAIN, GameG_CL15.CurSyahon );
				} else {
					addhp = CL15D.GetInt( CL15D.FORMAT.MAPINFO, 0, DMAPINFO.LV_TIHOU, GameG_CL15.CurSyahon );
				}
				addhp = (int)( addhp * GameG_CL15.ItemList[(int)ItemParam.ITEM_NAME.Yuganda_Renzu].ItemSyoriCalc() );
			}

			// Passes true as the last argument. SetUnitBoss passes false here.
			GameG_CL15.MapPoList[po_num].SetUnit( popart_num, unit_snum, hp + addhp, true );

			// TurnEnd 2 makes Draw_ForSLGMain draw the unit with the black front texture.
			if( isturnend ) {
				GameG_CL15.MapPoList[po_num].Unit[popart_num].TurnEnd = 2;
			}
		}

		/// <summary>
		/// Restores a saved unit to its stored point and slot with its stored HP and list number.
		/// No HP bonus is applied.
		/// </summary>
		public void SetUnitKuroikiri( UnitKroikiri unit, bool isturnend ) {
			GameG_CL15.MapPoList[unit.PointNum].SetUnit( unit.PointPartNum, unit.BaseUnitNum, unit.CurHP, true );
			GameG_CL15.MapPoList[unit.PointNum].Unit[unit.PointPartNum].ListNum_Kuroikiri = unit.ListNum_Kuroikiri;
			if( isturnend ) {
				GameG_CL15.MapPoList[unit.PointNum].Unit[unit.PointPartNum].TurnEnd = 2;
			}

		}
		/// <summary>
		/// Places a boss directly with the given HP, always marks it TurnEnd 2, and passes false
		/// where SetUnit passes true.
		/// </summary>
		public void SetUnitBoss( int po_num, int popart_num, int unit_snum, int unit_hp ) {
			GameG_CL15.MapPoList[po_num].SetUnit( popart_num, unit_snum, unit_hp, false );
			GameG_CL15.MapPoList[po_num].Unit[popart_num].TurnEnd = 2;
		}

		/// <summary>
		/// Point stats Hatten and Kaihatsu are raised and capped at 999. For example, Hatten 997
		/// plus 4 from TOSHI_KAIHATU becomes 999.
		/// </summary>
		public void SetNaisei( int po_num, int naisei_type, int seiryoku ) {
			switch( naisei_type ) {
				case (int)NaiseiParam.NAISEI_TYPE.TOSHI_KAIHATU:
					GameG_CL15.MapPoList[po_num].Hatten += 4;
					if( GameG_CL15.MapPoList[po_num].Hatten > 999 ) {
						GameG_CL15.MapPoList[po_num].Hatten = 999;
					}
					break;
				case (int)NaiseiParam.NAISEI_TYPE.MATCHI_KAIHATU:
					GameG_CL15.MapPoList[po_num].Hatten += 2;
					if( GameG_CL15.MapPoList[po_num].Hatten > 999 ) {
						GameG_CL15.MapPoList[po_num].Hatten = 999;
					}

					GameG_CL15.MapPoList[po_num].Kaihatsu += 2;
					if( GameG_CL15.MapPoList[po_num].Kaihatsu > 999 ) {
						GameG_CL15.MapPoList[po_num].Kaihatsu = 999;
					}
					break;
				case (int)NaiseiParam.NAISEI_TYPE.KAITAKU:
					GameG_CL15.MapPoList[po_num].Kaihatsu += 4;
					if( GameG_CL15.MapPoList[po_num].Kaihatsu > 999 ) {
						GameG_CL15.MapPoList[po_num].Kaihatsu = 999;
					}
					break;
				case (int)NaiseiParam.NAISEI_TYPE.BOUEI:
					// The acting faction is seiryoku and the other side is the point's owner.
					// Friendliness rises by 4 in both directions, each direction capped at 100
					// separately.
					int target_seiryoku = GameG_CL15.MapPoList[po_num].CurSeiryoku;

					GameG_CL15.SeiryokuList[seiryoku].YuukouList[target_seiryoku] += 4;
					if( GameG_CL15.SeiryokuList[seiryoku].YuukouList[target_seiryoku] > 100 ) {
						GameG_CL15.SeiryokuList[seiryoku].YuukouList[target_seiryoku] = 100;
					}

					GameG_CL15.SeiryokuList[target_seiryoku].YuukouList[seiryoku] += 4;
					if( GameG_CL15.SeiryokuList[target_seiryoku].YuukouList[seiryoku] > 100 ) {
						GameG_CL15.SeiryokuList[target_seiryoku].YuukouList[seiryoku] = 100;
					}
					break;
				case (int)NaiseiParam.NAISEI_TYPE.SYUBIHEI:
					// Guard falls by 5. On reaching 0 or below it resets to 20, and each occupied
					// slot's HP is halved with a floor of 1. For example, Guard 5 becomes 20, HP 7
					// becomes 3, and HP 1 becomes 0 and is then raised to 1.
					GameG_CL15.MapPoList[po_num].Guard -= 5;
					if( GameG_CL15.MapPoList[po_num].Guard <= 0 ) {
						GameG_CL15.MapPoList[po_num].Guard = 20;
						for( int i = 0 ; i < 2 ; ++i ) {
							if( GameG_CL15.MapPoList[po_num].Unit[i].BaseUnitNum != CL15C.NOUNIT ) {
								GameG_CL15.MapPoList[po_num].Unit[i].CurHP /= 2;
								if( GameG_CL15.MapPoList[po_num].Unit[i].CurHP <= 0 ) {
									GameG_CL15.MapPoList[po_num].Unit[i].CurHP = 1;
								}
							}
						}

					}
					break;
				default:
					// Any type not listed only shows a message box and changes nothing.
					MsgBox.Show( "実装されていない内政です" );
					break;
			}
		}

		/// <summary>
		/// Main map view. It returns the clicked point index or -1, and writes the slot to
		/// sel_po_part. curstatus is written as 0 on a left release over a slot, and as 1 on a left
		/// press when the caller's previous value was -1 and curunitstatus is NO; otherwise it is
		/// -1. The slot matching curmoving is left undrawn.
		/// </summary>
		public int Draw_ForSLGMain( int mapmove_x, int mapmove_y, float alpha, bool iscan_select, ref int sel_po_part, ref int curstatus, CursolUnitController.TYPE curunitstatus, CursolUnitController curuni_c, Point curmoving, int cursoled_unitlistnum ) {
			// The caller feeds curstatus back each frame, so the previous value lets a press start
			// a new status 1 only after a frame with status -1.
			int before_curstatus = curstatus;
			curstatus = -1;

			int select_num = -1;
			int tyousasi_num = -1;
			int tyousasi_partnum = -1;
			int makousyou_my = -1;
			int makousyou_mypart = -1;
			bool iscolor_ofmyuni = false;
			List<MapPoint> list = GameG_CL15.MapPoList;

			int use_tex_point = 0;

			if( cursoled_unitlistnum != -1 ) {
				// Maps the cursored list number into UnitList. For example, 12 becomes
				// UNIT_MAKOUSYOU_START + 2.
				int my_listnum = cursoled_unitlistnum - 10 + CL15C.UNIT_MAKOUSYOU_START;
				// A unit of TYPE 2 only lights up where it is placed, or every player slot when
				// GetCanSetMakousyouPoint returns -2. Any other type lights up all of the player's
				// slots.
				if( CL15D.GetInt( CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, GameG_CL15.UnitList[my_listnum].BaseUnitNum ) == 2 ) {
					Point canset = GetCanSetMakousyouPoint( my_listnum );
					makousyou_my = canset.X;
					makousyou_mypart = canset.Y;
				} else {
					iscolor_ofmyuni = true;
				}
			}
			// The alpha moves by 500 times the frame delta. At a delta of 0.016 the step is 8, so
			// one sweep between 0 and 255 takes about 32 frames.
			if( IsUnitBlinkUp ) {
				UnitBlinkAlpha += GV.P_Timer.GetDeltaTime() * 500f;
				if( UnitBlinkAlpha >= 255f ) {
					IsUnitBlinkUp = false;
					UnitBlinkAlpha = 255f;
				}
			} else {
				UnitBlinkAlpha -= GV.P_Timer.GetDeltaTime() * 500f;
				if( UnitBlinkAlpha <= 0f ) {
					IsUnitBlinkUp = true;
					UnitBlinkAlpha = 0f;
				}
			}

			//マウスカーソルのある箇所を探し、色を変える
			Point po = GV.P_Input.GetCurPoint();
			int cur_my = po.Y;
			po.X -= mapmove_x;
			po.Y -= mapmove_y;
			// Hit-testing runs only while the screen-space cursor is strictly inside the window.
			if( po.X + mapmove_x > 0 && po.X + mapmove_x < CL16G.WindowWidth && po.Y + mapmove_y > 0 && po.Y + mapmove_y < CL16G.WindowHeight ) {
				for( int i = 0 ; i < list.Count ; i++ ) {
					//マウスカーソルがある場合と無い場合で色を変える
					if( list[i].Posi_X < po.X && po.X < list[i].Posi_X + 86 && list[i].Posi_Y < po.Y && po.Y < list[i].Posi_Y + 75 ) {
						tyousasi_num = i;
						for( int j = 0 ; j < 2 ; ++j ) {
							// The two slot boxes are 38 wide, starting at x+3 and x+44, and span
							// y+3 to y+59. Map X 50 on a point at X 0 therefore falls in slot 1.
							if( list[i].Posi_X + 3 + 41 * j < po.X && po.X < list[i].Posi_X + 3 + 41 * j + 38 && list[i].Posi_Y + 3 < po.Y && po.Y < list[i].Posi_Y + 59 ) {
								tyousasi_partnum = j;
							}
						}
						// A cursor inside the tile but outside both slots, such as over the label
						// strip, ends the scan with no slot hover and no selection.
						if( tyousasi_partnum == -1 ) {
							break;
						}
						if( GV.P_Input.GetButtonData( BUTTONDATA.LEFT ) == BUTTONSTATUS.NOW_RELEASE && cur_my < CL16G.WindowHeight - 31 ) {
							select_num = tyousasi_num;//メニューの領域じゃなければ次へ
							sel_po_part = tyousasi_partnum;
							curstatus = 0;
						} else if( GV.P_Input.GetButtonData( BUTTONDATA.LEFT ) == BUTTONSTATUS.NOW_PRESS && before_curstatus == -1 && curunitstatus == CursolUnitController.TYPE.NO ) {
							curstatus = 1;
							select_num = tyousasi_num;
							sel_po_part = tyousasi_partnum;
						}
					}
				}
			}
			// Tiles here only distinguish player from enemy. The hovered slot gets an overlay,
			// entry 0 for the player's point and 1 otherwise.
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( GameG_CL15.PlayerSeiryoku == list[i].CurSeiryoku ) {
						use_tex_point = 1;//プレイヤー
					} else {
						use_tex_point = 0;//ただの敵勢力
					}
					MapPointTex.ChangeUseVertexNum( use_tex_point );
					MapPointTex.Draw( list[i].Posi_X + mapmove_x, list[i].Posi_Y + mapmove_y, (int)alpha );
					if( tyousasi_num == i && tyousasi_partnum != -1 ) {
						if( GameG_CL15.PlayerSeiryoku == list[i].CurSeiryoku ) {
							MapPointPartTex.ChangeUseVertexNum( 0 );
						} else {
							MapPointPartTex.ChangeUseVertexNum( 1 );
						}
						MapPointPartTex.Draw( list[i].Posi_X + mapmove_x + tyousasi_partnum * 41 + 3, list[i].Posi_Y + mapmove_y + 3, (int)alpha );
					}
					if( GV.G_Main.IsDebug() ) {
						PointInfoDraw_ForDebug.Draw( list[i].DataSNum.ToString(), list[i].Posi_X + mapmove_x + 3, list[i].Posi_Y + mapmove_y + 3 - 20 );
					}
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( list[i].CurSeiryoku != -1 ) {
						if( (int)GameG_CL15.SeiryokuList[list[i].CurSeiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN ) {
							SeiryokuNameTex.ChangeUseVertexNum( list[i].CurSeiryoku );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x + 5, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
						} else {
							// A non-main faction's label is drawn 9 pixels further left, followed
							// by DokurituSeiryokuNum + 1. A one-digit value is shifted 7 pixels
							// right: a value of 5 draws at x+62, while 12 draws its 1 at x+55 and
							// its 2 at x+63.
							int dst_x = 2;

							int drawnum = GameG_CL15.SeiryokuList[list[i].CurSeiryoku].DokurituSeiryokuNum + 1;
							if( drawnum < 10 ) {
								dst_x = 9;
							}
							SeiryokuNameTex.ChangeUseVertexNum( CL15C.NUM_SEIRYOKU );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x - 4, list[i].Posi_Y + mapmove_y + 59, (int)alpha );

							int drawnum_kurai = drawnum % 10;
							int drawnum_juu = drawnum / 10;

							if( drawnum >= 10 ) {
								DokurituSNumTex.ChangeUseVertexNum( drawnum_juu );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
								DokurituSNumTex.ChangeUseVertexNum( drawnum_kurai );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + 8 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
							} else {
								DokurituSNumTex.ChangeUseVertexNum( drawnum_kurai );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
							}
						}
					}
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					for( int j = 0 ; j < list[i].Unit.Length ; j++ ) {
						bool is_end = false;
						// The slot being carried, given by curmoving, is skipped. Any curmoving X
						// that is not a list index skips nothing.
						if( curmoving.X != i || curmoving.Y != j ) {
							UnitMark.FRONT_TEX ftex = UnitMark.FRONT_TEX.NO;
							if( list[i].Unit[j].BaseUnitNum != CL15C.NOUNIT ) {
								if( i == tyousasi_num && j == tyousasi_partnum ) {
									ftex = UnitMark.FRONT_TEX.WHITE;
								}
								// In MOVE mode the source slot shows white. Other occupied slots
								// show black unless they sit in a non-player point listed in the
								// source point's NextPointNum.
								if( curuni_c.GetCurMode() == CursolUnitController.TYPE.MOVE ) {
									if( curuni_c.GetMapPointNum() == i && (int)curuni_c.GetMapPointPartNum() == j ) {
										ftex = UnitMark.FRONT_TEX.WHITE;
									} else {
										ftex = UnitMark.FRONT_TEX.BLACK;
										List<int> nexts = GameG_CL15.MapPoList[curuni_c.GetMapPointNum()].NextPointNum;
										for( int num = 0 ; num < nexts.Count ; num++ ) {
											if( GameG_CL15.MapPoList[i].CurSeiryoku != GameG_CL15.PlayerSeiryoku ) {
												if( i == nexts[num] ) {
													ftex = UnitMark.FRONT_TEX.WHITE;
													break;
												}
											}
										}
									}
								} else if( list[i].Unit[j].TurnEnd == 2 ) {
									ftex = UnitMark.FRONT_TEX.BLACK;
								} else if( list[i].Unit[j].TurnEnd == 1 ) {
									is_end = true;
								}
								// A TYPE 2 cursor unit overrides the earlier choice for
								// player-owned points: white everywhere when it is unplaced (-2),
								// otherwise white only at its own slot and black elsewhere.
								if( makousyou_my != -1 ) {
									if( list[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku ) {
										if( makousyou_my == -2 ) {
											ftex = UnitMark.FRONT_TEX.WHITE;
										} else if( makousyou_my == i && makousyou_mypart == j ) {
											ftex = UnitMark.FRONT_TEX.WHITE;
										} else {
											ftex = UnitMark.FRONT_TEX.BLACK;
										}
									}
								} else if( iscolor_ofmyuni ) {
									if( list[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku ) {
										ftex = UnitMark.FRONT_TEX.WHITE;
									}
								}
							} else {
								// For empty slots in MOVE mode, any point adjacent to the source
								// shows white regardless of owner. The same cursor-unit overrides
								// then follow.
								if( curuni_c.GetCurMode() == CursolUnitController.TYPE.MOVE ) {
									List<int> nexts = GameG_CL15.MapPoList[curuni_c.GetMapPointNum()].NextPointNum;
									for( int num = 0 ; num < nexts.Count ; num++ ) {
										if( i == nexts[num] ) {
											ftex = UnitMark.FRONT_TEX.WHITE;
											break;
										}
									}
								}
								if( makousyou_my != -1 ) {
									if( list[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku ) {
										if( makousyou_my == -2 ) {
											ftex = UnitMark.FRONT_TEX.WHITE;
										} else if( makousyou_my == i && makousyou_mypart == j ) {
											ftex = UnitMark.FRONT_TEX.WHITE;
										} else {
											ftex = UnitMark.FRONT_TEX.BLACK;
										}
									}
								} else if( iscolor_ofmyuni ) {
									if( list[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku ) {
										ftex = UnitMark.FRONT_TEX.WHITE;
									}
								}
							}
							// TurnEnd 1 units always blink with the black front texture and
							// UnitBlinkAlpha, ignoring whatever ftex was chosen above.
							if( is_end ) {
								CL16G.UMark.Draw( list[i].Unit[j].BaseUnitNum, list[i].Posi_X + mapmove_x + 3 + j * 41, list[i].Posi_Y + mapmove_y + 3, list[i].Unit[j].CurHP, alpha, true, GameG_CL15.MapPoList, i, j, UnitMark.FRONT_TEX.BLACK, UnitBlinkAlpha );

							} else {
								CL16G.UMark.Draw( list[i].Unit[j].BaseUnitNum, list[i].Posi_X + mapmove_x + 3 + j * 41, list[i].Posi_Y + mapmove_y + 3, list[i].Unit[j].CurHP, alpha, true, GameG_CL15.MapPoList, i, j, ftex );

							}
						}
					}
				}
			}
			return select_num;
		}

		/// <summary>
		/// Domestic-action target picking. It returns the index of a valid point clicked on left
		/// release, or -1. The NAISEI table's TARGET column decides what is valid: MY accepts the
		/// player's own points, and ENEMY accepts a non-player point with at least one used
		/// neighbour owned by the player. A selected_naisei_type of -1 accepts nothing.
		/// </summary>
		public int Draw_ForSLGMain_Naisei( int mapmove_x, int mapmove_y, float alpha, int selected_naisei_type ) {
			int naiseipo = -1;
			bool is_decision = false;

			int use_tex_point = 0;
			int tyousa_sinum = -1;
			List<MapPoint> list = GameG_CL15.MapPoList;
			int naiseitypedata = -1;
			if( selected_naisei_type != -1 ) {
				naiseitypedata = CL15D.GetInt( CL15D.FORMAT.NAISEI, 0, DNAISEI.TARGET, selected_naisei_type );
				//クリックしたら決定
				if( GV.P_Input.GetButtonData( BUTTONDATA.LEFT ) == BUTTONSTATUS.NOW_RELEASE ) {
					is_decision = true;
				}
			}
			Point po = GV.P_Input.GetCurPoint();
			po.X -= mapmove_x;
			po.Y -= mapmove_y;
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					//マウスカーソルがある場合と無い場合で色を変える
					if( list[i].Posi_X < po.X && po.X < list[i].Posi_X + 86 && list[i].Posi_Y < po.Y && po.Y < list[i].Posi_Y + 75 ) {
						if( list[i].CurSeiryoku == GameG_CL15.PlayerSeiryoku && naiseitypedata == (int)NaiseiParam.TARGET_TYPE.MY ) {
							tyousa_sinum = i;
						} else if( list[i].CurSeiryoku != GameG_CL15.PlayerSeiryoku && naiseitypedata == (int)NaiseiParam.TARGET_TYPE.ENEMY ) {
							for( int j = 0 ; j < 4 ; j++ ) {
								// A neighbour entry of -1 marks an empty link and is skipped. Only
								// the first four entries are examined.
								if( list[i].NextPointNum[j] != -1 && list[list[i].NextPointNum[j]].IsUse ) {
									if( list[list[i].NextPointNum[j]].CurSeiryoku == GameG_CL15.PlayerSeiryoku ) {
										tyousa_sinum = i;
									}
								}
							}
						}
						if( is_decision && tyousa_sinum != -1 ) {
							naiseipo = tyousa_sinum;
						}
					}
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( GameG_CL15.PlayerSeiryoku == list[i].CurSeiryoku ) {
						use_tex_point = 1;//プレイヤー
					} else {
						use_tex_point = 0;//ただの敵勢力
					}
					if( tyousa_sinum == i ) {
						// The hover adds 2 to the tile entry, so a hovered player point uses entry
						// 3 and a hovered enemy point uses entry 2.
						use_tex_point += 2;
					}
					MapPointTex_NoPart.ChangeUseVertexNum( use_tex_point );
					MapPointTex_NoPart.Draw( list[i].Posi_X + mapmove_x, list[i].Posi_Y + mapmove_y, (int)alpha );
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					// Each point's info panel shows Hatten on the first row and Kaihatsu 20 pixels
					// below it, both right of the panel at x+70.
					NaiseiInfoTex.Draw( list[i].Posi_X + mapmove_x + 11, list[i].Posi_Y + mapmove_y + 13, (int)alpha );
					NaiseiInfoSuuji.Draw( list[i].Posi_X + mapmove_x + 70, list[i].Posi_Y + mapmove_y + 13, list[i].Hatten, (int)alpha, 2 );
					NaiseiInfoSuuji.Draw( list[i].Posi_X + mapmove_x + 70, list[i].Posi_Y + mapmove_y + 13 + 20, list[i].Kaihatsu, (int)alpha, 2 );
				}
			}
			for( int i = 0 ; i < list.Count ; i++ ) {
				if( list[i].IsUse ) {
					if( list[i].CurSeiryoku != -1 ) {
						if( (int)GameG_CL15.SeiryokuList[list[i].CurSeiryoku].SType == (int)SeiryokuParam.SeiryokuType.MAIN ) {
							SeiryokuNameTex.ChangeUseVertexNum( list[i].CurSeiryoku );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x + 5, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
						} else {
							int dst_x = 2;

							int drawnum = GameG_CL15.SeiryokuList[list[i].CurSeiryoku].DokurituSeiryokuNum + 1;
							if( drawnum < 10 ) {
								dst_x = 9;
							}
							SeiryokuNameTex.ChangeUseVertexNum( CL15C.NUM_SEIRYOKU );
							SeiryokuNameTex.Draw( list[i].Posi_X + mapmove_x - 4, list[i].Posi_Y + mapmove_y + 59, (int)alpha );

							int drawnum_kurai = drawnum % 10;
							int drawnum_juu = drawnum / 10;

							if( drawnum >= 10 ) {
								DokurituSNumTex.ChangeUseVertexNum( drawnum_juu );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
								DokurituSNumTex.ChangeUseVertexNum( drawnum_kurai );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + 8 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
							} else {
								DokurituSNumTex.ChangeUseVertexNum( drawnum_kurai );
								DokurituSNumTex.Draw( list[i].Posi_X + mapmove_x + 11 + 42 + dst_x, list[i].Posi_Y + mapmove_y + 59, (int)alpha );
							}
						}
					}
				}
			}
			return naiseipo;
		}

		/// <summary>
		/// Releases every sprite sheet, the number drawer and the debug text drawer built in the
		/// constructor.
		/// </summary>
		public void End() {
			DdFunc.End( NaiseiInfoTex );
			NaiseiInfoSuuji.End();
			DdFunc.End( MapPointTex_NoPart );
			DdFunc.End( MapPointPartTex );
			DdFunc.End( SeiryokuNameTex );
			DdFunc.End( MapPointTex );
			DdFunc.End( DokurituSNumTex );
			DdFunc.End( PointInfoDraw_ForDebug );
		}
	}
}
