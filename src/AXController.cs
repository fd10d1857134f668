/*
 * Turns keyboard or gamepad input into running positions on two axis pairs (X/Y and AltX/AltY),
 * per-update deltas and button flags, chosen by m_CType. Update is called once per frame. For the
 * keyboard it sets the deltas from key presses and adds them to the positions. For pads it adds
 * scaled stick values and derives the deltas against the Prev fields. SetType keeps the Prev
 * fields in step so that a change of source does not appear as one large delta, and static helpers
 * poll all four pads in order, plus the keyboard for directions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ArkX {
	public class AXController {
		public AXControllerType m_CType = AXControllerType.Mouse;
		/// <summary>
		/// X, Y, AltX and AltY are running totals that nothing in this class clamps.
		/// </summary>
		public int X = 0;
		public int AltX = 0;
		public int Y = 0;
		public int AltY = 0;
		/// <summary>
		/// Each of these is the change in its total during the last Update, and it is zeroed when
		/// the pad is disconnected.
		/// </summary>
		public int DX = 0;
		public int DAltX = 0;
		public int DY = 0;
		public int DAltY = 0;
		protected Rectangle m_Bounds = new Rectangle ( 0, 0, 800, 800 );
		protected Rectangle m_AltBounds = new Rectangle ( -800, -800, 1600, 1600 );
		/// <summary>
		/// These hold the totals as of the last pad Update; the keyboard branch leaves them
		/// untouched.
		/// </summary>
		protected int PrevX = 0;
		protected int PrevAltX = 0;
		protected int PrevY = 0;
		protected int PrevAltY = 0;
		public bool ABtn = false;
		public bool BBtn = false;
		public bool XBtn = false;
		public bool YBtn = false;
		public bool LBtn = false;
		public bool RBtn = false;
		public bool StartBtn = false;
		public bool BackBtn = false;
		public bool IsConnected = true;

		/// <summary>
		/// Copying the totals into the Prev fields makes the first pad Update after a switch report
		/// only that frame's stick motion; for example, with X at 300 after keyboard play and PrevX
		/// still 0, DX would otherwise jump by 300.
		/// </summary>
		public void SetType ( AXControllerType p_Type ) {
			m_CType = p_Type;
			PrevX = X; PrevY = Y; PrevAltX = AltX; PrevAltY = AltY;
		}

		public void Update ( ) {
			if ( m_CType == AXControllerType.NoOne ) {
				return;
			}

			if ( m_CType == AXControllerType.Keyboard ) {
				KeyboardState ks = Keyboard.GetState ( );

				// The deltas are reset every frame so that a released key gives zero movement.
				DX = DY = DAltY = DAltX = 0;

				// Right is positive and Up is negative here, as the pad branch subtracts stick Y, so
				// both sources move Y the same way for "up".
				if ( ks.IsKeyDown ( Keys.Right ) ) { DX = (Int32)AXParams.Params.KeyboardAmplifier; }
				// Each check overwrites the same delta, so when opposite keys are held the later
				// check wins: Left over Right, Down over Up, Q over D and S over Z. The amplifier
				// is truncated to an int, so 5.7 moves 5 units per frame.
				if ( ks.IsKeyDown ( Keys.Left ) ) { DX = -(Int32)AXParams.Params.KeyboardAmplifier; }
				if ( ks.IsKeyDown ( Keys.Up ) ) { DY = -(Int32)AXParams.Params.KeyboardAmplifier; }
				if ( ks.IsKeyDown ( Keys.Down ) ) { DY = (Int32)AXParams.Params.KeyboardAmplifier; }

				if ( ks.IsKeyDown ( Keys.D ) ) { DAltX = (Int32)AXParams.Params.KeyboardAmplifier; }
				if ( ks.IsKeyDown ( Keys.Q ) ) { DAltX = -(Int32)AXParams.Params.KeyboardAmplifier; }
				if ( ks.IsKeyDown ( Keys.Z ) ) { DAltY = -(Int32)AXParams.Params.KeyboardAmplifier; }
				if ( ks.IsKeyDown ( Keys.S ) ) { DAltY = (Int32)AXParams.Params.KeyboardAmplifier; }

				X += DX; Y += DY; 
				AltX += DAltX; AltY += DAltY; 

				// The Alt keys stand in for A and B, left Control for X, Enter and Escape for
				// Start and Back, and the A and P keys for the triggers.
				ABtn = ks.IsKeyDown ( Keys.LeftAlt );
				BBtn = ks.IsKeyDown ( Keys.RightAlt );
				XBtn = ks.IsKeyDown ( Keys.LeftControl );
				StartBtn = ks.IsKeyDown ( Keys.Enter );
				BackBtn = ks.IsKeyDown ( Keys.Escape );
				LBtn = ks.IsKeyDown ( Keys.A );
				RBtn = ks.IsKeyDown ( Keys.P );
			}else{
				// Pad1..Pad4 read their own pads; Mouse takes this branch too and reads pad one.
				GamePadState gs;
				GetPadState ( out gs );
				this.IsConnected = gs.IsConnected;

				// A disconnected pad reads as released: no button held and no movement.
				if ( gs.IsConnected ) {
					ABtn = gs.Buttons.A == ButtonState.Pressed;
					BBtn = gs.Buttons.B == ButtonState.Pressed;
					XBtn = gs.Buttons.X == ButtonState.Pressed;
					YBtn = gs.Buttons.Y == ButtonState.Pressed;
					// The triggers are analog, and more than halfway pressed counts as held.
					LBtn = gs.Triggers.Left > 0.5f;
					RBtn = gs.Triggers.Right > 0.5f;
					StartBtn = gs.Buttons.Start == ButtonState.Pressed;
					BackBtn = gs.Buttons.Back == ButtonState.Pressed;

					// Stick axes run from -1 to 1, are scaled by PadAmplifier and truncated toward
					// zero; with an amplifier of 10, a stick at 0.35 adds 3, and any deflection
					// under 0.1 adds nothing.
					X += (Int32)( gs.ThumbSticks.Left.X * AXParams.Params.PadAmplifier );
					Y -= (Int32)( gs.ThumbSticks.Left.Y * AXParams.Params.PadAmplifier );
					AltX += (Int32)( gs.ThumbSticks.Right.X * AXParams.Params.PadAmplifier );
					AltY -= (Int32)( gs.ThumbSticks.Right.Y * AXParams.Params.PadAmplifier );

					// Prev was saved at the end of the previous pad Update or by SetType, so each
					// delta equals the amount added this frame.
					DX = X - PrevX;
					DY = Y - PrevY;
					DAltX = AltX - PrevAltX;
					DAltY = AltY - PrevAltY;

					PrevX = X;
					PrevY = Y;
					PrevAltX = AltX;
					PrevAltY = AltY;
				}else{
					ABtn = BBtn = XBtn = YBtn = LBtn = RBtn = StartBtn = BackBtn = false;
					DX = DY = DAltY = DAltX = 0;
				}
			}
		}

		/// <summary>
		/// Returns true only for Pad1 to Pad4. Other types still get pad one's state in p_Ret but a
		/// false result, which Wizz uses to skip them.
		/// </summary>
		public bool GetPadState ( out GamePadState p_Ret ) {
			bool Ret = true;

			switch ( m_CType ) {
			case AXControllerType.Pad1:
				p_Ret = GamePad.GetState ( PlayerIndex.One );
				break;
			case AXControllerType.Pad2:
				p_Ret = GamePad.GetState ( PlayerIndex.Two );
				break;
			case AXControllerType.Pad3:
				p_Ret = GamePad.GetState ( PlayerIndex.Three );
				break;
			case AXControllerType.Pad4:
				p_Ret = GamePad.GetState ( PlayerIndex.Four );
				break;
			default:
				p_Ret = GamePad.GetState ( PlayerIndex.One );
				Ret = false;
				break;
			}

			return Ret;
		}

		/// <summary>
		/// Vibrates both motors at half strength, only for Pad1 to Pad4 and only when that pad is
		/// connected; StopWizz sets both motors back to zero.
		/// </summary>
		public void Wizz ( ) {
			GamePadState gs;

			if(GetPadState(out gs )){
				if ( gs.IsConnected ) {
					// The player index is the numeric value of m_CType converted to PlayerIndex.
					GamePad.SetVibration ( (PlayerIndex)m_CType, 0.5f, 0.5f );
				}
			}
		}

		/// <summary>
		/// Unlike Wizz, this method does not check the connection before writing zero vibration.
		/// </summary>
		public void StopWizz ( ) {
			switch ( m_CType ) {
			case AXControllerType.Mouse:
			case AXControllerType.Keyboard:
			case AXControllerType.NoOne:
				break;
			default:
				GamePad.SetVibration ( (PlayerIndex)m_CType, 0f, 0f );
				break;
			}
		}

		/// <summary>
		/// Polls pads one to four in that order and returns the first connected pad holding A, so
		/// if pads two and three both hold it, Pad2 is returned. It returns NoOne when no pad holds
		/// A, and the keyboard is not consulted.
		/// </summary>
		public static AXControllerType WhoPressedAButton ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.A == ButtonState.Pressed ) return AXControllerType.Pad1;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.A == ButtonState.Pressed ) return AXControllerType.Pad2;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.A == ButtonState.Pressed ) return AXControllerType.Pad3;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.A == ButtonState.Pressed ) return AXControllerType.Pad4;
			}

			return AXControllerType.NoOne;
		}

		/// <summary>
		/// Uses the same order and first-match rule as WhoPressedAButton, for the X button.
		/// </summary>
		public static AXControllerType WhoPressedXButton ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.X == ButtonState.Pressed ) return AXControllerType.Pad1;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.X == ButtonState.Pressed ) return AXControllerType.Pad2;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.X == ButtonState.Pressed ) return AXControllerType.Pad3;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.X == ButtonState.Pressed ) return AXControllerType.Pad4;
			}

			return AXControllerType.NoOne;
		}

		/// <summary>
		/// Uses the same order and first-match rule as WhoPressedAButton, for the B button.
		/// </summary>
		public static AXControllerType WhoPressedBButton ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.B == ButtonState.Pressed ) return AXControllerType.Pad1;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.B == ButtonState.Pressed ) return AXControllerType.Pad2;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.B == ButtonState.Pressed ) return AXControllerType.Pad3;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.B == ButtonState.Pressed ) return AXControllerType.Pad4;
			}

			return AXControllerType.NoOne;
		}

		/// <summary>
		/// Uses the same order and first-match rule as WhoPressedAButton, for the Start button.
		/// </summary>
		public static AXControllerType WhoPressedStartButton ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Start == ButtonState.Pressed ) return AXControllerType.Pad1;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Start == ButtonState.Pressed ) return AXControllerType.Pad2;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Start == ButtonState.Pressed ) return AXControllerType.Pad3;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Start == ButtonState.Pressed ) return AXControllerType.Pad4;
			}

			return AXControllerType.NoOne;
		}

		public static AXControllerType WhoPressedBackButton ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Back == ButtonState.Pressed ) return AXControllerType.Pad1;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Back == ButtonState.Pressed ) return AXControllerType.Pad2;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Back == ButtonState.Pressed ) return AXControllerType.Pad3;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.Buttons.Back == ButtonState.Pressed ) return AXControllerType.Pad4;
			}

			return AXControllerType.NoOne;
		}

		/// <summary>
		/// A connected pad whose left stick reads below zero on Y counts, with no threshold of its
		/// own, as does the Down arrow key; negative stick Y matches Down, as it does in Update.
		/// </summary>
		public static bool AnyonePressDown ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y < 0 ) return true;
			}

			if ( Keyboard.GetState ( ).IsKeyDown ( Keys.Down ) ) return true;

			return false;
		}

		/// <summary>
		/// Scans the same way as AnyonePressDown, with stick Y above zero or the Up key.
		/// </summary>
		public static bool AnyonePressUp ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.Y > 0 ) return true;
			}

			if ( Keyboard.GetState ( ).IsKeyDown ( Keys.Up ) ) return true;

			return false;
		}

		public static bool AnyonePressLeft ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X < 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X < 0 ) return true;
			}

			if ( Keyboard.GetState ( ).IsKeyDown ( Keys.Left ) ) return true;

			return false;
		}

		public static bool AnyonePressRight ( ) {
			GamePadState gs = GamePad.GetState ( PlayerIndex.One );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Two );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Three );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X > 0 ) return true;
			}

			gs = GamePad.GetState ( PlayerIndex.Four );
			if ( gs.IsConnected ) {
				if ( gs.ThumbSticks.Left.X > 0 ) return true;
			}

			if ( Keyboard.GetState ( ).IsKeyDown ( Keys.Right ) ) return true;

			return false;
		}

		/// <summary>
		/// Checks pads only, so the Enter key, which Update maps to StartBtn, is not checked here.
		/// </summary>
		public static bool AnyonePressStart ( ) {
			return WhoPressedStartButton ( ) != AXControllerType.NoOne;
		}

		/// <summary>
		/// Checks pads only, so the Escape key, which Update maps to BackBtn, is not checked here.
		/// </summary>
		public static bool AnyonePressBack ( ) {
			return WhoPressedBackButton ( ) != AXControllerType.NoOne;
		}

		/// <summary>
		/// Rectangle takes width and height, not a max corner, so Min=10, Max=100 spans 10 to 100.
		/// </summary>
		public void SetRange(int Min, int Max){
			m_Bounds = new Rectangle( Min, Min, Max - Min, Max - Min );
		}

		public static Vector2 GetMousePos(){
			return Vector2.Zero;
		}
	}
}
