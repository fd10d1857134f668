/*
 * Queues short text notices, such as trophy unlocks and a saving notice, and shows them one at a
 * time in a translucent bar drawn from a one-pixel texture. Update pops the next queued message
 * once the timeout runs out, plays a menu sound, and starts a slide from X 1000 to 500 with a fade
 * in. When 20 updates remain it reverses both, and once the queue is empty the current message is
 * cleared so that Draw stops. GrantTrophy records a new trophy in the save data and queues its
 * name, and the name and description lookups map trophies to fixed text.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ArkX {
	/// <summary>
	/// The Trophy manager class
	/// </summary>
	public class AXTrophyMgr : AXSprite {
		#region member variables
		//The list of messages to read
		protected List<string> m_ListMsg = new List<string>( );
		//The current message displayed
		protected string m_CurMessage = "";
		//Timeout for message display
		protected int m_MsgTimeout = 0;
		#endregion

		#region methods
		public override bool LoadContent ( ) {
			m_Position = new Vector4 ( 800, 700, 500, 40 );
			m_Sprite = AXObject.m_Game.m_ResMgr.m_SpriteBatch;
			m_Texture = AXObject.m_Game.m_ResMgr.m_SinglePixelTexture;
			// This alpha of 100 is replaced by Update's fade once a message is shown.
			m_FGColor = new Color ( 0, 0, 0, 100 );

			return base.LoadContent ( );
		}

		public override void Draw ( GameTime p_GT ) {
			// An empty current message means nothing is showing, so neither the bar nor the text
			// is drawn.
			if ( m_CurMessage == "" ) {
				return;
			}

			BeginDraw ( );
			m_Sprite.Draw ( m_Texture, Position, m_FGColor );
			EndDraw ( );
			DrawString ( m_CurMessage, 10, 5, Color.White );
		}

		public override void Update ( GameTime p_GT ) {
			base.Update ( p_GT );

			// A new message is taken only once the timeout reaches zero, so each message holds the
			// bar for its full timeout: after 200 updates, the next message is popped on the
			// following update.
			if ( m_MsgTimeout <= 0 ) {
				if ( m_ListMsg.Count > 0 ) {
					AXAudio.Instance.PlaySE ( AXSoundEffect.MenuSelect );
					m_CurMessage = m_ListMsg[ 0 ];
					m_ListMsg.RemoveAt ( 0 );
					m_Position.X = 1000;
					m_MsgTimeout = 200;

					// This is an exact match with the text that ShowSaveMessage queues, so the
					// saving notice stays for 100 updates instead of 200.
					if ( m_CurMessage == "Saving..." ) {
						m_MsgTimeout = 100;
					}

					Vector4 Target = m_Position;
					Target.X = 500;
					// Starting fully transparent lets the 20-step fade run from alpha 0 to 200
					// while the bar slides from 1000 to 500.
					m_FGColor = new Color ( 0, 0, 0, 0 );
					this.MoveTo ( Target, 20 );
					this.FadeTo ( new Color ( 0, 0, 0, 200 ), 20 );
				} else {
					m_CurMessage = "";
				}
			} else {
				// This leaves the last 20 updates of the timeout for the slide and fade back out.
				if ( m_MsgTimeout == 20 ) {
					this.MoveBack ( );
					this.FadeBack ( );
				}

				m_MsgTimeout--;
			}
		}

		/// <summary>
		/// Sets a message to be shown in the list
		/// </summary>
		public void ShowMessage ( string p_Msg ) {
			// Duplicates are queued as given, and messages show in the order they were added.
			m_ListMsg.Add ( p_Msg );
		}

		/// <summary>
		/// Shows the saving message
		/// </summary>
		public void ShowSaveMessage ( ) {
			m_ListMsg.Add ( "Saving..." );
		}

		/// <summary>
		/// Grants a trophy to the player
		/// </summary>
		public void GrantTrophy ( AXTrophy p_Trophy ) {
			//Check if the trophy was already unlocked
			if ( AXObject.m_Game.m_Save.HasTrophy ( p_Trophy ) )
				return;

			// Because of the HasTrophy check above, a trophy already in the save queues no second
			// message; the trophy is stored before its notice is queued.
			AXObject.m_Game.m_Save.AddTrophy ( p_Trophy );
			string Msg = "Trophy Unlocked! - " + this.GetTrophyName ( p_Trophy );
			ShowMessage ( Msg );
		}

		/// <summary>
		/// Returns a trophy name from a trophy
		/// </summary>
		public string GetTrophyName ( AXTrophy p_Trophy ) {
			// A trophy not listed in the switch gives an empty name, so its unlock notice ends
			// with the dash.
			string Ret = "";

			switch ( p_Trophy ) {
			case AXTrophy.BossCombo:
				Ret = "One ball 2 kill";
				break;
			case AXTrophy.FirstBoss:
				Ret = "First Confrontation";
				break;
			case AXTrophy.GreatCombo:
				Ret = "Great Combo";
				break;
			case AXTrophy.GreatLoss:
				Ret = "Great Loss";
				break;
			case AXTrophy.Jungler:
				Ret = "Jungler";
				break;
			case AXTrophy.MultiMulti:
				Ret = "Battle Master";
				break;
			case AXTrophy.NiceCombo:
				Ret = "Nice Combo";
				break;
			case AXTrophy.SingleOver:
				Ret = "The job is done";
				break;
			case AXTrophy.SRankAll:
				Ret = "ArkX Master";
				break;
			case AXTrophy.SRankOnce:
				Ret = "Well Done";
				break;
			case AXTrophy.Capitalist:
				Ret = "Capitalist";
				break;
			}

			return Ret;
		}

		/// <summary>
		/// Returns the trophy description given a trophy
		/// </summary>
		public string GetTrophyDescr ( AXTrophy p_Trophy ) {
			string Ret = "";

			switch ( p_Trophy ) {
			case AXTrophy.BossCombo:
				Ret = "Kill 2 bosses with one combo";
				break;
			case AXTrophy.FirstBoss:
				Ret = "Kill the first boss";
				break;
			case AXTrophy.GreatCombo:
				// The thresholds come from AXParams, so the text follows their current values; for
				// example, if GreatComboValue is 500 this reads Break a 500 Points bloc in a
				// combo.
				Ret = "Break a " + AXParams.Params.GreatComboValue.ToString ( ) +" Points bloc in a combo";
				break;
			case AXTrophy.GreatLoss:
				Ret = "Lose " + AXParams.Params.GreatLossValue.ToString ( ) + " balls in a single level";
				break;
			case AXTrophy.Jungler:
				Ret = "Have more than " + AXParams.Params.JunglerValue.ToString ( ) + " balls engaged and clear the level without losing any";
				break;
			case AXTrophy.MultiMulti:
				Ret = "Play " + AXParams.Params.MultiMultiValue.ToString ( ) + " multiplayers games";
				break;
			case AXTrophy.NiceCombo:
				Ret = "Break a " + AXParams.Params.NiceComboValue + " Points bloc in a combo";
				break;
			case AXTrophy.SingleOver:
				Ret = "Beat the single mode";
				break;
			case AXTrophy.SRankOnce:
				Ret = "Get a S-Rank once";
				break;
			case AXTrophy.SRankAll:
				Ret = "Beat the game with only S-Ranks";
				break;
			case AXTrophy.Capitalist:
				Ret = "Collect " + AXParams.Params.CapitalistValue + " credits";
				break;
			}

		   return Ret;
		}
		#endregion
	}
}
