using System.Collections.Generic;

namespace Dravirel.Quests
{
    /// <summary>
    /// A quest made of objectives, each shown on an ObjectiveUI at the same index.
    /// </summary>
    public interface IQuest
    {
        string Title { get; set; }
        List<IObjective> Objectives { get; set; }
        List<ObjectiveUI> ObjectivesUI { get; set; }
        bool Finished { get; set; }
        void Check();
        void Conclude();
    }
}
