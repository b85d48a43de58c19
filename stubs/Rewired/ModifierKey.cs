// Stand-in for the Rewired input plug-in: ModifierKey.
namespace Rewired
{
	public enum ModifierKey
	{
		Alt = 2,
	}
}
