/*
 * Runs file reads off Unity's main thread in two ways, a dedicated background thread or a
 * ThreadPool work item, and hands the bytes to a caller callback. ThreadManager raises the pool's
 * minimum thread counts when it wakes. Callbacks run on the worker thread, not the main thread.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// スレッドベース.
/// </summary>

public static class ThreadBase
{
	/// <summary>
	/// Pairs a value-producing method with a callback that receives its result.
	/// </summary>
	public delegate T MethodDelegate<T>();
	public delegate void CallbackDelegate<T>(T returnValue);

	/// <summary>
	/// スレッドの作成処理メソッド.
	/// </summary>
	public static Thread ThreadWork<T>(MethodDelegate<T> method, CallbackDelegate<T> callback)
	{
		// The thread is only created, not started; the caller must set options and call Start.
		// Method and callback both run on the new thread, and exceptions from them are not caught
		// here.
		return new Thread(a =>
		{
			T result = method();
			if(callback != null) { callback(result); }
		});
	}
}

/// <summary>
/// ファイル読み込み用引数.
/// </summary>
public class ReadAllBytesParameter
{
	/// <summary>
	/// Bundles path and callback into the single state object that QueueUserWorkItem passes to the
	/// work method.
	/// </summary>
	public readonly string Path = null;
	public Action<byte[]> Callback = null;

	public ReadAllBytesParameter(string path, Action<byte[]> callback)
	{
		this.Path = path;
		this.Callback = callback;
	}
}

/// <summary>
/// スレッド管理クラス.
/// </summary>
public class ThreadManager : SingletonMonoBehaviour<ThreadManager>, IDontDestroy
{
	// ThreadPoolの初期値がコア数となっているため増やす
	private static int mMakeThreads = 4;
	/// <summary>
	/// Static initializers run in textual order, so both minimums are already 4 when they are read
	/// here.
	/// </summary>
	private static int mWorkerThreads = ThreadManager.mMakeThreads;
	private static int mCompletionPortThreads = ThreadManager.mMakeThreads;

	/// <summary>
	/// 生成時のメソッド.
	/// </summary>
	protected override void Awake()
	{
		// Threadpool用にワーカースレッドとI/Oハンドラスレッドの数を指定する。
		ThreadPool.SetMinThreads(mWorkerThreads, mCompletionPortThreads);
		base.Awake();
	}

	/// <summary>
	/// Thread+コールバックでのファイル読み込みテスト.
	/// </summary>
	public void StartThread_ReadAllBytes(string path, Action<byte[]> callbackFunc)
	{
		var thread = ThreadBase.ThreadWork(() =>
		{
			return File.ReadAllBytes(path);
		}, (returnValue) =>
		{
			callbackFunc(returnValue);
		});

		// As a background thread it does not keep the process alive if the application exits
		// mid-read.
		thread.IsBackground = true;
		thread.Start();
	}

	/// <summary>
	/// ThreadPool+コールバックでのファイル読み込みテスト.
	/// </summary>
	public void StartThreadPool_ReadAllBytes(string path, Action<byte[]> callbackFunc)
	{
		// The work runs on a pool thread and calls back from there.
		var param = new ReadAllBytesParameter(path, callbackFunc);
		var callback = new WaitCallback(this.ThreadPoolWork_ReadAllBytes);
		ThreadPool.QueueUserWorkItem(callback, param);
	}

	/// <summary>
	/// シーンの出現前の処理.
	/// </summary>
	public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{

	}

	/// <summary>
	/// シーンの破棄前の処理.
	/// </summary>
	public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
	}

	/// <summary>
	/// ThreadPoolの作業を管理する.
	/// </summary>
	private void ThreadPoolWork_ReadAllBytes(object state)
	{
		var param = (ReadAllBytesParameter)state;
		byte[] bytes = null;
		try
		{
			// IO and access errors are logged and leave bytes null; other exceptions are not
			// caught.
			bytes = File.ReadAllBytes(param.Path);
		}
		catch(IOException e)
		{
			Debug.LogException(e);
		}
		catch(UnauthorizedAccessException e)
		{
			Debug.LogException(e);
		}
		// Always invoked, with null when the read failed, so callers must handle a null array.
		param.Callback(bytes);
	}
}
