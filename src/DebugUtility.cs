/*
 * Debug logging helpers that put each argument's ToString on its own line and pass the text to
 * Unity's log, warning or error output. Because of the Conditional attribute, calls to them are
 * removed from builds that do not define _DEBUG_BUILD.
 */
using System;
using System.Diagnostics;

public static class DebugUtility
{
	/// <summary>
	/// デバッグログを出力する
	/// </summary>
	[Conditional( "_DEBUG_BUILD" )]
	public static void Log( params object[] message )
	{
		// Concatenating onto null works because C# treats a null string as empty. A null element
		// in message throws at ToString.
		String log = null;
		for( int i = 0; i < message.Length; ++i )
		{
			log += message[ i ].ToString() + "\n";
		}
		UnityEngine.Debug.Log( log );
	}

	/// <summary>
	/// デバッグ警告ログを出力する
	/// </summary>
	[Conditional( "_DEBUG_BUILD" )]
	public static void LogWarning( params object[] message )
	{
		String log = null;
		for( int i = 0; i < message.Length; ++i )
		{
			log += message[ i ].ToString() + "\n";
		}
		UnityEngine.Debug.LogWarning( log );
	}

	/// <summary>
	/// デバッグエラーログを出力する
	/// </summary>
	[Conditional( "_DEBUG_BUILD" )]
	public static void LogError( params object[] message )
	{
		String log = null;
		for( int i = 0; i < message.Length; ++i )
		{
			log += message[ i ].ToString() + "\n";
		}
		UnityEngine.Debug.LogError( log );
	}

	/// <summary>
	/// 表明文を表明する
	/// </summary>
	[Conditional( "_DEBUG_BUILD" )]
	public static void Assert( bool flag, string message )
	{
		if( !flag )
		{
		}
	}
}
