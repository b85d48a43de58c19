// Stand-in for the Rewired input plug-in: IControllerTemplateAxis, an axis of a device layout.
namespace Rewired
{
	public interface IControllerTemplateAxis
	{
	}
}
