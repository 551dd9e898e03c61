/*
 * Draws a 512-pixel window at (240,100) where the player picks a game mode and a difficulty level
 * from two columns of five buttons, then confirms with an OK button. InitSet runs first and
 * disables every button except the preselected mode and level. Each frame, DrawSyahonSelectWindow
 * enables or disables the buttons by alpha, draws everything, writes pushed choices into
 * GameG_CL15.PlayMode and GameG_CL15.GameLevel, and reports pushes through its return value. The
 * static GetModeText and GetLevelText supply the button labels, and End releases every field.
 */
using Microsoft.Xna.Framework;
using Dd_LIB;
namespace CL15
{
	public class FirstSelectWindow
	{
		Tex2D SelectWidnowTex;
		DdButton OKSyahonButton;
		Tex2D OKSyahonTextTex;
		DdButton[] SelectGameModeButton;
		DdButton[] SelectGameLevelButton;
		Tex2D CannotSelectBackTex;
		Tex2D SelectSyahonMojiTex;
		DdOrgTextDraw BlackPopText;
		DdOrgTextDraw WhitePopText;
		DdOrgTextDraw BlackText;
		
		public FirstSelectWindow()
		{
			SelectWidnowTex=new Tex2D(13,1,0,0,512,512);
			SelectWidnowTex.SetTexUV(0,0,512,512,512);
			
			// Mode and level buttons share one layout. The pushed and selected states use the same
			// texture cell, so a chosen button keeps its pushed look. The disabled state uses the
			// idle cell, so disabled buttons look idle.
			SelectGameModeButton=new DdButton[5];
			for(int i=0;i<5;i++){
				SelectGameModeButton[i]=new DdButton(14,0,0,256,32,197,29,null);
				SelectGameModeButton[i].SetTexUV(DdButton.ButtonStatus.OFF_STATUS,0,0);
				SelectGameModeButton[i].SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS,512,0);
				SelectGameModeButton[i].SetTexUV(DdButton.ButtonStatus.PUSH_STATUS,0,32);
				SelectGameModeButton[i].SetTexUV(DdButton.ButtonStatus.SELECT_STATUS,0,32);
				SelectGameModeButton[i].SetTexUV(DdButton.ButtonStatus.CANNOT_STATUS,0,0);
			}
			
