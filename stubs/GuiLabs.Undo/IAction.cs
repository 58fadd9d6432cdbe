// Stand-in for the GuiLabs.Undo library: the undoable action the ActionManager records.
namespace GuiLabs.Undo
{
    public interface IAction
    {
        /// <summary>Does the action (first run and redo).</summary>
        void Execute();

        /// <summary>Reverts what Execute did (undo).</summary>
        void UnExecute();
    }
}
