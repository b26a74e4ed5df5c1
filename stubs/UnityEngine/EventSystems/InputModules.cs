// Stand-in for Unity's input modules: a component the game turns on and off; the host sends the UI events itself.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }
}