			SelectGameLevelButton=new DdButton[5];
			for(int i=0;i<5;i++){
				SelectGameLevelButton[i]=new DdButton(14,0,0,256,32,197,29,null);
				SelectGameLevelButton[i].SetTexUV(DdButton.ButtonStatus.OFF_STATUS,0,0);
				SelectGameLevelButton[i].SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS,512,0);
				SelectGameLevelButton[i].SetTexUV(DdButton.ButtonStatus.PUSH_STATUS,0,32);
				SelectGameLevelButton[i].SetTexUV(DdButton.ButtonStatus.SELECT_STATUS,0,32);
				SelectGameLevelButton[i].SetTexUV(DdButton.ButtonStatus.CANNOT_STATUS,0,0);
			}
			CannotSelectBackTex=new Tex2D(14,1,0,0,512,32);
			CannotSelectBackTex.SetTexUV(0,0,0,512,32);
			CannotSelectBackTex.SetTexColor(200,200,200);
			// The OK button follows the same pattern, with its cells on row 64, and
			// OKSyahonTextTex is drawn over it.
			OKSyahonButton=new DdButton(14,0,0,256,64,177,32,null);
			OKSyahonButton.SetTexUV(DdButton.ButtonStatus.OFF_STATUS,0,64);
			OKSyahonButton.SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS,256,64);
			OKSyahonButton.SetTexUV(DdButton.ButtonStatus.PUSH_STATUS,512,64);
			OKSyahonButton.SetTexUV(DdButton.ButtonStatus.SELECT_STATUS,512,64);
			OKSyahonButton.SetTexUV(DdButton.ButtonStatus.CANNOT_STATUS,0,64);
			OKSyahonTextTex=new Tex2D(14,1,0,0,256,32);
			OKSyahonTextTex.SetTexUV(0,768,64,256,32);
			
			SelectSyahonMojiTex=new Tex2D(14,1,0,0,512,32);
			SelectSyahonMojiTex.SetTexUV(0,512,32,512,32);
			
			BlackPopText=new DdOrgTextDraw(CL16G.PFontData,0,0,Color.Black,40);
			WhitePopText=new DdOrgTextDraw(CL16G.PFontData,0,0,Color.White,40);
			BlackText=new DdOrgTextDraw(CL16G.FontData,0,0,Color.Black,40);
		}
		
		/// <summary>
		/// Returns -1 when nothing was pushed this frame, the mode index 0 to 4 when a mode button
		/// was pushed, and -2 when OK was pushed. OK is checked after the mode buttons, so it wins
		/// if both fire in one frame. A level push changes GameG_CL15.GameLevel but leaves the
		/// return value alone.
		/// </summary>
		public int DrawSyahonSelectWindow(float alpha,int cur_syahon)
		{
			int ret=-1;
			int pos_x=240;
			int pos_y=100;
			// Buttons only take input at full opacity, when CANNOT buttons are turned OFF. During
			// a fade, every button that is not selected becomes CANNOT, so earlier choices stay
			// visible but no new ones can be made.
			if(alpha==255){
				for(int i=0;i<SelectGameModeButton.Length;i++){
					if(SelectGameModeButton[i].GetButtonStatus()==DdButton.ButtonStatus.CANNOT_STATUS){
						SelectGameModeButton[i].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
					}
					
				}
				for(int i=0;i<SelectGameLevelButton.Length;i++){
					if(SelectGameLevelButton[i].GetButtonStatus()==DdButton.ButtonStatus.CANNOT_STATUS){
						SelectGameLevelButton[i].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
					}
				}
				if(OKSyahonButton.GetButtonStatus()==DdButton.ButtonStatus.CANNOT_STATUS){
					OKSyahonButton.SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);	
				}
			}else{
				for(int i=0;i<SelectGameModeButton.Length;i++){
					if(SelectGameModeButton[i].GetButtonStatus()!=DdButton.ButtonStatus.SELECT_STATUS){
						SelectGameModeButton[i].SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
					}
				}
				for(int i=0;i<SelectGameLevelButton.Length;i++){
					if(SelectGameLevelButton[i].GetButtonStatus()!=DdButton.ButtonStatus.SELECT_STATUS){
						SelectGameLevelButton[i].SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
					}
				}
				if(OKSyahonButton.GetButtonStatus()!=DdButton.ButtonStatus.SELECT_STATUS){
					OKSyahonButton.SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
				}
			}
			SelectWidnowTex.ChangeUseVertexNum(0);
			SelectWidnowTex.Draw(pos_x,pos_y,(int)alpha);
			for(int i=0;i<SelectGameModeButton.Length;i++){
				// Buttons are stacked 33 pixels apart. For i=2 the mode button sits at (275, 231)
				// and its label at (293, 236).
				SelectGameModeButton[i].ChangePosition(pos_x+35,pos_y+65+i*33);
				if(SelectGameModeButton[i].GetButtonStatusAndDraw(alpha)==DdButton.ButtonStatus.PUSH_STATUS){
					ret=i;
					// The button index is cast straight to GAMEMODE. This assumes the enum values
					// 0 to 4 follow the same order as the labels in GetModeText.
					GameG_CL15.PlayMode=(GAMEMODE)i;
					// Clearing every mode button before marking the pushed one leaves a single
					// mode shown as selected.
					for(int j=0;j<SelectGameModeButton.Length;j++){
						SelectGameModeButton[j].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
					}
					SelectGameModeButton[ret].SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
				}
				WhitePopText.Draw(GetModeText(i),pos_x+53,pos_y+70+i*33,alpha);
			}
			for(int i=0;i<SelectGameLevelButton.Length;i++){
				// The level column uses the same rows, shifted right: button x is 492 and label x
				// is 510.
				SelectGameLevelButton[i].ChangePosition(pos_x+27+225,pos_y+65+i*33);
				if(SelectGameLevelButton[i].GetButtonStatusAndDraw(alpha)==DdButton.ButtonStatus.PUSH_STATUS){
					GameG_CL15.GameLevel=i;
					for(int j=0;j<SelectGameLevelButton.Length;j++){
						SelectGameLevelButton[j].SetButtonStatus(DdButton.ButtonStatus.OFF_STATUS);
					}
					SelectGameLevelButton[i].SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
				}
				WhitePopText.Draw(GetLevelText(i),pos_x+45+225,pos_y+70+i*33,alpha);
			}
			
			OKSyahonButton.ChangePosition(pos_x+305,pos_y+376);
			// Once pushed, OK stays SELECT. Neither the full-alpha pass nor the fade pass changes
			// a selected button, so it stays selected until InitSet runs.
			if(OKSyahonButton.GetButtonStatusAndDraw(alpha)==DdButton.ButtonStatus.PUSH_STATUS){
				OKSyahonButton.SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
				ret=-2;
			}
			OKSyahonTextTex.Draw(pos_x+350,pos_y+377,(int)alpha);
			
			SelectSyahonMojiTex.Draw(pos_x+105,pos_y+50,(int)alpha);
			{
				string gamemode_text="";
				// The description follows the mode stored in GameG_CL15.PlayMode, not the hovered
				// button, so it changes only after a mode push or an outside write. A mode outside
				// these five cases draws the initial empty text.
				switch(GameG_CL15.PlayMode){
				case GAMEMODE.TOP:
					gamemode_text="<最大勢力化モード>\n\n　自勢力が最大勢力かつ2番目の勢力から20以上の拠点数\n差をつけるとゲームクリアとなるモードです。\n　とりあえずプレイするならお勧めのモードです。";
					break;
				case GAMEMODE.TURN_50:
					gamemode_text="<50ターン制限モード>\n\n　50ターン経過時に最大勢力ならクリアとなるモードです。\nさくっと短時間プレイしたい人にお勧めです。";
					break;
				case GAMEMODE.TURN_100:
					gamemode_text="<100ターン制限モード>\n\n　100ターン経過時に最大勢力ならクリアとなるモード\nです。50ターン制限モードでは物足りないけど長いモード\nは気が引ける人向けです。";
					break;
				case GAMEMODE.TURN_150:
					gamemode_text="<150ターン制限モード>\n\n　150ターン経過時に最大勢力ならクリアとなるモード\nです。じっくり時間をかけてやりたい人向けのモードです。";
					break;
				case GAMEMODE.ALL:
					gamemode_text="<完全統一モード>\n\n　全ての拠点を占拠すればゲームクリアとなるモードです。\n最後までやり切りらないと気が済まない人向けです。";
					break;
				}
				BlackText.Draw(gamemode_text,pos_x+22,pos_y+261,alpha);
			}			
			return ret;
		}
		/// <summary>
		/// The label of mode button 0 to 4 (the GAMEMODE order). The save list shows it too.
		/// </summary>
		public static string GetModeText(int mode)
		{
			string mode_text="";
			// Values outside 0 to 4 match no case and return the initial empty text; GetLevelText
			// behaves the same way.
			switch(mode){
			case 0:
				mode_text="最大勢力化";
				break;
			case 1:
				mode_text="50ターン制限";
				break;
			case 2:
				mode_text="100ターン制限";
				break;
			case 3:
				mode_text="150ターン制限";
				break;
			case 4:
				mode_text="完全統一";
				break;
			}
			return mode_text;
		}
		/// <summary>
		/// The label of level button 0 to 4. The save list shows it too.
		/// </summary>
		public static string GetLevelText(int level)
		{
			string level_text="";
			switch(level){
			case 0:
				level_text="かんたん";
				break;
			case 1:
				level_text="やさしめ";
				break;
			case 2:
				level_text="ふつう";
				break;
			case 3:
				level_text="むずかしい";
				break;
			case 4:
				level_text="げきむず";
				break;
			}
			return level_text;
		}
		/// <summary>
		/// sel_mapnum must be 0 to 4 because it indexes the mode buttons directly. All buttons
		/// start as CANNOT so nothing responds while the window fades in. The given mode and level
		/// 2 are marked SELECT, and the first frame drawn at alpha 255 turns the rest OFF.
		/// </summary>
		public void InitSet(int sel_mapnum)
		{
			for(int i=0;i<SelectGameModeButton.Length;i++){
				SelectGameModeButton[i].SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
			}
			SelectGameModeButton[sel_mapnum].SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
			for(int i=0;i<SelectGameLevelButton.Length;i++){
				SelectGameLevelButton[i].SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
			}
			SelectGameLevelButton[2].SetButtonStatus(DdButton.ButtonStatus.SELECT_STATUS);
			OKSyahonButton.SetButtonStatus(DdButton.ButtonStatus.CANNOT_STATUS);
		}
		
		/// <summary>
		/// Passes each texture, button array and text drawer created in the constructor to
		/// DdFunc.End.
		/// </summary>
		public void End()
		{
			DdFunc.End(CannotSelectBackTex);
			DdFunc.End(OKSyahonTextTex);
			DdFunc.End(OKSyahonButton);
			DdFunc.End(SelectSyahonMojiTex);
			DdFunc.End(SelectGameModeButton);
			DdFunc.End(SelectGameLevelButton);
			DdFunc.End(BlackPopText);
			DdFunc.End(WhitePopText);
			DdFunc.End(BlackText);
			DdFunc.End(SelectWidnowTex);
		}
	}
}
