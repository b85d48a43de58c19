// Stand-in for the Rewired input plug-in: IControllerTemplate, a device layout (src's IFlightPedalsTemplate is one).
namespace Rewired
{
	public interface IControllerTemplate
	{
	}
}
