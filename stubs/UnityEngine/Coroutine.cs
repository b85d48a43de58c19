// Stand-in for the Unity engine: Coroutine and the yield instructions the loop understands.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// The work is done at once; like Unity, the operation reports done from the next frame on.
	public class AsyncOperation : YieldInstruction
	{
		int mDoneFrame;

		internal AsyncOperation()
		{
			mDoneFrame = Time.frameCount + 1;
		}

		public bool isDone
		{
			get { return Time.frameCount >= mDoneFrame; }
		}
	}

	// A running coroutine: a stack of nested iterators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			None,
			NextFrame,
			Seconds,
			EndOfFrame,
			Coroutine,
			AsyncOperation,
		}

		internal MonoBehaviour mOwner;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal bool mDone;
		internal WaitKind mWaitKind;
		internal int mWaitFrame;
		internal float mWaitUntil;
		internal Coroutine mWaitCoroutine;
		internal AsyncOperation mWaitOperation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mStack.Push(routine);
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		internal void Step()
		{
			mWaitKind = WaitKind.None;
			while (!mDone)
			{
				IEnumerator top = mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception exception)
				{
					EngineLoop.Report(exception);
					mDone = true;
					return;
				}
				if (!moved)
				{
					mStack.Pop();
					if (mStack.Count == 0)
					{
						mDone = true;
						EngineLoop.ResumeWaiters(this);
					}
					continue;
				}
				if (Wait(top.Current))
				{
					return;
				}
			}
		}

		// Records what the yielded value waits for; false to go on at once.
		bool Wait(object current)
		{
			mWaitFrame = Time.frameCount;
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null)
			{
				mWaitKind = WaitKind.Seconds;
				mWaitUntil = Time.time + seconds.mSeconds;
				return true;
			}
			if (current is WaitForEndOfFrame)
			{
				mWaitKind = WaitKind.EndOfFrame;
				return true;
			}
			Coroutine coroutine = current as Coroutine;
			if (coroutine != null)
			{
				if (coroutine.mDone)
				{
					return false;
				}
				mWaitKind = WaitKind.Coroutine;
				mWaitCoroutine = coroutine;
				return true;
			}
			AsyncOperation operation = current as AsyncOperation;
			if (operation != null)
			{
				mWaitKind = WaitKind.AsyncOperation;
				mWaitOperation = operation;
				return true;
			}
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				mStack.Push(nested);
				return false;
			}
			mWaitKind = WaitKind.NextFrame;
			return true;
		}

		// Whether the coroutine resumes in the coroutine phase after Update of this frame.
		internal bool ReadyAfterUpdate()
		{
			if (mWaitFrame >= Time.frameCount)
			{
				return mWaitKind == WaitKind.Coroutine && mWaitCoroutine.mDone;
			}
			switch (mWaitKind)
			{
				case WaitKind.NextFrame:
					return true;
				case WaitKind.Seconds:
					return Time.time >= mWaitUntil;
				case WaitKind.Coroutine:
					return mWaitCoroutine.mDone;
				case WaitKind.AsyncOperation:
					return mWaitOperation.isDone;
				default:
					return false;
			}
		}
	}
}
