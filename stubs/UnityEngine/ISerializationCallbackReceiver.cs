// Stand-in for the Unity engine: ISerializationCallbackReceiver, called around (de)serialization.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
