/// <summary>
/// Is told when the Subject it watches has changed.
/// </summary>
public interface IObserver
{
	void ReceiveNotification();
}
