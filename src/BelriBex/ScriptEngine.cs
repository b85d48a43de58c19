using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using BelriBex.scrCommand;
using BelriBex.spFunc;

namespace BelriBex
{
	/// <summary>
	/// Both fields below are static, so every ScriptEngine instance drives the same script system
	/// and the same command object; a second instance is not isolated from the first.
	/// </summary>
	internal class ScriptEngine {

		/// <summary>
		/// Holds the operand stack, call frames, tables and suspend state of the one loaded script.
		/// It is null until managerInit creates it and is set back to null by managerFinish.
		/// loadScript, initScriptCall and the interpreter methods use it without a null check, so
		/// managerInit has to come first.
		/// </summary>
		public static C_ScriptSystem s_sys = null;
		/// <summary>
		/// Receives every special-function call made by scripts. It is replaced each time a
		/// ScriptEngine is constructed, and it is disposed and nulled by managerFinish; after that
		/// the Attach methods do nothing and a special-function call would dereference null.
		/// </summary>
		static C_Command command = null;

		//---------------------
		// ゲーム側からの使用
		//---------------------
		public ScriptEngine( MultipleLoadHelper load_helper )
        {
            // Assigns the static field, so constructing another engine replaces the command object
            // for every instance, not only for this one.
            command = new C_Command( load_helper );
        }

		/// <summary>
		/// Like the other Attach methods, this forwards only while command exists and is silently
		/// ignored after managerFinish has nulled it.
		/// </summary>
		public void AttachCallEvent( System.Action<int> call_event )
		{
			if( command != null )
			{
				command.AttachCallEvent( call_event );
			}
		}

		public void AttachCallGoToScene( System.Action<Define.Scene.NameEnum, bool> action )
		{
			if( command != null )
			{
				command.AttachCallGoToScene( action );
			}
		}

		/// <summary>
		/// Passes all the game-side managers through to the command object in a single call; the
		/// engine itself stores none of them.
		/// </summary>
		public void Attach(EventContentsController content,
						   EventCameraController camera,
						   FadeManager fade,
						   EffectFactory effect,
						   SoundManager sound,
						   UserManager user,
						   MapLoader map,
						   EventUIController ui,
						   EventManager event_manager
						   )
		{
			if( command != null )
			{
				command.Attach( content, camera, fade, effect, sound, user, map, ui, event_manager );
			}
		}

		/// <summary>
		/// Has an empty body, so every message routed here is discarded, including the
		/// per-instruction trace in _function_parse and the error texts sent through LogStr, even
		/// though callers still format them.
		/// </summary>
		public void Log( string s ) {
		}

		public void LogCon( string s ) {
		}

		//---------------------
		// サブ
		//---------------------
		void LogStr( string s ) {
			Log( s );
		}

		void LogInt( int n ) {
			Log( string.Format( "{0}\n", n ) );
		}

		void LogDouble( double x ) {
			Log( string.Format( "{0}\n", x ) );
		}

		//--------------
		System.IntPtr _IntPtrAdd( System.IntPtr _ptr, int _add ) {
			return new System.IntPtr( _ptr.ToInt64() + _add );
		}

		//--------------
		void SP_PUSH( long data ) {
			// Stores at slot stack_idx and then advances, so stack_idx always names the next free
			// slot and equals the number of live values. Reaching stack_size is only reported
			// through LogStr, and execution carries on.
			s_sys.stack_buffer[s_sys.stack_idx] = data;
			s_sys.stack_idx++;

			if( s_sys.stack_idx >= s_sys.stack_size ) {
				LogStr( "error : script stack overflow\n" );
			}
		}

		//--------------
		long SP_POP() {
			long work;

			// Reads the top value at stack_idx - 1 and then lowers the index, so a pop right after
			// a push returns the pushed value. The run-out check only logs, like the overflow
			// check in SP_PUSH.
			work = s_sys.stack_buffer[s_sys.stack_idx - 1];
			s_sys.stack_idx--;

			if( s_sys.stack_idx < 0 ) {
				LogStr( "error : script stack run out\n" );
			}

			return work;
		}

		//--------------
		int _getFunctionNo( spFunc.eFUNC1 enumNo ) {
			// Linear search of the special-function table, over its first 227 entries, for the
			// entry whose pcode matches; the result is that entry's index. A result of 0 also
			// means not found, and both callers in VCPU_PROCESS treat 0 as an unregistered
			// function, so the entry at index 0 is never dispatched.
			for( int i = 0; i < 227; i++ ) {
				if( s_sys.cSpFunc.special_function[i].pcode == enumNo ) {
					return i;
				}
			}
			return 0;
		}

