/*
 * Exposes left and right pedal axes and a slide axis for flight pedals.
 */
namespace Rewired {
	public interface IFlightPedalsTemplate : IControllerTemplate {
		IControllerTemplateAxis leftPedal { get; }

		IControllerTemplateAxis rightPedal { get; }

		IControllerTemplateAxis slide { get; }
	}
}
