/*
 * Draws a window for one faction: its name strip, a description text, a grid of its units with
 * icon, name and HP digits, and two buttons. Each frame the caller passes the faction index to
 * DrawSeiryokuSelectWindow, which reads that faction's unit list from GameG_CL15.SeiryokuList and
 * returns the pushed button's index. InitSet clears the buttons' selected state before reuse, and
 * End releases every field.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Dd_LIB;
namespace CL15
{
	public class SecondSelectWindow
	{
		Tex2D SelectWidnowTex;
		DdOrgTextDraw BlackPopText;
		Tex2D SeiryokuNameTex;
		DdButton[] SelectButton;
		Tex2D ButtonFrontTex;
		Tex2D UnitBackTex;
		Tex2D UnitNameTex;
		Tex2D HPSuujiTex;

		public SecondSelectWindow()
		{
			SelectWidnowTex=new Tex2D(13,1,0,0,512,512);
			SelectWidnowTex.SetTexUV(0,512,512,512,512);
			
			BlackPopText=new DdOrgTextDraw(CL16G.PFontData,0,0,Color.Black,120);
			
			// The 48 faction name strips come from two sheet columns: entries 0 to 31 at u=256 and
			// entries 32 to 47 at u=512, each 32 pixels below the last. For example, entry 35 is
			// read from (512, 96).
			SeiryokuNameTex=new Tex2D(9,48,0,0,256,32);
			for(int i=0;i<32;i++){
				SeiryokuNameTex.SetTexUV(i,256,32*i,256,32);
			}
			for(int i=32;i<48;i++){
				SeiryokuNameTex.SetTexUV(i,512,(i-32)*32,256,32);
			}
			SelectButton=new DdButton[2];
			for(int i=0;i<2;i++){
				SelectButton[i]=new DdButton(14,0,0,256,64,177,32,null);
				SelectButton[i].SetTexUV(DdButton.ButtonStatus.OFF_STATUS,0,64);
				SelectButton[i].SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS,256,64);
				SelectButton[i].SetTexUV(DdButton.ButtonStatus.PUSH_STATUS,512,64);
				SelectButton[i].SetTexUV(DdButton.ButtonStatus.SELECT_STATUS,512,64);
			}
			ButtonFrontTex=new Tex2D(14,1,0,0,512,32);
			ButtonFrontTex.SetTexUV(0,0,128,512,32);
			HPSuujiTex=new Tex2D(8,10,0,0,16,16);
			for(int i=0;i<10;i++){
				HPSuujiTex.SetTexUV(i,16*i,400,16,16);
			}
			// There is one 16-pixel-high name strip per unit number from 0 to UNIT_NORMAL_END,
			// starting at v=416, so a BaseUnitNum can index it directly.
			UnitNameTex=new Tex2D(8,CL15C.UNIT_NORMAL_END+1,0,0,64,16);
			for(int i=0;i<CL15C.UNIT_NORMAL_END+1;i++){
				UnitNameTex.SetTexUV(i,0,416+16*i,64,16);
			}
			UnitBackTex=new Tex2D(8,1,0,0,128,128);
			UnitBackTex.SetTexUV(0,192,384,128,128);
		}
		
		/// <summary>
		/// Returns -1 without drawing when seiryoku is -1. Otherwise it returns the index of the
		/// button pushed this frame, or -1. Pushes are ignored when isonlydraw is set or alpha is
		/// below 255, though the buttons are still drawn.
		/// </summary>
		public int DrawSeiryokuSelectWindow(int seiryoku,bool isonlydraw,float alpha)
		{
			bool isOnlyDraw=isonlydraw;
			if(seiryoku==-1){
				return -1;
			}
			if(alpha!=255){
				isOnlyDraw=true;
			}
			int pos_x=240;
			int pos_y=100;
			int ret=-1;
			List<UnitParam> up=GameG_CL15.SeiryokuList[seiryoku].UnitList;
			
			SelectWidnowTex.Draw(pos_x,pos_y,(int)alpha);
			SeiryokuNameTex.ChangeUseVertexNum(seiryoku);
			SeiryokuNameTex.Draw(pos_x+8,pos_y+15,(int)alpha);
			for(int i=0;i<2;i++){
				SelectButton[i].ChangePosition(pos_x+122+i*181,pos_y+330);
				if(SelectButton[i].GetButtonStatusAndDraw(alpha)==DdButton.ButtonStatus.PUSH_STATUS){
					if(!isOnlyDraw){
						ret=i;
						SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
					}
				}
			}
			ButtonFrontTex.Draw(pos_x+142,pos_y+330,(int)alpha);
			// Units fill a grid five per row, 90 pixels across and 67 down, so unit 7 lands in
			// column 2, row 1 at (437, 332). The first NOUNIT entry ends the drawing.
			for(int i=0;i<up.Count;i++){
				int unit_num=up[i].BaseUnitNum;
				if(unit_num==CL15C.NOUNIT){
					break;
				}
				int x=pos_x+17+i%5*90;
				int y=pos_y+165+i/5*67;
				UnitBackTex.Draw(x,y,(int)alpha);
				CL16G.UMark.Draw(unit_num,UnitMark.WAKU_TYPE.ONE_BLACK,x+4,y+3,alpha);
				UnitNameTex.ChangeUseVertexNum(unit_num);
				UnitNameTex.Draw(x+33,y+7,(int)alpha);
				// The tens digit is skipped when zero. HP 8 shows one digit at x+70, while HP 35
				// shows 3 at x+63 and 5 at x+70.
				int hp_tens=up[i].Koyou_HP_Base/10;
				int hp_ones=up[i].Koyou_HP_Base%10;
				if(hp_tens>0){
					HPSuujiTex.ChangeUseVertexNum(hp_tens);
					HPSuujiTex.Draw(x+63,y+33,(int)alpha);
				}
				HPSuujiTex.ChangeUseVertexNum(hp_ones);
				HPSuujiTex.Draw(x+70,y+33,(int)alpha);
			}
			// The description belongs to the faction whose name and units are drawn above.
			BlackPopText.Draw(CL15D.GetString(CL15D.FORMAT.SEIRYOKU,0,DSEIRYOKU.COMMENT,seiryoku),pos_x+20,pos_y+70,alpha);
			return ret;
		}
		/// <summary>
		/// Clears any SELECT state left by an earlier push so both buttons can be pushed again.
		/// </summary>
		public void InitSet()
		{
			for(int i=0;i<SelectButton.Length;i++){
				SelectButton[i].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
			}
		}
		
		public void End()
		{
			DdFunc.End(UnitBackTex);
			DdFunc.End(UnitNameTex);
			DdFunc.End(HPSuujiTex);
			DdFunc.End(ButtonFrontTex);
			DdFunc.End(SelectButton);
			DdFunc.End(SeiryokuNameTex);
			DdFunc.End(SelectWidnowTex);
			DdFunc.End(BlackPopText);
		}
	}
}
