using System;
using System.Collections.Generic;

/// <summary>
/// Something that can be watched: the observers added to it are told whenever it notifies.
/// </summary>
[Serializable]
public abstract class Subject
{
	/// <summary>
	/// Not saved; observers belong to the running scene. Made on first use, since a deserialized
	/// model may skip field initializers.
	/// </summary>
	[NonSerialized]
	private List<IObserver> mObservers;

	/// <summary>
	/// An observer is added once however often it is passed.
	/// </summary>
	public void AddObserver(IObserver observer)
	{
		if (observer == null)
		{
			return;
		}

		if (mObservers == null)
		{
			mObservers = new List<IObserver>();
		}

		if (!mObservers.Contains(observer))
		{
			mObservers.Add(observer);
		}
	}

	public void RemoveObserver(IObserver observer)
	{
		if (mObservers != null)
		{
			mObservers.Remove(observer);
		}
	}

	/// <summary>
	/// Observers added or removed while they are being told take effect from the next
	/// notification.
	/// </summary>
	protected void NotifyObservers()
	{
		if (mObservers == null || mObservers.Count == 0)
		{
			return;
		}

		IObserver[] observers = mObservers.ToArray();
		for (int i = 0; i < observers.Length; i++)
		{
			observers[i].ReceiveNotification();
		}
	}
}