        /// <summary>
        /// Reads the arguments, dispatches by pcode to the matching C_Command method, and then pops
        /// the arguments. The returned ret is what VCPU_PROCESS pushes when the table entry's type
        /// is not TK_NONE.
        /// </summary>
        private int _callFunction( spFunc.T_SpFunc sp ) {

			int i;
			long[] arg = null;
			int ret = 0;

			// Arguments are copied without popping, in push order. With argnum 2 and stack_idx 5,
			// arg[0] is stack_buffer[3] (pushed first) and arg[1] is stack_buffer[4] (the top).
			// Each value passes through an int cast, so only its low 32 bits survive,
			// sign-extended back to long. When argnum is 0, arg stays null, so any case that
			// indexes arg relies on the table entry declaring enough arguments.
			if( sp.argnum > 0 ) {
				arg = new long[sp.argnum];
				for( i = 0; i < sp.argnum; i++ ) {
					arg[i] = ( int ) s_sys.stack_buffer[s_sys.stack_idx - sp.argnum + i];
				}
			}

			// Cases that assign ret are the value-returning functions. Every other case leaves ret
			// at 0, which is still pushed if the table entry declares a non-void type. Because of
			// the copy order above, arg[0] is always the first argument the script pushed.
			switch( sp.pcode ) {
			// This case returns before the pop loop below, so its argument stays on the stack
			// after the call.
			case spFunc.eFUNC1.SPFUNC1_CALLEVENT:
				command._callevent( arg[0] );
				return ret;

			case spFunc.eFUNC1.SPFUNC1_RANDOM:
				ret = command._random( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_QUICKSAVE:
				command._quicksave();
				break;
			case spFunc.eFUNC1.SPFUNC1_SETBUILDANCHOR:
				command._setbuildanchor( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETGOODSANCHOR:
				command._setgoodsanchor( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCHANGENPCAIREQUEST:
				command._setchangenpcairequest( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETNPCPOSITIONREQUEST:
				command._setnpcpositionrequest( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETNPCLOOKATREQUEST:
				command._setnpclookatrequest( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETUNKNOWNNAMECHARACTER:
				command._setunknownnamecharacter( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETEVENTFINISHED:
				command._seteventfinished( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHANGEMAP:
				command._changemap( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_UPDATEMAP:
				command._updatemap();
				break;
			case spFunc.eFUNC1.SPFUNC1_SETMAPID:
				command._setmapid( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHANGESEASON:
				command._changeseason( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHANGETIME:
				command._changetime( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHANGEWEATHER:
				command._changeweather( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_APPLYWEATHERANDTIME:
				command._applyweatherandtime();
				break;
			case spFunc.eFUNC1.SPFUNC1_FADEIN:
				command._fadein( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_FADEOUT:
				command._fadeout( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADPLAYER:
				command._loadplayer();
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADNPC:
				command._loadnpc( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADANIMAL:
				command._loadanimal( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADBUG:
				command._loadbug( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADEFFECT:
				command._loadeffect( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADBGM:
				command._loadbgm( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADSE:
				command._loadse( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADMAP:
				command._loadmap( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADEVENTIMAGE:
				command._loadeventimage( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_LOADITEM:
				command._loaditem( arg[0] );
				break;
			// The create functions hand their result back through ret; VCPU_PROCESS pushes it for
			// the script when the table entry is typed.
			case spFunc.eFUNC1.SPFUNC1_CREATEPLAYER:
				ret = command._createplayer();
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATENPC:
				ret = command._createnpc( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATEANIMAL:
				ret = command._createanimal( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATEBUG:
				ret = command._createbug( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATEEFFECT:
				ret = command._createeffect( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATEITEM:
				ret = command._createitem( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DELETECHARACTER:
				command._deletecharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DELETEITEM:
				command._deleteitem( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYBGM:
				ret = command._playbgm( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPBGM:
				command._stopbgm( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYSE:
				command._playse( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYEFFECT:
				command._playeffect( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPEFFECT:
				command._stopeffect( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCAMERAPOSITION:
				command._setcameraposition( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCAMERAPOSITIONTOCHARACTER:
				command._setcamerapositiontocharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_MOVECAMERA:
				command._movecamera( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_MOVECAMERATOCHARACTER:
				command._movecameratocharacter( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCAMERACHASECHARACTER:
				command._setcamerachasecharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STARTSHAKECAMERA:
				command._startshakecamera( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPSHAKECAMERA:
				command._stopshakecamera( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERAZOOMIN:
				command._camerazoomin();
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERAZOOMOUT:
				command._camerazoomout();
				break;

			case spFunc.eFUNC1.SPFUNC1_SETCHARACTERPOSITION:
				command._setcharacterposition( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_MOVECHARACTER:
				command._movecharacter( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCHARACTERLOOKATPOSITION:
				command._setcharacterlookatposition( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCHARACTERLOOKATCHARACTER:
				command._setcharacterlookatcharacter( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETCHARACTERROTATION:
				command._setcharacterrotation( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTERLOOKATPOSITION:
				command._characterlookatposition( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTERLOOKATCHARACTER:
				command._characterlookatcharacter( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETALWAYSLOOKATCHARACTER:
				command._setalwayslookatcharacter( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_UNSETALWAYSLOOKATCHARACTER:
				command._unsetalwayslookatcharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ROTATECHARACTER:
				command._rotatecharacter( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYACTION:
				command._playaction( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SIMPLEPLAYACTION:
				command._simpleplayaction( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPACTION:
				command._stopaction( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETLOOPMOVESTARTPOS:
				command._setloopmovestartpos( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETLOOPMOVEENDPOS:
				command._setloopmoveendpos( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETLOOPMOVEINTERVAL:
				command._setloopmoveinterval( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STARTLOOPMOVE:
				command._startloopmove( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPLOOPMOVE:
				command._stoploopmove( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETFOOTSTEP:
				command._setfootstep( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETAUTOCONTROLDOOR:
				command._setautocontroldoor( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETFORCEMOVEMODE:
				command._setforcemovemode( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ADDNPCLIKABILITY:
				command._addnpclikability( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ADDHANDOVERITEM:
				command._addhandoveritem( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWCHARACTER:
				command._showcharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_HIDECHARACTER:
				command._hidecharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETITEMPOSITION:
				command._setitemposition( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEHANDITEM:
				command._activatehanditem( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEHEADITEM:
				command._activateheaditem( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DEACTIVATEITEM:
				command._deactivateitem( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEFOODOBJECT:
				command._activatefoodobject( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DEACTIVATEFOODOBJECT:
				command._deactivatefoodobject( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_TALK:
				command._talk( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_THINK:
				command._think( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SURPRISETALK:
				command._surprisetalk( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHOICE:
				command._choice( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_THINKCHOICE:
				command._thinkchoice( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GETCHOICERESULT:
				ret = command._getchoiceresult();
				break;
			case spFunc.eFUNC1.SPFUNC1_BEGINEVENTTALK:
				command._begineventtalk();
				break;
			case spFunc.eFUNC1.SPFUNC1_ENDEVENTTALK:
				command._endeventtalk();
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTTHINK:
				command._eventthink( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTSURPRISETALK:
				command._eventsurprisetalk( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTCHOICE:
				command._eventchoice( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTTHINKCHOICE:
				command._eventthinkchoice( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTTALK:
				command._eventtalk( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWEVENTTALKCHARACTER:
				command._showeventtalkcharacter( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_HIDEEVENTTALKCHARACTER:
				command._hideeventtalkcharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWBLANKEVENTIMAGE:
				command._showblankeventimage();
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWEVENTIMAGE:
				command._showeventimage( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_HIDEEVENTIMAGE:
				command._hideeventimage();
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTIMAGETALK:
				command._eventimagetalk( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTIMAGETEXT:
				command._eventimagetext( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GETCARNIVALEXHIBITID:
				ret = command._getcarnivalexhibitid();
				break;
			case spFunc.eFUNC1.SPFUNC1_GETCARNIVALEXHIBITVALUE:
				ret = command._getcarnivalexhibitvalue();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAIT:
				command._wait( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITCAMERA:
				command._waitcamera();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITCHARACTER:
				command._waitcharacter( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITALLCHARACTER:
				command._waitallcharacter();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITLOOPMOVE:
				command._waitloopmove( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITTALK:
				command._waittalk();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITEFFECT:
				command._waiteffect( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITALLEFFECT:
				command._waitalleffect();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITEVENTIMAGE:
				command._waiteventimage();
				break;

			case spFunc.eFUNC1.SPFUNC1_ISEVENTFINISHED:
				ret = command._iseventfinished( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ISREPLAYEVENT:
				ret = command._isreplayevent();
				break;
			case spFunc.eFUNC1.SPFUNC1_ADDITEM:
				command._additem( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GETEQUIPITEMID:
				ret = command._getequipitemid();
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATETUTORIALPLAYER:
				ret = command._createtutorialplayer();
				break;
			case spFunc.eFUNC1.SPFUNC1_SETUPTUTORIALNPCCOMMANDS:
				command._setuptutorialnpccommands( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_BEGINFREESTATE:
				command._beginfreestate();
				break;
			case spFunc.eFUNC1.SPFUNC1_ENDFREESTATE:
				command._endfreestate();
				break;
			case spFunc.eFUNC1.SPFUNC1_FORCEENDFREESTATE:
				command._forceendfreestate();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITFREESTATE:
				command._waitfreestate();
				break;
			case spFunc.eFUNC1.SPFUNC1_RESUMEFREESTATE:
				command._resumefreestate();
				break;
			case spFunc.eFUNC1.SPFUNC1_GETINPUTBUTTON:
				ret = command._getinputbutton();
				break;
			case spFunc.eFUNC1.SPFUNC1_GETEXECUTEDCOMMANDTYPE:
				ret = command._getexecutedcommandtype();
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATERANGEMARK:
				command._activaterangemark( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DEACTIVATERANGEMARK:
				command._deactivaterangemark();
				break;
			case spFunc.eFUNC1.SPFUNC1_CULTIVATEGROUND:
				command._cultivateground( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GROWCROPS:
				command._growcrops();
				break;
			case spFunc.eFUNC1.SPFUNC1_INPUTFARMNAME:
				command._inputfarmname();
				break;
			case spFunc.eFUNC1.SPFUNC1_ADDANIMAL:
				command._addanimal( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTSKIPRESTRAINT:
				command._eventskiprestraint();
				break;
			case spFunc.eFUNC1.SPFUNC1_CREATENPC2:
				ret = command._createnpc2( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_RAISEMAXSTAMINA:
				command._raisemaxstamina( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETEFFECTROTATION:
				command._seteffectrotation( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_OPENUI:
				command._openui( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CLOSEUI:
				command._closeui();
				break;
			case spFunc.eFUNC1.SPFUNC1_ENABLEINPUT:
				command._enableinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_DISABLEINPUT:
				command._disableinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_REMOVEITEM:
				command._removeitem( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERALIMITZOOMIN:
				command._cameralimitzoomin();
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERALIMITZOOMOUT:
				command._cameralimitzoomout();
				break;
			case spFunc.eFUNC1.SPFUNC1_ADDCOOKINGRECIPE:
				command._addcookingrecipe( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_FERTILIZEGROUND:
				command._fertilizeground( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SOWSEEDGROUND:
				command._sowseedground( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WETGROUND:
				command._wetground( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITBUTTONINPUT:
				command._waitbuttoninput();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITALLINPUT:
				command._waitallinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_RESUMEINPUT:
				command._resumeinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_CANCELINPUT:
				command._cancelinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_GIVEACHIEVEMENT:
				command._giveachievement( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_TUTORIALEVENTCHOICE:
				command._tutorialeventchoice( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GOTOSCENE:
				command._gotoscene( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYMOVIE:
				command._playmovie();
				break;
			case spFunc.eFUNC1.SPFUNC1_MINEGROUND:
				command._mineground( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETUPTUTORIALTALKCOMMANDS:
				command._setuptutorialtalkcommands( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GETTALKCHARACTER:
				ret = command._gettalkcharacter();
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWENDROLL:
				command._showendroll();
				break;
			case spFunc.eFUNC1.SPFUNC1_TRANSITIONOUT:
				command._transitionout();
				break;
			case spFunc.eFUNC1.SPFUNC1_EVENTSKIPPERMIT:
				command._eventskippermit();
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERALIMITZOOMINIMMEDIATE:
				command._cameralimitzoominimmediate();
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERALIMITZOOMOUTIMMEDIATE:
				command._cameralimitzoomoutimmediate();
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEEQUIPITEM:
				command._activateequipitem( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_HIDEENDROLL:
				command._hideendroll();
				break;
			case spFunc.eFUNC1.SPFUNC1_VICTORYEXHIBITANIMAL:
				command._victoryexhibitanimal();
				break;
			case spFunc.eFUNC1.SPFUNC1_TALKRIGHT:
				command._talkright( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_THINKRIGHT:
				command._thinkright( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SURPRISETALKRIGHT:
				command._surprisetalkright( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CLEARMAP:
				command._clearmap();
				break;
			case spFunc.eFUNC1.SPFUNC1_SAVE:
				command._save( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATELEFTHANDITEM:
				command._activatelefthanditem( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_RECOVERSTAMINA:
				command._recoverstamina( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_FLATTENGROUNDS:
				command._flattengrounds();
				break;
			case spFunc.eFUNC1.SPFUNC1_SETITEMROTATION:
				command._setitemrotation( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SUSPENDCHARACTERACTIONSIGNAL:
				command._suspendcharacteractionsignal( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_RESUMECHARACTERACTIONSIGNAL:
				command._resumecharacteractionsignal( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CAMERAFORCEZOOMINIMMEDIATE:
				command._cameraforcezoominimmediate( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYMANAGEDSE:
				ret = command._playmanagedse( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITSE:
				command._waitse( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITALLSE:
				command._waitallse();
				break;
			case spFunc.eFUNC1.SPFUNC1_HUGECHARACTERHEAD:
				command._hugecharacterhead( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_REDUCTIONCHARACTERHEAD:
				command._reductioncharacterhead( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETITEMSCALE:
				command._setitemscale( arg[0], arg[1], arg[2], arg[3] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SETDOKODEMODOORPLACES:
				command._setdokodemodoorplaces( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DISABLEDOORS:
				command._disabledoors();
				break;
			case spFunc.eFUNC1.SPFUNC1_SETDISAPPEARANIMAL:
				command._setdisappearanimal( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYVOICE:
				ret = command._playvoice( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_TALKVOICE:
				command._talkvoice( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPVOICE:
				command._stopvoice( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPALLVOICE:
				command._stopallvoice();
				break;
			case spFunc.eFUNC1.SPFUNC1_WAITVOICE:
				command._waitvoice( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYGOODSANIMATION:
				command._playgoodsanimation( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_UPDATEBUILDINGSANDGOODS:
				command._updatebuildingsandgoods( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEMAPBG:
				command._activatemapbg( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DEACTIVATEMAPBG:
				command._deactivatemapbg( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATEALLMAPBG:
				command._activateallmapbg();
				break;
			case spFunc.eFUNC1.SPFUNC1_DEACTIVATEALLMAPBG:
				command._deactivateallmapbg();
				break;
			case spFunc.eFUNC1.SPFUNC1_ACTIVATELEFTEQUIPITEM:
				command._activateleftequipitem( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTEROPENEYE:
				command._characteropeneye( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTERCLOSEEYE:
				command._charactercloseeye( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ENABLESTICKINPUT:
				command._enablestickinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_DISABLESTICKINPUT:
				command._disablestickinput();
				break;
			case spFunc.eFUNC1.SPFUNC1_REGISTERDISABLECOMMAND:
				command._registerdisablecommand( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_UNREGISTERDISABLECOMMAND:
				command._unregisterdisablecommand( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYLOOPSE:
				ret = command._playloopse( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_STOPSE:
				command._stopse( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_PLAYOVERHEADEFFECT:
				command._playoverheadeffect( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_APPLYCHANGEDTIME:
				command._applychangedtime();
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTERLOOKATPOSITION2:
				command._characterlookatposition2( arg[0], arg[1], arg[2], arg[3], arg[4] );
				break;
			case spFunc.eFUNC1.SPFUNC1_CHARACTERLOOKATCHARACTER2:
				command._characterlookatcharacter2( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_GETCOMMANDCHARGECOUNT:
				ret = command._getcommandchargecount();
				break;
			case spFunc.eFUNC1.SPFUNC1_GETSHIPPEDITEMCOUNT:
				ret = command._getshippeditemcount( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_EMPTYALLITEMSTEMP:
				command._emptyallitemstemp();
				break;
			case spFunc.eFUNC1.SPFUNC1_CHANGECHARACTERFACE:
				command._changecharacterface( arg[0], arg[1] );
				break;
			case spFunc.eFUNC1.SPFUNC1_HARVESTCROPGROUND:
				command._harvestcropground( arg[0], arg[1], arg[2] );
				break;
			case spFunc.eFUNC1.SPFUNC1_SHOWQUICKSLOTUI:
				command._showquickslotui();
				break;
			case spFunc.eFUNC1.SPFUNC1_HIDEQUICKSLOTUI:
				command._hidequickslotui();
				break;
			case spFunc.eFUNC1.SPFUNC1_ENABLEENVIROMENTSE:
				command._enableenviromentse();
				break;
			case spFunc.eFUNC1.SPFUNC1_DISABLEENVIROMENTSE:
				command._disableenviromentse();
				break;
			case spFunc.eFUNC1.SPFUNC1_USECANNEDSEASON:
				command._usecannedseason( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_DISABLESCREENSHOT:
				command._disablescreenshot();
				break;
			case spFunc.eFUNC1.SPFUNC1_ENABLESCREENSHOT:
				command._enablescreenshot();
				break;
			case spFunc.eFUNC1.SPFUNC1_HASACTIONINPUT:
				ret = command._hasactioninput( arg[0] );
				break;
			case spFunc.eFUNC1.SPFUNC1_ISUSEJOYSTICK:
				ret = command._isusejoystick();
				break;

			// A pcode that is in the table but has no case here is logged and otherwise ignored.
			// Its arguments are still popped below, and ret stays 0.
			default:
				Log( "function not implement. code=" + sp.pcode );
				break;
			}

			// pop引数
			if( sp.argnum > 0 ) {
				// Popping only after the call lets each case read its arguments in place. Every
				// case that breaks rather than returns removes exactly argnum values, which keeps
				// stack_idx balanced before VCPU_PROCESS pushes ret.
				for( i = 0; i < sp.argnum; i++ ) {
					SP_POP();
				}
			}
			return ret;
		}

		//---------------------
		// シーケンスマネージャからの命令
		//---------------------
		public void managerInit( uint _stacksize ) {
			// Replaces the whole system with a new one of the given stack depth, so globals,
			// frames, tables and flags start from their initial values, and asks the command
			// object to reset. loadScript writes into s_sys, so this must run before it.
			s_sys = new C_ScriptSystem( _stacksize );
			if( command != null ) {
				command.Reset();
			}
		}

		public void managerFinish() {
			// clearScript runs first so the pinned script handle is released before the system is
			// dropped; afterwards isScriptProcessEnd reports true because s_sys is null.
			if( s_sys != null ) {
				clearScript();

				if( s_sys.stack_buffer != null ) {
					s_sys.stack_buffer = null;
				}

				s_sys = null;
			}
			// Disposing and nulling the shared command means a new ScriptEngine must be
			// constructed before scripts can call special functions again.
			if( command != null ) {
				command.Dispose();
				command = null;
			}
		}

		//----------------------
		string VCPU_NAME( int op ) {

			// Gives a fixed 13-character mnemonic for the trace line in _function_parse.
			// OP_CALLSPFUNC2 shares the CALLSPFUNC label, and any other op yields Unknown.
			switch( op ) {
			case ( int ) scrTypedef.EOp.OP_RETURN: return "RETURN       ";
			case ( int ) scrTypedef.EOp.OP_CALL: return "CALL         ";
			case ( int ) scrTypedef.EOp.OP_JMP: return "JMP          ";
			case ( int ) scrTypedef.EOp.OP_LABEL: return "LABEL        ";
			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC: return "CALLSPFUNC   ";
			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC2: return "CALLSPFUNC   ";
			case ( int ) scrTypedef.EOp.OP_PUSH: return "PUSH         ";
			case ( int ) scrTypedef.EOp.OP_PUSH_I: return "PUSH_I       ";
			case ( int ) scrTypedef.EOp.OP_PUSH_S: return "PUSH_S       ";
			case ( int ) scrTypedef.EOp.OP_PUSH_M: return "PUSH_M       ";
			case ( int ) scrTypedef.EOp.OP_TEMP_PUSHSP: return "TEMP_PUSHSP  ";
			case ( int ) scrTypedef.EOp.OP_TEMP_POPSP: return "TEMP_POPSP   ";

			case ( int ) scrTypedef.EOp.OP_ADD: return "ADD          ";
			case ( int ) scrTypedef.EOp.OP_SUB: return "SUB          ";
			case ( int ) scrTypedef.EOp.OP_MUL: return "MUL          ";
			case ( int ) scrTypedef.EOp.OP_DIV: return "DIV          ";
			case ( int ) scrTypedef.EOp.OP_MOD: return "MOD          ";
			case ( int ) scrTypedef.EOp.OP_AND: return "AND          ";
			case ( int ) scrTypedef.EOp.OP_OR: return "OR           ";
			case ( int ) scrTypedef.EOp.OP_XOR: return "XOR          ";
			case ( int ) scrTypedef.EOp.OP_NOT: return "NOT          ";
			case ( int ) scrTypedef.EOp.OP_SHR: return "SHR          ";
			case ( int ) scrTypedef.EOp.OP_SHL: return "SHL          ";
			case ( int ) scrTypedef.EOp.OP_INC: return "INC          ";
			case ( int ) scrTypedef.EOp.OP_DEC: return "DEC          ";
			case ( int ) scrTypedef.EOp.OP_IF: return "IF           ";
			case ( int ) scrTypedef.EOp.OP_MOV: return "MOV          ";
			case ( int ) scrTypedef.EOp.OP_MOVM: return "MOVM         ";
			case ( int ) scrTypedef.EOp.OP_LEAS: return "LEAS         ";

			case ( int ) scrTypedef.EOp.OP_COMPARE_BELOW: return "CMPBE        ";
			case ( int ) scrTypedef.EOp.OP_COMPARE_LESS_EQ: return "CMPLE        ";
			case ( int ) scrTypedef.EOp.OP_COMPARE_ABOVE: return "CMPAB        ";
			case ( int ) scrTypedef.EOp.OP_COMPARE_MORE_EQ: return "CMPME        ";
			case ( int ) scrTypedef.EOp.OP_COMPARE_EQU: return "CMPEQ        ";
			case ( int ) scrTypedef.EOp.OP_COMPARE_NOT: return "CMPNE        ";

			default: return "Unknown";
			}
		}

		//----------------------
		int _getScriptGetVCPUSize( System.IntPtr vc_inst ) {
			// Returns the instruction length in bytes, read from the op at vc. The listed ops use
			// only the first eight bytes (op, v0 to v2 and data0); every other op takes the full
			// 16-byte T_ScriptVCODE. Stepping always adds this length, so a wrong entry here would
			// throw every later instruction out of alignment. PtrToStructure still reads 16 bytes
			// for a short op, but data1 and data2 are never consulted for those ops.
			int size = 16;
			T_ScriptVCODE vc = ( T_ScriptVCODE ) Marshal.PtrToStructure( vc_inst, typeof( T_ScriptVCODE ) );

			switch( vc.op ) {
			case ( int ) scrTypedef.EOp.OP_RETURN:
			case ( int ) scrTypedef.EOp.OP_CALL:
			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC:
			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC2:
			case ( int ) scrTypedef.EOp.OP_JMP:
			case ( int ) scrTypedef.EOp.OP_LABEL:
			case ( int ) scrTypedef.EOp.OP_PUSH:
			case ( int ) scrTypedef.EOp.OP_PUSH_I:
			case ( int ) scrTypedef.EOp.OP_PUSH_S:
			case ( int ) scrTypedef.EOp.OP_PUSH_M:
			case ( int ) scrTypedef.EOp.OP_TEMP_PUSHSP:
			case ( int ) scrTypedef.EOp.OP_TEMP_POPSP:
			case ( int ) scrTypedef.EOp.OP_INC:
			case ( int ) scrTypedef.EOp.OP_DEC:
			case ( int ) scrTypedef.EOp.OP_IF: size = 8; break;
			}
			return size;
		}

		//---------------------
		int VCPU_PROCESS( ref System.IntPtr vc, bool f_break, bool f_continue, int level ) {
			// Executes the single instruction at vc and reports how the caller should move on. 0
			// means advance by the instruction length; -1 means vc has already been moved to a
			// jump target and must not be advanced; -2 means the jump landed on an OP_RETURN that
			// still has to execute. OP_IF also moves vc but returns 0, which is how it skips an
			// instruction. level is the caller's frame level, used for the OP_TEMP_* slots and
			// passed on to nested calls.
			int i;
			uint jump;
			uint num;
			int arg1 = -1, arg2 = -1;
			spFunc.T_SpFunc sp;
			st_String[] _string;
			int ret = 0;
			int data;
			st_Function[] func;
			long cont_offset;

			// Reads the full 16-byte record even for short ops. Branches that move vc read v again
			// at the new address.
			T_ScriptVCODE v = ( T_ScriptVCODE ) Marshal.PtrToStructure( vc, typeof( T_ScriptVCODE ) );

			switch( v.op ) {
			case ( int ) scrTypedef.EOp.OP_CALL:

				func = s_sys.func;
				_string = s_sys.str;

				// data0 is an index into the function table that loadScript built.
				num = v.data0;

				// m_stack_function_index - 1 is the caller's own frame, the one pushed when
				// _function_parse entered it.
				if( s_sys.m_stack_function_index - 1 < 0 ) {
					LogStr( "あれ？？\n" );
				}

				st_Function  old_function;
				int add = _getScriptGetVCPUSize( vc );

				// Overwrites the caller's saved position, which the stepping loop had set to this
				// CALL, with the address just after it. On a later resume the caller then carries
				// on after the call instead of calling again.
				cont_offset = vc.ToInt64() + add;
				s_sys.m_stack_continue_vc[s_sys.m_stack_function_index - 1] = new System.IntPtr( cont_offset );

				// The callee replaces m_current_function, so the caller's copy is restored once
				// the callee returns. Locals are reached through m_current_function, so without
				// the restore the caller would read and write the callee's locals.
				old_function = s_sys.m_current_function;
				// The callee is entered at the caller's level and raises it by one itself; it pops
				// its local_arg_num arguments off the shared stack and runs until it returns or
				// suspends. func[num] is passed by value, but local_variable is an array, so every
				// call of the same function works in one shared local array.
				_function_parse( func[ num ], System.IntPtr.Zero, func[ num ].local_arg_num, f_break, f_continue, level );
				// On suspension this returns at once without restoring m_current_function. The
				// caller's loop sees f_continue_flag, leaves the resume point the callee recorded
				// untouched, and unwinds too.
				if( s_sys.f_continue_flag ) {
					return 0;
				}
				s_sys.m_current_function = old_function;

				return 0;

			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC: {
				// v0 is the special-function code in the first bank, 0 to 255.
				i = _getFunctionNo( ( spFunc.eFUNC1 ) v.v0 );
				if( i == 0 ) {
					LogStr( "関数がspfuncテーブルに登録されていません\n" );
				}
				else {
					sp = s_sys.cSpFunc.special_function[i];
					ret = _callFunction( sp );
					// Only functions typed other than TK_NONE push a result, so a void call leaves
					// the stack as _callFunction left it.
					if( sp.type != scrTypedef.EToken.TK_NONE ) {
						SP_PUSH( ret );
					}
				}
				ret = 0;
			}
			break;
			case ( int ) scrTypedef.EOp.OP_CALLSPFUNC2: {
				// The second bank adds 256 to the one-byte code, so a v0 of 5 selects code 261;
				// this lets codes above 255 fit in a byte operand.
				i = _getFunctionNo( ( spFunc.eFUNC1 ) ( ( short ) v.v0 + 256 ) );
				if( i == 0 ) {
					LogStr( "関数がspfuncテーブルに登録されていません\n" );
				}
				else {
					sp = s_sys.cSpFunc.special_function[i];
					ret = _callFunction( sp );
					if( sp.type != scrTypedef.EToken.TK_NONE ) {
						SP_PUSH( ret );
					}
				}
				ret = 0;
			}
			break;

			case ( int ) scrTypedef.EOp.OP_RETURN:
				// Drops one frame and clears its slot to FUNCT_NULL with no resume address; the
				// resume walk in _function_parse stops at such a slot. The index is clamped, so a
				// return with only one frame, or none, live clears slot 0 instead of going
				// negative.
				s_sys.m_stack_function_index--;
				if( s_sys.m_stack_function_index <= 0 ) {
					s_sys.m_stack_function_index = 0;
				}
				s_sys.m_stack_function[s_sys.m_stack_function_index].nullInit();
				s_sys.m_stack_continue_vc[s_sys.m_stack_function_index] = System.IntPtr.Zero;
				return 0;
			case ( int ) scrTypedef.EOp.OP_JMP:
				// data0 is a byte offset relative to this JMP. The int cast turns large values
				// negative, so 0xFFFFFFF0 at address 0x200 jumps back to 0x1F0.
				jump = v.data0;

				vc = _IntPtrAdd( vc, ( int ) jump );
				v = ( T_ScriptVCODE ) Marshal.PtrToStructure( vc, typeof( T_ScriptVCODE ) );
				// Landing on OP_RETURN yields -2 rather than -1, so the stepping loop does not
				// stop before that RETURN runs; the next pass executes it and pops the frame.
				if( v.op == ( int ) scrTypedef.EOp.OP_RETURN ) {
					ret = -2;
				}
				else {
					ret = -1;
				}
				return ret;
			case ( int ) scrTypedef.EOp.OP_PUSH_I:
				// Pushes the unsigned operand widened to long, so it is never negative on the
				// stack; the ops that consume it cast it back to int.
				SP_PUSH( v.data0 );
				break;
			case ( int ) scrTypedef.EOp.OP_PUSH_S: {
				_string = s_sys.str;

				// Linear search of the string table; when no entry has this offset, nothing is
				// pushed at all.
				for( i = 0; i < ( int ) s_sys.str_num; i++ ) {
					if( _string[i].search_offset == v.data0 ) {
						// The search key is the byte offset assigned at load time in loadScript. The
						// string's number in s_sys.str is pushed, as the stack holds only longs.
						SP_PUSH( i );
						break;
					}
				}

				if( i == ( int ) s_sys.str_num ) {
				}
			}
			break;
			case ( int ) scrTypedef.EOp.OP_PUSH_M: {
				// Pops the top value and pushes it straight back, leaving the stack as it was.
				long ad;
				ad = SP_POP();
				SP_PUSH( ad );
				return 0;
			}
			case ( int ) scrTypedef.EOp.OP_TEMP_PUSHSP:
				// Saves stack_idx in the slot for this call level. The matching OP_TEMP_POPSP at
				// the same level restores it, discarding whatever was pushed in between without
				// popping each value. level must stay below SC_STACK_FUNC_MAX.
				s_sys.stack_idx_temporary[level] = s_sys.stack_idx;

				return 0;

			case ( int ) scrTypedef.EOp.OP_TEMP_POPSP:
				s_sys.stack_idx = s_sys.stack_idx_temporary[level];
				return 0;

			case ( int ) scrTypedef.EOp.OP_ADD: // 8byte
				// Each operand tag is STACK (pop), IMM (take data0 or data1) or something else, in
				// which case the pop fills the opposite argument. With both tags STACK, arg1 is
				// the top value. With v0 IMM 10 and v1 STACK over a top of 3, the push is 13.
				// Results are 32-bit and wrap on overflow.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					arg1 = ( int ) v.data0;
				}
				else {
					arg2 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
					arg2 = ( int ) v.data1;
				}
				else {
					arg1 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 + arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_SUB: // 8byte
				// With both operands on the stack, the top is the right-hand side: push 7, push 2,
				// then SUB pops 2 into arg2 and 7 into arg1 and pushes 5. With v0 IMM 10 over a
				// top of 3 the result is 10 - 3 = 7; with v0 STACK and v1 IMM 4 over a top of 9 it
				// is 9 - 4 = 5.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK && v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
					arg1 = ( int ) SP_POP();
				}
				else {
					if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) SP_POP();
					}
					else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
						arg1 = ( int ) v.data0;
					}
					else {
						arg2 = ( int ) SP_POP();
					}

					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) SP_POP();
					}
					else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
						arg2 = ( int ) v.data1;
					}
					else {
						arg1 = ( int ) SP_POP();
					}
				}

				SP_PUSH( arg1 - arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_MUL: // 8byte
				// Decodes operands the same way as OP_ADD; operand order does not change the
				// product, which also wraps at 32 bits.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					arg1 = ( int ) v.data0;
				}
				else {
					arg2 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
					arg2 = ( int ) v.data1;
				}
				else {
					arg1 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 * arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_DIV: // 8byte
				// Operand order matches OP_SUB, so push 7, push 2 gives 7 / 2 = 3, with C#
				// truncating toward zero. A zero divisor throws DivideByZeroException, which
				// nothing in this class catches.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK && v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
					arg1 = ( int ) SP_POP();
				}
				else {
					if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) SP_POP();
					}
					else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
						arg1 = ( int ) v.data0;
					}
					else {
						arg2 = ( int ) SP_POP();
					}

					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) SP_POP();
					}
					else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
						arg2 = ( int ) v.data1;
					}
					else {
						arg1 = ( int ) SP_POP();
					}
				}

				SP_PUSH( arg1 / arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_MOD: // 8byte
				// Operand order is as in OP_SUB: push -7, push 2 leaves -1, since the C# remainder
				// takes the sign of the dividend. A zero divisor throws, as in OP_DIV.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK && v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
					arg1 = ( int ) SP_POP();
				}
				else {
					if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) SP_POP();
					}
					else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
						arg1 = ( int ) v.data0;
					}
					else {
						arg2 = ( int ) SP_POP();
					}

					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) SP_POP();
					}
					else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
						arg2 = ( int ) v.data1;
					}
					else {
						arg1 = ( int ) SP_POP();
					}
				}

				SP_PUSH( arg1 % arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_AND: // 8byte
				// Decodes operands like OP_ADD and takes the bitwise AND of the two 32-bit values.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					arg1 = ( int ) v.data0;
				}
				else {
					arg2 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
					arg2 = ( int ) v.data1;
				}
				else {
					arg1 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 & arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_OR: // 8byte
				// This op and the next three read only STACK operands; a tag of any other kind
				// leaves its argument at the initial -1. With both operands on the stack, arg1
				// receives the top value.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 | arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_XOR: // 8byte
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 ^ arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_SHL: // 8byte
				// Because arg1 is popped first, push 1, push 3 computes 3 << 1 = 6. C# uses only
				// the low five bits of an int shift count.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 << arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_SHR: // 8byte
				// This is an arithmetic shift on a signed int, so a negative arg1 keeps its sign:
				// -8 >> 1 gives -4.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}

				if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
					arg2 = ( int ) SP_POP();
				}

				SP_PUSH( arg1 >> arg2 );
				return 0;

			case ( int ) scrTypedef.EOp.OP_NOT: // 8byte
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					arg1 = ( int ) SP_POP();
				}

				// Logical rather than bitwise: 0 becomes 1 and any other value becomes 0. A
				// non-STACK tag leaves arg1 at -1 and so pushes 0.
				if( arg1 != 0 ) {
					SP_PUSH( 0 );
				}
				else {
					SP_PUSH( 1 );
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_INC: // 8byte
				// Adjusts a global or local slot in place, chosen by v0 and indexed by data0,
				// without touching the stack. Locals are those of m_current_function; other tags
				// do nothing.
				switch( v.v0 ) {
				case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE:
					data = s_sys.global_variable[v.data0];
					data++;
					s_sys.global_variable[v.data0] = data;
					break;
				case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE:
					data = s_sys.m_current_function.local_variable[v.data0];
					data++;
					s_sys.m_current_function.local_variable[v.data0] = data;
					break;
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_DEC: // 8byte
				switch( v.v0 ) {
				case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE:
					data = s_sys.global_variable[v.data0];
					data--;
					s_sys.global_variable[v.data0] = data;
					break;
				case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE:
					data = s_sys.m_current_function.local_variable[v.data0];
					data--;
					s_sys.m_current_function.local_variable[v.data0] = data;
					break;
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_IF: // 8byte
				bool bif;
				// The condition is true for an IMM operand whose data0 is not 0, or for a popped
				// value of exactly 1; a popped 2 counts as false.
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.data0 == 0 ) {// 同じアドレスの場合、こうなる
						bif = false;
					}
					else {
						bif = true;
					}
				}
				else {
					bif = ( SP_POP() == 1 ) ? true : false;
				}

				// When true, vc steps past this IF, and the caller then adds the length of the
				// instruction found there, so that instruction is skipped. With an IF at 100 and
				// an 8-byte JMP at 108, true continues at 116 and false runs the JMP at 108.
				if( bif ) {
					int skip = _getScriptGetVCPUSize( vc );
					vc = _IntPtrAdd( vc, skip );
					v = ( T_ScriptVCODE ) Marshal.PtrToStructure( vc, typeof( T_ScriptVCODE ) );
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_MOV:
				// Branches are tested in this order, and the first match wins. v0 STACK pops into
				// the variable named by v1 and data1. v1 PUSH pushes the source named by v0 and
				// data0. Otherwise the pair moves an immediate or a variable into a variable
				// without touching the stack. Within a branch, a tag that is not listed does
				// nothing.
				if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) { // stack <-
					switch( v.v1 ) {

					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // stack <- global => pop
						data = ( int ) SP_POP();
						s_sys.global_variable[v.data1] = data;
						break;
					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // stack <- local => pop
						data = ( int ) SP_POP();
						// ローカル変数はローカルごとに状態を持っている。
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;
					// An INT or FLOAT destination makes no change and does not pop.
					case ( int ) scrTypedef.eStackType.INT: // int
						break;
					case ( int ) scrTypedef.eStackType.FLOAT: // float
						break;
					}
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.PUSH ) { // -> stack
					switch( v.v0 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // global -> stack
						data = s_sys.global_variable[v.data0];
						SP_PUSH( data );
						break;

					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // local -> stack
						data = s_sys.m_current_function.local_variable[v.data0];
						SP_PUSH( data );
						break;

					case ( int ) scrTypedef.eStackType.INT: // int -> stack
						data = ( int ) v.data0;
						SP_PUSH( data );
						break;
					// A FLOAT source goes through the same int cast as INT, so the 32 bits of
					// data0 are pushed with no float conversion.
					case ( int ) scrTypedef.eStackType.FLOAT: // float
						data = ( int ) v.data0;
						SP_PUSH( data );
						break;
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {// z == imm => x,yは左辺値
					switch( v.v1 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // int -> global
						data = ( int ) v.data0;
						s_sys.global_variable[v.data1] = data;
						break;
					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // int -> local
						data = ( int ) v.data0;
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE ) {// z == global => x,yは左辺値
					switch( v.v1 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // global -> global
						data = s_sys.global_variable[v.data0];
						s_sys.global_variable[v.data1] = data;
						break;

					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // global -> local
						data = s_sys.global_variable[v.data0];
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;
					}
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE ) {// -> global
					switch( v.v0 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // global -> global
						data = s_sys.global_variable[v.data0];
						s_sys.global_variable[v.data1] = data;
						break;

					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // local -> global
						data = s_sys.m_current_function.local_variable[v.data0];
						s_sys.global_variable[v.data1] = data;
						break;
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.LOCAL_VARIABLE ) {// z == local => x,yは左辺値
					switch( v.v1 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // local -> global
						data = s_sys.m_current_function.local_variable[v.data0];
						s_sys.global_variable[v.data1] = data;
						break;

					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // local -> local
						data = s_sys.m_current_function.local_variable[v.data0];
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;
					}
				}
				else if( v.v1 == ( int ) scrTypedef.eStackType.LOCAL_VARIABLE ) {// -> local
					switch( v.v0 ) {
					case ( int ) scrTypedef.eStackType.GLOBAL_VARIABLE: // global -> local
						data = s_sys.global_variable[v.data0];
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;

					case ( int ) scrTypedef.eStackType.LOCAL_VARIABLE: // local -> local
						data = s_sys.m_current_function.local_variable[v.data0];
						s_sys.m_current_function.local_variable[v.data1] = data;
						break;
					}
				}
				break;

			// Pushes 1 when the relation holds and 0 otherwise. With both operands on the stack,
			// the top is the right side: push 3, push 5, then CMPBE pops 5 as arg2 and 3 as arg1
			// and pushes 1. A v0 tag that is neither IMM nor STACK pushes nothing.
			case ( int ) scrTypedef.EOp.OP_COMPARE_BELOW: // x < y
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.IMM ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );

						if( arg1 < arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 < arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 < arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 < arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_COMPARE_LESS_EQ: // x <= y
				// OP_COMPARE_BELOW pops whenever v1 is not IMM. This comparison and those that
				// follow pop only when v1 is STACK; otherwise they read data1.
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 <= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );
						if( arg1 <= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 <= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 <= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_COMPARE_ABOVE: // x > y
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 > arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );
						if( arg1 > arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 > arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 > arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_COMPARE_MORE_EQ: // x >= y
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 >= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );
						if( arg1 >= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 >= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 >= arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_COMPARE_EQU: // x == y
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 == arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );
						if( arg1 == arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 == arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 == arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			case ( int ) scrTypedef.EOp.OP_COMPARE_NOT: // x != y
				if( v.v0 == ( int ) scrTypedef.eStackType.IMM ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( SP_POP() );
						if( arg1 != arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( v.data0 );
						arg2 = ( int ) ( v.data1 );
						if( arg1 != arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				else if( v.v0 == ( int ) scrTypedef.eStackType.STACK ) {
					if( v.v1 == ( int ) scrTypedef.eStackType.STACK ) {
						arg2 = ( int ) ( SP_POP() );
						arg1 = ( int ) ( SP_POP() );
						if( arg1 != arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
					else {
						arg1 = ( int ) ( SP_POP() );
						arg2 = ( int ) ( v.data1 );
						if( arg1 != arg2 ) {
							SP_PUSH( 1 );
						}
						else {
							SP_PUSH( 0 );
						}
					}
				}
				return 0;

			default: break;
			}

			// Reached by the special-function calls, OP_PUSH_I, OP_PUSH_S, OP_MOV and unknown ops.
			// ret is 0 for all of them, so the caller advances.
			return ret;
		}

		//---------------------
		void _function_parse( st_Function function, System.IntPtr pvc, int arg_num, bool f_break, bool f_continue, int level ) {
			// Runs one script function, or resumes a suspended chain, by stepping through
			// VCPU_PROCESS until OP_RETURN, OP_NONE or a suspension. With f_continue_flag clear it
			// enters function fresh: it pushes a frame, pops arg_num arguments into locals and
			// starts at codetop. With the flag set it resumes: it polls the wait callback,
			// re-enters the deeper saved frames and then continues its own frame from the saved
			// address. level counts call depth from 0 and indexes m_stack_function,
			// m_stack_continue_vc and stack_idx_temporary.
			System.IntPtr now = System.IntPtr.Zero;
			int i, loop_num = 0;
			T_ScriptVCODE v;
			int add = 0;
			int ret = 0;

			// When f_break is set the run is abandoned: the callback and the continue flag are
			// cleared, so updateScript will not call in again.
			if( s_sys.f_break ) {
				s_sys.wait_callback = null;
				s_sys.f_continue_flag = false;
				return;
			}

			// A FUNCT_NULL function is the resume request from updateScript. With nothing
			// suspended it returns; otherwise it restarts from the bottom frame at its saved
			// address, with level set to -1 so that the increment below makes it 0.
			if( function.type == scrTypedef.FType.FUNCT_NULL ) {
				if( !s_sys.f_continue_flag ) {
					return;
				}

				function = s_sys.m_stack_function[0];
				pvc = s_sys.m_stack_continue_vc[0];
				level = -1;
			}

			level++;

			if( !s_sys.f_continue_flag ) {
				// Pushes the frame; for a chain started at level 0, the slot index equals level.
				// Going past SC_STACK_FUNC_MAX is only logged.
				s_sys.m_stack_function[( int ) s_sys.m_stack_function_index] = function;
				s_sys.m_stack_function_index++;

				if( s_sys.m_stack_function_index >= SC_STACK_FUNC_MAX ) {
					LogStr( "**************************************\n" );
					LogStr( " ファンクションスタックオーバーフロー \n" );
					LogStr( "**************************************\n" );
				}

				s_sys.m_current_function = function;

				s_sys.m_continue_index = 0;

				// function is a copy, but its local_variable array is shared with the table entry,
				// so this zeroes the locals that every caller of this function sees.
				for( i = 0; i < MAX_LOCAL_VARI; i++ ) {
					function.local_variable[i] = 0;
				}

				now = function.codetop;

				// Arguments are popped last first, so after pushing a, b and c for three
				// arguments, local 0 is a, local 1 is b and local 2 is c. Locals at or above
				// arg_num stay 0.
				for( i = arg_num - 1; i >= 0; i-- ) {
					function.local_variable[i] = ( int ) SP_POP();
				}

				loop_num = 0;
			}
			else {
				// 停止関数があったらその処理だけ行う。
				if( s_sys.wait_callback != null ) {
					// The callback is polled once per resume. While it returns false, the whole
					// chain stays suspended and this returns at once, to be tried again on the
					// next updateScript. It is cleared before descending, so deeper frames never
					// see it.
					if( s_sys.wait_callback() ) {
						s_sys.wait_callback = null;
					}
					else {
						// 来るべき時になるまでスルー
						return;
					}
				}

				// Re-enters each deeper frame recorded by a call, from the next level up to the
				// level that suspended, each at its saved address. Each re-entered frame repeats
				// this walk for its own deeper frames, and a frame that runs to its RETURN clears
				// its slot to FUNCT_NULL, which ends the walk here. If any of them suspends again,
				// this frame stops too without running its own code.
				int last = s_sys.m_continue_level;
				for( i = level + 1; i <= last; i++ ) {
					if( s_sys.m_stack_function[i].type == scrTypedef.FType.FUNCT_NULL ) {
						break;
					}
					_function_parse( s_sys.m_stack_function[i], s_sys.m_stack_continue_vc[i], s_sys.m_stack_function[i].local_arg_num, true, true, level );
					if( s_sys.f_continue_flag ) {
						return;
					}
				}

				// Only the frame that actually suspended continues from m_continue_vc, the
				// instruction after the one that suspended. Shallower frames keep the address
				// OP_CALL stored, just past their call.
				if( level == s_sys.m_continue_level ) {
					pvc = s_sys.m_continue_vc;
				}

				s_sys.m_current_function = function;
			}

			// A saved address overrides codetop unless it is zero or points at OP_NONE.
			if( pvc != System.IntPtr.Zero ) {
				v = ( T_ScriptVCODE ) Marshal.PtrToStructure( pvc, typeof( T_ScriptVCODE ) );
				if( v.op != ( int ) scrTypedef.EOp.OP_NONE ) {
					now = pvc;
				}
			}

			// Cleared before stepping so that a new suspension during this run can be detected. An
			// m_continue_level of -1 means no level has recorded a resume point yet.
			s_sys.f_continue_flag = false;
			s_sys.m_continue_level = -1;

			if( now != System.IntPtr.Zero ) {
				v = ( T_ScriptVCODE ) Marshal.PtrToStructure( now, typeof( T_ScriptVCODE ) );
				while( v.op != ( int ) scrTypedef.EOp.OP_NONE ) {
					// Records the instruction about to run as this level's position; OP_CALL
					// replaces it with the address after the call.
					s_sys.m_stack_continue_vc[level] = now;

					v = ( T_ScriptVCODE ) Marshal.PtrToStructure( now, typeof( T_ScriptVCODE ) );

					Log( string.Format( "0x{0:X} : {1:3} : {2} 0x{3:X2}\n", now, loop_num, VCPU_NAME( v.op ), v.op ) );

					//////////////////////////////////////////////
					ret = VCPU_PROCESS( ref now, f_break, f_continue, level );
					//////////////////////////////////////////////

					v = ( T_ScriptVCODE ) Marshal.PtrToStructure( now, typeof( T_ScriptVCODE ) );
					// An executed RETURN ends this frame. A JMP that landed on RETURN returns -2,
					// so the loop goes round once more and executes that RETURN instead of leaving
					// with the frame still on the stack.
					if( v.op == ( int ) scrTypedef.EOp.OP_RETURN && ret != -2 ) {
						break;
					}

					if( s_sys.f_continue_flag ) {
						// Only the innermost frame, which still sees m_continue_level at -1,
						// records where to resume: the instruction after the one that suspended,
						// plus its level. Outer frames find it already set and just break,
						// unwinding the recursion.
						if( s_sys.m_continue_level == -1 ) {
							s_sys.m_current_function = function;

							add = _getScriptGetVCPUSize( now );
							s_sys.m_continue_vc = _IntPtrAdd( now, add );
							s_sys.m_continue_level = level;
						}
						break;
					}

					// A nonzero result means VCPU_PROCESS already moved now to a jump target, so
					// no length is added.
					if( ret == 0 ) {
						add = _getScriptGetVCPUSize( now );
						now = _IntPtrAdd( now, add );
					}

					loop_num++;

					// The loop ends when the next instruction is OP_NONE, which marks the end of
					// the function body.
					v = ( T_ScriptVCODE ) Marshal.PtrToStructure( now, typeof( T_ScriptVCODE ) );
				}
			}

			level--;
		}

		//---------------------
		public bool initScriptCall() {
			// Does nothing when no data is loaded and returns true either way; s_sys itself must
			// already exist.
			if( s_sys.script_data != null ) {
				int i;

				st_Function[] func = s_sys.func;

				s_sys.delta = 0.0f;

				// initsだけ実行する。
				for( i = 0; i < s_sys.func_num; i++ ) {
					if( func[i].type == scrTypedef.FType.FUNCT_INIT ) {
						// Each init function starts from an empty operand stack at level -1, which
						// _function_parse raises to 0.
						s_sys.stack_idx = 0;

						_function_parse( func[i], System.IntPtr.Zero, 0, false, false, -1 );
					}
				}

				// 処理が進んでいたら、mainの処理終了を待つ。(mainがないならコンパイラが__startを作る)
				// (逆にmainがあったらその時点で処理終了している)
				if( !s_sys.f_continue_flag ) {
					// isScriptProcessEnd reports f_end. While a suspension is pending, f_end stays
					// false until updateScript finishes the remaining work.
					s_sys.f_end = true;
				}
			}
			return true;
		}

		//---------------------
		public bool isScriptProcessEnd() {
			// Without a system there is nothing to run, so this reports finished.
			if( s_sys != null ) {
				return s_sys.f_end;
			}
			return true;
		}

		//---------------------
		public bool finishScriptCall() {
			// ハンドリングしないイベントがきたらスクリプトを消す(thread管理なしなので)
			clearScript();
			return true;
		}

		//---------------------
		public void loadingScript( float dt ) {

		}

		//---------------------
		public void updateScript( float dt ) {
			// Per-frame driver. It acts only while a suspension is pending; otherwise each call
			// returns at once.
			if( s_sys == null ) {
				return;
			}
			if( s_sys.script_data == null ) {
				return;
			}
			if( s_sys.f_continue_flag == false ) {
				return;
			}

			s_sys.delta = dt;

			st_Function function;
			// An empty FUNCT_NULL function tells _function_parse to resume from the bottom saved
			// frame; the level passed here is replaced there by -1.
			function = new st_Function();
			function.nullInit();

			_function_parse( function, System.IntPtr.Zero, 0, true, true, 0 );

			// If the resumed chain ran out without suspending again, the script is finished;
			// otherwise the next call resumes it.
			if( !s_sys.f_continue_flag ) {
				s_sys.f_end = true;
			}
		}

		//----------------------
		public int loadScript( string filename ) {

			// Returns the file's byte count whenever the file exists and is non-empty, and -1
			// otherwise; the result of the byte-array overload is not passed on.
			if( File.Exists( filename ) ) {
				byte[] data = File.ReadAllBytes( filename );
				int length = data.Length;

				if( length == 0 ) {
					// file読み込み失敗
					return -1;
				}

				loadScript( data );
				return length;
			}
			return -1;
		}

		//----------------------
		public int loadScript( byte[] script_data ) {
			// The stack is cleared before validation. A null array is stored as null and returns
			// -1 without pinning anything.
			s_sys.script_data = script_data;
			s_sys.stackClear();

			if( s_sys.script_data == null ) {
				// file読み込み失敗
				LogStr( "スクリプトデータはありませんでした\n" );
				return -1;
			}

			// スクリプトデータを固定してもってくる。
			s_sys.scriptDataAdr = GCHandle.Alloc( script_data, GCHandleType.Pinned );

			//--------
			int i;
			int size;
			int work;
			int func_size;
			uint search_top;
			T_ScriptHeader header;
			T_ScriptFunction function;

			// Pinning keeps the array at a fixed address, so codetop, saved resume addresses and
			// jump targets, which are all raw pointers into it, stay valid until clearScript frees
			// the handle. The 64-byte header is read straight from the start of the data.
			header = ( T_ScriptHeader ) Marshal.PtrToStructure( s_sys.scriptDataAdr.AddrOfPinnedObject(), typeof( T_ScriptHeader ) );

			// The first four bytes must be the ASCII letters b, s, c and p; any other image
			// releases the pin and returns -1.
			if( header.signatureB == 'b' && header.signatureS == 's'
				&& header.signatureC == 'c' && header.signatureP == 'p' ) {

				// ヘッダー解析
				Log( "-----------------------\n" );
				Log( string.Format( "sign : {0}{1}{2}{3}\n", ( char ) ( header.signatureB ), ( char ) ( header.signatureS ), ( char ) ( header.signatureC ), ( char ) ( header.signatureP ) ) );
				// version is printed as three digits: 123 gives 1, 2 and 3 and is logged as 1.23.
				Log( string.Format( "version {0}.{1}{2}\n", ( header.version / 100 ), ( header.version / 10 % 10 ), header.version % 10 ) );

				Log( string.Format( "filename        = {0}\n", Encoding.ASCII.GetString( header.filename ) ) );
				Log( "\n" );
				Log( string.Format( "function num    = {0}\n", header.function_num ) );
				Log( string.Format( "function offset = {0}\n", header.function_offset ) );

				Log( string.Format( "string num      = {0}\n", header.string_num ) );
				Log( string.Format( "string offset   = {0}\n", header.string_offset ) );
				Log( string.Format( "data size       = {0}\n", header.data_size ) );
				Log( string.Format( "data offset     = {0}\n", header.data_offset ) );

				// 使用状態    TRUE    設定済み
				//             FALSE   null
				s_sys.f_use = true;

				// The counts come from the header, and the loops below trust them to match the
				// tables in the image.
				s_sys.func_num = header.function_num;

				s_sys.str_num = header.string_num;

				// 関数リスト獲得
				if( header.function_num > 0 ) {
					s_sys.func = new st_Function[( int ) header.function_num];

					// init gives each entry its own local array of MAX_LOCAL_VARI ints.
					for( i = 0; i < header.function_num; i++ ) {
						s_sys.func[i].init();
					}

					// 関数構造体の最初

					System.IntPtr paddr;

					System.IntPtr raddr;

					// Function entries start at function_offset, counted from the start of the
					// image.
					raddr = _IntPtrAdd( s_sys.scriptDataAdr.AddrOfPinnedObject(), ( int ) header.function_offset );

					function = ( T_ScriptFunction ) Marshal.PtrToStructure( raddr, typeof( T_ScriptFunction ) );

					size = Marshal.SizeOf( typeof( st_Arg ) );
					func_size = Marshal.SizeOf( typeof( T_ScriptFunction ) );

					for( i = 0; i < header.function_num; i++ ) {
						// All 32 name bytes are decoded, so shorter names keep their zero padding
						// as NUL characters.
						s_sys.func[i].name = Encoding.ASCII.GetString( function.name );
						s_sys.func[i].type = ( scrTypedef.FType ) ( function.type );
						// A code address is data_offset plus the entry's own offset, so
						// function.offset is relative to the code section, not to the start of the
						// image.
						paddr = _IntPtrAdd( s_sys.scriptDataAdr.AddrOfPinnedObject(), ( int ) ( header.data_offset + function.offset ) );
						s_sys.func[i].codetop = paddr;
						s_sys.func[i].local_arg_num = function.local_arg_num;

						// Entries vary in length: a fixed 44-byte part (two ushorts, 32 name
						// bytes, a uint and two more ushorts) followed by one st_Arg record per
						// argument, which is skipped unread. An entry with 2 arguments therefore
						// ends 44 bytes plus twice the st_Arg size further on.
						raddr = _IntPtrAdd( raddr, func_size + size * function.local_arg_num );

						function = ( T_ScriptFunction ) Marshal.PtrToStructure( raddr, typeof( T_ScriptFunction ) );
					}
				}

				// 文字列リスト獲得
				if( header.string_num > 0 ) {
					s_sys.str = new st_String[( int ) header.string_num];

					for( i = 0; i < header.string_num; i++ ) {
						s_sys.str[i].init();
					}

					System.IntPtr p = _IntPtrAdd( s_sys.scriptDataAdr.AddrOfPinnedObject(), ( int ) header.string_offset );

					// The string section is taken to run from string_offset up to data_offset; it
					// is decoded as UTF-8 and split at each NUL terminator.
					int len = ( int ) ( header.data_offset - header.string_offset );
					byte[] buffer = new byte[len];
					Marshal.Copy( p, buffer, 0, len );
					string bufferStr = Encoding.UTF8.GetString( buffer );
					string[] strs = bufferStr.Split( '\0' );

					search_top = 0;
					for( i = 0; i < header.string_num; i++ ) {
						// Offsets are rebuilt by re-encoding each string and adding one byte for
						// its terminator, so they count bytes from the start of the string
						// section. "ab" then "xyz" get offsets 0 and 3, and a two-byte UTF-8
						// character counts as two. OP_PUSH_S looks up these offsets.
						byte[] bs = Encoding.UTF8.GetBytes( strs[i] );
						work = bs.Length + 1;
						s_sys.str[i].search_offset = search_top;
						s_sys.str[i].string_data = strs[i];
						search_top = ( uint ) ( search_top + work );
					}
				}

				return 0;
			}
			LogStr( "error : スクリプトデータでない先頭ポインタが渡されました\n" );
			// The pin taken above is released before returning -1.
			s_sys.scriptDataAdr.Free();

			//-----
			return -1;
		}

		//----------------------
		public void clearScript() {
			// Forgets the tables and unpins the data. After this, saved code addresses must not be
			// followed, and updateScript will not run because script_data is null. The stack,
			// globals and suspend flags are left as they are.
			if( s_sys != null ) {
				s_sys.user_update_callback = null;

				s_sys.func_num = 0;
				s_sys.func = null;

				s_sys.str_num = 0;
				s_sys.str = null;

				// IsAllocated prevents a second Free when clearScript runs twice, as happens when
				// managerFinish follows finishScriptCall.
				if( s_sys.scriptDataAdr.IsAllocated ) {
					s_sys.scriptDataAdr.Free();
				}

				s_sys.script_data = null;

				// スクリプトを未セットに設定
				s_sys.f_use = false;
			}
		}

		//---------------------
		//---------------------
		//---------------------
		// 作業用の定数
		//---------------------
		public static readonly int MAX_LOCAL_VARI = 16; // ローカル変数
		/// <summary>
		/// Bounds call depth: m_stack_function, m_stack_continue_vc and stack_idx_temporary each
		/// have this many slots, indexed by level.
		/// </summary>
		public static readonly int SC_STACK_FUNC_MAX = 16; // ファンクションスタック
		/// <summary>
		/// Global slot indices given in data0 or data1 must be below this.
		/// </summary>
		public static readonly int MAX_GLOBAL_VARI = 128; // グローバル変数

		//---------------------
		// ScriptVCODEの生データ形式
		// (バイナリスクリプトとほぼ互換の形式)
		//---------------------
		[StructLayout( LayoutKind.Sequential, Pack = 1 )]
		struct T_ScriptVCODE {
			/// <summary>
			/// Sixteen bytes with Pack = 1: op, three tag bytes that usually hold eStackType
			/// operand kinds (for special calls v0 carries the function code), and three 32-bit
			/// operands. Short ops occupy only op, the tags and data0.
			/// </summary>
			public byte op;
			public byte v0;
			public byte v1;
			public byte v2;
			public uint data0;
			public uint data1;
			public uint data2;

			//---------------------
			public void init() {
				op = 0; v0 = 0; v1 = 0; v2 = 0;
				data0 = 0;
				data1 = 0;
				data2 = 0;
			}
		}

		//---------------------
		// スクリプトの関数情報
		//---------------------
		public struct st_Function {
			/// <summary>
			/// st_Function is a value type, but every copy shares the same local_variable array, so
			/// zeroing locals through a copy affects the table entry and every frame slot holding
			/// that function.
			/// </summary>
			public string name; // 関数名

			public scrTypedef.FType type;

			/// <summary>
			/// Address of the function's first instruction inside the pinned script image.
			/// </summary>
			public System.IntPtr codetop;

			public ushort local_arg_num; // 引数の数
			public int[] local_variable; // ローカル変数

			//--------
			public void init() {
				local_variable = new int[MAX_LOCAL_VARI];
				clear();
			}

			//--------
			public void nullInit() {
				// Marks an empty frame slot; _function_parse and its resume walk test for
				// FUNCT_NULL. type is set after clear because clear resets it to FUNCT_VOID.
				local_variable = null;
				clear();
				type = scrTypedef.FType.FUNCT_NULL;
			}

			//--------
			public void clear() {
				// Keeps an existing local array and zeroes it; when there is no array, only name,
				// type and argument count are reset.
				name = string.Empty;

				type = scrTypedef.FType.FUNCT_VOID;

				local_arg_num = 0; // 引数の数

				if( local_variable != null ) {
					for( int i = 0; i < MAX_LOCAL_VARI; i++ ) {
						local_variable[i] = 0;
					}
				}
			}
		}//end

		//---------------------
		// スクリプトの文字列情報
		//---------------------
		public struct st_String {
			public uint search_offset; // 文字列検索時に使うオフセット位置
			public string string_data; // 文字列(string)

			//--------
			public void init() {
				search_offset = 0;
				string_data = string.Empty;
			}
		}

		//---------------------
		// スクリプト制御構造体
		//---------------------
		public class C_ScriptSystem {
			/// <summary>
			/// Delegates to init, which sizes the operand stack to _stacksize longs.
			/// </summary>
			public C_ScriptSystem( uint _stacksize ) {
				init( _stacksize );
			}

			//--------
			public bool f_use; // スクリプトは設定しているか?FALSE : 設定していない
			public bool f_core_stop; // スクリプト本体を使用するかどうかのフラグTRUE:停止
			public bool f_draw_stop; // 描画を使用するかどうかのフラグTRUE:停止
			public bool f_end; // スクリプトの終了検出用
			/// <summary>
			/// Among the shown code, only setWaitCallbackFunction sets this flag true;
			/// _function_parse clears it before each stepping run. While it is set, updateScript
			/// keeps resuming.
			/// </summary>
			public bool f_continue_flag; // スクリプトの続行を管理TRUE:続ける

			public bool f_break; // 終了しますフラグ

			public bool f_error; // APIがエラーのとき起こる。スクリプトを動かさずにreturnしてスクリプト処理終了。

			public bool f_no_wait; // ウエイトスキップ
							
			public byte[] script_data; // スクリプトデータ格納先頭

			public System.Runtime.InteropServices.GCHandle scriptDataAdr; // スクリプトデータ先頭アドレス

			public long[] stack_buffer; // スクリプト用のスタック領域
			/// <summary>
			/// Number of slots in stack_buffer; stackClear and the overflow check in SP_PUSH use
			/// it.
			/// </summary>
			public uint stack_size; // STACKGUARD用 コンパイル時の最大値

			public int stack_idx; // スタック操作用のインデックス

			/// <summary>
			/// One saved stack_idx per call level, for OP_TEMP_PUSHSP and OP_TEMP_POPSP.
			/// </summary>
			public int[] stack_idx_temporary = new int[SC_STACK_FUNC_MAX];

			// 関数のリスト
			// その他　スクリプトのヘッダ情報を記録する
			public uint func_num;
			public st_Function[] func;

			// 文字列配列
			public uint str_num; // 文字列の数
			public st_String[] str; // 文字列バッファアドレス

			// コード走査系
			public st_Function m_current_function; // 現在処理中の関数
			/// <summary>
			/// One frame per call level. Slot m_stack_function_index - 1 is the deepest live frame,
			/// and cleared slots read as FUNCT_NULL.
			/// </summary>
			public st_Function[] m_stack_function = new st_Function[SC_STACK_FUNC_MAX]; // 関数呼び出しスタック(もはやリストだ)

			/// <summary>
			/// For each level, the address where that frame continues on resume: the instruction it
			/// was running, or the one after a pending OP_CALL.
			/// </summary>
			public System.IntPtr[] m_stack_continue_vc = new System.IntPtr[SC_STACK_FUNC_MAX]; // 関数コールスタック
			public short m_continue_index;
			/// <summary>
			/// Level of the frame that suspended, or -1 while no level has recorded a resume point
			/// during the current run; init starts it at 0.
			/// </summary>
			public int m_continue_level;
			/// <summary>
			/// The instruction after the one that suspended; only the frame at m_continue_level
			/// uses it.
			/// </summary>
			public System.IntPtr m_continue_vc;
			/// <summary>
			/// Count of live frames; the next push goes into this slot.
			/// </summary>
			public short m_stack_function_index;

			public delegate void F_user_update_callback( float dt );

			public F_user_update_callback user_update_callback; // スクリプトのアップデートコールバック

			/// <summary>
			/// Shared by every function; OP_MOV, OP_INC and OP_DEC index it with data0 or data1.
			/// </summary>
			public int[] global_variable = new int[MAX_GLOBAL_VARI]; // スクリプトのグローバル変数領域

			//----------------
			// 停止中の関数を覚えるだけ
			public delegate bool F_wait_callback();

			/// <summary>
			/// Polled by _function_parse on each resume until it returns true, then cleared.
			/// </summary>
			public F_wait_callback wait_callback;

			//--------
			public float delta; // ゲーム側から渡されたdeltaTimeを保持する

			/// <summary>
			/// Explicit layout puts all three fields at offset 0, so they share four bytes. Writing
			/// flt_frame changes what int_frame and no read, and init zeroes all three by writing
			/// int_frame.
			/// </summary>
			[StructLayout( LayoutKind.Explicit )]
			public struct T_wcbp{
				[FieldOffset(0)]public int int_frame;
				[FieldOffset(0)]public float flt_frame;
				[FieldOffset(0)]public int no;
			}

			public T_wcbp wcbp;

			/// <summary>
			/// Table of special functions searched by _getFunctionNo; each system builds its own.
			/// </summary>
			public BelriBex.spFunc.C_SpFunc1 cSpFunc;

			//--------
			private void init( uint _stacksize ) {
				f_use = false;
				f_core_stop = false;
				f_draw_stop = false;
				f_end = false;
				f_continue_flag = false;
				f_break = false;
				f_error = false;
				f_no_wait = false;

				stack_size = _stacksize;
				stack_buffer = new long[_stacksize];

				stackClear(); // fills stack with zeryos and set stack_idx to 0

				//---
				m_stack_function_index = 0; // インデックス
				// Each slot gets its own local array here, but entering a function overwrites the
				// slot with that function's copy.
				for( int i = 0; i < SC_STACK_FUNC_MAX; i++ ) { // 関数呼び出しスタック(もはやリストだ)
					stack_idx_temporary[i] = 0;
					m_stack_function[i].init();
					m_stack_continue_vc[i] = System.IntPtr.Zero; // 関数コールスタック
				}

				//---
				func_num = 0;
				func = null;

				str_num = 0;
				str = null;

				//---
				m_current_function.clear();
				m_continue_index = 0;
				m_continue_level = 0;

				for( int i = 0; i < MAX_GLOBAL_VARI; i++ ) { // グローバル変数はオフ (MAX_GLOBAL_VARI = 128)
					global_variable[i] = 0;
				}

				//--------
				wait_callback = null;

				wcbp.int_frame = 0;
				cSpFunc = new spFunc.C_SpFunc1();
			}

			public void stackClear() {
				// loadScript calls this before validating new data, so every load starts with an
				// empty operand stack.
				for( int i = 0; i < stack_size; ++i ) {
					stack_buffer[i] = 0;
				}
				stack_idx = 0;
			}
			//-------------

			public void setWaitCallbackFunction( F_wait_callback _wait_callback ) {
				// Suspends the script. The stepping loop sees the flag once the current
				// instruction finishes, records the resume point and unwinds, and each later
				// updateScript then polls the callback.
				f_continue_flag = true;
				wait_callback = _wait_callback;
			}
		}

		//---------------------
		//---------------------
		// malのサイズは元々の構造体に合わせる。
		// MALではないので、構造体にもアドレスが必要
		[StructLayout( LayoutKind.Sequential, Pack = 1 )]
		struct T_ScriptFunction {
			/// <summary>
			/// Fixed part of a function-table entry, 44 bytes with Pack = 1; local_arg_num gives
			/// the number of st_Arg records that follow it.
			/// </summary>
			public ushort size; // この構造体のサイズ

			public ushort type; // 関数の返り値: 0:void 1:int 2:float

			[MarshalAs( UnmanagedType.ByValArray, SizeConst = 32 )]
			public byte[] name; // 関数名

			/// <summary>
			/// Relative to the header's data_offset, since loadScript adds the two together.
			/// </summary>
			public uint offset; // 関数の中身のコードへのオフセット
			public ushort local_arg_num; // 引数の数

			/// <summary>
			/// Padding that brings the fixed part to 44 bytes.
			/// </summary>
			private ushort dummy;
		}

		//---------------------
		// ファイルヘッダー
		//---------------------
		[StructLayout( LayoutKind.Sequential, Pack = 1 )]
		struct T_ScriptHeader {
			/// <summary>
			/// 64 bytes with Pack = 1. Every offset below counts bytes from the start of the image,
			/// which is where loadScript adds them.
			/// </summary>
			public byte signatureB;
			public byte signatureS;
			public byte signatureC;
			public byte signatureP;

			public ushort version;

			[MarshalAs( UnmanagedType.ByValArray, SizeConst = 30 )]
			public byte[] filename;

			public uint file_size;

			public uint function_num;
			public uint function_offset;

			public uint string_num;
			public uint string_offset;

			public uint data_size;
			/// <summary>
			/// Start of the code section, and also the end of the string section, since loadScript
			/// computes the string length from it.
			/// </summary>
			public uint data_offset;
		}

		//---------------------
		// 引数構造体
		//---------------------
		// arg用の構造体
		[StructLayout( LayoutKind.Sequential, Pack = 1 )]
		struct st_Arg {
			/// <summary>
			/// Only the marshalled size matters: loadScript steps over one of these per argument
			/// without reading the fields.
			/// </summary>
			scrTypedef.EToken type;

			uint type_idx;
		};
	}
}
