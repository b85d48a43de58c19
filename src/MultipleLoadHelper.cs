/*
 * Queues asset load and unload requests and runs them one after another. ExecuteRequest dequeues
 * one request at a time. Unloads run at once and recurse straight to the next request, while a
 * load starts a coroutine whose completion callback continues the chain, so each load waits for
 * the one before it. While running, every add, clear and execute call is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultipleLoadHelper : MonoBehaviour, IMultipleLoadHelper
{
	private class Request
	{
		public Request(string path, string extension, string language, Action<UnityEngine.Object> loaded_callback)
		{
			Path			= path;
			Extension		= extension;
			Language		= language;
			LoadedCallback	= loaded_callback;
		}

		public string Path
		{
			get;
			private set;
		}
		public string Extension
		{
			get;
			private set;
		}
		public string Language
		{
			get;
			private set;
		}
		public Action<UnityEngine.Object> LoadedCallback
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Marks a request that ExecuteRequest should unload instead of load; it carries no callback.
	/// </summary>
	private class UnloadRequest : Request
	{
		public UnloadRequest(string path, string extension, string language) : base(path, extension, language, null)
		{
		}
	}

	/// <summary>
	/// Counts requests still waiting, which drops as the chain runs.
	/// </summary>
	public int RequestCount
	{
		get { return mRequests.Count; }
	}

	private bool mIsRunning = false;

	private Queue<Request> mRequests = new Queue<Request>();

	public void AddRequest(string path, string extension, string language, Action<UnityEngine.Object> loaded_callback = null)
	{
		if (mIsRunning) {
			return;
		}

		mRequests.Enqueue(new Request(path, extension, language, loaded_callback));
	}

	public void ClearRequest()
	{
		if (mIsRunning) {
			return;
		}

		mRequests.Clear();
	}

	public void AddUnloadRequest(string path, string extension, string language)
	{
		if (mIsRunning) {
			return;
		}

		mRequests.Enqueue(new UnloadRequest(path, extension, language));
	}

	public void ExecuteRequests(Action completed_callback)
	{
		if (mIsRunning) {
			return;
		}

		mIsRunning = true;

		ExecuteRequest(completed_callback);
	}

	private void ExecuteRequest(Action completed_callback)
	{
		if (mRequests.Count == 0) {

			// The flag is cleared before the callback, so completed_callback can queue and start a
			// new batch.
			mIsRunning = false;
			if (completed_callback != null) {
				completed_callback();
			}
			return;
		}

		Request request = mRequests.Dequeue();

		if (request is UnloadRequest) {

			SingletonMonoBehaviour<AssetBundleManager>.Instance.Unload(request.Path, request.Extension, request.Language, false);

			// Consecutive unloads recurse once per request on the same call stack.
			ExecuteRequest(completed_callback);
		}
		else {

			StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetAsync(request.Path, request.Extension, request.Language, (obj) =>
			{
				if (request.LoadedCallback != null) {
					request.LoadedCallback(obj);
				}

				// Continuing only from the load callback keeps loads strictly sequential.
				ExecuteRequest(completed_callback);
			}));
		}
	}
}
