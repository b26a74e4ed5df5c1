using UnityEngine;

namespace Rewired {
    /// <summary>
    /// Flight pedals interface with aliased elements.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {
        /// <summary>
        /// Each pedal reports as its own axis, plus a slide axis.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
